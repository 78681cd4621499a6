/*
 * Fills one bonus row with its icon and text, showing the acquired ribbon only when the ribbon
 * flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaBonusItem : MonoBehaviour
{
	//テキスト設定
	public Image	_image;			//ボーナス画像
	public Image	_get_ribbon;	//習得リボン
	public Text		_info_text;		//詳細テキスト

	public void SetGachaBonus( Sprite icon , bool ribbon , string text )
	{
		_image.sprite = icon;
		_get_ribbon.gameObject.SetActive( ribbon );
		_info_text.text = text;
	}
}
