/*
 * Color modes: Constant is 0 and Gradient is 1.
 */
namespace Xft {
  public enum COLOR_CHANGE_TYPE {
    Constant,
    Gradient,
  }
}
