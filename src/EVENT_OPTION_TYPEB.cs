/// <summary>
/// Event option kinds, valued from NONE = 0 to MOVE_FROM_GROBAL_MENU_LETTER = 4.
/// </summary>
public enum EVENT_OPTION_TYPEB { 
  NONE, 
  PLAY_OP, 
  ORIGINAL_MENU, 
  MOVE_FROM_GROBAL_MENU_STORY, 
  MOVE_FROM_GROBAL_MENU_LETTER, 
} 
