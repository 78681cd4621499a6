/*
 * Runs the event opening scene: it starts loading the common asset bundle, picks a resource name
 * and BGM, plays the BGM, and then loads the opening prefab and its UI. UpdateStart_Action takes
 * its data from a movie event when MovieEvent returns one, or otherwise from an ID stored in CHash
 * under EVENT_OP_ID. Either path reaches LoadEventOp only after the BGM step reports back.
 * mChangeBgm records whether opening BGM was started, so that Removeing_Action switches back to
 * menu BGM when the scene is left.
 */
using Core.Sound;
using System;
using System.Collections;
using Core.Scene;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// イベントOPシーン
/// </summary>
public class EventOPSceneTypeB : SceneBase
{
    /// <summary>
    /// CHash key for the event ID prefix. LoadEventOp deletes it once the UI prefab is placed, so a
    /// later visit that does not set it again returns early.
    /// </summary>
    private const string EVENT_OP_ID = "EVENT_OP_ID";

    public override string mSceneName
    {
        get { return "21_EventOPTypeB"; }
    }

    private UIHeader uih;

    private bool mChangeBgm;

    public override IEnumerator Wait_Action()
    {
        //(共通AeestBundle)ロード
        StartCoroutine(Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.LoadAssetBundleCommon());

        yield return 0;
    }

    public override void UpdateStart_Action()
    {
        string resourceName = string.Empty;

        // デフォルトのOpBGMをmenuから変更
        string bgmName = "bgm_009";
        CIMstEvent response = null;
        bool isMovie = false;

        response = MovieEvent.GetMovieEventData();

        if (response != null)
        {
            resourceName = response.resource_name;

            // The movie event's option replaces the default BGM only when it starts with "bgm";
            // any other option keeps bgm_009.
            if (response.option.StartsWith("bgm"))
            {
                bgmName = response.option;
            }
            isMovie = true;
            // The connecting indicator shown for the movie path is hidden in LoadEventOp after the
            // main prefab arrives.
            Core.Base.CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting(-1f);
        }
        else
        {
            string upperEventID = CHash.Get<string>(EVENT_OP_ID);
            // With no stored ID there is no prefab name, so nothing loads and mChangeBgm stays
            // false.
            if (upperEventID == null)
            {
                Debug.Log(upperEventID);
                return;
            }
            // For example, a stored ID "E1" gives "E1EventOPPrefab". That name is the bundle for
            // the BGM manager, the opening prefab and its UI.
            resourceName = upperEventID + "EventOPPrefab";

            response = Core.Base.CachedMonoSingleton<EventManager>.instance.GetEventData();
        }
        if(! isMovie)
        {
            // If the EventOpBgmManager prefab carries an EventOPBgm with a non-empty ID, that ID
            // replaces the default before playback. The opening prefab loads only after the BGM
            // info arrives.
            Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(resourceName, "EventOpBgmManager", (OpBGMObj) =>
            {
                EventOPBgm _eventOpBgm = OpBGMObj.GetComponent<EventOPBgm>();
                if (_eventOpBgm != null && !string.IsNullOrEmpty(_eventOpBgm.EventOpBgmId))
                {
                    Debug.Log("eventOpBgm.EventOpBgmId : " + _eventOpBgm.EventOpBgmId);
                    bgmName = _eventOpBgm.EventOpBgmId;
                }

                // OPのサウンド再生
                Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadBGMInfo(bgmName, delegate (BgmInfo bgminfo)
                {
                    Core.Base.MonoSingleton<SoundManager>.instance.bgmPlay(bgminfo, 1f, false, 0.8f, false);
                    mChangeBgm = true;

                    LoadEventOp(resourceName);
                });
            });
        }else{
            // On the movie path PlayEventBGM reports whether it played, and that result decides
            // whether menu BGM is restored on removal.
            EventUserStandResource.PlayEventBGM(response, bgmName, delegate(bool isPlay)
            {
                mChangeBgm = isPlay;
                LoadEventOp(resourceName);
            });
        }
    }

    public void LoadEventOp(string resourceName)
    {
        //prefab(イベントOP)「 並列してロードを開始」
        Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(resourceName, "EventOPPrefab", delegate (GameObject gamePrefab)
        {
            gamePrefab.transform.SetParent(transform.FindChild("GameMain").transform, false);

            Core.Base.CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();

            //prefab(EventOPUI)「 並列してロードを開始」
            Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(resourceName, "EventOPPrefabUI", delegate (GameObject uiPrefab)
            {
                //instance化
                uiPrefab.transform.SetParent(UICanvas.transform, false);

                CHash.Del(EVENT_OP_ID);
            });

        });
    }

    public override void Update_Action()
    {
    }

    /// <summary>
    /// Menu BGM is restored only if this scene started its own opening BGM.
    /// </summary>
    public override IEnumerator Removeing_Action()
    {
        if (mChangeBgm)
        {
            // UPした場合は鳴っている音楽をtopのものへと変更する
            Core.Base.MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU, 1f, false, 0.8f, true);
        }

        yield return 0;
    }

    public override IEnumerator StackIn_Action()
    {
        yield return 0;
    }

    /// <summary>
    /// GameMainの幅(GameMainを操作する場合は override して数値を入れる )
    /// </summary>
    public override float GameMainSize_W { get { return 0.01f; } }

    /// <summary>
    /// GameMainの高さ(GameMainを操作する場合は override して数値を入れる )
    /// </summary>
    public override float GameMainSize_H { get { return 0.01f; } }
}
