/*
 * Script-check scene. While entering, it registers the user with the server if no registration
 * flag is stored, and holds Wait_Action in a per-frame loop until the nested callbacks report
 * success or failure. Once the scene starts updating it initializes DataStorage behind a loading
 * bar. GUI handlers then open the data folder, wipe and reload resources, show a settings menu,
 * and jump to a story scenario chosen by ID. A scenario jump writes the chosen name into scenario
 * save slot 0 before switching to the story scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;
using Core.Atlas;
using Core.Base;
using Core.Scene;
using Debug = UnityEngine.Debug;

/// <summary>
/// スクリプトチェッカーシーン.
/// </summary>
public class ScriptCheckScene : SceneBase
{
    public override string mSceneName { get { return "98_ScriptCheck"; } }
    public override float GameMainSize_W { get { return 1f; } }
    public override float GameMainSize_H { get { return 1f; } }

    public PopupContentBase ScrollObjectBase;
    public UICommonButton UIbuttonPrefab;
    public UIInput uiInput;

    public override IEnumerator Wait_Action()
    {
        bool isLoop = false;

        // Registration runs when the flag is missing or holds anything other than 1; a stored 1
        // skips straight to the final yield.
        if (!CHash.isExistKey(chash_key.USER_REGIST_FLAG) || CHash.Get<int>(chash_key.USER_REGIST_FLAG) != 1)
        {
            /// ユーザー登録
            CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();
            // isLoop is captured by the callbacks below, and every terminal branch clears it so
            // the while loop can end.
            isLoop = true;
			Debug.Log( "User Regist" );

            CUser user = new CUser();
			// Two steps: fetch a registration key, then register with it; a null or empty key is
			// treated as a failure.
			user.getUserRegistKey(this,
				( string regestKey )=>
				{
					if (!string.IsNullOrEmpty (regestKey)) {
						user.userRegist (this, regestKey,
							( bool regstResult ) => {
								if (regstResult == true) {
									
									/// @note ユーザー登録フラグ保存
									CHash.Add (chash_key.USER_REGIST_FLAG, 1);

									CUser userC = new CUser ();

									// On success the loop is released before setTutorialClear
									// answers, so the scene proceeds without waiting for that
									// result; only a failed tutorial clear shows a popup.
									isLoop = false;

									CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
									userC.setTutorialClear (this, (tutorialFlag) => {
										if (tutorialFlag == false) {
											UIPopupWindow.OpenTemplate (UIPopupWindow.Type.OK, string.Empty, 
												"チュートリアルクリア設定失敗", null);
										}
									},
										null);
								} else {
									UIPopupWindow.OpenTemplate (UIPopupWindow.Type.OK, string.Empty, 
										"ユーザー登録に失敗しました。", null);
									isLoop = false;
									CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
								}
							},
							null);
					} else {
						UIPopupWindow.OpenTemplate (UIPopupWindow.Type.OK, string.Empty,
							"ユーザー登録に失敗しました。", null);
						isLoop = false;
						CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
					}
				},
				null);

        }

        while (isLoop)
        {
            yield return 0;
        }

        yield return 0;
    }

    public override void UpdateStart_Action()
    {
		StartCoroutine(InitDataBase());
    }

    public override void Update_Action()
    {

    }

    public override IEnumerator Removeing_Action()
    {
        yield return 0;
    }

    IEnumerator InitDataBase()
    {
        // Returns at once if DataStorage is already initialized, so re-entering the scene does not
        // reload it.
        if (DataStorage.instance.IsInit)
        {
            yield break;
        }

        // Init starts only after any scene change in progress has finished.
        while (SceneManager.instance.IsChange || Core.Base.MonoSingleton<ChangeSceneManager>.instance.IsUse)
        {
            yield return 0;
        }

        DataStorage.instance.Init();

        CachedMonoSingleton<SceneAccessoryManager>.instance.ShowLongLoadingBar();

        // Each frame pushes InitPar to the bar and resets ChangeSceneManager's loading timer until
        // IsInit is true; the bar is then filled to 1 and hidden.
        while (!DataStorage.instance.IsInit)
        {
            CachedMonoSingleton<SceneAccessoryManager>.instance.SetLongLoadingBarPar(DataStorage.instance.InitPar);
            MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
            yield return 0;
        }

        CachedMonoSingleton<SceneAccessoryManager>.instance.SetLongLoadingBarPar(1);
        CachedMonoSingleton<SceneAccessoryManager>.instance.HideLongLoadingBar();

        yield return 0;
    }

#region GUI
    /// <summary>
    /// ストレージ
    /// </summary>
    public void OpenDataStorage()
    {
        // Hands the data path to the operating system's default handler through Process.Start.
        Process.Start(Core.StartCore.main.dataPath);
    }

    public void DeleteAllResource()
    {
        // Resources are cleared only from the OK callback; confirming the follow-up popup reloads
        // the scene with ALLDestory.
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "リソース修復", "全てのリソースを削除して再取得します。\nスクリプトは削除されません。", null, () =>
        {
            Utiles.dataResourceClear();

            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "リソース修復", "削除しました。", null, () =>
            {
                CachedMonoSingleton<SceneManager>.instance.ReLoadScene(Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
                return true;
            });
            return true;
        });
    }

    public void Option()
    {
        UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "設定");

        // offSet grows by one per entry, placing the buttons in order: system settings 0,
        // registration info 1, close 2.
        int offSet = 0;

        /// @note システム
        popup.addButton("システム設定", AtlasTable._Common.ecommon.common_btn_m_red, 200f, offSet++, () =>
        {
            AppManager.instance.menu_btn_option();
            return true;
        });

        /// @note インフォ
        popup.addButton("登録情報", AtlasTable._Common.ecommon.common_btn_m_red, 200f, offSet++, () =>
        {
            AppManager.instance.menu_btn_info();
            return true;
        });

        /// @note クローズボタン
        popup.addCloseButton(index: offSet++);
    }
#endregion


#region Scenario
    /// <summary>
    /// シナリオ呼び出し
    /// </summary>
    public void StartScenario()
    {
        bool okFlag = false;

        // okFlag is set only by the OK callback; the close action reads it, so closing by cancel
        // does nothing.
        UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "開く", string.Empty, uiInput, () =>
        {
            okFlag = true;
            return true;
        }, null);
        // The content is the uiInput prefab instance, prefilled with a default ID and a "StoryID"
        // label.
        var input = popup.GetContent() as UIInput;

        input.SetDefaultText("110000011");
        input.SetMessage("StoryID");

        popup.OnCloseAction += (object result) =>
        {
            if (okFlag == false) return;

            ScenarioSaveData saveData = new ScenarioSaveData();

            /// これしないと値が初期化されないみたい
            saveData.Load(0);

            // The close result is cast to string and used as the scenario name; slot 0 is saved
            // before the story scene loads.
            saveData.ScenarioName = (string)result;
            saveData.AnswerList = string.Empty;
            saveData.Save(0);

            CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Story, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
        };
    }

    /// <summary>
    /// Coroutine form of the same jump: it shows the connecting indicator, waits half a second,
    /// writes fileName to slot 0, hides the indicator and changes scene.
    /// </summary>
    IEnumerator stScenario(string fileName)
    {
        CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();
        yield return new UnityEngine.WaitForSeconds(0.5f);
        ScenarioSaveData saveData = new ScenarioSaveData();

        /// これしないと値が初期化されないみたい
        saveData.Load(0);

        saveData.ScenarioName = fileName;
        saveData.AnswerList = string.Empty;
        saveData.Save(0);

        CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Story, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
        yield return 0;
    }

    /// <summary>
    /// AbData holds a list of Datum, each pairing a folder name with a list of FolderData name/hash
    /// pairs.
    /// </summary>
    public class FolderData
    {
        public string Name { get; set; }

        public string Hash { get; set; }
    }
    public class Datum
    {
        public string FolderName { get; set; }

        public List<FolderData> FolderDatas { get; set; }
    }
    public class AbData
    {
        public List<Datum> data { get; set; }
    }
#endregion

}
