/*
 * Event kinds from CameraShake to TimeScale, valued 0 to 4.
 */
namespace Xft {
  public enum XEventType {
    CameraShake,
    Sound,
    Light,
    CameraEffect,
    TimeScale,
  }
}
