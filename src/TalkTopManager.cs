/*
 * Runs the talk screen's page carousel. InitTalk keeps only the scenarios that match the main
 * character's story progress, wires up swipe handlers and page dots, and calls SetViewId.
 * SetViewId wraps the page index, and SetTalk starts the SetupTalk coroutine. SetupTalk fades to
 * black, rebuilds the background and character icons through CreateTalk, fades back, and then
 * either starts the tutorial or opens the completion sheet. The isChange flag blocks swipes,
 * arrows and new page loads while a transition runs, and StartTalk blocks repeated taps. A tapped
 * icon goes through OnClick to CheckTalk, which either hands the page to the talk screen through
 * TalkGlobalValue or offers stamina recovery.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using Core.Base;
using Core.Scene;

public class TalkTopManager : MonoSingleton<TalkTopManager>
{
	/// <summary>
	/// 左右にスワイプして操作するコンポーネント
	/// </summary>
	public Swipe SwpiteData;

	/// <summary>
	/// Talk画面自体のサイズ。
	/// </summary>
	public RectTransform SceneMain;

	/// <summary>
	/// 画面の切り替え時に起動するブラックイメージ
	/// </summary>
	public Image BlackMask;

	/// <summary>
	/// 背景部分のイメージ
	/// </summary>
	public Image BGContent;

	/// <summary>
	/// 表示されるキャラの塊部分
	/// </summary>
	public TalkTopIcon TalkTopPrefab;

	/// <summary>
	/// 現在地のもの
	/// </summary>
	public Sprite DotOn;

	/// <summary>
	/// 現在地以外のもの
	/// </summary>
	public Sprite DotOff;

	/// <summary>
	/// ドッドが格納されているオブジェクト
	/// </summary>
	public GameObject DotTop;

	/// <summary>
	/// 使うドットの種類
	/// </summary>
	public GameObject DotPin;

	/// <summary>
	/// 回復時間の文章
	/// </summary>
	public Text RestoreMessage;

	readonly Vector3 CompletePos = new Vector3(0, -20, 0);

	/// <summary>
	/// 画面遷移時の処理
	/// </summary>
	private bool isChange;

	/// <summary>
	/// Talk開始フラグ
	/// </summary>
	private bool StartTalk;

	/// <summary>
	/// ページ表示用のドット
	/// </summary>
	private List<Image> Dots = new List<Image>();

	/// <summary>
	/// シナリオリスト
	/// </summary>
	private List<CIMstTalk> TalkList = new List<CIMstTalk>();

	/// <summary>
	/// 遷移ボタン
	/// </summary>
	public GameObject[] Arrows;

	public StoryResultPopup resultPopUp;

	/// <summary>
	/// アイテム購入用のベース
	/// </summary>
	public GameObject ItemBuyBasePrefab;

	/// <summary>
	/// ヘッダー(戻るボタン)
	/// </summary>
	public TalkBarManager TalkBar;

	/// <summary>
	/// シートの解放を促すボタン
	/// </summary>
	public GameObject SheetButton;

	/// <summary>
	/// コンプリートシート
	/// </summary>
	public SideStampManager CompleteSheet;

	/// <summary>
	/// 生成したコンプリートシート
	/// </summary>
	private SideStampManager m_CompleteSheet;

	/// <summary>
	/// 見えているページ
	/// </summary>
	private int ViewNum;


	/// <summary>
	/// コンプリートシートの解放
	/// </summary>
	private void CreateCompleteSheet()
	{
		// The sheet is parented to SceneMain, given unit scale, placed at CompletePos and turned
		// 90 degrees about Y, so it starts edge-on to the camera.
		m_CompleteSheet = Instantiate(CompleteSheet) as SideStampManager;

		m_CompleteSheet.transform.SetParent(SceneMain);
		m_CompleteSheet.transform.localScale = Vector3.one;
		m_CompleteSheet.transform.localPosition = CompletePos;
		m_CompleteSheet.transform.localEulerAngles = new Vector3(0, 90, 0);
	}
	private UIHeader mUIHeader;


	/// <summary>
	/// Talk画面に最初に入るときに起動
	/// </summary>
	protected override void OnInitialize()
	{
	}

	/// <summary>
	/// Talk画面を開くときの初期化
	/// </summary>
	public void InitTalk()
	{
		CUser user = new CUser();

		// Talkチュートリアルが未読なら
		if (user.CheckTalkTutorial(this))
		{
			TalkTutorialFlg = true;
		} else
		{
			// When CheckTalkTutorial returns false, a stored status strictly between 8 and 20
			// still turns the tutorial on: 9 through 19 set the flag, 8 or 20 do not.
			int status = CHash.Get<int>("TALK_TUTORIAL_STATUS");
			if (status > 8 && status < 20)
			{
				TalkTutorialFlg = true;	
			}
		}
		Debug.Log(CHash.Get<int>("TALK_TUTORIAL_STATUS") + " < " + 20 + " : " + TalkTutorialFlg);

		// SetupTalk and CreateTalk use mUIHeader, so InitTalk must run before any page is loaded.
		mUIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);

		RestoreMessage.text = "Talk体力回復まであと";

		// めくり時の処理。
		// 回廊時の初期化
		isChange = false;

		// トーク開始フラグを倒しておく
		StartTalk = false;

		// コンプリートシートがすぐに出るので、最初から追加しておく
		CreateCompleteSheet();

		// The page list arrives through two nested callbacks, so everything from the filter down
		// to SetViewId runs after InitTalk has already returned.
		CTalk cTalk = new CTalk();

		// メインキャラクターのデータを持ってくる
		user.getMainCharacter(this, (mainChara) =>
		{
			// レベルの分返ってくる、主人公ストーリの進捗状態のものをとってくる。
			cTalk.GetTalkIdFromEpisode(this, mainChara.id, mainChara.story_progress, talkList =>
			{
				// ストーリ進捗状態の開始と、終わりの間にあるものを抽出
				TalkList = talkList.FindAll(a => a.episode_from < mainChara.story_progress && !(a.episode_to < mainChara.story_progress));

				// The filter keeps entries with episode_from < progress <= episode_to. With
				// progress 5, an entry from 4 to 5 stays, while entries from 5 to 9 and from 1 to
				// 4 are dropped. An empty result cannot be paged, so the popup resets the whole
				// application instead.
				if (TalkList.Count <= 0)
				{
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, string.Empty, "問題が発生しました。タイトルへ戻ります。", null, () => {
						CachedMonoSingleton<AppManager>.instance.ResetApplication(); return true;
					}, null);
					return;
				}

				// シナリオが一つではない場合
				if (TalkList.Count > 1)
				{
					// スワイプ処理の追加
					SwpiteData.SwipeUp += SwipeUp;
					// Each InitTalk call subscribes these handlers again and appends more dots to
					// Dots.
					SwpiteData.SwipeMove += SwipeDrag;

					// ドットをカウント分作り
					for (int i = 0; i < TalkList.Count; i++)
					{
						// Dots are appended in page order, so Dots[i] marks TalkList[i]; SetupTalk
						// indexes Dots with ViewNum on that basis.
						GameObject dot = Instantiate(DotPin) as GameObject;
						dot.transform.SetParent(DotTop.transform, false);

						Dots.Add(dot.GetComponent<Image>());
					}
				}
				else
				{
					// ドットと矢印のボタンを非表示
					DotTop.SetActive(false);
					// With a single page there are no swipe handlers and Dots stays empty, so
					// SetupTalk skips the dot update.
					foreach (GameObject obj in Arrows)
					{
						obj.gameObject.SetActive(false);
					}
				}

				// ドットのプレハブを隠す。
				DotPin.SetActive(false);

				// チュートリアル中は表示ページを固定
				if (TalkTutorialFlg)
				{
					// The tutorial forces page 1; if there is only one page, SetViewId wraps that
					// to 0.
					TalkGlobalValue.PAGE_ID = 1;
				}

				// PAGE_IDに数字を入れ、見えているシナリオを決める。
				SetViewId(TalkGlobalValue.PAGE_ID, false);
				// PAGE_ID carries the page that CheckTalk stored before starting a talk. It is
				// reset to 0 once used, so a later entry without a stored page opens the first
				// scenario.
				TalkGlobalValue.PAGE_ID = 0;
			});
		});
	}

	/// <summary>
	/// 引数は矢印の方向
	/// </summary>
	/// <param name="move">Move.</param>
	public void ArrowClick(int move)
	{
		// Any positive move pages right, and every other value, 0 included, pages left.
		NextPage(new Vector2(move, 0));
	}

	/// <summary>
	/// 遷移の処理
	/// </summary>
	/// <param name="obj">遷移する画面。右が増加方向、左が減少方向</param>
	private void NextPage(Vector2 obj)
	{
		// 演出中は止める
		if (isChange) { return; }

		// The index may step past either end here; SetViewId wraps it, so paging right from the
		// last page shows the first.
		int Num = ViewNum;
		if (obj.x > 0) // 右側へ移動
		{
			Num += 1;
			// The container slides a full screen width over 0.3 s. The 0.5 s black fade from
			// SetTalk covers the slide, and SetupTalk resets the position to 0 before fading back
			// in.
			iTweenCommon.MoveTo(SwpiteData.GetComponent<RectTransform>(), new Vector2(-SceneMain.sizeDelta.x, 0), 0.3f, iTween.EaseType.easeOutSine);
		}
		else // 左へ移動
		{
			Num -= 1;
			iTweenCommon.MoveTo(SwpiteData.GetComponent<RectTransform>(), new Vector2(SceneMain.sizeDelta.x, 0), 0.3f, iTween.EaseType.easeOutSine);
		}
		SetViewId(Num);
	}

	/// <summary>
	/// 見られるページ全体の番号を入れる
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void SetViewId(int id, bool isBlack = true)
	{
		// 入る数字をチェック
		ViewNum = id;
		// Wrapping works like this: with 3 pages, any value of 3 or more becomes 0 and any
		// negative value becomes 2.
		if (ViewNum >= TalkList.Count)
		{
			ViewNum = 0;
		}
		if (ViewNum < 0)
		{
			ViewNum = TalkList.Count - 1;
		}

		SetTalk(isBlack);
	}

	/// <summary>
	/// 初期化にもインプットされる
	/// </summary>
	private void SetTalk(bool isBlack = true)
	{
		// 初期化中は入れない。最初にかなりかかる
		if(isChange){ return; }
		// isChange is lowered only at the end of SetupTalk, after the fade back, so every swipe,
		// arrow and page request during the transition is dropped.
		isChange = true;
		float time = 0;

		if(isBlack)
		{
			time = 0.5f;

			BlackMask.gameObject.SetActive(true);
			// The mask is made transparent at once and then fades to opaque over 0.5 s. With
			// isBlack false, as on the first page, time stays 0 and the page changes with no
			// visible fade.
			BlackMask.CrossFadeAlpha(0.0f, 0.0f, false);
			BlackMask.CrossFadeAlpha(1.0f, time, true);
		}

		StartCoroutine(SetupTalk(time));
	}

	/// <summary>
	/// ページの切り替え処理
	/// </summary>
	/// <param name="blackTime">暗転時間</param>
	private IEnumerator SetupTalk(float blackTime)
	{
		// The subtitle stays hidden through the fade; CreateTalk sets the new page title at its
		// end.
		mUIHeader.HideSubTitle ();
		yield return new WaitForSeconds(blackTime);

		// もしドットが存在していたら
		if (Dots.Count > 0)
		{
			// 全オフにして
			Dots.ForEach(a => a.sprite = DotOff);
			// 現在地をオンに
			Dots[ViewNum].sprite = DotOn;
		}

		// 位置情報やリセット
		SwpiteData.gameObject.transform.localPosition = new Vector3(0, 0, 0);

		// トークが体裁されるまで待ちながら生成
		yield return StartCoroutine(CreateTalk());

		// フェードを開始
		BlackMask.CrossFadeAlpha(0.0f, blackTime, true);

		// This waits out the fade back in, which lasts 0.5 s after a black switch and 0 on the
		// first page.
		yield return new WaitForSeconds(blackTime);

		// フェードが消えるとアウトから可能になる
		isChange = false;
		BlackMask.gameObject.SetActive(false);

		// ここからはチュートリアル中かどうかの処理
		if (TalkTutorialFlg)
		{
			SceneManager.instance.EndScreenEffect();

			// ここでのみコンプリートシートを出さない
			m_CompleteSheet.gameObject.SetActive(false);

			// チュートリアルをスタート。タップとかは指定している奴しか受け入れない
			TalkTutorialManager Tutorial = Instantiate(TalkTutorialManagerPrefab) as TalkTutorialManager;
			// The tutorial receives the icon that CreateTalk recorded as TalkTutorialIcon, the
			// hidden sheet, the sheet button and this manager. It is also published through
			// TalkGlobalValue before TutorialStart is called.
			Tutorial.SetTapIcon(TalkTutorialIcon);
			TalkGlobalValue.TUTORIAL_MANAGER = Tutorial;
			Tutorial.SetCompSheet(m_CompleteSheet);
			Tutorial.SetSheetButton(SheetButton);
			Tutorial.SetTalkTopManager(transform.GetComponent<TalkTopManager>());
			Tutorial.TutorialStart();

		}
		else
		{
			SceneManager.instance.EndScreenEffect();
		
			// コンプリートシートを使用できる状態なら初期化
			if (m_CompleteSheet.isActiveAndEnabled)
			{
				// The sheet opens only while its object is active, which the tutorial branch turns
				// off. This loop waits frame by frame until ChangeSceneManager no longer reports
				// IsUse, and because SetupTalk runs on every page change, OpenWindow is called
				// after each page load.
				while (ChangeSceneManager.instance.IsUse) { yield return null; }
		
				m_CompleteSheet.OpenWindow();

				// シートが終わってから次の処理へ
				StartCoroutine(WaitIconUpdate());
			}
		}
	}

	/// <summary>
	/// シート解放を待ってから更新処理
	/// </summary>
	/// <returns>The icon update.</returns>
	private IEnumerator WaitIconUpdate()
	{
		// This polls once per frame until the sheet's GET_ANIMATION is false, then refreshes the
		// icons from the last CreateTalk.
		while (m_CompleteSheet.GET_ANIMATION)
		{
			yield return null;
		}
		IconUpdate();
	}

	/// <summary>
	/// アイコンを使っているものをすべて更新処理を呼び出す
	/// </summary>
	public void IconUpdate()
	{
		// m_IconList exists only after CreateTalk has run.
		foreach (var icon in m_IconList)
		{
			icon.IconUpdate();
		}
	}

	/// <summary>
	/// トーク画面生成処理
	/// </summary>
	private IEnumerator CreateTalk()
	{
		// Each asynchronous load becomes a wait: loop is set to true, the callback clears it, and
		// the coroutine yields one frame at a time. ResetLoadingTimer is called before each step
		// and inside each callback.
		CIMstTalk veiwNum = TalkList[ViewNum];

		bool loop = true;

		TalkGlobalValue.BG_ID = veiwNum.background_id;

		ChangeSceneManager.instance.ResetLoadingTimer();

		// トーク画面の背景
		CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(veiwNum.background_id.ToString(), (loadSpr) =>
		{
			ChangeSceneManager.instance.ResetLoadingTimer();
			BGContent.sprite = loadSpr;
			loop = false;
		});

		while (loop)
		{
			yield return 0;
		}

		// ここからキャラ生成
		loop = true;

		CTalk cTalk = new CTalk();

		int bgChildCount = BGContent.transform.childCount;

		// 前のシナリオキャラが子に要る場合は消しておく
		for (int i = bgChildCount - 1; i >= 0; i--)
		{
			ChangeSceneManager.instance.ResetLoadingTimer();
			// Children are destroyed from the last index down, because DestroyImmediate removes
			// each one at once and would shift the indices of the rest.
			DestroyImmediate(BGContent.transform.GetChild(i).gameObject);
		}

		List<CIMstTalkDetail> talkDetailList = new List<CIMstTalkDetail>();
		// Detail rows are selected with a condition string built from the page's talk_id, such as
		// "talk_id = 12".
		talkDetailList = DataControllerBase.GetMasterTalkDetail(this, "talk_id = " + veiwNum.talk_id);

		int missionPoint = 0;
		ChangeSceneManager.instance.ResetLoadingTimer();
		EpisodeManager.instance.GetScenarioData((episode, sceinarioInfo) =>
		{
			// missionPoint takes the value of the first scenario info with type 7 and stays 0 when
			// there is none.
			CIMstScenarioInfo findInfo = sceinarioInfo.Find(info => info.type == 7);

			if (findInfo != null)
			{
				missionPoint = findInfo.value;
			}

			ChangeSceneManager.instance.ResetLoadingTimer();
			loop = false;
		}, false);

		while (loop)
		{
			yield return 0;
		}

		int mainCharaId = 0;
		loop = true;

		CUser user = new CUser();
		ChangeSceneManager.instance.ResetLoadingTimer();
		// The main character's id is fetched here so each icon can be compared against it.
		user.getMainCharacter(this, (mainChara) =>
		{
			ChangeSceneManager.instance.ResetLoadingTimer();
			loop = false;
			mainCharaId = mainChara.id;
		});

		while (loop)
		{
			yield return 0;
		}
		loop = true;

		// アイコン一覧
		m_IconList = new List<TalkTopIcon>();

		ChangeSceneManager.instance.ResetLoadingTimer();

		// 持ってきたdetailに入っている事をどんどん表示
		for (int i = 0; i < talkDetailList.Count; i++)
		{
			CIMstTalkDetail detil = talkDetailList[i];

			// 生成
			TalkTopIcon talkTopIcon = Instantiate(TalkTopPrefab) as TalkTopIcon;

			talkTopIcon.name = "Icon_" + detil.character_id;
			talkTopIcon.transform.SetParent(BGContent.transform, false);

			// 自キャラ以外のタップと未発見所持、サイドストーリー終了時は盧将
			cTalk.GetCharacterTalkPoint(this, mainCharaId , detil.character_id, result =>
			{
				var talkPoints = result;
				// The main character's icon gets missionPoint and every other icon gets 0; only
				// the first talk point row in the result is used.
				talkTopIcon.SetUp(detil, mainCharaId != detil.character_id ? 0 : missionPoint, talkPoints[0].talk_point, TalkTutorialFlg);
				talkTopIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(detil.pos_x, detil.pos_y);

				ChangeSceneManager.instance.ResetLoadingTimer();

				// The face sprite name is built from the character id, so id 3 gives
				// "img_chara_30101".
				CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(string.Format("img_chara_{0}0101", detil.character_id), spr =>
				{
					ChangeSceneManager.instance.ResetLoadingTimer();
					talkTopIcon.FaceImage.sprite = spr;
					loop = false;
				});

				// チュートリアルフラグが有効かつ、シート解放させるやつならそれを登録
				if (TalkTutorialFlg && talkTopIcon.ChaeckSideStoryActive())
				{
					// If several icons qualify, the last one built becomes the tutorial target.
					TalkTutorialIcon = talkTopIcon.gameObject;
				}
			});

			// このリストはコンプリートシート解放エフェクト終了時にアイコンを全て更新させるため、
			// 全部参照でまとめて置いておく
			m_IconList.Add(talkTopIcon);

			// loop is cleared only by the face sprite callback, so the next icon is not started
			// until the current one's image has loaded.
			while (loop)
			{
				yield return 0;
			}

			loop = true;
		}
		// The title is set only after every icon has been built.
		mUIHeader.SetSubTitleAsText (veiwNum.page_title);
	}

	/// <summary>
	/// ドラッグ中の処理
	/// </summary>
	/// <param name="obj">Object.</param>
	private void SwipeDrag(Vector2 obj)
	{
		if (isChange) { return; }

		// 移動距離
		SwpiteData.gameObject.transform.localPosition = new Vector3(-obj.x, 0);
	}

	/// <summary>
	/// ドラッグ終了後
	/// </summary>
	/// <param name="obj">Object.</param>
	private void SwipeUp(Vector2 obj)
	{
		if (isChange) { return; }

		// A release must pass a third of the screen width. On a 640-wide screen the threshold is
		// about 213, so 250 pages right, -250 pages left, and 100 springs back to 0 over 0.3 s.
		float move = SceneMain.sizeDelta.x / 3;
		if (obj.x >= move)
		{
			NextPage(obj);
		}
		else if (obj.x <= -move)
		{
			NextPage(obj);
		}
		else
		{
			iTweenCommon.MoveTo(SwpiteData.GetComponent<RectTransform>(), new Vector2(0, 0), 0.3f, iTween.EaseType.easeOutSine);
		}
	}

	/// <summary>
	/// Talkガルリストアイコンをタップ時に起動
	/// </summary>
	/// <param name="detail">Detail.</param>
	public void OnClick(CIMstTalkDetail detail, int mission_id, int mission_point)
	{
		// シーン遷移が行われていないか--------------------------
		if (SceneManager.instance.IsChange) { return; }

		// 起動ロック制
		if (TalkTutorialFlg)
		{
			// During the tutorial the side-story check is skipped, and CheckTalk is told to ignore
			// stamina.
			CheckTalk(detail, mission_id, mission_point, true);
			return;
		}

		if (detail.side_episode_id == 0)
		{
			// With side_episode_id 0 the talk is checked at once.
			CheckTalk(detail, mission_id, mission_point);
		} else if (detail.side_episode_point - mission_point <= 0 && !EpisodeManager.instance.GetAlbumShow(detail.side_episode_id))
		{
			// A side story unlocks when mission_point has reached side_episode_point and the album
			// does not show it yet; with a point of 30, any mission_point of 30 or more qualifies.
			// The popup either continues into CheckTalk or leaves through StartAlbum.
			CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(string.Format("popup_chara_0{0}0101", detail.character_id), (CharaImage) =>
			{
				UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "Talk結果", string.Empty, resultPopUp, null, null);
				StoryResultPopup story = (StoryResultPopup)popup.GetContent();
				story.Set(false, true, StoryResultPopup.eChoiceType.None, CharaImage, 0, 0, 0, 0, 0, 0, 0, detail.character_id, string.Empty, "\nカレ目線ストーリーを解放しました。\n※カレ目線ストーリーはアルバムから\nいつでも読むことが出来ます。", string.Empty, string.Empty);
				popup.addCancelButton("今は読まない", 0, 0, () => { CheckTalk(detail, mission_id, mission_point); return true; });
				popup.addOKButton("カレ目線ストーリーを読む", 200, 0, () => { EpisodeManager.instance.StartAlbum(detail.side_episode_id, SceneList.eScene._TalkTop); return true; }).SetFontSize(18);
			});
		}
		else
		{
			CheckTalk(detail, mission_id, mission_point);
		}
	}

	private void CheckTalk(CIMstTalkDetail detail, int mission_id, int mission_point, bool SkipFlg = false)
	{
		if (StartTalk)
		{
			return;
		}

		// On the path that calls btn_talk, StartTalk is never cleared here. On the shortage path,
		// only closing the item-use or purchase popup clears it.
		StartTalk = true;
		mUIHeader.SetIconState(false);

		// Talk体力設定
		ModUserProfile user = new ModUserProfile();
		// Element 0 of the result is used as current stamina. At 0 or below, unless SkipFlg is
		// set, the shortage path runs.
		int[] talkVitality = DataCommon.getTalkCurrentData (user.TalkVitality, user.TalkVitalityUpdate);

		if (talkVitality[0] <= 0 && !SkipFlg)
		{
			CItem item = new CItem();
			item.countItem(this, 1, (result) => {
				int effectNum = result;
				// A non-zero count offers the recovery item popup, and a zero count offers a
				// purchase instead.
				if(effectNum != 0)
				{
					// 使用ポップアップを表示 体力が足りませんが表示されます。処理
					List<CIMstItem> items = DataControllerBase.GetMasterItem (this, null);
					// item2 is the first master item with effect_type 1 and is used only for its
					// name in the message.
					CIMstItem item2 = items.Find(a => a.effect_type == 1);

					CachedMonoSingleton<UseItemManager>.instance.OpenItemUsePopupSimple("Talk" ,string.Format("体力が足りません。\n{0}使用しますか？", item2.name),Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY, effectNum, talkVitality[0],
						(int itemUseNum) => {
							CUser user2 = new CUser ();
							user2.getMainCharacter (this, delegate(CIUserCharacter mainChara)
								{
									// If CheckVital reports stamina already full, no item is used
									// and OnClick reruns when the error popup closes. After a
									// successful useItem, OnClick reruns at once with the new
									// stamina.
									if(item.CheckVital (Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY, false, null, null))
									{
										UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "アイテム使用エラー", string.Format("{0}は最大のため、アイテムの使用はできません。", "現在のTalk体力"), null, null, null).OnCloseAction += delegate(object _) {
											this.OnClick(detail, mission_id, mission_point);
										};
										return;
									}
									item.useItem (this, 1, Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY, itemUseNum, mainChara.id, delegate(bool useItemResult) {
										if(useItemResult)
										{
											this.OnClick(detail, mission_id, mission_point);
										}
									});
								}
							);
							return true;
						},null).OnCloseAction += delegate(object _)
						{
							StartTalk = false;
						};
				} else {
					UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL, "Talk", "Talk体力が足りません。Talk体力回復薬を購入しますか？", null, null, null);
					popup.addOKButton(null, 0, 0, () =>
					{
						// 回復薬購入処理
						GameObject mygameObject = Instantiate(ItemBuyBasePrefab) as GameObject;

						BuyItemOtherScene BuyData = mygameObject.GetComponent<BuyItemOtherScene>();
						BuyData.BuyItem(1, () =>
							{
							}, () =>
							{
								TalkBar.ReloadProfile();
							});
						return true;
					});
					popup.OnCloseAction += delegate(object _)
					{
						StartTalk = false;	
					};

				}
				// This runs as soon as countItem answers, while the item or purchase popup is
				// still open.
				mUIHeader.SetIconState(true);

				// レビュー促進用ポップアップ
				CachedMonoSingleton<AppManager>.instance.CreateReviewPopup(CONFIG.REVIEW_POPUP_TALK_END_ENABLE);
			});
		}
		else
		{
			// The page, detail, mission id and point are handed on through TalkGlobalValue before
			// btn_talk; PAGE_ID is what InitTalk later reads to reopen this page.
			CIMstTalk talk = TalkList[ViewNum];
			TalkGlobalValue.TALK_TITLE = talk.page_title;
			TalkGlobalValue.PAGE_ID = ViewNum;
			TalkGlobalValue.TALK_STORY_POINT = mission_id;
			TalkGlobalValue.MISSION_POINT = mission_point;
			TalkGlobalValue.TalkDetail = detail;

			CachedMonoSingleton<AppManager>.instance.btn_talk();
		}
	}

	/// <summary>
	/// コンプリートシートを開く
	/// </summary>
	public void OpenCompleteSheet()
	{
		// タッチが2つ以上だったらスルー
		if (Input.touchCount > 1)
		{
			// Multi-touch input is ignored, and so is a call while the sheet reports OPEN.
			// Otherwise the object is reactivated, which undoes the tutorial's hiding, and
			// OpenWindow is called with false.
			return;
		}

		// コンプリートシートが既に開いていたら
		if(m_CompleteSheet.OPEN)
		{
			return;
		}

		// 使っているオブジェクトをアクティブにして
		m_CompleteSheet.gameObject.SetActive(true);

		// コンプリートシートを開く
		m_CompleteSheet.OpenWindow(false);
	}

	// チュートリアル関連 -------------------------------
	/// <summary>
	/// チュートリアルフラグ
	/// </summary>
	private bool TalkTutorialFlg = false;

	/// <summary>
	/// チュートリアルで指をさすキャラアイコン
	/// </summary>
	private GameObject TalkTutorialIcon;

	/// <summary>
	/// 生成するプレハブ
	/// </summary>
	public TalkTutorialManager TalkTutorialManagerPrefab;

	/// <summary>
	/// 全てのアイコンリスト
	/// </summary>
	private List<TalkTopIcon> m_IconList;

	public void EndTalkTutorial()
	{
		// Once cleared, later taps go through the normal stamina and side-story checks.
		TalkTutorialFlg = false;
	}
	// ------------------------------------------
}
