/*
 * Static values shared between the mini-game screens; CountUp reads COUNT_SE_PLAY to space its
 * tick sound.
 */
using UnityEngine;

public class MiniGameGlobalValue : MonoBehaviour
{
	/// <summary>
	/// Frames skipped between ticks. A value of 4 plays the sound every sixth frame.
	/// </summary>
	public static int COUNT_SE_PLAY = 4;	// 得点体のカウント時間が一定数以下になった際に呼び出すSEの抑制値.
	public static string GAME_KEY = string.Empty;
	public static int GAME_PLAYER_POINT;
	public static int CHARA_ID;
	public static float LINE_DIST = 1.2f; // ミニゲームの壁の位置を定める.
	
	public static UIHeader UI_HEADER;
	
	public static bool MISSION_FLAG;
	
	public static BonusManager.FEVER_STRUCT FEVER_DETAIL;
}
