/*
 * Orientation modes BILLBOARD, BILLBOARD_SELF, XY and BILLBOARD_Y, valued 0 to 3.
 */
namespace Xft {
  public enum STYPE {
    BILLBOARD,
    BILLBOARD_SELF,
    XY,
    BILLBOARD_Y,
  }
}
