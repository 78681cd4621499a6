/// <summary>
/// Information notice categories, from MESSAGE = 1 to BEGINNER_ITEM = 11.
/// </summary>
public enum information_type { 
  NONE, 
  MESSAGE, 
  NEWS, 
  IMPORTANT, 
  MAINTENANCE, 
  GACHA, 
  EVENT, 
  UPDATE, 
  CAMPAIGN, 
  BUG, 
  NOTICE, 
  BEGINNER_ITEM, 
} 
