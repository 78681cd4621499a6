/*
 * Render kinds from Sprite = 0 to SplineTrail = 6.
 */
namespace Xft {
  public enum RENDER_TYPE {
    Sprite,
    RibbonTrail,
    Cone,
    CustomMesh,
    Rope,
    SphericalBillboard,
    SplineTrail,
  }
}
