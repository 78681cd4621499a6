// Positions in the int[] of DataCommon.getGameCurrentData: vitality first.
namespace Constants {
  public enum GAME_VITAL_DATA_INDEX {
    VITAL,
  }
}
