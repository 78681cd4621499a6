/*
 * Sets up the all-get popup from an item count. It sets the message text and turns on scrolling
 * and the scroll bar at four or more items. It also computes Height, which ContentHeight reports,
 * from the count within fixed limits.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 全獲得演出で用いるコンテンツ一式
/// </summary>
public class AllGetPopUp : PopupContentBase {
	/// <summary>
	/// 高さ
	/// </summary>
	const float m_max_size = 700;
	const float m_no_get_size = 100;
	const float m_min_size = 300;
	const float m_size = 160;
	const int m_show_scroll_num = 4;
	/// <summary>
	/// コンテンツの高さを返す
	/// </summary>
	/// <value>The height.</value>
	public override float ContentHeight {
		get{ return Height; }
	}

	//文言テキスト
	[SerializeField]
	public Text _message_text;
	//Listのtransform
	[SerializeField]
	public Transform _list_transform;
	//スクロールのバー
	[SerializeField]
	public GameObject _scroll_bar;
	//スクロールビュー
	[SerializeField]
	public GameObject _scroll_view;


	public void SetPopUpUI( string message, int num)
	{
		_message_text.text = message;

		bool visible_bar = false;
		bool visible_scroll = false;
		// Scrolling starts at four items, since the height cap below is reached at that count.
		if ( num >= m_show_scroll_num ) {
			visible_bar = true;
			visible_scroll = true;
		}
		_scroll_view.GetComponent<ScrollRect> ().enabled = visible_scroll;
		_scroll_bar.gameObject.SetActive ( visible_bar );

		// Height starts at 300 for one item and adds 160 for each further item. Three items give
		// 620, and four give 780, which the clamp below cuts to 700. Zero or negative counts give
		// 100 instead.
		Height = m_min_size;
		if ( num <= 0 )
		{
			Height = m_no_get_size;
		}
		else
		{
			//コンテンツの高さを設定
			Height = Height + ( ( num - 1 ) * m_size );
		}

		//HeightがMaxを越えていた場合Maxにする
		if ( Height >= m_max_size )
		{
			Height = m_max_size;
		}
	}

	/// <summary>
	/// Listのtransformを返す
	/// </summary>
	/// <value>The parents transform.</value>
	public Transform PARENTS_TRANSFORM
	{
		get	{ return _list_transform; }
	}

	//ポップアップで表示する高さ
	public float Height = 400;
	public float h;

}
