/*
 * Drives the event shop set item scene. Wait_Action loads the event header and bottom bar and
 * starts the menu music. UpdateStart_Action frees memory, checks the event period, and loads the
 * shop prefab from the event's asset bundle onto the UI canvas. Removeing_Action and
 * StackIn_Action both destroy the header and the bottom bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Scene;
using Core.Base;
using Core.Sound;

public class EventShopSetItemScene : SceneBase
{
    public override string mSceneName
    {
        get
        {
            return "21_EventShopSetItem";
        }
    }
    public override bool mAutomaticTransition
    {
        get
        {
            return false;
        }
    }

    private UIEventHeader header;
    private UIBottom bottom;

    public override IEnumerator Wait_Action()    //スタートアクション
    {
        // The header is set up in its load callback, while the bottom bar is returned directly and
        // its text is set at once.
        UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.EventTypeA, (result) =>
        {
            header = result as UIEventHeader;
            header.SetSubTitleSpr(UIEventHeader.SUB_TITLE.SHOP_SET_ITME);
            header.GlobalMenuButtonState(true);
        });
        bottom = UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom) as UIBottom;
        bottom.SetText(BottomTextList.eEventBottonMesID.EVENT_SHOP_ITEM_INFOMATION);

        SoundManager.instance.bgmPlay(BGMID.MENU, 1f, false, 0.8f, true);
        yield return 0 ;
    }

    public override void UpdateStart_Action()	//Startでの準備
    {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        // Outside the event period, no prefab is loaded and nothing else is set up.
        if ( !EventManager.instance.CheckEventPeriod ( ) ) {
            return;
        }

        // The prefab path is the event's resource_name followed by EventShopItemPrefab. Passing
        // false to SetParent keeps the prefab's local position, rotation and scale under the
        // canvas.
        AssetBundleManager.instance.LoadPrefab(EventManager.instance.GetEventData().resource_name + "EventShopItemPrefab", "EventShopItemPrefab", (obj) =>
        {
            obj.transform.SetParent(UICanvas.transform, false);

            // フェードアウトが必ずあるので、その代わりに設置
            SceneManager.instance.EndScreenEffect();

            // Memory is freed a second time after the prefab is placed.
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
        });
    }

    public override void Update_Action()     //updateの処理
    {

    }

    public override IEnumerator Removeing_Action()   //シーンを消す前に行う事
    {
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
        yield return 0 ;
    }

    /// <summary>
    /// Being stacked under another scene removes the same header and bottom bar as leaving the
    /// scene.
    /// </summary>
    public override IEnumerator StackIn_Action()
    {
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
        yield return 0 ;
    }
    #region 各シーンの大きさ
    //UIカメラで作ったものの大きさをなるべく正確にしたやつ
    public override float GameMainSize_W
    {
        get
        {
            return 0.01f;
        }
    }

    //UIカメラで作ったものの大きさをなるべく正確にしたやつ
    public override float GameMainSize_H
    {
        get
        {
            return 0.01f;
        }
    }
    #endregion
}
