/*
 * Server API result codes, with OK as 0.
 */
namespace Constants {
  public enum API_RESULT_CODE {
    OK,
    ALREADY_CLEARED_EPISODE,
    NOT_HAVE_STORY_VITALITY,
    NOT_HAVE_TALK_VITALITY,
    NOT_HAVE_GAME_VITALITY,
    /// <summary>
    /// Explicit values leave gaps, so 5 to 8, 10 and 13 to 20 match no member.
    /// </summary>
    STORY_MISSION_NOT_COMPLETED = 9,
    INVALID_USER_ID = 11,
    INVALID_MIGRATION_CODE,
    DUPLICATED_INVITATION_CODE_REGIST = 21,
    INVALID_INVITATION_CODE,
  }
}
