/// <summary>
/// Login grades run from BRONZE = 1 up to BLACK = 5, with NONE as 0.
/// </summary>
public enum LOGIN_GRADE { 
  NONE, 
  BRONZE, 
  SILVER, 
  GOLD, 
  PLATINUM, 
  BLACK, 
} 
