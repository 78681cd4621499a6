// Item effect kinds as item_btn_select names them; 1 to 4 match item_effect (CHARA_POINT = UP_TALK_POINT).
public enum ITEM_TYPE {
  STORY_VITA = 1,
  GAME_VITA,
  LOVE_POINT,
  CHARA_POINT,
  CHOCO,
  EPISODE,
  BIRTH_DAY_LEVEL,
  ALL_AP,
  ALL_VITA,
}
