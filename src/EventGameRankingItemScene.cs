/*
 * Scene for the event game ranking-item screen, built on SceneBase's lifecycle overrides.
 * Wait_Action loads the event header and gives it the game-ranking subtitle. UpdateStart_Action
 * runs only while the event period is open. It loads the ranking-item prefab from the current
 * event's resource path, places it under the UI canvas, and ends the screen effect once the prefab
 * arrives. Removing and stacking in both hide the header's subtitle and menu button and destroy
 * the header and bottom UI parts.
 */
using UnityEngine;
using Core.Base;


public class EventGameRankingItemScene : SceneBase
{
    UIEventHeader header;
    public override bool mAutomaticTransition { get { return false; } }

    public override string mSceneName { get { return "21_EventGameRankingItem"; } }

    public override System.Collections.IEnumerator Wait_Action()
    {
        CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(
            UIPartsList.eUIParts.UIEventHeader,
            UIPartsManager.GrobalType.EventTypeA,
            result => header = (UIEventHeader)result
        );
        // header is assigned in the LoadUIParts callback, so these calls need that callback to
        // have run before LoadUIParts returns.
        header.SetSubTitleSpr(UIEventHeader.SUB_TITLE.GAME_RANKING);
        header.GlobalMenuButtonState(true);
        yield return 0;
    }

    public override void UpdateStart_Action()
    {
        //　イベント期間チェック
        if (!CachedMonoSingleton<EventManager>.instance.CheckEventPeriod())
            return;
        // The bundle path is the event's resource_name with "EventGameRankingItemPrefab" appended,
        // and the asset name is that same suffix.
        CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(
            CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name + "EventGameRankingItemPrefab",
            "EventGameRankingItemPrefab",
            obj => {
                // Passing false keeps the prefab's local position and scale relative to the canvas
                // instead of its world transform.
                obj.transform.SetParent(UICanvas.transform, false);
                CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
            }
        );
    }

    public override void Update_Action() {
    }

    public override System.Collections.IEnumerator Removeing_Action()
    {
        // ヘッダー削除
        header.HideSubTitle();
        header.HideMenuButton();
        // The header is destroyed with false and the bottom bar with true, the same pair of calls
        // that StackIn_Action makes.
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
        yield return 0;
    }

    public override System.Collections.IEnumerator StackOut_Action()
    {
        yield return 0;
    }

    public override System.Collections.IEnumerator StackIn_Action()
    {
        header.HideSubTitle();
        header.HideMenuButton();
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
        yield return 0;
    }

    public override float GameMainSize_W
    {
        get { return 0.01f; }
    }

    public override float GameMainSize_H
    {
        get { return 0.01f; }
    }

}
