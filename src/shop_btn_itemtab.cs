/*
 * Tab button for the shop item genres. Start finds ShopTabManager on TabBase. A click on a tab
 * whose GroupId differs from OldGenre hands ShopItemManager.MainAction a step that stores the new
 * genre and this button's name and then calls ChangeTab. SetImage and ChangeColor restyle the
 * button, and the pointer handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class shop_btn_itemtab : MonoBehaviour, IPointerUpHandler, IEventSystemHandler, IPointerDownHandler
{
	public enum TxtColor
	{
		white,
		black
	}

	private GameObject TabBase;

	private ShopTabManager ShopTabManager;

	private Text Txt_ItemTab;

	public int GroupId;

	public ShopItemManager ShopItemManager;

	private void Start()
	{
		this.TabBase = GameObject.Find("TabBase");
		this.ShopTabManager = this.TabBase.GetComponent<ShopTabManager>();
	}

	public void OnClick()
	{
		if (this.ShopTabManager.OldGenre != this.GroupId)
		{
			this.ShopItemManager.MainAction(delegate
			{
				this.ShopTabManager.NewGenre = this.GroupId;
				this.ShopTabManager.NewButtonName = base.name;
				this.ShopTabManager.ChangeTab();
			});
		}
	}

	public void SetImage(Sprite image)
	{
		Image component = base.transform.GetComponent<Image>();
		component.sprite = image;
	}

	public void ChangeColor(shop_btn_itemtab.TxtColor color)
	{
		// The Txt_ItemTab text is looked up on the first colour change and cached for later calls.
		if (this.Txt_ItemTab == null)
		{
			this.Txt_ItemTab = base.transform.FindChild("Txt_ItemTab").GetComponent<Text>();
		}
		// Only black is handled as its own case; white and any other value take the else branch.
		if (color == shop_btn_itemtab.TxtColor.black)
		{
			this.Txt_ItemTab.color = new Color(0f, 0f, 0f);
		}
		else
		{
			this.Txt_ItemTab.color = new Color(255f, 255f, 255f);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public void OnPointerUp(PointerEventData eventData)
	{
	}
}
