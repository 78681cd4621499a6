/// <summary>
/// Mission kinds: story, game and talk missions, jewel or star gacha missions, and login and
/// fortune missions.
/// </summary>
public enum MISSION_TYPE { 
  NONE, 
  STORY_MISSION, 
  GAME_MISSION, 
  TALK_MISSION, 
  GACHA_MISSION_ONCE_JEWEL, 
  GACHA_MISSION_COUNT_MAX_JEWEL, 
  GACHA_MISSION_ONCE_STAR, 
  GACHA_MISSION_COUNT_MAX_STAR, 
  LOGIN_MISSION, 
  FORTUNE_MISSION, 
} 
