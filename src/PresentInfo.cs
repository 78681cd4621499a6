using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out a present detail popup. SetPresentItem first counts the message lines, then fills the
/// texts and switches between layouts with and without an icon. Height comes from that layout's
/// minimum plus 30 per counted line, and ContentHeight reports it. Scrolling turns on once ten
/// lines are reached.
/// </summary>
public class PresentInfo : PopupContentBase {
	/// <summary>
	/// ポップアップのサイズ
	/// </summary>
	public float Height = 200;
	/// <summary>
	/// ポップアップのサイズを返す
	/// </summary>
	/// <value>The height.</value>
	public override float ContentHeight
	{
		get{ return Height; }
	}

	/// <summary>
	/// アイコンの有無
	/// </summary>
	enum ICON_STATE
	{
		IS_ICON,
		NO_ICON,

		NUM
	}

	/// <summary>
	/// 改行で表示する文字数
	/// </summary>
	const int m_max_line_text_num = 22;
	/// <summary>
	/// スクロールバーを表示するときの改行数
	/// </summary>
	const int m_max_line_num = 10;
	/// <summary>
	/// 一行の高さ
	/// </summary>
	const float m_line_height = 30;

	/// <summary>
	/// The layout tables below are indexed by ICON_STATE: entry 0 is used with an icon and entry 1
	/// without one.
	/// </summary>
	private readonly Vector3[] m_name_position = new Vector3[]
	{
		new Vector3( 78, 260,0),
		new Vector3(0, 245,0)
	};
	private readonly Vector2[] m_name_size = new Vector2[]
	{
		new Vector2( 260, 60),
		new Vector2( 330, 60)
	};

	private readonly Vector2[] m_date_text_position = new Vector2[]
	{
		new Vector2( 0, 165),
		new Vector2( -105, 200)
	};
	private readonly Vector2[] m_line_position = new Vector2[]
	{
		new Vector2( 0, 116),
		new Vector2( 0, 165)
	};
	/// <summary>
	/// Base popup heights before lines are added: 220 with an icon, 170 without.
	/// </summary>
	private readonly float[] m_min_height = new float[]
	{
		220,
		170,
	};

	//全体のレイアウト
	public GameObject _layout;
	//スクロールバー
	public GameObject _scroll_bar;
	//スクロールビュー
	public UnityEngine.UI.ScrollRect _scroll_rect;

	/// <summary>
	/// 文言などを表示するテキスト
	/// </summary>
	enum TEXT
	{
		NAME = 0,
		DATE_TITLE,
		DATE,
		STATUS,
		MESSAGE,
		PRESENT_NAME,

		NUM
	};

	//上から順に 名前、受取日時の見出し、受取日時、状態、メッセージ、プレゼント名
	public UnityEngine.UI.Text[] _pop_up_text;
	//アイコン
	public UnityEngine.UI.Image _icon_image;
	//区切り線
	public UnityEngine.UI.Image _line_image;

