/*
 * Handles sale confirmation from the sale popups. OnClickAvatar sells a chosen count of the first
 * selected item and reads the count from a dial when none is passed. OnClickSale sells every
 * selected item and branches on the item type only for popup titles and messages. Each path first
 * closes the open CommonWindow and fills SaleResualtPrefab with the earnings and the total after
 * the sale. It asks for confirmation when CheckAllSale, or the count rule, says an item would run
 * out, and it opens the result popup when UserItemManager finishes selling.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Core.Scene;

public class closet_btn_sale_avatars : MonoBehaviour {

    private UserItemManager UserItemManager;

    public ClosetItemUI SaleItemCheckPrefab;
    public ClosetItemUI SaleResualtPrefab;

    public bool testbool = false;

    public void Init()
    {
        UserItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
    }

    /// <summary>
    /// A SelectCount of 0 means the count is read from the dial. Status[0] is read unconditionally,
    /// so at least one item must be selected.
    /// </summary>
    public void OnClickAvatar(int SelectCount = 0, bool SkipFlg = false)
    {
        UserItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
        List<CIUserClothing> Status = UserItemManager.SelectItemGet();
        int Price = Status[0].price;
        bool Avatar = UserItemManager.CheckAvatar(Status[0].id);

        if (SelectCount == 0)
        {
            GameObject DialogSale = GameObject.Find("SaleOnAvatar(Clone)");
            GameObject DialContent = DialogSale.transform.FindChild("Dial/Dial/Content").gameObject;
            float ContentPos = DialContent.transform.GetComponent<RectTransform>().anchoredPosition.x;
            // Example: content x -90 gives (int)(-120)/60 = -2, so SelectCount is 3; x 30 gives 0,
            // so SelectCount is 1. The integer division truncates toward zero.
            int PosCount = ((int)(ContentPos - 30) / 60);	//60は子要素の相対幅、30はそれぞれの初期値
            SelectCount = (PosCount * -1) + 1;

            // Caps the count at the owned amount and holds one back when CheckAvatar is true. For
            // example, owning 5 and dialling 7 sells 5, or 4 when CheckAvatar is true.
            if (SelectCount >= Status[0].value)
            {
                SelectCount = Status[0].value;

                if (Avatar)
                {
                    SelectCount -= 1;
                }
            }
        }

        Price = Price * SelectCount;

        PopupClose();

        SaleResualtPrefab.Height = 400f;

        // Confirmation is asked for only when the whole owned stack would go, the item is not a
        // CheckAvatar item, and the caller did not pass SkipFlg.
        if (SelectCount >= Status[0].value && !Avatar && !SkipFlg)
        {
            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK_CLOSE, "アバター売却確認", "売却してしまうと所持数が０になるアイテムが含まれています。\nアイテムを売却しますか？", null, () =>
            {
                // The result is filled in before SaleItem so that the popup opened by BuyResultPop
                // shows it. The second figure is the current star total plus the earnings: for
                // example, 4 × 100 = 400 on 1000 stars gives 1400.
                SaleResualtPrefab.GetComponent<ClosetItemUI>().SetResult(Price, UserItemManager.GetTotalStar() + Price);
                UserItemManager.SaleItem(SelectCount, () => { BuyResultPop(); });
                return true;
            }, null);
        }
        else
        {
            SaleResualtPrefab.GetComponent<ClosetItemUI>().SetResult(Price, UserItemManager.GetTotalStar() + Price);
            UserItemManager.SaleItem(SelectCount, () => { BuyResultPop(); });
        }
              
    }

    public void BuyResultPop()
    {
        // Height 250 replaces the 400 set in OnClickAvatar before the result popup opens.
        SaleResualtPrefab.GetComponent<ClosetItemUI>().Height = 250f;
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "アバター売却結果", string.Empty, SaleResualtPrefab);
    }

    public void OnClickSale()
    {
        if (UserItemManager.GetNowType() == UserItemManager.ItemType.Avatar)
        {
            Avatar();
        }
        else
        {
            Interior();
        }        
    }
    private void Avatar()
    {
        int Price = UserItemManager.SelectTotalPrice();
        
        PopupClose();

        SaleResualtPrefab.GetComponent<ClosetItemUI>().SetResult(Price, UserItemManager.GetTotalStar() + Price);
        SaleItemCheckPrefab.GetComponent<ClosetItemUI>().Height = 200f;

        bool flg = UserItemManager.CheckAllSale();

        if (flg)
        {
            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK_CLOSE, "アバター売却確認", "売却してしまうと所持数が０になるアイテムが含まれています。\nアイテムを売却しますか？", null, () =>
            {
                UserItemManager.SaleItems(() =>
                {
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "アバター売却結果", string.Empty, SaleResualtPrefab);
                    CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
                });
                return true;
            }, null);
        }
        else
        {
            UserItemManager.SaleItems(() =>
            {
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "アバター売却結果", string.Empty, SaleResualtPrefab);
                CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
            });
        }
    }


    private void Interior()
    {
        int Price = UserItemManager.SelectTotalPrice();

        PopupClose();

        SaleResualtPrefab.GetComponent<ClosetItemUI>().SetResult(Price, UserItemManager.GetTotalStar() + Price);
        SaleItemCheckPrefab.GetComponent<ClosetItemUI>().Height = 200f;

        bool flg = UserItemManager.CheckAllSale();


        if (flg)
        {
            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK_CLOSE, "インテリア売却確認", "所持している全てのアイテムを売却してしまいます。\nアイテムを売却しますか？", null, () =>
            {
                UserItemManager.SaleItems(() =>
                {
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "売却結果", string.Empty, SaleResualtPrefab);
                    CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
                });
                return true;
            }, null);
        }
        else
        {
            UserItemManager.SaleItems(() =>
            {
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "売却結果", string.Empty, SaleResualtPrefab);
                CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
            });
        }

    }

    private void PopupClose()
    {
        //Closetの警告用ダイアログに、SaleInfo用のダイアログをかぶせてるのでひとつひとつ消す
        GameObject Sale = GameObject.Find("CommonWindow(Clone)");

        UIPopupWindow PopupWindow = Sale.GetComponent<UIPopupWindow>();
        PopupWindow.Close();
    }
}
