// Reward type numbers of MstReward.type (the OBJECT_TYPE values), as int constants for switches.
public static class eRewardType {
  public const int KAKU_CLOTHING = (int)OBJECT_TYPE.CLOTHING;
  public const int KAKU_FURNITURE = (int)OBJECT_TYPE.FURNITURE;
  public const int KAKU_VOICE = (int)OBJECT_TYPE.VOICE;
  public const int KAKU_EPISODE = (int)OBJECT_TYPE.EPISODE;
  public const int KAKU_STILL = (int)OBJECT_TYPE.STILL;
  public const int KAKU_ITEM = (int)OBJECT_TYPE.ITEM;
  public const int KAKU_STAR = (int)OBJECT_TYPE.STAR;
  public const int KAKU_JEWEL = (int)OBJECT_TYPE.FREE_JEWEL;
  public const int KAKU_TICKET = (int)OBJECT_TYPE.FREE_TICKET;
}
