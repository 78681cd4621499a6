/*
 * Event kinds, where TimeScale is 7, unlike 4 in XEventType.
 */
namespace Xft {
  public enum XftEventType
  {
    CameraShake,
    Sound,
    Light,
    CameraRadialBlur,
    CameraGlow,
    CameraRadialBlurMask,
    CameraColorInverse,
    TimeScale
  }
}
