/*
 * Drives one row of the event ranking list, either the viewer's own row or another player's. The
 * Set methods fill the name, title-rank and score texts from the shared text list and swap the
 * banner sprites. The owning list then calls LoadAvater and polls LOADING and END until the face
 * icon arrives. Reset clears the row for reuse and bumps a generation counter, so an other-player
 * icon callback started before the reset is dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using Core.Base;
using Core.Sound;
using UnityEngine.UI;

public class EventGameRankingElement : MonoBehaviour {
	public enum TEXT{
		NAME = 0,
		TITLE_RANK,
		RANK,
		NUM,
	}
	public Sprite playerBanner;
	public Sprite otherBanner;
	public Sprite player_rank;
	public Sprite other_rank;
	public Image _rank_bar;
	public Image _icon;
	public Image _rank_icon;
	public Text[] _text;
	

	/// <summary>
	/// Avatar parts handed in by SetOtherRankingElement; entries are appended, so Reset has to
	/// empty the list before the row is filled again.
	/// </summary>
	private	List<string> m_AvaterList;

	private List<EventTextResource.EventSceneText> m_TextList;

	private bool m_EndFlag;
	private bool m_LoadFlag;
	private bool m_Player;
	private bool m_SpriteFlag;
	/// <summary>
	/// Incremented by each Reset; LoadAvater captures it so that an other-player icon arriving
	/// after a reset is ignored.
	/// </summary>
	private int m_LoadGeneration;


	public bool LOADING{
		get{
			return m_LoadFlag;
		}
	}

	public bool END{
		get{
			return m_EndFlag;
		}
	}
    /// <summary>
    /// Set by Awake and SetOtherRankingElement and cleared by Reset; an other-player icon callback
    /// does nothing while it is false.
    /// </summary>
    public bool SPRITE
    {
        get {
            return m_SpriteFlag;
        }
        set {
            m_SpriteFlag = value;
        }
    }
	/// <summary>
	/// A null or empty list is logged and ignored, keeping any earlier list. The Set methods read
	/// entries 1 to 4, so the list needs at least five entries.
	/// </summary>
	public void SetTextList( List<EventTextResource.EventSceneText> list ){
		if (list == null || list.Count <= 0) {
			Debug.LogError ("リストがありません");
			return;
		}
		m_TextList = list;
	}
	/// <summary>
	/// リセット.
	/// </summary>
	public void Reset(){
		// フラグリセット
		m_EndFlag = false;
		m_LoadFlag = false;
        m_SpriteFlag = false;
        m_LoadGeneration++;
        // 表示をなしに
        if (!m_Player)
        {
			// Only other-player rows are blanked; an own-player row keeps its texts and icon
			// through a reset.
			_text[(int)TEXT.NAME].text = string.Empty;
			_text[(int)TEXT.TITLE_RANK].text = string.Empty;
			_text[(int)TEXT.RANK].text = string.Empty;
		}
		// 画像リストを整理
		if( m_AvaterList.Count > 0 ){
			while( m_AvaterList.Count > 0 ){
				m_AvaterList.Remove (m_AvaterList [0]);
			}
		}
		// スプライト
		if (_icon.sprite != null && !m_Player) {
			_icon.sprite = null;
		}
	}

	/// <summary>
	/// プレイヤー情報をセットする.
	/// </summary>
	/// <param name="name">キャラの名前.</param>
	/// <param name="titleRanking">称号のランキング.</param>
	/// <param name="score">合計スコア.</param>
	public void SetPlayerRankingElement( string name ,int titleRanking , int score ,List<EventTextResource.EventSceneText> list ){
		SetTextList (list);
		m_Player = true;

		// Entry 1 wraps the player's texts. The title rank is formatted by entry 2 and then
		// wrapped by entry 1, and a title rank of zero or below shows "--" instead.
		_text[(int)TEXT.NAME].text = string.Format( m_TextList[1].text , name );
		if (titleRanking <= 0) {
			_text[(int)TEXT.TITLE_RANK].text = string.Format ( m_TextList[1].text , string.Format(m_TextList[2].text, "--"));
		} else {
			_text[(int)TEXT.TITLE_RANK].text = string.Format ( m_TextList[1].text , string.Format(m_TextList[2].text, titleRanking ));
		}
		_text[(int)TEXT.RANK].text = string.Format( m_TextList[3].text , score );
		_rank_bar.sprite = playerBanner;
		_rank_icon.sprite = player_rank;

		// アイコン取得
		AvatarManager.instance.LoadMyFaceAvatarIcon (AvatarManager.eBaseType.female,
			(Sprite spr) => {
				// The row may be destroyed before the icon arrives; a destroyed component compares
				// equal to null, so the callback stops here.
				if( _icon == null ){
					return;
				}
				_icon.sprite = spr;
			});
	}

	/// <summary>
	/// 他のプレイヤー情報をセット.
	/// </summary>
	/// <param name="name">名前.</param>
	/// <param name="titleRanking">称号のランキング.</param>
	/// <param name="ranking">スコア.</param>
	/// <param name="avatarList">アバター情報テーブル.</param>
	public void SetOtherRankingElement( string name ,int titleRanking , int ranking , List<string> avatarList, List<EventTextResource.EventSceneText> list ){
		SetTextList (list);
		m_Player = false;
        m_SpriteFlag = true;
		// Other players use entry 4 as the wrapper in place of entry 1, and their title rank is
		// shown as given, with no "--" case.
		_text[(int)TEXT.NAME].text = string.Format(m_TextList[4].text,name);
		_text[(int)TEXT.TITLE_RANK].text =string.Format ( m_TextList[4].text , string.Format(m_TextList[2].text, titleRanking ));
		_text[(int)TEXT.RANK].text = string.Format( m_TextList[3].text , ranking );
		_rank_bar.sprite = otherBanner;
		_rank_icon.sprite = other_rank;


		for(int i = 0 ; i < avatarList.Count ; i++ ){
			m_AvaterList.Add( avatarList[i] );
		}
	}

	/// <summary>
	/// ロードしてよければ読み込み開始.
	/// </summary>
	public void LoadAvater(bool player){
		// LOADING stays true and END false until the callback below swaps them.
		m_LoadFlag = true;
		m_EndFlag = false;
		if( player ){
			AvatarManager.instance.LoadMyFaceAvatarIcon(AvatarManager.eBaseType.female, 
				(Sprite spr) =>
				{
					if( _icon == null ){
						return;
					}
					// A null sprite keeps the current icon but still marks the load finished.
					if( spr ){
						_icon.sprite = spr;
					}
					m_EndFlag = true;
					m_LoadFlag = false;
				});
		}else{
			// Compared again in the callback; a Reset in between changes m_LoadGeneration, and the
			// result is discarded.
			int loadGeneration = m_LoadGeneration;
			AvatarManager.instance.LoadOthersFaceAvatarIcon (AvatarManager.eBaseType.female, m_AvaterList, null,
				(Sprite spr) => {
					if( _icon == null ){
						return;
					}
					if( m_SpriteFlag == false || loadGeneration != m_LoadGeneration ){
						return;
					}
					if( spr ){
						_icon.sprite = spr;
					}
					m_EndFlag = true;
					m_LoadFlag = false;
				} , true);
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake(){
		m_AvaterList = new List<string> ();
		m_LoadFlag = false;
        m_SpriteFlag = true;
    }
}
