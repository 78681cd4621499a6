/*
 * Collision target kinds: sphere, collision layer or plane.
 */
namespace Xft {
  public enum COLLITION_TYPE {
    Sphere,
    CollisionLayer,
    Plane,
  }
}
