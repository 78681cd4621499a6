/*
 * Schedules and cancels Android local notifications by fetching the current Unity activity through
 * the JNI bridge and passing it, with the caller's arguments, to static methods of a native plugin
 * class. Initialize does nothing, so Show and Cancel can be called without it.
 */
using UnityEngine;
using Core;
using Core.Base;

/// <summary>
/// モバイルプッシュ通知
/// </summary>
public class MobileLocalNotification : MonoSingleton<MobileLocalNotification> {
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize() {
	}

	/// <summary>
	/// プッシュ通知を設定
	/// </summary>
	/// <param name="second">何秒後にプッシュ通知を表示するか</param>
	/// <param name="Id">一意のid</param>
	/// <param name="tickerText">ティッカーに表示する文章</param>
	/// <param name="contentTitle">タイトル</param>
	/// <param name="contentText">内容</param>
	/// <param name="icon_name">アイコン名</param>
	/// <param name="largeicon_name">大アイコン名</param>
	/// <param name="package_name">パッケージ名</param>
	public void Show(int second, string Id, string tickerText, string contentTitle, string contentText, string icon_name = "ic_app", string largeicon_name = "app_icon", string package_name  = "com.example.BaseProject") {
		//プッシュ通知呼び出し
		AndroidJavaClass jc      = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo     = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
		AndroidJavaClass push_jc = new AndroidJavaClass("jp.co.visualize.visandroidpushplugin.NotificationManager");
		if(push_jc != null) {
			// Arguments go in this exact order and with these types (second as int, the rest as
			// strings), since the Java side resolves the static method by its signature.
			push_jc.CallStatic("SetLocalNotification",
			                   jo, second, Id, tickerText, contentTitle, contentText, icon_name, largeicon_name, package_name);
		}
		if(jo != null) jo.Dispose();
		push_jc.Dispose();
		jc.Dispose();
	}

	/// <summary>
	/// プッシュ通知消去
	/// </summary>
	public void Cancel(string id = "") {
		//プッシュ通知呼び出し
		AndroidJavaClass jc      = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// Cancel uses the same activity lookup and plugin class as Show; the id should be the one
		// that was given to Show.
		AndroidJavaObject jo     = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
		AndroidJavaClass push_jc = new AndroidJavaClass("jp.co.visualize.visandroidpushplugin.NotificationManager");
		if(push_jc != null) {
			push_jc.CallStatic("CancelLocalNotification", jo, id);
		}
		if(jo != null) jo.Dispose();
		push_jc.Dispose();
		jc.Dispose();
	}
}
