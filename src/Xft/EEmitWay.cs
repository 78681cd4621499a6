/*
 * Emission triggers by rate, by distance or by curve, valued 0 to 2.
 */
namespace Xft {
  public enum EEmitWay {
    ByRate,
    ByDistance,
    ByCurve
  }
}
