/// <summary>
/// Kinds of initial user data: values, character avatar and heroine avatar.
/// </summary>
public enum USER_INITIAL_DATA { 
  NONE, 
  INITIAL_VALUE, 
  INITIAL_CHARA_AVATAR, 
  INITIAL_HEROINE_AVATAR, 
} 
