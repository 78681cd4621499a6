/// <summary>
/// Sound effect IDs count up from 0, and NULL = 14 closes the list.
/// </summary>
public enum SEID { 
  BUTTON_CURSOR, 
  BUTTON_OK, 
  BUTTON_OK2, 
  BUTTON_CANCEL, 
  BUTTON_NG, 
  disappair_1, 
  disappair_2, 
  disappair_3, 
  disappair_4, 
  touch_move, 
  tumse, 
  tensuu, 
  tumclear, 
  kaiten, 
  NULL, 
} 
