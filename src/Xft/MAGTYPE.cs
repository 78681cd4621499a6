/*
 * Magnitude sources: Fixed is 0, Curve_OBSOLETE 1 and Curve01 2.
 */
namespace Xft {
  public enum MAGTYPE {
    Fixed,
    Curve_OBSOLETE,
    Curve01,
  }
}
