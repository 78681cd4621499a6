/// <summary>
/// Furniture categories from FLOOR = 1 to WINDOW = 5, with NONE as 0.
/// </summary>
public enum FURNITURE_TYPE { 
  NONE, 
  FLOOR, 
  CARPET, 
  INTERIOR, 
  WALL, 
  WINDOW, 
} 
