/*
 * Kinds of particle affector, covering rotation, UV, scale and color, and force fields such as
 * gravity or vortex.
 */
namespace Xft {
  public enum AFFECTORTYPE {
    RotateAffector,
    UVAffector,
    UVRotAffector,
    ScaleAffector,
    ColorAffector,
    GravityAffector,
    BombAffector,
    AirFieldAffector,
    JetAffector,
    VortexAffector,
    TurbulenceAffector,
    DragAffector,
    SineAffector,
    UVScaleAffector,
  }
}
