/*
 * Runs a timed drag-to-chain puzzle minigame on a Unity UI canvas, from its countdown through to
 * the result screen. Init moves the state machine through Wait into Ready, and Ready later moves
 * to GameNow, TimeUp and Result; Update calls the per-frame handler that matches GameState, and
 * SetState runs each state's one-time start handler. While GameNow is active, blocks drop in from
 * a pooled prefab. Two self-restarting coroutines keep rechecking which same-type blocks touch
 * each other. Mouse input builds a chain in removeList, and releasing a chain of three or more
 * deletes those blocks one by one and queues a bonus. Queued points are added to Score gradually,
 * so only one score animation runs at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;

using Core;
using Core.Base;
using Core.Scene;
using Core.Sound;
using Core.Prefab;
using Drasavio;


using System.Linq;

using static EventTextResource;

/// <summary>
/// Singleton driver for the whole minigame; the fields below hold scene references set in the
/// inspector, the drag state shared between the input handlers and coroutines, and the lists of
/// live blocks, line objects and light effects.
/// </summary>
public class EventTumuTumuManager : CachedMonoSingleton<EventTumuTumuManager>
{
	#region 定数
	/// <summary>
	/// 風を吹かせられない間隔時間
	/// </summary>
	private const float m_use_wind_space = 0.3f;
	//消えるブロックのチェック距離
	private const float TUMU_DIST = 1.2f;
	/// <summary>
	/// 制限時間
	/// </summary>
	public const float TIME_COUNT = 30f;
	/// <summary>
	/// ボーナスでもらえるスコアの規定数
	/// </summary>
	private const int std_bonus_num = 7;
	/// <summary>
	/// 消えるのに必要なピースが同じものが隣接している数
	/// </summary>
	private const int min_tumu_num = 3;
	/// <summary>
	/// この数以上消した場合標準スコアが入るのが変わる
	/// </summary>
	private const int over_std_num = 5;
	/// <summary>
	/// ブロックが生成される横列の数
	/// </summary>
	private const int default_create_w = 6;
	/// <summary>
	/// ブロックが生成される縦列の数
	/// </summary>
	private const int default_create_h = 7;
	/// <summary>
	/// フィールド内に生成するブロックの最大数
	/// </summary>
	private const int max_tumu_num = 42;
	/// <summary>
	/// ブロックを消したボーナスでもらえるスコア
	/// </summary>
	private const int over_bonus_score = 800;
	/// <summary>
	/// 吹っ飛ぶ力の最大
	/// </summary>
	private const float power_max = 20f;
	/// <summary>
	/// 吹っ飛ぶ力の最小
	/// </summary>
	private const float power_min = 9f;
	/// <summary>
	/// キャラの持ちイメージの切り取り位置
	/// </summary>
	private const float _color_value = 0.7f;
	/// <summary>
	/// ブロック生成時の回転量
	/// </summary>
	const float SpwenRotatePower = 320f;
	/// <summary>
	/// 消した数がこの値以上で消えたときのSEを変える
	/// </summary>
	const int MinDisappair_C = 6;
	/// <summary>
	/// 消した数がこの値以上で消えたときのSEを変える
	/// </summary>
	const int MinDisappair_B = 8;
	/// <summary>
	/// 消した数がこの値以上で消えたときのSEを変える
	/// </summary>
	const int MinDisappair_A = 10;
	/// <summary>
	/// この値を100％とした
	/// </summary>
	const float m_MaxPercent = 100f;
	#endregion

	#region 定数（色系）
	/// <summary>
	/// ブロックの消える前の色
	/// </summary>
	readonly Color32 EreaseColor = new Color32(100, 100, 100, 255);
	/// <summary>
	/// ブロックの通常色
	/// </summary>
	readonly Color32 NormalColor = new Color32(255, 255, 255, 255);
	/// <summary>
	/// ブロックの隣接している時の色
	/// </summary>
	readonly Color32 NearColor = new Color32(150, 150, 150, 255);
	/// <summary>
	/// フレームの半透明の枠の位置
	/// </summary>
	readonly Vector3 floor_top_position = new Vector3(0f, 1050f, 0f);
	/// <summary>
	/// ブロックを消すとスコアに足される値
	/// </summary>
	readonly int[] under_bonus_score = new int[4] { 100, 250, 550, 1000 };
	/// <summary>
	/// マウスでドラッグした道の色
	/// </summary>
	readonly LineColor[] _line_color = new LineColor[5]
	{
			new LineColor( new Color(0, 0.184f, 0.859f, 1f),  new Color(0.098f, 0.540f, 1f, 1f)),
			new LineColor( new Color(1f, 0.345f, 0.952f, 1f)  , new Color(0.950f, 0.560f, 0.987f, 1f)),
			new LineColor( new Color(1f, 0.337f, 0f, 1f)      , new Color(1f, 0.717f, 0.298f, 1f)),
			new LineColor( new Color(0, 0.466f, 1f, 1f)       , new Color(0f, 1f, 0.340f, 1f)),
			new LineColor( new Color(0.946f, 1f, 0, 1f)       , new Color(1f, 0.145f, 0f, 1f)),
	};
	#endregion

	#region 定数（Vector）
	/// <summary>
	/// 回転基準の移動設定
	/// </summary>
	readonly Vector2 std_move_vec = new Vector2(1f, 0f);
	/// <summary>
	/// 吹っ飛ぶ前進値
	/// アイテム使用前に中心点
	/// </summary>
	readonly Vector3 center = new Vector3(0f, -120f, 0f);
	#endregion



	#region 外部設定値
	/// <summary>
	/// ポップアップウィンドウ
	/// </summary>
	public CommonPopUp _pop_up;
	/// <summary>
	/// ミニゲーム終了後のリザルト表示
	/// </summary>
	public GameObject result_1;
	/// <summary>
	/// ゲームのフィールドに配置する
	/// </summary>
	public GameObject hexagon;
	/// <summary>
	/// ゲームに使うブロックの画像
	/// </summary>
	public Sprite[] images;
	/// <summary>
	/// オブジェクトの生成位置
	/// </summary>
	public GameObject CreatePos;
	/// <summary>
	/// ブロックを消すときのエフェクト
	/// </summary>
	public GameObject TumuDeleteEffect;
	/// <summary>
	/// ゲームマネージャー
	/// </summary>
	public EventGameManager mgManager;
	/// <summary>
	/// ゲーム終了時の見た目切り替えように非アクティブのオブジェクトを設定する
	/// </summary>
	public GameObject[] TumuResetActiveObject;
	/// <summary>
	/// コントローラーの光っている部分
	/// </summary>
	public GameObject _line_effect;
	/// <summary>
	/// ブロックがアクティブになることでブロック問の線を表示する
	/// </summary>
	public GameObject _tumu_line;
	/// <summary>
	/// ミニゲームの画面
	/// </summary>
	public GameObject game;
	/// <summary>
	/// ミニゲームの画面のキャンバスを保持
	/// </summary>
	public GameObject game_img_glass;
	/// <summary>
	/// ミニゲームの画面の背景画像を保持
	/// </summary>
	public GameObject game_bg_ground;
	/// <summary>
	/// フレーム上部
	/// </summary>
	public GameObject floor_top;
	/// <summary>
	/// ブロック操作可能状態か
	/// </summary>
	private bool GameStart = false;
	/// <summary>
	/// ゲーム開始時・終了時に残り時間の下に表示する「ゲーム開始まで〇〇秒」「ゲームおしまい」等のメッセージ
	/// </summary>
	public Text StateText;
	/// <summary>
	/// プレイしているキャラのアイコン
	/// </summary>
	public Image Heart;
	/// <summary>
	/// ミニゲーム画面中でポーズをする時のポップアップウィンドウに表示する
	/// </summary>
	public MiniGamePause PauseMenuPrefab;
	/// <summary>
	/// ポーズをした時のポップアップウィンドウに表示する
	/// </summary>
	public Sprite[] _chara_head;

	/// <summary>
	/// フィーバー中に画面設定する位置
	/// </summary>
	public Vector3 _fever_font_pos;
	/// <summary>
	/// フィーバー中に表示するメッセージの大きさ
	/// </summary>
	public float _fever_font_scale;
	/// <summary>
	/// フィーバー中に表示するメッセージ
	/// </summary>
	public GameFever _fever_font;
	/// <summary>
	/// 現在のスコアを表示
	/// </summary>
	public Text ScoreText;
	/// <summary>
	/// 残り時間を表示
	/// </summary>
	public Text TimeText;
	#endregion

	#region フィールド値
	/// <summary>
	/// 消えるとき止めるエフェクトの数
	/// </summary>
	private int m_StopEffectCount = 0;
	/// <summary>
	/// コントローラーの光った部分を保持する
	/// </summary>
	private List<line_light> m_LightEffectList = new List<line_light>();
	/// <summary>
	/// ブロックの間の線を保持する
	/// </summary>
	private List<EventTumuLine> m_TumuLineList = new List<EventTumuLine>();
	/// <summary>
	/// ブロックの保持と生成に使う
	/// </summary>
	private PrefabPool m_prefabPool;
	/// <summary>
	/// ブロックを動かしたときに最初にタッチしたブロック
	/// </summary>
	private EventTumu firstBall = null;
	/// <summary>
	/// ブロックを動かしたときに最後にタッチされたブロック
	/// </summary>
	private EventTumu lastBall = null;
	/// <summary>
	/// フィールドに生成されて存在するブロックを保持する
	/// </summary>
	private List<EventTumu> m_MoveObj = new List<EventTumu>();
	/// <summary>
	/// ブロック生成時間の間隔
	/// </summary>
	private Timer time = new Timer(0.1f);
	/// <summary>
	/// エフェクト削除確認の間隔
	/// </summary>
	private Timer m_EffectTime = new Timer(0.1f);
	/// <summary>
	/// 画面外にブロックが生成されてフィールドの枠に衝突するのを防ぐ
	/// 生成位置の最大値
	/// </summary>
	private float Maxlen = 0.01f * 200;
	/// <summary>
	/// 画面外にブロックが生成されてフィールドの枠に衝突するのを防ぐ
	/// 生成位置の最小値
	/// </summary>
	private float Minlen = 0.01f * -200;
	/// <summary>
	/// ブロックを動かしたときに消す対象のブロック
	/// </summary>
	private List<EventTumu> removeList = new List<EventTumu>();
	/// <summary>
	/// ブロックを動かしたときに現在の色を一時的に変更する隣接しているブロック
	/// </summary>
	private List<EventTumu> nearList = new List<EventTumu>();
	/// <summary>
	/// 得点足し込みアニメーションが複数走らないようにするためのキューに溜める得点
	/// </summary>
	private Queue<double> AddScore = new Queue<double>();
	/// <summary>
	/// ブロックのリセット後にリセットする待機タイマー
	/// </summary>
	private Timer TumuResetDelay = new Timer(5f);
	/// <summary>
	/// ブロックのリセット中か
	/// </summary>
	[HideInInspector()] public bool TumuTumuReset = false;
	/// <summary>
	/// ミニゲームのステート
	/// </summary>
	[HideInInspector()] public eMiniGameState GameState = eMiniGameState.Wait;
	/// <summary>
	/// ポーズ中
	/// </summary>
	[HideInInspector()] public bool IsPause = false;
	/// <summary>
	/// 終了フラグ
	/// </summary>
	private bool m_EndFlag = false;
	/// <summary>
	/// 風を吹かせられる状態か
	/// </summary>
	private bool windUse = false;
	/// <summary>
	/// 生成したフィーバー表示を保持する
	/// </summary>
	private GameFever m_Fever;
	/// <summary>
	/// ポーズした時に表示するウィンドウのインスタンスを保持する
	/// </summary>
	private UIPopupWindow m_PauseWindow;
	/// <summary>
	/// 得点を足し込むアニメーション
	/// </summary>
	private bool AddScoreState = false;
	/// <summary>
	/// 残り時間
	/// </summary>
	[HideInInspector()] public float TimeCount { get; private set; }
	/// <summary>
	/// イベント側から受け取るインスタンスを保持する
	/// </summary>
	protected List<EventSceneText> m_TextList;
	/// <summary>
	/// 得点
	/// </summary>
	[HideInInspector()] public double Score = 0;
	/// <summary>
	/// ゲーム画面のTransformを保持する
	/// </summary>
	private Transform m_GameTransform;
	/// <summary>
	/// キャンバスの親を保持する
	/// </summary>
	private RectTransform m_CanvasTransform;
	#endregion

	/// <summary>
	/// Write-only injection point for the text table. Index 0 is the score format, 1–2 the start
	/// messages, 3–7 the pause window texts, and 8 the time-up message, so it must be filled before
	/// Init's callback or the first Update runs.
	/// </summary>
	public List<EventSceneText> TEXT_LIST { set { m_TextList = value; } }

	/// <summary>
	/// Everything here runs inside the SystemInitialize callback, so no field below is set until
	/// that callback fires; the call ends in SetState(Wait), which cascades straight into Ready.
	/// </summary>
	public void Init()
	{
		//カメラの位置やサウンドの関連付け　必ず先頭に
		AppManager.instance.SystemInitialize(() =>
		{
			// Resets the round so that repeated Init calls start from a full 30 seconds with input
			// disabled.
			TimeCount = TIME_COUNT;
			GameStart = false;
			m_EndFlag = false;


			// Blocks come from this pool and go back to it on deletion; m_MoveObj tracks only the
			// blocks currently in play.
			m_prefabPool = PrefabPoolManager.instance.CreatPoolObj(this.hexagon);
			m_MoveObj.Clear();

			// Character IDs are 1-based while _chara_head is 0-based, so ID 1 maps to the first
			// sprite.
			Heart.sprite = _chara_head[EventManager.instance.GetMainCharacterID() - 1];
			Heart.SetNativeSize();

			// Fever text and connecting lines are parented to this canvas rather than to the game
			// object.
			m_CanvasTransform = GameObject.Find("Canvas").GetComponent<RectTransform>();

			// The fever banner is spawned only for campaign type 1, whereas GetCharacterNumber
			// treats every type other than 0 as fever when choosing blocks.
			if (EventGameGlobalValue.FEVER_DETAIL != null && EventGameGlobalValue.FEVER_DETAIL.campaign.type == 1)
			{//フィーバータイムだったら
				if (_fever_font != null)
				{//フィーバー用のプレハブが存在していたら
				 //フィーバーフォントを生成
					m_Fever = Instantiate(_fever_font) as GameFever;
					//生成したフィーバーフォントをキャンバスの子に設定
					m_Fever.transform.SetParent(m_CanvasTransform);
					//生成したフィーバーフォントを画面設定された場所に持っていく
					m_Fever.transform.localPosition = _fever_font_pos;
					//生成したフィーバーフォントの大きさ設定
					m_Fever.transform.localScale = new Vector3(_fever_font_scale, _fever_font_scale, 0f);
				}
				else
				{//存在しなかった場合エラー出力
					// With no prefab assigned, the fever banner is skipped and only this error is
					// logged; block weighting still follows the fever settings.
					Debug.LogError("フィーバーのオブジェクトが登録されていません");
				}
			}

			//普段ブロックが仮置きしてある場所
			m_GameTransform = this.game.transform;

			// Start_Wait immediately calls SetState(Ready), so the visible state after Init is
			// Ready.
			SetState(eMiniGameState.Wait);
		});
	}

	/// <summary>
	/// 更新時処理 それぞれのステートに応じて処理を行う
	/// </summary>
	void Update()
	{
		//スコアを表示
		ScoreText.text = string.Format(m_TextList[0].text, Mathf.Round((float)Score));
		//時間を表示
		TimeText.text = Mathf.Ceil(TimeCount).ToString();

		// State dispatch runs after the score and time labels are refreshed, so the labels show
		// the values from before this frame's countdown.
		switch (GameState)
		{
			// The Update_ handlers for Wait, Ready, TimeUp and Result either do nothing or only
			// tidy effects; the real per-frame work is in Update_GameNow.
			case eMiniGameState.Wait:
				Update_Wait();
				break;
			case eMiniGameState.Ready:
				Update_Ready();
				break;
			case eMiniGameState.GameNow:
				Update_GameNow();
				break;
			case eMiniGameState.TimeUp:
				Update_TimeUp();
				break;
			case eMiniGameState.Result:
				Update_Result();
				break;
			default:
				break;
		}

		//得点が入るアニメーションが起動中でなく、足し込む得点が存在していたら足し込むアニメーションを起動する
		if (!AddScoreState && AddScore.Count > 0)
		{
			//得点足し込みアニメーション状態にする
			AddScoreState = true;
			//足し込み得点を1つキューから取り出す
			double ads = AddScore.Dequeue();
			//0.01秒間隔で50回に分けて得点を足し込む
			int flame = 50;
			// Each queued amount is spread over 50 ticks of 0.01 s. For example, 550 points adds
			// 11 per tick for about half a second.
			Observable.Interval(System.TimeSpan.FromSeconds(0.01f)).Take(flame).Subscribe(__ =>
			{
				//得点に現在足すべき値を足し込み描画する
				Score += ads / flame;
				//50回終了したら得点足し込みアニメーションを停止（これによりキューなら取り出される）
				if (__ == flame - 1)
				{
					// Clearing the flag on the last tick (index 49) lets the next frame dequeue
					// the following amount, which keeps bonuses from overlapping.
					AddScoreState = false;
				}
			});
		}
	}

	/// <summary>
	/// ステートが変わったときの開始時処理
	/// </summary>
	/// <param name="state"></param>
	private void SetState(eMiniGameState state)
	{
		// GameState is assigned before the start handler runs, so a handler that calls SetState
		// again (as Start_Wait does) overrides it.
		GameState = state;

		switch (GameState)
		{
			case eMiniGameState.Wait:
				Start_Wait();
				break;
			case eMiniGameState.Ready:
				Start_Ready();
				break;
			case eMiniGameState.GameNow:
				Start_GameNow();
				break;
			case eMiniGameState.TimeUp:
				Start_TimeUp();
				break;
			case eMiniGameState.Result:
				Start_Result();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// アクティブになってすぐに呼ばれる
	/// </summary>
	private void Start_Wait()
	{
		// Wait has no work of its own and passes straight on to Ready.
		SetState(eMiniGameState.Ready);
	}
	/// <summary>
	/// アクティブになっている間ずっと呼ばれる
	/// </summary>

	private void Update_Wait() { }
	/// <summary>
	/// アクティブになってすぐに呼ばれる
	/// </summary>

	private void Start_Ready()
	{
		// Shows the first ready message for one second, then switches to GameNow and shows the
		// second message for one more second.
		StateText.gameObject.SetActive(true);

		// Text index 1 is the message shown before play.
		StateText.text = m_TextList[1].text;

		// These are nested one-second delays. The outer one starts GameNow and with it the
		// spawning and the timer, and the inner one enables input.
		StartCoroutine(YieldFunction.WaitYieldFunction(1f, () =>
		{
			//次に呼ばれる処理
			{
				//残り時間をリセット
				TimeCount = TIME_COUNT;
				// From here Update_GameNow is already counting TimeCount down and spawning blocks,
				// even though input stays off until GameStart becomes true.
				SetState(eMiniGameState.GameNow);

				// Text index 2 is shown during the second delay, while blocks are already falling.
				StateText.text = m_TextList[2].text;

				StartCoroutine(YieldFunction.WaitYieldFunction(1f, () =>
				{
					// Input is accepted only from this point; OnDragStart, SetPause and UseWind
					// all check GameStart.
					GameStart = true;


					//フィーバー呼び出し（存在してたらオブジェクト削除）
					if (m_Fever != null)
					{
						// The fever banner is removed as play begins.
						m_Fever.DestroyObj();
					}

					//フレームに画像表示
					floor_top.transform.localPosition = floor_top_position;

					// The message label is hidden here and reused later for the last-seconds
					// countdown and the time-up message.
					StateText.gameObject.SetActive(false);
				}));
			}
		}));
	}
	/// <summary>
	/// アクティブになっている間ずっと呼ばれる
	/// </summary>
	private void Update_Ready() { }
	/// <summary>
	/// アクティブになってすぐに呼ばれる
	/// </summary>
	private void Start_GameNow()
	{
		// StartCreate ブロックをゲームの枠に割り当てて生成する
		StartCreate();

		//ゲームブロックをドラッグしたら、隣接判定を行い、消えるブロック判定＋消える前の色に隣接ブロック色を一時的に変える
		StartCoroutine("NearCheckUpdate");
		// Both coroutines are started by name so that StopCoroutine with the same string can halt
		// them; each restarts itself every frame while the state stays GameNow.
		StartCoroutine("CheckNearTumu");

		//ゲームをスタートして残り時間の表示をする
		//6カウント以下になってたら残り時間の表示をフェードイン・フェードアウトさせる
		this.UpdateAsObservable()//Updateごとに
			.Where(_ => TimeCount <= 6f && TimeCount > 0f)//時間が6カウント以下で0カウントを超えていたら
			.Select(_ => Mathf.Ceil(TimeCount))//Updateごとに時間が減っていく（切り上げ）
			.Buffer(2, 1)//Rx演算
			.Where(a => a.Last() != a.First())//もし減っていかなかったら処理しない
			.Subscribe(a =>//ここから動かす
			{
				//文字を表示して、テキスト内容を切り替えてフェードイン・フェードアウトして.UIは2D演出のため全てGUI
				StateText.gameObject.SetActive(true);
				// Buffer(2,1) pairs each frame's rounded-up time with the next one, and only a
				// change passes the Where. Going from 5.01 to 4.99, for example, turns ceil 6 into
				// 5 and shows "5", so the digits 5 down to 1 appear.
				StateText.text = a.Last().ToString();
				// The label is set fully opaque at once and then faded to transparent over one
				// second, which gives each number a single flash.
				StateText.CrossFadeAlpha(1f, 0f, false);
				StateText.CrossFadeAlpha(0f, 1f, true);
			});
	}
	/// <summary>
	/// コントローラーに含まれている表示エフェクトが画面に表示されている状態で、終了したらエフェクトを削除する
	/// </summary>
	private void CheckEffectList()
	{
		// Deletes line_light and EventTumuLine objects whose ACTIVE flag has gone false, once the
		// 0.1 s timer reports it has ended. Update_GameNow and Update_Result call it every frame,
		// and WaitRelease depends on it to empty both lists.
		if (m_LightEffectList.Count > 0 || m_TumuLineList.Count > 0)
		{
			// The timer only advances while at least one effect or line exists.
			m_EffectTime.Update(Time.deltaTime);
			if (m_EffectTime.IsEnd())
			{
				//コントローラーの矢印のような形をしたエフェクトを削除する
				GameObject removeObj = null;
				// Entries are removed from the list and their GameObjects destroyed in the same
				// pass.
				if (m_LightEffectList.Count > 0)
				{
					// A removed entry shifts the following items down one index while cnt still
					// increments.
					for (int cnt = 0; cnt < m_LightEffectList.Count; cnt++)
					{
						// ACTIVE is owned by line_light; the manager only reads it here.
						if (!m_LightEffectList[cnt].ACTIVE)
						{
							// The GameObject reference is captured before Remove so it can still
							// be destroyed afterwards.
							removeObj = m_LightEffectList[cnt].gameObject;
							// Remove is given the element rather than an index.
							m_LightEffectList.Remove(m_LightEffectList[cnt]);
							// Destroy takes effect at the end of the frame.
							GameObject.Destroy(removeObj);
						}
					}
				}

				//ブロック間の直線を削除する
				if (m_TumuLineList.Count > 0)
				{
					// This pass applies the same removal to the connecting lines between blocks.
					for (int cnt = 0; cnt < m_TumuLineList.Count; cnt++)
					{
						// EventTumuLine clears ACTIVE itself, for example once the removal
						// animation started by RemoveLineList has ended.
						if (!m_TumuLineList[cnt].ACTIVE)
						{
							// The GameObject is captured before the list entry goes away.
							removeObj = m_TumuLineList[cnt].gameObject;
							// The list entry is dropped first.
							m_TumuLineList.Remove(m_TumuLineList[cnt]);
							// The object is then destroyed.
							GameObject.Destroy(removeObj);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// アクティブになっている間ずっと呼ばれる
	/// </summary>
	private void Update_GameNow()
	{
		// While paused, nothing below runs: the time, spawning, effect cleanup and input all
		// freeze.
		if (IsPause)
		{
			// The early return is what holds TimeCount still for the whole pause.
			return;
		}

		// Effect cleanup runs before the countdown so that finished lines vanish even on the frame
		// the time runs out.
		CheckEffectList();

		// The countdown is frame-rate independent.
		TimeCount -= Time.deltaTime;

		// SetState(TimeUp) runs Start_TimeUp right away, and the value is then clamped so the
		// display never shows a negative number.
		if (TimeCount <= 0.0f)
		{
			// Start_TimeUp disables input and calls OnDragEnd, so a chain in progress is either
			// scored or released.
			SetState(eMiniGameState.TimeUp);
			// TimeCount is clamped after the switch, so Start_TimeUp still sees the slightly
			// negative value.
			TimeCount = 0f;
		}

		// The spawn timer ticks every 0.1 s and adds at most one block per tick until the field
		// holds 42 (6×7) blocks.
		time.Update(Time.deltaTime);
		//ゲームの画面にブロックを生成する
		if (time.IsEnd())
		{
			//ブロックを生成して画像割り当てて登録して、移動状態（何物にも触れてない状態）にする
			if (m_MoveObj.Count < max_tumu_num)
			{
				//ブロックを生成
				GameObject obj = m_prefabPool.GetObject(true);

				//どのブロックにするか画像で作成
				Sprite spr = images[GetCharacterNumber()];
				//生成したブロックを動かすスクリプトを抜き出す
				EventTumu et = obj.GetComponent<EventTumu>();
				//画像を決める
				et.SetImage(spr);
				//名前化
				et.SetName(spr.name);
				// Pooled objects can come back with PUSH_FLAG still set from a previous chain, so
				// it is cleared here.
				et.PUSH_FLAG = false;
				//画像に合わせてブロックをタイプ別に
				if (spr.Equals(images[0]))
				{
					// Sprite slot i becomes charaId i+1. Only the first five images are matched,
					// which fits the five entries of _line_color.
					et.charaId = 1;
				}
				else if (spr.Equals(images[1]))
				{
					// Slot 1 maps to charaId 2.
					et.charaId = 2;
				}
				else if (spr.Equals(images[2]))
				{
					// Slot 2 maps to charaId 3.
					et.charaId = 3;
				}
				else if (spr.Equals(images[3]))
				{
					// Slot 3 maps to charaId 4.
					et.charaId = 4;
				}
				else if (spr.Equals(images[4]))
				{
					// Slot 4 maps to charaId 5.
					et.charaId = 5;
				}

				// tumu.charaId - 1 から線の色を見つける
				Color col = _line_color[et.charaId - 1].end;
				//色を変える
				et.GetComponent<Image>().color = col;

				//生成したブロックをゲームオブジェクトの子に
				obj.transform.SetParent(CreatePos.transform);
				//生成位置をランダムに（画面外には出さない）
				obj.transform.localPosition = new Vector3(Random.Range(Minlen, Maxlen), 0f, 0f);
				//生成したブロックの画像を適切なサイズに
				obj.transform.localScale = Vector3.one;
				//レイヤーを設定
				CommonUtils.SetLayerRecursively(obj, 5);
				//回す力をランダムに
				obj.rigidbody2D.angularVelocity = Random.Range(-SpwenRotatePower, SpwenRotatePower);
				//移動できる状態にする
				et.SetTumuState(EventTumu.eTumuState.Move);
				//全生成ブロックを保持したリストに追加
				m_MoveObj.Add(et);
			}

			//生成タイマーをリセットする
			time.Reset();
		}

		//リセット中は操作を受け付けない
		if (TumuTumuReset)
		{
			// Spawning carries on during a reset, but drag input is ignored.
			return;
		}

		//押されたらドラッグ開始
		if (Input.GetMouseButton(0) && firstBall == null)
		{
			//ドラッグ開始処理
			OnDragStart();
		}
		else if (Input.GetMouseButtonUp(0))
		{//離されたら
		 //ドラッグ終了処理
			OnDragEnd();
		}
		else if (firstBall != null)
		{//ドラッグ中だったら

		 //ドラッグ中処理 
			OnDragging();
		}
	}

	/// <summary>
	/// 出力するブロックを決定する
	/// </summary>
	/// <returns></returns>
	private int GetCharacterNumber()
	{
		// The default of 0 selects images[0].
		int char_id = 0;
		// Without fever data, or with campaign type 0, every block type has the same chance.
		if (EventGameGlobalValue.FEVER_DETAIL == null || EventGameGlobalValue.FEVER_DETAIL.campaign.type == 0)
		{
			//通常の画面生成
			char_id = Random.Range(0, images.Length);
		}
		else
		{
			// フィーバーである場合のキャラ生成
			// 自分のパートナーサポートの属性に合わせて生成する
			CEvent ev = new CEvent();
			// Under fever, the choice is made inside this callback using the partner character
			// from the current event.
			ev.GetEventMainCharacter(this, EventManager.instance.NowEntryEvent, (res) =>
			{
				//サーバーからのボーナス値を保持
				float bonus_id = EventGameGlobalValue.FEVER_DETAIL.campaign.bonus_id;
				//ボーナス値の上限（キャラクター数×100）
				float max_bonus_value = AppManager.instance.GetCharacterNum() * m_MaxPercent;
				//ボーナス値を範囲内に収める
				bonus_id = Mathf.Clamp(bonus_id, 0, max_bonus_value);
				//100をブロックの種類の数で割る
				float percent = (m_MaxPercent / images.Length);
				//ボーナス値の割合を掛ける
				percent *= bonus_id / m_MaxPercent;
				//確率に当たればパートナーのブロック、外れたらそれ以外のブロックにする
				int temp = Random.Range(0, 100);
				// With 5 images and bonus_id 200, the chance is (100/5)×(200/100) = 40, so a roll
				// of 0 to 39 (40%) gives the partner block. bonus_id is first clamped to character
				// count × 100.
				if (temp < percent)
				{
					// Character IDs are 1-based, while image indices are 0-based.
					char_id = res.character_id - 1;
				}
				else
				{
					// On a miss, the roll repeats until it differs from the partner index, so the
					// remaining types share the leftover chance equally.
					char_id = Random.Range(0, images.Length);
					// The loop stops only once a non-partner index is drawn.
					while (char_id == res.character_id - 1)
					{
						// Each retry is again uniform over all images.
						char_id = Random.Range(0, images.Length);
					}
				}
			});
		}

		// This returns whatever char_id holds once GetEventMainCharacter has returned.
		return char_id;
	}

	/// <summary>
	/// ポーズ関係視覚SW管理
	/// </summary>
	public void SetPause()
	{
		// Pausing is refused before play starts, after time runs out, and while already paused.
		if (!GameStart)
		{
			// GameStart becomes true only after the second ready message and false at TimeUp.
			return;
		}

		// m_EndFlag is set in Start_TimeUp.
		if (m_EndFlag)
		{
			// So no pause window can open during the time-up or result phases.
			return;
		}

		// This guard blocks a second pause window from opening.
		if (IsPause)
		{
			// IsPause is cleared only by the close paths below.
			return;
		}

		// Setting this makes Update_GameNow return early, and disabling CreatePos hides and
		// freezes every block beneath it.
		IsPause = true;


		// The SE plays only once the pause has actually been accepted.
		SoundManager.instance.sePlay(SEID.BUTTON_OK);
		//ポーズが選ばれたらブロック生成をストップする
		CreatePos.SetActive(false);

		//閉じる操作でポーズを終えたか
		bool closePush = false;
		//ポーズウィンドウ
		m_PauseWindow = UIPopupWindow.OpenTemplate(
								UIPopupWindow.Type.NOBUTTON,
									m_TextList[3].text,
									string.Empty,
									PauseMenuPrefab
									);
		//ポーズウィンドウに閉じるボタンを追加する
		m_PauseWindow.addCloseButton(pushAction: () =>
		{
			// The close button both resumes play and marks the close as a resume for
			// OnCloseAction.
			closePush = true;
			// IsPause is cleared here as well as in OnCloseAction.
			IsPause = false;
			// Returning true lets the window go ahead and close.
			return true;
		});

		//ポーズを終了する
		m_PauseWindow.OnCloseAction += (obj) =>
		{
			// Play resumes only when the window was closed by the close or back-to-game buttons;
			// closing it on the way to the quit prompt leaves the game paused.
			if (closePush)
			{
				// Resuming clears the pause flag.
				IsPause = false;
				// It also shows the blocks again.
				CreatePos.SetActive(true);
			}
		};
		//ポーズ画面の内容を取り出しておく
		MiniGamePause pause_content = (MiniGamePause)m_PauseWindow.GetContent();
		//ポーズ画面にスキップする文字を表示して、スキップする設定
		pause_content.BackToTop.SetButtonText(m_TextList[4].text);
		// Quitting closes the pause window without setting closePush, so the game stays paused
		// while the yes/no prompt is shown.
		pause_content.BackToTop.SetOnClickLisner(() =>
		{
			//ポップアップウィンドウを閉じる
			m_PauseWindow.Close();
			//プロンプトの内容をリセット
			_pop_up.Reset();
			//プロンプト表示
			_pop_up.SetText(m_TextList[5].text);
			//文字配置
			_pop_up.SetTextAnchor(TextAnchor.MiddleCenter);
			//プロンプトの大きさを100
			_pop_up.SetHeight(100);

			// "Yes" saves a result of 0 and 0 and leaves the minigame; "No" resumes play directly.
			UIPopupWindow.OpenTemplate(
							UIPopupWindow.Type.NO_YES,
							m_TextList[3].text,
							m_TextList[5].text,
							_pop_up,
							() =>
							{
								//プロンプトの丸ボタンが押されたとき
								CEvent ev = new CEvent();
								// The result is saved with both values 0 for the current event and
								// game key.
								ev.SaveEventGameResult(this, EventManager.instance.NowEntryEvent, EventGameGlobalValue.GAME_KEY, 0, 0, (result) =>
								{
									// A non-null result counts as a successful save.
									if (result != null)
									{
										// The self-restarting coroutines are stopped by name
										// before the scene changes.
										StopCoroutine("NearCheckUpdate");
										// CheckNearTumu is stopped the same way.
										StopCoroutine("CheckNearTumu");
										//通信しフラグを保存してゲーム一覧に遷移する
										EventManager.instance.ChangeSceneToEventGameTop();
									}
									else
									{
										// On a failed save, the player is sent back to the title
										// scene after confirming.
										UICommonButton.ButtonAction onClick = () =>
										{
											//タイトルに戻る
											SceneManager.instance.ChangeScene(SceneList.eScene._Title,
																				ChangeSceneManager.eChangeType.Fade,
																				SceneManager.ChangeType.ALLDestory);
											// Returning true closes the error popup.
											return true;
										};
										// The error popup offers a single OK button.
										UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "通信エラー", "通信エラーが発生しました。\nタイトルに戻ります。", null, onClick);
									}
								});
								// Returning true lets the yes/no prompt close.
								return true;
							},
							() => { IsPause = false; CreatePos.SetActive(true); return true; });
		});
		// Text index 6 labels the back-to-game button.
		pause_content.BackMiniGame.SetButtonText(m_TextList[6].text);
		// Setting closePush before Close is what makes OnCloseAction resume the game.
		pause_content.BackMiniGame.SetOnClickLisner(() =>
		{
			//画面を閉じてゲームに戻る
			closePush = true;
			// Closing the window fires OnCloseAction.
			m_PauseWindow.Close();
		});

		//ポーズ中の文字を描画
		pause_content.SetText(m_TextList[7].text);
	}

	/// <summary>
	/// ゲームの枠に割り当てて生成する
	/// </summary>
	private void StartCreate()
	{
		//横列分ループ
		for (int hcnt = 0; hcnt < default_create_h; hcnt++)
		{
			//縦列分ループ
			for (int wcnt = 0; wcnt < default_create_w; wcnt++)
			{
				//生成
				GameObject obj = m_prefabPool.GetObject(true);

				//アイコンのタイプを決めて、そのプログラムを保持、アイコン画像を設定、アイコン名を作る
				Sprite spr = images[GetCharacterNumber()];
				// Initial fill of 7 rows by 6 columns, 42 blocks in all, which is the max_tumu_num
				// cap. The type selection matches the spawner in Update_GameNow.
				EventTumu et = obj.GetComponent<EventTumu>();
				// The block's image is set from the chosen sprite.
				et.SetImage(spr);
				// TumuName comes from the sprite name, and chains and neighbours are matched on
				// it.
				et.SetName(spr.name);
				//アイコン画像が一致していたらタイプ分けする
				if (spr.Equals(images[0]))
				{
					// This is the same sprite-slot to charaId mapping as the spawner.
					et.charaId = 1;
				}
				else if (spr.Equals(images[1]))
				{
					// Slot 1 maps to charaId 2.
					et.charaId = 2;
				}
				else if (spr.Equals(images[2]))
				{
					// Slot 2 maps to charaId 3.
					et.charaId = 3;
				}
				else if (spr.Equals(images[3]))
				{
					// Slot 3 maps to charaId 4.
					et.charaId = 4;
				}
				else if (spr.Equals(images[4]))
				{
					// Slot 4 maps to charaId 5.
					et.charaId = 5;
				}

				//生成したものの色を変える
				obj.GetComponent<Image>().color = _line_color[et.charaId - 1].end;

				//生成したブロックをオブジェクトの子かつ、リソースの配置場所にして位置とスケール、レイアウトを調整
				obj.transform.SetParent(CreatePos.transform);
				// h steps through 0, 1/6 … 5/6, so x = -2 + 4h gives -2, -1.33 … 1.33; the last
				// column never reaches Maxlen.
				float h = ((float)wcnt) / default_create_w;
				obj.transform.localPosition = new Vector3(
												Minlen + (Maxlen * 2.0f * h),
												hcnt,
												0f);
				// The scale is reset after parenting under CreatePos.
				obj.transform.localScale = Vector3.one;
				// Each block starts with a random spin in the range ±320.
				obj.rigidbody2D.angularVelocity = Random.Range(-SpwenRotatePower, SpwenRotatePower);
				// Layer 5 is applied to the block and all of its children.
				CommonUtils.SetLayerRecursively(obj, 5);

				//移動可能にして移動リストに追加
				et.SetTumuState(EventTumu.eTumuState.Move);

				// Every initial block is tracked from the start in m_MoveObj.
				m_MoveObj.Add(et);
			}
		}
	}

	/// <summary>
	/// 常に側にあるブロックを調べる。初期生成時と風を吹かせた後調べる
	/// </summary>
	/// <returns></returns>
	IEnumerator NearCheckUpdate()
	{
		//リセット中でなければ
		if (!TumuTumuReset)
		{
			//消せる組み合わせがあるか
			bool isNeraOn = false;

			//移動中または消去待ちのブロック
			List<EventTumu> Checktumu = m_MoveObj.FindAll(a => a.State == EventTumu.eTumuState.Move || a.State == EventTumu.eTumuState.DeleteWait);

			//同じ種類が隣接している組み合わせをChecktumuから探す
			for (int cnt = 0; cnt < Checktumu.Count; cnt++)
			{
				// 現在消そうとしているブロックとおなじ種類が隣接している
				List<EventTumu> checkofType = Checktumu.FindAll(a => a.TumuName == Checktumu[cnt].TumuName);

				//調べるブロックと種類が同じでなおかつ隣接しているブロックのリストを精製
				List<EventTumu> nears = GetNearTumu(Checktumu[cnt], checkofType);

				//調べて隣接しているブロック3つ以上あったら
				if (nears.Count >= min_tumu_num)
				{
					//ループを抜ける
					isNeraOn = true;
					// One group of three or more is enough. The count includes the starting block
					// itself, because it is within 0 distance of itself.
					break;
				}
			}
		}
		else
		{
			// During a reset, the reset ends once any block has left the Reset state; the hidden
			// objects are then shown again, and the next check waits 3 seconds.
			if (m_MoveObj.FindIndex(a => a.State != EventTumu.eTumuState.Reset) != -1)
			{
				// Clearing the flag lets drag input and spawning run normally again.
				TumuTumuReset = false;
				foreach (GameObject obj in TumuResetActiveObject)
				{
					// These are the objects hidden during the reset.
					obj.SetActive(true);
				}
				// The delay timer is rewound alongside.
				TumuResetDelay.Reset();
				// This is the 3-second wait before the next check.
				yield return new WaitForSeconds(3f);
			}

			// The coroutine yields one frame here.
			yield return 0;
		}
		// Each pass yields one frame and then starts a new instance of itself, so the check
		// repeats every frame until the state leaves GameNow.
		yield return 0;

		// This ends the loop once the state is no longer GameNow.
		if (GameState != eMiniGameState.GameNow)
		{
			// No further instance is started after this.
			yield break;
		}

		// The restart uses the string name so that StopCoroutine("NearCheckUpdate") in OnDragEnd
		// can halt the chain.
		StartCoroutine("NearCheckUpdate");
	}

	/// <summary>
	/// ドラッグした直後のブロックに隣接しているブロックを「消す前の色にする」
	/// </summary>
	/// <returns></returns>
	IEnumerator CheckNearTumu()
	{
		// Runs every frame. Blocks near lastBall that are not yet in the chain are greyed to
		// NearColor as a hint; the previous frame's hints are reset first.
		if (lastBall != null)
		{//ドラッグしている最後のブロックがあれば、一時的に変えた色を元に戻す
			// Chain members keep EreaseColor; only hint-only blocks go back to normal.
			foreach (EventTumu near in nearList)
			{
				//消去対象でないブロックの色を元に戻す
				if (removeList.FindIndex(a => a == near) == -1)
				{
					// ChangeColor tints the child "Image", not the root image tinted at spawn.
					ChangeColor(near.gameObject, NormalColor);
				}
			}

			//すべてのブロックを確認する
			//ドラッグしている最後のブロックと同じ種類が隣接している
			List<EventTumu> alltumuList = m_MoveObj.FindAll(a => a.State == EventTumu.eTumuState.Move
															&& a.TumuName == lastBall.TumuName);

			//最後かつ同じ種類のブロックの色を変えてnearListに登録する
			nearList = GetNearTumu(lastBall, alltumuList);

			//一時期的に色を変える最後に触った種類が同じでなおかつ隣接しているブロック全部の色を変える
			foreach (EventTumu near in nearList)
			{
				// Hinted blocks are tinted grey.
				ChangeColor(near.gameObject, NearColor);
			}
		}
		else
		{
			//ドラッグしていなければすべてのブロックの色を通常色にする
			foreach (EventTumu near in m_MoveObj)
			{
				// With no drag in progress, every block is set back to normal each frame.
				ChangeColor(near.gameObject, NormalColor);
			}
		}
		// The coroutine yields one frame before restarting.
		yield return 0;

		// It stops once the state leaves GameNow.
		if (GameState != eMiniGameState.GameNow)
		{
			// No further instance is started after this.
			yield break;
		}

		// This self-restart mirrors NearCheckUpdate.
		StartCoroutine("CheckNearTumu");
	}

	/// <summary>
	/// ブロックをドラッグし始める
	/// </summary>
	private void OnDragStart()
	{
		// Input is ignored until GameStart is set after the ready messages.
		if (!GameStart)
		{
			// The method returns without starting a chain.
			return;
		}

		//リセット中は操作しない
		if (TumuTumuReset)
		{
			// Input is also ignored during a reset.
			return;
		}

		//タッチしている位置のコライダーを取得
		var col = GetCurrentHitCollider();
		//押したものがあったら
		if (col != null)
		{
			// The hit comes from GetCurrentHitCollider.
			var hitObj = col.gameObject;
			EventTumu tumu = hitObj.GetComponent<EventTumu>();
			//ブロックでないか既に選択済みなら中断
			if (tumu == null || tumu.PUSH_FLAG)
			{
				// A block already in a chain cannot start a new one.
				return;
			}
			// Find returns the matching component, and a non-null Unity object counts as true, so
			// only blocks tracked in m_MoveObj can start a chain.
			if (m_MoveObj.Find(a => a == tumu))
			{
				//ゲームの作業場のy座標
				float offset_y = this.CreatePos.transform.localPosition.y + game_img_glass.transform.localPosition.y;
				//押したブロックに線を追加
				AddTumuLineList(tumu.gameObject, offset_y, _line_color[tumu.charaId - 1].start, tumu.SIZE);

				// A fresh list replaces the old chain; OnDragEnd clears the old one once it is
				// finished.
				removeList = new List<EventTumu>();

				//触ったブロックを保存
				firstBall = tumu;
				//触ったブロックを消去候補に追加
				PushToList(tumu);
			}
		}
	}

	/// <summary>
	/// いま触れているブロックを調べて、同じ種類のブロックで隣接しているブロックnearTumuListとして取り出す
	/// </summary>
	/// <param name="tumu"></param>
	/// <param name="alltumuList"></param>
	/// <param name="oldList"></param>
	/// <returns>dataList</returns>
	private List<EventTumu> GetNearTumu(EventTumu tumu, List<EventTumu> alltumuList, List<EventTumu> oldList = null)
	{//tumu現在ドラッグしているブロック
	 //alltumuList　同じ種類
	 //oldList　既に調べたブロック
		List<EventTumu> dataList = new List<EventTumu>();
		// oldList holds the blocks already collected by outer recursion levels; they are skipped
		// so the recursion ends.
		if (oldList != null)
		{
			// Copying keeps the caller's list untouched while this level adds to its own.
			dataList = new List<EventTumu>(oldList);
		}

		//同じ種類で隣接しているだけのブロック
		List<EventTumu> nearList = alltumuList.FindAll(a =>
		{//alltumuListに保存されている同じ種類だけを取り出す

		 //既に調べたブロックは外す
			if (oldList != null && oldList.FindIndex(b => a == b) != -1)
			{
				// An already-collected block is not a new neighbour.
				return false;
			}

			//現在触っているブロックと調べているブロックの距離を取る
			float dist = Vector2.Distance(tumu.transform.position, a.transform.position);
			//距離が範囲内なら隣接している
			if (Mathf.Abs(dist) <= TUMU_DIST)
			{
				// World-space distance of 1.2 or less counts as touching; the same threshold
				// limits each drag step in OnDragging.
				return true;
			}
			// Anything farther away is excluded.
			return false;
		});

		//隣接しているだけのブロックが存在したら
		foreach (EventTumu aa in nearList)
		{
			//隣接しているブロックをdataListに保存する
			if (dataList.FindIndex(a => a == aa) == -1)
			{
				// Direct neighbours are added first, skipping duplicates.
				dataList.Add(aa);
			}
		}

		//隣接しているブロックからさらに隣接しているブロックを探す
		foreach (EventTumu oo in nearList)
		{
			// Flood fill: each neighbour is searched again, with everything found so far passed
			// in, so a chain A–B–C is found even if A and C are farther than 1.2 apart.
			List<EventTumu> newnearList = GetNearTumu(oo, alltumuList, dataList);

			//新しいリストに保存されている内容を
			foreach (EventTumu aa in newnearList)
			{
				// Blocks found in the recursive search are merged without duplicates.
				if (dataList.FindIndex(a => a == aa) == -1)
				{
					//dataListに保存する
					dataList.Add(aa);
				}
			}
		}
		// The result is every block of the same type reachable in steps of 1.2 or less, including
		// the starting block.
		return dataList;
	}
	/// <summary>
	/// ブロックから指を離す
	/// </summary>
	private void OnDragEnd()
	{
		// Does nothing unless a chain was started.
		if (firstBall != null)
		{
			// The count is read before removeList is cleared at the end of this method.
			int removeListCount = removeList.Count;

			//3つ以上隣接していたら、removeListに保存されているブロックを消す
			if (removeListCount >= 3)
			{
				//消去中は隣接チェックを止める
				StopCoroutine("NearCheckUpdate");

				//removeListに保存されているブロックを複製する
				List<EventTumu> deleteList = new List<EventTumu>(removeList);
				//隣接ブロックの色を戻す
				foreach (EventTumu near in nearList)
				{
					//消すブロックでなければ元の色に戻す
					if (deleteList.FindIndex(a => a == near) == -1)
					{
						// Hint blocks outside the chain return to normal.
						ChangeColor(near.gameObject, NormalColor);
					}
					else
					{
						// Chain members are tinted grey while they wait for their deletion tick.
						ChangeColor(near.gameObject, NearColor);
					}
				}


				// The copy keeps the chain intact after removeList is cleared below, because
				// deletion happens over later ticks.
				int last = deleteList.Count;
				// One block is deleted every 0.05 s in chain order; the tick index is also the
				// deletion index.
				Observable.Interval(System.TimeSpan.FromSeconds(0.05f)).Take(last).Subscribe(__ =>
				{
					//消すブロックを取り出して…
					EventTumu delTumu = deleteList[(int)__];
					//そのブロックのオブジェクトを保存して
					GameObject obj = delTumu.gameObject;

					//ブロックを消すときのエフェクトが登録されていたら
					if (TumuDeleteEffect != null)
					{
						//登録されているエフェクトを生成
						GameObject tde = Instantiate(TumuDeleteEffect) as GameObject;
						//生成したエフェクトと消すブロックの場所を合わせて
						Vector3 pos = obj.GetComponent<RectTransform>().localPosition + CreatePos.transform.localPosition;
						// The effect is given a fixed depth.
						pos.z = -10.5f;

						//game_img_glassの子にして、サイズを同じにしてエフェクトを表示する
						tde.transform.SetParent(game_img_glass.transform);
						// The effect's scale is reset after parenting.
						tde.transform.localScale = Vector3.one;
						// Block position plus CreatePos offset places the effect over the block
						// inside game_img_glass.
						tde.transform.localPosition = pos;
					}

					//生成して繰り返し使えるブロックを移動できなくして色と角度を戻す
					obj.ReturnToPool();
					// Motion and rotation are cleared so a reused block starts still and upright.
					obj.rigidbody2D.velocity = Vector2.zero;
					// Spin is cleared as well.
					obj.rigidbody2D.angularVelocity = 0;
					obj.transform.localRotation = Quaternion.identity;
					// The child tint goes back to normal before the block is reused.
					ChangeColor(obj, NormalColor);

					//生成されたブロックのリストから消して、ブロックを消した状態にする
					m_MoveObj.Remove(delTumu);
					// After this, neither coroutine nor the input handlers consider the block.
					delTumu.SetTumuState(EventTumu.eTumuState.Delete);

					//消した数に応じてSEを変える
					if (__ >= MinDisappair_A)
					{
						// Ticks 10 and up (the 11th block onward) play disappair_4.
						SoundManager.instance.sePlay(SEID.disappair_4);
					}
					else if (__ >= MinDisappair_B)
					{
						// Ticks 8 and 9 play disappair_3.
						SoundManager.instance.sePlay(SEID.disappair_3);
					}
					else if (__ >= MinDisappair_C)
					{
						// Ticks 6 and 7 play disappair_2; earlier ticks play disappair_1.
						SoundManager.instance.sePlay(SEID.disappair_2);
					}
					else
					{
						// Ticks 0 to 5 play disappair_1.
						SoundManager.instance.sePlay(SEID.disappair_1);
					}

					//最後のブロックを消した場合
					if (last - 1 == __)
					{
						//消した数からボーナススコアを計算して
						int bonus_score = ChainBonus(last);
						//止めるエフェクトの数を加算
						this.m_StopEffectCount += deleteList.Count;

						//計算した得点をキューに保存
						AddScore.Enqueue(bonus_score);
						//スコア合計に追加するスクリプトを呼ぶeventGameManagerのAddScoreを使う
						this.mgManager.GetComponent<EventGameManager>().AddScore(deleteList[deleteList.Count - 1].charaId, deleteList.Count, bonus_score);
					}
				});
			}
			else
			{//二つ以下だったら
				// With fewer than three blocks, the chain is released: each block is unmarked,
				// made movable again and returned to its normal tint.
				foreach (EventTumu tumu in removeList)
				{//消せないブロックを元の色にして、通常状態にして、フラグが立ってない状態にしておく
					// PUSH_FLAG is cleared so the block can join a new chain.
					tumu.PUSH_FLAG = false;
					// The block returns to the Move state.
					tumu.SetTumuState(EventTumu.eTumuState.Move);
					// Its tint returns to normal.
					ChangeColor(tumu.gameObject, NormalColor);
				}
				foreach (EventTumu near in nearList)
				{
					//隣接ブロックを元の色に戻す
					ChangeColor(near.gameObject, NormalColor);
				}
			}
			//取り出した道のビームを消す
			if (removeList.Count > 1)
			{
				// A chain of n blocks has n-1 light effects, one per link, because the first block
				// gets only a line.
				StopEffect(removeList.Count - 1);
			}
			if (removeList.Count > 0)
			{
				// Each block added a line, so n lines start their removal animation.
				RemoveLineList(removeList.Count);
			}

			//ドラッグ情報をリセットする
			lastBall = null;
			// Clearing firstBall allows the next mouse press to start a new chain.
			firstBall = null;
			// Clearing removeList is safe for deletion because the copy in deleteList is used.
			removeList.Clear();
		}
	}
	/// <summary>
	/// ブロックを押し続けて引っ張った最中
	/// </summary>
	private void OnDragging()
	{
		//リセット中は操作しない
		if (TumuTumuReset)
		{
			// Dragging is ignored during a reset.
			return;
		}

		//押してたものを取る
		var col = GetCurrentHitCollider();

		//ヌルチェック
		if (col != null)
		{
			//押したブロックを保持
			var hitObj = col.gameObject;
			//押したブロックの動きの処理を保持
			EventTumu et = hitObj.GetComponent<EventTumu>();
			//動きの処理が存在しなかったら
			if (et == null)
			{
				// The collider does not belong to a block.
				return;
			}
			//移動状態でなければブロックの処理を終了
			if (et.State != EventTumu.eTumuState.Move)
			{
				// Only free blocks in the Move state can be added; chain members are already in
				// DeleteWait.
				return;
			}
			//最初のブロックと押したブロックが同じタイプで直近で触ったブロックと触っているブロックが違ったら
			if (et.TumuName == firstBall.TumuName
				&& lastBall != hitObj)
			{
				//ブロック間の距離を出して
				float dist = Vector2.Distance(lastBall.transform.position, hitObj.transform.position);
				//距離が範囲内で押したブロックが選択済みでなければ
				if (dist <= TUMU_DIST && !et.PUSH_FLAG)
				{
					//作業場のy座標を保存
					float offset_y;
					// offset_y is the vertical offset that AddTumuLineList and AddEffectList add
					// to block positions.
					Vector3 wk = this.CreatePos.transform.localPosition;
					// It combines the CreatePos and game_img_glass offsets.
					offset_y = wk.y + game_img_glass.transform.localPosition.y;

					//直前の線のエフェクトを止める
					if (m_TumuLineList.Count > 0)
					{
						// The newest line is told to stop its effect at the block just reached,
						// before a new line is created from it.
						m_TumuLineList[m_TumuLineList.Count - 1].StopEffect(hitObj.gameObject);
					}

					//ブロックの道を追加していく
					AddTumuLineList(hitObj.gameObject, offset_y, _line_color[lastBall.charaId - 1].start, lastBall.SIZE);

					//道にエフェクトを追加
					AddEffectList(lastBall.gameObject, hitObj, offset_y, _line_color[lastBall.charaId - 1].end);

					//消すブロックの条件を追加
					PushToList(et);
				}
			}
		}
	}

	/// <summary>
	/// エフェクトリストに追加と表示順決定
	/// </summary>
	/// <param name="start"></param>
	/// <param name="end"></param>
	/// <param name="offset_y"></param>
	/// <param name="color"></param>
	private void AddEffectList(GameObject start, GameObject end, float offset_y, Color color)
	{
		//追加更新
		line_light tumuLine = ((GameObject)Instantiate(_line_effect)).GetComponent<line_light>();
		// Light effects go under the game transform, whereas lines go under the canvas.
		tumuLine.transform.SetParent(this.m_GameTransform);

		// The effect is placed at the midpoint of the two blocks.
		Vector3 st_vec, ed_vec, vec;

		// The start point takes the block position shifted by offset_y.
		Vector3 offset = start.transform.localPosition;
		// The start point is given a fixed depth of -5.
		st_vec = new Vector3(
								offset.x,
								start.transform.localPosition.y + offset_y,
								-5f);

		// The end point takes the same offset, using the end block's own depth.
		Vector3 temp = end.transform.localPosition;

		// The end point is built from the end block's position.
		ed_vec = new Vector3(
								temp.x,
								end.transform.localPosition.y + offset_y,
								end.transform.localPosition.z);

		//ベクトル計算した移動量を足して求める
		vec = (ed_vec - st_vec) * 0.5f;
		// For example, start (0,0) and end (1,2) with offset_y 10 give st (0,10), ed (1,12) and a
		// midpoint of (0.5,11).
		vec = vec + st_vec;

		// The scale is reset after parenting.
		tumuLine.transform.localScale = Vector3.one;
		// The effect sits at the midpoint.
		tumuLine.transform.localPosition = vec;

		// line_light shapes itself between the two blocks.
		tumuLine.SetShape(start, end, offset_y, color);

		// 単純な表示用のエフェクトを登録
		this.m_LightEffectList.Add(tumuLine);
	}

	/// <summary>
	/// 道となるブロック同士をつなぐ線の表示
	/// </summary>
	/// <param name="start"></param>
	/// <param name="offset_y"></param>
	/// <param name="color"></param>
	/// <param name="size"></param>
	private void AddTumuLineList(GameObject start, float offset_y, Color color, Vector2 size)
	{
		//生成
		EventTumuLine etl = ((GameObject)Instantiate(_tumu_line)).GetComponent<EventTumuLine>();
		//3D空間上に生成されてしまうとサイズがくるったりすることからキャンバスの親の足元に配置
		etl.transform.SetParent(this.m_CanvasTransform);
		//本来のサイズ
		etl.transform.localScale = Vector3.one;
		// The line is tied to its block, the offset and the canvas; CheckEffectList destroys it
		// once its ACTIVE flag turns false.
		etl.SetShape(start, offset_y, color, this.m_CanvasTransform, size);
		//生成したブロック用の線をリストに登録
		this.m_TumuLineList.Add(etl);
	}

	/// <summary>
	/// エフェクトを削除
	/// </summary>
	private void RemoveEffectList()
	{
		// Destroys every light effect at once, always removing the front entry.
		GameObject removeObj = null;
		// The loop runs until the list is empty.
		while (m_LightEffectList.Count > 0)
		{
			// The GameObject is captured before the entry is removed.
			removeObj = m_LightEffectList[0].gameObject;
			// The front entry is removed.
			m_LightEffectList.Remove(m_LightEffectList[0]);
			// Its object is destroyed.
			GameObject.Destroy(removeObj);
		}
		// The list is cleared after the loop.
		m_LightEffectList.Clear();
	}

	/// <summary>
	/// ブロック間に表示する線を削除
	/// </summary>
	/// <param name="stop_num"></param>
	private void RemoveLineList(int stop_num)
	{
		// Nothing happens when there are no lines.
		if (m_TumuLineList.Count <= 0)
		{
			return;
		}

		// count limits how many lines start animating and is also passed as each line's order
		// index (0, 1, 2 …).
		int count = 0;
		// Lines are walked from the oldest.
		for (int cnt = 0; cnt < m_TumuLineList.Count; cnt++)
		{
			// The loop stops once stop_num lines have started.
			if (count >= stop_num)
			{
				// Later lines are left as they are.
				break;
			}
			// Lines already animating are skipped and do not count toward stop_num.
			if (!m_TumuLineList[cnt].ANIMATION)
			{
				// count++ passes the current value and then advances it.
				m_TumuLineList[cnt].StartRemoveAnimation(count++);
			}
		}
	}

	/// <summary>
	/// 道を作ってるビームを止める
	/// </summary>
	/// <param name="stop_num"></param>
	private void StopEffect(int stop_num)
	{
		// Nothing happens when there are no light effects.
		if (m_LightEffectList.Count <= 0)
		{
			return;
		}

		// Stops at most stop_num effects, counting only those not already stopped, starting from
		// the oldest.
		int count = 0;
		// Effects are walked from the oldest.
		for (int cnt = 0; cnt < m_LightEffectList.Count; cnt++)
		{
			// The loop stops once stop_num effects have been stopped.
			if (count >= stop_num)
			{
				// Later effects are left running.
				break;
			}
			// Effects already stopped are skipped.
			if (!m_LightEffectList[cnt].STOP)
			{
				// The effect is stopped.
				m_LightEffectList[cnt].StopEffect();
				// Only newly stopped effects count toward stop_num.
				count++;
			}
		}
	}

	/// <summary>
	/// ブロック間の線を削除
	/// </summary>
	private void ReleaseLine()
	{
		// Nothing happens when there are no lines.
		if (m_TumuLineList.Count <= 0)
		{
			return;
		}

		// Destroys every line immediately, without the removal animation.
		GameObject removeObj = null;
		// The loop runs until the list is empty.
		while (m_TumuLineList.Count > 0)
		{
			// The GameObject is captured first.
			removeObj = m_TumuLineList[0].gameObject;
			// The front entry is removed.
			m_TumuLineList.Remove(m_TumuLineList[0]);
			// Its object is destroyed.
			Destroy(removeObj);
		}
	}

	/// <summary>
	/// ブロックを削除
	/// </summary>
	private void ReleaseTumu()
	{
		// Nothing happens when no blocks are left.
		if (m_MoveObj.Count <= 0)
		{
			return;
		}

		// Called at the end of the round; blocks are destroyed here rather than returned to the
		// pool.
		GameObject removeObj = null;
		// The loop runs until m_MoveObj is empty.
		while (m_MoveObj.Count > 0)
		{
			// The GameObject is captured first.
			removeObj = m_MoveObj[0].gameObject;
			// The front entry is removed.
			m_MoveObj.Remove(m_MoveObj[0]);
			// Its object is destroyed.
			GameObject.Destroy(removeObj);
		}
	}

	/// <summary>
	/// ブロックを消すとともらえる点
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	private int ChainBonus(int num)
	{
		// Fewer than 3 blocks score 0.
		int score = 0;
		// Chains shorter than min_tumu_num give nothing.
		if (num < min_tumu_num)
		{
			// The zero score is returned.
			return score;
		}
		// 3 to 6 blocks use the table: 3→100, 4→250, 5→550, 6→1000.
		if (num < std_bonus_num)
		{
			// num - 3 gives the table index, 0 to 3.
			score = under_bonus_score[num - min_tumu_num];
		}
		else
		{
			// 7 or more blocks give (num-5)×800, for example 7→1600 and 10→4000.
			score = (num - over_std_num) * over_bonus_score;
		}
		// The score is queued by OnDragEnd and passed to EventGameManager.AddScore.
		return score;
	}


	/// <summary>
	/// ドラッグしたブロックの状態を管理するリストの処理
	/// </summary>
	/// <param name="tumu"></param>
	private void PushToList(EventTumu tumu)
	{
		//ドラッグして触れているブロックの動きを解析して
		if (tumu.State != EventTumu.eTumuState.Move)
		{
			//そのブロックの状態が移動できなかったら終わる
			return;
		}


		//押したブロックを取得する
		if (removeList.IndexOf(tumu) == -1)
		{//まだ消去候補に入っていなかったら
		 //押したブロックに置くフラグを作る
			tumu.PUSH_FLAG = true;
			//押したブロックを消去待ちにする
			tumu.SetTumuState(EventTumu.eTumuState.DeleteWait);
			//SE
			SoundManager.instance.sePlay(SEID.touch_move);
			//色変えて
			ChangeColor(tumu.gameObject, EreaseColor);
			//最後に触ったブロックとして保存して消去候補に追加
			lastBall = tumu.GetComponent<EventTumu>();
			// lastBall is the point from which the next drag step is measured and the anchor that
			// CheckNearTumu hints around.
			removeList.Add(tumu);
		}
	}



	/// <summary>
	/// タッチしている位置のコライダーを取り出す
	/// </summary>
	/// <returns></returns>
	private Collider2D GetCurrentHitCollider()
	{
		//触った場所入れて
		Vector2 currentScreenPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		//どこ触ったか判定
		Collider2D hitCollider = Physics2D.OverlapPoint(currentScreenPoint);

		//ヌルチェック
		if (hitCollider != null)
		{
			//触れたら下方向へのレイキャストで当たったコライダーを返す
			return Physics2D.Raycast(currentScreenPoint, -Vector2.up).collider;
		}
		//だめだったら終わる
		return null;
	}
	/// <summary>
	/// オブジェクトのブロックの色を変える
	/// </summary>
	/// <param name="gameobj"></param>
	/// <param name="color"></param>
	private void ChangeColor(GameObject gameobj, Color color)
	{
		//子のImageを探して色を上書き
		Image img = gameobj.transform.FindChild("Image").GetComponent<Image>();
		// The tint goes on the child "Image".
		img.color = color;
	}

	/// <summary>
	/// ブロックを削除
	/// </summary>
	/// <param name="tumu"></param>
	public void DeleteTumu(EventTumu tumu)
	{
		//ブロックをプールに戻して動きと色をリセットする
		GameObject obj = tumu.gameObject;
		// These are the same reset steps as the per-block deletion in OnDragEnd, but without
		// effect, sound or score.
		obj.ReturnToPool();
		// Velocity is cleared.
		obj.rigidbody2D.velocity = Vector2.zero;
		// Spin is cleared.
		obj.rigidbody2D.angularVelocity = 0;
		// Rotation goes back to upright.
		obj.transform.localRotation = Quaternion.identity;
		// The tint goes back to normal.
		ChangeColor(obj, NormalColor);

		//もろもろ可能リストから削除
		m_MoveObj.Remove(tumu);
		// The block leaves m_MoveObj and is marked deleted.
		tumu.SetTumuState(EventTumu.eTumuState.Delete);
	}

	/// <summary>
	/// アイテムとして風を吹かす
	/// </summary>
	public void UseWind()
	{

		// Wind needs active play.
		if (!GameStart)
		{
			// Before the start or after time-up, nothing happens.
			return;
		}

		// While windUse is true the wind is on cooldown, and further calls are ignored for 0.3 s.
		if (windUse)
		{
			// The call during cooldown returns without effect.
			return;
		}

		// The SE plays only when the wind actually fires.
		SoundManager.instance.sePlay(SEID.kaiten);
		// The flag is set before the coroutines start.
		windUse = true;

		//ブロックを吹き飛ばす
		StartCoroutine(Wind());

		//設置して吹かす時間の間隔
		StartCoroutine(YieldFunction.WaitYieldFunction(m_use_wind_space, () =>
		{
			// The cooldown ends after m_use_wind_space seconds.
			windUse = false;
		}));
	}

	/// <summary>
	/// 風
	/// </summary>
	/// <returns></returns>
	IEnumerator Wind()
	{
		// The push is applied one frame after the call.
		yield return null;
		// Power is redrawn for each block.
		float Power = 0f;
		// pos holds each block's offset from the centre point.
		Vector3 pos = Vector3.zero;
		// Every Rigidbody2D under CreatePos is pushed, which covers all spawned blocks.
		Rigidbody2D[] objs = CreatePos.transform.GetComponentsInChildren<Rigidbody2D>();
		// Each rigidbody gets its own push.
		for (int cnt = 0; cnt < objs.Length; cnt++)
		{
			//中心点からブロックへの向きにブロックを吹き飛ばす
			pos = objs[cnt].transform.localPosition - (-CreatePos.transform.localPosition + center);
			// GetAim turns the offset direction into an angle relative to up.
			float angle = Mathematics.GetAim(Vector3.up, pos.normalized);
			// The strength is random between 9 and 20.
			Power = Random.Range(power_min, power_max);
			// The angle rotates the (1,0) base vector, and the velocity is added to, not replaced.
			objs[cnt].velocity += Mathematics.GetRoatationPosition(std_move_vec, angle) * Power;
			// Each block gets a new random spin.
			objs[cnt].angularVelocity = Random.Range(-SpwenRotatePower, SpwenRotatePower);
		}
	}


	/// <summary>
	/// 時間切れステートアクティブになったとき1度だけ呼ばれる
	/// </summary>
	private void Start_TimeUp()
	{
		//終了メッセージを表示する
		GameStart = false;
		// The label is made visible with full opacity, undoing the last countdown fade.
		StateText.gameObject.SetActive(true);
		// Alpha is set to 1 immediately.
		StateText.CrossFadeAlpha(1f, 0f, false);
		// Text index 8 is the time-up message.
		StateText.text = m_TextList[8].text;
		//終了フラグオン
		m_EndFlag = true;

		//待機して、結果画面に渡す
		StartCoroutine(YieldFunction.WaitYieldFunction(2f, () =>
		{
			// Result starts two seconds later and hides the message.
			SetState(eMiniGameState.Result);
			// The message label is hidden.
			StateText.gameObject.SetActive(false);
		}));

		//ドラッグ中の処理を終了する
		OnDragEnd();
		//エフェクトと線を止める
		StopEffect(m_LightEffectList.Count);
		// All remaining effects and lines are wound down so that WaitRelease can see both lists
		// empty.
		RemoveLineList(m_TumuLineList.Count);
	}

	/// <summary>
	/// アクティブになっている間ずっと呼ばれる
	/// </summary>
	private void Update_TimeUp() { }
	/// <summary>
	/// アクティブになってすぐに呼ばれる
	/// </summary>
	private void Start_Result()
	{
		// The result sequence runs as a coroutine.
		StartCoroutine(WaitRelease());
	}

	/// <summary>
	/// ミニゲームの終了処理
	/// </summary>
	/// <returns></returns>
	IEnumerator WaitRelease()
	{
		//線とエフェクトが消えるまで待つ
		while (m_TumuLineList.Count > 0)
		{
			// The wait relies on Update_Result calling CheckEffectList, which destroys lines once
			// they become inactive.
			yield return null;
		}
		while (m_LightEffectList.Count > 0)
		{
			// The same applies to the light effects.
			yield return null;
		}

		//ミニゲームの終了状態を色々消去
		ReleaseTumu();

		//ポーズしてたら閉じる
		if (m_PauseWindow != null)
		{
			// The pause window is closed only if it is opening, open or in control.
			if (m_PauseWindow.State == UIPopupWindow.eWindowState.OPEN
				|| m_PauseWindow.State == UIPopupWindow.eWindowState.OPEN_INIT
				|| m_PauseWindow.State == UIPopupWindow.eWindowState.CONTROL)
			{
				// The window is closed.
				m_PauseWindow.Close();
			}
		}

		//結果画面を表示して、合計スコアを渡す
		result_1.SetActive(true);
		// The result screen appears, and the final total is requested for the main character.
		this.mgManager.GetComponent<EventGameManager>().TotalScore(EventManager.instance.GetMainCharacterID());
	}


	/// <summary>
	/// アクティブになっている間ずっと呼ばれる
	/// </summary>
	private void Update_Result()
	{
		// Keeps the effect cleanup running so that WaitRelease can finish.
		CheckEffectList();
	}



	/// <summary>
	/// The five states are run in order: Wait, Ready, GameNow, TimeUp and Result.
	/// </summary>
	public enum eMiniGameState
	{
		/// <summary>
		/// 初期
		/// </summary>
		Wait,
		/// <summary>
		/// ゲーム開始前準備
		/// </summary>
		Ready,
		/// <summary>
		/// ゲーム進行中
		/// </summary>
		GameNow,
		/// <summary>
		/// ゲーム終了
		/// </summary>
		TimeUp,
		/// <summary>
		/// 結果
		/// </summary>
		Result
	}

	/// <summary>
	/// Colour pair per block type, indexed by charaId-1. start colours the connecting lines, and
	/// end tints the block and its light effects.
	/// </summary>
	public class LineColor
	{
		/// <summary>
		/// This is the line colour.
		/// </summary>
		public Color start;
		/// <summary>
		/// This is the block tint and light-effect colour.
		/// </summary>
		public Color end;

		/// <summary>
		/// The constructor stores both colours.
		/// </summary>
		public LineColor(Color _start, Color _end)
		{
			// start is set from the first argument.
			start = _start;
			// end is set from the second argument.
			end = _end;
		}
	}
}
