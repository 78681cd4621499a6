/*
 * Drives every scene transition for the app as a singleton. A public ChangeScene call is gated by
 * IsChange and deferred until ChangeSceneManager is idle, then routed through Change. Change fades
 * out the screen, has NowScene_Remove retire the current scene, and finally runs the changeScene
 * coroutine, which finds or additively loads the target SceneBase and destroys stray root objects.
 * With CurrentStack the outgoing scene is kept hidden on m_SceneStack for ChangePrevScene to
 * restore; the other modes destroy it and empty that stack. A second stack records where the
 * player was when a jewel or ticket shop is opened directly, and a key-value table carries
 * parameters between scenes.
 */
using System;
using System.IO;
using Core;
using Core.Scene;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Base;
using Core.Extension;
using Core.Sound;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// Holds the active scene and the stacked scenes; every transition path below ends by replacing
/// NowScene through changeScene or AwakeSetNowScene.
/// </summary>
public class SceneManager : CachedMonoSingleton<SceneManager>
{
    /// <summary>
    /// Selects what NowScene_Remove does with the outgoing scene. ALLDestory destroys it and every
    /// stacked scene, CurrentStack hides it and pushes it on m_SceneStack, and CurrentNoStack
    /// destroys like ALLDestory but goes through Change's black-overlay path.
    /// </summary>
    public enum ChangeType
    {
        ALLDestory = 0,
        CurrentStack,
        CurrentNoStack,
    }

    private const float STAKC_WAIT_TIME = 0.3f;

    /// <summary>
    /// Scene currently shown. It is null between NowScene_Remove finishing and changeScene
    /// assigning the target, and before AwakeSetNowScene adopts the first scene.
    /// </summary>
    private SceneBase NowScene;

    /// <summary>
    /// Transition lock. ChangeScene and AwakeSetNowScene return early while it is true, and
    /// ChangeShopPrevScene refuses; changeScene clears it once the new scene is running.
    /// </summary>
    public bool IsChange { get; private set; }

    /// <summary>
    /// True while EndScreenEffect waits for asset bundles. It blocks a second EndScreenEffect and
    /// steers which branch Change takes when ChangeSceneManager is busy.
    /// </summary>
    public bool SetEndFlag { get; private set; }

    /// <summary>
    /// Event id passed with the latest ChangeScene call. 0 means no event, which decides whether
    /// the event header bundle is freed and whether LAST_SCENE_IS_EVENT is kept.
    /// </summary>
    [SerializeField]
    public int LastEventId { get; private set; }

    /// <summary>
    /// Set once AwakeSetNowScene has adopted a scene; after that the method ignores further calls.
    /// </summary>
    private bool isAwake = false;

    /// <summary>
    /// Scenes hidden by CurrentStack transitions, newest on top, each paired with the transition
    /// type it was pushed with.
    /// </summary>
    private Stack<StackSceneClass> m_SceneStack = new Stack<StackSceneClass>();

    // ShopDirect用に開いたシーン情報を記録
    private Stack<ShopBackInfo> mDirectShopStack = new Stack<ShopBackInfo>();

    /// <summary>
    /// Return point recorded by PushShopPrevScene: the scene name after GetBackableScene mapping,
    /// plus the event id that was active there.
    /// </summary>
    class ShopBackInfo
    {
        public string sceneName;
        public int eventId;
    }

    /// <summary>
    /// Parameters handed from one scene to the next. Entries stay until removed by a Pop method,
    /// and AddChangeSceneParam throws on a key already present because Dictionary.Add does.
    /// </summary>
    private Dictionary<string, object> mChangeParam = new Dictionary<string, object>();

    private GameObject m_SceneBlack;
    /// <summary>
    /// Full-screen black overlay, found lazily as the child named Black under the UI scene root and
    /// then cached. The setter ignores its value and only clears the cache, so the next get looks
    /// it up again.
    /// </summary>
    public GameObject SceneBlack
    {
        get
        {
            if( m_SceneBlack == null ){
                m_SceneBlack = AppManager.instance.UI.Scene.transform.FindChild("Black").gameObject;
            }
            return m_SceneBlack;
        }
        set
        {
            m_SceneBlack = null;
        }
    }

    /// <summary>
    /// Stack entry that keeps a hidden scene instance alive together with the transition type used
    /// when it was stacked.
    /// </summary>
    class StackSceneClass
    {
        public SceneBase sceneBase;
        public ChangeSceneManager.eChangeType sceneEffect;

        public StackSceneClass(SceneBase scene, ChangeSceneManager.eChangeType effect)
        {
            sceneBase = scene;
            sceneEffect = effect;
        }
    }

