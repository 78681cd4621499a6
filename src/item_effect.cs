/// <summary>
/// Item effects such as vitality recovery, point boosts and box extensions, with NONE as 0.
/// </summary>
public enum item_effect { 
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
