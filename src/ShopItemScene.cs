/*
 * Runs the item shop scene's lifecycle. On entry it loads the header and bottom bar, sets their
 * texts and starts the menu music. Once updating starts, it wires the back button to return to the
 * shop through the manager's action lock. When the scene is removed or stacked under another, it
 * destroys those UI parts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


using Core.Scene;
using Core.Base;
using Core.Sound;

public class ShopItemScene : SceneBase
{
    public override string mSceneName
    {
        get { return "08_ShopItem"; }
    }

    /// <summary>
    /// Returns false, so the scene does not move on by itself.
    /// </summary>
    public override bool mAutomaticTransition
    {
        get
        {
            return false;
        }
    }

    UIHeader uih;
    public GameObject BtnBack;
    public ShopButtonManager ShopButtonManager;
    public override IEnumerator Wait_Action()
    {
        uih = (UIHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
        UIBottom uib = (UIBottom)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal);

        uih.SetSubTitle(HeaderTitleList.eHeaderMesId.ItemShop);
        uib.SetText(BottomTextList.eBottomMesId.ItemShop);

        SoundManager.instance.bgmPlay(BGMID.MENU,1,false, 0.8f);

        yield return 0;
    }

    public override void UpdateStart_Action()
    {
        // The back action runs through MainAction, so repeated taps or taps during a scene change
        // are ignored. ActionOk is called before the change to release the lock and restore the
        // header icons.
        BtnBack.GetComponent<Button>().onClick.AddListener(() => 
        {
            ShopButtonManager.MainAction(delegate () 
            {
                ShopButtonManager.ActionOk();
                // Switches to the shop with a fade, using CurrentNoStack for the change.
                SceneManager.instance.ChangeScene(SceneList.eScene._Shop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack);
            });
        });
        BtnBack.GetComponentInChildren<Text>().text = "Shopに戻る";
        BtnBack.AddComponent<ShopItemPointChecker>().ShopButtonManager = ShopButtonManager;
    }

    public override void Update_Action()
    {
    }

    /// <summary>
    /// Same teardown as StackIn_Action; uih must have been set by Wait_Action.
    /// </summary>
    public override IEnumerator Removeing_Action()
    {
        uih.HideSubTitle();

        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

        yield return 0;
    }

    public override IEnumerator StackIn_Action()
    {
        uih.HideSubTitle();

        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

        yield return 0;
    }

    public override float GameMainSize_W { get { return 0.01f; } }
    public override float GameMainSize_H { get { return 0.01f; } }
}