    // シーンを破棄しないオブジェクトの名前リスト.
    private static string[] DontDestoryObject = new string[]{
        "Core", "AppManager", "Singleton", "prime[31]", "MainThreadDispatcher"
    };

    /// <summary>
    /// Starts with the overlay hidden and no pending end effect; reading SceneBlack here also
    /// caches the overlay.
    /// </summary>
    protected override void OnInitialize()
    {
        SetEndFlag = false;
        SceneBlack.SetActive(false);
    }

    /// <summary>最前面（Stackになってもインスタンスは破棄しない）</summary>
    public void ChangeScene(string eScene, ChangeSceneManager.eChangeType type, ChangeType Stack = ChangeType.ALLDestory, bool effect_wait = true, int EventId = 0)
    {
        // Captured before being overwritten, because a direct shop visit must record the event id
        // of the scene being left, not the one being entered.
        int LastEventIdPrev = LastEventId;

        // In script-check mode only the logo, the story variants and the script-check scene are
        // reachable. Other targets are logged and dropped before IsChange is touched.
        if (Utiles.ScriptCheck)
        {
            if (!(eScene == "00_Logo" || eScene == "04_Story" || eScene == "04_StorySidestory" || eScene == "04_StoryHarlem" || eScene == "98_ScriptCheck"))
            {
                Debug.LogError("スクリプトチェックモードでは、そのシーンには行けません。");
                return;
            }
        }
        // A second request during a transition is silently ignored, not queued.
        if (IsChange)
        {
            return;
        }
        IsChange = true;

        Debug.Log("EventId : " + EventId);
        LastEventId = EventId;

        if (eScene == "08_ShopJewel" || eScene == "08_ShopStoryTicket")
        {
            // ショップを直接開く系.
            // Shopから開いた時は記録する必要が無い.
            // 直接ショップを開いた後にShopを開いた時は、直接ショップを開くより一つ前に記録する必要がある.
            // ※直接ショップを開いた画面でAlertNavigationのbackを使ってから別のところでAlertNavigationを開きなおすと、直接ショップを開いた画面に戻ってくる事になる
            var NowScene = getNowScene().mSceneName;
            // Reopening the same shop scene records nothing. Otherwise the current scene goes
            // through PushShopPrevScene, which may instead clear the stack.
            if( NowScene != eScene ){
                // 直接ショップを開く以前は何を開いていたか覚えておく.
                PushShopPrevScene(NowScene, LastEventIdPrev);
            }
        }

        // With effect_wait, Change is postponed until the first frame on which ChangeSceneManager
        // reports IsUse false, and Take(1) ends the subscription after that one call. Without it,
        // Change runs at once. EventId is not passed on because LastEventId already holds it.
        if (effect_wait)
        {
            //ローディング表示
            Observable.EveryUpdate()
                .Where(_ =>
                    !MonoSingleton<ChangeSceneManager>.instance.IsUse
                           ).Take(1).Subscribe(_f_ =>
               {
                   Change(eScene, type, Stack);
               });
        }
        else
        {
            Change(eScene, type, Stack);
        }
    }

    /// <summary>
    /// Converts the enum to a scene name by stripping folder and extension from its path; a path
    /// such as Scene/02_MyPage yields 02_MyPage. CheckPrevSceneEvent runs even if the transition is
    /// later rejected by IsChange.
    /// </summary>
    public void ChangeScene(SceneList.eScene eScene, ChangeSceneManager.eChangeType type, ChangeType Stack = ChangeType.ALLDestory, bool effect_wait = true, int EventId = 0)
    {
        // イベント専用のシーンに遷移する場合はイベントデータ再取得する為に直前シーンをクリアしておく
        if ( EventManager.instance != null )
        {
            EventManager.instance.CheckPrevSceneEvent();
        }

        // 名前のみ取り出す.
        string name = Path.GetFileNameWithoutExtension( SceneList.GetScenePath( eScene ) );
        // シーン遷移.
        ChangeScene( name, type, Stack, effect_wait, EventId );
    }

    /// <summary>
    /// Does nothing when no scene is active. With the default ALLDestory the current instance is
    /// destroyed before changeScene searches, so the scene is loaded again from scratch.
    /// LastEventId is reset to 0 because no EventId is passed.
    /// </summary>
    public void ReLoadScene(ChangeSceneManager.eChangeType type, ChangeType Stack = ChangeType.ALLDestory)
    {
        if (NowScene != null)
        {
            // 名前のみ取り出す.
            string name = NowScene.mSceneName;
            ChangeScene(name, type, Stack );
        }
    }

