// ----------------------------------------
// ショップ
// スタートへ戻る
// ----------------------------------------
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using Core.Base;
using Core.Scene;

/// <summary>
/// Scene for the avatar shop: Wait_Action loads the header and bottom bar, UpdateStart_Action wires
/// the back button, and both exit paths wait for the item manager's save before tearing the bars
/// down.
/// </summary>
public class ShopAvatarScene : SceneBase
{
    public GameObject BtnBack;
    public ShopItemManager ShopItemManager;
    /// <summary>
    /// Set in Wait_Action and read again in Removeing_Action and StackIn_Action, so those exits
    /// depend on Wait_Action having run first.
    /// </summary>
    private UIHeader uih;
    /// <summary>
    /// Holds the canvas width captured once in UpdateStart_Action.
    /// </summary>
    public float size;

    public override string mSceneName
    {
        get { return "08_ShopAvatar"; }
    }
    public override bool mAutomaticTransition { get { return false; } }

    public override IEnumerator Wait_Action()
    {
        //========================
        // uipart読み込み
        //========================

        //ヘッダー読み込み
        uih = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal, null);

        //ボトム読み込み
        UIBottom uib = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal, null);

        uih.SetSubTitle(HeaderTitleList.eHeaderMesId.AvatarShop);
        uib.SetText(BottomTextList.eBottomMesId.AvaterShop);

        // Called only after both UI parts are loaded and their texts are set.
        MonoSingleton<ChangeSceneManager>.instance.SetLongWaitMode();

        yield return 0;
    }

    public override void UpdateStart_Action()
    {
        // The click does not navigate directly: the navigation is passed as a callback to
        // ShopItemManager.MainAction, which decides when it runs.
        BtnBack.GetComponent<Button>().onClick.AddListener(() => { 

            //戻るボタンが押されたとき
            ShopItemManager.MainAction(() =>
            {
                // When no EventManager instance exists, the else branch falls back to the normal
                // return to the shop start.
                if (CachedMonoSingleton<EventManager>.instance != null)
                {
                    // Stays true unless an event is active and PREV_SCENE_EVENT is set; for
                    // example, CheckEvent() true with PREV_SCENE_EVENT false still returns to the
                    // normal shop.
                    bool changeStack = true;
                    if(CachedMonoSingleton<EventManager>.instance.CheckEvent() && CachedMonoSingleton<EventManager>.instance.PREV_SCENE_EVENT)
                    {
                        changeStack = false;
                    }

                    if (changeStack)
                    {
                        //通常アバターからショップスタートへ戻る
                        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Shop, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0);
                    }
                    else
                    {
                        //イベントからアバターショップに飛んだとき
                        CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventShopTop();
                    }
                }
                else
                {
                    //通常アバターからショップスタートへ戻る
                    CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Shop, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0);
                }
            });
        });

        //mainActionでボタンを管理するアイテムスクリプトにアバター切り替えボタンが押されたタイミングをセット
        //切り替えが押されたら他シーンに行かないよう戻るボタンを非アクティブにし、切り替え終わったら戻す
        BtnBack.AddComponent<ShopPointChecker>().ShopItemManager = ShopItemManager;
         

        // Read in UpdateStart_Action rather than Wait_Action, after the scene's UI canvas is
        // available.
        size = UICanvas.sizeDelta.x;
    }

    public override void Update_Action() {

    }

    public override IEnumerator Removeing_Action() {
        // Looks the manager up by object name, not through the serialized ShopItemManager field,
        // then polls SaveEndFlg once per frame so the header and bottom bar stay until saving
        // finishes.
        ShopItemManager ItemManager = GameObject.Find("ItemManager").GetComponent<ShopItemManager>();

        while(!ItemManager.SaveEndFlg) {
            yield return null;
        }

        uih.HideSubTitle();
        // The header is destroyed with false and the bottom bar with true; both must follow
        // HideSubTitle on the cached header.
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

        // Stores 1 when the male avatar is shown and 0 for any other type; only this exit path
        // writes the key, StackIn_Action does not.
        if (ShopItemManager.GET_AVATAR_TYPE == shop_btn_changeavatar.ShowAvatarType.Male) {
            CHash.Add(chash_key.CLOSET_START_MALE_AVATAR, 1);
        } else {
            CHash.Add(chash_key.CLOSET_START_MALE_AVATAR, 0);
        }
        yield return 0;
    }

    public override float GameMainSize_W { get { return 0.01f; } }


    /// <summary>
    /// Same wait-and-teardown as Removeing_Action, minus the closet avatar key.
    /// </summary>
    public override IEnumerator StackIn_Action() {
        ShopItemManager ItemManager = GameObject.Find("ItemManager").GetComponent<ShopItemManager>();

        while (!ItemManager.SaveEndFlg) {
            yield return null;
        }

        uih.HideSubTitle();
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

        yield return 0;
    }

    public override float GameMainSize_H { get { return 0.01f; } }
}
