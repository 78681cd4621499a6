/*
 * Wrap modes CLAMP, LOOP and REVERSE, valued 0 to 2.
 */
namespace Xft {
  public enum WRAP_TYPE
  {
    CLAMP,
    LOOP,
    REVERSE
  }
}
