// BGM IDs, in the order of SoundTable.createBgmTable.
public enum BGMID {
  MENU,
  GAME,
}
