/*
 * Scene shell for the interior shop. Wait_Action loads the header and bottom UI parts, sets their
 * interior-shop texts and turns on long wait mode. UpdateStart_Action wires the back button and
 * records the canvas width. Removeing_Action and StackIn_Action both hide the subtitle and destroy
 * those two parts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core;
using Core.Base;

public class ShopInteriorScene : SceneBase
{
    public override string mSceneName
    {
        get { return "08_ShopInterior"; }
    }

    public override bool mAutomaticTransition
    {
        get { return false; }
    }

    public GameObject BtnBack;
    public ShopItemManager ShopItemManager;
    private UIHeader uih;
    public float size;

    public override System.Collections.IEnumerator Wait_Action()
    {
        // uih is kept because both teardown hooks call HideSubTitle on it, so they depend on
        // Wait_Action having run.
        uih = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
        UIBottom uib = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal);
        uih.SetSubTitle(HeaderTitleList.eHeaderMesId.InteriorShop);
        uib.SetText(BottomTextList.eBottomMesId.InteriorShop);

        MonoSingleton<Core.Scene.ChangeSceneManager>.instance.SetLongWaitMode();

        yield return 0;
    }


    public override void UpdateStart_Action()
    {
        // Back runs through ShopItemManager.MainAction, whose callback calls ActionOk and then
        // picks a destination.
        BtnBack.GetComponent<Button>().onClick.AddListener(() => this.ShopItemManager.MainAction(() => {
            this.ShopItemManager.ActionOk();
            if (CachedMonoSingleton<EventManager>.instance != null)
            {
                bool toShop = true;
                // The event shop top is chosen only when an event is running and the previous
                // scene was an event; every other case, including no EventManager, goes to the
                // normal shop.
                if (CachedMonoSingleton<EventManager>.instance.CheckEvent() && CachedMonoSingleton<EventManager>.instance.PREV_SCENE_EVENT)
                {
                    toShop = false;
                }

                if (toShop)
                {
                    CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Shop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0);
                }
                else
                {
                    CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventShopTop();
                }
            }
            else
            {
                CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Shop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0);
            }
        }));
        // The checker added at runtime gets the same ShopItemManager reference as the back action.
        BtnBack.AddComponent<ShopPointChecker>().ShopItemManager = this.ShopItemManager;

        size = this.UICanvas.sizeDelta.x;
    }

    public override void Update_Action()
    {
    }

    public override System.Collections.IEnumerator Removeing_Action()
    {
        uih.HideSubTitle();
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

        yield return 0;
    }

    public override System.Collections.IEnumerator StackIn_Action()
    {
        uih.HideSubTitle();
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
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
