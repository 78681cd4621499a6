/*
 * Loads a still asset bundle for preview, either by downloading it from a typed id or by picking a
 * .unity3d file in StartCore.main.dataPath, and shows how long the loaded still has been running.
 * The open button sets Time.timeScale to 1 for the popups, and the close paths put it back to 0
 * when StillManager is paused or to LastTimeScale otherwise. Both loading paths end in Load, whose
 * OnStillLoaded callback replaces GameMain's children with the new still and restarts the timer.
 */
using UnityEngine;
using System.IO;
using System;
using UnityEngine.UI;
using Core;
using Core.Base;
using Core.Scene;

public class LoadNewAb : MonoBehaviour
{
	public PopupContentBase inputPrefab;
	public PopupContentBase scroolPrefab;
	public UICommonButton uiButton;
	public Text TimeText;
	GameObject NowStill;

	public Button mButton;
	bool isLoaded;
	float mTime;

	// Use this for initialization
	void Start ()
	{
		FpsDisplay display = AppManager.instance.UI.System.GetComponentInChildren<FpsDisplay> ();
		if (display != null) {
			Destroy (display.gameObject);
		}

		mButton.onClick.AddListener (() => {
			Time.timeScale = 1;
			UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "開く", "ファイルを開く方法を選んで下さい");
			int i = 0;
			popup.addOKButton("IDから開く", 400, i++, ()=>{
				OpenID();
				return true;
			});
			popup.addOKButton("データストレージから開く", 400, i++, ()=>{
				OpenDataStrage();
				return true;
			});

			popup.addOKButton("データストレージフォルダを開く", 400, i++, ()=>{
				popup.OnCloseAction += (object f)=>{
					if (StillManager.instance.IsPause) {
						Time.timeScale = 0;
					} else {
						Time.timeScale = StillManager.instance.LastTimeScale;
					}
				};
				System.Diagnostics.Process.Start(StartCore.main.dataPath);
				return true;
			});
		});
	}

	public void OpenID() {
		UIPopupWindow popup = UIPopupWindow.Open("IDから開く", inputPrefab);
		UIInput input = (UIInput)popup.GetContent();
		input.SetMessage ("StillIdを入力して下さい。");
		input.SetDefaultText ("630001");
		popup.addCancelButton("キャンセル", 0, 0, ()=>{
			popup.OnCloseAction += (object f)=>{
				if (StillManager.instance.IsPause) {
					Time.timeScale = 0;
				} else {
					Time.timeScale = StillManager.instance.LastTimeScale;
				}
			};
			return true;
		});
		popup.addOKButton("OK", 0, 0, ()=>{
			// The close handler is attached only when OK is pressed, so Cancel never starts a
			// download; the handler receives the popup's close value as the id.
			popup.OnCloseAction += popup_OnCloseAction_OpenID;
			return true;
		});
	}

	void popup_OnCloseAction_OpenID(object obj) {
		string id = obj.ToString();

		if (string.IsNullOrEmpty(id)) {
			if (StillManager.instance.IsPause) {
				Time.timeScale = 0;
			} else {
				Time.timeScale = StillManager.instance.LastTimeScale;
			}
			return;
		}

		SceneAccessoryManager.instance.ShowLoadingBar();
		// The load name is the id without its extension and without everything up to its first
		// underscore: for example, "still_630001.unity3d" becomes "630001". A name with no
		// underscore is kept whole.
		string mFileName = Path.GetFileNameWithoutExtension(id);
		int index = mFileName.IndexOf("_");
		if (index != -1) {
			mFileName = mFileName.Substring (index + 1);
		}
		Debug.Log(mFileName);

		ResourceManager.instance.RequestSrvResources (
			this, 
			id,
			() => {
				Load(mFileName);
				SceneAccessoryManager.instance.HideLoadingBar();
				if (StillManager.instance.IsPause) {
					Time.timeScale = 0;
				} else {
					Time.timeScale = StillManager.instance.LastTimeScale;
				}
			},
			(int now, int max, float prog) => SceneAccessoryManager.instance.SetLoadingBarPar(prog)
		);

		// The current still is cleared as soon as the request is issued, which also sets isLoaded
		// false, so the timer shows the wait text.
		RemoveGameMain ();
	}

	public void OpenDataStrage() {
		UIPopupWindow popup = UIPopupWindow.Open("開く", scroolPrefab);
		ScrollObject scroll = (ScrollObject)popup.GetContent();
		string[] files = Directory.GetFiles(StartCore.main.dataPath, "*.unity3d");
		foreach (string f in files) {
			string fileName = Path.GetFileNameWithoutExtension(f);

			UICommonButton button = (Instantiate(uiButton) as UICommonButton);
			button.SetButtonText (fileName);
			// fileName is declared inside the loop, so each button's lambda keeps its own file
			// name.
			button.SetOnClickLisner (() => {
				popup.Close ();
				Load (fileName);
			});
			button.SetWidth (400);
			scroll.AddObject (button.gameObject);
		}
		popup.addCancelButton("キャンセル", 0, 0);
		popup.OnCloseAction += (object obj)=>{
			if (StillManager.instance.IsPause) {
				Time.timeScale = 0;
			} else {
				Time.timeScale = StillManager.instance.LastTimeScale;
			}
		};
	}

	public void Load(string fileName, bool cache = false) {
		// Unless cache is true, all cached bundles are cleared before the still loads.
		if (!cache) {
			LoadAssetBundle.instance.ClearAllCache ();
		}
		AssetBundleManager.instance.LoadStill (fileName, OnStillLoaded);
	}

	public void ReloadAb() {
		if (NowStill != null) {
			NowStill.SetActive(false);
			// Turning the still off and then on again runs its OnDisable and OnEnable, and mTime
			// restarts at 0 once it is back.
			StartCoroutine(YieldFunction.WaitYieldFunction(0, () => {
				NowStill.SetActive(true);
				mTime = 0;
			}));
		}
	}

	void RemoveGameMain () {
		Transform trans = SceneManager.instance.getNowScene ().GameMain;
		int count = trans.childCount;
		// Walking from the last child down keeps every index valid even if the child list shrinks
		// during the loop.
		for (int i = count - 1; i >= 0; i--) {
			Destroy (trans.GetChild (i).gameObject);
		}

		isLoaded = false;
		mTime = 0;
	}

	void Update() {
		if (isLoaded) {
			mTime += Time.deltaTime;
			// The elapsed time shows three decimals: for example, 1.23456 is shown as
			// "TIME:1.235s".
			TimeText.text = string.Format("TIME:{0}s", mTime.ToString("0.000"));
		} else {
			TimeText.text = "Load Wait.";
		}
	}

	void OnStillLoaded (GameObject still) {
		StillCanvas canvas = SceneManager.instance.getNowScene().GetComponentInChildren<StillCanvas>();
		NowStill = still;
		// GameMain is cleared before the new still is parented into it; in the reverse order the
		// new still would be destroyed along with the old one.
		RemoveGameMain ();
		still.transform.SetParent (SceneManager.instance.getNowScene().GameMain);
		still.transform.localScale = Vector3.one;
		still.transform.localPosition = Vector3.zero;
		canvas.SetStill (still);
		StartCoroutine (YieldFunction.WaitYieldFunction (0, () => {
			// The UI mode is reapplied from LastIphoneMode through a coroutine, after the still
			// has been placed on the canvas.
			StillManager.instance.ChangeUIMode(StillManager.instance.LastIphoneMode);
		}));
		isLoaded = true;
		mTime = 0;
	}
}
