/*
 * Bomb shapes Planar, Spherical and Cylindrical, valued 0 to 2.
 */
namespace Xft {
  public enum BOMBTYPE {
    Planar,
    Spherical,
    Cylindrical,
  }
}
