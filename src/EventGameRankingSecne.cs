/*
 * Scene entry for the event game ranking screen. Wait_Action caps the asset bundle cache and loads
 * the event header. UpdateStart_Action checks the event period and then loads the event's ranking
 * prefab under the UI canvas. Removeing_Action and StackIn_Action both hide and destroy the header
 * and bottom parts. Only Removeing_Action restores the cache limit and re-enables the global menu
 * button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Core.Sound;
using Core.Base;


/// <summary>
///　前ステップでのゲーム終了後の処理を行う.
/// </summary>
public class EventGameRankingSecne : SceneBase
{
    /// <summary>
    /// The scene does not move on by itself.
    /// </summary>
    public override bool mAutomaticTransition
    {
        get
        {
            return false;
        }
    }

    public override string mSceneName
    {
        get
        {
            return "21_EventGameRanking";
        }
    }

    /// <summary>
    /// Set only when the header load callback runs; the remove and stack actions and
    /// SetHeaderEnable use it.
    /// </summary>
    UIEventHeader header;

    public override IEnumerator Wait_Action()
    {
        // resolveで読み込み方が変わったためここに入れておく.
        LoadAssetBundle.instance.SetMaxCacheCount(10);
        // The cache cap of 10 set just above stays in force until Removeing_Action resets it.
        CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.EventTypeA, (UIPartsBase result) =>
        {
            header = (UIEventHeader)result;
            header.GlobalMenuButtonState(false);
            header.SetSubTitleSpr(UIEventHeader.SUB_TITLE.GAME_RANKING);
        });

        yield return 0;
    }
    public override void UpdateStart_Action()
    {
        // Outside the event period nothing is loaded, and the screen effect is not ended here.
        if (!EventManager.instance.CheckEventPeriod(null))
        {
            return;
        }
        // The bundle name is the event's resource name followed by the prefab name. Passing false
        // to SetParent keeps the prefab's local layout under the canvas.
        AssetBundleManager.instance.LoadPrefab(EventManager.instance.GetEventData().resource_name + "EventGameRankingPrefab", "EventGameRankingPrefab",
            (GameObject obj) =>
            {
                obj.transform.SetParent(UICanvas.transform, false);
                SceneManager.instance.EndScreenEffect();
            }
        );
    }

    public override void Update_Action() { }


    public override IEnumerator Removeing_Action()
    {
        // ロード制限戻し.
        LoadAssetBundle.instance.ResetMaxCacheCount();

        // Turns the global menu button back on after Wait_Action's callback turned it off;
        // StackIn_Action leaves it as it is.
        header.GlobalMenuButtonState(true);
        header.HideSubTitle();
        header.HideMenuButton();
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

        yield return 0;
    }

    public override IEnumerator StackOut_Action()
    {
        yield return 0;
    }

    public override IEnumerator StackIn_Action()
    {
        // Unlike Removeing_Action, this leaves the cache cap and the menu button state unchanged.
        header.HideSubTitle();
        header.HideMenuButton();
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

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


    /// <summary>
    /// ヘッダーの有効化.
    /// </summary>
    /// <param name="flag"></param>
    public void SetHeaderEnable(bool flag)
    {
        // Lets the ranking prefab toggle the header's global menu button while the scene is shown.
        header.GlobalMenuButtonState(flag);
    }
}
