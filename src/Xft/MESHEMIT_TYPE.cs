/*
 * Mesh emission sampling: ByVertex is 0 and ByTriangle is 1.
 */
namespace Xft {
  public enum MESHEMIT_TYPE
  {
    ByVertex,
    ByTriangle
  }
}
