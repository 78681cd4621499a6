/*
 * Fills an item-use confirmation popup. SetUseItem resets both lists, queues rows for the held
 * count and the current status, and writes the name, description and prompt texts. Callers may
 * then call AddParam for more rows before AddObject creates one detail row per entry under _list
 * and sizes the list. TextUpdate later pushes new text into the rows flagged as dial rows, which
 * relies on m_ParamList and m_ObjectList staying index-aligned. SetUseResult and CheckResult fill
 * the result layout instead, and ReleaseList empties both lists and destroys the created rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class UseItemUI : PopupContentBase
{
	/// <summary>
	/// Height given to each row under _list. AddObject multiplies it by the child count, so three
	/// rows give a min height of 135.
	/// </summary>
	private const float add_height = 45.0f;
	private const int min_object_num = 2;

	public UseItemDetailObject _list_object;
	public GameObject _list;
	public DialRect _dial;

	/// <summary>
	/// Rows queued by AddParam. Once AddObject has run, entry i matches m_ObjectList[i], and
	/// TextUpdate depends on that.
	/// </summary>
	List<PARAM> m_ParamList;
	List<UseItemDetailObject> m_ObjectList;
	/// <summary>
	/// Set by AddObject when any queued row has dial set. TextUpdate does nothing while it is
	/// false.
	/// </summary>
	private bool m_Update;
	/// <summary>
	/// Popup height reported through ContentHeight. DialPopMake overwrites it, and CheckResult
	/// grows it.
	/// </summary>
	public float Height = 700.0f;
	public override float ContentHeight
	{
		get { return Height; }
	}

	/// <summary>
	/// Allocates the lists that AddParam and AddObject append to, so it must run first. The first
	/// two rows are the held count and the status value. Type and point are not read here.
	/// </summary>
	public void SetUseItem( string name , int have , int life , int Type , string status , string description , int point = 0 )
	{
		m_ParamList = new List<PARAM>();
		m_ObjectList = new List<UseItemDetailObject> ();
		AddParam ( "所持数" , have.ToString () );
		AddParam ( status , life.ToString () );
		SetText ( "IconBase/Txt_ItemName" , name );
		SetText ( "IconBase/Txt_Message1" , description );
		SetText ( "Txt_Message2" , "アイテムを使用しますか？" );
	}

	/// <summary>
	/// テキスト設定
	/// </summary>
	/// <param name="childName">属性名</param>
	/// <param name="setText">テキスト内容</param>
	public  Text SetText( string childName , string setText )
	{
		// The path is relative to this popup. A missing child returns null, and a child without a
		// Text returns null with nothing set.
		var t = cachedTransform.FindChild(childName);
		if( t == null ) { return null; }

		var com = t.GetComponent<Text>();
		if (com != null)
		{
			com.text = setText;
		}
		return com;
	}


	/// <summary>
	/// show is passed to the row's SetDetail. dial marks the row whose value TextUpdate rewrites.
	/// </summary>
	public void AddParam( string title , string num , bool show = true , bool dial = false )
	{
		PARAM p = new PARAM( title , num , show , dial );
		m_ParamList.Add ( p );
	}

	public void AddObject()
	{
		m_Update = false;
		UseItemDetailObject obj = null;
		for ( int i = 0 ; i < m_ParamList.Count ; i++ )
		{
			// Each row is a clone of the _list_object template, parented under _list with reset
			// scale and position so the layout places it.
			obj = Instantiate(_list_object) as UseItemDetailObject;
			obj.transform.SetParent(_list.transform);
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			obj.SetDetail ( m_ParamList[i].title , m_ParamList[i].num , m_ParamList[i].show );
			m_ObjectList.Add ( obj );
			if ( m_ParamList[i].dial )	m_Update = true;
		}

		// Counts every child of _list, not only the rows made here, so the min height covers the
		// whole list.
		int obj_num = _list.transform.childCount;	
		_list.GetComponent<LayoutElement> ().minHeight = obj_num * add_height;
	}
	/// <summary>
	/// Writes before and after numbers for the held count and the status. Each path must exist, or
	/// FindChild returns null and the text access throws. haveText falls back to the default
	/// held-count label when it is null or empty.
	/// </summary>
	public void SetUseResult(int have_Before,int have_After,string Doword,int id,int status_Before, int status_After, string Statusword, string haveText = null)
	{

		cachedTransform.FindChild ("HaveBase/Txt_Have").GetComponent<Text> ().text = string.IsNullOrEmpty(haveText) ? "所持数" : haveText;	// 文字列は引数から設定する
		
			cachedTransform.FindChild ("HaveBase/HaveNumBef").GetComponent<Text> ().text = have_Before.ToString ();
			cachedTransform.FindChild ("HaveBase/HaveNumAff").GetComponent<Text> ().text = have_After.ToString ();
			cachedTransform.FindChild ("Txt_Message").GetComponent<Text> ().text = Doword;
			cachedTransform.FindChild ("StatusBase/Txt_Status").GetComponent<Text> ().text = Statusword;
			cachedTransform.FindChild ("StatusBase/StatusNumBef").GetComponent<Text> ().text = status_Before.ToString ();
			cachedTransform.FindChild ("StatusBase/StatusNumAff").GetComponent<Text> ().text = status_After.ToString ();

		cachedTransform.FindChild ("StatusBase").gameObject.SetActive (true);
	}

	/// <summary>
	/// When ActiveFlg is true, shows the over-cap notice and adds 50 to Height so the extra line
	/// fits. Two calls with true add 100.
	/// </summary>
	public void CheckResult(bool ActiveFlg)
	{
		if (ActiveFlg) {
			cachedTransform.FindChild ("Txt_Message2").gameObject.SetActive (true);
			cachedTransform.FindChild ("Txt_Message2").GetComponent<Text> ().text = "※体力の上限を超えたため、\n一部アイテムは使用されませんでした。";
			Height += 50.0f;
		} else {
			cachedTransform.FindChild ("Txt_Message2").gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// One queued row: the label, the value text, the visibility passed to SetDetail, and whether
	/// TextUpdate rewrites it.
	/// </summary>
	public class PARAM
	{
		public string title;
		public string num;
		public bool show;
		public bool dial;

		public PARAM( string _title , string _num , bool _show , bool _dial )
		{
			title = _title;
			num = _num;
			show = _show;
			dial = _dial;
		}
	}

	/// <summary>
	/// Either list may be null if SetUseItem never ran. Each row is detached before Destroy so it
	/// leaves _list at once, because Unity's Destroy only takes effect later in the frame.
	/// </summary>
	public void ReleaseList()
	{
		GameObject item_detail_obj = null;
		if ( m_ParamList != null )
		{
			while ( m_ParamList.Count > 0 )
			{
				m_ParamList.Remove ( m_ParamList [ 0 ] );
			}
		}

		if ( m_ObjectList != null )
		{
			while ( m_ObjectList.Count > 0 )
			{
				item_detail_obj = m_ObjectList [ 0 ].gameObject;
				item_detail_obj.transform.SetParent ( null );
				Destroy ( item_detail_obj );
				m_ObjectList.Remove ( m_ObjectList [ 0 ] );
			}
		}
	}

	/// <summary>
	/// The same text goes into every row flagged dial.
	/// </summary>
	public void TextUpdate(string text)
	{
		if ( !m_Update )	return;	
		for ( int i = 0 ; i < m_ParamList.Count ; i++ )
		{
			if ( m_ParamList[i].dial )
			{
				m_ObjectList[i].UpdateText ( text );
			}
		}
	}
}
