/*
 * Winding orientation values: CW is 0, CCW is 1 and Collinear is 2.
 */
namespace Poly2Tri {
  public enum Orientation {
    /// <summary>
    /// Clock wise
    /// </summary>
    CW,
    /// <summary>
    /// Counter clock wise
    /// </summary>
    CCW,
    /// <summary>
    /// Collinear
    /// </summary>
    Collinear
  }
}
