using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ショップ以外の画面から、アイテムを1つ購入してすぐ使う(BuyItem)、または所持品を1つ使う(UseItem).
/// 使えた時はinitActionを呼び、最後に必ずcloseActionを呼んで自分を破棄する.
/// </summary>
public class BuyItemOtherScene : MonoBehaviour
{
	public void BuyItem(int itemId, Action closeAction, Action initAction)
	{
		CIMstItem master = DataControllerBase.GetMasterItem(this).Find(a => a.id == itemId);
		new CShop().getGameShopItems(this, (int)OBJECT_TYPE.ITEM, 0, 0, (List<CIMstShop> shopItems) =>
		{
			CIMstShop shopItem = shopItems.Find(a => a.id == itemId);
			if (master == null || shopItem == null)
			{
				ShowMessage("アイテム購入", "このアイテムは購入できません。", closeAction);
				return;
			}

			string title = string.Format("{0}を購入", master.name);
			bool jewel = shopItem.money_type == (int)money_type.JEWEL;
			string message = string.Format("{0}を{1}{2}で購入して使用しますか？", master.name, shopItem.money, jewel ? "ジュエル" : "スター");
			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, title, message, null, () =>
			{
				Buy(master, shopItem, title, closeAction, initAction);
				return true;
			}, () =>
			{
				End(closeAction);
				return true;
			});
		});
	}

	public void UseItem(int itemId, Action closeAction, Action initAction)
	{
		CIMstItem master = DataControllerBase.GetMasterItem(this).Find(a => a.id == itemId);
		if (master == null)
		{
			ShowMessage("アイテム使用", "このアイテムは使用できません。", closeAction);
			return;
		}

		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, string.Format("{0}を使用", master.name), string.Format("{0}を使用しますか？", master.name), null, () =>
		{
			Use(master, closeAction, initAction);
			return true;
		}, () =>
		{
			End(closeAction);
			return true;
		});
	}

	private void Buy(CIMstItem master, CIMstShop shopItem, string title, Action closeAction, Action initAction)
	{
		new CUser().getUserProfile(this, (CIUserProfile profile) =>
		{
			bool jewel = shopItem.money_type == (int)money_type.JEWEL;
			int money = jewel ? profile.free_stone + profile.paid_stone : profile.money;
			if (shopItem.money > money)
			{
				ShowMessage(title, jewel ? "ジュエルが足りません。" : "スターが足りません。", closeAction);
				return;
			}

			var goods = new List<DataSet>();
			var data = new DataSet();
			data.id = shopItem.shop_id;
			data.value = 1;
			goods.Add(data);
			new CShop().buyGameShopItem(this, goods, (List<CIUserShopResultInfo> result) =>
			{
				if (result == null)
				{
					ShowMessage(title, "購入できませんでした。", closeAction);
					return;
				}
				Use(master, closeAction, initAction);
			});
		});
	}

	private void Use(CIMstItem master, Action closeAction, Action initAction)
	{
		new CUser().getMainCharacter(this, (CIUserCharacter mainChara) =>
		{
			new CItem().useItem(this, master.id, (Constants.ITEM_EFECT_TYPE)master.effect_type, 1, mainChara.id, (bool result) =>
			{
				if (result && initAction != null)
				{
					initAction();
				}
				End(closeAction);
			});
		});
	}

	private void ShowMessage(string title, string message, Action closeAction)
	{
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, title, message, null, () =>
		{
			End(closeAction);
			return true;
		});
	}

	private void End(Action closeAction)
	{
		if (closeAction != null)
		{
			closeAction();
		}
		Destroy(gameObject);
	}
}
