using UnityEngine;
using Core.Base;
#if UNITY_ANDROID && !UNITY_EDITOR && !ENABLE_DEVELOP
using UnityEngine.SceneManagement;
#endif

/// <summary>
/// ナビゲーションバーを非表示にする
/// </summary>
public class HideAndroidButtons : CachedMonoSingleton<HideAndroidButtons>
{
	private AndroidJavaObject unityActivity;
	private AndroidJavaObject javaObj;
	private AndroidJavaClass javaClass;
	private bool paused = false;
	private bool isUse = false;

	protected override void OnInitialize()
	{
#if UNITY_ANDROID && !UNITY_EDITOR && !ENABLE_DEVELOP
		using(javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			unityActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
		}
		if( unityActivity == null){
			return;
		}
	
		using(javaClass = new AndroidJavaClass("jp.co.visualize.visandroidplugin.HideNavigationBar")){
			if( javaClass == null){
				return;
			}
			javaObj = javaClass.CallStatic<AndroidJavaObject>("instance");
			if( javaObj == null ){
				return;
			}
		}
#endif
    }

    public void HideNavigationBar()
	{
		lock (this)
		{
#if UNITY_ANDROID && !UNITY_EDITOR && !ENABLE_DEVELOP
			if (javaObj != null && unityActivity != null)
			{
				unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate()
				{
					isUse = true;
					javaObj.Call("EnableImmersiveMode", unityActivity);
				}));
			}
#endif
		}
	}

	public void ShowNavigationBar()
	{
		lock (this)
		{
#if UNITY_ANDROID && !UNITY_EDITOR && !ENABLE_DEVELOP
			if( javaObj != null && unityActivity != null){
				unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate() {
					isUse = false;
					javaObj.Call("DisableImmersiveMode", unityActivity);
				}));
			}
#endif
		}
	}

	void OnApplicationPause(bool pausedState)
	{
		if (!isUse) return;

		this.paused = pausedState;
	}

	void OnApplicationFocus(bool hasFocus)
	{
		if (!isUse) return;

		if (hasFocus && javaObj != null && !this.paused)
		{
			unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate() {
				javaObj.CallStatic("ImmersiveModeFromCache",unityActivity);
			}));
		}
	}

	public void PinThisApp()
	{
		if (javaObj == null) return;

		//Lock the App on Screen Mode.
		javaObj.CallStatic("EnableAppPin",unityActivity);
	}
 
	public void UnPinThisApp()
	{
		if (javaObj == null) return;

		// Unlock App on Screen mode.
		javaObj.CallStatic("DisableAppPin",unityActivity);
	}

	public int GetBuildVersion()
	{
		// ナビゲーションバーを取得できない時は0を返す
		if (javaObj == null) return 0;

		return javaObj.CallStatic<int>("GetBuildVersion");
	}
}
