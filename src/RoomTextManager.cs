using UnityEngine;

using Core.Base;
using UnityEngine.UI;

public class RoomTextManager : UnityEngine.MonoBehaviour 
{

	//編集モード
	public Text BtnEdit;					//編集モードへのボタン
	public Text ToSellMode;				//売却モードへのボタン

	public Text BtnComplete;				//編集モードから完了ボタン

	public Text TxtHaveInterior;			//所持数
	public Text TxtTotalSense;			//総合センス
	public Text TxtSetSense;				//設置中のセンス

	public Text TxtNoItem;				//所持アイテムがありません
	public Text BtnEditEnd;				//設置完了へのボタン

	public Text BtnChangeLR;				//左右ボタン
	public Text BtnCansel;				//キャンセルボタン

	public Text BtnChangeLRToBox;		//戻りの時の左右ボタン
	public Text BtnToBox;				//収納ボタン
	public Text BtnCanselToBox;			//収納時のキャンセルボタン

	//売却モード
	public Text TxtHaveInteriorSell;		//所持数
	public Text TxtTotalSenseSell;		//総合センス

	public Text TxtNoItemSell;			//所持アイテムがありません

	// Use this for initialization
	void Start ()
	{
		BtnEdit.text 				= "模様替えをする";	//編集モードへのボタン
		ToSellMode.text 			= "一括売却";		//売却モードへのボタン
		
		BtnComplete.text 				= "模様替え完了";	//編集モードから完了ボタン
		
		TxtHaveInterior.text 		= "インテリア所持数";	//所持数
		TxtTotalSense.text 			= "総合インテリアセンス";	//総合センス
		TxtSetSense.text 			= "設置インテリアセンス";	//設置中のセンス
		
		TxtNoItem.text 				= "表示アイテムがありません。";	//設置可能アイテムがありません
		BtnEditEnd.text 				= "設置を完了する";	//設置完了へのボタン
		
		BtnChangeLR.text 			= "左右切り替え";	//左右ボタン
		BtnCansel.text 				= "キャンセル";		//キャンセルボタン

		BtnChangeLRToBox.text 		= "左右切り替え";	//戻りの時の左右ボタン
		BtnToBox.text 				= "収納";		//収納ボタン
		BtnCanselToBox.text 			= "キャンセル";	//収納時のキャンセルボタン

		TxtHaveInteriorSell.text 		= "インテリア所持数";	//所持数
		TxtTotalSenseSell.text 		= "総合インテリアセンス";	//総合センス
		
		TxtNoItemSell.text 			= "表示アイテムがありません。";	//表示できるアイテムがありません
	}
}
