/*
 * Runs the mini-game top screen. Start attaches the main avatar and then, through nested
 * callbacks, reads the main character, its title, its sense totals, its ranking and its mission
 * episode. It writes the results into _panel_text and into MiniGameGlobalValue for the game scene.
 * CheckFeverTimer polls for a fever campaign until _check_fever is cleared, shows or hides a fever
 * label and swaps the character line. The three buttons share m_PushFlag to ignore repeated taps.
 * StartGame checks vitality through OpenPopUpWindow, which may lead to item-use or purchase
 * popups, and then StartGameCheck asks for a game key before the scene changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Core.Scene;
using Core.Sound;
using Drasavio;
using Core.Base;

public class MiniGameTopManager : MonoBehaviour {

	/// <summary>
	/// Indexed by casting PANEL_UI members to int. The highest index used is CLOTHING_BUTTON_TEXT
	/// (18), so the scene must supply at least 19 Text entries in enum order.
	/// </summary>
	public Text[] _panel_text;
	/// <summary>
	/// One popup content object reused by every popup here. Each use calls Reset first so settings
	/// from the previous popup don't carry over.
	/// </summary>
	public CommonPopUp _pop_up;
	/// <summary>
	/// Instantiated only when the player has no recovery items and agrees to buy one. The prefab
	/// must carry a BuyItemOtherScene component, because GetComponent is called on it without a
	/// null check.
	/// </summary>
	public GameObject ItemBuyBasePrefab;

	//Panel部画像
	public Image _mini_chara;
	public GameObject _character;
    public GameObject _start_button;

    //ユーザ関連DB
    private CUser cUser;
	private CMiniGame cGame;
	private CCharacter cCharacter;
	private CIUserCharacter cUserCharacter;

	//描画関連
	public MiniGameGlassManager glass_manager;
	/// <summary>
	/// Moved by SetRibbon when points remain, and moved again to one of the two positions below
	/// when the ChkMission callback runs.
	/// </summary>
	public GameObject mission_ribbon;
	//リボンバナー座標定義
	private readonly Vector3 m_is_mission_pos = new Vector3( -206, -148, 0);
	private readonly Vector3 m_not_mission_pos = new Vector3( -635, -148, 0);

	/// <summary>
	/// Rankings above this value, or at or below zero, are shown as "--" in SetGameScreen.
	/// </summary>
	private const int _outrange_rank = 100000;	//受け取ったランク情報が範囲外の場合の表示用ランク情報

    //キャラごとのフォントの位置
    public Vector3 _fever_font_pos = new Vector3();

	/// <summary>
	/// Name of the highest title threshold reached. It stays empty if the character is below the
	/// first threshold.
	/// </summary>
	private string gameRank = string.Empty;		//称号
	private int charaID;
	private int storyProgress; 		//キャラの話進行度
	/// <summary>
	/// Replaced by the result of getGameCurrentData in OpenPopUpWindow. Only element 0 is read, as
	/// the remaining game vitality.
	/// </summary>
	private int[] dataGame = new int[2];	//ゲーム体力
	private int missionID;			//ミッションID
	/// <summary>
	/// Taken from the scenario info whose episode_info_id matches missionID. It stays 0 when none
	/// matches, and then no ribbon is shown.
	/// </summary>
	private int missionPoint;		//累計スコアミッションの発生点数

    private ModUserProfile modProfile;
    private List<CIMstEvent> mEvent;
	private List<CIMstEpisode> episodeList;
	private List<CIMstScenarioInfo> scenarioInfoList;
	private List<CIMstGameAppellation> gameAppellation;

    //ゲーム内で表示する変数
    private FontAnimationManager m_Fever;
    //フィーバーの残り時間
    private TimeSpan m_FeverTime;

    //連続でボタンを押させないためのフラグ
    bool m_PushFlag = false;

    /// <summary>
    /// Loop condition of CheckFeverTimer. StartGameCheck clears it once a game key is issued, so
    /// the loop ends after its current wait.
    /// </summary>
    public bool _check_fever = true;

	/// <summary>
	/// Indices into _panel_text. NUM is the count of text slots, not a slot itself.
	/// </summary>
	private enum PANEL_UI{
		TOP_TITLE = 0,
		TOP_TOTAL_SCORE,
		TOP_BEST_SCORE,
		TOP_RANKING,
		TOP_TITLE_TITLE,		//称号
		TOP_TITLE_TOTAL_SCORE,	//累計スコア（表示テキスト見出し）
		TOP_TITLE_BEST_SCORE,	//最高スコア（表示テキスト見出し）
		TOP_TITLE_RANKING,		//ランキング（表示テキスト見出し）

		INFO_WEAR_TITLE,		//真アバター着用センス(表示テキスト見出し)
		INFO_AVATER_TITLE,		//総合アバターセンス(表示テキスト見出し)
		INFO_INTERIA_TITLE,		//総合インテリアセンス(表示テキスト見出し)
		INFO_WEAR_SENCE,		//真アバターセンス
		INFO_AVATER_SENCE,		//総合アバターセンス
		INFO_INTERIA_SENCE,		//総合インテリアセンス

		MISSION_TEXT,			//Mission達成まで〜
		MISSION_POINT,			//Mission達成までの残りポイント
		RESTORE_MESSAGE,		//ゲーム体力回復までのメッセージ

		MESSAGE_PANEL_TEXT,		//メッセージパネル
		CLOTHING_BUTTON_TEXT,	//衣装着替えボタン

		NUM,
	}

	void Start () {

        //フラグの初期化
        m_PushFlag = false;

        //キラキラエフェクトの追加
        FlashButton.Create( transform.Find("StartButton"), FlashButton.Type.GLOSS );

		//取得用フィーバー情報
        MiniGameGlobalValue.FEVER_DETAIL = new BonusManager.FEVER_STRUCT();

		//フィーバー情報確認ルーチン走らせる
		StartCoroutine( CheckFeverTimer() );
		
		// 衣装を取得
		MonoSingleton<AvatarManager>.instance.MainAvatarCoordinate((avatar) =>
		{
            //各種リストの作成
            mEvent = new List<CIMstEvent>();
            // The lists are created before any query so they are never null, even when a query
            // returns nothing.
            episodeList = new List<CIMstEpisode>();
            scenarioInfoList = new List<CIMstScenarioInfo>();
            gameAppellation = new List<CIMstGameAppellation>();

			// Counts how many title thresholds the character has passed. It is only logged.
			int rank_num = 0;
            cUser = new CUser();
            cGame = new CMiniGame();
            cCharacter = new CCharacter();
			//排出中キャラ情報を取得してくる
            cUserCharacter = new CIUserCharacter();
			modProfile = new ModUserProfile();
            // Passed as a type filter in the scenario info master query.
            int ScenarioType = 8;


			//ゲームシナリオ情報を取得
			scenarioInfoList = DataControllerBase.GetMasterScenarioInfo(this,"type = " + ScenarioType);

			//リストの更新
			avatar.transform.SetParent(_character.transform);
			avatar.transform.localPosition = new Vector3(0, 0, 0);
			// Places the avatar at the origin of _character and scales it up 55 times.
			avatar.transform.localScale = Vector3.one * 55;

			// ロードの待ち時間を有効に設定する
			MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();

			// Every later step depends on charaID, so it all runs inside this callback.
			cUser.getMainCharacter(this, delegate(CIUserCharacter result) {
                charaID = result.id;
                cUserCharacter = cCharacter.getCharacterInfo(charaID);

                //称号情報の取得
                gameAppellation = DataControllerBase.GetMasterGameAppellation(this);

                // Assumes ascending unit_value order. Counting stops at the first threshold not
                // reached. For example, with thresholds 0, 100 and 500 and a value of 250,
                // rank_num ends at 2 and gameRank takes the second name.
                for (int z = 0; z < gameAppellation.Count; z++) {
                    if (cUserCharacter.game_unit_value >= gameAppellation[z].unit_value) {
                        rank_num = rank_num + 1;
						Debug.Log( rank_num.ToString() );
						gameRank = gameAppellation[ z ].name;
					} else {
                        break;
                    }
                }

                //イベントお知らせのバナーを表示
                int EventType = 3;
                // Passed as a type filter for the event query. The result goes to SetGameScreen
                // but is not displayed there.
                mEvent = DataControllerBase.GetMasterEvent(this, "type = " + EventType);

				//センス表示
				//Closet CLASSから取得してくる
				CCloset cCloset = new CCloset();                
                CRoom   cRoom = new CRoom();

				//カレアバターセンス
				int kare_point = 0;

				// These callbacks only assign locals that start at 0. SetInfoPanle shows whatever
				// values they hold when it runs.
				cCloset.countCloset( this, 2, 2, delegate( int res ) {
					kare_point = res;
				} );

				//すべてのアバターセンス
				int total_point = 0;

				cCloset.countCloset( this, 1, 0, delegate( int res ) {
					total_point = res;
				} );

				//インテリアセンス
				int total_interia = 0;
				cRoom.getTotalSense(this, delegate( int res ) {
					total_interia = res;
				});

                //センス値一覧パネルの描画
                SetInfoPanle(kare_point, total_point, total_interia);

				//パネルの表示に必要な情報をアーカイブから受け取り
				cGame.GetRankInfo(this, delegate(CIUserGameRankInfo res) {
					// When the rank info is null, the top panel texts, the headings and the
					// character line are not set.
					if (res != null) {
						SetGameScreen (charaID, gameRank, cUserCharacter.game_total_point, cUserCharacter.game_max_point, res.week_rank, mEvent);
					}
				});

				storyProgress = cUserCharacter.story_progress;//サーバからゲームをした回数受け取り

				//キャラクターの台詞を表示
				episodeList = DataControllerBase.GetMasterEpisode("character_id = " + charaID);

				//ミッションのチェックstoryProgressに応じて表示するエピソードIDを取得
				if (storyProgress == 0) {
					// Progress 0 uses the first episode, so the episode list must be non-empty
					// here.
					missionID = episodeList[0].scenario_info_id;
				} else {
					// The last matching episode wins. If none matches, missionID keeps its
					// previous value, which starts at 0.
					for (int k = 0; k < episodeList.Count; k++) {
						if (episodeList[k].episode_progress == storyProgress) {
							missionID = episodeList[k].scenario_info_id;
						}
					}
				}

				//EpisodeIDごとにミッションポイントを取得
				for (int i = 0; i < scenarioInfoList.Count; i++) {
					if (scenarioInfoList[i].episode_info_id == missionID) {
						missionPoint = scenarioInfoList[i].value;
					}
				}

				//現在の累計スコアを MiniGameGlobalValue.GAME_PLAYER_POINT  に設定
				MiniGameGlobalValue.GAME_PLAYER_POINT = cUserCharacter.game_total_point;
                //ゲーム画面で使用するキャラクターIDを設定                
                MiniGameGlobalValue.CHARA_ID = cUserCharacter.id;

				//ミッションポイントが登録されており、かつ累計ポイントが達していない場合　リボンを表示して、残りポイントを表示する
				if (missionPoint != 0 && missionPoint - cUserCharacter.game_total_point  >= 0) {
					SetRibbon (missionPoint - cUserCharacter.game_total_point);
				}

				//メインキャラのWebフォトを取得
				_mini_chara.sprite = LoadCharaImage.LoadCharaSprite(LoadCharaImage.TYPE.MiniChara, charaID);
				// Cleared before the mission check so that only an uncleared game-type mission can
				// set it true.
				MiniGameGlobalValue.MISSION_FLAG = false;

				MonoSingleton<EpisodeManager>.instance.ChkMission((resultType, episode, scenarioInfos) =>
				{
					// Defaults to the position for no mission. It changes only when both
					// conditions hold.
					var mission_pos = m_not_mission_pos;
					if ( resultType == EpisodeManager.eMissionClearType.NotClear
					  && MonoSingleton<EpisodeManager>.instance.ChkMissionType( scenarioInfos ) == EpisodeManager.eMissionType.Game )
					{ 
						mission_pos = m_is_mission_pos;
						MiniGameGlobalValue.MISSION_FLAG = true;
					}
					mission_ribbon.transform.localPosition = mission_pos;
					
					//画像のロード中にシーンが移行すると、ロード中の画像の情報を引っ張ろうとするので
					StartCoroutine(CheckLoadBanner());

				});
			});
		});

    }

	//ロードがうまくいかずに生成時にもたつく場合はここでマスクを生成してローディング中の表示に戻っておく
	private IEnumerator CheckLoadBanner(){
		//1フレーム待つ
		yield return null;
		// Waits one frame and then ends the screen effect, so the scene isn't left behind a
		// loading mask.
		CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
	}

    //ゲームランキング遷移
    public void ChangeSceneToGameRanking()
    {
        //シーン変更中ならreturn
        if (CachedMonoSingleton<SceneManager>.instance.IsChange)
        {
            // Taps during a scene change are ignored.
            return;
        }

        //タッチ数チェック
        if (Input.touchCount > 1)
        {
            // Multi-touch taps are ignored.
            return;
        }

        //連打でボタンを押したときの処理
        if (m_PushFlag)
        {
            return;
        }       
		// Set before the transition call and not cleared in this method.
		m_PushFlag = true;

		//サウンド鳴らす
        MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);

		CachedMonoSingleton<AppManager>.instance.menu_btn_game_ranking();
    }

    //メニュー画面遷移
    public void ChangeSceneToCloset()
    {
        //シーン変更中ならreturn
        if (CachedMonoSingleton<SceneManager>.instance.IsChange)
        {
            // The same three guards as the ranking button, in the same order.
            return;
        }

        //タッチ数チェック
        if (Input.touchCount > 1)
        {
            return;
        }

        //連打でボタンを押したときの処理
        if (m_PushFlag)
        {
            return;
        }
        m_PushFlag = true;

		//男性アバターで起動する旨を記録
		CHash.Add(chash_key.CLOSET_START_MALE_AVATAR, 1);

        // クローゼットからの処理なので通常特集から
        CachedMonoSingleton<SceneManager>.instance.AddChangeSceneParam("CLOSET_FROM_GAME", null);

        //サウンド鳴らす
        MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);

        // The scene parameter and the CHash entry are set before this call so the closet scene can
        // read them.
        CachedMonoSingleton<AppManager>.instance.menu_btn_closet();
    }

    //ゲーム開始処理
    public void StartGame()
    {
        //シーン変更中ならreturn
        if (CachedMonoSingleton<SceneManager>.instance.IsChange)
        {
            return;
        }

        //タッチ数チェック
        if (Input.touchCount > 1)
        {
            // Checked before the sound and the vitality check. Note that the sound plays even when
            // the vitality check then fails.
            return;
        }
 
        //サウンド鳴らす
        MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);

        //ポップアップチェック(選択アイテムの種類)
        if (!OpenPopUpWindow())
        {
            // A false result means a popup is now handling the missing vitality. The flag is
            // cleared so a later tap, or the popup's own path, can start the game.
            m_PushFlag = false;
            return;
        }    

        //連打でボタンを押したときの処理
        if (m_PushFlag)
        {
            return;
        }
        m_PushFlag = true;

        // Reached only when vitality is available and no start is already in flight.
        StartGameCheck();
    }

	//フィーバー残り時間チェックルーチン
	private IEnumerator CheckFeverTimer()
	{
        // Reset to one second on each pass. If the fever callback has run by the time
        // WaitForSeconds is built, the wait becomes the remaining fever time.
        float wait = 0;
		while( _check_fever )
		{
			wait = 1;
			if( m_Fever == null ){
				// Queried only while no fever label exists, so a shown label is never duplicated.
				CachedMonoSingleton<BonusManager>.instance.CheckGameFever( res => {
					//時間が0秒以上残っていたら
					if( res.span.TotalSeconds > 0 ){
						//メンバ変数に保持
						m_FeverTime = res.span;
						// SetCharacterText reads bonus_id from this stored campaign to fill in the
						// multiplier.
						MiniGameGlobalValue.FEVER_DETAIL.campaign = res.campaign;
						//wait時間を上書き
						wait = ( float )m_FeverTime.TotalSeconds;
						//フィーバー文字を出現させる
						m_Fever = CachedMonoSingleton<AppManager>.instance.GetFeverObject( _start_button.transform, _fever_font_pos );
                        //フィーバー中文字を切り替える
                        SetCharacterText();
					}else{
						// Clears the campaign type when no fever time remains.
						MiniGameGlobalValue.FEVER_DETAIL.campaign.type = 0;
					}
				});
			}
			
			//指定時間待つ
			yield return new WaitForSeconds(wait);
			
			//フィーバー中なら
			if( m_Fever != null ){	
				//フィーバー文字を消す
				Destroy( m_Fever.gameObject );
				// The label stays for the whole wait and is then removed. For example, with 90
				// seconds left the label shows for 90 seconds, is destroyed, and the next pass
				// queries again.
				m_Fever = null;
                //フィーバー中文字を切り替える
                SetCharacterText();
            }
		}
	}

	// ゲームスタートチェック(ゲーム体力)
	private void StartGameCheck(){
		//ゲーム体力が選択されているときのみ発動
		cGame.StartMiniGame(this, delegate( CIGameStartInfo result ) {
			// A null result only releases the push flag.
			if (result != null) {
				// A result code of 0 means the start was accepted. Any other code releases the
				// flag.
				if( (int)result.result_code == 0 ) {
					//通信中のポップアップ
					UINetworkPopup network = new UINetworkPopup();
					network.OnNetworkConnectionStart();

					// The game scene uses this key to run the game.
					MiniGameGlobalValue.GAME_KEY = result.game_key;									//ゲームキーはここで発行されており、ゲームキーを使ってゲームを开始する

					MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK2);

					//フィーバー情報取得ルーチン止める
					_check_fever = false;

					// The fever loop is stopped before leaving the scene, so the coroutine ends
					// after its current wait.
					CachedMonoSingleton<AppManager>.instance.menu_btn_mini_game();
				} else {
					m_PushFlag = false;

					// The retry popup appears only when GAME_KEY equals string.Empty.
					if ( MiniGameGlobalValue.GAME_KEY == string.Empty ) {
						UICommonButton.ButtonAction retryAction = delegate() {
							// Retrying reloads this top scene with a fade and destroys the current
							// scenes.
							CachedMonoSingleton<SceneManager>.instance.ChangeScene(global::SceneList.eScene._MiniGame_Top, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true );
							return true;
						};
						
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "Game", "通信に失敗しました。\nリトライしてください。", null, retryAction);
					}
				}
			} else {
				m_PushFlag = false;
			}
		});
	}

    //ゲーム体力無
    //アイテム選択ポップアップを表示する場合はfalseを返す
    private bool OpenPopUpWindow()
    {
		// A new profile is built on each call, so the vitality figures are current.
		modProfile = new ModUserProfile();
        dataGame = DataCommon.getGameCurrentData(modProfile.GameVitality, modProfile.GameVitalityUpdate);
		// Used as the master item id and also matched against the effect_type of user items.
		int recovery_item_id = 2;
		string	vital_name = "Game体力";

        //ゲーム体力回復アイテム種別の取得
        List<CIMstItem> CIMstitems = new List<CIMstItem>();
		CIMstitems = DataControllerBase.GetMasterItem(this, "id = " + recovery_item_id);
        // Reads index 0 without a check, so the master data must contain this item.
        string item_name = CIMstitems[0].name;

        // Zero or less means no play is left, so the review and item flows begin. Otherwise the
        // method returns true at once.
        if (dataGame[0] <= 0)
        {
            //ゲーム体力があと0回分の場合レビュー渡しているか確認して、渡してない場合はレビューを開く
            CachedMonoSingleton<AppManager>.instance.CreateReviewPopup(CONFIG.REVIEW_POPUP_GAME_END_ENABLE);

            CItem UserItem = new CItem();
            // The item fetch is asynchronous. The method has already returned false by the time
            // this runs.
            UserItem.getUserItems(this, (List<CIUserItem> userItems) => {
                int itemNum = 0;
                int itemId = 0;

                // Sums the values of all matching stacks, and itemId keeps the last match. For
                // example, stacks of 3 and 2 give itemNum 5 and the second stack's id.
                for (int i = 0; i < userItems.Count; i++)
                {
                    if (userItems[i].effect_type == recovery_item_id)
                    {
                        itemId = userItems[i].id;
                        itemNum = itemNum + userItems[i].value;
                    }
                }

                // Items owned means the use prompt is offered. None owned means the purchase
                // prompt is offered.
                if (itemNum > 0)
                {
                    //アイテムの使用確認ポップアップを出すために受け渡すパラメータ
                    MonoSingleton<UseItemManager>.instance.OpenItemUsePopupSimple("Game", string.Format("{0}がありません。\nアイテムを使用して回復しますか？", vital_name), Constants.ITEM_EFECT_TYPE.RECOVER_GAME_VITALITY, itemNum, dataGame[0], delegate(int itemUseNum)
					{
						//アイテムを使用して回復するかどうか使用選択ポップから渡ってくる
                        //ゲーム体力がMAXならアイテム使用しない
                        if (!UserItem.CheckVital(Constants.ITEM_EFECT_TYPE.RECOVER_GAME_VITALITY)){

                            //アイテム使用
                            UserItem.useItem(this, itemId, Constants.ITEM_EFECT_TYPE.RECOVER_GAME_VITALITY, itemUseNum, 0, delegate (bool result)
                            {
                                // A false result only releases the push flag.
                                if (result == true)
                                {
                                    // The count left is the owned total minus the number used. For
                                    // example, with 5 owned and 2 used, it shows 3.
                                    string message = string.Format("{0}を\n{1}つ使って体力を{2}回復しました。\n残り\u3000\u3000:\u3000{3}個", item_name, itemUseNum, itemUseNum, itemNum - itemUseNum);
                                    _pop_up.Reset();
                                    _pop_up.SetText(message);
                                    _pop_up.SetTextAnchor(TextAnchor.MiddleLeft);
                                    _pop_up.SetPosition(new Vector3(35.0f, 0.0f, 0.0f));
                                    _pop_up.SetHeight(150.0f);

                                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "Game", message, _pop_up, delegate ()
                                    {
                                        modProfile = new ModUserProfile();

                                        //ゲーム体力表示ガラス更新
                                        glass_manager.ResetVitalParameter();

                                        // Starts the game directly after recovery, without the
                                        // guards in StartGame.
                                        StartGameCheck();
                                        return true;
                                    }, null);
                                } else
                                {
                                    // On failure the flag is released so the player can tap again.
                                    m_PushFlag = false;
                                }
                            });
                        }
                        else
                        {
                            // Reached when vitality is already full, so nothing is used.
                            _pop_up.Reset();
                            _pop_up.SetText(string.Format("{0}は最大のため、アイテムの使用はできません。", "現在のGame体力"));
                            _pop_up.SetTextAnchor(TextAnchor.MiddleLeft);
                            _pop_up.SetFontSize(25);
                            _pop_up.SetHeight(70.0f);

                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "アイテム使用エラー", string.Empty, _pop_up, delegate ()
                            {
                                m_PushFlag = false;
                                return true;
                            }, null);

                        }                        

                        // Returning true lets the use-item popup close.
                        return true;
                    }, null);
                }
                else
                {
                    //ゲーム体力を回復するテキストを表示
                    _pop_up.Reset();
                    // The same text goes into _pop_up and into the template message.
                    _pop_up.SetText("体力が足りません。\n" + string.Format("{0}を購入しますか？", item_name));
                    _pop_up.SetTextAnchor(TextAnchor.MiddleCenter);
                    _pop_up.SetHeight(100.0f);

                    //アイテムが足りない時の処理
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "Game", "体力が足りません。\n" + string.Format("{0}を購入しますか？", item_name), _pop_up, delegate()
					{
						//ゲーム体力回復アイテムを購入する
						GameObject buyObject = Instantiate(ItemBuyBasePrefab) as GameObject;
						// The component lookup assumes the prefab carries BuyItemOtherScene.
						BuyItemOtherScene Buy = buyObject.GetComponent<BuyItemOtherScene>();
                        // The first callback is empty. The second refreshes the vitality display
                        // and the profile but does not start the game.
                        Buy.BuyItem(recovery_item_id, delegate () { },
						delegate() {
                            //ゲーム体力表示ガラス更新
                            glass_manager.ResetVitalParameter();

                            modProfile = new ModUserProfile();
                        });
						return true;
					}, null);
                }
            });
			// Always returns false synchronously in this branch, whatever the popups later decide.
			return false;
		}
        
        // Enough vitality, so StartGame may go on to StartGameCheck.
        return true;
    }

	//必要な情報のセット

	public void SetGameScreen(int character_id, string title, int resultPoint, int topRank, int ranking, List<CIMstEvent> banner_name) {
        //称号
		_panel_text[(int)PANEL_UI.TOP_TITLE].GetComponent<Text>().text = string.Format("<color=#ffff00>{0}</color>", title);
		//累計スコア
		_panel_text[(int)PANEL_UI.TOP_TOTAL_SCORE].text = string.Format("<color=#ffff00>{0}</color>", resultPoint);
		//歴代最高スコア
		_panel_text[(int)PANEL_UI.TOP_BEST_SCORE].GetComponent<Text>().text =  string.Format("<color=#ffff00>{0}</color>", topRank);


		//見出しと値
		_panel_text[(int)PANEL_UI.TOP_TITLE_TITLE].GetComponent<Text>().text =  "称号";
		// The heading texts are set from code each time the screen is filled.
		_panel_text[(int)PANEL_UI.TOP_TITLE_RANKING].GetComponent<Text>().text= "Ranking";
		_panel_text[(int)PANEL_UI.TOP_TITLE_TOTAL_SCORE].text = "累計Score";
		_panel_text[(int)PANEL_UI.TOP_TITLE_BEST_SCORE].text = "最高Score";

		//見出しと値
		_panel_text[(int)PANEL_UI.INFO_WEAR_TITLE].text =  "彼アバター着用センス";
		_panel_text[(int)PANEL_UI.INFO_AVATER_TITLE].text =  "総合アバターセンス";
		_panel_text[(int)PANEL_UI.INFO_INTERIA_TITLE].text =  "総合インテリアセンス";

        //ミッションまでの残り点数
        _panel_text[(int)PANEL_UI.MISSION_TEXT].text = "Mission達成まで ";

        //ゲーム体力回復までの残りの時間
        _panel_text[(int)PANEL_UI.RESTORE_MESSAGE].text = "Game体力回復まであと";

        //キャラクターの台詞を照精予
        SetCharacterText();

		//順位が圏外ならば圏外の情報セット、ランク情報がNULLならば--を表示
		string displayRanking = string.Empty;
		// Out of range or missing ranks show "--". For example, 100001 and 0 both give "--", and
		// 42 gives "42位".
		if (ranking > _outrange_rank || ranking <= 0) {
			displayRanking = "--";
		} else {
            displayRanking = ranking.ToString();
		}

		// The rank is wrapped in yellow rich-text markup with a rank suffix.
		_panel_text[(int)PANEL_UI.TOP_RANKING].GetComponent<Text>().text = string.Format("<color=#ffff00>{0}位</color>", displayRanking);

        //衣装着替えボタンのテキスト変更
        _panel_text[(int)PANEL_UI.CLOTHING_BUTTON_TEXT].text = "カレアバターを着替える";
    }

    /// <summary>
    /// Picks the line from charaID and whether a fever label exists. Ids other than 1 to 5 leave
    /// the text empty.
    /// </summary>
    private void SetCharacterText() {
        string message = string.Empty;

        //フィーバー中かどうかを調べてメッセージを変更する
        if (m_Fever != null)
        {
            // Each fever line has a {0} slot for the multiplier.
            switch (charaID)
            {
                case 1: //榛名
                   message = ("Fever中は、俺が{0}倍で\n落ちてくる。Score獲得の\n大チャンスだな!\nがんばるお前をずっと\n見ていたい。");
                    break;
                case 2: //芳雄
					message = ("Fever中って、オレが\nいつもの{0}倍になるよ。\nつなげやすくなるから、\n高得点を狙えるね!\nがんばる姿好きだよ。");
                    break;
                case 3: //キョウジ
					message = ("今が大チャンス!Fever中は\n俺が{0}倍や!Scoreアップは\n今が狙い目!めちゃめちゃ\n応援してるからがんばりや");
                    break;
                case 4: //ゆうすけ
                    message = ("Scoreアップなら……\n今Gameするのがオススメ。\n僕が{0}倍で落ちてくるよ。\nたくさんつなげてね。\nがんばる君が好きだよ!");
                    break;
                case 5: //悠太
                    message = ("知ってるよな？\n今、Fever中ってこと。\nいつもよりオレが{0}倍だぞ\nさっさとつなげて、高得点\n狙えよ!応援してやるから");
                    break;
                default:
                    break;
            }
            // Integer division by 100. For example, a bonus_id of 300 gives 3, and 250 gives 2.
            int charaFeverNum = MiniGameGlobalValue.FEVER_DETAIL.campaign.bonus_id;
            charaFeverNum = charaFeverNum / 100;
            // With an unknown charaID the format string is empty, so the result is empty too.
            message = string.Format(message, charaFeverNum);
        } else
        {            
            // Lines shown when no fever label exists.
            switch (charaID)
            {
                case 1: //榛名
                    message = ("この服もお前の好みか？\nお前にコーディネート\nされてるコトが嬉しいって\n知ってるよな？");
                    break;
                case 2: //芳雄
                    message = ("いつも俺のために\nコーディネートしてくれて\nありがとう！\nホントは毎日して欲しい～");
                    break;
                case 3: //キョウジ
                    message = ("その服めっちゃめちゃ\n気に入ってるねん!\nまた、違う服も選んで!\nお前のセンス最高やな!");
                    break;
                case 4: //ゆうすけ
                    message = ("僕の好みをわかってくれる\n女性は君だけだよ。\nこれからもずっと、素敵な\n服を選んで欲しいな。");
                    break;
                case 5: //悠太
                    message = ("お前が選ぶファッション\n嫌いじゃない。\nこれからも、俺の服だけ\n選んでればいいんだよ!");
                    break;
                default:
                    break;
            }
        }
        // Called from SetGameScreen and from both fever label transitions, so the text follows the
        // fever state.
        _panel_text[(int)PANEL_UI.MESSAGE_PANEL_TEXT].text = message;
    }

	//	センス値一覧パネル
	private void SetInfoPanle( int wearSense, int avatarSense, int interiorSense ) {
        //彼アバター
        _panel_text[(int)PANEL_UI.INFO_WEAR_SENCE].text = string.Format("<color=#ffff00>{0}</color>", wearSense);
		//総合アバター
		_panel_text[(int)PANEL_UI.INFO_AVATER_SENCE].text = string.Format("<color=#ffff00>{0}</color>", avatarSense);
		//インテリア
		_panel_text[(int)PANEL_UI.INFO_INTERIA_SENCE].text = string.Format("<color=#ffff00>{0}</color>", interiorSense);
	}

	//ミッションリボン表示位置を調整して、ポイントを表示
	private void SetRibbon( int point ){
		//リボンの座標を変える
		mission_ribbon.transform.localPosition = new Vector3( 98, -288, 0);

		//ポップ用ポイントパネルに値を入れながら表示
		_panel_text[(int)PANEL_UI.MISSION_POINT].text	= string.Format("<color=#ffff00>{0}pt</color>", point.ToString());
	}
}
