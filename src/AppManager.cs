using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using Core;
using Core.Base;
using Core.Sound;
using Core.Atlas;
using Core.Scene;
using Core.Extension;
using Gacha;
using UniRx;
using LitJson;
using AtlasCommon = Core.Atlas.AtlasTable._Common;

/// <summary>
/// アプリケーション管理
/// </summary>
public class AppManager : CachedMonoSingleton<AppManager>
{
	// シーン共通アプリUI群
	public AppUI UI = new AppUI();

    //固定サイズ
    public const float _SCREEN_WIDTH = 640;
    public const float _SCREEN_HEIGHT = 1136;

    //画質設定
    const OptionGraphicQuality.eGraphicQuality DEFAULT_QUALITIY = OptionGraphicQuality.eGraphicQuality.Medium;

    //音量設定
    public const float _BGM_GAME_VOLUME = 1.0f;
    public const float _SE_GAME_VOLUME = 0.7f;
    public const float _JINGLE_GAME_VOLUME = 1.0f;

    //ポップアップ演出時間
    const float open_sec = 1f;
    const float open_sec_rate = 0.3f;

    // 全体制御データ
    [SerializeField]
    Objects Objs;
    System.Action SystemInitializeEndAction = () => { };
    Camera m_mainCamera;
    bool IsSystemAwake = false;
    ScalableCamera mScalableCamera;
    bool IsSystemInit = false;

    int CharacterNum = 0;

    public ScalableCamera MainScalableCamera
    {
        get
        {
            if (mScalableCamera == null)
            {
                mScalableCamera = MainCamera.GetComponent<ScalableCamera>();
            }
            return mScalableCamera;
        }
    }

    public void ResourceCure()
    {
        if (Utiles.debug == false)
        {
            return;
        }

        var dirPop = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "デバッグ", "リソース修復メニュー", null, null, null);

