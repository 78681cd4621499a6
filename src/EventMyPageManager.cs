/*
 * Drives the event my page. It loads the scene texts, fetches the user and event-user data, wires
 * the page buttons and refreshes the game vitality counter every frame. Every button handler goes
 * through MainAction, which lets one action run and then holds a lock until ActionOk releases it
 * and re-enables the header menu. Alongside this, CheckFever polls the bonus manager and shows an
 * EventMyPageFever popup while a fever is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using Core;
using Core.Base;

public class EventMyPageManager : EventSceneManagerBase {
	public enum TEXT_ID {
		FEVER_TEXT,
		NUM
	}

	private CUser cUser;
	private CIUserProfile userProfile;
	private CIUserEvent UserEventProfile;

	[SerializeField]
	private MyPageObject RightBase;
	[SerializeField]
	private MyPageObject LeftBase;

	/// <summary>
	/// キャラクター画像
	/// </summary>
	public Sprite[ ] CharacterImageList;
	/// <summary>
	/// 左下のキャラクター
	/// </summary>
	public Image CharacterImageObj;
	/// <summary>
	/// キャラクター情報イメージ
	/// </summary>
	public Sprite[ ] CharacterInfoImageList;

	UINumManager numManager;
	int GameVitalityUpdateTime = 0;
	int GameVitality = 0;

	UIEventHeader m_UIHeader;

	/// <summary>
	/// Set by MainAction and cleared by ActionOk; while it is true, further button presses are
	/// ignored.
	/// </summary>
	bool ActionFlg = false;

	bool isRight = true;

	/// <summary>
	/// フィバーのチェック
	/// </summary>
	public bool _check_fever = true;

	/// <summary>
	/// イベントマイページ用のフィバー
	/// </summary>
	public EventMyPageFever _mypage_fever_obj;
	/// <summary>
	/// 告知Popup
	/// </summary>
	public FeverStartAnnounce _announce_popup;
	
	/// <summary>
	/// The fever popup being shown; CheckFever creates it and destroys it after its wait.
	/// </summary>
	EventMyPageFever m_FeverObj = null;

	[System.Serializable]
	class MyPageObject {
		public GameObject BaseObject;
		public Button BtnEventSelect;
		public Button BtnEventShop;
		public Button BtnEventGame;
		public Button BtnEventEpisode;
		public Button BtnEventInfo;
		public Button BtnEventCloset;
		public GameObject PresentBox;
		public GameObject Bannar;
	}

	// Use this for initialization
	void Start ()
	{
		// Texts are loaded first because CheckFever reads the fever text from m_TextList.
		InitText();

		cUser = new CUser();
		cUser.getUserProfile( this, result => userProfile = result );

		CEvent cEvent = new CEvent();
		cEvent.GetEventUser( this, CachedMonoSingleton<EventManager>.instance.NowEntryEvent, result =>
		{
			UserEventProfile = result;
		} );


		SetRightLeft();

        // Main character ids count from 1, so id 1 selects the first sprite; the info button image
        // uses the same offset.
        CharacterImageObj.sprite = CharacterImageList[UserEventProfile.main_character_id - 1];
		
		StartCoroutine( CheckFever() );
	}

	private void SetRightLeft(  )
	{
		// Only RightBase is wired here, matching isRight, which ActivePresentBox uses to pick the
		// base.
		ButtonActionsSet(RightBase);
		GameStatusSetUp( RightBase );

		CachedMonoSingleton<SceneManager>.instance.EndScreenEffect( );
	}

	private void ButtonActionsSet( MyPageObject MyPageObj )
	{
		MyPageObj.BtnEventShop.onClick.AddListener( delegate()
		{
			MainAction( delegate()
			{
				CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventShopTop();
			} );
		} );
		MyPageObj.BtnEventGame.onClick.AddListener( delegate()
		{
			MainAction( delegate()
			{
				CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventGameTop();
			} );

		} );

		// Three cases decide the episode buttons. In the character-select tutorial state, the
		// select button starts the episode. Once the event episode is cleared, it runs
		// RoundEpisode and releases the lock through ActionOk. Otherwise the episode button is
		// shown instead.
		if ( CachedMonoSingleton<EventManager>.instance.NowState() == EventManager.eTutorialSate.CHARACTER_SELECT )
		{
			MyPageObj.BtnEventSelect.gameObject.SetActive( true );
			MyPageObj.BtnEventEpisode.gameObject.SetActive( false );
			MyPageObj.BtnEventSelect.onClick.AddListener( delegate()
			{
				MainAction( delegate()
				{
					CachedMonoSingleton<EventManager>.instance.StartEventEpisode( CachedMonoSingleton<EventManager>.instance.NowState() );
				} );
			} );
		}
		else if ( CachedMonoSingleton<EventManager>.instance.CheckEventEpisodeClear() )
		{
			MyPageObj.BtnEventSelect.gameObject.SetActive( true );
			MyPageObj.BtnEventEpisode.gameObject.SetActive( false );
			MyPageObj.BtnEventSelect.onClick.AddListener( delegate()
			 {
				 MainAction( delegate()
				 {
					 CachedMonoSingleton<EventManager>.instance.RoundEpisode( () =>
					 {
						 ActionOk();
					 } );
				 } );
			 } );
		}
		else
		{
			MyPageObj.BtnEventSelect.gameObject.SetActive( false );
			MyPageObj.BtnEventEpisode.gameObject.SetActive( true );
			MyPageObj.BtnEventEpisode.onClick.AddListener( delegate()
			{
				MainAction( delegate()
				{
					// With entry done and a character chosen, the event scenario plays and its
					// button returns to the event my page; otherwise the episode flow starts from
					// the current tutorial state.
					if ( CachedMonoSingleton<EventManager>.instance.CheckEventEntry() && CachedMonoSingleton<EventManager>.instance.CheckEventCharacterSelect() )
					{
						EpisodeManager.instance.StartEventScenario( false, new UICommonButton.ButtonAction( () =>
						{
							CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMyPage();
							return true;
						} ), true );
					}
					else
					{
						CachedMonoSingleton<EventManager>.instance.StartEventEpisode( CachedMonoSingleton<EventManager>.instance.NowState() );
					}
				} );
			} );
		}

		MyPageObj.BtnEventInfo.GetComponent<Image>().sprite = CharacterInfoImageList[ UserEventProfile.main_character_id - 1 ];

		MyPageObj.BtnEventInfo.onClick.AddListener( delegate()
		{
			MainAction( delegate()
			{
				CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventFavor();
			} );
		} );

		// The closet button is optional on a base, so it is wired only when assigned.
		if( MyPageObj.BtnEventCloset != null ) {
			MyPageObj.BtnEventCloset.onClick.AddListener( delegate()
			 {
				 MainAction( delegate()
				  {
					  CachedMonoSingleton<AppManager>.instance.menu_btn_closet();
				  } );
			 } );
		}
	}
	
	private void GameStatusSetUp( MyPageObject MyPageObj )
	{
		numManager = MyPageObj.BtnEventGame.transform.parent.GetComponentInChildren<UINumManager>();
		Debug.Log( MyPageObj.BtnEventGame.transform.parent );
		// Five matches the upper clamp in UpdateGameStatus.
		numManager.MaxCount = 5;
		GameVitality = UserEventProfile.game_vitality;
		GameVitalityUpdateTime = UserEventProfile.game_vitality_update;

	}

	// Update is called once per frame
	void Update ()
	{
		UpdateGameStatus();
	}

	private void UpdateGameStatus()
	{
		// Skipped until the data storage reports it is initialised.
		if ( CachedMonoSingleton<DataStorage>.instance.IsInit )
		{
			// The first element of the computed data is taken as the current count and clamped to
			// 0 through 5, so it never exceeds MaxCount.
			int[]temp = DataCommon.getGameCurrentData( GameVitality, GameVitalityUpdateTime );
			int Num = temp[0];
			if ( Num < 0 )
			{
				Num = 0;
			}
			if ( Num > 5 )
			{
				Num = 5;
			}
			numManager.NowCount = Num;
		}
	}

	//---------------------
	//プレゼントボックスの実態を有効にする
	//---------------------
	public void ActivePresentBox()
	{
		if ( isRight )
		{
			RightBase.PresentBox.SetActive( true );
		}
		else
		{
			LeftBase.PresentBox.SetActive( true );
		}
	}

	UIEventHeader mUIHeader
	{
		get
		{
			// Loaded on first access and cached afterwards.
			if ( m_UIHeader == null )
			{
				m_UIHeader = ( UIEventHeader )CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts( UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.Normal );
			}
			return m_UIHeader;
		}
	}

	public void MainAction( Action act )
	{
		//ボタン禁止
		if ( !ActionFlg && !CachedMonoSingleton<SceneManager>.instance.IsChange )
		{
			ActionFlg = true;
			Debug.Log( "ActionFlg = true;" );
			//メニュー禁止
			mUIHeader.GlobalMenuButtonState( false );
			act();
		}
	}

	public void ActionOk()
	{
		Debug.Log( "ActionOk" );
		ActionFlg = false;
		//メニュー許可
		mUIHeader.GlobalMenuButtonState( true );
	}

	/// <summary>
	/// フィーバーかどうかチェック
	/// </summary>
	/// <returns>フィーバーの時出します</returns>
	IEnumerator CheckFever() {
		float wait = 0f;
		while( _check_fever ) {
			// Each pass waits one second by default. If the fever callback has run by the time of
			// the yield, the wait becomes the fever's remaining seconds, so the popup stays for
			// the whole fever.
			wait = 1f;
			if( m_FeverObj == null ) {
				CachedMonoSingleton<BonusManager>.instance.CheckGameFever( ( BonusManager.FEVER_STRUCT res ) => {
					if( res.span.TotalSeconds > 0.0 ) {
						wait = ( float )res.span.TotalSeconds;
						if( _mypage_fever_obj != null ) {
							m_FeverObj = Instantiate( _mypage_fever_obj ) as EventMyPageFever;
							m_FeverObj.transform.SetParent( transform );
							m_FeverObj.transform.localScale = Vector3.one;
							// The campaign's bonus_id is the value Create divides by 100 for
							// display.
							m_FeverObj.Create( res.span, m_TextList[ ( int )TEXT_ID.FEVER_TEXT ].text, res.campaign.bonus_id );
						}
						else {
							Debug.LogError( "オブジェクトがありません" );
						}
					}
				}, CachedMonoSingleton<EventManager>.instance.NowEntryEvent );
			}
			yield return new WaitForSeconds( wait );
			if( m_FeverObj != null ) {
				// Unity's null check reports the popup as null once the destruction takes effect,
				// so a later pass can query the bonus manager again.
				Destroy( m_FeverObj.gameObject );
			}
		}
	}
}