    //ボタンイベント
    private void Change(string eScene, ChangeSceneManager.eChangeType type, ChangeType Stack = ChangeType.ALLDestory)
    {
        // Both stacking modes take a manual path. The overlay fades in alongside an AwakeFadeIn
        // effect, and after a 0.3 s delay the old scene is removed and changeScene starts.
        // ALLDestory instead lets ChangeSceneManager run the effect and call LoadEndAct.
        if (Stack == ChangeType.CurrentStack || Stack == ChangeType.CurrentNoStack)
        {
            //お気に入りに登録されているシーンのアセットバンドルを削除
            DestroyAssetBundle(eScene);

            //暗転
            SceneBlack.SetActive(true);
            // Alpha is forced to 0 instantly so the fade always starts from transparent, then
            // moves toward 1.5 over 0.3 s while ignoring Time.timeScale.
            SceneBlack.GetComponent<Image>().CrossFadeAlpha(0, 0, false);
            SceneBlack.GetComponent<Image>().CrossFadeAlpha(1.5f, 0.3f, true);
            MonoSingleton<ChangeSceneManager>.instance.ChangeScene(ChangeSceneManager.eChangeType.AwakeFadeIn, () => { });

            //遅延を入れる
            StartCoroutine(YieldFunction.WaitYieldFunction(0.3f, () =>
                {
                    NowScene_Remove(Stack, false, type, () =>
                     {
                         StartCoroutine(changeScene(eScene, Stack));

                         //シーンの読み込みが終わった時点で行う処理
                         Observable.EveryUpdate()
                                     .Where(_ =>
                                        ChangeSceneManager.instance.State == ChangeSceneManager.eChangeState.Wait &&
                                        NowScene != null
                                     ).Take(1)
                                     .Subscribe(__ =>
                                     {
                                         if (NowScene.mAutomaticTransition)
                                         {
                                             EndScreenEffect();
                                         }
                                     });
                     });
                }));

            return;
        }

        //遷移が可能になったら遷移する
        System.Action LoadEndAct = () =>
        {
            //お気に入りに登録されているシーンのアセットバンドルを削除
            DestroyAssetBundle(eScene);

            NowScene_Remove(Stack, false, type, () => { StartCoroutine(changeScene(eScene, Stack)); });
        };

        // If an effect is already running and has not reached SceneIn with no end effect pending,
        // the transition rides on it by waiting for its Loading state. Otherwise the running
        // effect is told to fade in, and once it is idle a fresh ChangeScene of the requested type
        // starts.
        if (MonoSingleton<ChangeSceneManager>.instance.IsUse)
        {
            //実行中ならば暗転が終わったら遷移する
            if (MonoSingleton<ChangeSceneManager>.instance.State != ChangeSceneManager.eChangeState.SceneIn && !SetEndFlag)
            {
                this.UpdateAsObservable()
                            .Where(_ =>
                                    MonoSingleton<ChangeSceneManager>.instance.State == ChangeSceneManager.eChangeState.Loading
                            ).Take(1)
                            .Subscribe(_ =>
                            {
                                LoadEndAct();
                            });
            }
            else
            {
                MonoSingleton<ChangeSceneManager>.instance.StartFadeIn();

                this.UpdateAsObservable()
                .Where(_ =>
                    !MonoSingleton<ChangeSceneManager>.instance.IsUse
                ).Take(1)
                .Subscribe(_ =>
                {
                    MonoSingleton<ChangeSceneManager>.instance.ChangeScene(type, LoadEndAct);
                });
            }
        }
        else
        {
            //遷移が終わっていないなら遷移を行う
            MonoSingleton<ChangeSceneManager>.instance.ChangeScene(type, LoadEndAct);
        }
    }

    /// <summary>
    /// Frees UI parts before a transition. The global menu part is always destroyed, the event
    /// header is emptied if loaded, and bundles are released by LastEventId and target. LastEventId
    /// already holds the new request's id, so a transition into an event keeps the header bundle.
    /// </summary>
    private void DestroyAssetBundle(string eScene)
    {
        //グローバルメニューのアセットバンドル削除
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);

