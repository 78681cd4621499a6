/*
 * Writes a gacha count caption around the given text, and does nothing when no Text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaBonusText : MonoBehaviour
{
	//テキスト設定
	public Text	_text;	//ボーナス

	public void SetText( string text )
	{
		if( _text == null )
		{
			return;
		}

		_text.text = string.Format( "ガチャ{0}回" , text );
	}
}
