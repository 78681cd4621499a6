/// <summary>
/// Sound effect groups; Count equals 2, the number of groups before it.
/// </summary>
public enum SEGROUP { 
  SYSTEM, 
  ASSETBUNDLE, 
  Count, 
} 
