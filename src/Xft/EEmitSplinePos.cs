/*
 * Spline emit positions: start point, random, or uniformly spaced.
 */
namespace Xft {
  public enum EEmitSplinePos {
    StartPoint,
    Random,
    Uniformly,
  }
}
