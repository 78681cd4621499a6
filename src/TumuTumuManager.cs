/*
 * Runs a timed chain-matching minigame: same-named pieces drop into a container, and the player
 * drags across touching pieces of one kind to clear them and score. A state machine (Wait, Ready,
 * GameNow, TimeUp, Result) is advanced only through SetState, which runs each state's one-time
 * Start_ method, while Update calls the matching Update_ method every frame. During play,
 * Update_GameNow spawns pieces, counts the timer down and routes pointer input to OnDragStart,
 * OnDragging and OnDragEnd. Those methods share removeList, firstBall, lastBall and nearList with
 * the self-restarting coroutines NearCheckUpdate and CheckNearTumu. Cleared chains feed the
 * AddScore queue, which Update drains into Score one entry at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
using Drasavio;
using Core.Base;
using Core.Extension;
using Core.Scene;
using Core.Atlas;
using Core.Sound;
using UniRx;
using UniRx.Triggers;
public class TumuTumuManager : CachedMonoSingleton<TumuTumuManager> {
	//消えるのに必要な最低個数
	private const int MIN_TUMU_NUM = 3;

	//超えるとボーナス加算
	private const int OVER_STD_NUM = 5;

	//生成個数
	private const int DEFAULT_CREATE_W = 6;
	/// <summary>
	/// With DEFAULT_CREATE_W this gives the 6 by 7 starting grid that StartCreate fills.
	/// </summary>
	private const int DEFAULT_CREATE_H = 7;

	//最大生成個数
	private const int MAX_TUMU_NUM = DEFAULT_CREATE_W * DEFAULT_CREATE_H;

	//5個超え毎のボーナス
	private const int OVER_BONUS_SCORE = 800; 

	//風の力
	private const float POWER_MAX = 20.0f;
	/// <summary>
	/// Bounds of the random impulse that Wind gives each body, drawn per body between 9 and 20.
	/// </summary>
	private const float POWER_MIN = 9.0f;

	//使用可能までの間隔
	private const float m_use_wind_space = 0.3f;

	//bgm切り替え値
	public const float TIME_COUNT = 30.0f;

	//混ぜる敷居
	private const int STD_BONUS_NUM = 7;

	//色
	private const float _color_value = 0.7f;

	//待機時スポーン回転スピード
	private const float SpwenRotatePower = 320f;

	//消えた時のSE切り替え個数
	private const int MinDisappair_C = 6;
	private const int MinDisappair_B = 8;
	/// <summary>
	/// Deletion-sound thresholds are compared against the zero-based index of the piece being
	/// removed, not against the chain length.
	/// </summary>
	private const int MinDisappair_A = 10;

	//確率の最大値
	private const float m_MaxPercent = 100f;

	/// <summary>
	/// Reused as the body of the yes/no confirmation opened from the pause menu's back-to-top
	/// button.
	/// </summary>
	public CommonPopUp _pop_up;

	//MonoBehaviour参照
	public GameObject result_1;

	public GameObject hexagon;
	public Sprite[] images;
	public GameObject CreatePos;
	public GameObject TumuDeleteEffect;
	public MiniGameManager mgManager;

	//途中でTUMUの配置を入れ替えたときにアクティブをOFFにしておくリスト
	public GameObject[] TumuResetActiveObject;
	public GameObject _line_effect;
	public GameObject _tumu_line;
	public GameObject canvas;

	public GameObject game;
	public GameObject game_img_glass;
	public GameObject floor_top;
	public Text StateText;
	public Image Heart;
	public MiniGamePause PauseMenuPrefab;

	public Vector3 _fever_font_pos;
	public float _fever_font_scale;
	public GameFever _fever_font;

	/// <summary>
	/// States are entered only through SetState and run in declaration order: Wait hands straight
	/// to Ready, Ready to GameNow after a delay, and GameNow to TimeUp when the timer hits zero.
	/// </summary>
	public enum eMiniGameState
	{
		Wait,
		Ready,
		GameNow,
		TimeUp,
		Result,
	}

	/// <summary>
	/// One colour pair per piece kind, indexed by charaId - 1. start colours the finger-trace line,
	/// and end tints the spawned piece and the light effect that joins two pieces.
	/// </summary>
	public class LineColor {
		public Color start;
		public Color end;
		public LineColor(Color _start, Color _end)
		{
			start = _start;
			end = _end;
		}
	}

	private readonly Vector3 floor_top_position = new Vector3(0.0f, 9.0f, 0.0f);

	/// <summary>
	/// Distance threshold, loaded from MiniGameGlobalValue.LINE_DIST, within which two pieces count
	/// as touching for both dragging and group detection.
	/// </summary>
	private float TUMU_DIST;

	//ボーナスポイントテーブル
	private readonly int[] under_bonus_score = new int[]
	{
		100,
		250,
		550,
		1000
	};

	/// <summary>
	/// Five entries, so charaId must fall in 1..5 for the charaId - 1 lookups to stay in range.
	/// </summary>
	private readonly LineColor[] _line_color = new LineColor[]
	{
		new LineColor( new Color(0f, 0.184f, 0.859f, 1f), new Color(0.098f, 0.54f, 1f, 1f) ),
		new LineColor( new Color(1f, 0.345f, 0.952f, 1f), new Color(0.95f, 0.56f, 0.987f, 1f) ),
		new LineColor( new Color(1f, 0.337f, 0f, 1f), new Color(1f, 0.717f, 0.298f, 1f) ),
		new LineColor( new Color(0f, 0.466f, 1f, 1f), new Color(0f, 1f, 0.34f, 1f) ),
		new LineColor( new Color(0.946f, 1f, 0f, 1f), new Color(1f, 0.145f, 0f, 1f) )
	};

	private readonly Vector2 std_move_vec = new Vector2(1.0f, 0.0f);

	/// <summary>
	/// Tints applied to the child "image": EreaseColor marks pieces already in the drag chain,
	/// NearColor marks the reachable same-name group around the last piece, and NormalColor
	/// restores them.
	/// </summary>
	private readonly Color32 EreaseColor = new Color32(100,100,100,255);
	private readonly Color32 NormalColor = new Color32(255,255,255,255);
	private readonly Color32 NearColor = new Color32(150,150,150,255);

	/// <summary>
	/// Reference point for Wind's push direction, measured in the same local space as the pieces
	/// under CreatePos.
	/// </summary>
	private readonly Vector3 glass_center = new Vector3(0,-6.0f,0);

	/// <summary>
	/// Light effects joining consecutive chain pieces; there is one fewer of these than there are
	/// pieces in a chain.
	/// </summary>
	private List<line_light> m_LightEffectList = new List<line_light>();
	private List<TumuLine> m_TumuLineList = new List<TumuLine>();
	private int m_StopEffectCount = 0;
	/// <summary>
	/// Every piece currently in play; spawning caps on its count, and deletions remove from it.
	/// </summary>
	private List<Tumu> m_MoveObj = new List<Tumu>();

	private Core.Prefab.PrefabPool m_prefabPool;
	private Timer time = new Timer(0.1f);
	private Timer m_EffectTime = new Timer(0.1f);

	private Tumu firstBall = null;
	private Tumu lastBall = null;

	/// <summary>
	/// Horizontal spawn range in CreatePos local units; StartCreate spreads columns across it and
	/// Update_GameNow picks a random x within it.
	/// </summary>
	private float Maxlen = 2.0f;
	private float Minlen = -2.0f;

	/// <summary>
	/// removeList is the chain being dragged, in touch order. nearList is the same-name group
	/// around lastBall that CheckNearTumu last tinted.
	/// </summary>
	private List<Tumu> removeList = new List<Tumu>();
	private List<Tumu> nearList = new List<Tumu>();

	/// <summary>
	/// Pending score gains; Update animates one entry at a time into Score.
	/// </summary>
	private Queue<double> AddScore = new Queue<double>();
	private Timer TumuResetDelay = new Timer(5.0f);
	
	[HideInInspector]
	public double Score = 0.0;
	private bool AddScoreState = false;

	private Transform m_GameTransform = null;

	[HideInInspector]
	public bool TumuTumuReset = false;

	private RectTransform m_CanvasTransform;

	[HideInInspector]
	public eMiniGameState GameState = eMiniGameState.Wait;

	[HideInInspector]
	public float TimeCount { get; private set;}

	[HideInInspector]
	public bool IsPause = false;

	private bool GameStart = false;

	private bool m_EndFlag = false;

	private int m_CharacterID = -1;

	private GameFever m_Fever;

	private UIPopupWindow m_PauseWindow;

	// Use this for initialization
	void Start () {
		// Start waits for SystemInitialize and then the user-profile callback. SetState(Wait) is
		// reached only when a profile comes back, so nothing advances if Prof is null.
		TUMU_DIST = MiniGameGlobalValue.LINE_DIST;
		Debug.Log("TUMU_DIST = "+ TUMU_DIST);
		// 初期化処理

		AppManager.instance.SystemInitialize(() => {

		    TimeCount = TIME_COUNT;
		    GameStart = false;
		    m_EndFlag = false;
		    m_prefabPool = Core.Prefab.PrefabPoolManager.instance.CreatPoolObj(hexagon);
		    m_MoveObj.Clear();

		    // ユーザキャラクター情報を取得してハートを変更
		    CUser user = new CUser();
		    user.getUserProfile(this, (CIUserProfile Prof) =>
		    {
		        if (Prof != null)
		        {
		            //ユーザプロファイルからメインキャラクタＩＤをもらう
		            m_CharacterID = Prof.main_character_id;

		            //なんか数えづらいからこの数値ってやり方にしてます
		            int status_number = 44;
		            // Atlas index is 44 plus the zero-based character id; for example, main
		            // character 3 selects entry 46.
		            Heart.sprite = AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_common)[(status_number + (m_CharacterID - 1))];

		            //RectTransformを取得
		            m_CanvasTransform = canvas.GetComponent<RectTransform>();

		            // The fever banner is created only for a GAME_FEVER campaign. It is destroyed
		            // when the "Go!" delay in Start_Ready ends.
		            if (MiniGameGlobalValue.FEVER_DETAIL != null && MiniGameGlobalValue.FEVER_DETAIL.campaign.type == (int)CimlGlobalParams.CAMPAIGN_TYPE.GAME_FEVER)
		            {
		                if (_fever_font != null)
		                {
		                    m_Fever = Instantiate(_fever_font) as GameFever;
		                    m_Fever.transform.SetParent(m_CanvasTransform);
		                    m_Fever.transform.localPosition = _fever_font_pos;
		                    m_Fever.transform.localScale = new Vector3(_fever_font_scale, _fever_font_scale, 0);
		                }else
		                {
		                    Debug.LogError("フィーバーのオブジェクトが登録されていません");
		                }
		            }


		            // Needed by AddEffectList as the parent of light effects, so it must be set
		            // before play.
		            m_GameTransform = game.transform;

		            SetState(eMiniGameState.Wait);
		        }
		    });
		});
	}
	
	// Update is called once per frame
	void Update () {
		switch(GameState)
		{
			case eMiniGameState.Wait: Update_Wait(); break;
			case eMiniGameState.Ready: Update_Ready(); break;
			case eMiniGameState.GameNow: Update_GameNow(); break;
			case eMiniGameState.TimeUp: Update_TimeUp(); break;
			case eMiniGameState.Result: Update_Result(); break;
		}

		// AddScoreState keeps animations one at a time. One queued value is split into 50 equal
		// steps at 0.01 s intervals; for example, a 550 bonus adds 11 per tick, and the flag
		// clears on the last tick (index 49) so the next entry can start.
		if(!AddScoreState && AddScore.Count > 0)
		{
			AddScoreState = true;
		    int flame = 50;
		    double ads = AddScore.Dequeue();


		    Observable
			.Interval(TimeSpan.FromSeconds(0.01f))
			.Take(flame)
			.Subscribe(__ => 
			{
				Score += ads/(float)flame;
				
				if(__ == flame-1)
				{
					AddScoreState = false;
				}
			});
			
		}
		
	}

	/// <summary>
	/// The only place that changes GameState. The entry method runs right after assignment, so a
	/// Start_ method that calls SetState again, as Start_Wait does, re-enters here immediately.
	/// </summary>
	private void SetState(eMiniGameState state)
	{
		GameState = state;
		switch(GameState)
		{
			case eMiniGameState.Wait: Start_Wait(); break;
			case eMiniGameState.Ready: Start_Ready(); break;
			case eMiniGameState.GameNow: Start_GameNow(); break;
			case eMiniGameState.TimeUp: Start_TimeUp(); break;
			case eMiniGameState.Result: Start_Result(); break;
		}
	}

	private void Start_Wait()
	{
		SetState(eMiniGameState.Ready);
	}

	private void Update_Wait()
	{
	}

	private void Start_Ready()
	{
		StateText.gameObject.SetActive(true);
		StateText.text = "Ready";

		// GameNow starts one second after "Ready", yet GameStart stays false for a further second.
		// During that second, pieces spawn and the timer runs, but OnDragStart and UseWind reject
		// input.
		StartCoroutine(YieldFunction.WaitYieldFunction(1.0f,() => {
			TimeCount = TIME_COUNT;
			SetState(eMiniGameState.GameNow);
			StateText.text = "Go!";

			StartCoroutine(YieldFunction.WaitYieldFunction(1.0f,() => {
				GameStart = true;

				if (m_Fever != null) {
					m_Fever.DestroyObj ();
				}

				floor_top.transform.localPosition = floor_top_position;
				StateText.gameObject.SetActive(false);
			}));
		}));
	}

	private void Update_Ready()
	{
	}

	private void Start_GameNow()
	{
		// Fills the initial grid, then starts both polling coroutines by name so that
		// StopCoroutine can address them by the same string.
		StartCreate();
		
		StartCoroutine("NearCheckUpdate");
		StartCoroutine("CheckNearTumu");

		//残り時間のカウントダウン表示
		this.UpdateAsObservable()
		.Where(_ => TimeCount <= 6.0f && TimeCount > 0.0f)
		.Select(_ => Mathf.Ceil(TimeCount))
		.Buffer(2,1)
		.Where(a => { return a.Last() != a.First(); })
		.Subscribe(a => { 
			StateText.gameObject.SetActive(true);
			StateText.text = (a.Last()).ToString();
			StateText.CrossFadeAlpha( 1.0f,0f,false);
			StateText.CrossFadeAlpha( 0.0f,1.0f,true);
		});
	}

	/// <summary>
	/// Runs every 0.1 s and destroys effect and line objects whose ACTIVE flag has gone false,
	/// removing them from their lists. WaitRelease relies on this to empty both lists before the
	/// result screen.
	/// </summary>
	private void CheckEffectList()
	{
		if(m_LightEffectList.Count <= 0 && m_TumuLineList.Count <= 0) return;

		m_EffectTime.Update(Time.deltaTime);
		if(m_EffectTime.IsEnd())
		{
			GameObject del = null;
			if(m_LightEffectList.Count > 0) {
				for(int i = 0; i < m_LightEffectList.Count; i++) {
					if(m_LightEffectList[i].ACTIVE == false) {
						del = m_LightEffectList[i].gameObject;
						m_LightEffectList.Remove(m_LightEffectList[i]);
						Destroy(del);
					}
				}
				
			}
			
			if(m_TumuLineList.Count > 0) {
				for(int i = 0; i < m_TumuLineList.Count; i++) {
					if(!m_TumuLineList[i].ACTIVE) {
						del = m_TumuLineList[i].gameObject;
						m_TumuLineList.Remove(m_TumuLineList[i]);
						Destroy(del);
					}
				}
			}
			
		}
	}

	/* 1フレーム毎にやる処理 */
	private void Update_GameNow()
	{
		// While paused, everything here stops, including the timer, spawning and effect cleanup.
		if(IsPause) {
			return;
		}

		CheckEffectList();

		TimeCount -= Time.deltaTime;
		if(TimeCount <= 0.0f)
		{
			SetState(eMiniGameState.TimeUp);
			TimeCount = 0.0f;
		}

		// Spawns at most one piece every 0.1 s until 42 are in play, dropping it at a random x
		// along CreatePos with a random spin.
		time.Update(Time.deltaTime);
		if(time.IsEnd())
		{
			if(m_MoveObj.Count < MAX_TUMU_NUM)
			{
				GameObject obj = m_prefabPool.GetObject(true);

				Sprite texture = images[GetCharacterNumber()];

				Tumu tumu = obj.GetComponent<Tumu>();

				tumu.SetImage(texture);
				tumu.SetName(texture.name);
				tumu.PUSH_FLAG = false;

				// charaId is the image index plus one for the first five images. It selects the
				// colour pair in _line_color and is passed to MiniGameManager when a chain clears.
				if (texture.Equals(images[0]))
				{
					tumu.charaId = 1;
				}
				else if (texture.Equals(images[1]))
				{
					tumu.charaId = 2;
				}
				else if (texture.Equals(images[2]))
				{
					tumu.charaId = 3;
				}
				else if (texture.Equals(images[3]))
				{
					tumu.charaId = 4;
				}
				else if (texture.Equals(images[4]))
				{
					tumu.charaId = 5;
				}

				Color change_color = _line_color[tumu.charaId-1].end;
				tumu.GetComponent<SpriteRenderer>().color = change_color;

				obj.transform.SetParent(CreatePos.transform);
				obj.transform.localPosition = new Vector3(UnityEngine.Random.Range(Minlen,Maxlen),0.0f,0.0f);
				obj.transform.localScale = Vector3.one;
				obj.rigidbody2D.angularVelocity = UnityEngine.Random.Range(-SpwenRotatePower,SpwenRotatePower);

				tumu.SetTumuState(Tumu.eTumuState.Move);
				m_MoveObj.Add(tumu);
			}
			
			time.Reset();
		}

		// While pieces are being reset, spawning and the timer still run but input is ignored.
		if(TumuTumuReset) return;

		//タッチ開始
		if(Input.GetMouseButton(0) && firstBall == null)
		{
			OnDragStart();
		}
		//タッチ終了
		else if(Input.GetMouseButtonUp(0))
		{
			OnDragEnd();
		}
		//ドラッグ中
		else if(firstBall != null)
		{
			OnDragging();
		}
	}

	/// <summary>
	/// Without a fever campaign, picks a uniform random image index. With one, the choice is made
	/// inside the getMainCharacter callback, and the method returns whatever char_id holds once
	/// that call returns.
	/// </summary>
	private int GetCharacterNumber()
	{
		int char_id = 0;

		if(MiniGameGlobalValue.FEVER_DETAIL == null || MiniGameGlobalValue.FEVER_DETAIL.campaign.type == (int)CimlGlobalParams.CAMPAIGN_TYPE.NONE)
		{
			char_id = UnityEngine.Random.Range(0,images.Length);
		}else{

			CUser user = new CUser();
			user.getMainCharacter(this, (CIUserCharacter res) => {
				// The fever chance is scaled from an even share. For example, with 5 images and
				// bonus_id 200, percent = 20 * 200 / 100 = 40, so a roll of 0 to 99 below 40 picks
				// the main character. Otherwise the loop rerolls until it gets a different
				// character.
				float ratio = MiniGameGlobalValue.FEVER_DETAIL.campaign.bonus_id;
				float ratio_max =  AppManager.instance.GetCharacterNum() * m_MaxPercent;
				ratio = Mathf.Clamp(ratio,0,ratio_max);

				//フィーバー確率
				float percent = m_MaxPercent/images.Length;
				percent *= ratio/m_MaxPercent;

				int roll = UnityEngine.Random.Range(0,100);

				if(roll < percent) {
	                char_id = res.id - 1;
				}else
				{
					char_id = UnityEngine.Random.Range(0,images.Length);

					while(char_id == res.id-1)
					{
						char_id = UnityEngine.Random.Range(0,images.Length);
					}
				}
			});
		}
		
        return char_id;
	}

	/// <summary>
	/// Ignored before GameStart, after time-up, or when already paused. Hiding CreatePos stops the
	/// pieces from being shown while paused.
	/// </summary>
	public void SetPause()
    {
        if (!GameStart) return;
        if (m_EndFlag) return;
        if (IsPause) return;
        IsPause = true;
		SoundManager.instance.sePlay(SEID.BUTTON_OK);
		CreatePos.SetActive(false);
		// Set only by the close button or the back-to-game button, so OnCloseAction shows the
		// pieces again only on those paths. Closing the window to show the back-to-top
		// confirmation keeps the game paused.
		bool closePush = false;

		m_PauseWindow = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON,"Game",string.Empty,PauseMenuPrefab);
        m_PauseWindow.addCloseButton(null,0,0,() =>
            {
                closePush = true;
                IsPause = false;
                return true;
            }
        );
		m_PauseWindow.OnCloseAction += (obj) =>
        {
            if (closePush)
			{
				IsPause = false;
				CreatePos.SetActive(true);
             }
        };
		MiniGamePause pause 							= (MiniGamePause)m_PauseWindow.GetContent();

        pause.BackToTop.SetButtonText("Gameトップへ");
        pause.BackToTop.SetOnClickLisner(() =>
        {
			m_PauseWindow.Close();
			_pop_up.Reset();
			_pop_up.SetText("Gameトップへ戻りますか？");
			_pop_up.SetTextAnchor(TextAnchor.MiddleCenter);
			_pop_up.SetHeight(m_MaxPercent);
			
			// Yes records a zero score and checks daily missions before leaving for the minigame
			// top, or goes to the title on a failed save. No unpauses and shows the pieces again.
			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NO_YES, "Game", "Gameトップへ戻りますか？", _pop_up,new UICommonButton.ButtonAction(()=>{
			
	            CachedMonoSingleton<DailyMissionManager>.instance.SetPrevUserMissionCount(MISSION_TYPE.GAME_MISSION,()=>
	            {
		            // サーバーにスコアを保存
		            CMiniGame minigame = new CMiniGame();
		            minigame.SaveGameResult(this, MiniGameGlobalValue.GAME_KEY, 0, 0, (CIUserGameRankInfo result) =>
		            {
		                if (result != null)
		                {
		                	CachedMonoSingleton<DailyMissionManager>.instance.CheckUserMissionComplete(MISSION_TYPE.GAME_MISSION,(bool res)=>
							{
								if(res)
								{
									UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "デイリーミッションクリア!", "報酬はメッセージボックスで、お受け取りください。", null, new UICommonButton.ButtonAction(()=>
									{
										StopCoroutine("NearCheckUpdate");
										StopCoroutine("CheckNearTumu");
			                        	// ゲームトップに戻る
			                        	SceneManager.instance.ChangeScene(SceneList.eScene._MiniGame_Top, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0);
										return true;
									}));
								}
								else
								{
									StopCoroutine("NearCheckUpdate");
									StopCoroutine("CheckNearTumu");
									// ゲームトップに戻る
                                	SceneManager.instance.ChangeScene(SceneList.eScene._MiniGame_Top, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0);
								}
							});
		                    
		                }
		                else
		                {
		                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "通信エラー", "通信エラーが発生しました。\nタイトルに戻ります。", null, new UICommonButton.ButtonAction(()=>
		                    {
		                        SceneManager.instance.ChangeScene(SceneList.eScene._Title, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
		                        return true;
		                    }));
		                }
		            }, null);
		        });

		        return true;
	        }),new UICommonButton.ButtonAction(()=>
	        {
	        	IsPause = false;
				CreatePos.SetActive(true);
			    return true;
	        }));

			return;
        });

        pause.BackMiniGame.SetButtonText("Gameに戻る");
        pause.BackMiniGame.SetOnClickLisner(() =>
        {
			closePush = true;
			m_PauseWindow.Close();
            return;
        });

        pause.SetText("※Gameトップへ戻ると\n　今のプレイ中の内容は破棄されます。");
       

    }

	/// <summary>
	/// Places 42 pieces in 7 rows of 6. Column x is -2 + 4 * j / 6, so columns sit at -2, -1.33,
	/// ... up to 1.33, and row y is i.
	/// </summary>
	private void StartCreate()
	{
		for(int i=0; i<DEFAULT_CREATE_H; i++)
		{
			for(int j=0; j<DEFAULT_CREATE_W; j++)
			{
				GameObject obj = m_prefabPool.GetObject(true);

				Sprite texture = images[GetCharacterNumber()];

				Tumu tumu = obj.GetComponent<Tumu>();
				tumu.SetImage(texture);
				tumu.SetName(texture.name);

				if (texture.Equals(images[0]))
				{
					tumu.charaId = 1;
				}
				else if (texture.Equals(images[1]))
				{
					tumu.charaId = 2;
				}
				else if (texture.Equals(images[2]))
				{
					tumu.charaId = 3;
				}
				else if (texture.Equals(images[3]))
				{
					tumu.charaId = 4;
				}
				else if (texture.Equals(images[4]))
				{
					tumu.charaId = 5;
				}


				Color change_color = _line_color[tumu.charaId-1].end;
				tumu.GetComponent<SpriteRenderer>().color = change_color;

				obj.transform.SetParent(CreatePos.transform);

				float width = (float)j/(float)DEFAULT_CREATE_W;
				obj.transform.localPosition = new Vector3(Minlen+(Maxlen*2 * width),i,0.0f);

				obj.rigidbody2D.angularVelocity = UnityEngine.Random.Range(-SpwenRotatePower,SpwenRotatePower);
				obj.transform.localScale = Vector3.one;

				tumu.SetTumuState(Tumu.eTumuState.Move);
				m_MoveObj.Add(tumu);
			}
			
		}
	}

	/// <summary>
	/// Re-launches itself each frame while in GameNow. In normal play it scans moving or selected
	/// pieces for any same-name group of at least three. During a reset it waits until some piece
	/// has left the Reset state, then clears the reset flag, re-enables the hidden objects and
	/// pauses three seconds.
	/// </summary>
	private IEnumerator NearCheckUpdate()
	{
		if(!TumuTumuReset)
		{
			bool isNeraOn = false;
			List<Tumu> Checktumu = m_MoveObj.FindAll(a => a.State == Tumu.eTumuState.Move || a.State == Tumu.eTumuState.DeleteWait);
			for(int i = 0; i < Checktumu.Count; i++)
			{
				List<Tumu> checkofType = Checktumu.FindAll(a => a.TumuName == Checktumu[i].TumuName);
				
				List<Tumu> nears = GetNearTumu(Checktumu[i],checkofType);
				if(nears.Count >= MIN_TUMU_NUM)
				{
					isNeraOn = true;
					break;
				}
			}
		}
		else
		{
			//暫くしたら
			if(m_MoveObj.FindIndex(a => a.State != Tumu.eTumuState.Reset) != -1)
			{
				TumuTumuReset = false;


				foreach(GameObject obj in TumuResetActiveObject)
				{
					obj.SetActive(true);
				}
				TumuResetDelay.Reset();
				yield return new WaitForSeconds(3.0f);
			}
			yield return 0;
		}
		yield return 0;

		if(GameState != eMiniGameState.GameNow) yield break;
		StartCoroutine("NearCheckUpdate");
	}

	/// <summary>
	/// Each frame, restores the tint of last frame's near group, except pieces already in the
	/// chain. It then recomputes the same-name group reachable from lastBall and tints it
	/// NearColor. With no chain, it resets every piece to normal.
	/// </summary>
	private IEnumerator CheckNearTumu()
	{
		if(lastBall != null)
		{
			foreach(Tumu near in nearList)
			{
				if(removeList.FindIndex(a => a == near) == -1)
				{
					ChangeColor(near.gameObject,NormalColor);
				}
			}

			List<Tumu> alltumuList = m_MoveObj.FindAll(a => a.State == Tumu.eTumuState.Move && a.TumuName == lastBall.TumuName );
			nearList = GetNearTumu(lastBall,alltumuList);
			
			foreach(Tumu near in nearList)
			{
				ChangeColor(near.gameObject,NearColor);
			}
		}
		else
		{
			foreach(Tumu near in m_MoveObj)
			{
				ChangeColor(near.gameObject,NormalColor);
			}
		}

		yield return 0;

		if(GameState != eMiniGameState.GameNow) yield break;
		StartCoroutine("CheckNearTumu");
	}
	
	private void OnDragStart()
	{
		if(!GameStart) return;

		if(TumuTumuReset) return;

		Collider2D hit = GetCurrentHitCollider();
		
		if ( hit == null ) return;

		GameObject obj = hit.gameObject;

		Tumu tumu = obj.GetComponent<Tumu>();
		if(tumu == null || tumu.PUSH_FLAG == true)
		{
			return;
		}

		// Find returns the piece or null, and the comparison with false uses Unity's
		// object-to-bool conversion, so a piece not in m_MoveObj is rejected.
		if(m_MoveObj.Find(a => a == tumu) == false) return;

		// Vertical offset combining CreatePos and the glass so that line and effect positions line
		// up with the pieces.
		float offset_y = CreatePos.transform.localPosition.y + game_img_glass.transform.localPosition.y;

		AddTumuLineList(tumu.gameObject,offset_y,_line_color[tumu.charaId-1].start,tumu.SIZE);
		
		// A fresh list is assigned instead of clearing, because OnDragEnd hands off a copy, and
		// the old list must not be reused.
		removeList = new List<Tumu>();
		firstBall = tumu;
		

		PushToList(tumu);
	}

	//Allのリストの中から指定したTumuの周囲のTumuをリストで返す
	private List<Tumu> GetNearTumu(Tumu tumu, List<Tumu> alltumuList, List<Tumu> oldList = null)
	{	
		List<Tumu> result = new List<Tumu>();
		if(oldList != null)
		{
			result = new List<Tumu>(oldList);
		}
		List<Tumu> near = alltumuList.FindAll(delegate(Tumu a)
		{
			//すでに抽出済みなら無視
			if(oldList != null && oldList.FindIndex(b => a ==b) != -1)
				return false;

			float dist = Vector2.Distance(tumu.transform.position,a.transform.position);
			
			if ( Mathf.Abs(dist) <= TUMU_DIST )
			{
				return true;
			}
			
			return false;
		});

		foreach(Tumu aa in near)
		{
			if(result.FindIndex(a => a ==aa) == -1)
			{
				result.Add(aa);
			}
		}
		
		foreach(Tumu nz in near)
		{
			List<Tumu> near_sub = GetNearTumu(nz,alltumuList,result);
			foreach(Tumu aa in near_sub)
			{
				if(result.FindIndex(a => a ==aa) == -1)
				{
					result.Add(aa);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// A chain of three or more is cleared; a shorter one is released back to Move. In both cases
	/// the chain's effects and lines are wound down, and the drag state is reset.
	/// </summary>
	private void OnDragEnd()
	{
		if(firstBall != null)
		{
			int remove_num = removeList.Count;
			if ( remove_num >= MIN_TUMU_NUM )
			{
				StopCoroutine("NearCheckUpdate");
				// Copied because removeList is cleared at the end of this method, while the
				// deletions below run later, one per 0.05 s.
				List<Tumu> deleteList = new List<Tumu>(removeList);

				foreach(Tumu near in nearList)
				{
					if(deleteList.FindIndex(a => a == near) != -1)
					{
						ChangeColor(near.gameObject,NearColor);
					}
					else
					{
						ChangeColor(near.gameObject,NormalColor);
					}
				}
				
				
				int last = deleteList.Count;
				Observable
					.Interval(TimeSpan.FromSeconds(0.05f))
					.Take(last)
					.Subscribe(__ => 
					{
						Tumu tumu = deleteList[(int)__];
						GameObject obj = tumu.gameObject;

						if ( TumuDeleteEffect != null )
						{
							GameObject effect = Instantiate( TumuDeleteEffect ) as GameObject;

							Vector3 pos = obj.transform.position;
							pos.z = -2.5f;

							effect.transform.position = pos;
						}

						obj.ReturnToPool();
						obj.rigidbody2D.velocity = Vector2.zero;
						obj.rigidbody2D.angularVelocity = 0.0f;
						obj.transform.localRotation = Quaternion.identity;
						m_MoveObj.Remove(tumu);

						tumu.SetTumuState(Tumu.eTumuState.Delete);

						//消えた時のSE
						if(__ >= MinDisappair_A)
						{
							SoundManager.instance.sePlay(SEID.disappair_4);
						}
						else if(__ >= MinDisappair_B)
						{
							SoundManager.instance.sePlay(SEID.disappair_3);
						}
						else if(__ >= MinDisappair_C)
						{
							SoundManager.instance.sePlay(SEID.disappair_2);
						}
						else
						{
							SoundManager.instance.sePlay(SEID.disappair_1);
						}

						// Scoring happens only after the last piece is deleted. The bonus is
						// queued for the Score animation and reported to MiniGameManager with the
						// last piece's charaId.
						if ( __ == last-1 )
						{
							int chainBonus = ChainBonus(last);
							m_StopEffectCount += deleteList.Count;
							RemoveEffectList();

							AddScore.Enqueue(chainBonus);

							mgManager.GetComponent<MiniGameManager>().AddScore(deleteList[deleteList.Count-1].charaId,deleteList.Count,chainBonus);
						}
					});
			}
			else
			{
				foreach(Tumu tumu in removeList)
				{
					tumu.PUSH_FLAG = false;
					tumu.SetTumuState(Tumu.eTumuState.Move);
					ChangeColor(tumu.gameObject,NormalColor);
				}
					
				foreach ( Tumu near in nearList )
				{
						ChangeColor(near.gameObject,NormalColor);
				}
			}

			// A chain of n pieces has n - 1 light effects between pieces and n trace lines.
			if(removeList.Count > 1)
			{
				StopEffect(removeList.Count-1);
			}

			if(removeList.Count > 0)
			{
				RemoveLineList(removeList.Count);
			}
			
			lastBall = null;
			firstBall = null;
			removeList.Clear();
		}
	}

	/// <summary>
	/// Extends the chain only onto a moving, unpushed piece with firstBall's name that lies within
	/// TUMU_DIST of lastBall. The previous trace line is pointed at the new piece before a new line
	/// and joining effect are added.
	/// </summary>
	private void OnDragging()
	{
		if(TumuTumuReset)
		{
			return;
		}

		Collider2D hit = GetCurrentHitCollider();
		
		//ドラッグ中にTUMUの上で離した時にhitチェックに入るので
		//戻ってきてnullチェック
		if ( hit != null )
		{
			GameObject obj = hit.gameObject;
			
			Tumu tumu = obj.GetComponent<Tumu>();
			if(tumu == null)
			{
				return;
			}

			if(tumu.State != Tumu.eTumuState.Move)
			{
				return;
			}
			
			//同じの
			if(tumu.TumuName == firstBall.TumuName)
			{
				if(lastBall != obj)
				{
					float distance = Vector2.Distance(lastBall.transform.position,obj.transform.position);
					
					if ( Mathf.Abs(distance) <= TUMU_DIST && !tumu.PUSH_FLAG)
					{
						float offset_y = CreatePos.transform.localPosition.y + game_img_glass.transform.localPosition.y;
						
						if(m_TumuLineList.Count > 0)
						{
							m_TumuLineList[m_TumuLineList.Count-1].StopEffect(obj.gameObject);
						}
						
						AddTumuLineList(obj.gameObject,offset_y,_line_color[lastBall.charaId-1].start,lastBall.SIZE);
						AddEffectList(lastBall.gameObject,obj,offset_y,_line_color[lastBall.charaId-1].end);

						PushToList(tumu);
					}
				}
			}
		}
	}


	/// <summary>
	/// The effect is placed at the midpoint of the two pieces with the offset applied. For example,
	/// pieces at x 0 and x 2 give a centre at x 1. The start point uses z -5.
	/// </summary>
	private void AddEffectList(GameObject start, GameObject end,float offset_y,Color color)
	{
		GameObject obj = Instantiate(_line_effect) as GameObject;
		line_light line = obj.GetComponent<line_light>();
		line.transform.SetParent(m_GameTransform);

		Vector3 s = new Vector3(start.transform.localPosition.x,
								start.transform.localPosition.y + offset_y,
								-5f);
		Vector3 e = new Vector3(end.transform.localPosition.x,
								end.transform.localPosition.y + offset_y,
								end.transform.localPosition.z);

		Vector3 center = ((e - s)*0.5f)+s;
		line.transform.localScale = Vector3.one;
		line.transform.localPosition = center;
		line.SetShape(start,end,offset_y,color);
		
		m_LightEffectList.Add(line);
	}


	private void AddTumuLineList(GameObject start, float offset_y, Color color,Vector2 size)
	{
		GameObject obj = Instantiate(_tumu_line) as GameObject;
		TumuLine line = obj.GetComponent<TumuLine>();

		line.transform.SetParent(m_CanvasTransform);
		line.transform.localScale = Vector3.one;

		line.SetShape(start,offset_y,color,m_CanvasTransform,size);
		
		m_TumuLineList.Add(line);
	}

	/// <summary>
	/// Destroys every light effect at once, which is used when a cleared chain finishes scoring.
	/// </summary>
	private void RemoveEffectList()
	{
		GameObject obj = null;
		
		while(m_LightEffectList.Count > 0)
		{
			obj = m_LightEffectList[0].gameObject;
			
			m_LightEffectList.Remove(m_LightEffectList[0]);
			Destroy(obj);
		}

		m_LightEffectList.Clear();
	}

	/// <summary>
	/// Starts the removal animation on up to stop_num lines that are not already animating, passing
	/// each one its order among those started.
	/// </summary>
	private void RemoveLineList(int stop_num)
	{
		if(m_TumuLineList.Count <= 0) return;

		int count = 0;
		for(int i=0; i<m_TumuLineList.Count; i++)
		{
			if(count >= stop_num) break;
			if(m_TumuLineList[i].ANIMATION == false)
			{
				m_TumuLineList[i].StartRemoveAnimation(count);
				count++;
			}
		}
	}
	
	/// <summary>
	/// Stops up to stop_num effects not already stopped, counting from the front of the list.
	/// </summary>
	private void StopEffect(int stop_num)
	{
		if(m_LightEffectList.Count <= 0) return;
		int count = 0;
		for(int i=0; i<m_LightEffectList.Count; i++)
		{
			if(count >= stop_num) break;
			if(m_LightEffectList[i].STOP == false)
			{
				m_LightEffectList[i].StopEffect();
				count++;
			}
		}
	}

	private void ReleaseLine()
	{
		if(m_TumuLineList.Count <= 0) return;
		
		GameObject obj = null;
		
		while(m_TumuLineList.Count > 0)
		{
			obj = m_TumuLineList[0].gameObject;
			
			m_TumuLineList.Remove(m_TumuLineList[0]);
			Destroy(obj);
		}
	}

	/// <summary>
	/// Destroys rather than pooling every piece still in play; WaitRelease uses it before showing
	/// the result.
	/// </summary>
	private void ReleaseTumu()
	{
		if(m_MoveObj.Count <= 0) return;

		GameObject obj = null;
		
		while(m_MoveObj.Count > 0)
		{
			obj = m_MoveObj[0].gameObject;
			
			m_MoveObj.Remove(m_MoveObj[0]);
			Destroy(obj);
		}
	}

	/// <summary>
	/// Chains of 3 to 6 use the table: 3 gives 100, 4 gives 250, 5 gives 550 and 6 gives 1000. From
	/// 7 on, the bonus is (num - 5) * 800, so 7 gives 1600 and 10 gives 4000. Fewer than 3 gives 0.
	/// </summary>
	private int ChainBonus(int num)
	{
		int score = 0;
		if(num < MIN_TUMU_NUM) return score;
		
		//テーブルから指定の数の数値を持ってくる
		if(num < STD_BONUS_NUM)
		{
			score = under_bonus_score[num-MIN_TUMU_NUM];
		}
		else
		{
			//５こごえ毎のやりかた
			score = (num-OVER_STD_NUM)*OVER_BONUS_SCORE;
		}

		return score;
	}

	/// <summary>
	/// Only moving pieces are added, and each piece is added once. Adding marks the piece pushed,
	/// puts it in DeleteWait, tints it, and makes it lastBall, the anchor for distance checks and
	/// the near-group tint.
	/// </summary>
	private void PushToList(Tumu tumu)
	{
		//TUMUがある状態以外はスルー
		if(tumu.State != Tumu.eTumuState.Move) return;

		if(removeList.IndexOf(tumu) == -1)
		{
			//押されたリストに追加
			tumu.PUSH_FLAG = true;

			tumu.SetTumuState(Tumu.eTumuState.DeleteWait);

			SoundManager.instance.sePlay(SEID.touch_move);

			ChangeColor(tumu.gameObject,EreaseColor);

			lastBall = tumu.GetComponent<Tumu>();
			removeList.Add(tumu);
		}
	}

	/// <summary>
	/// Returns a collider only when something overlaps the pointer's world position. In that case
	/// it returns the collider hit by a downward ray cast from that point.
	/// </summary>
	private Collider2D GetCurrentHitCollider()
	{
		Vector2 mousePos;

		mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		Collider2D hit = Physics2D.OverlapPoint(mousePos);

		if (hit != null) {
			hit = Physics2D.Raycast(mousePos,-Vector2.up).collider;
			return hit;
		}

		return null;
	}

	/// <summary>
	/// Tints the child named "image", not the root renderer that spawning colours per kind.
	/// </summary>
	private void ChangeColor(GameObject gameobj,Color color)
	{
		SpriteRenderer image = gameobj.transform.FindChild("image").GetComponent<SpriteRenderer>();
		image.color = color;
	}
	
	/// <summary>
	/// Publicly removes a single piece the same way a cleared chain does, but without effects,
	/// sound or score, and restores its tint first.
	/// </summary>
	public void DeleteTumu(Tumu tumu)
	{
		GameObject obj = tumu.gameObject;
		obj.ReturnToPool();
		obj.rigidbody2D.velocity = Vector2.zero;
		obj.rigidbody2D.angularVelocity = 0.0f;
		obj.transform.localRotation = Quaternion.identity;
		
		ChangeColor(obj,NormalColor);
		m_MoveObj.Remove(tumu);
		tumu.SetTumuState(Tumu.eTumuState.Delete);
	}

	private bool windUse = false;
	/// <summary>
	/// UseWind is rate-limited by windUse, which clears after 0.3 s; calls in between are ignored.
	/// </summary>
	public void UseWind()
	{
		if(!GameStart) return;
		if(windUse) return;
		SoundManager.instance.sePlay(SEID.kaiten);
		windUse = true;
		StartCoroutine(Wind()); 
		StartCoroutine(YieldFunction.WaitYieldFunction(m_use_wind_space,() => { windUse = false; }));
	}

	/// <summary>
	/// Waits one frame, then for each body under CreatePos takes its direction from glass_center
	/// measured against up. It rotates std_move_vec by that angle and adds it to the velocity,
	/// scaled by a random power of 9 to 20, and randomises the spin.
	/// </summary>
	private IEnumerator Wind()
	{
		yield return null;
		float Power = 0.0f;
		Vector3 pos = Vector3.zero;
		Rigidbody2D[] objs = CreatePos.transform.GetComponentsInChildren<Rigidbody2D>();
		for(int i = 0; i < objs.Length; i++)
		{
			pos = objs[i].transform.localPosition - glass_center;
			float angle = Mathematics.GetAim(Vector3.up,pos.normalized);
			Power = UnityEngine.Random.Range(POWER_MIN,POWER_MAX);
			objs[i].velocity += Mathematics.GetRoatationPosition(std_move_vec,angle)*Power;
			objs[i].angularVelocity = UnityEngine.Random.Range(-SpwenRotatePower,SpwenRotatePower);
		}
	}

	/// <summary>
	/// Ends input at once. OnDragEnd here can still clear and score a chain held at time-up. All
	/// effects and lines are then wound down so that WaitRelease can see both lists empty. The
	/// result state follows two seconds later.
	/// </summary>
	private void Start_TimeUp()
	{
		GameStart = false;
		StateText.gameObject.SetActive(true);
		StateText.CrossFadeAlpha( 1.0f,0f,false);
		StateText.text = "Time Up!";
		m_EndFlag = true;
		StartCoroutine(YieldFunction.WaitYieldFunction(2.0f,() => { 
			SetState(eMiniGameState.Result);
			StateText.gameObject.SetActive(false);
		}));
		OnDragEnd();
		StopEffect(m_LightEffectList.Count);
		RemoveLineList(m_TumuLineList.Count);
	}

	private void Update_TimeUp()
	{
	}

	private void Start_Result()
	{
		// 処理終わりまで待つ
		StartCoroutine(WaitRelease());
	}

	/// <summary>
	/// Blocks until CheckEffectList, run by Update_Result, has destroyed every line and effect. It
	/// then removes the pieces, closes any open pause window and hands the character id to
	/// MiniGameManager for the final total.
	/// </summary>
	private IEnumerator WaitRelease()
	{
		while(m_TumuLineList.Count > 0) yield return null;
		while(m_LightEffectList.Count > 0) yield return null;

		ReleaseTumu();

		// メニューが開いていたら閉じる
        if (m_PauseWindow != null)
        {
            if (m_PauseWindow.State == UIPopupWindow.eWindowState.OPEN
                || m_PauseWindow.State == UIPopupWindow.eWindowState.OPEN_INIT
                || m_PauseWindow.State == UIPopupWindow.eWindowState.CONTROL)
            {
                m_PauseWindow.Close();
            }
		}

		result_1.SetActive(true);
		mgManager.GetComponent<MiniGameManager>().TotalScore(m_CharacterID);
	}

	private void Update_Result()
	{
		CheckEffectList();
	}
}
