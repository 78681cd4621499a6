/*
 * Popup content for the collection list. It exposes a parent for each rarity's item list so items
 * can be placed, turns scrolling on or off, fills the Collection count ribbon, and picks one of
 * two caption layouts depending on whether the plus bonus note is shown. _item_list is indexed by
 * rarity value, so RARITY ids and the indices given to SetGachaItemList and NonActiveRarity must
 * stay within its length.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaCollection : PopupContentBase 
{
	//定数
	private const float m_plus_text_height = -40;	//PLUSアバター所持用のキャプションのY軸の高さ

	//テキスト
	public Text	_title_text;
	public Text	_profile_text;
	public Text[]	_ribbon_text;

	public GameObject	_bonus_object;	//ボーナスのあるなし

	public GameObject[]	_item_list;	//アイテムリスト
	public GameObject	_scrollbar;	//スクロールバー
	public ScrollRect	_scrollRect;

	//コンテンツ変化用
	public float Height = 600.0f;
	public override float ContentHeight { get { return Height;	} }

	//値保持用
	private readonly Vector3 m_profile_pos	= new Vector3( 15,-347,0 );	//キャプションの高さ

	//親Transformを返す
	public Transform GetParentsTransform( RARITY id )
	{
		return _item_list[(int)id].transform;
	}

	//スクロールのオンオフ
	public void SetScroll( bool flag )
	{
		_scrollbar.gameObject.SetActive( flag );
		_scrollRect.enabled = flag;
	}

	//アイテムリストの起動
	public void SetGachaItemList( int num )
	{
		// The list is activated only when it is not already active in the hierarchy.
		if( !_item_list[ num ].activeInHierarchy )
		{
			_item_list[ num ].gameObject.SetActive( true );
		}
	}

	//UI設定
	public void SettingUI( int get_num , int max_num )
	{
		_ribbon_text[0].text = "Collection";

		// Concatenating with string.Empty turns the count into text; e.g. get_num 12 and max_num
		// 40 show 12 and /40 in yellow.
		_ribbon_text[1].text = string.Format( "<color=#ffff00>{0}</color>"	,string.Empty + get_num );
		_ribbon_text[2].text = string.Format( "<color=#ffff00>{0}</color>"	,"/" + max_num );
	}

	//コレクションの表示設定
	public void SetGachaCollection( bool show_plus )
	{
		_bonus_object.gameObject.SetActive( show_plus );

		if( show_plus )
		{
			_title_text.text = string.Format( "　の付いたアバターは特殊な効果を持っています。\n詳細はアイコンをタップすると確認できます。" );
			// With the plus note shown, the caption moves 40 units lower, to (15,-387,0).
			_profile_text.transform.localPosition = m_profile_pos + new Vector3( 0,m_plus_text_height,0 );
		}
		else
		{
			_profile_text.text = "※アイコンを長押しすると詳細を見ることができます。";
			_profile_text.transform.localPosition = m_profile_pos;
		}
	}

	public void NonActiveRarity( int Rarity )
	{
		// Hides the parent of the rarity's list, so the whole rarity section disappears, not only
		// the list.
		_item_list[ Rarity ].transform.parent.gameObject.SetActive( false );
	}
}
