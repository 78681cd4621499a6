/*
 * Builds the reward table for event ranking bands and returns to the event game top. Start follows
 * each rank-reward master row to its first present row, then to its first reward row, and looks up
 * a display name by reward type. It then instantiates one EventGameRankingItemElement per band
 * under rankingItemList. LoadElement waits until each of those rows has its icon before ending the
 * screen effect. PushGameTop destroys the rows before changing scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Base;
using Core.Sound;
using UnityEngine.UI;

public class EventGameRankingItem : MonoBehaviour {
    /// <summary>
    /// Up to six bands fit without scrolling; with that many or fewer, the scroll bar is hidden and
    /// the ScrollRect is turned off.
    /// </summary>
    private const int m_show_scroll_num = 6;        // スクロール表示数
    public SpriteRenderer _bg_render;
	public EventGameRankingItemElement rankItemElement;
	
	public GameObject _scroll_bar;
	public GameObject _scroll_view;

	public Text _game_top_text;
	private List<EventGameRankingItemElement> m_ElementList;

	public GameObject rankingItemList;

	private string iconId = string.Empty;
	private string iName = string.Empty;
	
	// Use this for initialization
	void Start () {
		SetText ();
		m_ElementList = new List<EventGameRankingItemElement> ();

		#region 得点獲得報酬のリスト生成
		List<CIMstGameRankReward> ci_rank_reward = new List<CIMstGameRankReward>();
		List<CIMstReward> ci_reward = new List<CIMstReward>();
		ci_rank_reward = DataControllerBase.GetMasterGameRankReward(rankItemElement);
		for (int i = 0 ; i < ci_rank_reward.Count ; i++) {
			List<CIMstPresent> ci_present = new List<CIMstPresent> ();
			// Only the first present row and the first reward row of each band are used, read at
			// index 0 without a check, so each band needs at least one of each.
			ci_present = DataControllerBase.GetMasterPresent(rankItemElement, "present_id = " + ci_rank_reward[i].present_id.ToString());
			ci_reward = DataControllerBase.GetMasterReward(rankItemElement, "reward_id = " + ci_present[0].reward_id.ToString());

			if( ci_rank_reward.Count <= m_show_scroll_num ){
				_scroll_bar.gameObject.SetActive(false);
				_scroll_view.GetComponent<ScrollRect>().enabled = false;
			}

			// voice_id is 0 on every path, including type 3.
			int voice_id = 0;
			string value = string.Empty;
			iName = string.Empty;
			// Types 1 to 6 take the name from their own master table, 7 to 11 use fixed names, and
			// 12 leaves the name empty. Types 4, 5 and 12 show no count text. For example, type 7
			// with value 3 gives "x 3個". Any type not listed leaves both name and count empty.
			switch ( ci_reward[0].type ) {
				 case 1: 
					List<CIMstClothing> ci_Clothing = new List<CIMstClothing>();
					ci_Clothing = DataControllerBase.GetMasterClothing(rankItemElement, "id = " + ci_reward[0].id);
					iName = ci_Clothing[0].name;
				voice_id = 0;
					value = string.Format("x {0}個",ci_reward[0].value );
					break;
				case 2: 
					List<CIMstFurniture> ci_Furniture = new List<CIMstFurniture>();
					ci_Furniture = DataControllerBase.GetMasterFurniture(rankItemElement, "id = " + ci_reward[0].id);
					iName = ci_Furniture[0].name;
				voice_id = 0;
					value = string.Format("x {0}個",ci_reward[0].value );
					break;
				case 3: 
					List<CIMstVoice> ci_Voice = new List<CIMstVoice>();
					ci_Voice = DataControllerBase.GetMasterVoice(rankItemElement, "id = " + ci_reward[0].id);
					iName = ci_Voice[0].name;
					value = string.Format("x {0}個",ci_reward[0].value );
					break;
				case 4: 
					List<CIMstEpisode> ci_Episode = new List<CIMstEpisode>();
					ci_Episode = DataControllerBase.GetMasterEpisode("id = " + ci_reward[0].id);
					iName = ci_Episode[0].name;
				voice_id = 0;
					break;
				 case 5:
					List<CIMstStill> ci_Still = new List<CIMstStill>();
					ci_Still = DataControllerBase.GetMasterStill(rankItemElement, "id = " + ci_reward[0].id);
					iName = ci_Still[0].name;
				voice_id = 0;
					break;
				case 6: 
					List<CIMstItem> ci_Item = new List<CIMstItem>();
					ci_Item = DataControllerBase.GetMasterItem(rankItemElement, "id = " + ci_reward[0].id);
					iName = ci_Item[0].name;
				voice_id = 0;
					value = string.Format("x {0}個",ci_reward[0].value );
					break;
				case 7:
					iName = "スター";
				voice_id = 0;
					value = string.Format("x {0}個",ci_reward[0].value );
					break;
				case 8:
				case 9:
					iName = "ジュエル";
				voice_id = 0;
					value = string.Format("x {0}個",ci_reward[0].value );
					break;
				case 10:
				case 11:
					iName = "ストーリーチケット";
				voice_id = 0;
					value = string.Format("x {0}個",ci_reward[0].value );
					break;
				case 12:
				voice_id = 0;
					break;
			 }//end switch

			 // The icon address is built from the reward's id and type, not from the looked-up
			 // name, and the new row loads it itself.
			 iconId = AssetBundleManager.instance.MakeThumbUrl( ci_reward[0].id , ci_reward[0].type ,voice_id , false );
			AddRankingItemElement(ci_rank_reward[i].rank_from, ci_rank_reward[i].rank_to, iconId, iName, value);
		}//end for
		#endregion

		StartCoroutine (LoadElement ());
	}


	/// <summary>
	/// Checks the rows in creation order, one frame per check. The index moves on only once that
	/// row's LOAD has cleared, so the screen effect ends after every icon callback has fired. With
	/// no rows it ends at once.
	/// </summary>
	private IEnumerator LoadElement(){
		int load_num = 0;
		while (load_num< m_ElementList.Count ) {
			yield return null;
			if( !m_ElementList[load_num].LOAD ){
				load_num++;
			}
		}
        SceneManager.instance.EndScreenEffect();
    }


    /// <summary>
    /// テキストのセット.
    /// </summary>
    private void SetText()
	{
		_game_top_text.text = "Event Game Top";
	}

	/// <summary>
	/// Pushs the game top.
	/// </summary>
	public void PushGameTop()
	{

		// Ignored while a scene change is already running, so repeated taps do nothing.
		if( SceneManager.instance.IsChange == true) return;
		
		ReleaseList();
		
		SoundManager.instance.sePlay(SEID.BUTTON_OK);
		EventManager.instance.ChangeSceneToEventGameTop();
	}

	/// <summary>
	/// Destroys each row's GameObject as it empties the list; Unity carries out Destroy at the end
	/// of the frame.
	/// </summary>
	private void ReleaseList(){
		if (m_ElementList.Count <= 0) {
			return;
		}

		GameObject obj = null;
		while (m_ElementList.Count > 0) {
			obj = m_ElementList[0].gameObject;
			m_ElementList.Remove(m_ElementList[0]);
			Destroy(obj);
		}
	}

	/// <summary>
	/// ランキング報酬の要素を追加.
	/// </summary>
	private void AddRankingItemElement(int rankFrom , int rankTo, string icon , string itemName ,string value)
	{
		// Instantiating runs the copy's Awake, which sets LOAD, before SetRankingItemElement
		// starts the icon load.
		EventGameRankingItemElement rank = Instantiate(rankItemElement) as EventGameRankingItemElement;
		rank.transform.SetParent(rankingItemList.transform);
		// SetParent keeps the world transform, so the local scale and position are reset to the
		// parent's space afterwards.
		rank.transform.localScale = Vector3.one;
		rank.transform.localPosition = Vector3.zero;
		rank.SetRankingItemElement (rankFrom, rankTo, icon, itemName, value);
		m_ElementList.Add (rank);
	}
}
