/*
 * UV stretch direction: Vertical is 0 and Horizontal is 1.
 */
namespace Xft {
  public enum UV_STRETCH {
    Vertical,
    Horizontal,
  }
}
