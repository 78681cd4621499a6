/*
 * Loads the simple use-item prefab once in Awake and builds popups from it. OpenItemUsePopupSimple
 * supports only the four vitality-recovery effect types and returns null for any other. It works
 * out how many items may be used, then shows either a cancel-only notice or a dial for choosing
 * the amount, with a use button that passes the chosen amount to actionDecide.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Core.Base;
using Core.Sound;
using Core.Atlas;

public class UseItemManager : MonoSingleton<UseItemManager> {

    UseItemUI mPrefabUseItemUI;

    void Awake()
    {
        mPrefabUseItemUI = (Resources.Load("UIParts/UseItemSimple") as GameObject).GetComponent<UseItemUI>();
    }
    /// <summary>
    /// アイテムを使用するポップアップウィンドウを表示。
    /// 決定ボタンを押したらactionDecideを実行し、返り値が true の場合はポップアップウィンドウを閉じる。
    /// </summary>
    public UIPopupWindow OpenItemUsePopupSimple(string title, string message, Constants.ITEM_EFECT_TYPE itemType, int itemNum,
                                          int currentVital, Func<int, bool> actionDecide, UICommonButton.ButtonAction actionCancel = null)
    {
        if (itemNum < 0)
        {
            itemNum = 0;
        }

        if (currentVital < 0)
        {
            currentVital = 0;
        }

        int itemUseLimitNum = 0;
        string statusTitle = string.Empty;
		switch (itemType) {
		case Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY:
			// Each supported type caps at 5 minus the current value, e.g. current 2 allows 3.
			itemUseLimitNum = 5 - currentVital;
			statusTitle = "現在のストーリーチケット数";
			break;
		case Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY:
			itemUseLimitNum = 5 - currentVital;
			statusTitle = "現在のTalk体力";
			break;
		case Constants.ITEM_EFECT_TYPE.RECOVER_GAME_VITALITY:
			itemUseLimitNum = 5 - currentVital;
			statusTitle = "現在のGame体力";
			break;

            case Constants.ITEM_EFECT_TYPE.RECOVER_EVENT_GAME_VITALITY:
                itemUseLimitNum = 5 - currentVital;
                statusTitle = "現在のEvent Game体力";
                break;
            default:
			return null;
		}

		// The limit is also capped by how many items are held, e.g. limit 3 with 1 item gives 1.
		if (itemUseLimitNum > itemNum)
        {
            itemUseLimitNum = itemNum;
        }
		// Applied after the limit is computed, so the 99 cap affects only the count shown in the
		// popup.
		if (itemNum > 99)
        {
            itemNum = 99;
        }

        // Zero or less means the status is full or no items are held, so only a cancel notice is
        // shown.
        if (itemUseLimitNum <= 0)
        {
            return UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL,
                                       title,
                                       "このアイテムを使用することはできません",
                                       null,
                                       null,
                                       actionCancel);
        }
        else
        {
            UIPopupWindow window = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL,
                                            title,
                                            string.Empty,
                                            mPrefabUseItemUI,
                                            null,
                                            actionCancel);
            UseItemUI uI = window.GetContent().GetComponent<UseItemUI>();

            uI.SetUseItem(string.Empty,
                         itemNum,
                         currentVital,
                         (int)itemType,
                         statusTitle,string.Empty);

			uI.AddObject ();

            // 説明テキストセット
            uI.SetText(
                "Txt_Message",
                message);

            // ダイヤル
            int selectNum = 1;
            {
                var dial = uI.transform.FindChild("Dial/Dial").GetComponent<DialRect>();
                dial.OnHorizontalChange += () =>
                {
                    SoundManager.instance.sePlay(SEID.touch_move);
                    int id = dial.HorizontalId + 1;
                    if (id >= 1 && id <= itemUseLimitNum)
                    {
                        selectNum = id;
                    }
                    
                };

                GameObject top = dial.transform.FindChild("Content/Txt_Dial").gameObject;

                // Adds labels 2 through the limit after the existing label, giving one dial entry
                // per usable amount.
                for (int i = 2; i <= itemUseLimitNum; i++)
                {
                    GameObject o = Instantiate(top) as GameObject;
                    o.GetComponent<Text>().text = i.ToString();
                    o.transform.SetParent(top.transform.parent);
                    o.transform.localScale = Vector2.one;
                    o.transform.localPosition = Vector2.zero;
                }
            }

            

            window.addButton("使用する", AtlasTable._Common.ecommon.common_btn_m_red,0, 0,
                            () =>
                            {
                                return actionDecide(selectNum);
                            });

            return window;
        }
    }
}
