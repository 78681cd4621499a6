/*
 * Static values shared across scenes; COUNT_SE_PLAY paces the count-up sound in the blue panels,
 * and FEVER_DETAIL decides whether the result screen plays its fever animation.
 */
using UnityEngine;

public class EventGameGlobalValue : MonoBehaviour
{
    //ポイント
    public static int GAME_PLAYER_POINT = 0;

    //ミッション成功確認
    public static bool MISSION_FLAG = false;

    //SE再生間隔
    public static int COUNT_SE_PLAY = 4;

    //ゲーム開始確認
    public static string GAME_KEY = "";

    /// <summary>
    /// 魅力度ボーナス詳細
    /// </summary>
    public static BonusManager.FEVER_STRUCT FEVER_DETAIL;
}
