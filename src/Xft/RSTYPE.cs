/*
 * Value source modes NONE, SIMPLE, CURVE, CURVE01 and RANDOM, valued 0 to 4.
 */
namespace Xft {
  public enum RSTYPE {
    NONE,
    SIMPLE,
    CURVE,
    CURVE01,
    RANDOM,
  }
}
