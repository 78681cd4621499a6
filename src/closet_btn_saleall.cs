/*
 * Handles the "sell all" button in the closet for avatars or interiors. OnClick resets the running
 * totals and runs the work through UserItemManager.MainAction, choosing a branch by the current
 * item type. Each branch builds a confirmation popup that shows up to eight selected icons and
 * sums the sense and stars of those shown. Confirming either walks one popup per bonus-carrying
 * item or goes straight to a sale. The sale is done by a closet_btn_sale_avatars component added
 * to this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using Core.Base;

public class closet_btn_saleall : MonoBehaviour
{
	public ClosetItemUI SaleAvatarsPrefab;

	/// <summary>
	/// Looked up by object name in Start; OnClick relies on Start having run first.
	/// </summary>
	private UserItemManager UserItemManager;

	/// <summary>
	/// Running sums of sense given up and stars gained over the shown items. They are zeroed at
	/// each click so a second click does not add to the first.
	/// </summary>
	private int SaleSnse = 0;
	private int AllSense = 0;
	private int GetStar = 0;
	private int AllStar = 0;

	void Start()
	{
		UserItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
		transform.GetComponent<ClosetPointChecker>().UserItemManager = UserItemManager;
	}

	public void OnClick()
	{
		SaleSnse = 0;
		AllSense = 0;
		GetStar = 0;
		AllStar = 0;

		UserItemManager.MainAction(
			() =>
			{
				if (UserItemManager.GetNowType() == UserItemManager.ItemType.AVATAR)
				{
					Avatar();
					UserItemManager.ActionOk();
				}
				else
				{
					Interior();
					UserItemManager.ActionOk();
				}
			}
			);

	}

	/// <summary>
	/// Returns without a popup when nothing is selected; ActionOk is still called by the caller.
	/// </summary>
	void Avatar()
	{
		if (UserItemManager.SelectCount() == 0)
		{
			return;
		}

		UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "アバター売却確認", string.Empty, SaleAvatarsPrefab);

		ClosetItemUI content = popup.GetContent().GetComponent<ClosetItemUI>();

		GameObject List1 = content.transform.FindChild("IconList1").gameObject;
		GameObject List2 = content.transform.FindChild("IconList2").gameObject;

		Image[] colList1 = List1.transform.GetComponentsInChildren<Image>(true);
		Image[] colList2 = List2.transform.GetComponentsInChildren<Image>(true);

		List<CIUserClothing> SaleItem = UserItemManager.SelectItemGet();

		// There are eight slots: i 0–3 map to IconList1[i] and i 4–7 to IconList2[i-4], so i=5
		// uses colList2[1]. Selected items past the eighth are neither shown nor counted in the
		// sums.
		for (int i = 0; i < 8; ++i)
		{
			Image Icon = null;
			if (i < 4)
			{
				Icon = colList1[i];
			}
			else
			{
				Icon = colList2[i - 4];
			}

			Debug.Log(SaleItem.Count + " : " + i);
			if (SaleItem.Count > i)
			{
				CIUserClothing Item = SaleItem[i];

				UserItemManager.GetSetSpriteAvatar(Item.id, Item.group_id, Icon.transform);

				Icon.enabled = true;
				Icon.gameObject.SetActive(true);

				// Per-item amounts are multiplied by the owned count. For example, sense 10 with
				// value 3 adds 30.
				SaleSnse += (Item.sense * Item.value);
				GetStar += (Item.price * Item.value);
			}
			else
			{
				Icon.gameObject.SetActive(false);
			}
		}

		AllSense = UserItemManager.GetTotalSense();
		AllStar = UserItemManager.GetTotalStar();

		content.SetItemList(SaleSnse, AllSense, GetStar, AllStar, "これらのアバターを売却して、\nスターを受け取りますか？");

		// Stops at the first mission avatar found and turns the message red.
		foreach (CIUserClothing col in SaleItem)
		{
			if (UserItemManager.CItemManager.IsAvatarMissionItem(col.id))
			{
				content.SetText("TxtBase/Massage", "ミッションアバターが含まれています。\n売却してもよろしいですか？").color = Color.red;
				break;
			}
		}

		// Five or more items fill the second icon row, so the popup is made taller (600 instead of
		// 500).
		if (SaleItem.Count >= 5)
		{
			content.Height = 600f;
		}
		else
		{
			content.Height = 500f;
		}
		UserItemManager.CItemManager.AddPopupButtonExtendCloset(popup, 0);

		// When any selected item has a bonus, OK opens the bonus popups first instead of selling.
		List<CIUserClothing> BonusItemList = UserItemManager.CheckSelectBonus();
		if (BonusItemList.Count != 0)
		{
			popup.addOKButton("売却する", 0f, 0, () =>
			{
				BonusItemPop(BonusItemList);
				return true;
			});
		}
		else
		{
			popup.addOKButton("売却する", 0f, 0, () =>
			{
				// The sale component receives both prefabs from the manager before Init and
				// OnClickSale are called.
				closet_btn_sale_avatars Manager = this.gameObject.AddComponent<closet_btn_sale_avatars>();
				Manager.SaleResualtPrefab = UserItemManager.SaleResualtPrefab;
				Manager.SaleItemCheckPrefab = UserItemManager.SaleItemCheckPrefab;

				Manager.Init();
				Manager.OnClickSale();
				return true;
			});
		}

		popup.addCancelButton("キャンセル", 0f, 1, () =>
		{
			return true;
		});
	}

	/// <summary>
	/// Shows the first bonus item in the list. Its OK button removes that item and recurses; only
	/// the last item's OK starts the sale. The list is changed in place, so three bonus items give
	/// three popups in a row.
	/// </summary>
	void BonusItemPop(List<CIUserClothing> BonusItemList)
	{
		CIUserClothing Item = BonusItemList[0];

		ClosetItemUI content = UserItemManager.SaleItemCheckPrefab;
		string BonusName = UserItemManager.GetBonusName(Item.bonus_type, Item.bonus_id, null);
		content.SetCheck(BonusName, Item.sense);
		content.Height = 500f;

		UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL, Item.name, string.Empty, content);

		if (BonusItemList.Count > 1)
		{
			popup.addOKButton("売却する", 0f, 0, () =>
			{
				BonusItemList.RemoveAt(0);
				BonusItemPop(BonusItemList);
				return true;
			});
		}
		else
		{
			popup.addOKButton("売却する", 0f, 0, () =>
			{
				closet_btn_sale_avatars Manager = this.gameObject.AddComponent<closet_btn_sale_avatars>();
				Manager.SaleResualtPrefab = UserItemManager.SaleResualtPrefab;
				Manager.SaleItemCheckPrefab = UserItemManager.SaleItemCheckPrefab;

				Manager.Init();
				Manager.OnClickSale();
				return true;
			});
		}
		// Icons are set after the popup opens by walking to the instantiated
		// "SaleItemCheck(Clone)" child under ContentRoot.
		int CharacterId = UserItemManager.GetBonusCharacterId(Item.bonus_type, Item.bonus_id);
		UserItemManager.GetBonusSprite(popup.transform.FindChild("ContentRoot/SaleItemCheck(Clone)/BonusIcon"), CharacterId, Item.bonus_type, Item.bonus_id);
		UserItemManager.GetSetSpriteAvatar(Item.id, Item.group_id, popup.transform.FindChild("ContentRoot/SaleItemCheck(Clone)/ItemIcon"));

	}


	/// <summary>
	/// Same flow as Avatar for furniture, with two differences. The shared SaleAvatarsPrefab is
	/// filled before the popup opens, and there is no mission item check.
	/// </summary>
	void Interior()
	{
		if (UserItemManager.SelectCount() == 0)
		{
			return;
		}

		GameObject List1 = SaleAvatarsPrefab.transform.FindChild("IconList1").gameObject;
		GameObject List2 = SaleAvatarsPrefab.transform.FindChild("IconList2").gameObject;

		Image[] colList1 = List1.transform.GetComponentsInChildren<Image>(true);
		Image[] colList2 = List2.transform.GetComponentsInChildren<Image>(true);

		List<CIUserFurniture> SaleItem = UserItemManager.SelectInteriorGet();

		for (int i = 0; i < 8; ++i)
		{
			Image Icon = null;
			if (i < 4)
			{
				Icon = colList1[i];
			}
			else
			{
				Icon = colList2[i - 4];
			}

			if (SaleItem.Count > i)
			{
				CIUserFurniture Item = SaleItem[i];

				UserItemManager.GetSetSpriteInterior(Item.furniture_id, Icon.transform);

				Icon.enabled = true;
				Icon.gameObject.SetActive(true);

				SaleSnse += (Item.sense * Item.value);
				GetStar += (Item.price * Item.value);
			}
			else
			{
				Icon.gameObject.SetActive(false);
			}
		}

		AllSense = UserItemManager.GetTotalSense();
		AllStar = UserItemManager.GetTotalStar();

		SaleAvatarsPrefab.GetComponent<ClosetItemUI>().SetItemList(SaleSnse, AllSense, GetStar, AllStar, "これらのインテリアを売却して、\nスターを受け取りますか？");

		SaleAvatarsPrefab.GetComponent<ClosetItemUI>().Height = 600f;
		// Fewer than five items drop the second row, giving 600 - 129 = 471.
		if (SaleItem.Count < 5)
		{
			SaleAvatarsPrefab.GetComponent<ClosetItemUI>().Height = SaleAvatarsPrefab.GetComponent<ClosetItemUI>().Height - 129f;
		}

		UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "インテリア売却確認", string.Empty, SaleAvatarsPrefab);


		List<CIUserFurniture> BonusItemList = UserItemManager.CheckSelectInteriorBonus();

		// The extend button is added before OK, the reverse of the avatar branch.
		UserItemManager.RItemManager.AddPopupButtonExtendInteriorBox(popup, 0);

		if (BonusItemList.Count != 0)
		{
			popup.addOKButton("売却する", 0f, 0, () =>
			{
				BonusItemItenriorPop(BonusItemList);
				return true;
			});
		}
		else
		{
			popup.addOKButton("売却する", 0f, 0, () =>
			{
				closet_btn_sale_avatars Manager = this.gameObject.AddComponent<closet_btn_sale_avatars>();
				Manager.SaleResualtPrefab = UserItemManager.SaleResualtPrefab;
				Manager.SaleItemCheckPrefab = UserItemManager.SaleItemCheckPrefab;

				Manager.Init();
				Manager.OnClickSale();
				return true;
			});

		}

		popup.addCancelButton("キャンセル", 0f, 1, () =>
		{
			return true;
		});
	}

	/// <summary>
	/// Furniture version of BonusItemPop, with the same in-place chaining and the same final sale.
	/// </summary>
	void BonusItemItenriorPop(List<CIUserFurniture> BonusItemList)
	{
		CIUserFurniture Item = BonusItemList[0];

		ClosetItemUI content = UserItemManager.SaleItemCheckPrefab;
		string BonusName = UserItemManager.GetBonusName(Item.bonus_type, Item.bonus_id, null);
		content.SetCheck(BonusName, Item.sense);
		content.Height = 500f;

		UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL, Item.name, string.Empty, content);

		if (BonusItemList.Count > 1)
		{
			popup.addOKButton("売却する", 0f, 0, () =>
			{
				BonusItemList.RemoveAt(0);
				BonusItemItenriorPop(BonusItemList);
				return true;
			});
		}
		else
		{
			popup.addOKButton("売却する", 0f, 0, () =>
			{
				closet_btn_sale_avatars Manager = this.gameObject.AddComponent<closet_btn_sale_avatars>();
				Manager.SaleResualtPrefab = UserItemManager.SaleResualtPrefab;
				Manager.SaleItemCheckPrefab = UserItemManager.SaleItemCheckPrefab;

				Manager.Init();
				Manager.OnClickSale();
				return true;
			});
		}

		int CharacterId = UserItemManager.GetBonusCharacterId(Item.bonus_type, Item.bonus_id);

		UserItemManager.GetBonusSprite(popup.transform.FindChild("ContentRoot/SaleItemCheck(Clone)/BonusIcon"), CharacterId, Item.bonus_type, Item.bonus_id);

		UserItemManager.GetSetSpriteInterior(Item.furniture_id, popup.transform.FindChild("ContentRoot/SaleItemCheck(Clone)/ItemIcon"));

	}

}
