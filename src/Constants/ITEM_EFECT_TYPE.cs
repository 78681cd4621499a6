/*
 * Same names in the same order as item_effect, so the integer values 0 to 10 correspond.
 */
namespace Constants {
  public enum ITEM_EFECT_TYPE {
    NONE,
    RECOVER_TALK_VITALITY,
    RECOVER_GAME_VITALITY,
    UP_FAVORABILITY,
    UP_TALK_POINT,
    UP_GAME_TPTAL_POINT,
    EXTEND_CLOTHING_BOX,
    EXTEND_INTERIOR_BOX,
    RECOVER_STORY_VITALITY,
    RECOVER_EVENT_GAME_VITALITY,
    UP_GAME_TPTAL_POINT_EVENT,
  }
}
