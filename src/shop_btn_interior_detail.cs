/*
 * Reports press state of an item row to the ShopItemListManagerInterior on ItemListBase. Pointer
 * down sets ButtonDown and records the parent row as DownObject, and pointer up clears only
 * ButtonDown. Start must run first to resolve these objects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class shop_btn_interior_detail : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {


	GameObject ItemBase;
	ShopItemListManagerInterior m_Item;

	GameObject ItemListBase;

	public ShopItemManager ShopItemManager;

	public CIMstShop Status = new CIMstShop();

	
	// Use this for initialization
	void Start () {
		ShopItemManager = GameObject.Find("ItemManager").GetComponent<ShopItemManager>();

		ItemBase = transform.parent.gameObject;

		ItemListBase = GameObject.Find("ItemListBase");

		m_Item = ItemListBase.GetComponent<ShopItemListManagerInterior>();
		
	}
	
	
	public void OnPointerDown(PointerEventData eventData)
	{
		m_Item.ButtonDown = true;
		m_Item.DownObject = ItemBase.transform;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		m_Item.ButtonDown = false;
	}
}
