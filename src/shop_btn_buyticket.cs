/*
 * Links one shop button to its store item: MakeList in ShopTicketMenu calls SetStatus with the
 * item and the menu, and Button_Click passes that item to BuyTicket.
 */
using UnityEngine;
using UnityEngine.UI;

using Core.Base;
using Core.Atlas;
using Core.Scene;


/// <summary>
/// ショップ右メニュー表示
/// </summary>
public class shop_btn_buyticket : MonoBehaviour
{
	/// <summary>
	/// 情報取得
	/// </summary>
	private ShopTicketMenu ShopTicketMenu;
	private CIMstStore ShopItemStatus = new CIMstStore();

	/// <summary>
	/// 情報設定.
	/// </summary>
	public void SetStatus(CIMstStore ShopItemStatus, ShopTicketMenu ShopTicketMenu)
	{
		this.ShopItemStatus = ShopItemStatus;
		this.ShopTicketMenu = ShopTicketMenu;
		}

	/// <summary>
	/// ボタンを押した時の処理.
	/// </summary>
	public void Button_Click()
	{
		// BuyTicket ignores the click while a purchase is in progress.
		ShopTicketMenu.BuyTicket(ShopItemStatus);
	}
}
