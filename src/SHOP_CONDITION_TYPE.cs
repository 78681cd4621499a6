/// <summary>
/// Ways shop conditions combine: logical AND or OR, with NONE as 0.
/// </summary>
public enum SHOP_CONDITION_TYPE { 
  NONE, 
  CONDITION_AND, 
  CONDITION_OR, 
} 