        int l_buttonIndex = 0;
        dirPop.addButton("全リソース修復", AtlasCommon.ecommon.common_btn_m_red, 300, l_buttonIndex++, () =>
        {
            AllResourceCure();
            return true;
        });
        dirPop.addButton("DB修復", AtlasCommon.ecommon.common_btn_m_red, 300, l_buttonIndex++, () =>
        {
            CureDB();
            return true;
        });
        dirPop.addButton("再ダウンロード", AtlasCommon.ecommon.common_btn_m_red, 300, l_buttonIndex++, () =>
        {
            ResourceOnlyCure();
            return true;
        });
        dirPop.addButton("M系修復", AtlasCommon.ecommon.common_btn_m_red, 300, l_buttonIndex++, () =>
        {
            CureMDB();
            return true;
        });
        dirPop.addButton("T系修復", AtlasCommon.ecommon.common_btn_m_red, 300, l_buttonIndex++, () =>
        {
            CureTDB();
            return true;
        });
        dirPop.addCloseButton(null, 0, l_buttonIndex);
        return;
    }

    public void AllResourceCure(System.Action closeAct = null)
    {
        var recoveryInfo = Resources.Load<TextAsset>("text/RecoveryInfo");
        var txtData = JsonMapper.ToObject<TextMessageData>(recoveryInfo.text);

        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "リソース修復", txtData, () =>
        {
            MonoSingleton<SoundManager>.instance.bgmStop(0.0f);
            TitleScene.EnableVocalBGM(false);

            UIPopupWindow popUp = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "リソースの修復", "リソースを削除中です。", null, null, null);
            popUp.OnOpenAction += () =>
            {
                Utiles.dataResourceClear();
                StartCoroutine(YieldFunction.WaitYieldFunction(0.5f, () =>
                {
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "リソースの修復", "完了しました。", null, () =>
                    {
                        if(closeAct != null)
                        {
                            closeAct();
                        }
                        ResetApplication();
                        return true;
                    }, null);
                    popUp.Close();
                }));
            };
            return true;
            }, () =>
        {
            if (closeAct != null)
            {
                closeAct();
            }
            return true;
        });
    }

    private void CureDB()
    {
        var okEvent = new UICommonButton.ButtonAction(() =>
        {
            UIPopupWindow popUp = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "リソースの修復", "リソースを削除中です。", null, null, null);
            popUp.OnOpenAction += () =>
            {
                Utiles.updateDataBase();
                Utiles.setResourceRevisionNo(1);
                StartCoroutine(YieldFunction.WaitYieldFunction(0.5f, () =>
                {
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "リソースの修復", "完了しました。", null, () =>
                    {
                        ResetApplication();
                        return true;
                    }, null);
                    popUp.Close();
                }));
            };
            return true;
        });
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "DBの修復", "壊れたデータベースを修復します\nプレイデータは削除されません。", null, okEvent, null);
    }

    private void ResourceOnlyCure()
    {
        var okEvent = new UICommonButton.ButtonAction(() =>
        {
            UIPopupWindow popUp = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "リソースの修復", "リソースを削除中です。", null, null, null);
            popUp.OnOpenAction += () =>
            {
                Utiles.dataResourceClear();
                StartCoroutine(YieldFunction.WaitYieldFunction(0.5f, () =>
                {
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "リソースの修復", "完了しました。", null, () =>
                    {
                        if(SceneManager.instance.getNowScene() != null)
                        {
                            if((SceneManager.instance.getNowScene().mSceneName != "00_Logo")
                               && (SceneManager.instance.getNowScene().mSceneName != "01_Title")
                            )
                            {
                                ResetApplication();
                            }
                        }

                        return true;
                    }, null);
                    popUp.Close();
                }));
            };
            return true;
        });

        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "リソースの修復", "保存されたデータを一旦削除して再度ダウンロードします。\nプレイデータは削除されません。", null, okEvent, null);
    }

    private void CureTDB()
    {
        var okEvent = new UICommonButton.ButtonAction(() =>
        {
            CHash.Add(chash_key.DL_TDB_FLAG, 0);
            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "リソースの修復", "完了しました。", null, () =>
            {
                if(SceneManager.instance.getNowScene() != null)
                {
                    if((SceneManager.instance.getNowScene().mSceneName != "00_Logo")
                       && (SceneManager.instance.getNowScene().mSceneName != "01_Title")
                        )
                    {
                        ResetApplication();
                    }
                }

                return true;
            }, null);

            return true;
        });
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "リソースの修復", "T系を修復します。", null, okEvent, null);
    }

    private void CureMDB()
    {
        var okEvent = new UICommonButton.ButtonAction(() =>
        {
            CHash.Add(chash_key.DL_MDB_FLAG, 0);
            Utiles.setResourceRevisionNo(1);
            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "リソースの修復", "完了しました。", null, () =>
            {
                if(SceneManager.instance.getNowScene() != null)
                {
                    if((SceneManager.instance.getNowScene().mSceneName != "00_Logo")
                       && (SceneManager.instance.getNowScene().mSceneName != "01_Title")
                   )
                    {
                        ResetApplication();
                    }
                }

                return true;
            }, null);

            return true;
        });
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "リソースの修復", "M系を修復します。", null, okEvent, null);
    }

    public Camera MainCamera
    {
        get
        {
            if(m_mainCamera == null)
            {
                m_mainCamera = cachedTransform.FindChild("Main Camera").GetComponent<Camera>();
            }

            DebugCommon.ASSERT(m_mainCamera != null, "Main Camera not found");
            return m_mainCamera;
        }
    }

    #region MonoSingleton

    protected override void OnInitialize()
    {
        UI = new AppUI();

        UI.App = cachedTransform.FindChild("UI/App").GetComponent<RectTransform>();
        UI.System = cachedTransform.FindChild("UI/System").GetComponent<RectTransform>();
        UI.Scene = cachedTransform.FindChild("UI/Scene").GetComponent<RectTransform>();

        SystemInitialize(null);

        if (Utiles.debug && !Utiles.ScriptCheck && !Utiles.StillCheck) {
            transform.FindChild("UI/Core/DebugButton").gameObject.SetActive(true);
        }
    }

    protected override void OnFinalize()
    {
    }
    #endregion

    #region SystemInitialize

    /// <summary>
    /// システムの初期化(必要なリソースを予め読み込んでおく)
    /// </summary>
    public void SystemInitialize(System.Action onCreateAction)
    {
        if (IsSystemAwake)
        {
            if (onCreateAction != null) { onCreateAction(); }
            return;
        }

        if (onCreateAction != null)
        {
            System.Action addAction = null;
            addAction = () => {
                onCreateAction();
                SystemInitializeEndAction -= addAction;
            };
            SystemInitializeEndAction += addAction;
        }

        if (IsSystemInit == false)
        {
            IsSystemInit = true;
            DataStorage.instance.AwakeInit(() =>
            {
                Debug.Log("[SystemInit] Start");

                Observable.FromCoroutine(() => SystemLoad()).Subscribe(_ =>
                {
                    Debug.Log("[SystemInit] End");
                    IsSystemInit = false;
                    IsSystemAwake = true;
                    SystemInitializeEndAction();
                });
            });
        }
    }

    /// <summary>
    /// システム用素材をメモリに読み込む
    /// </summary>
    IEnumerator SystemLoad()
    {
        // StartScene読み込み終了待ち
        while (StartCore.main == null || StartCore.main.isInit == false)
        {
            yield return 0;
        }

        // マスタDBの更新があるかどうか
        {
            string ver = Utiles.getMasterDBVersion();
            if (ver == null || string.IsNullOrEmpty(ver) || ver != Utiles.MASTER_DB_VERSION)
            {
                Debug.Log("MasterDataBaseUpdate." + ver + "→" + Utiles.MASTER_DB_VERSION);
                Utiles.updateMasterDataBase();
                Utiles.setMasterDBVersion(Utiles.MASTER_DB_VERSION);
            }
        }

        // ユーザー情報DBの更新があるかどうか
        {
            string ver = Utiles.getUserDBVersion();
            if (ver == null || string.IsNullOrEmpty(ver) || ver != Utiles.USER_DB_VERSION)
            {
                Debug.Log("UserDataBaseUpdate." + ver + "→" + Utiles.USER_DB_VERSION);
                Utiles.updateUserDataBase();
                Utiles.setUserDBVersion(Utiles.USER_DB_VERSION);
            }
        }

        // ユーザー設定情報取得
        bool loop = true;
        CUser profile = new CUser();
        profile.GetUserOption(this,(result) =>
        {
            if(!CHash.isExistKey(chash_key.USER_REGIST_FLAG) || CHash.Get<int>(chash_key.USER_REGIST_FLAG) != 1)
            {
                result.bgm_volume = 1.0f;
                result.se_volume = 1.0f;
                result.voice_volume = 1.0f;
                result.vibration = true;
                result.my_page_menu = 1;
                result.my_page_menu_type = 0;
                profile.SetUserOption(this,result);
            }

            SoundManager.instance.bgmSetMasterVolume(result.bgm_volume * AppManager._BGM_GAME_VOLUME);
            SoundManager.instance.seSetMasterVolume(result.se_volume * AppManager._SE_GAME_VOLUME);
            SoundManager.instance.jingleSetMasterVolume(result.voice_volume * AppManager._JINGLE_GAME_VOLUME);

            //通知を送るかどうか
            LocalNotificationManager.instance.Enable(result.push_msg);

            loop = false;
        });
        while(loop)
        {
            yield return 0;
        }

        if (!Utiles.ScriptCheck && !Utiles.StillCheck)
        {
            SetResolution();
        }

        yield break;
    }

    #endregion

    #region Reset関数

    /// <summary>
    /// システムUIを削除
    /// </summary>
    public void ClearSystemUI()
    {
        for (int i = UI.System.childCount - 1; i >= 0; --i)
        {
            GameObject.DestroyImmediate(UI.System.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// App用UIを削除
    /// </summary>
    public void ClearAppUI()
    {
        for (int i = UI.App.childCount - 1; i >= 0; --i)
        {
            GameObject.DestroyImmediate(UI.App.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// グラフィック解像度を設定
    /// </summary>
    public void SetResolution()
    {
        float height = (float)OptionGraphicQuality.GraphicQualityData[CHash.isExistKey("OPTION_GRAPHICQUALITY") ? CHash.Get<int>("OPTION_GRAPHICQUALITY") : (int)DEFAULT_QUALITIY];

        // 設定可能な高さ
        float gameHeight = height / (float)Screen.height;
        if (gameHeight > 1.0f)
        {
            gameHeight = 1.0f;
        }
        int width = (int)((float)Screen.width * gameHeight);
        height =    (int)((float)Screen.height * gameHeight);

        // iphone5には出来たらワイドレンダリングする
        Screen.SetResolution(width, (int)height, true, 15);
    }

    /// <summary>
    /// アプリーケーションをデフォルト状態へ初期化
    /// </summary>
    public void ResetApplication()
    {
        DataStorage.instance.Clear();

        LoadAssetBundle.instance.ClearAllCache(() =>
        {
            //UIを削除
            int l_max = UI.Scene.childCount;
            for(int l_index = 0;l_index < l_max;++l_index)
            {
                Transform l_tranceform = UI.Scene.GetChild(l_index);
                if(l_tranceform != SceneManager.instance.SceneBlack.transform)
                {
                    GameObject.Destroy(l_tranceform.gameObject);
                }
            }

            l_max = UI.App.childCount;
            for(int l_index = 0;l_index < l_max;++l_index)
            {
                Transform l_tranceform = UI.App.GetChild(l_index);
                GameObject.Destroy(l_tranceform.gameObject);
            }

            l_max = UI.System.childCount;
            for(int l_index = 0;l_index < l_max;++l_index)
            {
                Transform l_tranceform = UI.System.GetChild(l_index);
                GameObject.Destroy(l_tranceform.gameObject);
            }

            // UIアクセス系初期化
            m_mainCamera = null;
            UI = null;
            // システム読み込み情報
            IsSystemAwake = false;
            // 画面サイズ開放
            mScalableCamera = null;
            // システム初期化中
            IsSystemInit = false;
            // ブラック
            SceneManager.instance.SceneBlack = null;
            // デバッグログクリア
            DebugLogger.Clear();
            //データベース全閉
            SqlDBInstance.closeAllDB();

            //最初から
            Application.LoadLevel(0);
        },null);
    }
    #endregion

    #region UIオープン関数

    /// <summary>
    /// シーンジャンプウィンドウ
    /// </summary>
    public void SceneTest()
    {
        var popUp = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "シーンを開く", string.Empty);
        popUp.SetContent(CachedMonoSingleton<UIManager>.instance.contentPrefab.ScroolContent);
        var scroll = (ScrollObject)popUp.GetContent();
        var sceneNum = EnumExtension.GetEnumNum<SceneList.eScene>();
        scroll.transform.FindChild("Scroll/Content").GetComponent<VerticalLayoutGroup>().spacing = 5f;


        for(var i = 0;i < sceneNum;++i)
        {
            var uiButton = Instantiate(CachedMonoSingleton<UIManager>.instance.contentPrefab.UIButton) as UICommonButton;
            uiButton.SetWidth(400);
            uiButton.SetHeight(75);
            uiButton.SetButtonText(SceneList.ScenePathTable[i].Replace("Scene/", string.Empty));
            uiButton.SetButtunSprite(AtlasCommon.ecommon.common_btn_m_red);
            var id = i;
            uiButton.SetOnClickLisner(() =>
            {
                Debug.Log(id);
                uiButton.GetComponentInParent<UIPopupWindow>().Close();
                SceneManager.instance.ChangeScene(id.IndexToEnum<SceneList.eScene>(), ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
            });

            scroll.AddObject(uiButton.gameObject);
        }
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(マイページ)
    /// </summary>
    public void menu_btn_mypage()
    {
        SceneManager.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ストーリー)
    /// </summary>
    public void menu_btn_story()
    {
        //Talkのチュートリアルが終わっているかを確認
        CUser profile = new CUser();
        if (profile.CheckTalkTutorial(this))
        {
            //チュートリアルが済んでいる
            AppManager.instance.menu_btn_talk();
        }
        else
        {
            //Talk途中で帰ってきた時
            int step = CHash.Get<int>("TALK_TUTORIAL_STATUS");
            if (step > 9 && step < 20)
            {
                AppManager.instance.menu_btn_talk();
            }
            else
            {
                EpisodeManager.instance.StartScenario(false,null,true,true);
            }
        }
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(Talk)
    /// </summary>
    public void menu_btn_talk()
    {
        if(Utiles.DemoMode) { return; }
        CUser profile = new CUser();

        profile.getMainCharacter(this,(mainChara) =>
        {
            //Chapter1終了するまでいかないように
            if(mainChara.story_progress < 5)
            {
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "お知らせ", "TalkはChapter1終了までプレイできません");
            }else
            {
                SceneManager.instance.ChangeScene(SceneList.eScene._TalkTop, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
                UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
            }
        });
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(Talk詳細からボタン)
    /// </summary>
    public void btn_talk()
    {
        if(Utiles.DemoMode) { return; }
        int l_now_tutorial_step = 0;

        if(TalkGlobalValue.TUTORIAL_MANAGER != null)
        {
            if(TalkGlobalValue.TUTORIAL_MANAGER.TutorialFlg)
            {
                l_now_tutorial_step = 1;
            }
        }

        CTalk profile = new CTalk();
        profile.StartTalk(this, TalkGlobalValue.TalkDetail.talk_id, TalkGlobalValue.TalkDetail.character_id, (CITalkStartInfo result) =>
        {
            if(result != null && (int)result.result_code == 0)
            {
                TalkGlobalValue.TALK_KEY = result.talk_key;
                SceneManager.instance.ChangeScene(SceneList.eScene._Talk, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
                UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
            }
        },l_now_tutorial_step);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ゲーム)
    /// </summary>
    public void menu_btn_game()
    {
        //最初だけチュートリアルを進める
        // チュートリアルを再生
        if(UseGuidManager.instance.StartGuid(UseGuidManager.eGuidId.Game, -1, string.Empty))
        {
            return;
        }

        SceneManager.instance.ChangeScene(SceneList.eScene._MiniGame_Top, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ゲームPlayScene)
    /// </summary>
    public void menu_btn_mini_game()
    {
        SceneManager.instance.ChangeScene(SceneList.eScene._MiniGame, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ゲーム　ランキング)
    /// </summary>
    public void menu_btn_game_ranking()
    {
        SceneManager.instance.ChangeScene(SceneList.eScene._MiniGame_Ranking, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ゲーム　報酬ランキング)
    /// </summary>
    public void menu_btn_game_rankingItem()
    {
        SceneManager.instance.ChangeScene(SceneList.eScene._MiniGame_RankingItem, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ルーム)
    /// </summary>
    public void menu_btn_room()
    {
        if(Utiles.DemoMode) { return; }

        // チュートリアルを再生
        if(UseGuidManager.instance.StartGuid(UseGuidManager.eGuidId.Room, -1, string.Empty))
        {
            return;
        }

        SceneManager.instance.ChangeScene(SceneList.eScene._Room, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(クロゼットルーム)
    /// </summary>
    public void menu_btn_closet()
    {
        // チュートリアルを再生
        if(UseGuidManager.instance.StartGuid(UseGuidManager.eGuidId.closet, -1, string.Empty))
        {
            return;
        }

        SceneManager.instance.ChangeScene(SceneList.eScene._closet, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ガチャトップ)
    /// </summary>
    public void menu_btn_gacha_top()
    {
        SceneManager.instance.ChangeScene(SceneList.eScene._Gacha_Top, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ガチャ)
    /// </summary>
    public void menu_btn_gacha()
    {
        // ガチャIDが反映されていない
        if(Gacha.GachaGlobalValue.GACHA_ID == 0)
        {
            return;
        }

        var list = DataControllerBase.GetMasterGacha(this);

        var gachaData = list.Find((a) => a.id == Gacha.GachaGlobalValue.GACHA_ID);

        // ガチャチュートリアルに飛ばす
        if(gachaData.introduction_episode_id != 0)
        {
            // チュートリアルを再生
            if(UseGuidManager.instance.StartGuid(UseGuidManager.eGuidId.Gacha, Gacha.GachaGlobalValue.GACHA_ID, gachaData.introduction_episode_id.ToString()))
            {
                return;
            }
        }

        SceneManager.instance.ChangeScene(SceneList.eScene._Gacha, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ショップ)
    /// </summary>
    public void menu_btn_shop()
    {
        if(Utiles.DemoMode)
        {
            return;
        }

        //最初だけチュートリアルを進める
        // チュートリアルを再生
        if(UseGuidManager.instance.StartGuid(UseGuidManager.eGuidId.Shop, -1, string.Empty))
        {
            return;
        }

        SceneManager.instance.ChangeScene(SceneList.eScene._Shop, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ショップ　ストーリーチケット入手)
    /// </summary>
    public void menu_btn_shop_story_ticket()
    {
        SceneManager.instance.ChangeScene(SceneList.eScene._ShopStoryTicket, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ショップ　ジュエル入手)
    /// </summary>
    public void menu_btn_shop_jevel()
    {
        SceneManager.instance.ChangeScene(SceneList.eScene._ShopJewel, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ショップ　インテリア)
    /// </summary>
    public void menu_btn_shop_interior()
    {
        SceneManager.instance.ChangeScene(SceneList.eScene._ShopInterior, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ショップ　アバター)
    /// </summary>
    public void menu_btn_shop_avatar()
    {
        SceneManager.instance.ChangeScene(SceneList.eScene._ShopAvatar, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(ショップ　アイテム)
    /// </summary>
    public void menu_btn_shop_item()
    {
        SceneManager.instance.ChangeScene(SceneList.eScene._ShopItem, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(アイテム)
    /// </summary>
    public void menu_btn_item()
    {
        // チュートリアルを再生
        if(UseGuidManager.instance.StartGuid(UseGuidManager.eGuidId.Item, -1, string.Empty))
        {
            return;
        }

        SceneManager.instance.ChangeScene(SceneList.eScene._Item, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン(アルバム)
    /// </summary>
    public void menu_btn_album()
    {
        // チュートリアルを再生
        if(UseGuidManager.instance.StartGuid(UseGuidManager.eGuidId.Album, -1, string.Empty))
        {
            return;
        }

        SceneManager.instance.ChangeScene(SceneList.eScene._Album, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン　メッセージ系
    /// </summary>
    public void menu_btn_message()
    {
        // チュートリアルを再生
        if(UseGuidManager.instance.StartGuid(UseGuidManager.eGuidId.MessageBox, -1, string.Empty))
        {
            return;
        }

        SceneManager.instance.ChangeScene(SceneList.eScene._Present, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    /// <summary>
    /// アプリケーション初期メニューボタン　今日の運勢
    /// </summary>
    public void menu_btn_fortune()
    {
        CUser mypage = new CUser();
        mypage.getUserProfile(this,(result) =>
        {
            if(string.IsNullOrEmpty(result.user_birthday))
            {
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "誕生日登録", "誕生日が登録されていません。メニューの『登録情報』から、誕生日の登録をお願いいたします。", null, null, () =>
                {
                    return true;
                });
            }
            else
            {
                SceneManager.instance.ChangeScene(SceneList.eScene._TodayFortune, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
            }
        });
    }

    /// <summary>
    /// シリアルコード登録
    /// </summary>
    public void menu_btn_serial()
    {
        if(Utiles.DemoMode)
        {
            return;
        }

        var l_okButton = false;
        var dir = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "シリアルコード", string.Empty, Objs.SerialCordSetBasePrefab, () =>
        {
            l_okButton = true;
            return true;
        }, null);
        dir.OnCloseAction += (retunData) =>
        {
            var input = (string)retunData;
            if(l_okButton)
            {
                if(string.IsNullOrEmpty(input))
                {
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "シリアルコード", "シリアルコード入力エラー", null, null, null);
                    return;
                }

                CUser profile = new CUser();
                profile.registSerialCode(this, input, (result) =>
                {
                    if(result != null && (int)result.result_code == 0)
                    {
                        var popUp = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "シリアルコード", string.Format("{0}のシリアルコードを確認しました。\nプレゼントBOXを確認してください。", result.name));
                        var buttonClickEvent = new UICommonButton.ButtonAction(() =>{return true;});
                        popUp.addButton("OK", AtlasCommon.ecommon.common_btn_m_pink, 0, 0, buttonClickEvent);
                    }
                });
            }
        };
    }

    public void menu_btn_invite()
    {
        if(Utiles.DemoMode)
        {
            return;
        }

        var dir = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "友達招待", string.Empty, Objs.InviteBasePrefab);
    }

    /// <summary>
    /// サポートwebview
    /// </summary>
    public void menu_btn_support()
    {
        if(Utiles.DemoMode)
        {
            return;
        }

        var dir = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "サポート", string.Empty, Objs.SupportBasePrefab);
        dir.GetComponentInChildren<Support>().Init();
    }

    public void menu_btn_option()
    {
        var pop = UIPopupWindow.Open("Option", Objs.GrobalOptionWindow);
        pop.addOKButton(null, 0, 0, () =>
        {
            (pop.GetContent() as GrobalOptionWindow).Chain(x => x.IsSaveFlag = true);
            return true;
        });

        if(Utiles.DemoMode) { return; }
        if(Utiles.ScriptCheck) { return; }
        if(Utiles.debug)
        {
            pop.addOKButton("Debug", 0, 1, () =>
            {
                SceneManager.instance.ChangeScene(SceneList.eScene._Option, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
                UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
                return true;
            });
        }
    }

    public void menu_btn_info()
    {
        var profile = new CUser();
        profile.getUserProfile(this, (result) =>
        {
            var l_okButton = false;
            var dir = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "登録情報", string.Empty, Objs.SetPlayerNamePrefab, () =>
            {
                l_okButton = true;
                return true;
            }, null);

            var setupName = dir.GetContent() as SetPlayerName;
            setupName.SetName(result.last_name, result.first_name);
            setupName.SetBirthDay(result.user_birthday);

            dir.OnCloseAction += (retunData) =>
            {
                if(l_okButton)
                {
                    if(retunData == null)
                    {
                        l_okButton = false;
                        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "名前登録エラー", "入力された名前は登録出来ません。入力されていない、もしくは空白が含まれている可能性がございます。\n申し訳ありませんがお名前をご確認の上、再度ご入力下さい。"
                                                   ,null,null,null);
                        return;
                    }



                    var myPlageCtrl = new CUser();

                    //誕生日テキストが空の場合
                    //また是認フラグがOnの場合
                    if(string.IsNullOrEmpty(result.user_birthday) && setupName.CheckBirthDayAgreeFlg)
                    {
                        var birthdayText = setupName.GetBirthDay();
                        DateTime birthDay;

                        if(DateTime.TryParse(birthdayText, out birthDay))
                        {
                            myPlageCtrl.setUserBirthday(this, 0, birthDay.Month, birthDay.Day, (res) =>
                            {
                                var splArray = (string[])retunData;
                                myPlageCtrl.setUserName(this,splArray[1],splArray[0],_ =>
                                {
                                    if(res && _)
                                        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "登録完了", "ユーザー情報の登録が完了いたしました!");
                                });
                            });
                        }
                        else
                        {
                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "誕生日登録エラー", "正しい誕生日が登録されていません。申し訳ありませんが誕生日をご確認の上、再度ご入力ください。");
                        }
                    }
                    else
                    {
                        var splArray = (string[])retunData;
                        myPlageCtrl.setUserName(this,splArray[1],splArray[0],_ =>
                        {
                            if(_)
                                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "登録完了", "ユーザー情報の登録が\n完了いたしました!");
                        });
                    }
                }
            };
        });
    }

    public void menu_btn_cc(System.Action PushCloseAction = null)
    {
        if(Utiles.DemoMode) { return; }
        CUser profile = new CUser();
        profile.getMainCharacter(this, (mainChara) =>
        {
            //リセットできるかどうかを判断
            if(mainChara.story_status != 0)
            {
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "キャラクター変更", "キャラクターを変更すると、今のキャラクターはリセットされます。\nよろしいですか？\n\nメンズストーリー・会話コンプを見るためにはもう一度攻略する必要があります。", null, () =>
                {

                    ResetCharacter(mainChara.id, () =>
                    {
                        if(PushCloseAction != null) { PushCloseAction(); }
                        AppManager.instance.menu_btn_cc();
                    });
                    return true;
                }, () =>
                {
                    if(PushCloseAction != null) { PushCloseAction(); }
                    return true;
                });
            }
            else
            {
                SceneManager.instance.ChangeScene(SceneList.eScene._switchChara, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
            }
        });
    }

    public void ResetCharacter(int charaId, Action ResetAction = null)
    {
        CCharacter character = new CCharacter();
        character.resetCharacter(this, charaId, (result) =>
        {
            if(result)
            {
                ScenarioSaveData saveData = new ScenarioSaveData();
                saveData.Load(charaId);
                saveData.Clear();
                saveData.Save(charaId);

                //ヘッダーのプレファブが開かれている場合は状態を再取得させる
                if(UIPartsManager.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader))
                {
                    var header = UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader) as UIHeader;
                    header.Reload(() =>
                    {
                        if(ResetAction != null) { ResetAction(); }
                    });
                }
                else
                {
                    if(ResetAction != null) { ResetAction(); }
                }
            }
        });
    }

    /// <summary>
    /// データ引き継ぎコード発行
    /// </summary>
    public void menu_btn_data()
    {
        if(Utiles.DemoMode) { return; }
        var adviceTextFile = Resources.Load<TextAsset>("text/ConvertCordPut");
        var adviceTextObj = JsonMapper.ToObject<TextMessageData>(adviceTextFile.text);

        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "引き継ぎコード発行", adviceTextObj, () =>
            {
                PurchaseManager.instance.CheckMonthlyFee(store_type.NONE, (result) =>
                {
                    if(result)
                    {
                        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "月額課金に関して", "現在お客様は月額課金に登録しております。\n申し訳ありませんが、引き継ぎ内容には月額課金の登録情報は引き継がれません。\nご注意ください。\n引き継ぎコードを発行しますか？", null, () =>
                        {
                            OpenMigrationCodePopUp();
                            return true;
                        }, null);
                    }
                    else
                    {
                        OpenMigrationCodePopUp();
                    }
                });
                return true;
            }, null);
    }

    private void OpenMigrationCodePopUp()
    {
        var profile = new CUser();
        profile.getUserProfile(this, (userProfile) =>
            {
                if(userProfile == null)
                {
                    Debug.Log("userProfile : " + userProfile);
                    return;
                }

                profile.publishMigrationCode(this, (Code) =>
                    {
                        if(Code == null)
                        {
                            Debug.Log("Code : " + Code);
                            return;
                        }

                        var popUp = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "引き継ぎコード発行", string.Empty, Objs.ConvertCordPrefab);
                        var consentForm = (ConvertCordView)popUp.GetContent();
                        consentForm.Set(userProfile.user_id, Code);
                    });
            });
    }

    /// <summary>
    /// プレゼント画面
    /// </summary>
    public void mypage_btn_present()
    {
        if(Utiles.DemoMode) { return; }
        if(UseGuidManager.instance.StartGuid(UseGuidManager.eGuidId.MessageBox, -1, string.Empty))
        {
            return;
        }

        SceneManager.instance.ChangeScene(SceneList.eScene._Present, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
    }

    /// <summary>
    /// メール機能
    /// </summary>
    public void MakeMail()
    {
        CUser userProfile = new CUser();
        userProfile.getUserProfile(this, (result) =>
        {
            if(result == null)
            {
                return;
            }

            CIUserProfile res_profile = result;

            TextAsset data = Resources.Load<TextAsset>("text/inquiry");
            string dataText = data.text;
            string[] dataTexts = data.text.Split('\n');

            string dataTemplateMailto = "＜mailto＞";
            string dataTemplateSubject = "＜subject＞";
            string dataTemplateBody = "＜body＞";
            string dataTemplateSlash = "―――――――――――――――――――――――――";
            string subject = null;
            string body = null;
            string mail_text = null;

            bool isMailTo = false;
            bool isSubject = false;
            bool isBody = false;

            for(int i = 0 ; i < dataTexts.Length ; ++i)
            {
                if(dataTexts[i].IndexOf(dataTemplateMailto) != -1)
                {
                    isMailTo = true;
                }
                else if(dataTexts[i].IndexOf(dataTemplateSubject) != -1)
                {
                    isSubject = true;
                }
                else if(dataTexts[i].IndexOf(dataTemplateBody) != -1)
                {
                    isBody = true;
                }
                else if(dataTexts[i].IndexOf(dataTemplateSlash) != -1)
                {
                    isMailTo = false;
                    isSubject = false;
                    isBody = false;
                }
                else
                {
                    if(isMailTo)
                    {
                        //mailto 未使用
                    }
                    else if(isSubject)
                    {
                        if(subject == null)
                        {
                            subject = dataTexts[i];
                        }
                        else
                        {
                            subject = subject + "\n" + dataTexts[i];
                        }
                    }
                    else if(isBody)
                    {
                        if(mail_text == null)
                        {
                            mail_text = dataTexts[i];
                        }
                        else
                        {
                            mail_text = mail_text + "\n" + dataTexts[i];
                        }
                    }
                }
            }

            string userID = res_profile.user_id;
            string lastName = res_profile.last_name;
            string firstName = res_profile.first_name;

            if(string.IsNullOrEmpty(userID))
            {
                userID = Utiles.getUserID();
            }
            if(string.IsNullOrEmpty(lastName))
            {
                lastName = Utiles.getUserLastName();
            }
            if(string.IsNullOrEmpty(firstName))
            {
                firstName = Utiles.getUserFirstName();
            }

            mail_text = mail_text.Replace("{0}", userID);
            mail_text = mail_text.Replace("{1}", lastName + firstName);
            mail_text = mail_text.Replace("{2}", Utiles.getOSVersion());
            mail_text = mail_text.Replace("{3}", Utiles.AppVer);
            mail_text = mail_text.Replace("{4}", Utiles.getDeviceModel());

            string resultData =
                "mailto:"
                + Utiles.escape("support@mail.example")
                + "?subject="
                + Utiles.escape(subject)
                + "&body="
                + Utiles.escape(mail_text);
            Application.OpenURL(resultData);
        });
    }

    #endregion

    public int GetCharacterNum()
    {
        if(CharacterNum <= 0)
        {
            CUser profile = new CUser();
            profile.getCharacterList(this, (res) =>
            {
                if(res != null)
                {
                    CharacterNum = res.Count;
                }
            });
        }

        return CharacterNum;
    }

    #region リリース(iPhone/GooglePlay)
    /// <summary>
    /// プレファブ情報を保持させておくクラス
    /// </summary>
    [Serializable]
    class Objects
    {
        public GrobalOptionWindow GrobalOptionWindow;
        public ConvertCordView ConvertCordPrefab;
        public SetPlayerName SetPlayerNamePrefab;
        public SerialInput SerialCordSetBasePrefab;
        public Support SupportBasePrefab;
        public UIInvite InviteBasePrefab;
    }
    #endregion

    // レビューポップアップからコール
    public ReviewPopup _review_popup;
    public void CreateReviewPopup(CONFIG scene_id)
    {
        if(_review_popup == null)
        {
            return;
        }

        // 呼び出して良いかどうかの確認
        if(!CheckCreateReview(scene_id))
        {
            Debug.Log("ポップアップは表示できません");
            return;
        }

        _review_popup.gameObject.SetActive(true);
        _review_popup.ShowReviewPopup();
    }
    private bool CheckCreateReview(CONFIG scene_id)
    {

        // シーンチェック
        if(scene_id != CONFIG.REVIEW_POPUP_EPISODE_END_ENABLE
           && scene_id != CONFIG.REVIEW_POPUP_GAME_END_ENABLE
           && scene_id != CONFIG.REVIEW_POPUP_TALK_END_ENABLE)
        {
            Debug.Log("いずれのシーンにも該当していません");
            return false;
        }

        // 各シーンのフラグ情報を取得
        CIMstConfig scene_config = new CIMstConfig();
        if(!CheckSceneConfig(scene_id, out scene_config))
        {
            return false;
        }

        //端末情報取得(バージョン)
        string hash = string.Empty;
        hash = CHash.Get<string>(chash_key.USER_REVIEW_VERSION);

        //端末情報チェック(バージョン)
        CIMstConfig version_config = new CIMstConfig();
        if(!CheckHashConfig(CONFIG.REVIEW_POPUP_VERSION, hash, out version_config))
        {
            return false;
        }

        //端末情報取得(期間)
        hash = CHash.Get<string>(chash_key.USER_REVIEW_INTERVAL);

        //端末情報チェック(期間)
        CIMstConfig interval_config = new CIMstConfig();
        if(!CheckHashConfig(CONFIG.REVIEW_POPUP_INTERVAL, hash, out interval_config))
        {
            return false;
        }

        return true;
    }

    // シーン情報の確認
    private bool CheckSceneConfig(CONFIG id, out CIMstConfig config)
    {
        string find_key = id.ToString();

        List<CIMstConfig> config_list = DataControllerBase.GetMasterConfig(this);
        if(config_list == null)
        {
            config = new CIMstConfig();
            return false;
        }
        config_list = config_list.FindAll(a => a.key == find_key);
        if(config_list.Count <= 0)
        {
            config = new CIMstConfig();
            return false;
        }
        config = config_list[0];
        bool ret = true;

        switch(id)
        {
            case CONFIG.REVIEW_POPUP_EPISODE_END_ENABLE:
            case CONFIG.REVIEW_POPUP_GAME_END_ENABLE:
            case CONFIG.REVIEW_POPUP_TALK_END_ENABLE:
                if(int.Parse(config.value) != 1)
                {
                    ret = false;
                }
                break;

            default:
                break;
        }

        return ret;
    }

    // ハッシュ情報の確認
    private bool CheckHashConfig(CONFIG id, string hash, out CIMstConfig config)
    {
        string find_key = id.ToString();

        List<CIMstConfig> config_list = DataControllerBase.GetMasterConfig(this);
        if(config_list == null)
        {
            config = new CIMstConfig();
            return false;
        }
        config_list = config_list.FindAll(a => a.key == find_key);
        if(config_list.Count <= 0)
        {
            config = new CIMstConfig();
            return false;
        }
        config = config_list[0];
        bool ret = true;

        switch(id)
        {
            case CONFIG.REVIEW_POPUP_INTERVAL:
                // 日付確認
                DateTime now = DateTime.Now;
                if(hash != null && hash != string.Empty)
                {
                    string[] pre_date = hash.Split(',');
                    if(pre_date.Length < 6)
                    {
                        Debug.LogError("取得した日付データ数は" + pre_date.Length.ToString() + "個でした");
                        ret = false;
                    }
                    DateTime pre = new DateTime(int.Parse(pre_date[0]), int.Parse(pre_date[1]), int.Parse(pre_date[2]), int.Parse(pre_date[3]), int.Parse(pre_date[4]), int.Parse(pre_date[5]));
                    TimeSpan span = now - pre;

                    if(span.TotalHours <= int.Parse(config.value))
                    {
                        Debug.Log("前回表示してから指定期間が経っていません");
                        ret = false;
                    }
                    else
                    {
                        string write_data = string.Empty;
                        write_data = now.Year.ToString() + "," +
                                                       now.Month.ToString() + "," +
                                                       now.Day.ToString() + "," +
                                                       now.Hour.ToString() + "," +
                                                       now.Minute.ToString() + "," +
                                                       now.Second.ToString();
                        CHash.Add(chash_key.USER_REVIEW_INTERVAL, write_data);
                    }
                }
                else
                {
                    string write_data = string.Empty;
                    write_data = now.Year.ToString() + "," +
                                                   now.Month.ToString() + "," +
                                                   now.Day.ToString() + "," +
                                                   now.Hour.ToString() + "," +
                                                   now.Minute.ToString() + "," +
                                                   now.Second.ToString();
                    CHash.Add(chash_key.USER_REVIEW_INTERVAL, write_data);
                }
                break;

            case CONFIG.REVIEW_POPUP_VERSION:
                // ハッシュチェック
                if(hash != null && hash != string.Empty && int.Parse(config.value) <= int.Parse(hash))
                {
                    Debug.Log("このバージョンではレビューを行いました");
                    ret = false;
                }

                break;

            default:
                break;
        }

        return ret;
    }

    // 評価ボタンを押したときに
    public void TapReviewButton()
    {
        if(Input.touchCount > 1)
        {
            return;
        }
        Utiles.OpenPlatformStore();

        //ngフラグをハッシュに記録
        SaveReviewVersion();
    }

    // ポップアップを一度これて、最新のバージョンを記録したい。
    private void SaveReviewVersion()
    {
        List<CIMstConfig> config_list = DataControllerBase.GetMasterConfig(this);
        if(config_list == null)
        {
            return;
        }
        config_list = config_list.FindAll(a => a.key == CONFIG.REVIEW_POPUP_VERSION.ToString());
        if(config_list.Count <= 0)
        {
            _review_popup.TapCloseButton();
            return;
        }

        CIMstConfig config = config_list[0];
        CHash.Add(chash_key.USER_REVIEW_VERSION, config.value);

        _review_popup.TapCloseButton();
        return;
    }

    // デバッグ用
    void Update()
    {
        if(Input.GetKeyUp(KeyCode.A))
        {
            // ハッシュ削除
            CHash.Del(chash_key.USER_REVIEW_INTERVAL);
            CHash.Del(chash_key.USER_REVIEW_VERSION);
        }
    }

    // フィーバー用のobjectを作成して生成したものを返します
    public FontAnimationManager _fever;
    public FontAnimationManager GetFeverObject(Transform transform,Vector3 pos)
    {
        if(transform == null)
        {
            Debug.LogError("行列がありません");
            return null;
        }

        FontAnimationManager return_obj = Instantiate(_fever) as FontAnimationManager;

        // 親を設定
        return_obj.transform.SetParent(transform);
        return_obj.transform.localPosition = pos;
        return_obj.transform.localScale = Vector3.one;
        return return_obj;
    }

    //リザルト通知ボタン用関数
    public ResultBannerButton _banner;
    private ResultBannerButton m_Banner;
    public void CreateBanner()
    {
        m_Banner = Instantiate(_banner) as ResultBannerButton;
        m_Banner.transform.SetParent(UI.System.transform);
        m_Banner.transform.localScale = Vector3.one;
        m_Banner.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
    }

    public void SetBannerButtonStart(bool flag)
    {
        if(m_Banner != null)
        {
            if(flag)
            {
                m_Banner.transform.SetSiblingIndex(UI.System.transform.childCount-1);
                m_Banner.START_FADE = true;
            }
            else
            {
                GameObject.Destroy(m_Banner.gameObject);
            }
        }
    }

    public void BannerDestroy()
    {
        if(m_Banner != null)
        {
            m_Banner.BannerDestroy();
        }
    }

    public LoginGradePopup _grade_up_popup;
	public void OpenGradeUpPopup(LoginGradePopup.GradeStruct info,System.Action open =null,System.Action close =null)
	{
        if (_grade_up_popup != null)
        {
			LoginGradePopup Obj = Instantiate(_grade_up_popup) as LoginGradePopup;
            Obj.Create(info);
            OpenTemplateWindow(Obj as DefaultPopupBase, open, close,(res) =>
            {
                DestroyImmediate(Obj.gameObject);
            });
        }
        else
        {
			Debug.LogError ("ログイン用のポップアップがありません");
        }
	}

    public DailyPopup daily_mission_popup;
    public PopupContentBase obj;
    public void OpenDailyMission()
    {
        if(daily_mission_popup != null)
        {

            StartCoroutine(DailyMissionManager.instance.GetMissionAll((misssion) =>
            {
                DailyPopup Obj = Instantiate(daily_mission_popup) as DailyPopup;
                Obj.GetComponent<DailyPopup>().Create(misssion,()=>{
                    OpenTemplateWindow(Obj as DefaultPopupBase, null, null, (res) =>
                     {
                         res.GetComponent<DailyPopup>().SetButtonAction(misssion);
                         DestroyImmediate(Obj.gameObject);
                     });
                });
            }));
        }
        else
        {
            Debug.LogError("prefabがありません");
        }
    }

    #region ポップアップ

    public PopupContentBase OpenTemplateWindow(DefaultPopupBase content,System.Action OpenAction = null,System.Action CloseAction = null,System.Action<GameObject> content_action = null)
    {
        UnityEngine.UI.Image Mask = SetMask();
        PopupContentBase Content = SetContentPrefab(content);
        var obj = new DefaultPopup()
        {
            Mask = Mask,
            content = Content,
            position = Vector3.zero,
            open_action = OpenAction,
            close_action = CloseAction,
        };
        SetCloseAction(Content as DefaultPopupBase, obj);
        StartCoroutine (OpenAnimation(obj,content_action));

        return Content;
    }


    #region ポップアップ生成用

    public class DefaultPopup {
    public Image Mask; 		//カバー内容
    public PopupContentBase content;	//行列
    public Button open_button;			//行列オープンボタン
    public Button close_button;			//行列クローズボタン
    public Action open_action;			//オープンする際の処理
    public Action close_action;			//クローズする際の処理
    public Vector3 position;			//画面中心位置からの移動量
    public bool moving;					//アニメーション中ならtrueになる
    }

    
    public void SetOpenAction(DefaultPopupBase PopupUI , DefaultPopup popup )
    {
        if(PopupUI._open_button != null)
        {
            PopupUI._open_button.onClick.AddListener(() =>
            {
                StartCoroutine (CloseAnimation(popup));
            });
        }
        if(PopupUI._open_button)
        {
            PopupUI._open_button.onClick.AddListener( () =>
            {
                StartCoroutine (CloseAnimation(popup));
            });
        }
    }

    #endregion
    #region ポップアップオープン用関数
    IEnumerator OpenAnimation(DefaultPopup popup ,System.Action<GameObject> content_action)
    {
        var time = open_sec_rate;

        if(popup.moving == true)
        {
            yield break;
        }

        popup.moving = true;
        popup.content.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;


        float rate = 0.0f;
        while(rate < 1.0f)
        {
            rate += Time.deltaTime * ( 1.0f / time );

            if (rate >= 1.0f)
            {
                rate = 1.0f;

                if(popup.open_action != null)
                {
                    popup.open_action();
                }
                if(content_action != null)
                {
                    content_action(popup.content.gameObject);
                }

                popup.content.GetComponent<RectTransform>().localRotation =  Quaternion.AngleAxis(90 * (1 - rate), new Vector3(0.0f, 1.0f, 0.0f));

                popup.moving = false;
                yield break;
            }


            popup.content.GetComponent<RectTransform>().localRotation =  Quaternion.AngleAxis(90 * (1 - rate), new Vector3(0.0f, 1.0f, 0.0f));

            yield return null;
        }
    }
    #endregion
    #region クローズ時の処理登録

    public void SetCloseAction(DefaultPopupBase PopupUI , DefaultPopup popup )
    {
        if(PopupUI._close_button != null)
        {
            PopupUI._close_button.ForEach(btn =>
            {
                btn.onClick.AddListener( () =>
                {
                    StartCoroutine (CloseAnimation(popup));
                });
            });
        }
        //オープンボタンがあればそれに対してもクローズ処理を登録
        if(PopupUI._open_button)
        {
            PopupUI._open_button.onClick.AddListener( () =>
            {
                StartCoroutine (CloseAnimation(popup));
            });
        }
        PopupUI.PopupCloseAction = () => { 
            popup.close_action = () => {
                PopupUI.OnCloseAction();
            };
            StartCoroutine (CloseAnimation(popup));
        };
    }
    #endregion
    #region ポップアップ閉じる
    //カバー画像削除
    IEnumerator CloseAnimation(DefaultPopup popup )
    {
        var time = open_sec_rate;

        if (popup.moving == true) {
            yield break;
        }
        popup.moving = true;

        if (popup.Mask != null) {
            popup.Mask.CrossFadeAlpha (0.0F, open_sec_rate, true);
        }


        float rate = 1f;
        while(rate > 0.0f)
        {
            rate -= Time.deltaTime * ( 1.0f / time );



            if (rate <= 0.0f)
            {
                rate = 0.0f;


                if(popup.close_action != null)
                {
                    popup.close_action();
                }
                if(popup.Mask != null)
                {
                    Destroy(popup.Mask.gameObject);
                }

                DestroyImmediate(popup.content.gameObject);

                popup.moving = false;

                yield break;
            }

            popup.content.GetComponent<RectTransform>().localRotation =  Quaternion.AngleAxis(90 * (1 - rate), new Vector3(0.0f, 1.0f, 0.0f));

            yield return null;
        }
    }
    #endregion

    #region ポップアップ補助関数
    PopupContentBase SetContentPrefab(PopupContentBase prefab)
    {
        PopupContentBase content = (PopupContentBase)Instantiate(prefab);
        content.transform.SetParent(CachedMonoSingleton<AppManager>.instance.UI.System, false);  //ここでサイズを調整し、raycasをしても抜けるスペースを無くしている
        content.GetComponent<RectTransform>().localScale = Vector3.one;
        content.gameObject.SetActive (true);
        return content;
    }

    UnityEngine.UI.Image SetMask()
    {
        var l_maskobj = (GameObject)Instantiate (CachedMonoSingleton<UIManager>.instance.prefab.UIMask);
        var l_mask = l_maskobj.GetComponent<RectTransform> ();
        l_mask.SetParent (CachedMonoSingleton<AppManager>.instance.UI.System);
        l_mask.localScale = Vector3.one;
        l_mask.sizeDelta = new Vector2 (0, 0);
        l_mask.anchoredPosition3D = Vector3.zero;
        var l_maskimage=l_maskobj.GetComponent<UnityEngine.UI.Image>();
        l_maskimage.CrossFadeAlpha (0.0f, 0.0f, false);
        l_maskimage.CrossFadeAlpha (1.5f, open_sec_rate, false);

        return l_maskimage;
    }

    #endregion

    #endregion
}
