/*
 * Runs the title screen: it shows the version, starts the title BGM after a delay, and decides
 * where Next leads. An unregistered user is registered, gets push messages enabled and downloads
 * the resource master, after which NextScene runs again; a registered user is sent by the prologue
 * flag to the tutorial, the init scene, or a profile refresh and unsent-purchase check before the
 * init scene. NextFlag is the lock checked by Next and the other button handlers, and failure
 * paths clear it and hide the connecting indicator so the player can retry.
 */
using UnityEngine;
using System.Collections;
using Core.Scene;
using Core.Base;
using Core.Sound;
using System;
using UnityEngine.UI;

public class TitleScene : SceneBase
{
    public override string mSceneName { get { return "01_Title"; } }

    public ConvertCordSet ConvertCordSet;

    public DataConvert DataConvertPrefab;

    public Text versionText;
    public TouchAnimation touchAnim;

    public Text envText;

    /// <summary>
    /// Set when a flow starts; a successful scene change leaves it set, so later taps stay ignored
    /// during the transition. playBGM also reads it to skip a vocal clip that loads after Next.
    /// </summary>
    private bool NextFlag = false;

    private enum BGM_STATE
    {
        STOP,               //do not play bgm.
        PLAY_DEFAULT,       //play the default bgm.
        PLAY_VOCAL,         //play the bgm bgm_010.
    }
    /// <summary>
    /// Set by playBGM to the track it started, so NextScene fades out only the vocal one.
    /// </summary>
    private BGM_STATE mBGMState;

    public override IEnumerator Wait_Action()
    {
        versionText.text = string.Format("Version {0}", Utiles.AppVer);

        // Revision and server environment text appear only when Utiles.debug is set; otherwise the
        // text object is hidden.
        if (Utiles.debug)
        {
            envText.gameObject.SetActive(true);
            envText.text = string.Format("Revision:{0} 向き先サーバー:{1}", 7146, Utiles.getEnvName());
        }
        else
        {
            envText.gameObject.SetActive(false);
        }

        yield return 0;

    }

    /// <summary>
    /// bgm_010の有効化/無効化を設定します。
    /// フラグが有効なら再生時にbgm_010を再生するようになります。
    /// </summary>
    /// <param name="enable">If set to <c>true</c> enable.</param>
    public static void EnableVocalBGM(bool enable)
    {
        // The key's presence is the flag, since playBGM checks only isExistKey; it is added with 1
        // only when missing and deleted only when present, so repeating a call with the same
        // argument changes nothing.
        if (CHash.isExistKey(chash_key.TITLE_VOCAL_BGM))
        {
            if (!enable)
                CHash.Del(chash_key.TITLE_VOCAL_BGM);
        }
        else
        {
            if( enable)
                CHash.Add(chash_key.TITLE_VOCAL_BGM, 1);
        }
    }

    /// <summary>
    /// BGMの再生を開始する。
    /// </summary>
    /// <returns>The b GM.</returns>
    IEnumerator playBGM()
    {
        // Counts Time.deltaTime down from _DEFAULT_STACK_TIME_ and yields each frame, so the BGM
        // choice is made only after that much frame time.
        float timer = _DEFAULT_STACK_TIME_;
        while (timer > 0.0f)
        {
            timer -= Time.deltaTime;
            yield return 0;
        }

        //BGM再生
        if (CHash.isExistKey(chash_key.TITLE_VOCAL_BGM))
        {
            mBGMState = BGM_STATE.PLAY_VOCAL;
            LoadAssetBundle.instance.LoadBGMInfo("bgm_010", (audioclip) =>
                {
                    // The clip may arrive after the player pressed Next; this check keeps the
                    // vocal track from starting once the scene is being left.
                    if (!NextFlag)
                    {
                        SoundManager.instance.bgmPlay(audioclip, 1.0f, false, 0.8f);
                    }
                }
            );
        }
        else
        {
            // Without the key the default menu BGM plays, and NextScene does not stop it.
            mBGMState = BGM_STATE.PLAY_DEFAULT;
            SoundManager.instance.bgmPlay(BGMID.MENU);
        }

    }


