/*
 * Boots the app once: the first StartCore becomes main, and any later copy destroys its own
 * GameObject. Awake hides the navigation bar, starts logging, installs DeployGate when
 * Utiles.debug is set, caps the frame rate at 60, and caches the four storage paths before setting
 * isInit. Start initializes the shared Unix time, and Update calls DataCommon.updateUnixTime every
 * frame.
 */
using UnityEngine;
using Core.Base;
using Core;

namespace Core
{
public class StartCore : MonoBehaviour {

	public static StartCore	main;

    [HideInInspector]
    public string StreamingAssetsPath;
    [HideInInspector]
    public string dataPath;
    [HideInInspector]
    public string cachePath;
    [HideInInspector]
    public string externalPath;

    public bool isInit;

	// Use this for initialization
void Awake(){
		if (main != null) {
						//すでに起動しているならば、破棄(Destroy)する

						Destroy (this.gameObject);

						return;
				}

		main = this;
		Debug.Log("Start Core");

		// バーを非表示にする
		CachedMonoSingleton<HideAndroidButtons>.instance.HideNavigationBar();

		MonoSingleton<DebugLogger>.instance.Init();

		// DeployGate実機起動時にログを前面にする
		if(Utiles.debug)
		{
			if ( !DeployGateSDK.IsInitialized() )
			{
				DeployGateSDK.Install();
			}
		}

		Application.targetFrameRate = 60;

		StreamingAssetsPath = Application.streamingAssetsPath;
		dataPath = UnityDir.dataPath;
		cachePath = UnityDir.cachePath;
		externalPath = UnityDir.externalPath;

		Debug.Log ("StreamingAssetsPath:" + StreamingAssetsPath);
		Debug.Log ("dataPath:" + dataPath);
		Debug.Log ("cachePath:" + cachePath);
		Debug.Log ("externalPath:" + externalPath);

		isInit = true;
	}
	void Start(){
        
        DataCommon.initUnixTime();
        //EventSystem初回オン
        transform.FindChild("EventSystem").gameObject.SetActive(true);
	}

	public static void Remove(){
		// Only the component is destroyed, after 0.1 s, but main is cleared at once so the next
		// StartCore's Awake can take over.
		Destroy (main, 0.1f);
		main = null;
	}

    void Update() {
        DataCommon.updateUnixTime();
    }
}
}
