/*
 * Runs a five-character selection screen. Start stores resData, then loadCharaData spreads five
 * figures across the canvas, loads each character model in turn, and slides in a prompt message.
 * selectCharacter moves the chosen figure forward and fades the others out. It shows that
 * character's still background and, when MoveSupport is on, plays its mp4 once the player reports
 * READY; index -1 undoes all of this. NowSelect maps through stillDatas into
 * resData.character_select for voices, info and the server commit. StartCommit stays set from
 * Commit until a failure clears it, and Wait with timer blocks taps for one MessageMoveTime.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;
using Core.Base;
using Core.Sound;
using Core.Scene;


/// <summary>
/// チャラセレクト
/// </summary>
public class characterSelector : MonoBehaviour {

	//インタフェースのメッセージ移動時
	private const float MessageMoveTime = 1f;			//移動時間
	/// <summary>
	/// Hold time between the message sliding in and sliding out in SelectMessage.
	/// </summary>
	private const float MessageWaitTime = 2f;			//表示時間

	public float lineWidth;
	//アタッチするライン
	public GameObject linePrefab;
	//スクリーンのサイズ
	public float screenWidth;
	public float screenHeight;
	//エフェクトの中心
	public float efectLevel;

	/// <summary>
	/// Maps each of the five slots to an index in resData.character_select; model loading, voices
	/// and the committed id all go through it.
	/// </summary>
	public int[] stillDatas;
	/// <summary>
	/// charaImgs and rects are read for indices 0 to 4, so each needs at least five entries.
	/// </summary>
	public GameObject[] charaImgs;
	public Image uiBGImage;
	/// <summary>
	/// Indexed by the selected slot, so it needs one sprite per slot.
	/// </summary>
	public Sprite[] uistillImages;
	public GameObject[] rects;

	public RawImage uiMovieImage;
	public MediaPlayerCtrl mediaPlayerCtrl;

	public StillCanvas uiStillCanvas;

	public Image whiteMask;
	public Toggle serviceToggle;

	public FirstPlayerName firstSetPlayerName;
	public Image MessageImage;
	public RectTransform MessageText;

	[HideInInspector]
	public int NowSelect = -1;

	private UserStandResource.UserStandResourceData resData;

	[HideInInspector]
	public bool Wait = false;

	public bool MoveSupport = true;
	private Timer timer = new Timer(MessageMoveTime);
	/// <summary>
	/// Blocks repeated Commit and OpenCharaInfo until a failed request sets it false again.
	/// </summary>
	private bool StartCommit = false;
	/// <summary>
	/// True while a voice asset is loading; only the load callback clears it.
	/// </summary>
	private bool voiceLoad = false;

	/// <summary>
	/// Set by ShowService and cleared by the popup's close action.
	/// </summary>
	private UIPopupWindow protocolPopup = null;

	public float baseWidth = 640f;						/** iPhone 320x480の2倍 */
	public float baseHeight = 960f;					/** iPhone 320x480の2倍 */

	// 座標　x, y, x, y
	private float[,] charaPos = { { 0, -5.88f, -1.9f, -0.4f },
								  { 0.09f, -5.9f, -1.9f, -0.4f},
								  { 0.09f, -5.86f, -1.9f, -0.4f },
								  { -0.11f, -5.98f, 1.9f, -0.4f },
								  { 0.18f, -5.79f, 2f, -0.4f } };

	/// <summary>
	/// One row per slot. SetVideoPos seeks to column 0 and accepts a position from column 0 up to
	/// but not including column 2.
	/// </summary>
	private int[,] moviePos = { { 0, 20000, 12000 },
								{ 21000, 41000, 34000 },
								{ 42000, 62000, 54000 },
								{ 63000, 86000, 79000 },
								{ 87000, 106000, 98000 } };

	/// <summary>
	/// Subscription that waits for the player to become READY; it is disposed before each new load
	/// so an older load cannot start playback.
	/// </summary>
	private IDisposable VideoOpenDisp = null;


	//初期セット
	void Start() {
		// The background starts inactive at zero alpha, so the first selection fades it in from
		// transparent.
		uiBGImage.gameObject.SetActive(false);
		uiBGImage.CrossFadeAlpha(0f, 0f, false);
		// resData must be set before loadCharaData runs, because that coroutine indexes
		// character_select.
		this.resData = UserStandResource.GetUserStandData();
		StartCoroutine(loadCharaData());
	}

	void Update() {
		//次の画面へ遷移中にタイマーを飛ばさない処理。
		if (Wait == true) {
			// The timer advances only while Wait is set; after one second it resets and selection
			// is accepted again.
			timer.Update(Time.deltaTime);
			if (timer.IsEnd() == true) {
				timer.Reset();
				Wait = false;
			}
		}

		//キャラセレクト後でループ再生される動画
		if (NowSelect != -1 && mediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
			// Loops the playing movie: once the position reaches 20000 it jumps back to 10000, so
			// 10000 to 20000 repeats.
			if (mediaPlayerCtrl.GetSeekPosition() >= 20000) {
				Debug.Log("SeekTo");
				mediaPlayerCtrl.SeekTo(10000);
			}
		}
	}

	//キャラクター選択　１人目～５人目
	public void selectCharacter(int index) {
		//ボタンの押しすぎ防止
		if (Wait == true) {
			return;
		}

		//前回と同じ要素であれば、処理しない
		if (NowSelect == index) {
			// Tapping the current selection again does nothing.
			return;
		}

		//Fade処理中の場合は、次の処理に行かない
		Wait = true;
		// Wait is set before either branch runs, so even the back action blocks further taps for
		// one second.
		timer.Reset();

		NowSelect = index;

		//戻る
		if (index == -1) {

			//キャラクター復帰
			CachedMonoSingleton<LoadAssetBundle>.instance.StopLoad();
			// Back path: stop any pending asset load and fade out a playing voice.
			MonoSingleton<SoundManager>.instance.jingleStop(0.8f);

			whiteMask.CrossFadeAlpha(0f, 1f, true);
			uiBGImage.CrossFadeAlpha(0f, 1f, true);
			uiMovieImage.CrossFadeAlpha(0f, 1f, true);
			// Runs after MessageMoveTime, matching the one-second fades above. It hides the movie,
			// restores its alpha for the next show and unloads the player if it loaded anything.
			StartCoroutine(YieldFunction.WaitYieldFunction(MessageMoveTime, () => {
				uiMovieImage.gameObject.SetActive(false);
				uiMovieImage.CrossFadeAlpha(1f, 0f, false);
				whiteMask.gameObject.SetActive(false);

				if (mediaPlayerCtrl.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY) {
					mediaPlayerCtrl.Stop();
					mediaPlayerCtrl.UnLoad();
				}

				if (VideoOpenDisp != null && MoveSupport) {
					VideoOpenDisp.Dispose();
					VideoOpenDisp = null;
				}

				uiBGImage.CrossFadeAlpha(0f, 0f, false);
				uiBGImage.gameObject.SetActive(false);
			}));

			// Every figure returns to its lane position (charaPos columns 0 and 1) at half scale
			// and fades back to full alpha.
			for (int i = 0; i < 5; i++) {
				rects[i].GetComponent<characterButton>().Open();
				iTween.MoveTo(charaImgs[i], iTween.Hash("x", charaPos[i, 0], "y", charaPos[i, 1], "time", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeInOutCubic));
				iTween.ScaleTo(charaImgs[i], iTween.Hash("x", 0.5f, "y", 0.5f, "time", 2.5f, "islocal", true));
				iTween.FadeTo(charaImgs[i], iTween.Hash("alpha", 1f, "time", 0.2f, "oncomplete", "EnemyDestroy", "oncompletetarget", this.gameObject));
			}
		}
		//キャラクター選択
		else {
			// Alpha is zeroed before activation so the fade to 1 over 0.2 s starts from
			// transparent.
			uiBGImage.CrossFadeAlpha(0f, 0f, false);
			uiBGImage.gameObject.SetActive(true);
			uiBGImage.sprite = uistillImages[index];
			uiBGImage.CrossFadeAlpha(1f, 0.2f, true);

			//ホワイトライン
			whiteMask.CrossFadeAlpha(0f, 0f, false);
			whiteMask.CrossFadeAlpha(1f, 0.5f, true);
			whiteMask.gameObject.SetActive(true);

			if (MoveSupport == true) {
				//キャラクター選択ムービー開始
				string path = "still-" + (index + 1) + ".mp4";
				string moviePath = path;
				Debug.Log("Load:" + moviePath);
				mediaPlayerCtrl.Load(moviePath);
				if (VideoOpenDisp != null) {
					VideoOpenDisp.Dispose();
				}

				// Polls the player every frame and logs its state. Take(1) means the first READY
				// frame starts playback, shows the movie, reopens the buttons and fades the still
				// out 0.1 s later.
				VideoOpenDisp = Observable.EveryUpdate()
						.Where(_ => {
							MediaPlayerCtrl.MEDIAPLAYER_STATE nowState = mediaPlayerCtrl.GetCurrentState();
							Debug.Log("state:" + nowState);
							return nowState == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY;
						})
						.Take(1)
						.Subscribe(_ => {
							mediaPlayerCtrl.Play();
							uiMovieImage.CrossFadeAlpha(1f, 0f, false);
							uiMovieImage.gameObject.SetActive(true);

							//キャラクターボタンを有効にする
							for (int i = 0; i < 5; i++) {
								rects[i].GetComponent<characterButton>().Open();
							}
							StartCoroutine(YieldFunction.WaitYieldFunction(0.1f, () => {
								uiBGImage.CrossFadeAlpha(0f, 1f, true);
							}));
						});
			}

			for (int i = 0; i < 5; i++) {

				if (i != index) {
					//非表示
					iTween.MoveTo(charaImgs[i], iTween.Hash("x", -1.8f + (i - index) * 2, "time", 1.5f, "islocal", true));
					iTween.FadeTo(charaImgs[i], iTween.Hash("alpha", 0f, "time", 0.2f, "oncomplete", "EnemyDestroy", "oncompletetarget", this.gameObject));
				} else {
					// The chosen figure moves to charaPos columns 2 and 3 and shrinks to 0.45.
					iTween.MoveTo(charaImgs[i], iTween.Hash("x", charaPos[i, 2], "y", charaPos[i, 3], "time", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeInOutCubic));
					iTween.ScaleTo(charaImgs[i], iTween.Hash("x", 0.45f, "y", 0.45f, "time", 2.5f, "islocal", true));		//集中して選んでいく感じを表現
				}

			}
		}

	}

	//動画を再生する処理
	private IEnumerator SetVideoPos(int index){

		mediaPlayerCtrl.Play();

		// Seeks, waits 0.1 s, and repeats until the reported position lands in range. For index 1,
		// that means 21000 to 33999.
		while(true){
			int  seek = moviePos[index, 0];
			Debug.Log("SeekTo:" + seek);
			mediaPlayerCtrl.SeekTo(seek);

			yield return new WaitForSeconds(0.1f);

			int seekPos = mediaPlayerCtrl.GetSeekPosition();
			Debug.Log("SeekCheck:" + seekPos);

			if (moviePos[index, 0] <= seekPos && seekPos < moviePos[index, 2]) {
				Debug.Log("SeekCheck:End");
				break;
			}
		}

		yield return new WaitForSeconds(0.5f);
		Debug.Log("Play");
		uiMovieImage.CrossFadeAlpha(1f, 0f, false);
		uiMovieImage.gameObject.SetActive(true);

		//キャラクターボタンを有効にする
		for (int i = 0; i < 5; i++) {
			rects[i].GetComponent<characterButton>().Open();
		}
		//背景　白→黒へ名前を見せる
		StartCoroutine(YieldFunction.WaitYieldFunction(0.1f, () => {
			uiBGImage.CrossFadeAlpha(0f, 1f, true);
			// Clears the field without disposing it.
			VideoOpenDisp = null;
		}));
		yield return 0;
	}


	//しゃべる
	public void SayVoice(int type) {

		// Ignored when nothing is selected or a voice is still loading.
		if (NowSelect == -1 || voiceLoad == true) {
			return;
		}

		voiceLoad = true;

		//タップした時に、ボイスが再生されてたら止める
		if (MonoSingleton<SoundManager>.instance.jingleIsPlay() == true) {
			MonoSingleton<SoundManager>.instance.jingleStop(0.1f);
		}

		string stillVoiceName = string.Empty;
		if (type == 0) {
			// Type 0 plays voice1 and any other value plays voice2.
			stillVoiceName = resData.character_select[stillDatas[NowSelect]].voice1;
		} else {
			stillVoiceName = resData.character_select[stillDatas[NowSelect]].voice2;
		}

		CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo(stillVoiceName, (Core.Sound.SeInfo info) => {
			MonoSingleton<SoundManager>.instance.jinglePlay(info, 1f, 0.05f);
			voiceLoad = false;
		});
	}


	/**
	 * 決定
	 */
	public void Commit() {
		if (NowSelect == -1) {
			return;
		}

		if (this.StartCommit == true) {
			return;
		}

		//利用規約の同意確認
		if (CHash.isExistKey(chash_key.PROLOGUE_CLEAR_FLAG) == true) {
			int state = CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG);
			if (state == 4 && this.serviceToggle.isOn == false) {
				UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "利用規約", "利用規約に同意して下さい。");
				return;
			}
		}

		//ポップアップウィンドウの何処かをタッチたら無効なので。
		if (protocolPopup != null) {
			// If the terms popup is open, wait until it reaches CONTROL or NOTCONTROL, then close
			// it.
			Observable.EveryUpdate()
				.Where(_ => {
					return protocolPopup.State == UIPopupWindow.eWindowState.CONTROL ||
							protocolPopup.State == UIPopupWindow.eWindowState.NOTCONTROL;
				})
				.Take(1)
				.Subscribe(_ => {
					protocolPopup.Close();

					protocolPopup = null;
				});
		}

		// Set before any request so that a second tap cannot send another commit.
		this.StartCommit = true;

		if (CHash.isExistKey(chash_key.PROLOGUE_CLEAR_FLAG) == true) {
			int state = CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG);

			if (state == 4) {
				CUser userAPI = new CUser();
				// State 4 path: fetch the profile and open a name form prefilled with the last and
				// first name. Then save the name, passing names[1] before names[0], and commit
				// only after that succeeds. An empty or rejected name resets StartCommit.
				userAPI.getUserProfile(
				this,
				(CIUserProfile profile) => {
					UIPopupWindow popup = UIPopupWindow.Open("登録情報", this.firstSetPlayerName);
					FirstPlayerName fast = popup.GetContent() as FirstPlayerName;
					fast.SetName(profile.last_name, profile.first_name);

					//選択可能
					popup.addButton("さっそく恋をする", Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red, 250.0f, 0, () => {

						string[] str = fast.GetNames();
						if (str == null) {
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "名前登録エラー", "入力された名前は登録出来ません。入力されていない、もしくは空白が含まれている可能性がございます。\n申し訳ありませんがお名前をご確認の上、再度ご入力下さい。");
							this.StartCommit = false;
						} else {
							var names = str;
							CUser userApi = new CUser();
							userApi.setUserName(
								this,
								names[1],
								names[0],
								(bool a) => {
									if (a == true) {
										SerServerData();
									} else {
										this.StartCommit = false;
									}
								});
						}
						return true;
					});
				}
				);
				// Return here so SerServerData runs only from the name-save callback.
				return;
			}
		}

		SerServerData();
	}


	private void SerServerData() {
		CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting(-1f);

		CCharacter ccharacter = new CCharacter();
		// Sends the selected character's id. On success, state 4 marks the tutorial cleared and
		// advances it; any other state fades to _MyPage. Any failure shows an error and clears
		// StartCommit so the user can retry.
		ccharacter.setMainCharacter(
			this,
			this.resData.character_select[this.stillDatas[this.NowSelect]].id,
			(bool result) => {
				if (result == true) {
					if (CHash.isExistKey(chash_key.PROLOGUE_CLEAR_FLAG) == true) {
						int state = CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG);

						if (state == 4) {
							CUser userApi = new CUser();
							userApi.setTutorialClear(this, (bool tutorialFlag) => {
								CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
								if (tutorialFlag == false) {
									UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "エラーが発生しました。");
									this.StartCommit = false;
								} else {
									MonoSingleton<TutorialManager>.instance.NextTutorial ();
								}
							}, new NetworkTemplate.NonBasePopUp());
						} else {
							CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade);
							CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
						}
					} else {
						CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade);
						CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
					}
				} else {
					CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "エラーが発生しました。");
					this.StartCommit = false;
				}
			}, new NetworkTemplate.NonBasePopUp());
	}






	private IEnumerator loadCharaData() {

		// This local shadows the screenWidth field and takes the canvas width instead.
		float screenWidth = CachedMonoSingleton<SceneManager>.instance.getNowScene().UICanvas.sizeDelta.x;
		//デフォルト座標

		//両サイドからレーンの用に
		float x = screenWidth * 0.01f;
		float x2 = x / 2;
		//キャラクターの生成座標
		float x3 = x / 5;

		for (int i = 0; i < 5; i++) {
			// Adds a centred lane offset to the preset x. With width 640, slot 0 gets -2.56 and
			// slot 4 gets 2.56 + 0.18 = 2.74. Because of +=, this must run only once.
			charaPos[i, 0] += -x2 + (i * x3) + (x3 * 0.5f);
			this.charaImgs[i].transform.localPosition = new Vector3(charaPos[i, 0], charaPos[i, 1], this.charaImgs[i].transform.localPosition.z);
			// Selected x for slots 0 to 2 is -x2 + x3 (-1.92 at width 640); for slots 3 and 4 it
			// is x2 - x3 (1.92).
			if (i <= 2) {
				charaPos[i, 2] = -x2 + (x3 * 1);
			} else {
				charaPos[i, 2] = x2 - (x3 * 1);
			}
		}

		this.whiteMask.gameObject.SetActive(false);

		//キャラクターの表示を先に行い、読み込みを行う
		for (int i = 0; i < 5; i++) {
			// Loads one character at a time, yielding each frame until the callback fires. Waiting
			// keeps the shared loop variable i unchanged until the callback parents the model
			// under its slot.
			bool charaLoad = true;
			CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(this.resData.character_select[this.stillDatas[i]].character,
				(Character chara) => {
					charaLoad = false;
					chara.transform.SetParent(this.charaImgs[i].transform);
					chara.transform.localPosition = Vector3.zero;
					chara.transform.localScale = Vector3.one;
				}, true);

			while (charaLoad == true) {
				yield return 0;
			}

		}


		// The terms toggle is hidden and on by default; it is shown only in prologue state 4.
		this.serviceToggle.transform.parent.gameObject.SetActive (false);
		this.serviceToggle.isOn = true;
		if (CHash.isExistKey (chash_key.PROLOGUE_CLEAR_FLAG) == true) {
			int state = CHash.Get<int> (chash_key.PROLOGUE_CLEAR_FLAG);
			if (state == 4) {
				this.serviceToggle.transform.parent.gameObject.SetActive (true);
			}
		}

		CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
		CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
		// The connecting indicator and screen effect end before the prompt message starts.
		yield return StartCoroutine(this.SelectMessage());
	}

	private IEnumerator SelectMessage(){
		// With either part unassigned, no message is shown.
		if (MessageImage == null || MessageText == null) {
			yield break;
		}

		Vector2 size = CachedMonoSingleton<SceneManager>.instance.getNowScene().UICanvas.sizeDelta;
		float ScreenW = size.x;
		Vector2 TextSizeDelta = this.MessageText.sizeDelta;
		float TextSize_W = TextSizeDelta.x;
		// The text starts just past the right edge. For a canvas 640 wide and text 400 wide, x =
		// 520. It slides to 0, holds, then slides to -520.
		this.MessageText.anchoredPosition = new Vector2(ScreenW/2 + TextSize_W/2, this.MessageText.anchoredPosition.y);
		this.MessageImage.CrossFadeAlpha(1, 0, false);
		yield return 0;
		yield return new WaitForSeconds(0.5f);
		iTweenCommon.MoveTo(this.MessageText, new Vector2(0,this.MessageText.anchoredPosition.y), MessageMoveTime, iTween.EaseType.easeInOutSine);
		yield return new WaitForSeconds(MessageMoveTime);
		yield return new WaitForSeconds(MessageWaitTime);
		iTweenCommon.MoveTo(this.MessageText, new Vector2((ScreenW/2 + TextSize_W/2) * -1,this.MessageText.anchoredPosition.y), MessageMoveTime, iTween.EaseType.easeInOutSine);
		yield return new WaitForSeconds(MessageMoveTime);
		this.MessageImage.CrossFadeAlpha(0, 0.5f, true);
		yield return new WaitForSeconds(0.5f);
		this.MessageImage.gameObject.SetActive(false);
		yield return 0;
	}

	public void ShowService() {
		// Blocks reopening only while a commit is running and the popup is still open.
		if (StartCommit && protocolPopup != null) {
			return;
		}

		// Terms text is read as JSON from Resources/text/protocol.
		TextAsset fileData = Resources.Load<TextAsset>("text/protocol");
		TextMessageData _protocolData = LitJson.JsonMapper.ToObject<TextMessageData>(fileData.text);


		protocolPopup = UIPopupWindow.OpenTemplate(
			UIPopupWindow.Type.OK,
			"利用規約",
			_protocolData,
			null,
			null);

		// Clearing the field on close keeps Commit from closing a popup that is already gone.
		this.protocolPopup.OnCloseAction += (dat) => this.protocolPopup = null;
	}


	void OnDestroy() {
	}


	
	public void OpenCharaInfo() {

		if (this.StartCommit == true) {
			return;
		}

		// The info panel needs a selection; its confirm action calls Commit, so Commit's own
		// checks still apply.
		if (this.NowSelect == -1) {
			return;
		}
		CharaInfo info = CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts (UIPartsList.eUIParts.CharaInfo, UIPartsManager.GrobalType.Normal, null) as CharaInfo;
		info.Init (this.resData.character_select [this.stillDatas [this.NowSelect]].id, () => this.Commit ());
	}
}