        // イベント中アイコンも削除(非表示化)
        if (CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UIEventHeader) == true)
        {
            // The header is fetched only when IsLoadUIParts says it already exists. It is emptied
            // and its global menu button state set to true, not destroyed.
            UIEventHeader menu = ((UIEventHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader));
            menu.DestroyMenuContent();
            menu.GlobalMenuButtonState( true );
        }

        // 直前のシーンがイベント以外はイベントアイコンのアセットバンドルを削除.
        // ※必ずいずれのイベントからイベント以外に行くので最終場所のみで良い.
        if( LastEventId == 0 )
        {
            CachedMonoSingleton<UIPartsManager>.instance.DestroyUIPartsAssetBundle(UIPartsList.eUIParts.UIEventHeader);
        }

        //遷移先がストーリー等ならメニューのアセットバンドルも削除する
        if (eScene == "04_Story" || eScene == "13_Init" || eScene == "21_EventGame")
        {
            CachedMonoSingleton<UIPartsManager>.instance.DestroyUIPartsAssetBundle(UIPartsList.eUIParts.UIGrobalMenu);
            CachedMonoSingleton<UIPartsManager>.instance.DestroyUIPartsAssetBundle(UIPartsList.eUIParts.UIEventHeader);
        }
        if (eScene == "21_EventGame")
        {
            CachedMonoSingleton<UIPartsManager>.instance.DestroyUIPartsAssetBundle(UIPartsList.eUIParts.UIGrobalMenu);
            CachedMonoSingleton<UIPartsManager>.instance.DestroyUIPartsAssetBundle(UIPartsList.eUIParts.UIEventHeader);
        }
    }

    /// <summary>
    /// Coroutine that makes the named scene current. It updates the LAST_SCENE_IS_EVENT hash entry,
    /// finds an existing SceneBase object with that name or loads the scene additively, and
    /// destroys unrelated root objects. After avatar and bundle loading stop, it runs the scene's
    /// wait action (and for CurrentStack, its stack-out action), then activates the scene and
    /// clears IsChange.
    /// </summary>
    IEnumerator changeScene(string name, ChangeType stack)
    {
        ChangeSceneManager.instance.ResetLoadingTimer();

        //遷移対象先がカレントに出来るシーンリストを作る
        List<string> scenelist = new List<string>(SceneList.ScenePathTable);

        //Stack.Pushする前に書く
        Debug.Log("[ChangeScene]"+name);

        // Logo, title, init, story and story result leave the LAST_SCENE_IS_EVENT entry untouched.
        // Any other target sets it to LastEventId when in an event and LastEventSceneCancel
        // accepts the target; otherwise it deletes the entry.
        if (name != "00_Logo" &&
            name != "01_Title" &&
            name != "13_Init" &&
            name != "04_Story" &&
            name != "04_StoryResult")
        {
            //現在がイベント中ならイベントシーンならキャンセルしない
            if (LastEventId != 0)
            {
                //イベントデータ取得後はもどらない
                if (EventManagerTypeB.instance.LastEventSceneCancel(name))
                {
                    CHash.Add("LAST_SCENE_IS_EVENT", LastEventId);
                }
                else 
                {
                    CHash.Del("LAST_SCENE_IS_EVENT");
                }
            }
            else
            {
                CHash.Del("LAST_SCENE_IS_EVENT");
            }
        }

        // The main camera is disabled before objects are destroyed and loaded.
        AppManager.instance.MainCamera.enabled = false;

        //シーンベースのルートがタグSeceneBaseで、「次にシーン遷移したいシーン」と違うオブジェクトを破棄する
        // 破棄済みも含む
        GameObject sceneobj = null;
        // Reuses an instance that is already present, such as a scene hidden by an earlier
        // CurrentStack transition, matched by object name; the current scene is excluded.
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("SceneBase"))
        {
            SceneBase scene = obj.GetComponent<SceneBase>();
            if (NowScene != scene && obj.name == name)
            {
                sceneobj = obj;
                break;
            }
        }

        // 遷移先未ロードの場合はロードする.
        if( sceneobj == null ){
            // The overlay is shown and one frame passes before the additive load. Afterwards the
            // search is repeated to pick up the newly loaded root.
            SceneBlack.SetActive(true);
            yield return 0;

            yield return Application.LoadLevelAdditiveAsync(name);

            sceneobj = null;
            foreach( GameObject obj in GameObject.FindGameObjectsWithTag("SceneBase") )
            {
                SceneBase scene = obj.GetComponent<SceneBase>();
                if( NowScene != scene && obj.name == name ){
                    sceneobj = obj;
                    break;
                }
            }
        }

        DebugCommon.ASSERT(sceneobj != null);

        //目的のシーンの取得
        SceneBase Scene = sceneobj.GetComponent<SceneBase>();
        // The target becomes NowScene but stays inactive until its Wait_Action coroutine
        // completes.
        NowScene = Scene;
        NowScene.SetActive(false);

        // Jingleがシーンをまたいでいる時は止めるようにする.
        MonoSingleton<SoundManager>.instance.jingleStop();

        //破棄するオブジェクトに登録されているシーン以外の gameobject を破棄
        List<string> deletelist = new List<string>(DontDestoryObject);
        // A root object survives only if its name is in DontDestoryObject or equals the mSceneName
        // of any SceneBase still present, which keeps stacked scenes alive. Children are skipped
        // because they go with their root.
        var dsob = FindObjectsOfType<SceneBase>();
        foreach (var obj in dsob)
        {
            deletelist.Add(obj.mSceneName);
        }
        var rootObjects = FindObjectsOfType<GameObject>();
        for( int i = rootObjects.Length - 1; i >= 0; i-- ){
            GameObject obj = rootObjects[i];
            if( obj.transform.parent != null ){
                continue;
            }
            bool bFind = deletelist.Exists((a) => {return a == obj.name;});
            if (bFind == true)
            {
                continue;
            }
            Destroy(obj);
        }

        // Avatar icon loading and asset bundle loading are told to stop. The coroutine then yields
        // one frame at a time until both flags clear, and the target is not activated before then.
        MonoSingleton<AvatarManager>.instance.StopLoadOtherFaceAvatarIcon();

        // 確保したリソースを消すフラグを立てる(同期読み込み中でない時)
        while (MonoSingleton<AvatarManager>.instance.CheckStopFlag) { yield return 0; }
        // バンドル読み込みを中断する. 
		CachedMonoSingleton<LoadAssetBundle>.instance.StopLoad();
		while (CachedMonoSingleton<LoadAssetBundle>.instance.IsStop) { yield return 0; }

        yield return 0;

        // The Wait state is set before Wait_Action runs, and the scene is activated only after
        // that coroutine finishes.
        NowScene.m_SceneState.SetState(SceneBase.eSceneState.Wait);
        StartCoroutine(YieldFunction.StartCoroutineAndEndAct(this, NowScene.Wait_Action(), () =>
        {
            NowScene.SetActive(true);

            // A scene returning from the stack resumes through UpdateStart_Action, then
            // StackOut_Action, then straight into Update. IsChange is cleared only after
            // StackOut_Action ends.
            if (stack == ChangeType.CurrentStack)
            {
                // Scenes without mAutomaticTransition get the connecting indicator, which
                // EndScreenEffect later resets through ResetConnecting.
                if (!NowScene.mAutomaticTransition)
                {
                    SceneAccessoryManager.instance.ShowConnecting(-1);
                }
                NowScene.UpdateStart_Action();
                //表に戻ってくる
                StartCoroutine(YieldFunction.StartCoroutineAndEndAct(this, NowScene.StackOut_Action(), () =>
                {
                    AppManager.instance.MainScalableCamera.SetMainCameraScale(NowScene.GameMainSize_W, NowScene.GameMainSize_H);
                    NowScene.m_SceneState.SetState(SceneBase.eSceneState.Update);
                    if (NowScene.mAutomaticTransition)
                    {
                        EndScreenEffect();
                    }

                    IsChange = false;

                    UIPartsManager.instance.RemoveUIParts();
                }));

            }
            else
            {

                if (!NowScene.mAutomaticTransition)
                {
                    SceneAccessoryManager.instance.ShowConnecting(-1);
                }
                AppManager.instance.MainScalableCamera.SetMainCameraScale(NowScene.GameMainSize_W, NowScene.GameMainSize_H);

                // A freshly loaded scene finishes its awake step and advances its state machine
                // one step from Wait.
                NowScene.EndAwake();
                NowScene.m_SceneState.NextState();
                if (NowScene.mAutomaticTransition)
                {
                    EndScreenEffect();
                }

                IsChange = false;

                UIPartsManager.instance.RemoveUIParts();
            }
        }));
    }

    /// <summary>最前面のシーンを入れ替える（Stackになったシーンは破棄する）</summary>
    public void ChangePrevScene()
    {
        // No-op when there is nothing to return to or an effect is still running. It checks
        // ChangeSceneManager.IsUse rather than IsChange.
        if (m_SceneStack.Count <= 0 || MonoSingleton<ChangeSceneManager>.instance.IsUse)
        {
            return;
        }

        // The popped scene object is still alive, only deactivated, because CurrentStack never
        // destroys it.
        StackSceneClass oldScene = m_SceneStack.Pop();

        //暗転
        SceneBlack.SetActive(true);
        SceneBlack.GetComponent<Image>().CrossFadeAlpha(0, 0, false);
        SceneBlack.GetComponent<Image>().CrossFadeAlpha(1.5f, 0.3f, true);
        MonoSingleton<ChangeSceneManager>.instance.ChangeScene(ChangeSceneManager.eChangeType.AwakeFadeIn, () => { });

        //遅延を入れる
        StartCoroutine(YieldFunction.WaitYieldFunction(0.3f, () =>
        {
            // prev set to true makes NowScene_Remove destroy the current scene instead of stacking
            // it. changeScene then finds the popped scene's object by its name and, with
            // CurrentStack, runs its StackOut_Action.
            NowScene_Remove(ChangeType.CurrentStack, true, oldScene.sceneEffect, () =>
            {
                StartCoroutine(changeScene(oldScene.sceneBase.name, ChangeType.CurrentStack));

                //シーンの読み込みが終わった時点で行う処理
                Observable.EveryUpdate()
                            .Where(_ =>
                               MonoSingleton<ChangeSceneManager>.instance.State == ChangeSceneManager.eChangeState.Wait
                            ).Take(1)
                            .Subscribe(__ =>
                                {
                                    SceneBlack.GetComponent<Image>().CrossFadeAlpha(1.5f, 0, false);
                                    SceneBlack.GetComponent<Image>().CrossFadeAlpha(0, 0.3f, true);
                                    StartCoroutine(YieldFunction.WaitYieldFunction(0.3f, () =>
                                        {
                                            SceneBlack.SetActive(false);
                                        }));
                                });
            });
        }));
    }

    //Stachで戻ってくるシーンをGetする
    public string GetBackableScene(string sceneName)
    {
        // Maps result and detail screens to the top screen that is recorded instead; for example,
        // 05_Talk returns 05_TalkTop. Any other name is returned unchanged.
        if ( sceneName == "04_StoryResult" )
        {
            return "02_MyPage";
        }
        if ( sceneName == "05_Talk" )
        {
            return "05_TalkTop";
        }
        if ( sceneName == "10_MiniGame" )
        {
            return "10_MiniGame_Top";
        }

        // イベント限定の画面だったら、モデルを持たたないイベントトップを表示させる
        if (sceneName == "21_EventGame")
        {
            return "21_EventGameTop";
        }
        return sceneName;
    }

    /// <summary>シーンに渡したいパラメータを保存する</summary>
    /// <param name="key">キー</param>
    /// <param name="value">値</param>
    public void AddChangeSceneParam( string key, object value = null )
    {
        // The value may be null, and adding a key that is already present throws.
        mChangeParam.Add( key, value );
    }

    /// <summary>シーンに渡したいパラメータが入っている事を確認</summary>
    /// <param name="key">キー</param>
    public bool CheckChangeSceneParam( string key )
    {
        return mChangeParam.ContainsKey( key );
    }

    /// <summary>シーンに渡したいパラメータ取得</summary>
    /// <param name="key">キー</param>
    public bool GetChangeSceneParam<T>( string key, ref T value )
    {
        object data;
        if( mChangeParam.TryGetValue( key, out data ) )
        {
            // A stored null is never a T, so a null entry returns false and leaves value
            // unchanged, just as a type mismatch does.
            if( data is T )
            {
                value = (T)data;
                return true;
            }
        }
        return false;
    }

    /// <summary>シーンに渡したいパラメータ破棄</summary>
    /// <param name="key">キー</param>
    public bool PopChangeSceneParam( string key )
    {
        // Returns whether the key existed before removal.
        if( mChangeParam.ContainsKey( key ) )
        {
            mChangeParam.Remove( key );
            return true;
        }
        return false;
    }

    /// <summary>シーンに渡したいパラメータ取得と破棄</summary>
    /// <param name="key">キー</param>
    /// <param name="value">値</param>
    public bool PopChangeSceneParam<T>( string key, ref T value )
    {
        object data;
        if( mChangeParam.TryGetValue( key, out data ) )
        {
            // The entry is removed even when its value is not a T, so a mismatched pop still
            // discards it and returns false.
            mChangeParam.Remove( key );
            if( data is T )
            {
                value = (T)data;
                return true;
            }
        }
        return false;
    }

    /// <summary>ショップ用に1つ前のシーンの名前を取得する</summary>
    public string GetShopPrevScene()
    {
        // Returns null when no direct shop visit is recorded.
        if( mDirectShopStack.Count > 0 )
        {
            // ここでは抜かない.
            return mDirectShopStack.Peek().sceneName;
        }
        return null;
    }

    /// <summary>ショップ用に1つ前のシーンに戻る</summary>
    public bool ChangeShopPrevScene()
    {
        // Refuses while a transition is running or when nothing is recorded.
        if( mDirectShopStack.Count <= 0 || IsChange )
        {
            return false;
        }

        // 抜く.
        ShopBackInfo shopBackInfo = mDirectShopStack.Pop();
        // 保存先退避.
        Stack<ShopBackInfo> saveStack = mDirectShopStack;
        // ChangeSceneが呼ばれても保存しないようにする.
        mDirectShopStack = null;
        // シーン変更.
        int eventId = shopBackInfo.eventId;
        // Returns with a fade and discards the shop rather than stacking it. The saved event id is
        // restored so LastEventId matches the scene returned to.
        ChangeScene(shopBackInfo.sceneName, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, eventId);
        // 保存先復帰.
        mDirectShopStack = saveStack;

        return true;
    }

    /// <summary>ショップ用に1つ前のシーンを保存する</summary>
    private void PushShopPrevScene(string sceneName, int eventId)
    {
        // Null only while ChangeShopPrevScene is switching back.
        if( mDirectShopStack == null )
        {
			return;
		}

        // GetBackableSceneを通して記録する
        sceneName = GetBackableScene( sceneName );

        // ショップは複数から飛べるので、ショップに来た時は一旦クリア.
        if( sceneName == "08_Shop" ||           // 魔女の工房
			sceneName == "21_EventShop")        // イベントショップ
        {
            mDirectShopStack.Clear();
            return; // 記録しない
        }

        ShopBackInfo shopBackInfo = new ShopBackInfo();
        shopBackInfo.sceneName = sceneName;
        shopBackInfo.eventId = eventId;
        mDirectShopStack.Push( shopBackInfo );
    }

    /// <summary>
    /// Retires the current scene and calls act once it reaches End. It marks the scene Removeing,
    /// runs StackIn_Action for CurrentStack or Removeing_Action otherwise, advances the state when
    /// that ends, and polls each frame for End. It then records PREV_SCENE and destroys the scene
    /// (prev, ALLDestory, CurrentNoStack, the last two also emptying m_SceneStack) or hides and
    /// pushes it. Without a current scene, act runs immediately.
    /// </summary>
    private void NowScene_Remove(ChangeType stack, bool prev, ChangeSceneManager.eChangeType type, Action act)
    {
        if (NowScene == null)
        {
            act();
            return;
        }

        // Holds both subscriptions so the End watcher can dispose everything once it has fired.
        var eventResources = new CompositeDisposable();
        // at once: UniRx's EveryUpdate first fires two Updates later, after a one-frame Removeing_Action has already stepped the state on
        Observable.Return(0L)
                  .Subscribe(x =>
                  {
                      NowScene.isStack = stack == ChangeType.CurrentStack;
                      NowScene.m_SceneState.SetState(SceneBase.eSceneState.Removeing);
                  }).AddTo(eventResources);

        if (stack == ChangeType.CurrentStack)
        {
            StartCoroutine(YieldFunction.StartCoroutineAndEndAct(this, NowScene.StackIn_Action(), () =>
            {
                // The watcher below waits for End, so act runs only if the state machine gets
                // there after this step.
                NowScene.m_SceneState.NextState();
            }));
        }
        else
        {
            StartCoroutine(YieldFunction.StartCoroutineAndEndAct(this, NowScene.Removeing_Action(), () =>
            {
                NowScene.m_SceneState.NextState();
            }));
        }
             
        Observable.EveryUpdate()
                  .Where(x =>
                            NowScene.m_SceneState.NowState == SceneBase.eSceneState.End
                   )
                  .Take(1)
                  .Subscribe(y =>
                  {
                      List<string> scenelist = new List<string>(SceneList.ScenePathTable);
                      // Finds the enum index by stripping Scene/ from each table entry; for
                      // example, an entry Scene/02_MyPage matches mSceneName 02_MyPage. That
                      // enum's name is stored under PREV_SCENE, and a scene not in the table
                      // records nothing.
                      int index = scenelist.FindIndex((a) => { return a.Replace("Scene/", string.Empty).Equals(NowScene.mSceneName); });
                      if( index != -1 ){
                        CHash.Add(chash_key.PREV_SCENE, ( (SceneList.eScene)EnumExtension.IndexToEnum<SceneList.eScene>(index) ).ToString() );
                      }

                      if (prev)
                      {
                          NowScene.SetActive(false);
                          DestroyImmediate(NowScene.gameObject);
                          NowScene = null;
                      }
                      else
                      {
                          //stackの格納
                          if (stack == ChangeType.CurrentStack)
                          {
                              NowScene.SetActive(false);
                              m_SceneStack.Push(new StackSceneClass(NowScene, type));
                              NowScene = null;
                          }
                          else
                          {
                              //同時にスタックから全て破棄
                              while ( m_SceneStack.Count > 0 )
                              {
                                  // Stacked scenes are destroyed immediately unless null or equal
                                  // to the current scene, which is destroyed separately just
                                  // below.
                                  StackSceneClass Scene = m_SceneStack.Pop();

                                  // 現在のシーンかnullでない限り削除
                                  if (Scene.sceneBase != null && Scene.sceneBase != NowScene)
                                  {
                                      DestroyImmediate(Scene.sceneBase.gameObject);
                                  }
                              }

                              //Stackをクリア
                              m_SceneStack.Clear();

                              NowScene.SetActive(false);
                              DestroyImmediate(NowScene.gameObject);
                              NowScene = null;
                          }
                      }
                      // act always runs after NowScene has been set to null.
                      act();
                      eventResources.Dispose();
                  }).AddTo(eventResources);
    }

    /// <summary>
    /// Adopts the given scene as the first current scene after AppManager.SystemInitialize
    /// completes. It acts only when nothing is current and the stack is empty, and isAwake makes it
    /// happen once. The two branches differ only in whether an AwakeFadeIn effect is started first.
    /// </summary>
    public void AwakeSetNowScene(SceneBase scene)
    {
        if (isAwake) return;
        if (IsChange) return;

        IsChange = true;

        if (NowScene == null && m_SceneStack.Count == 0)
        {
            // EndAwake runs before initialization, while the scene becomes NowScene only inside
            // the callback.
            scene.EndAwake();

            AppManager.instance.SystemInitialize(() =>
            {
                if (!MonoSingleton<ChangeSceneManager>.instance.IsUse)
                {
                    MonoSingleton<ChangeSceneManager>.instance.ChangeScene(ChangeSceneManager.eChangeType.AwakeFadeIn, () =>
                    {
                        isAwake = true;
                        NowScene = scene;

                        AppManager.instance.MainScalableCamera.SetMainCameraScale(NowScene.GameMainSize_W, NowScene.GameMainSize_H);

                        NowScene.m_SceneState.SetState(SceneBase.eSceneState.Wait);
                        scene.SetActive(true);
                        StartCoroutine(YieldFunction.StartCoroutineAndEndAct(this, NowScene.Wait_Action(), () =>
                        {
                            NowScene.m_SceneState.NextState();

                            MonoSingleton<ChangeSceneManager>.instance.StartFadeIn();

                            IsChange = false;
                        }));
                    });
                }
                else
                {
                    isAwake = true;
                    NowScene = scene;

                    AppManager.instance.MainScalableCamera.SetMainCameraScale(NowScene.GameMainSize_W, NowScene.GameMainSize_H);

                    NowScene.m_SceneState.SetState(SceneBase.eSceneState.Wait);
                    scene.SetActive(true);
                    StartCoroutine(YieldFunction.StartCoroutineAndEndAct(this, NowScene.Wait_Action(), () =>
                    {
                        NowScene.m_SceneState.NextState();

                        MonoSingleton<ChangeSceneManager>.instance.StartFadeIn();

                        IsChange = false;
                    }));
                }
            });
        }
    }

    public SceneBase getNowScene()
    {
        return NowScene;
    }

    /// <summary>
    /// Lifts the black overlay once no asset bundle is loading. It starts ChangeSceneManager's
    /// fade-in, resets the connecting indicator, fades the overlay from opaque to transparent over
    /// 0.3 s, then deactivates it after the same delay.
    /// </summary>
    public void EndScreenEffect()
    {
        if (SetEndFlag) return;

        SetEndFlag = true;

        //画像ロードが終了してから暗転を上げる
        this.UpdateAsObservable()
                    .Where(_ =>
                      !LoadAssetBundle.instance.IsLoadingAssetBundle
                    ).Take(1)
                    .Subscribe(_ =>
                    {
                        MonoSingleton<ChangeSceneManager>.instance.StartFadeIn();
                        SceneAccessoryManager.instance.ResetConnecting();
                        // Cleared as soon as the fade starts, so a later call can run again even
                        // while the overlay is still fading.
                        SetEndFlag = false;
                        SceneBlack.GetComponent<Image>().CrossFadeAlpha(1.5f, 0, false);
                        SceneBlack.GetComponent<Image>().CrossFadeAlpha(0, 0.3f, true);
                        StartCoroutine(YieldFunction.WaitYieldFunction(0.3f, () =>
                            {
                                SceneBlack.SetActive(false);
                            }));
                    });
    }

    //現在のシーンの比較fase戻り値
    public bool NowSceneExists(SceneList.eScene sceneId)
    {
        // Compares by the path's last segment; for example, Scene/02_MyPage gives 02_MyPage.
        // Unlike the enum ChangeScene overload, this keeps any extension.
        string path = SceneList.GetScenePath(sceneId);
        int last = path.LastIndexOf("/");
        string name = path;
        if (last != -1)
        {
            name = path.Substring(last).Replace("/", "");
        }

        if (NowScene.mSceneName == name)
        { 
            return true;
        }

        return false;
    }

    //"Scene/UI_System"の下にUIオブジェクトがあるか確認
    public bool CheckOpenPopUpWindow()
    {
        // Any child under the UI System root counts as an open popup, whatever it is.
        int popupchild = AppManager.instance.UI.System.childCount;
        if(popupchild != 0) return true;

        return false;
    }
}
