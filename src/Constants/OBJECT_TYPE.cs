/*
 * Object kinds 0 to 11, the leading subset of the global OBJECT_TYPE.
 */
namespace Constants {
  public enum OBJECT_TYPE {
    NONE,
    CLOTHING,
    FURNITURE,
    VOICE,
    EPISODE,
    STILL,
    ITEM,
    STAR,
    PAID_JEWEL,
    FREE_JEWEL,
    PAID_TICKET,
    FREE_TICKET,
  }
}
