using System;
using UnityEngine;
using LitJson;

public class RakutenAppRapper
{
    const string RakutenPackageName = "jp.co.rakuten.appmarket";
	// パッケージ名チェック
	public static bool AppInstallCheck()
	{
		bool result = false;
		// PushLocalFrame pairs with PopLocalFrame in finally, so Java local references made here
		// are released even when a call throws.
		AndroidJNI.AttachCurrentThread ();
		AndroidJNI.PushLocalFrame (0);
		// Any exception from the Java calls is swallowed, and the method returns false.
		try {
			using (AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject currentActivityObject = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
			using (AndroidJavaObject packageManager = currentActivityObject.Call<AndroidJavaObject>("getPackageManager"))
			using (AndroidJavaObject ApplicationInfoList = packageManager.Call<AndroidJavaObject>("getInstalledApplications",0)) {
				var listCounts = ApplicationInfoList.Call<int>("size");
				for(int i = 0; i < listCounts ; i++){
					var packageName = GetPackageName(ApplicationInfoList, i);
					// Empty names from failed lookups are skipped, and the first match ends the
					// loop.
					if(!string.IsNullOrEmpty(packageName) && RakutenPackageName.Equals(packageName)){
						result = true;
						break;
					}
				}
			}
		} catch (Exception) { } finally {
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
		}
		return result;
	}
	
	static string GetPackageName(AndroidJavaObject ApplicationInfoList, int index)
	{
		string PackageName = string.Empty;
		AndroidJNI.AttachCurrentThread ();
		AndroidJNI.PushLocalFrame (0);
		// PackageNameを取得
		try {
			// If the get call or the field read throws, the method returns an empty string, which
			// the caller treats as no match.
			using(AndroidJavaObject ApplicationInfo = ApplicationInfoList.Call<AndroidJavaObject>("get", index)){
				PackageName = ApplicationInfo.Get<string>("packageName");
			}
		} catch (Exception) {
			return string.Empty;
		} finally {
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
		}
		return PackageName;
	}
    
	public static void OpenRakutenAppInstallStore()
    {
        const string RakutenMarketInstallURI = "market://details?id=jp.co.rakuten.appmarket";
        Application.OpenURL(RakutenMarketInstallURI);
    }
}
