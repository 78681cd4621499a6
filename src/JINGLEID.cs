/// <summary>
/// Jingle IDs GACHA, CHAPTER and MISSION take 0 to 2, and NULL follows them at 3.
/// </summary>
public enum JINGLEID { 
  GACHA, 
  CHAPTER, 
  MISSION, 
  NULL, 
} 
