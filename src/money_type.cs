/// <summary>
/// Currency kinds STAR = 1 and JEWEL = 2, with NONE as 0.
/// </summary>
public enum money_type { 
  NONE, 
  STAR, 
  JEWEL, 
} 
