/// <summary>
/// Platform identifiers are valued 1 to 4, with NONE as 0.
/// </summary>
public enum platform { 
  NONE, 
  APPLE, 
  GOOGLE, 
  RAKUTEN, 
  UNITY, 
} 
