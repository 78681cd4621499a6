/// <summary>
/// Kinds of score offset, covering appellation and avatar or interior sense, with NONE as 0.
/// </summary>
public enum GAME_SCORE_OFFSET { 
  NONE, 
  APPELLATION_OFFSET, 
  CHARACTER_AVATAR_SENSE_OFFSET, 
  TOTAL_AVATAR_SENSE_OFFSET, 
  TOTAL_INTERIOR_SENSE_OFFSET, 
} 