    public override void UpdateStart_Action()
    {
        StartCoroutine(playBGM());

        Utiles.Init();

        if (Utiles.debug)
        {
            DeployGateSDK.LogDebug(" - Info - \n" + DebugLogger.GetSpec());
        }
        
        //アドジャスト
        AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial04);
        PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial04);

    }

    // Update is called once per frame
    public override void Update_Action()
    {

    }

    /// <summary>
    /// 終了時に呼ばれるコルーチン
    /// </summary>
    /// <returns></returns>
    public override IEnumerator Removeing_Action()
    {
        yield return 0;
    }

    public override float GameMainSize_W
    {
        get
        {
            return 0.01f;
        }
    }

    public override float GameMainSize_H
    {
        get
        {
            return 0.01f;
        }
    }

    public void Next()
    {
        if( NextFlag)
        {
            return;
        }
        // NextFlag is set before NextScene so taps during the network requests that follow are
        // ignored; the touch animation's looping is turned off first.
        touchAnim.IsLoop = false;
        NextFlag = true;

        NextScene();
    }


    /// <summary>
    /// 次のシーンヘ。
    /// </summary>
    private void NextScene()
    {
        // Only the vocal track fades here; PLAY_DEFAULT keeps playing.
        if (mBGMState == BGM_STATE.PLAY_VOCAL)
        {
            SoundManager.instance.bgmStop(1.0f);
        }

        // Registration runs unless USER_REGIST_FLAG exists with value 1; a missing key or any
        // other value, such as 0, takes this branch.
        if (!CHash.isExistKey(chash_key.USER_REGIST_FLAG) || CHash.Get<int>(chash_key.USER_REGIST_FLAG) != 1)
        {
            SceneAccessoryManager.instance.ShowConnecting();
            Debug.Log("User Regist");
            //Udid取得
            CUser user = new CUser();
            // Each step runs in the previous one's callback: regist key, registration, read
            // options, enable push_msg, resource master download. When all succeed NextScene is
            // called again, and USER_REGIST_FLAG, now 1, sends it to the registered branch.
            user.getUserRegistKey(this, (regestKey) =>
                {
                    if (!string.IsNullOrEmpty(regestKey))
                    {
                        // ユーザ登録
                        user.userRegist(this, regestKey, (regstResult) =>
                            {
                                if (regstResult)
                                {
                                    // Stored before the option and download steps, so if one of
                                    // those fails, the next Next skips registration and goes
                                    // straight to the prologue check.
                                    CHash.Add(chash_key.USER_REGIST_FLAG, 1);

                                    CUser profile = new CUser();
                                    profile.GetUserOption(this, (CIUserOption option) =>
                                        {
                                            option.push_msg = true;
                                            profile.SetUserOption(this, option, (setResult) =>
                                                {
                                                    if (!setResult)
                                                    {
                                                        NextFlag = false;
                                                        SceneAccessoryManager.instance.HideConnecting();
                                                        return;
                                                    }
                                                    CCommon common = new CCommon();
                                                    common.DownloadResourceMaster(DataStorage.instance, (result, message) =>
                                                        {
                                                            if (result)
                                                            {
                                                                NextScene();
                                                            }
                                                            else
                                                            {
                                                                NextFlag = false;
                                                                SceneAccessoryManager.instance.HideConnecting();
                                                            }
                                                        }, new NetworkTemplate.NonBasePopUp());
                                                });
                                        });
                                }
                                else
                                {
                                    NextFlag = false;
                                    SceneAccessoryManager.instance.HideConnecting();
                                }
                            },new NetworkTemplate.NonBasePopUp());
                    }
                    else
                    {
                        NextFlag = false;
                        SceneAccessoryManager.instance.HideConnecting();
                    }
                }, new NetworkTemplate.NonBasePopUp());
            // The registered-user routing below runs only on a later call, never in the same call
            // that started registration.
            return;
        }

        // A missing PROLOGUE_CLEAR_FLAG counts as 0. Routing: 0 starts the tutorial at 0; 6, the
        // value DataConvertShow stores, refreshes the profile and checks purchases; any other
        // value, e.g. 3, changes to the init scene directly.
        int clear_flag = 0;
        if (CHash.isExistKey(chash_key.PROLOGUE_CLEAR_FLAG))
        {
            clear_flag = CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG);
        }
        if (clear_flag == 0)
        {
            //アドジャスト
            AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial05);
            PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial05);

            SceneAccessoryManager.instance.HideConnecting();
            TutorialManager.instance.StartTutorial(clear_flag);
        }
        else if (clear_flag != 6)
        {
            //アドジャスト
            AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial05);
            PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial05);

            SceneAccessoryManager.instance.HideConnecting();
            SceneManager.instance.ChangeScene(SceneList.eScene._Init, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
        }
        else
        {
            // The indicator is shown here because this branch can be reached without the
            // registration branch having shown it; CheckBuyData hides it on success.
            SceneAccessoryManager.instance.ShowConnecting();
            var common = new CCommon();
            //プロフィール情報を更新する
            common.downloadUserProfile(DataStorage.instance, (result) =>
            {
                if (result)
                {
                    CheckBuyData();
                }
                else
                {
                    Debug.LogError("RefreshUserProfile");
                    NextFlag = false;
                    SceneAccessoryManager.instance.HideConnecting();
                }
            }, new NetworkTemplate.NonBasePopUp());
        }


    }

    /// <summary>
    /// ボタンからゲームスタート。
    /// </summary>
    public void PlayMove()
    {
        if (NextFlag)
        {
            return;
        }
        NextFlag = true;
        // NextFlag stays set here and in GoTest, blocking the other buttons for the rest of this
        // scene's life.
        SceneManager.instance.ChangeScene(SceneList.eScene._OpeningMovie, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
    }

    /// <summary>
    /// ボタンからリソースキュア。
    /// </summary>
    public void ResourceCure()
    {
        if (NextFlag)
        {
            return;
        }

        NextFlag = true;
        // NextFlag is released only when AllResourceCure calls back, so the other buttons stay
        // blocked until it finishes.
        AppManager.instance.AllResourceCure(()=>
            {
                NextFlag = false;
            });
    }

    /// <summary>
    /// ボタンからログインテストシーンヘ。
    /// </summary>
    public void GoTest()
    {
        if (NextFlag)
        {
            return;
        }

        NextFlag = true;
        SceneManager.instance.ChangeScene(SceneList.eScene._Test, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
    }


    /// <summary>
    /// 引き継ぎコード入力。
    /// </summary>
    public void DataConvertShow()
    {
        if (NextFlag)
        {
            return;
        }
        NextFlag = true;

        // isOk separates OK from other closes: the OK action sets it and shows the connecting
        // indicator, and OnCloseAction below only clears NextFlag when it is false.
        bool isOk = false;

        var popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK,
            "引き継ぎ",
            string.Empty, ConvertCordSet, new UICommonButton.ButtonAction(() =>
            {
                SceneAccessoryManager.instance.ShowConnecting();
                isOk = true;
                return true;
            }), null);
        popup.OnCloseAction += (data) =>
        {
            if (!isOk)
            {
                NextFlag = false;
                return;
            }
            // The close data is cast to ConvertCordSet's info type, giving the typed user id and
            // code.
            ConvertCordSet.ConvetDataInfo info = (ConvertCordSet.ConvetDataInfo)data;

            CUser userData = new CUser();
            userData.registMigration(this, info.UserID, info.ConvetCode, (migrationInfo) =>
            {
                // Success needs a non-null result with result_code 0; anything else clears
                // NextFlag and hides the indicator.
                if (migrationInfo != null && migrationInfo.result_code == 0)
                {
                    bool IsConvet = false;
                    // A second popup shows the matched account, its last and first name joined by
                    // a space and its jewel count, and IsConvet records whether OK was chosen.
                    var convertPop = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "引き継ぎ", string.Empty, DataConvertPrefab, new UICommonButton.ButtonAction(() =>
                    {
                        IsConvet = true;
                        return true;
                    }), null);
                    var DataConvert = (DataConvert)convertPop.GetContent();
                    DataConvert.Set(migrationInfo.last_name + " " + migrationInfo.first_name, migrationInfo.jewel.ToString());

                    //確認ポップ
                    convertPop.OnCloseAction += convertPopData =>
                    {
                        if (IsConvet)
                        {
                            // Confirmation uses the user_id and regist_key returned by
                            // registMigration, not the values typed in.
                            userData.confirmMigration(this, migrationInfo.user_id, migrationInfo.regist_key, (bool result) =>
                            {
                                if (result)
                                {
                                    // Local state is set as for a registered user with
                                    // PROLOGUE_CLEAR_FLAG 6, so the next NextScene takes the
                                    // profile-refresh route; read info, resource data and scenario
                                    // saves are cleared.
                                    CHash.Add(chash_key.USER_REGIST_FLAG, 1);
                                    CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, 6);
                                    CHash.Add(chash_key.TUTORIAL_POPUP_FLAG, 1);

                                    Utiles.setReadInfoId(0);

                                    UseGuidManager.instance.AllOpenFlag();
                                    Utiles.dataResourceClear();
                                    ScenarioSaveData saveData = new ScenarioSaveData();
                                    saveData.AllClear();
                                    // Options are overwritten with fixed values; whether saving
                                    // them succeeds or fails, closing the result popup clears
                                    // NextFlag and resets the application, and only the message
                                    // differs.
                                    userData.GetUserOption(this, (optionData) =>
                                    {

                                        optionData.vibration = true;
                                        optionData.my_page_menu = 1;
                                        optionData.push_msg = true;
                                        optionData.my_page_menu_type = 0;
                                        optionData.still_id = 0;
                                        userData.SetUserOption(this, optionData, (bool optionResult) =>
                                            {
                                                if (optionResult)
                                                {
                                                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK,
                                                        "引き継ぎ",
                                                        "引き継ぎが完了しました。\n再起動します。", null, null, null).OnCloseAction += _ =>
                                                         {
                                                             NextFlag = false;
                                                             SceneAccessoryManager.instance.HideConnecting();
                                                             AppManager.instance.ResetApplication();
                                                         };
                                                }
                                                else
                                                {
                                                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK,
                                                        "引き継ぎ",
                                                        "引き継ぎに失敗しました。", null, null, null).OnCloseAction += _ =>
                                                        {
                                                            NextFlag = false;
                                                            SceneAccessoryManager.instance.HideConnecting();
                                                            AppManager.instance.ResetApplication();
                                                        };
                                                }
                                            }, new NetworkTemplate.NonBasePopUp());
                                    });
                                }
                                else
                                {
                                    NextFlag = false;
                                    SceneAccessoryManager.instance.HideConnecting();
                                }
                            }, new NetworkTemplate.NonBasePopUp());
                        }
                        else
                        {
                            NextFlag = false;
                            SceneAccessoryManager.instance.HideConnecting();
                        }
                    };
                }
                else
                {
                    NextFlag = false;
                    SceneAccessoryManager.instance.HideConnecting();
                }
            }, new NetworkTemplate.NonBasePopUp());
        };
    }
    /// <summary>
    /// 未送信の課金データを確認する
    /// </summary>
    private void CheckBuyData()
    {
        // The callback takes no result, so once SendUnsentBuyData completes the init scene
        // follows, sending tutorial05 first and leaving NextFlag set.
        PurchaseManager.instance.SendUnsentBuyData(() =>
        {
            //アドジャスト
            AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial05);
            PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial05);

            SceneAccessoryManager.instance.HideConnecting();
            SceneManager.instance.ChangeScene(SceneList.eScene._Init, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);

        });
    }

    /// <summary>
    /// 問い合わせを開く
    /// </summary>
    public void SendMail()
    {
        // Only checks NextFlag without setting it, so opening mail does not lock the other
        // buttons.
        if (NextFlag)
        {
            return;
        }
        AppManager.instance.MakeMail();
    }
}
