/*
 * Builds and sequences the draw list screen. Start loads the draws, sorts them by descending id
 * and resets the shared GachaGlobalValue state. GachaTopInit then creates one banner per draw that
 * is still running, off to the right. EndFade ends the screen fade and starts the staggered
 * slide-ins, and CheckMove re-enables the layout and tapping once all banners are still. When a
 * banner is tapped, LeaveIconAnimation freezes the list in place, slides every other banner off to
 * the left, and then opens the draw through AppManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Sound;
using Core.Base;
using Gacha;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * ガチャトップリスト
 * */
public class GachaTopManager : CachedMonoSingleton<GachaTopManager>
{
	/// <summary>
	/// With more than this many banners, GachaTopInit enables the scrollbar and ScrollRect; with
	/// this many or fewer, both stay off.
	/// </summary>
	public int _max_show_num = 5;				// この数字を越えた場合はスクロールで対応する.
	private readonly Vector3 m_message_position = new Vector3(0f,-400f,0f);	// ガチャの有無アナウンス用のテキスト座標.
	/// <summary>
	/// Position of the first banner. Its x of 720 starts it off to the right, and SetEndPosition
	/// brings it to x 0.
	/// </summary>
	private readonly Vector3 m_element_position = new Vector3(720f,-90f,0f); // ガチャトップ要素の基準位置.
	private const float m_leave_widht = -800f; // ガチャトップ要素が離れるアニメーションの横幅分.
	public Text _gacha_top_text;
	public Image _gacha_top_message;			// ガチャの有無アナウンス用のテキスト.
	public GameObject _parents_list;				// リストの一番大元.
	public GachaTopElement _topElem;			// ガチャトップ要素.
	public GachaTopScene _top_scene;
	public Scrollbar _bar;
	public ScrollRect _bar_rect;
	GameObject gachaList;						// ガチャトップ要素生成用
	List<CIMstGacha> topGachaList;
	List<GachaTopElement> elementList;
	List<TblUserGacha> gUser;
	ModUserGacha modGacha;

	void Start ()
	{
		// The layout group is turned off so banners can be positioned and tweened by hand.
		// CheckMove turns it back on.
		_parents_list.GetComponent<VerticalLayoutGroup>().enabled = false;
		GachaGlobalValue.GACHA_RESULT = false;
		GachaGlobalValue.SCENE_CHANGE = false;
		GachaGlobalValue.NewGlovalList(true);
		GachaGlobalValue.ReleaseCheckList();
		{
			topGachaList = new List<CIMstGacha> ();
			topGachaList = DataControllerBase.GetMasterGacha(_topElem, null);
			// ソートする.
			topGachaList.Sort((CIMstGacha data1, CIMstGacha data2) =>
			{
				return data2.id.CompareTo(data1.id);
			});
		}
		
		elementList = new List<GachaTopElement>();
		gUser = new List<TblUserGacha>();
		modGacha = new ModUserGacha();
		// Order matters: both calls read topGachaList, and EndFade needs the elementList that
		// GachaTopInit fills.
		CheckUserGachaInfo();
		GachaTopInit();
		StartCoroutine(EndFade());
	}
	
	/// <summary>
	/// ゲームシーンから戻ってきた場合のフェードインの処理.
	/// </summary>
	/// <returns>The fade.</returns>
	private IEnumerator EndFade()
	{
		bool isConnection = false;
		// When there are banners, this waits until every banner has loaded before ending the fade.
		// When there are none, it shows the empty-list message instead.
		if( elementList.Count > 0 )
		{
			while( !isConnection )
			{
				yield return null;
				
				isConnection = true;
				for( int i = 0; i < elementList.Count; ++i )
				{
					if( elementList[i].LOADING == false )
					{
						isConnection = false;
						break;
					}
				}
			}
		}
		else
		{// ガチャが何もなかった場合の処理.
			_gacha_top_text.text = "現在行われている\nガチャはありません";
			_gacha_top_message.gameObject.SetActive(true);
			_gacha_top_message.GetComponent<RectTransform>().anchoredPosition = m_message_position;
		}
		CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
		for( int i = 0; i < elementList.Count; ++i )
		{
			// The index passed here sets each banner's stagger delay and is the number it later
			// hands back to LeaveIconAnimation.
			elementList[i].StartMoveAnimation(i);
		}
		
		StartCoroutine(CheckMove());
	}
	
	IEnumerator CheckMove()
	{
		int count = 0;
		// count only advances when the banner at that index has stopped, so banners are awaited in
		// order. With no banners the loop is skipped.
		while( count < elementList.Count )
		{
			yield return null;
			
			if( elementList[count].ANIMATION == false )
			{
				count++;
			}
		}
		
		_parents_list.GetComponent<VerticalLayoutGroup>().enabled = true;
		
		for( int i = 0; i < elementList.Count; ++i )
		{
			elementList[i].PUSH = true;
		}
	}
	
	/// <summary>
	/// ボタンクリックしたので他キャラを消すアニメーションを実行する.
	/// </summary>
	/// <param name="number">Number.</param>
	public void LeaveIconAnimation(int number)
	{
		// The header menu buttons are locked so the menu cannot be used while the other banners
		// leave.
		_top_scene.SetHeaderTouch(false);
		StartCoroutine(CheckLeave(number));
	}
	
