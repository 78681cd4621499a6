/*
 * Runs the paged event ranking screen. Start creates one own-player row and ten page rows, then
 * fetches up to 200 entries once and caches them. BuildRankingList fills row 0 with the viewer's
 * standing and rows 1 to 10 with one page, queuing each filled row in m_LoadingList. The
 * LoadAvater coroutine then loads the queued icons one at a time. Paging and leaving both stop
 * that loader, wait for pending icon loads and reset the rows before they rebuild or change scene,
 * and m_PushFlag blocks the buttons throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Base;
using Core.Sound;
using UnityEngine.UI;

public class EventGameRankingManager : EventSceneManagerBase
{
    private enum TEXT
    {
        GAME_TOP = 0,
        RANKING_ITEM,
        PREV,
        NEXT,
        NUM,
    }

    /// <summary>
    /// Indexes into m_TextList, which is passed to every row: 1 and 4 wrap the texts for the player
    /// and for others, 2 formats the title rank and 3 the score.
    /// </summary>
    public enum TEXT_ID
    {
        NO_PLAYER = 0,           // ランキング圏外

        PLAYER_COLOR,       // プレイヤー色

        RANK_COUNT,         //スとランキング数値

        PRICE_CHANGE,       // 報酬一覧

        OTHER_COLOR,        // それ以外の色

        NUM,
    }
    enum BOTTUON_TYPE
    {
        THIS_WEEK = 0,           // 今週のランキング
        NEXT,           // 次へ
        PREV,           // 前へ
        NUM,
    }

    /// <summary>
    /// Entries requested in the single ranking fetch.
    /// </summary>
    private const int m_max_ranking_num = 200;       // 最大ランキング数
    /// <summary>
    /// Rows per page and the stride of page offsets; page 3 starts at entry 20.
    /// </summary>
    private const int m_max_page_num = 10;      // 1ページの表示数
    /// <summary>
    /// Entry count from which the scroll bar is shown; the paging buttons also check it.
    /// </summary>
    private const int m_show_bar_num = 4;       // スクロールバー表示数
    private const float m_icon_space = 140f;        // 各アイコンスペース
    private const float m_player_icon_space = 150f; // プレイヤーのスペース
    private const float m_push_space_frame = 0.8f;  // 押し間隔フレーム

    public SpriteRenderer _bg_render;
    public EventGameRankingElement rankingElement;
    public EventGameRankingElement rankingPlayerElement;
	public MonoBehaviour ui;


    public GameObject _no_ranking_message;
    public Text _no_ranking_text;
    /// <summary>
    /// True until the first build finishes; that build ends the screen effect, and later builds
    /// close the network popup instead.
    /// </summary>
    private bool m_StartLoad;
    /// <summary>
    /// True while the LoadAvater coroutine runs, so a second one is not started.
    /// </summary>
    private bool m_AvaterLoad;
    /// <summary>
    /// Makes LoadAvater leave its loop on its next frame.
    /// </summary>
    private bool m_StopFlag;



    public GameObject prev_button;
	public GameObject next_button;

	public GameObject rankingList;
	public GameObject ThisWeekView;

	public GameObject sBar1;

    private UINetworkPopup UiPop;

    /// <summary>
    /// Blocks paging and scene buttons while a fetch, rebuild or teardown is in progress.
    /// </summary>
    private bool m_PushFlag;


    /// <summary>
    /// Index 0 is the viewer's own row, created first in Start; indexes 1 to 10 show the current
    /// page.
    /// </summary>
    private List<EventGameRankingElement> rankItemsList = new List<EventGameRankingElement>();
    private int m_NowPage; // 現在のページ
    private int m_MaxPage; // 最大ページ


    [SerializeField]
    public Text m_PageText;


    private CEvent cEvent;
    private ModUserProfile userProfile;
    private string userID=string.Empty;

    /// <summary>
    /// Cached after the first fetch; later pages slice it without going back to the server.
    /// </summary>
    private List<CIUserEventGameRankInfo> thisRankList;

    /// <summary>
    /// The viewer's entry, found in the fetched list or requested separately; it stays null if
    /// neither source has one.
    /// </summary>
    private CIUserEventGameRankInfo myRankInfo;

    /// <summary>
    /// One queued icon load: the row's index in rankItemsList and whether that row shows the
    /// viewer's own face.
    /// </summary>
    public class LoadStruct
    {
        public int number;
        public bool player;

        public LoadStruct ( int _number , bool _player )
        {
            number = _number;
            player = _player;
        }
    }
    private List<LoadStruct> m_LoadingList;

	/// <summary>
	/// コンポーネントの取得.
	/// </summary>
	private CCloset cCloset;
	private bool m_MoveFlag;

    /// <summary>
    /// 開始処理.
    /// </summary>
    void Start()
    {
        InitText();
        // Reads m_TextList right after InitText, so it relies on InitText having filled it.
        _no_ranking_text.text = m_TextList[(int)TEXT_ID.NO_PLAYER].text;

        cEvent = new CEvent();
        m_StopFlag = false;
        m_AvaterLoad = false;
        m_LoadingList = new List<LoadStruct>();
		UiPop = new UINetworkPopup();
		m_StartLoad = true;
		m_NowPage = 1;

		cCloset = new CCloset ();


        // 自分のユーザーID
        userProfile = new ModUserProfile();
        userID = userProfile.UserId;

        // ランキングアイテムの生成
        AddPlayerRankingItem();
        // Ten page rows follow the own row, giving eleven rows in all.
        for ( int i = 0 ; i < m_max_page_num ; i++ )
        {
            AddRankingItem(Vector3.zero);
        }
		

		// それぞれの週のボタン処理
		NonSeWeekButton();
    }

	/// <summary>
	/// Tears the page down before leaving. It waits for the loader coroutine to exit, for
	/// AvatarManager's pending icon requests to drain and for every row to stop loading. Only then
	/// does it reset the rows and clear the queue. A flag of true goes to the event game top, and
	/// false goes to the event favor scene.
	/// </summary>
	private IEnumerator WaitSceneChange(bool flag) {
		// m_StopFlag makes LoadAvater leave its loop, which the first wait depends on.
		m_StopFlag = true;
		m_PushFlag = true;
		SoundManager.instance.sePlay(SEID.BUTTON_OK);

		UiPop.OnNetworkConnectionStart();

		while (m_AvaterLoad) {
			yield return null;
		}
		while( AvatarManager.instance.GetIconCreateReqListCount() > 0 ){
			yield return null;
		}
		int count = 0;
		// The index passes only a row that is not loading, with one frame per check, so eleven
		// idle rows take eleven frames.
		while (count< rankItemsList.Count) {
			if( !rankItemsList[count].LOADING ){
				count++;
			}
			yield return null;
		}

		// プレイヤーリストの解放
		ReleasePlayerList();


		// アバターリリースを待つ
		while( m_LoadingList.Count > 0 ){
			yield return null;
		}

		AvatarManager.instance.StopLoadOtherFaceAvatarIcon ();
		if( flag ){
			EventManager.instance.ChangeSceneToEventGameTop ();
		}else{
			EventManager.instance.ChangeSceneToEventFavor();
		}
	}

	/// <summary>
	/// ゲーム画面TOPへ遷移.
	/// </summary>
	public void ChangeSceneToEventGame(){
		if( m_PushFlag == true ){
			return;
		}

        StartCoroutine(WaitSceneChange(true));
	}

	/// <summary>
	/// ゲーム画面ランキングアイテムへ遷移.
	/// </summary>
	public void ChangeSceneToEventGameRankingItem(){
		if( m_PushFlag){
			return;
		}

        StartCoroutine(WaitSceneChange(false));
	}

    /// <summary>
    /// プレイヤーのランキングアイコン.
    /// </summary>
    private void SetPlayerIcon(int start)
    {
        // Blocks input until BuildRankingList clears the flag.
        m_PushFlag = true;
		// Only the first call fetches; later calls reuse the cached list.
		if ( thisRankList == null ) {
            _no_ranking_message.gameObject.SetActive(false);
            if (!m_StartLoad) {
                UiPop.OnNetworkConnectionStart();
            }

			cEvent.GetEventRankingList (this, EventManager.instance.NowEntryEvent, 1, m_max_ranking_num,
				( List<CIUserEventGameRankInfo> result ) =>{
					// A null result becomes an empty list, so the build can still show the
					// no-ranking message.
					if( result == null ){
						thisRankList = new List<CIUserEventGameRankInfo>();
					}else{
						thisRankList = result;
					}
					foreach (CIUserEventGameRankInfo item in thisRankList ) {
						if (item.user_id == userID)
						{
							myRankInfo=item;
							break;
						}
					}
					// If the viewer is not among the fetched entries, their own rank info is
					// requested before building.
					if( myRankInfo == null ){
						cEvent.GetEventRankInfo( this , EventManager.instance.NowEntryEvent , (CIUserEventGameRankInfo myInfo)=>{
							myRankInfo = myInfo;
							BuildRankingList( start );
						});
					}else{
						BuildRankingList(start);
					}
				});
		} else {
			BuildRankingList(start);
		}
    }



    /// <summary>
    /// ランキングリスト構築.
    /// </summary>
    /// <param name="start"></param>
    private void BuildRankingList(int start)
    {
        m_StopFlag = false;

		if( thisRankList.Count > 0 ){
			// Rounds up: 23 entries give (23 + 9) / 10 = 3 pages and 20 give 2; an empty list
			// still counts as one page.
			m_MaxPage = ( thisRankList.Count + m_max_page_num -1 )/m_max_page_num;
		}else{
			m_MaxPage = 1;
		}
        rankItemsList[0].gameObject.SetActive(true);
        if (myRankInfo != null)
        {
            rankItemsList[0].SetPlayerRankingElement(myRankInfo.user_name, myRankInfo.event_rank, myRankInfo.total_score, m_TextList);
        }
        else
        {
            // Without rank info, row 0 is filled with a title rank of 0, shown as "--", and a
            // score of 0.
            string userName = string.Empty;
            CUser cUser = new CUser();
            cUser.getUserProfile(this, (CIUserProfile prof) =>
            {
                userName = prof.last_name + " " + prof.first_name;
            });

            rankItemsList[0].SetPlayerRankingElement(userName, 0, 0, m_TextList);
        }
		if( thisRankList.Count > 0 ){
			int count = 1;
			// Fills at most ten rows from start. For start 20 and 23 entries, rows 1 to 3 get
			// entries 20 to 22, and the other rows stay hidden from ReleasePlayerList.
			int last_count = start + m_max_page_num; 
			if( last_count > thisRankList.Count ){
				last_count = thisRankList.Count;
			}
			
			for ( int i = start ; i < last_count ; i++  ){
				CIUserEventGameRankInfo item = thisRankList[i];
				rankItemsList[count].gameObject.SetActive(true);
				// The viewer can also appear within the page; that row then gets the own-player
				// layout and the viewer's own face icon.
				if( userID == item.user_id ){
					rankItemsList[count].SetPlayerRankingElement(item.user_name, item.event_rank, item.total_score, m_TextList);
					m_LoadingList.Add( new LoadStruct(count,true));
				}else{
					rankItemsList[count].SetOtherRankingElement(item.user_name, item.event_rank, item.total_score, MiniGameRanking.MakeIconAvatarList(item.avatar_list, cCloset, this),m_TextList);
					m_LoadingList.Add( new LoadStruct(count,false));
				}
				count++;
			}
		}

      

        // ページ送りボタンの色調整
        SetPageText();
        SetShowPageButton(thisRankList.Count);

        // A value of 1 is the top of a ScrollRect, so each new page opens at its first entry.
        ScrollRect scroll = ThisWeekView.GetComponent<ScrollRect>();
        if (scroll != null)
        {
            scroll.verticalNormalizedPosition = 1.0f;
        }

        if (thisRankList.Count >= m_show_bar_num)
        {
            sBar1.SetActive(true);
        }


        _no_ranking_message.gameObject.SetActive( thisRankList.Count <= 0 );

        m_PushFlag = false;

        if (m_StartLoad) {
            SceneManager.instance.EndScreenEffect();
            m_StartLoad = false;
        } else {
            UiPop.OnNetworkConnectionEnd();
        }
        // m_StopFlag was cleared at the top of this method, so a loader started here runs until
        // the queue empties.
        if (!m_AvaterLoad)
        {
            StartCoroutine(LoadAvater());
        }
    }

    /// <summary>
    /// アイコン読み込み.
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadAvater()
    {
        // Works through m_LoadingList head first, one frame per step. It starts the head row's
        // load if that row is neither loading nor finished, and removes the head once the row
        // reports END. A head row that is still loading is checked again on the next frame, so
        // loads never overlap. The coroutine exits when the queue empties or m_StopFlag is set.
        m_AvaterLoad = true;

        if (m_LoadingList.Count > 0)
        {
            while (m_LoadingList.Count > 0 && !m_StopFlag)
            {
                yield return null;
                if (!rankItemsList[m_LoadingList[0].number].LOADING && !rankItemsList[m_LoadingList[0].number].END)
                {
                    rankItemsList[m_LoadingList[0].number].LoadAvater(m_LoadingList[0].player);
                }
                else if (rankItemsList[m_LoadingList[0].number].END)
                {
                    m_LoadingList.Remove(m_LoadingList[0]);
                }
                // 各要素の読み込みを確認
            }
        }

        m_AvaterLoad = false;
    }

    /// <summary>
    /// 読込リストの解放.
    /// </summary>
    private void ReleaseLoadingList()
    {
        // An empty queue returns here without setting m_StopFlag.
        if (m_LoadingList.Count <= 0)
        {
            return;
        }
        m_StopFlag = true;
        int count = m_LoadingList.Count;
        int i = 0;
        while (i < count)
        {
            m_LoadingList.Remove(m_LoadingList[0]);
            i++;
        }
    }

    /// <summary>
    /// プレイヤーリストの解放する
    /// </summary>
    private void ReleasePlayerList()
    {
        // Cancels other players' icon requests before the rows are reset.
        AvatarManager.instance.StopLoadOtherFaceAvatarIcon();

        // アイコンの初期化
        for (int i = 1; i < rankItemsList.Count; i++)
        {
            // The loop starts at 1, so the viewer's own row stays filled across pages.
            rankItemsList[i].Reset();
            rankItemsList[i].gameObject.SetActive(false);
        }

        ReleaseLoadingList();
    }


    /// <summary>
    /// それぞれの週のボタン処理.
    /// </summary>
    private void NonSeWeekButton()
    {
        m_NowPage = 1;

        ThisWeekView.SetActive(true);
        rankingList.SetActive(true);

        ReleasePlayerList();

        SetPlayerIcon(0);

        // スクロールバーの非表示
        sBar1.SetActive(false);
    }

	/// <summary>
	/// Page 1 hides prev and shows next only when there is more than one page. The last page hides
	/// next and shows prev, and any middle page shows both.
	/// </summary>
	private void SetShowPageButton(int count)
	{
        if (m_NowPage <= 1) {
            if (m_MaxPage > 1) {
                next_button.gameObject.SetActive(true);
            }else{
                next_button.gameObject.SetActive(false);
            }
			prev_button.SetActive (false); 
		} 
		else if (m_NowPage == m_MaxPage )
        {
			next_button.gameObject.SetActive(false);
			prev_button.SetActive (true); 
		} 
        else
        {
			next_button.gameObject.SetActive(true);
			prev_button.SetActive (true); 
		}
	}

	/// <summary>
	/// Pushs the prev button.
	/// </summary>
	public void PushPrevButton()
	{
        if (m_PushFlag) return;
        if (Input.touchCount > 1) return;
        // With 5 to 9 entries everything fits on one page, so the press is ignored.
        if (thisRankList.Count > m_show_bar_num && thisRankList.Count < m_max_page_num) return;

        // There is no bounds check here; SetShowPageButton hides the buttons at the first and last
        // page. Going from page 2 back to page 1 starts at entry 0.
        m_NowPage--;
        StartCoroutine(WaitLoading((m_NowPage - 1) * m_max_page_num, BOTTUON_TYPE.PREV));
    }

    /// <summary>
    /// Pushs the next button.
    /// </summary>
    public void PushNextButton()
 	{
        if (m_PushFlag) return;
        if (Input.touchCount > 1) return;
        if (thisRankList.Count > m_show_bar_num && thisRankList.Count < m_max_page_num) return;
        
        m_NowPage++;
        // Moving from page 1 to page 2 starts the slice at entry (2 - 1) * 10 = 10.
        StartCoroutine(WaitLoading((m_NowPage - 1) * m_max_page_num, BOTTUON_TYPE.NEXT));
    }


    /// <summary>
    /// ロードコルーチン.
    /// </summary>
    /// <param name="page_start"></param>
    /// <returns></returns>
    private IEnumerator WaitLoading(int page_start,BOTTUON_TYPE type)
    {
        // Runs the same teardown as WaitSceneChange, then rebuilds from page_start using the
        // cached list. m_StopFlag is cleared before SetPlayerIcon so that the new loader keeps
        // running.
        m_StopFlag = true;
        m_PushFlag = true;
        SoundManager.instance.sePlay(SEID.BUTTON_OK);

		while (m_AvaterLoad) {
			yield return null;
		}
		while( AvatarManager.instance.GetIconCreateReqListCount() > 0 ){
			yield return null;
		}
		int count = 0;
		while (count< rankItemsList.Count) {
			if( !rankItemsList[count].LOADING ){
				count++;
			}
			yield return null;
		}

		ReleasePlayerList();

		// アバターリリースを待つ
		while( m_LoadingList.Count > 0 ){
			yield return null;
		}

		m_StopFlag = false;
        // スクロールバー非表示
        sBar1.SetActive(false);
        SetPlayerIcon(page_start);

        // THIS_WEEK also re-shows the views and hides prev; the paging types need nothing beyond
        // the rebuild.
        switch (type)
        {
            case BOTTUON_TYPE.THIS_WEEK:
                ThisWeekView.SetActive(true);
                rankingList.SetActive(true);
                prev_button.SetActive(false);
                break;
            case BOTTUON_TYPE.NEXT:
                break;
            case BOTTUON_TYPE.PREV:
                break;
            default:break;
        }
	}

    /// <summary>
    /// アイコン移動.
    /// </summary>
    /// <param name="start"></param>
    /// <returns></returns>
    private IEnumerator MoveIcon( int start )
    {
        // Refreshes the page text one frame after starting.
        yield return null;

        SetPageText();
    }




    /// <summary>
    /// プレイヤーランキングアイテムを作成.
    /// </summary>
    public EventGameRankingElement AddPlayerRankingItem()
    {
        EventGameRankingElement element = null;
        // Called first in Start, so this row lands at index 0, the slot BuildRankingList fills
        // with the viewer's standing.
        EventGameRankingElement rank = Instantiate(rankingPlayerElement) as EventGameRankingElement;
        rank.transform.SetParent(rankingList.transform);
        rank.transform.localScale = Vector3.one;
        rank.transform.localPosition = new Vector3(0, 0, 0);
        rankItemsList.Add(rank);

        element = rank;

        return element;
    }


    /// <summary>
    /// ページテキストのセット.
    /// </summary>
    private void SetPageText()
    {
        string page = string.Empty;
        // For example, page 2 of 3 shows "2 / 3".
        page = m_NowPage.ToString() + " / " + m_MaxPage.ToString();
        m_PageText.text = page;
    }



    /// <summary>
    /// ランキングアイテムを作成.
    /// </summary>
    public EventGameRankingElement AddRankingItem(Vector3 pos)
    {
        EventGameRankingElement element = null;
        EventGameRankingElement rank = Instantiate(rankingElement) as EventGameRankingElement;
        rank.transform.SetParent(rankingList.transform);
        rank.transform.localScale = Vector3.one;
        rank.transform.localPosition = pos;
        rankItemsList.Add(rank);

        element = rank;

        return element;
    }


}
