/*
 * Sets up one gacha draw button and passes its press on to GachaManager. SetGachaButtonInfo must
 * run first: it fills the cost texts, sets the frame width for the normal or first-draw layout,
 * and moves the labels using a two-entry position table chosen by the first flag. It also stores
 * the draw count that StartGacha later passes on.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaButton : MonoBehaviour
{
	[SerializeField]
	public GachaManager	_gacha_manager;
	
	[SerializeField]
	public Text	_front_text;	//前方テキスト
	[SerializeField]
	public Text	_button_text;	//回数テキスト
	
	[SerializeField]
	public Image	_frame_image;			//枠
	[SerializeField]
	public Image	_cost_image;			//コスト用アイテムアイコン
	[SerializeField]
	public Text	_cost_num;		//コスト

	//値保持用
	private const float m_default_button_size = 150;	//通常枠のサイズ
	private const float m_first_button_size = 300;		//初回用枠のサイズ

	//詰める座標
	public class ObjectPos
	{
		public ObjectPos( Vector3 _front_pos , Vector3 _cost_spr_pos , Vector3 _cost_pos )
		{
			front_pos	= _front_pos;
			cost_spr_pos= _cost_spr_pos;
			cost_pos	= _cost_pos;
		}
		public Vector3	front_pos;		//前文の座標
		public Vector3	cost_spr_pos;	//コストアイテム画像の座標
		public Vector3	cost_pos;		//コストの座標
	}
	//詰める座標設定
	private readonly ObjectPos[] m_object_pos = 
	{
		new ObjectPos( new Vector3( 0,0,0 ) , new Vector3( -35,-1,0 ) , new Vector3( 85,-1,0 ) ),
		new ObjectPos( new Vector3( -85,-1,0 ) , new Vector3( -70,-1,0 ) , new Vector3( 45,-1,0 ) ),
	};
	/// <summary>
	/// Draw count stored by SetGachaButtonInfo; it stays 0 until that call.
	/// </summary>
	private int m_GachaNum;

	//ボタンの設定
	public void SetGachaButtonInfo( string _text , Sprite cost_spr , int cost , int num , int first , int first_cost )
	{
		_button_text.text = _text;
		
		Vector2 size = _frame_image.rectTransform.sizeDelta;

		// A first value of 1 gives the price label, a 300-wide frame and "cost → first cost" text;
		// e.g. cost 10 with first_cost 0 shows the free-first-draw note after the arrow.
		if( first == 1 )
		{
			_front_text.text = "価格";
			_cost_image.sprite = cost_spr;
			size = new Vector2( m_first_button_size , size.y );
			_cost_num.text = string.Format( "{0}個" , cost );
			if( first_cost <= 0 )
			{
				_cost_num.text += " → <color=#ffff00>初回無料</color>";
			}
			else
			{
				_cost_num.text += string.Format( " → <color=#ffff00>{0}個</color>" , first_cost );
			}
		}
		else
		{
			_front_text.gameObject.SetActive( false );
			_cost_image.sprite = cost_spr;
			_cost_num.text = string.Format( "{0}個" ,cost );
			size = new Vector2( m_default_button_size , size.y );
		}

		// first also indexes m_object_pos, so only 0 and 1 are valid; any other value throws
		// IndexOutOfRangeException.
		_front_text.transform.localPosition = m_object_pos[first].front_pos;	
		_cost_image.transform.localPosition = m_object_pos[first].cost_spr_pos;
		_cost_num.transform.localPosition	= m_object_pos[first].cost_pos;
		
		// Only the width changes; the height read from the frame is kept.
		_frame_image.rectTransform.sizeDelta = size;

		m_GachaNum = num;
	}

	//ガチャ開始の合図
	public void StartGacha()
	{
		_gacha_manager.StartGacha( m_GachaNum );
	}
}
