/// <summary>
/// Help categories NONE, MAIN and EPISODE_EVENT, valued 0, 1 and 2.
/// </summary>
public enum HELP_TYPE { 
  NONE, 
  MAIN, 
  EPISODE_EVENT, 
} 
