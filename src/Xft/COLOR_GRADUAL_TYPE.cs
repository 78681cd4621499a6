/*
 * Gradient wrap modes clamp, loop, reverse and CURVE, valued 0 to 3.
 */
namespace Xft {
  public enum COLOR_GRADUAL_TYPE {
    CLAMP,
    LOOP,
    REVERSE,
    CURVE
  }
}