	/// <summary>
	/// Counted message lines, capped at 10. CheckTextNum resets and sets it, and SetPresentItem
	/// reads it for Height.
	/// </summary>
	int m_Line = 0;
	/// <summary>
	/// 文言を設定する
	/// </summary>
	public void SetPresentItem( string name , string contetnt_text , Sprite icon , string date , string status, Vector2 size,string present_name)
	{
		//スクロールバー&スクロールの生成&設定
		CheckTextNum ( contetnt_text );

		//プレゼント名を表示する
		_pop_up_text[( int ) TEXT.PRESENT_NAME].gameObject.SetActive ( true );

		//文言を代入
		_pop_up_text[( int )TEXT.NAME].text = name;
		_pop_up_text[( int ) TEXT.DATE].text = date;
		// Status text is wrapped in a yellow rich-text color tag.
		_pop_up_text[( int ) TEXT.STATUS].text = string.Format ("<color=#ffff00>{0}</color>" , status);
		_pop_up_text[( int ) TEXT.MESSAGE].text = contetnt_text;
		_pop_up_text[( int ) TEXT.PRESENT_NAME].text = present_name;

		//高さを保存
		float min_height = 0;

		//アイコンがある場合はスプライトを差し込む
		if ( icon != null )
		{
			// ChangeIcon restores the plain date title text and the status text. This matters when
			// the same instance previously showed the red no-icon layout.
			ChangeIcon();
			_icon_image.gameObject.SetActive ( true );
			_icon_image.sprite = icon;
			_icon_image.GetComponent<RectTransform>().sizeDelta =size;

			//高さを設定
			min_height = m_min_height[( int ) ICON_STATE.IS_ICON];
		}
		else
		{
			// Without an icon, the date and its title are shown in red, and the status text is
			// hidden by ChangeNoIcon.
			_pop_up_text[( int ) TEXT.DATE].text = string.Format ("<color=#ff0000>{0}</color>", date);
			_pop_up_text[( int ) TEXT.DATE_TITLE].text = string.Format ( "<color=#ff0000>{0}</color>" , "受取日時");
			ChangeNoIcon();
			//高さを設定
			min_height = m_min_height[( int ) ICON_STATE.NO_ICON];
		}
		//高さを決定
		Height = min_height + ( m_line_height * m_Line );
	}
	/// <summary>
	/// アイコン有りの設定に変更する
	/// </summary>
	void ChangeIcon()
	{
		//配置パラメーターを変更
		_pop_up_text[( int ) TEXT.NAME].rectTransform.localPosition = m_name_position[( int ) ICON_STATE.IS_ICON];
		_pop_up_text[( int ) TEXT.NAME].rectTransform.sizeDelta = m_name_size[( int ) ICON_STATE.IS_ICON];
		_pop_up_text[( int ) TEXT.DATE_TITLE].rectTransform.localPosition = (Vector3)m_date_text_position[( int ) ICON_STATE.IS_ICON];
		_line_image.rectTransform.localPosition = (Vector3)m_line_position[( int ) ICON_STATE.IS_ICON];
		_pop_up_text[( int ) TEXT.STATUS].enabled = true;
		_pop_up_text[( int ) TEXT.DATE_TITLE].text = "受取日時";
	}
	/// <summary>
	/// アイコンを表示しない設定に変更する
	/// </summary>
	void ChangeNoIcon()
	{
		// The icon and present-name objects are null-checked here before being hidden.
		if ( _icon_image != null )
		{
			_icon_image.gameObject.SetActive ( false );
		}
		if ( _pop_up_text[( int ) TEXT.PRESENT_NAME] != null )
		{
			_pop_up_text[( int ) TEXT.PRESENT_NAME].gameObject.SetActive ( false );
		}
		//配置パラメーターを変更
		_pop_up_text[( int ) TEXT.NAME].rectTransform.localPosition = m_name_position[( int ) ICON_STATE.NO_ICON];
		_pop_up_text[( int ) TEXT.NAME].rectTransform.sizeDelta = m_name_size[( int ) ICON_STATE.NO_ICON];
		_pop_up_text[( int ) TEXT.DATE_TITLE].rectTransform.localPosition = (Vector3)m_date_text_position[( int ) ICON_STATE.NO_ICON];
		_line_image.rectTransform.localPosition = (Vector3)m_line_position[( int ) ICON_STATE.NO_ICON];
		_pop_up_text[( int ) TEXT.STATUS].enabled = false;
	}

	/// <summary>
	/// テキストが規定数を超えていないかをチェックする
	/// </summary>
	/// <param name="message">Message.</param>
	void CheckTextNum( string message)
	{
		//行数の集計
		m_Line = 0;

		//メッセージが入っていなかったらスルーする
		if ( message.Length <= 0 )
		{
			// An empty message leaves the line count at 0, so Height stays at the layout minimum.
			// The scroll view and bar keep their previous state.
			return;
		}

		//スクロールビューを表示
		_scroll_rect.enabled = true;
		_scroll_bar.gameObject.SetActive ( true );
		// Resets the scroll bar value to 1 before visibility is decided by the line count below.
		_scroll_bar.GetComponent<Scrollbar> ().value = 1;

		//改行で配列分け&分けた数を行数に反映
		char[] delimiterChars = "\n".ToCharArray();
		// Each piece split at a line break counts ceil(length / 22) lines, and at least one. A
		// 50-character line counts 3, and a 22-character or empty line counts 1.
		string[] words = message.Split( delimiterChars );

		//集計
		for ( int i = 0 ; i < words.Length ; ++i )
		{
			//		一行に表示する文字数を超えていたら
			if ( words[i].Length > m_max_line_text_num ) 
			{
				//折り返しの行数を加算する
				m_Line += ( int ) Mathf.Ceil ( words[i].Length / ( float ) m_max_line_text_num );
			}
			else
			{
				m_Line += 1;
			}
		}

		bool _visible = false;
		//行数が規定数を超えていたら規定数で固定する
		if ( m_Line >= m_max_line_num ) 
		{
			// Reaching exactly 10 lines already shows the bar. Twelve lines are capped at 10, so a
			// no-icon popup gets Height 170 + 300 = 470, while three lines with an icon give 220 +
			// 90 = 310.
			m_Line = m_max_line_num;
			_visible = true;
		}
		//スクロールバーの表示を切り替える
		_scroll_bar.gameObject.SetActive ( _visible );
		//スクロールの有効を切り替える
		_scroll_rect.enabled = _visible;
	}
}
