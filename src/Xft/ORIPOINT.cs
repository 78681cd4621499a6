/*
 * Origin anchor positions from CENTER = 0 to RIGHT_CENTER = 8, plus a frame rectangle.
 */
namespace Xft {
  public enum ORIPOINT {
    CENTER,
    LEFT_UP,
    LEFT_BOTTOM,
    RIGHT_BOTTOM,
    RIGHT_UP,
    BOTTOM_CENTER,
    TOP_CENTER,
    LEFT_CENTER,
    RIGHT_CENTER,
  }
  /// <summary>
  /// Each field is a ushort, so values run from 0 to 65535.
  /// </summary>
  public struct EanFrame
  {
    public ushort X;

    public ushort Y;

    public ushort Width;

    public ushort Height;
  }
}
