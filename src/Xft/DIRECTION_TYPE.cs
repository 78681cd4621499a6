/*
 * Direction shapes Planar, Cone, Sphere, Cylindrical and Spline, valued 0 to 4.
 */
namespace Xft {
  public enum DIRECTION_TYPE {
    Planar,
    Cone,
    Sphere,
    Cylindrical,
    Spline,
  }
}
