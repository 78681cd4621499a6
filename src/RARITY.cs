/// <summary>
/// Rarity tiers NORMAL, RARE and SUPER_RARE are 1 to 3, with NONE as 0.
/// </summary>
public enum RARITY { 
  NONE, 
  NORMAL, 
  RARE, 
  SUPER_RARE, 
} 
