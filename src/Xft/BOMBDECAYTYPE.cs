/*
 * Bomb decay modes None, Linear and Exponential, valued 0 to 2.
 */
namespace Xft {
  public enum BOMBDECAYTYPE {
    None,
    Linear,
    Exponential,
  }
}
