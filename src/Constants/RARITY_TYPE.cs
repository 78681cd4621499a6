/*
 * Same members and values, 0 to 3, as the global RARITY.
 */
namespace Constants {
  public enum RARITY_TYPE {
    NONE,
    NORMAL,
    RARE,
    SUPER_RARE,
  }
}
