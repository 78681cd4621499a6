/// <summary>
/// Event reward categories: ranking, game and several ending combinations, with NONE as 0.
/// </summary>
public enum EVENT_REWARD_TYPE { 
  NONE, 
  RANKING, 
  GAME, 
  NORMAL_ENDING, 
  HAPPY_ENDING, 
  BOTH_ENDING, 
  WITHIN_BOTH_ENDING, 
  WITHIN_ALL_ENDING, 
  LETTER_BOTH_ENDING, 
} 
