/*
 * Defines the event story main scene. It names the scene and turns off automatic transition. It
 * starts the event manager's common asset bundle load, then loads the event-specific
 * EventStoryMainPrefab and places it under the UI canvas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core.Base;

/// <summary>
/// イベントストーリートップシーンクラス
/// </summary>
public class EventStoryMainScene : SceneBase
{
    /// <summary>
    /// シーン名
    /// </summary>
    public override string mSceneName
    {
        get { return "21_EventStoryMain"; }
    }

    /// <summary>
    /// シーンオートロード
    /// </summary>
    public override bool mAutomaticTransition
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// 読込み待機
    /// </summary>
    /// <returns></returns>
    public override IEnumerator Wait_Action()
    {
        StartCoroutine(CachedMonoSingleton<EventManagerTypeB>.instance.LoadAssetBundleCommon());
        // Yields once without waiting for the load. EventStoryMain polls CommonAssetBundleLoadFlg
        // itself before setting up.
        yield return 0;
    }

    /// <summary>
    /// 更新開始
    /// </summary>
    public override void UpdateStart_Action()
    {
        // The asset path is the current event's resource_name followed by the prefab name. Passing
        // false to SetParent keeps the prefab's local layout under the canvas.
        CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(CachedMonoSingleton<EventManagerTypeB>.instance.GetEventData().resource_name + "EventStoryMainPrefab", "EventStoryMainPrefab", (obj) =>
        {
            obj.transform.SetParent(UICanvas.transform, false);
        });
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void Update_Action()
    {
    }

    /// <summary>
    /// 消滅
    /// </summary>
    public override IEnumerator Removeing_Action()
    {
        yield return 0;
    }

    /// <summary>
    /// 開始
    /// </summary>
    public override IEnumerator StackIn_Action()
    {
        yield return 0;
    }

    /// <summary>
    /// シーン内に存在するゲームオブジェクトの大きさ(最小値)
    /// </summary>
    public override float GameMainSize_W
    {
        get
        {
            // Both size overrides return the same small minimum.
            return 0.01f;
        }
    }

    /// <summary>
    /// シーン内に存在するゲームオブジェクトの大きさ(最小値)
    /// </summary>
    public override float GameMainSize_H
    {
        get
        {
            return 0.01f;
        }
    }
}
