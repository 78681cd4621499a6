/*
 * Holds two small components used by the shop scenes: a pointer handler that keeps a reference to
 * the jewel or ticket menu but does nothing on press or release, and popup content that shows a
 * purchase result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Core.Base;

/// <summary>
/// ショップ右メニュー表示
/// </summary>
public class ShopJewelTicketPointChecker : MonoBehaviour,IPointerUpHandler,IPointerDownHandler
{
	/// <summary>
	/// メニューへの参照
	/// </summary>
	public ShopJewelMenu ShopJewelMenu;
	public ShopTicketMenu ShopTicketMenu;

	/// <summary>
	/// ボタンを押した時の処理.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
	}

	/// <summary>
	/// ボタンを離したの処理.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData)
	{
	}
}


/// <summary>
/// ショップ 宝石購入結果 UI.
/// </summary>
public class ShopJewelTicketUI : PopupContentBase
{
	//インスペクタから設定
	public float Height = 250;

	/// <summary>
	/// SetResult puts this in front of the item name on the held-item line.
	/// </summary>
	private string Have = "所持";
	private string Mess = "の購入が完了しました。";
	private string Arrow = "→";

	//サイズ情報取得用
	public override float ContentHeight { get { return this.Height; }}


	/// <summary>
	/// Fills three child Text objects found by name; for example, ValueBefore 3 and ValueAfter 8
	/// show as 3→8.
	/// </summary>
	public void SetResult(string ItemName, int ValueBefore, int ValueAfter)
	{
		//所持アイテムテキスト
		cachedTransform.FindChild("TxtItem").GetComponent<Text>().text = Have + ItemName;
		//テキスト差部分=アイテムの数
		cachedTransform.FindChild("TxtCount").GetComponent<Text>().text = ValueBefore + Arrow + ValueAfter;
		//テキスト手前部分=アイテム名
		cachedTransform.FindChild("TxtMessage").GetComponent<Text>().text = ItemName + Mess;
	}
}
