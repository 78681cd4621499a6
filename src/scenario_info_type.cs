/// <summary>
/// Scenario info kinds: choices, stills, mission avatars, talk and game missions, harem and voice.
/// </summary>
public enum scenario_info_type { 
  NONE, 
  SELECT_A, 
  SELECT_B, 
  STILL, 
  MISSION_AVATAR_NORMAL, 
  MISSION_AVATAR_SPECIAL, 
  MISSION_AVATAR_EPISODE, 
  MISSION_TALK, 
  MISSION_GAME, 
  HAREM, 
  VOICE, 
  MISSION_GAME_EVENT, 
} 
