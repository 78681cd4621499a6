/// <summary>
/// Sort orders newly, rarity, sense and price take 0 to 3, and there is no NONE.
/// </summary>
public enum sort_type { 
  newly, 
  rarity, 
  sense, 
  price, 
} 
