/*
 * Emitter shapes from POINT to Spline, valued 0 to 6.
 */
namespace Xft {
  public enum EMITTYPE {
    POINT,
    BOX,
    SPHERE,
    CIRCLE,
    LINE,
    Mesh,
    Spline,
  }
}
