/*
 * Story clear states NOT_CLEAR = 0, NORMAL_END = 1 and HAPPY_END = 2.
 */
namespace Constants {
  public enum STORY_STATUS {
    NOT_CLEAR,
    NORMAL_END,
    HAPPY_END,
  }
}
