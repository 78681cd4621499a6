/// <summary>
/// Object kinds spanning items, currencies, episodes, initial limits and shop or mail entries; the
/// first twelve names and values match Constants.OBJECT_TYPE, and the rest carry on from
/// HAREM_EPISODE = 12.
/// </summary>
public enum OBJECT_TYPE { 
  NONE, 
  CLOTHING, 
  FURNITURE, 
  VOICE, 
  EPISODE, 
  STILL, 
  ITEM, 
  STAR, 
  PAID_JEWEL, 
  FREE_JEWEL, 
  PAID_TICKET, 
  FREE_TICKET, 
  HAREM_EPISODE, 
  MISSION_AVATAR_NORMAL, 
  MISSION_AVATAR_SPECIAL, 
  SPECIAL_EPISODE_CLEAR, 
  SPECIAL_EPISODE_COMP, 
  INITIAL_STORY_VITALITY, 
  INITIAL_TALK_VITALITY, 
  INITIAL_GAME_VITALITY, 
  INITIAL_CLOTHING_BOX_MAX, 
  INITIAL_FURNITURE_BOX_MAX, 
  PRESENT, 
  SHOP_CONDTION, 
  SHOP_SET_REWARD, 
  SYSTEM_MAIL, 
} 
