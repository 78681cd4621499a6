/*
 * Sells some copies of the first selected interior item. Init must run first to fetch the manager
 * and the selected list. OnClickInterior takes the count from the dial when none is given, caps
 * it, and closes the open common window. It then sells directly or after a confirmation, and shows
 * the result popup once the sale completes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core.Base;

public class room_btn_sale_interior : MonoBehaviour
{
	public ClosetItemUI SaleItemCheckPrefab;
	public ClosetItemUI SaleResualtPrefab;

	public bool testbool = false;

	private UserItemManager UserItemManager;

	private List<CIUserFurniture> SaleItem;

	public void Init()
	{
		UserItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();

		SaleItem = UserItemManager.SelectInteriorGet();
	}

	/// <summary>
	/// Only SaleItem[0] is used; an empty selection throws here.
	/// </summary>
	public void OnClickInterior(int SelectCount = 0, bool SkipFlg = false)
	{
		int Price = SaleItem[0].price;

		bool BonusCheck = UserItemManager.CheckInterior(SaleItem[0]);

		if (SelectCount == 0)
		{

			GameObject Budge = GameObject.Find("SaleOnInterior(Clone)");
			GameObject DialContent = Budge.transform.FindChild("Dial/Dial/Content").gameObject;

			float PointX = DialContent.transform.GetComponent<RectTransform>().anchoredPosition.x;
			// The int cast applies to PointX - 30 before truncating division. PointX -150 gives
			// -180/60 = -3, so SelectCount is 4. PointX -100 gives -130/60 = -2, so it is 3.
			int PointLine = (int)(PointX - 30) / 60;

			SelectCount = (PointLine * -1) + 1;

			// Capped at the owned count, and one copy is kept back when the item has a bonus. For
			// example, value 5 with a dial of 7 gives 5, or 4 with a bonus.
			if (SelectCount > SaleItem[0].value)
			{
				SelectCount = SaleItem[0].value;

				if (BonusCheck)
				{
					SelectCount--;
				}
			}
		}

		Price = Price * SelectCount;


		PopupClose();

		// Confirmation appears only when every owned copy would be sold, the item has no bonus and
		// SkipFlg is false.
		if ((SelectCount >= SaleItem[0].value) && (BonusCheck == false) && (SkipFlg == false))
		{
			UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK_CLOSE, "インテリア売却", "所持している全てのアイテムを売却してしまいます。\nアイテムを売却しますか？", null, () =>
			{

				// The result shows stars gained and the current total plus that gain, computed
				// before the sale call.
				SaleResualtPrefab.GetComponent<ClosetItemUI>().SetResult(Price, UserItemManager.GetTotalStar() + Price);
				SaleResualtPrefab.GetComponent<ClosetItemUI>().Height = 300f;

				UserItemManager.SaleItem(SelectCount, () =>
				{
					BuyResultPop();
				});

				return true;
			});
		}
		else
		{

			SaleResualtPrefab.GetComponent<ClosetItemUI>().SetResult(Price, UserItemManager.GetTotalStar() + Price);
			SaleResualtPrefab.GetComponent<ClosetItemUI>().Height = 300f;

			UserItemManager.SaleItem(SelectCount, () =>
			{
				BuyResultPop();
			});
		}
	}

	public void BuyResultPop()
	{

		var popup = UIPopupWindow.OpenTemplate(
			UIPopupWindow.Type.CLOSE, "売却結果", string.Empty, SaleResualtPrefab
		);

	}

	/// <summary>
	/// Expects a window named "CommonWindow(Clone)" to exist and closes it.
	/// </summary>
	void PopupClose()
	{
		GameObject CommonWindow = GameObject.Find("CommonWindow(Clone)");
		var popup = CommonWindow.GetComponent<UIPopupWindow>();
		popup.Close();
	}
}
