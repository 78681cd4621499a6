/*
 * UV animation modes: none, texture sheet, scroll or scale.
 */
namespace Xft {
  public enum UVTYPE {
    None,
    TextureSheetAnimation,
    UVScroll,
    UVScale,
  }
}