	IEnumerator CheckLeave(int number)
	{
		for(int i = 0; i < elementList.Count; ++i)
		{
			elementList[i].PUSH = false;
		}
		
		// Records the list's current vertical (scroll) offset before the layout is switched off.
		float list_height = _parents_list.GetComponent<RectTransform>().anchoredPosition.y;
		// Shifting the list by -325 and then placing each banner at local x 325 leaves their
		// on-screen x unchanged.
		_parents_list.gameObject.transform.localPosition -= new Vector3(325f,0f,0f);
		
		_parents_list.GetComponent<VerticalLayoutGroup>().enabled = false;
		_bar.gameObject.SetActive(false);
		// Waits one frame after disabling the layout before repositioning the banners.
		yield return null;
		
		for( int i = 0; i < elementList.Count; ++i )
		{
			// Adding the list's y offset keeps each banner where it appeared while scrolled.
			elementList[i].transform.localPosition = new Vector3(325f,elementList[i].transform.localPosition.y + list_height,0);
			// SetEndPosition zeroes x, so each end position becomes (0, y). StartLeaveAnimation
			// then shifts it to (-800, y).
			elementList[i].SetEndPosition(elementList[i].transform.localPosition);		
		}		
		
		for(int i = 0; i < elementList.Count; ++i)
		{
			// The tapped banner stays put. The others each leave after i × 0.2 s.
			if(i != number)
			{
				elementList[i].StartLeaveAnimation(i,m_leave_widht);
			}
		}
		
		int count = 0;
		// The tapped banner's ANIMATION is already false, so the loop passes it at once.
		while( count < elementList.Count )
		{
			yield return null;
			
			if( elementList[count].ANIMATION == false )
			{
				count++;
			}
		}
		
		CachedMonoSingleton<AppManager>.instance.menu_btn_gacha();
	}
	
	void CheckUserGachaInfo()
	{
		List<CIMstGachaReward> _reward_list = null;
		bool[] bool_list = null;
		for(int i = 0;i < topGachaList.Count;i++)
		{
			_reward_list = DataControllerBase.GetMasterGachaReward(this,"reward_id = " + (topGachaList[i].gacha_reward_id.ToString()));
			bool_list = new bool[_reward_list.Count];
			for(int j = 0;j < _reward_list.Count;j++)
			{
				bool_list[j] = false;
			}
			GachaGlobalValue.GET_GACHA_REWARD.Add(bool_list);
		}
	}
	
	// 初期化処理.
	void GachaTopInit()
	{
		Vector3 pos = Vector3.zero;
		int elem_num = 0;
		for(int i = 0; i < topGachaList.Count; ++i)
		{
			GachaGlobalValue.GACHA_REWARD = DataControllerBase.GetMasterGachaReward(this,"reward_id = " + (topGachaList[i].gacha_reward_id.ToString()));
			gUser = modGacha.FindAll("gacha_id = " + topGachaList[i].id);
			string time_text = string.Empty;
			// A draw with event_id 0 is always listed, with no end-time text.
			if( topGachaList[i].event_id > 0 )
			{
				List<CIMstEvent> _gacha_list = DataControllerBase.GetMasterEvent(this,"id = " + topGachaList[i].event_id.ToString());
				if(_gacha_list.Count > 0)
				{
					if(_gacha_list[0].type == 1)
					{
						// A type-1 event outside its date window drops the draw from the list.
						if (!Drasavio.Mathematics.CheckDate (_gacha_list [0].date_from, _gacha_list [0].date_to))
						{
							continue;
						}
						DateTime _start = System.Convert.ToDateTime (_gacha_list [0].date_from);
						DateTime _end = System.Convert.ToDateTime (_gacha_list [0].date_to);
						// When start and end share a month/day, only the end's H:mm is shown;
						// otherwise M/d H:mm is shown.
						if (_start.ToString ("M/d").Equals (_end.ToString ("M/d")))
						{
							time_text = string.Format ("{0}まで", _end.ToString ("H:mm"));
						}
						else
						{
							time_text = string.Format ("{0}まで", _end.ToString ("M/d H:mm"));
						}
					}
					else
					{
						// Other event types are logged, but the draw is still listed with empty
						// time text.
						Debug.LogError(_gacha_list[0].name + " : イベントタイプ１以外が来ました");
					}
				}
				else
				{
					// An event_id with no matching event record drops the draw.
					continue;
				}
			}
			
			GachaGlobalValue.CheckUserItemList(i,gUser,GachaGlobalValue.GACHA_REWARD);
			GachaTopElement manager = (Instantiate(_topElem)) as GachaTopElement;
			// elem_num counts only banners actually created. With minHeight 300, the third banner
			// sits at (720, -690).
			pos = m_element_position + new Vector3(0,-manager.GetMinHeight() * elem_num,0);
			manager.transform.SetParent(_parents_list.transform);
			manager.transform.localScale = Vector3.one;
			manager.transform.localPosition = pos;
			manager.SetEndPosition(pos);
			manager.name = "Gacha" + elementList.Count.ToString();
			manager.MANAGER = GetComponent<GachaTopManager>();
			// GACHA_REWARD is overwritten on every pass; the banner receives the list for this
			// draw.
			manager.SetGachaTopElement(topGachaList[i],GachaGlobalValue.GACHA_REWARD,topGachaList[i].banner_name,topGachaList[i].id,topGachaList[i].name,time_text);
			
			elem_num++;
			elementList.Add(manager);
		}
		
		if( elementList.Count <= _max_show_num )
		{// 数がその数字を越えていなければ表示しない.
			_bar.gameObject.SetActive(false);
			_bar_rect.enabled = false;
		}
		else
		{
			_bar.gameObject.SetActive(true);
			_bar_rect.enabled = true;
		}
	}
}
