/*
 * Drives a two-tab weekly ranking screen (this week and last week). Each tab uses a pool of rows
 * built once in Start: row 0 shows the player, and the rest show one page of up to ten entries.
 * Button handlers check m_PushFlag and then run WaitLoading, which stops and drains avatar
 * loading, clears the tab's rows and calls SetPlayerIcon for the requested page. SetPlayerIcon
 * fetches a week's list when its cache is null, finds the player's entry and passes the page to
 * BuildRankingList. BuildRankingList fills the rows and queues each one in m_LoadingList, and
 * LoadAvater works through that queue one row at a time. WaitSceneChange does the same drain
 * before leaving the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using Core.Sound;

public class MiniGameRanking : MonoBehaviour {
	/// <summary>
	/// Pairs a ranking entry with the row that displays it; BuildRankingList queues one per filled
	/// row and LoadAvater consumes them from the front.
	/// </summary>
	public class LoadStruct {
		public CIUserGameRankInfo		rank;
		public MiniGameRankingElement	item;

		public LoadStruct( CIUserGameRankInfo _rank, MiniGameRankingElement _item ) {
			rank = _rank;
			item = _item;
		}
	}

	//レイド情報リスト
	private List<MiniGameRankingElement> rankItemsList      = new List<MiniGameRankingElement>();
	/// <summary>
	/// In both row lists, index 0 is the player row added by AddPlayerRankingItem and indexes 1 to
	/// 10 are page rows, because Start creates them in that order.
	/// </summary>
	private List<MiniGameRankingElement> lastrankItemsList  = new List<MiniGameRankingElement>();

	[SerializeField]
	public MiniGameRankingElement		rankingElement;
	[SerializeField]
	public MiniGameRankingElement		rankingPlayerElement;
	[SerializeField]
	public MonoBehaviour				ui;
	[SerializeField]
	public MiniGameRankingScene			ranking_scene;
	[SerializeField]
	public Text[]						_text;
	[SerializeField]
	public GameObject					_no_ranking_message;
	[SerializeField]
	public GameObject					_last_week_button;
	[SerializeField]
	public Text							_no_ranking_text;
	/// <summary>
	/// Which tab is shown; the Prev and Next handlers read it to decide which week to reload.
	/// </summary>
	private WEEK						m_IsLastWeek;
	/// <summary>
	/// Stays true until the first list is built, so the first load opens no network popup and ends
	/// with SceneManager's screen effect instead.
	/// </summary>
	private bool						m_StartLoad		= false;
	/// <summary>
	/// True while LoadAvater runs; BuildRankingList checks it so only one loader coroutine exists,
	/// and the wait coroutines block on it.
	/// </summary>
	private bool						m_AvaterLoad	= false;
	/// <summary>
	/// Ends the LoadAvater loop; set by the wait coroutines and ReleaseLoadingList, and cleared
	/// again by WaitLoading just before reloading.
	/// </summary>
	private bool						m_StopFlag		= false;
	/// <summary>
	/// Each fetch asks for ranks 1 through this value in one request.
	/// </summary>
	private const int					m_max_ranking_num	= 200;
	/// <summary>
	/// Rows per page, matching the ten page rows built in Start; BuildRankingList divides the list
	/// size by it to get m_MaxPage.
	/// </summary>
	private const int					m_max_page_num		= 10;
	/// <summary>
	/// The scroll bar is shown only when more rows than this are filled on the current page.
	/// </summary>
	private const int					m_show_bar_num		= 3;
	public GameObject					prev_button;
	public GameObject					next_button;
	public GameObject					rankingList;
	public GameObject					lastrankList;
	public GameObject					ThisWeekView;
	public GameObject					LastWeekView;

	public GameObject					sBar1;
	public GameObject					sBar2;

	private UINetworkPopup	UiPop;

	private const float	m_icon_space		= 140f;	//ランキングページのアイコン間隔
	private const float	m_player_icon_space = 150f;	//ランキングページのアイコン間隔
	private const	float	m_push_space_frame	= 0.8f;	//ページ送り時の連打防止フレーム

	/// <summary>
	/// Values index _text, so the inspector array needs at least seven entries in this order for
	/// PERIOD (6) to resolve.
	/// </summary>
	private enum TEXT
	{
		GAME_TOP	= 0,
		LAST_WEEK,
		RANKING_ITEM,
		PREV,
		NEXT,
		TITLE,
		PERIOD,
		NUM,
	}

	/// <summary>
	/// Tells WaitLoading which tab layout to apply after reloading; NEXT and PREV leave the layout
	/// as it is.
	/// </summary>
	private enum BOTTUON_TYPE
	{
		THIS_WEEK	= 0,
		LAST_WEEK,
		NEXT,
		PREV,
		NUM,
	}

	public enum WEEK
	{
		THIS	= 0,
		LAST,
		NUM,
	}

	/// <summary>
	/// Blocks every button handler while a fetch, page change or scene change runs; only
	/// actionEndList in SetPlayerIcon clears it.
	/// </summary>
	private bool		m_PushFlag;
	/// <summary>
	/// One-based page number; m_MaxPage is recomputed by each BuildRankingList call.
	/// </summary>
	private int			m_NowPage;
	private int			m_MaxPage;

	public Text			m_PageText;

	private CMiniGame	cMiniGame;

	ModUserProfile						userProfile		= null;
	string								userID			= string.Empty;
	/// <summary>
	/// Cached results per week; fetching one week sets the other to null, so switching tabs always
	/// fetches again.
	/// </summary>
	private List<CIUserGameRankInfo>	thisRankList	= null;
	private List<CIUserGameRankInfo>	lastRankList	= null;
	/// <summary>
	/// The player's entry from the current list, or, for this week only, the result of a separate
	/// GetRankInfo call when the player is not in the list.
	/// </summary>
	private CIUserGameRankInfo			m_MyRankInfo	= null;
	/// <summary>
	/// Label passed to the player row: null for this week, the out-of-range text for last week.
	/// </summary>
	private string						m_NoRankingStr	= null;

	/// <summary>
	/// Rows that still need their avatar loaded, processed first-in first-out by LoadAvater.
	/// </summary>
	private List<LoadStruct>			m_LoadingList;

	private CCloset	cCloset;

	private bool	m_MoveFlag;

	// Use this for initialization
	void Start () {
		_no_ranking_text.text = "現在参加者はいません";

		cMiniGame	= new CMiniGame();

		m_StopFlag			= false;
		m_AvaterLoad		= false;

		m_LoadingList		= new List<LoadStruct>();

		UiPop = new UINetworkPopup();

		m_StartLoad			= true;

		m_NowPage			= 1;
		m_IsLastWeek		= WEEK.THIS;

		cCloset				= new CCloset();

		userProfile			= new ModUserProfile();
		userID				= userProfile.UserId;

		SetRankingScene();

		// Player rows are created before the page rows so that they sit at index 0, which
		// BuildRankingList and ReleasePlayerList treat as the player's row.
		AddPlayerRankingItem( WEEK.THIS );
		AddPlayerRankingItem( WEEK.LAST );

		// 必要なランキングアイテム分を生成する
		int page = 10;
		// Builds ten page rows per week, one per entry that a page can show.
		for( int i=0; i<page; ++i ) {
			AddRankingItem( WEEK.THIS, Vector2.zero );
			AddRankingItem( WEEK.LAST, Vector2.zero );
		}

		// Lays out this week's tab and loads page 1 without the button sound.
		NonSeWeekButton();
	}

	//----------------------------------------------------------------------
	//ランキング画面から抜ける
	//----------------------------------------------------------------------
	public void PushGameTop() {
		// Presses are ignored while another operation holds m_PushFlag.
		if( m_PushFlag ) return;

		// true makes WaitSceneChange wait on and clear this week's rows, then leave through
		// menu_btn_game.
		StartCoroutine( "WaitSceneChange", true );
	}

	//----------------------------------------------------------------------
	//ゲーム画面に遷移する
	//----------------------------------------------------------------------
	public void PushRankButton() {
		if( m_PushFlag ) return;

		// false makes WaitSceneChange wait on last week's rows, then leave through
		// menu_btn_game_rankingItem.
		StartCoroutine( "WaitSceneChange", false );
	}
	
	// シーン切り替えまでの待ち
	IEnumerator WaitSceneChange( bool isThisWeek ) {
		// m_StopFlag makes a running LoadAvater exit at its next check; m_PushFlag is not cleared
		// here, so the screen takes no more presses before the scene changes.
		m_StopFlag		= true;
		m_PushFlag		= true;

		SoundManager.instance.sePlay( SEID.BUTTON_OK );

		//通信表記(通信開始)
		UiPop.OnNetworkConnectionStart();

		while( m_AvaterLoad ) yield return null;

		// Waits until AvatarManager has no pending icon creation requests.
		while(AvatarManager.instance.GetIconCreateReqListCount() > 0) {
			yield return null;
		}

		// i advances only when row i is not loading, so the loop waits on each row in turn,
		// checking once per frame.
		int i = 0;
		if( isThisWeek ) {
			while( i < rankItemsList.Count ) {
				if( !rankItemsList[i].LOADING ) i++;
				yield return null;
			}
		}
		else {
			while( i < lastrankItemsList.Count ) {
				if( !lastrankItemsList[i].LOADING ) i++;
				yield return null;
			}
		}
		// Hides the rows and empties m_LoadingList, so the wait below only covers removals still
		// in progress.
		ReleasePlayerList( isThisWeek );

		while( m_LoadingList.Count > 0 ) yield return null;

		AvatarManager.instance.StopLoadOtherFaceAvatarIcon();

		if( isThisWeek ) {
			AppManager.instance.menu_btn_game();	//戻る
		}
		else {
			AppManager.instance.menu_btn_game_rankingItem();	//戻る
		}
	}

	//----------------------------------------------------------------------
	//各週のランキング情報から、指定ページの情報を復元する
	//----------------------------------------------------------------------
	private void SetPlayerIcon( bool isThisWeek, int page ) {

		// Set before any fetch, so buttons stay ignored until actionEndList runs, which may happen
		// inside a later server callback.
		m_PushFlag = true;

		// Every path ends here. The first call after Start plays the screen's entry effect, and
		// later calls close the network popup opened for the fetch.
		System.Action actionEndList = () => {
			m_PushFlag	= false;

			// 最初のページはアニメをかけて画面を出現させる
			if( m_StartLoad ) {
				SceneManager.instance.EndScreenEffect();
				m_StartLoad	= false;
			} else {
				//通信表記(通信終了)
				UiPop.OnNetworkConnectionEnd();
			}
		};

		if( isThisWeek ) {
			// Dropping the other week's cache forces a fresh fetch when that tab is shown again.
			lastRankList		= null;

			m_NoRankingStr	= null;

			//週間ランキンググの方
			if( thisRankList == null ) {
				//通信表記(通信開始)
				if( !m_StartLoad ) {
					UiPop.OnNetworkConnectionStart();
				}
				// The callback may run later; the page is built only once the result arrives.
				cMiniGame.GetThisWeekRankingInfo( ui, 1, m_max_ranking_num, (List<CIUserGameRankInfo> result) => {
					// A null result is treated as a failure: an error popup is shown and an empty
					// list is used, so the page shows the no-participants message.
					if( null == result ) {
						ResultErrorPopup();

						result = new List<CIUserGameRankInfo>();
					}

					thisRankList	= result;

					m_MyRankInfo = FindMyRankInfo( thisRankList );
					// The player is not among the fetched ranks, so their own rank is requested
					// before the page is built; last week has no such lookup and m_MyRankInfo can
					// stay null.
					if( m_MyRankInfo == null ) {
						cMiniGame.GetRankInfo( ui, (CIUserGameRankInfo info) => {
							m_MyRankInfo = info;

							BuildRankingList( page, thisRankList, rankItemsList, ThisWeekView, sBar1 );

							actionEndList();
						});
					}
					else {
						BuildRankingList( page, thisRankList, rankItemsList, ThisWeekView, sBar1 );

						actionEndList();
					}
				});
			}
			else {
				// The list is cached, so the page is built without a request.
				BuildRankingList( page, thisRankList, rankItemsList, ThisWeekView, sBar1 );

				actionEndList();
			}
		}
		else {
			thisRankList	= null;

			// Last week's player row shows this text as its label.
			m_NoRankingStr	= "ランキング圏外";

			//先週週間ランキンググの方
			if( lastRankList == null ) {
				//通信表記(通信開始)
				if( !m_StartLoad ) {
					UiPop.OnNetworkConnectionStart();
				}
				cMiniGame.GetLastWeekRankingInfo( ui, 1, m_max_ranking_num, (List<CIUserGameRankInfo>result) => {
					if( null == result ) {
						ResultErrorPopup();

						result = new List<CIUserGameRankInfo>();
					}

					lastRankList	= result;

					m_MyRankInfo = FindMyRankInfo(lastRankList);

					BuildRankingList( page, lastRankList, lastrankItemsList, LastWeekView, sBar2 );

					actionEndList();
				} );
			}
			else {
				BuildRankingList( page, lastRankList, lastrankItemsList, LastWeekView, sBar2 );

				actionEndList();
			}
			
		}
	}

	/// <summary>
	/// 結果に応じたエラーポップアップを出す
	/// </summary>
	private UIPopupWindow ResultErrorPopup( UICommonButton.ButtonAction action = null )
	{
		// Opens a one-button popup reporting the communication failure; the optional action is
		// passed to the popup's button, and the window is returned.
		return UIPopupWindow.OpenTemplate(
			UIPopupWindow.Type.OK,
			"通信エラー",
			"通信に失敗しました。\nリトライしてください。",
			null,
			action
		);
	}

	//----------------------------------------------------------------------
	//自分のランク情報を調べる
	//----------------------------------------------------------------------
	private CIUserGameRankInfo	FindMyRankInfo(List<CIUserGameRankInfo> rankList) {
		// Linear scan returning the first entry whose user_id equals the current user; returns
		// null for an empty list or no match.
		for( int i=0; i<rankList.Count; ++i ) {
			if( rankList[i].user_id == userID ) {
				return rankList[i];
			}
		}

		return null;
	}

	//----------------------------------------------------------------------
	//ページ情報からランキングリストを作成する
	//----------------------------------------------------------------------
	void BuildRankingList( int page, List<CIUserGameRankInfo> rankList, List<MiniGameRankingElement> itemList, GameObject scrollRect, GameObject scrollBar ) {
		// baseNum counts the page rows filled, which decides the scroll bar below.
		int		baseNum	= 0;
		string	period	= string.Empty;

		//自分の情報がない場合がある。
		//その場合は、情報を用意して、ランキング外の情報で表示してやる。
		itemList[0].gameObject.SetActive(true);
		// With an entry, the player row shows its name, weekly rank, best score and label. Without
		// one, the row gets rank 0 and score 0, with the name assembled in the getUserProfile
		// callback as last name, space, first name.
		if( m_MyRankInfo != null ) {
			itemList[0].SetPlayerRankingElement(
				m_MyRankInfo.user_name,
				m_MyRankInfo.week_rank,
				m_MyRankInfo.week_best_score,
				m_NoRankingStr
			);
		} else {
			string myName = string.Empty;
			CUser userModel = new CUser();
			userModel.getUserProfile(this, (prof) => {
				myName = (prof.last_name + " " + prof.first_name);
			});

			itemList[0].SetPlayerRankingElement(
				myName,
				0,
				0,
				m_NoRankingStr
			);
		}


		//ページ情報を取得する
		if( rankList.Count > 0 ) {
			// Ceiling division: 23 entries give (23+9)/10 = 3 pages, 200 give 20, and 10 give 1.
			m_MaxPage = ( rankList.Count + m_max_page_num - 1 ) / m_max_page_num;
			int cell	= 1;
			// Page 3 of 23 entries gives startNum 20 and endNum 30, clamped to 23, so rows 1 to 3
			// are filled; cell starts at 1 because row 0 is the player row.
			int startNum	= ( page - 1 ) * m_max_page_num;
			int endNum		= startNum + m_max_page_num;

			if( endNum > rankList.Count ) {
				endNum = rankList.Count;
			}

			for( int i= startNum; i<endNum; ++i ) {
				itemList[cell].gameObject.SetActive(true);
				
				baseNum++;

				// Reference comparison, so only the same object that FindMyRankInfo returned gets
				// the player layout with no label. Other rows get avatar names from
				// MakeIconAvatarList, and every filled row is queued for avatar loading.
				if( rankList[i] == m_MyRankInfo ) {
					itemList[cell].SetPlayerRankingElement(
						rankList[i].user_name,
						rankList[i].week_rank,
						rankList[i].week_best_score,
						null
					);

					m_LoadingList.Add( new LoadStruct( rankList[i], itemList[cell] ) );
				}
				else {
					itemList[cell].SetOtherRankingElement(
						rankList[i].user_name,
						rankList[i].week_rank,
						rankList[i].week_best_score,
						MakeIconAvatarList( rankList[i].avatar_list, cCloset, this )
					);

					m_LoadingList.Add( new LoadStruct( rankList[i], itemList[cell] ) );
				}
				cell ++;
			}

			// The collection period is taken from the first entry; an empty list leaves it blank.
			period	= rankList[0].ranking_period;
		}
		else {
			// An empty list still counts as one page, so the page label reads "1 / 1".
			m_MaxPage = 1;
		}

		if(rankList.Count > 0) {
			_no_ranking_message.gameObject.SetActive(false);
		} else {
			_no_ranking_message.gameObject.SetActive(true);
		}

		_text[(int)TEXT.PERIOD].text = period;
		SetPageText();
		SetShowPageButton( rankList.Count );

		// A normalized vertical position of 1 scrolls the list back to the top.
		UnityEngine.UI.ScrollRect scroll = scrollRect.GetComponent<UnityEngine.UI.ScrollRect>();
		if( scroll != null ) {
			scroll.verticalNormalizedPosition = 1.0f;
		}

		scrollBar.SetActive( baseNum > m_show_bar_num );

		// A loader that is already running picks up the newly queued rows, because it reads
		// m_LoadingList every frame.
		if( !m_AvaterLoad ) {
			StartCoroutine( "LoadAvater" );
		}
	}

	/// <summary>
	/// Collects each double-quoted substring of avatarList, parses it with int.Parse, which throws
	/// on non-numeric text, and looks it up with FindById. Names are added inside the callback to
	/// the same list that is returned. For example, "12" and "34" in ["12","34"] are the two
	/// candidates.
	/// </summary>
	public static List<string> MakeIconAvatarList( string avatarList, CCloset closetList, MonoBehaviour ui ) {

		// 可変配列化
		List<string> nameList = new List<string>();

		int start = -1;
		for( int i=0; i<avatarList.Length; ++i )
		{
			if( avatarList[i] == '"' )
			{
				// The first quote marks where a name starts, and the next quote closes it;
				// resetting start to -1 makes the quote after that open a new name.
				if( start < 0 ) 
				{
					start = i+1;
				}
				else
				{
					string name = avatarList.Substring( start, i-start );

					// 文字列から帽子・頭を分割して取得する
					closetList.FindById( ui, int.Parse(name), delegate( CIUserClothing data ) {
						// A name is kept only when its clothing data exists, its group_id is below
						// 51 and its type is not one of the cases listed below.
						if( data != null && data.group_id < 51 ) {
							CLOTHING_TYPE type = (CLOTHING_TYPE)data.type;
							switch(type) {
								case CLOTHING_TYPE.CLOTHING_002:
								case CLOTHING_TYPE.CLOTHING_006:
								case CLOTHING_TYPE.CLOTHING_007:
								case CLOTHING_TYPE.CLOTHING_008:
								case CLOTHING_TYPE.CLOTHING_011:
								case CLOTHING_TYPE.CLOTHING_015:
								case CLOTHING_TYPE.CLOTHING_023:
								case CLOTHING_TYPE.CLOTHING_024:
								case CLOTHING_TYPE.CLOTHING_026:
								case CLOTHING_TYPE.CLOTHING_027:
								case CLOTHING_TYPE.CLOTHING_051:
								case CLOTHING_TYPE.CLOTHING_052:
								case CLOTHING_TYPE.CLOTHING_053:
									break;
								default:
									nameList.Add(name);
									break;
							}
						}
					});

					start = -1;
				}
			}
		}
		return nameList;
	}

	//----------------------------------------------------------------------
	//マスターアバター情報をロードする
	//----------------------------------------------------------------------
	IEnumerator LoadAvater() {
		// Each frame the head of the queue is examined: an idle, unfinished row starts loading, a
		// loading row is waited on, and a finished row is removed. The loop ends when the queue is
		// empty or m_StopFlag is set, and a stop leaves the remaining entries queued.
		m_AvaterLoad = true;

		while( m_LoadingList.Count > 0 && !m_StopFlag ) {
			yield return null;
			LoadStruct loading = m_LoadingList[0];
			//処理中
			if( !loading.item.LOADING && !loading.item.END ) {
				// The row loads in player mode when the entry's user id is the current user's.
				bool isPlayer = ( loading.rank.user_id == userID );

				loading.item.LoadAvater( isPlayer );
			}
			else if( loading.item.END ) {
				m_LoadingList.RemoveAt(0);
			}
		}

		m_AvaterLoad = false;
	}

	//----------------------------------------------------------------------
	//順番に読み込んでいくと重いので、読み込み停止する
	//----------------------------------------------------------------------
	private void ReleaseLoadingList() {
		// With an empty queue this returns before setting m_StopFlag. Otherwise it stops a running
		// LoadAvater and removes the head once per entry counted at the start, which empties the
		// queue.
		if( m_LoadingList.Count <= 0 ) return;

		m_StopFlag = true;
		for( int i= m_LoadingList.Count, j= 0; j<i; ++j ) {
			m_LoadingList.Remove( m_LoadingList[0] );
		}
	}

	//----------------------------------------------------------------------
	//ページ情報をクリアする
	//----------------------------------------------------------------------
	void ReleasePlayerList( WEEK week_id ) {
		// Maps the tab to the bool overload; NUM does nothing.
		switch( week_id ) {
		case WEEK.THIS:
			ReleasePlayerList(true);
			break;
		case WEEK.LAST:
			ReleasePlayerList(false);
			break;
		}
	}

	void ReleasePlayerList( bool isThisWeek ) {

		// Icon loading stops first. Then page rows from index 1 are reset and hidden, and the
		// queue is emptied, which ends WaitLoading's wait on m_LoadingList.
		AvatarManager.instance.StopLoadOtherFaceAvatarIcon();

		if( isThisWeek ) {
			//0(自分)は読み直しの必要はなし
			for( int i=1; i<rankItemsList.Count; ++i ) {
				rankItemsList[i].Reset();
				rankItemsList[i].gameObject.SetActive(false);
			}
		}
		else {
			//0(自分)は読み直しの必要はなし
			for( int i=1; i<lastrankItemsList.Count; ++i ) {
				lastrankItemsList[i].Reset();
				lastrankItemsList[i].gameObject.SetActive(false);
			}
		}
		ReleaseLoadingList();
	}

	//----------------------------------------------------------------------
	//表：週間ランキングボタン
	//----------------------------------------------------------------------
	public void PushWeekButton() {
		if( m_PushFlag ) return;

		// A press made with more than one finger touching is ignored.
		if( Input.touchCount > 1 ) return;

		// The page is reset before the coroutine, so SetPlayerIcon loads page 1 of last week.
		m_NowPage		= 1;
		m_IsLastWeek	= WEEK.THIS;
		StartCoroutine( WaitLoading( true, BOTTUON_TYPE.THIS_WEEK ) );
	}

	//表：週間ランキングボタンのSE抜き
	private void NonSeWeekButton() {
		// Used only from Start: applies this week's layout and loads page 1 directly, with no wait
		// on earlier loads and no sound.
		m_NowPage		= 1;

		lastrankList.SetActive( false );
		ThisWeekView.SetActive( true );
		LastWeekView.SetActive( false );
		rankingList.SetActive( true );

		m_IsLastWeek	= WEEK.THIS;

		ReleasePlayerList( true );
		SetPlayerIcon( true, m_NowPage );

		_last_week_button.SetActive(true);

		sBar1.SetActive( false );
		sBar2.SetActive( false );

		ranking_scene.SetThisWeekRanking();

		prev_button.SetActive(false);
	}


	//----------------------------------------------------------------------
	//裏：先週週間ランキングボタン
	//----------------------------------------------------------------------
	public void PushLastWeekButton() {
		if( m_PushFlag ) return;

		if( Input.touchCount > 1 ) return;

		m_NowPage		= 1;
		m_IsLastWeek	= WEEK.LAST;
		StartCoroutine( WaitLoading( false, BOTTUON_TYPE.LAST_WEEK ) );
	}

	private void SetShowPageButton( int count ) {
		// With 3 pages, page 1 shows Next only, page 2 shows both buttons and page 3 shows Prev
		// only; a single page hides both.
		if( m_NowPage <= 1 ) {
			if( m_MaxPage > 1 ) next_button.gameObject.SetActive(true);
			else next_button.gameObject.SetActive(false);

			prev_button.SetActive(false);
		}
		else if( m_NowPage == m_MaxPage ) {
			next_button.gameObject.SetActive(false);
			prev_button.SetActive(true);
		}
		else {
			next_button.gameObject.SetActive(true);
			prev_button.SetActive(true);
		}
	}

	//----------------------------------------------------------------------
	//前ページ表示ボタン
	//----------------------------------------------------------------------
	public void PushPrevButton() {
		if( m_PushFlag ) return;

		if( Input.touchCount > 1 ) return;

		// A shown list of 4 to 9 entries leaves the page unchanged.
		if( m_IsLastWeek == WEEK.THIS && thisRankList.Count > m_show_bar_num && thisRankList.Count < m_max_page_num ) {
			return;
		}
		else if( m_IsLastWeek == WEEK.LAST && lastRankList.Count > m_show_bar_num && lastRankList.Count < m_max_page_num ) {
			return;
		}

		// The page is changed before the reload; the range is held only by which buttons
		// SetShowPageButton leaves visible.
		m_NowPage --;

		bool isThisWeek = false;
		switch( m_IsLastWeek ) {
		case WEEK.THIS:	isThisWeek = true;	break;
		case WEEK.LAST:	isThisWeek = false;	break;
		}

		StartCoroutine( WaitLoading( isThisWeek, BOTTUON_TYPE.PREV ) );
	}

	//----------------------------------------------------------------------
	//次ページ表示ボタン
	//----------------------------------------------------------------------
	public void PushNextButton() {
		if( m_PushFlag ) return;

		if( Input.touchCount > 1 ) return;

		if( m_IsLastWeek == WEEK.THIS && thisRankList.Count > m_show_bar_num && thisRankList.Count < m_max_page_num ) {
			return;
		}
		else if( m_IsLastWeek == WEEK.LAST && lastRankList.Count > m_show_bar_num && lastRankList.Count < m_max_page_num ) {
			return;
		}
		m_NowPage ++;

		bool isThisWeek = false;
		switch( m_IsLastWeek ) {
		case WEEK.THIS:	isThisWeek = true;	break;
		case WEEK.LAST:	isThisWeek = false;	break;
		}

		StartCoroutine( WaitLoading( isThisWeek, BOTTUON_TYPE.NEXT ) );
	}

	//----------------------------------------------------------------------
	//通信中は情報更新を待つ。
	//----------------------------------------------------------------------
	IEnumerator WaitLoading( bool isThisWeek, BOTTUON_TYPE type ) {

		// Runs the same drain as WaitSceneChange, then clears m_StopFlag so a new LoadAvater can
		// run for the rebuilt page.
		m_StopFlag		= true;
		m_PushFlag		= true;

		SoundManager.instance.sePlay( SEID.BUTTON_OK );

		while( m_AvaterLoad ) yield return null;

		while(AvatarManager.instance.GetIconCreateReqListCount() > 0) {
			yield return null;
		}

		int i = 0;
		if( isThisWeek ) {
			while( i < rankItemsList.Count ) {
				if( !rankItemsList[i].LOADING ) i++;
				yield return null;
			}
		}
		else {
			while( i < lastrankItemsList.Count ) {
				if( !lastrankItemsList[i].LOADING ) i++;
				yield return null;
			}
		}
		ReleasePlayerList( isThisWeek );

		while( m_LoadingList.Count > 0 ) yield return null;

		m_StopFlag		= false;

		// Both scroll bars are hidden here; BuildRankingList turns the shown week's bar back on
		// when the page needs it.
		sBar1.SetActive( false );
		sBar2.SetActive( false );

		// This may return before the server replies, so the layout below is applied while data for
		// the new tab is still on its way.
		SetPlayerIcon( isThisWeek, m_NowPage );

		switch( type )
		{
			case BOTTUON_TYPE.THIS_WEEK:
				lastrankList.SetActive( false );
				ThisWeekView.SetActive( true );
				LastWeekView.SetActive( false );
				rankingList.SetActive( true );

				_last_week_button.SetActive(true);

				ranking_scene.SetThisWeekRanking();

				// This week opens on page 1, so Prev is hidden.
				prev_button.SetActive(false);

				break;
			case BOTTUON_TYPE.LAST_WEEK:
				lastrankList.SetActive( true );
				ThisWeekView.SetActive( false );
				LastWeekView.SetActive( true );
				rankingList.SetActive( false );

				_last_week_button.SetActive(false);

				ranking_scene.SetLastWeekRanking();

				break;
		}
	}

	//----------------------------------------------------------------------
	//アイコンをスライドさせる
	//----------------------------------------------------------------------
	IEnumerator MoveIcon( int start ) {
		// Waits one frame, then refreshes the page label.
		yield return null;
		SetPageText();
	}

	//----------------------------------------------------------------------
	//シーン情報をセット
	//----------------------------------------------------------------------
	public void SetRankingScene() {
		// Sets the fixed button and heading texts through the TEXT indexes.
		_text[(int)TEXT.GAME_TOP].text		= "Game Top";
		_text[(int)TEXT.LAST_WEEK].text		= "先週のランキング";
		_text[(int)TEXT.RANKING_ITEM].text	= "ランキング報酬";
		_text[(int)TEXT.PREV].text			= "Prev";
		_text[(int)TEXT.NEXT].text			= "Next";
		_text[(int)TEXT.TITLE].text			= "集計期間";
	}

	//----------------------------------------------------------------------
	//プレイヤーランキングの１行を生成する
	//----------------------------------------------------------------------
	public MiniGameRankingElement AddPlayerRankingItem( WEEK week_id ) {
		// Instantiates the player row prefab under the chosen week's container, resets its scale
		// and local position, and appends it to that week's list; NUM returns null.
		MiniGameRankingElement item = null;


		switch( week_id ) {
		case WEEK.LAST:
			{
				MiniGameRankingElement	new_item = GameObject.Instantiate( rankingPlayerElement ) as MiniGameRankingElement;
				new_item.transform.SetParent( lastrankList.transform );
				new_item.transform.localScale		= Vector3.one;
				new_item.transform.localPosition	= new Vector3( 0.0f, 0.0f, 0.0f );

				lastrankItemsList.Add( new_item );
				item = new_item;
			}
			break;
		case WEEK.THIS:
			{
				MiniGameRankingElement new_item = GameObject.Instantiate( rankingPlayerElement ) as MiniGameRankingElement;
				new_item.transform.SetParent( rankingList.transform );
				new_item.transform.localScale		= Vector3.one;
				new_item.transform.localPosition	= new Vector3( 0.0f, 0.0f, 0.0f );

				rankItemsList.Add( new_item );
				item = new_item;
			}
			break;
		}

		return( item );
	}

	//ページ数を表示
	private void SetPageText() {
		string pageText = string.Empty;

		// For example, page 2 of 3 shows "2 / 3".
		pageText = m_NowPage.ToString() + " / " + m_MaxPage.ToString();
		m_PageText.text = pageText;
	}

	//----------------------------------------------------------------------
	//ランキング情報の１行を生成する
	//----------------------------------------------------------------------
	public MiniGameRankingElement AddRankingItem( WEEK week_id, Vector3 pos ) {
		// Same as AddPlayerRankingItem but uses the page row prefab at the given position; Start
		// passes Vector2.zero, which converts to a zero Vector3.
		MiniGameRankingElement item = null;


		switch( week_id ) {
		case WEEK.LAST:
			{
				MiniGameRankingElement	new_item = GameObject.Instantiate( rankingElement ) as MiniGameRankingElement;
				new_item.transform.SetParent( lastrankList.transform );
				new_item.transform.localScale		= Vector3.one;
				new_item.transform.localPosition	= pos;

				lastrankItemsList.Add( new_item );
				item = new_item;
			}
			break;
		case WEEK.THIS:
			{
				MiniGameRankingElement new_item = GameObject.Instantiate( rankingElement ) as MiniGameRankingElement;
				new_item.transform.SetParent( rankingList.transform );
				new_item.transform.localScale		= Vector3.one;
				new_item.transform.localPosition	= pos;

				rankItemsList.Add( new_item );
				item = new_item;
			}
			break;
		}

		return( item );
	}
}
