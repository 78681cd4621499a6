/*
 * Fills the avatar shop page's labels with fixed Japanese strings once, when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Scene;

//ショップアバターページで使用するテキスト
public class ShopAvatarTextManager : MonoBehaviour {
	/// <summary>
	/// Every Text field here must be assigned in the inspector, because Start writes to each one
	/// without a null check.
	/// </summary>
	public Text TxtHaveAvatar;
	public Text TxtTotalSense;
	public Text TxtSetSense;
	public Text TxtNeedJewel;
	public Text TxtNeedStar;
	public Text BtnBuyAll;
	public Text BtnReset;
	public Text TxtNoItem;
    public Text BtnBuy;
    public Text BtnPutOn;
    public Text StarItemToggle;
    public Text JewelItemToggle;
    public Text TxtSelectSense;
    public Text TxtSelectHave;
    public Text TxtSelectPrice;

	void Start () {
		TxtHaveAvatar.text = "アバター所持数";
		TxtTotalSense.text = "総合アバターセンス";
		TxtSetSense.text = "着用アバターセンス";
		TxtNeedJewel.text = "必要ジュエル";
		TxtNeedStar.text = "必要スター";
		// The newline splits this button label across two lines.
		BtnBuyAll.text = "試着中のアバター\n一括購入";
		BtnReset.text = "試着のリセット";
		TxtNoItem.text = "表示アイテムがありません。";
		BtnBuy.text = "購入する";
		BtnPutOn.text = "試着する";
		// Both item toggles get the same label, so only their placement tells them apart.
		StarItemToggle.text = "商品";
		JewelItemToggle.text = "商品";
		TxtSelectSense.text = "センス";
		TxtSelectHave.text = "所持数";
		TxtSelectPrice.text = "価格";
	}
}
