/*
 * Confirms an avatar purchase from the try-on list and shows the result. GetItemList must run
 * first, because it locates the try-on manager that OnClick uses, and it drops unticked rows from
 * the try-on list. OnClick closes the common window, works out currency remainders and box room,
 * and clones the result layout under DummyBase. When the purchase callback returns, it adds one
 * row per tried item and sizes the scroll area. ResultPopMake then opens the popup, empties
 * DummyBase and adds buttons to keep shopping or to go to the closet.
 */
using Core.Atlas;
using Core.Scene;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class shop_btn_decide_avatarlist : MonoBehaviour
{
	private const int ListLimit = 4;

	private GameObject DummyBase;

	private BuyShopItemUI[] BaseList;

	private int BuyItemCount;

	private ShopAvatarTryonManager TryManager;

	public void GetItemList()
	{
		this.TryManager = GameObject.Find("AvatarBase").GetComponent<ShopAvatarTryonManager>();
		GameObject gameObject = GameObject.Find("ItemListAvatar(Clone)");
		GameObject ItemListClone = GameObject.Find("ItemListAvatar(Clone)(Clone)");
		GameObject ScrollBase = ItemListClone.transform.FindChild("ScrollBase").gameObject;
		GameObject ScrollListBase = ScrollBase.transform.FindChild("ScrollListBase").gameObject;
		this.BaseList = ScrollListBase.transform.GetComponentsInChildren<BuyShopItemUI>();
		float minHeight = this.BaseList[0].transform.GetComponent<LayoutElement>().minHeight;
		for (int i = 0; i < this.BaseList.Length; i++)
		{
			Toggle component = this.BaseList[i].transform.FindChild("Toggle").GetComponent<Toggle>();
			// Any row whose Toggle is off is removed from the try-on manager by its Id, so only
			// ticked items remain to be bought.
			if (!component.isOn)
			{
				this.TryManager.RemoveItem(this.BaseList[i].Id);
			}
		}
	}

	public void OnClick(BuyShopItemUI ItemListAvatarResultPrefab, BuyShopItemUI BuyAvatarBasePrefab)
	{
		// Expects a window named CommonWindow(Clone) to be open and closes it before the result is
		// built.
		GameObject gameObject = GameObject.Find("CommonWindow(Clone)");
		UIPopupWindow component = gameObject.GetComponent<UIPopupWindow>();
		component.Close();
		ShopItemManager ItemManager = GameObject.Find("ItemManager").transform.GetComponent<ShopItemManager>();
		ShopItemListManagerAvatar BuyItemBase = GameObject.Find("BuyItemBase").transform.GetComponent<ShopItemListManagerAvatar>();
		List<CIMstShop> TryOnList = this.TryManager.GetTryList();
		int StarRemain = 0;
		int JewelRemain = 0;
		int TryStar = this.TryManager.GetStar();
		int TryJewel = this.TryManager.GetJewel();
		// A remainder is computed only for a currency that is actually spent, and an unused
		// currency keeps 0. For example, 120 total stars with 30 tried leaves 90.
		if (TryStar != 0)
		{
			StarRemain = ItemManager.GetTotalStar() - TryStar;
		}
		if (TryJewel != 0)
		{
			JewelRemain = ItemManager.GetTotalJewel() - TryJewel;
		}
		bool NoMBox = false;
		// Flags that the clothing box lacks room: with 20 boxes, 18 items owned and 3 tried, 20 <
		// 21, so NoMBox is true.
		if (ItemManager.GetTotalClothingBox() < ItemManager.GetTotalItemCount() + TryOnList.Count)
		{
			NoMBox = true;
		}
		int FreeBoxCount = ItemManager.GetTotalClothingBox() - ItemManager.GetTotalItemCount();
		ItemListAvatarResultPrefab.SetResult(TryStar, StarRemain, TryJewel, JewelRemain, NoMBox);
		GameObject DummyBaseObject = GameObject.Find("DummyBase");
		// The result layout is cloned and parked under DummyBase while its rows are filled in;
		// ResultPopMake later destroys whatever is still under DummyBase.
		PopupContentBase popupContentBase = (PopupContentBase)UnityEngine.Object.Instantiate(ItemListAvatarResultPrefab);
		GameObject ScrollBase = popupContentBase.transform.FindChild("ScrollBase").gameObject;
		GameObject ScrollListBase = ScrollBase.transform.FindChild("ScrollListBase").gameObject;
		GameObject BottomMessage = popupContentBase.transform.FindChild("BottomMessage").gameObject;
		popupContentBase.transform.SetParent(DummyBaseObject.transform);
		popupContentBase.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
		List<int> GetIdList = new List<int>();
		ItemManager.ResultBuyingTryItem(delegate(List<CIUserShopResultInfo> result)
		{
			int HeightCounter = 0;
			TryOnList.ForEach(delegate(CIMstShop item)
			{
				PopupContentBase original = (PopupContentBase)UnityEngine.Object.Instantiate(BuyAvatarBasePrefab);
				BuyShopItemUI BuyItemUI = original.GetComponent<BuyShopItemUI>();
				// The shown count starts from what the player already owns. A result entry with
				// the same shop id and status 1 adds item.value and records item.id for the closet
				// save, so owning 1 and buying a value of 2 shows 3.
				int itemCount = ItemManager.GetItemCount(item.id);
				CIUserShopResultInfo cIUserShopResultInfo = result.Find((CIUserShopResultInfo buyitem) => buyitem.id == item.shop_id);
				if (cIUserShopResultInfo != null && cIUserShopResultInfo.status == 1)
				{
					itemCount += item.value;
					GetIdList.Add(item.id);
				}
				Sprite MoneyIcon;
				// A money_type of 2 shows the jewel icon; every other type shows the star icon.
				if (item.money_type == 2)
				{
					MoneyIcon = BuyItemBase.IconJewel;
				}
				else
				{
					MoneyIcon = BuyItemBase.IconStar;
				}
				BuyItemUI.SetBuyAvatarList(item.name, item.sense, item.money, itemCount, MoneyIcon);
				BuyItemUI.Type = item.money_type;
				BuyItemUI.Id = item.shop_id;
				if (item.group_id < 50)
				{
					ItemManager.GetSetSpriteAvatar(item.id, item.group_id, original.transform.FindChild("ItemIcon"));
				}
				else
				{
					ItemManager.GetSetSpriteAvatar(item.id, item.group_id, original.transform.FindChild("ItemIcon"));
				}
				original.transform.localScale = new Vector3(1f, 1f, 1f);
				// Passing false keeps the row's local layout values instead of its world position
				// when reparenting into the list.
				original.transform.SetParent(ScrollListBase.transform, false);
				GameObject ToggleObject = original.transform.FindChild("Toggle").gameObject;
				// Result rows carry no Toggle. DestroyImmediate removes it within this frame
				// rather than at the end of the frame.
				UnityEngine.Object.DestroyImmediate(ToggleObject);
			});
			Vector2 sizeDelta = ScrollBase.transform.GetComponent<RectTransform>().sizeDelta;
			// Up to four rows, the scroll area fits them exactly at 140.9 per row with the
			// scrollbar hidden and movement clamped, so three rows give 422.7. Above four rows,
			// the height is fixed at 563.6, the height of four rows, minus 44 when both stars and
			// jewels are spent.
			if (TryOnList.Count <= 4)
			{
				ScrollBase.transform.FindChild("Scrollbar").gameObject.SetActive(false);
				ScrollBase.transform.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
				sizeDelta.y = 140.9f * (float)TryOnList.Count;
			}
			else
			{
				sizeDelta.y = 563.6f;
				if (TryStar != 0 && TryJewel != 0)
				{
					sizeDelta.y -= 44f;
				}
			}
			ScrollBase.transform.GetComponent<RectTransform>().sizeDelta = sizeDelta;
			float MessageHeight = 0f;
			// Adds the minimum heights of the active bottom message lines, so the popup height
			// covers both the scroll area and the messages.
			for (int i = 0; i < BottomMessage.transform.childCount; i++)
			{
				if (BottomMessage.transform.GetChild(i).gameObject.activeSelf)
				{
					MessageHeight += BottomMessage.transform.GetChild(i).GetComponent<LayoutElement>().minHeight;
				}
			}
			popupContentBase.GetComponent<BuyShopItemUI>().Height = ScrollBase.transform.GetComponent<RectTransform>().sizeDelta.y + MessageHeight;
			this.ResultPopMake(popupContentBase, GetIdList);
		});
	}

	public void ResultPopMake(PopupContentBase ItemListAvatar, List<int> GetIdList)
	{
		UIPopupWindow uIPopupWindow = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "アバター購入完了", string.Empty, ItemListAvatar, null, null);
		this.DummyBase = GameObject.Find("DummyBase");
		int childCount = this.DummyBase.transform.childCount;
		// childCount is read once and child 0 is destroyed on each pass, because DestroyImmediate
		// shifts the remaining children down; this removes every child present at the start.
		for (int i = 0; i < childCount; i++)
		{
			UnityEngine.Object.DestroyImmediate(this.DummyBase.transform.GetChild(0).gameObject);
		}
		uIPopupWindow.addButton("続けて\n購入する", AtlasTable._Common.ecommon.common_btn_m_blue, 0f, 0, delegate
		{
			// The continue button resets the try-on state and closes the popup.
			this.TryManager.OnClickReset();
			uIPopupWindow.Close();
			return true;
		});
		uIPopupWindow.addButton("さっそく\n着る", AtlasTable._Common.ecommon.common_btn_m_red, 0f, 0, delegate
		{
			// The wear-now button closes the popup and shows the connecting indicator. It saves
			// GetIdList through WaitChangeSceneSave, and only in that callback changes to the
			// closet scene.
			uIPopupWindow.Close();
			Core.Base.CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting(-1f);
			GameObject gameObject = GameObject.Find("ItemManager");
			gameObject.GetComponent<ShopItemManager>().WaitChangeSceneSave(GetIdList, delegate
			{
				Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._closet, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0);
			});
			return true;
		});
	}
}
