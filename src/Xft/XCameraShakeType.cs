/*
 * Camera shake models: Spring is 0 and Curve is 1.
 */
namespace Xft
{
  public enum XCameraShakeType
  {
    Spring,
    Curve
  }
}
