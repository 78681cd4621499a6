/*
 * Static fields that hold the selected talk's detail, key, title, background id, points and page,
 * readable from any class; values stay until overwritten.
 */
using UnityEngine;

public class TalkGlobalValue {
	public static CIMstTalkDetail TalkDetail = null;
	public static string TALK_KEY = string.Empty;
	public static string TALK_TITLE = string.Empty;			//!< 選択した話(アーカイブ)のタイトル名
	public static int BG_ID = 0;							//!< 選択した話のBGID
	public static int TALK_STORY_POINT = 0;					//!< 選択した話のストーリーポイント
	public static int MISSION_POINT = 0;					//!< ストーリーのミッションポイント
	public static int PAGE_ID = 0;							//!< 閉じていたページを開いてあげるやつ
	public static TalkTutorialManager TUTORIAL_MANAGER;		//!< トークシーンにあるマネージャー

}
