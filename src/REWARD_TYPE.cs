// Reward object kinds, numbered as OBJECT_TYPE.
public enum REWARD_TYPE {
  JEVEL = (int)OBJECT_TYPE.PAID_JEWEL,
}
