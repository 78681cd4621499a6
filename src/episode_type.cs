/// <summary>
/// Episode categories; main-story kinds come first, then event kinds from EVENT_MAIN = 12 to
/// EVENT_EPILOG = 20.
/// </summary>
public enum episode_type { 
  NONE, 
  MAIN, 
  HAPPY_ENDING, 
  NORMAL_ENDING, 
  CLEAR_BONUS, 
  COMP_BONUS, 
  SIDE_STORY, 
  MENS_STORY, 
  HAREM, 
  MISSION_COMMENT, 
  PROLOG, 
  GUIDE, 
  EVENT_MAIN, 
  EVENT_HAPPY_ENDING, 
  EVENT_NORMAL_ENDING, 
  EVENT_CLEAR_BONUS, 
  EVENT_PROLOG, 
  EVENT_MISSION_COMMENT, 
  EVENT_GUIDE, 
  EVENT_END_BRANCH_EXPLAIN, 
  EVENT_EPILOG, 
} 
