/// <summary>
/// Shop extension kinds: conditions, set rewards, both together, buy-once or normal buying.
/// </summary>
public enum SHOP_EXT_TYPE { 
  NONE, 
  SHOP_CONDITION, 
  SHOP_SET_REWARD, 
  SHOP_CONDITION_SET_REWARD, 
  SHOP_BUY_ONCE, 
  SHOP_BUY_NORMAL, 
} 
