/*
 * Handles one avatar item icon in the shop list. Start finds the item manager and the BuyItemBase
 * list manager. OnClick, when this icon's item differs from the current selection, passes
 * ShopItemManager.MainAction a step that enables the button and records this icon's sprite, status
 * and transform as the selection. Pointer down and up set the list's ButtonDown flag and remember
 * which icon was pressed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class shop_btn_itemicon_avatar : MonoBehaviour, IPointerUpHandler, IEventSystemHandler, IPointerDownHandler
{
	private GameObject ItemBase;

	private ShopItemListManagerAvatar m_Item;

	public ShopItemManager ShopItemManager;

	public CIMstShop Status = new CIMstShop();

	private void Start()
	{
		this.ShopItemManager = GameObject.Find("ItemManager").GetComponent<ShopItemManager>();
		this.ItemBase = GameObject.Find("BuyItemBase");
		this.m_Item = this.ItemBase.GetComponent<ShopItemListManagerAvatar>();
	}

	public void Init()
	{
		// Hides the icon by setting alpha to zero and disables its Button. If the icon has any
		// child, a SelectFlame(Clone) child is expected and destroyed.
		base.transform.GetComponent<Image>().color = new Color(255f, 255f, 255f, 0f);
		base.transform.GetComponent<Button>().enabled = false;
		if (base.transform.childCount != 0)
		{
			GameObject gameObject = base.transform.FindChild("SelectFlame(Clone)").gameObject;
			UnityEngine.Object.DestroyImmediate(gameObject);
		}
	}

	public void SetStatus(CIMstShop Status)
	{
		this.Status = Status;
	}

	public void OnClick()
	{
		// Items are compared by shop_id, so tapping the item that is already selected does
		// nothing.
		if (this.m_Item.TapStatus.shop_id != this.Status.shop_id)
		{
			this.ShopItemManager.MainAction(delegate
			{
				base.transform.GetComponent<Button>().enabled = true;
				this.m_Item.TapIcon = base.transform.GetComponent<Image>().sprite;
				this.m_Item.TapStatus = this.Status;
				this.m_Item.TapObject = base.transform;
			});
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		this.m_Item.ButtonDown = true;
		this.m_Item.DownObject = base.transform;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		this.m_Item.ButtonDown = false;
	}
}
