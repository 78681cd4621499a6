/// <summary>
/// Mail categories, mostly reward sources such as login, ranking, invites, serial codes, shop and
/// gacha bonuses; NONE is 0 and LOGIN_GRADE_REWARD is 18.
/// </summary>
public enum MAIL_TYPE { 
  NONE, 
  LOGIN_NOBUS, 
  GAME_RANKING_REWARD, 
  RECIEVE_INVITE_REWARD, 
  SEND_INVITE_REWARD, 
  SERIAL_CODE_REWARD, 
  GACHA_BONUS, 
  SHOP_OVER_BOX, 
  SHOP_BONUS, 
  CUSTOMER_SUPPORT_SURETY, 
  OPERATION_SUPPORT_SURETY, 
  DEBUG_PRESENT, 
  NORMAL_END_REWARD, 
  HAPPY_END_REWARD, 
  GACHA_OVER_BOX, 
  EVENT_REWARD, 
  DAILY_MISSION_REWARD, 
  FORTUN_TOP_REWARD, 
  LOGIN_GRADE_REWARD, 
} 
