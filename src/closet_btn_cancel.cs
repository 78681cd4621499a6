/*
 * Cancel button that leaves sale mode and puts the closet or room UI back into its normal mode.
 * OnClick runs through UserItemManager.MainAction: it resets the genre tabs, calls ChangeSaleMode
 * and starts the coroutine for the current scene. Each coroutine flips the skip and scene-change
 * flags on the item managers and waits for them to report ready. It then rebuilds the bottom bar
 * with the matching message, moves the avatar panel to the origin and the sale panel to y -2000,
 * calls ActionOk and hides the connecting indicator.
 */
using UnityEngine;
using System.Collections;
using Core.Base;
using Core.Scene;

public class closet_btn_cancel : MonoBehaviour {

    private GameObject AvatarBase;

    private GameObject ParentAvatar;
    private GameObject ParentSale;
    private UserItemManager UserItemManager;
    
    /// <summary>
    /// Caches the shared UserItemManager and both panels, and gives the manager to this button's
    /// ClosetPointChecker.
    /// </summary>
    void Start()
    {
        UserItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();

        ParentAvatar = UserItemManager.GetParentAvatar();
        ParentSale = UserItemManager.GetParentSale();

        AvatarBase = GameObject.Find("AvatarBase");

        transform.GetComponent<ClosetPointChecker>().UserItemManager = UserItemManager;
    }

    public void OnClick()
    {
        UserItemManager.MainAction(() =>
        {
            UserTabManager UserTabManager = ParentAvatar.transform.GetComponentInChildren<UserTabManager>();
            UserTabManager.ResetPosition();

            // The two scene checks are independent; in any other scene only the tab reset happens.
            if (SceneManager.instance.getNowScene().name == "03_Room")
            {
                UserItemManager.ChangeSaleMode();

                StartCoroutine(WaitChangeSceneInterior());
            }

            if (SceneManager.instance.getNowScene().name == "15_closet")
            {
                UserItemManager.ChangeSaleMode();

                // Runs as a separate coroutine; WaitChangeSceneAvatar does not continue until
                // UserItemManager.InitEndFlg is true.
                StartCoroutine(UserItemManager.InitAvatar(false));

                StartCoroutine(WaitChangeSceneAvatar());
            }
            
        });
        
    }

    private IEnumerator WaitChangeSceneAvatar()
    {
        CItemManager CItemManager = ParentAvatar.transform.GetComponentInChildren<CItemManager>();
        ClosetSaleItemManager SaleItemManager = ParentSale.transform.GetComponentInChildren<ClosetSaleItemManager>();


        //売却の終了
        SaleItemManager.SkipFlg = true;

        //アバター着せ替えModeの開始
        CItemManager.SkipFlg = false;
        CItemManager.ChangeSceneFlg = true;
        // Cleared before the wait so a value left over from an earlier switch cannot end the loop
        // early; the loop needs both this flag and InitEndFlg to become true.
        CItemManager.SceneMakeFlg = false;

        while(!UserItemManager.InitEndFlg || !CItemManager.SceneMakeFlg)
        {
            yield return null;
        }

        if (AvatarBase != null)
        {
            AvatarBase.transform.localPosition = new Vector3(0, 0.5f, 0);
        }

        UIPartsManager pm = CachedMonoSingleton<UIPartsManager>.instance;
        pm.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
        UIBottom UiBottom = (UIBottom)pm.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal);

        UiBottom.SetText(BottomTextList.eBottomMesId.ClosetPutonMode);
        ParentAvatar.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        ParentSale.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -2000f);

        UserItemManager.ActionOk();

        // 通信アイコン削除
        //ハンドルしないと永続的にモーダル針がOnなので
        SceneAccessoryManager manager = CachedMonoSingleton<SceneAccessoryManager>.instance;
        manager.HideConnecting();
    }

    private IEnumerator WaitChangeSceneInterior()
    {
        GameObject RManager = GameObject.Find("RoomManager");
        RItemManager RItemManager = ParentAvatar.transform.GetComponentInChildren<RItemManager>();

        RItemManager.SkipFlg = false;

        // Set true here and polled below; this method never clears it, so the coroutine waits
        // until another component sets it false.
        RItemManager.ChangeSceneFlg = true;
        RManager.transform.GetComponent<RoomManager>().RoomMode = RoomManager.eRoomMode.Edit;

        GameObject RoomSale = GameObject.Find("room_sale");
        RoomSaleItemManager SaleItemManager = RoomSale.transform.GetComponentInChildren<RoomSaleItemManager>();
        SaleItemManager.SkipFlg = true;

        while (RItemManager.ChangeSceneFlg)
        {
            Debug.Log(UserItemManager.InitEndFlg + " : " + RItemManager.ChangeSceneFlg);
            yield return null;
        }

        UIPartsManager pm = CachedMonoSingleton<UIPartsManager>.instance;
        pm.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
        UIBottom UiBottom = (UIBottom)pm.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal);

        UiBottom.SetText(BottomTextList.eBottomMesId.RoomEditMode);
        ParentAvatar.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        // Same panel placement as the avatar path: the avatar panel at the origin and the sale
        // panel 2000 units below.
        ParentSale.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -2000f);

        UserItemManager.ActionOk();

        // 通信アイコン削除
        //ハンドルしないと永続的にモーダル針がOnなので
        SceneAccessoryManager manager = CachedMonoSingleton<SceneAccessoryManager>.instance;
        manager.HideConnecting();

    }
}
