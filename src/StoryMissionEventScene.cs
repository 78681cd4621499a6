/*
 * Plays the mission announcement scene: it marks the main character's mission as cleared, loads
 * the background and character art for the current episode's mission type, then plays two title
 * animations and waits for a tap. UpdateStart_Action sets the type field and builds the stage
 * through nested async callbacks. UpdateAction, called each frame by Update_Action, moves the
 * eEventState machine from Wait to SceneEnd. The tap starts a Talk or Avatar guide, or begins the
 * scenario when no guide starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Core.Scene;
using Core.Base;
using Core.Sound;
using System;

public class StoryMissionEventScene : SceneBase
{
	/// <summary>
	/// States run in declared order; each Start state does one-time setup and switches to its Wait
	/// state, which is handled on the next frame.
	/// </summary>
	private enum eEventState
	{
		Wait,
		TitleMoveStart,
		TitleMoveWait,
		Title2MoveStart,
		Title2MoveWait,
		TapWait,
		SceneEnd
	}

	[System.Serializable]
	private class Prefab
	{
		public ImageFadeAnimation TextAnim;
		public ImageFadeAnimation MissionAnim;
		public Image TextImage;
		public GameObject TouchAnim;
		public GameObject AvatarIcon;
		public GameObject TalkIcon;
		public GameObject GameIcon;
		public SpriteRenderer BackGround;
		public Sprite AvatarSprite;
		public Sprite TalkSprite;
		public Sprite GameSprite;
	}

	private eEventState state;
	[SerializeField]
	private Prefab prefabs;
	/// <summary>
	/// Indexed by main character id minus one for the mini game mission, so it needs one sprite per
	/// character.
	/// </summary>
	public Sprite[] MiniGameCharaImages;

	/// <summary>
	/// テキストやメインの背景の色
	/// </summary>
	private Color[] EndImageFadeColor = new Color[]
	{
		Color.white,
		ColorTranslator.FromHtml("#1f3398"),
		ColorTranslator.FromHtml("#FF66BB"),
		ColorTranslator.FromHtml("#FFAA00"),
		ColorTranslator.FromHtml("#00AA55"),
		ColorTranslator.FromHtml("#AA0022")
	};

	/// <summary>
	/// Starts as Talk and is replaced by ChkMissionType once the scenario data arrives; the icon,
	/// the title sprite and the guide choice all read it.
	/// </summary>
	EpisodeManager.eMissionType type = EpisodeManager.eMissionType.Talk;

	public override string mSceneName { get { return "04_StoryMissionEvent"; } }

	/// <summary>
	/// The clear flag is written in the getMainCharacter callback, so it may be stored after this
	/// coroutine has already yielded.
	/// </summary>
	public override IEnumerator Wait_Action ()
	{

		CUser tmpUser = new CUser ();

		//メインキャラを取得
		tmpUser.getMainCharacter (this, (CIUserCharacter mainChara) => {
			//クリアフラグを付ける
			CHash.Add ("MISSION_CLEAR" + mainChara.id, 1);
		});
		//クエストを解放したら、BGMを止める
		MonoSingleton<SoundManager>.instance.bgmStop (0.8f);

		yield return 0;
	}

	public override void UpdateStart_Action ()
	{
		UserStandResource.UserStandResourceData ResData = UserStandResource.GetUserStandData ();
		CUser tmpUser = new CUser ();

		//メインキャラを取得
		tmpUser.getMainCharacter (this, (CIUserCharacter mainChara) => {

			//クエストから情報を取ってくる
			MonoSingleton<EpisodeManager>.instance.GetScenarioData ((CIMstEpisode ciepisode, System.Collections.Generic.List<CIMstScenarioInfo> infos) => {
				// A None result aborts setup: the screen effect ends and, one second later, the
				// scene changes to my page, skipping all loading below.
				type = MonoSingleton<EpisodeManager>.instance.ChkMissionType (infos);
				//ミッションタイプがなかったときは終了
				if (type == EpisodeManager.eMissionType.None) {
					Debug.LogError ("MissionTypeError.");
					CachedMonoSingleton<SceneManager>.instance.EndScreenEffect ();
					StartCoroutine (YieldFunction.WaitYieldFunction (1f, () => {
						CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
					}));
					return;
				}
				Vector3 pos = Vector3.zero;
				float Scale = 1.0f;
				string fileName = string.Empty;
				string fileName2 = string.Empty;
				string faceName = string.Empty;
				string faceName2 = string.Empty;
				string BgName = string.Empty;
				// Each mission type has its own array in the stand resource data, indexed by
				// character id minus one, so ids must start at 1 and fit the array; the Game entry
				// supplies no character files or faces.
				switch (type) {
				case EpisodeManager.eMissionType.Avatar:
					pos = new Vector3 (Convert.ToSingle(ResData.avatar_mission[mainChara.id - 1].posX), Convert.ToSingle(ResData.avatar_mission[mainChara.id - 1].posY),0);
					Scale = Convert.ToSingle(ResData.avatar_mission[mainChara.id - 1].scale);
					fileName = ResData.avatar_mission[mainChara.id - 1].character1;
					fileName2 = ResData.avatar_mission[mainChara.id - 1].character2;
					faceName = ResData.avatar_mission[mainChara.id - 1].face1;
					faceName2 = ResData.avatar_mission[mainChara.id - 1].face2;
					BgName = ResData.avatar_mission[mainChara.id - 1].background;
					break;
				case EpisodeManager.eMissionType.Game:
					pos = new Vector3 (Convert.ToSingle(ResData.game_mission[mainChara.id - 1].posX), Convert.ToSingle(ResData.game_mission[mainChara.id - 1].posY), 0);
					Scale = Convert.ToSingle(ResData.game_mission[mainChara.id - 1].scale);
					BgName = ResData.game_mission[mainChara.id - 1].background;
					break;
				case EpisodeManager.eMissionType.Talk:
					pos = new Vector3 (Convert.ToSingle(ResData.talk_mission[mainChara.id - 1].posX), Convert.ToSingle(ResData.talk_mission[mainChara.id - 1].posY), 0);
					Scale = Convert.ToSingle(ResData.talk_mission[mainChara.id - 1].scale);
					fileName = ResData.talk_mission[mainChara.id - 1].character1;
					fileName2 = ResData.talk_mission[mainChara.id - 1].character2;
					faceName = ResData.talk_mission[mainChara.id - 1].face1;
					faceName2 = ResData.talk_mission[mainChara.id - 1].face2;
					BgName = ResData.talk_mission[mainChara.id - 1].background;
					break;
				}

				// ミッション名色設定(選択したキャラクター毎)
				prefabs.TextAnim.GetComponent<Image> ().color = EndImageFadeColor [mainChara.id];

				// ミッション名色設定(選択したキャラクター毎)
				prefabs.MissionAnim.GetComponent<Image> ().color = EndImageFadeColor [mainChara.id];

				// ミッション内容毎に変わる背景を引っ張ってくる
				CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(BgName, (Sprite bg) =>
				{
					// ミッション内容毎に変わる背景を引っ張ってくる
					prefabs.BackGround.sprite = bg;
					// SetImageSize is called only after the loaded background sprite has been
					// assigned.
					prefabs.BackGround.GetComponent<SpriteSizeToCam> ().SetImageSize ();

					// Final step shared by both branches: it shows the mission icon, then loads a
					// voice whose id is built by inserting the character id into a fixed pattern.
					// Once that voice loads, it ends the screen effect and starts PlaySound.
					System.Action Next = () => {
						// ミッションタイプ毎のアイコンを出す
						switch (type) {
						case EpisodeManager.eMissionType.Avatar: prefabs.AvatarIcon.SetActive (true); break;
						case EpisodeManager.eMissionType.Game: prefabs.GameIcon.SetActive (true); break;
						case EpisodeManager.eMissionType.Talk: prefabs.TalkIcon.SetActive (true); break;
						}

						// 選択キャラクター毎の声をここで引っ張ってくる
						CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo(string.Format("7{0}5109",mainChara.id),(SeInfo info)=>
						{
							CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
							StartCoroutine(PlaySound(info));
						});
					};

					// 引っ張ってきた情報を元にキャラクター召喚
					if( type == EpisodeManager.eMissionType.Avatar || type == EpisodeManager.eMissionType.Talk )
					{
						// The first character is placed and given face1; Next runs as soon as it
						// is loaded, without waiting for any second character.
						CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(fileName, (Character chara)=>
						{
							chara.transform.SetParent(GameMain.transform);
							chara.transform.localScale = Vector3.one * Scale;
							chara.transform.localPosition = pos;
							chara.ChangeFace(faceName);

							// When a second file is given, both characters are hidden once it
							// loads and ChangeFace then alternates them.
							if(!string.IsNullOrEmpty(fileName2)){
								CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(fileName2, (Character chara2)=>
								{
									chara.gameObject.SetActive(false);
									chara2.transform.SetParent(GameMain.transform);
									chara2.transform.localScale = Vector3.one * Scale;
									chara2.transform.localPosition = pos;
									chara2.ChangeFace(faceName2);
									chara2.gameObject.SetActive(false);

									StartCoroutine(ChangeFace(chara,chara2));
								},true);
							}
							Next();
							},true);
					}else{
						// MiniGame用
						GameObject MiniGameParent = new GameObject ("MiniGameChara");
						// The mini game mission uses a plain sprite object instead of a loaded
						// character, with the same position and scale.
						MiniGameParent.transform.SetParent (GameMain.transform);
						MiniGameParent.transform.localScale = Vector3.one * Scale;
						MiniGameParent.transform.localPosition = pos;
						SpriteRenderer rend = MiniGameParent.AddComponent<SpriteRenderer> ();

						rend.sprite = MiniGameCharaImages [mainChara.id - 1];
						Next ();
					}
				});
			},false);
		});
	}

	// 音再生
	IEnumerator PlaySound(SeInfo voice)
	{
		// ミッションのジングルを鳴らす
		MonoSingleton<SoundManager>.instance.jinglePlay (JINGLEID.MISSION, 1.0f, 0f);
		// Waits a frame so the jingle counts as playing, then polls until it stops and pauses for
		// the base class stack time before the voice.
		yield return 0;
		// ジングが終わるまで待つ
		while (MonoSingleton<SoundManager>.instance.jingleIsPlay () == true) {
			yield return 0;
		}

		yield return new WaitForSeconds (_DEFAULT_STACK_TIME_);
		// 選択したキャラクターの声を喋る
		MonoSingleton<SoundManager>.instance.jinglePlay (voice, 1.0f, 0.05f);
		yield return 0;
	}

	/// <summary>
	/// Swaps which of the two characters is visible every three seconds by restarting itself; the
	/// first call shows chara because both start inactive. It keeps cycling for as long as this
	/// component runs coroutines.
	/// </summary>
	IEnumerator ChangeFace(Character chara,Character chara2)
	{
		if(!chara.gameObject.activeInHierarchy)
		{
			chara.gameObject.SetActive (true);
			chara2.gameObject.SetActive (false);
		}else{
			chara.gameObject.SetActive (false);
			chara2.gameObject.SetActive (true);
		}
		yield return new WaitForSeconds (3f);
		StartCoroutine (ChangeFace (chara, chara2));
	}

	public override void Update_Action ()
	{
		UpdateAction ();
	}

	public override IEnumerator Removeing_Action ()
	{
		yield return 0;
	}

	public override IEnumerator StackIn_Action ()
	{
		yield return 0;
	}

	public override float GameMainSize_W
	{
		get
		{
			return 0.01f;
		}
	}

	public override float GameMainSize_H
	{
		get
		{
			return 0.01f;
		}
	}

	public override bool mAutomaticTransition
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// The Wait state holds until ChangeSceneManager reports it is no longer in use, so the titles
	/// start only after the scene transition.
	/// </summary>
	void UpdateAction()
	{
		switch (state) {
		case eEventState.Wait:
			if (MonoSingleton<ChangeSceneManager>.instance.IsUse == false) {
				state = eEventState.TitleMoveStart;
			}
			break;
		case eEventState.TitleMoveStart:
			state = eEventState.TitleMoveWait;
			// Activating the parent of TextAnim shows the first title; the title sprite follows
			// the mission type held at this frame.
			prefabs.TextAnim.transform.parent.gameObject.SetActive (true);
			switch (type) {
			case EpisodeManager.eMissionType.Avatar: prefabs.TextImage.sprite = prefabs.AvatarSprite; break;
			case EpisodeManager.eMissionType.Game: prefabs.TextImage.sprite = prefabs.GameSprite; break;
			case EpisodeManager.eMissionType.Talk: prefabs.TextImage.sprite = prefabs.TalkSprite; break;
			}
			break;
		case eEventState.TitleMoveWait:
			// When the first animation reports IsEnd, the second starts at once and the first is
			// hidden a second later.
			if (prefabs.TextAnim.IsEnd) {
				state = eEventState.Title2MoveStart;
				StartCoroutine (YieldFunction.WaitYieldFunction (1f, () => {
					prefabs.TextAnim.gameObject.SetActive (false);
				}));
			}
			break;
		case eEventState.Title2MoveStart:
			state = eEventState.Title2MoveWait;
			prefabs.MissionAnim.transform.parent.gameObject.SetActive (true);
			break;
		case eEventState.Title2MoveWait:
			if (prefabs.MissionAnim.IsEnd) {
				state = eEventState.TapWait;
				prefabs.TouchAnim.SetActive (true);
				StartCoroutine (YieldFunction.WaitYieldFunction (1f, () => {
					prefabs.MissionAnim.gameObject.SetActive (false);
				}));
			}
			break;
		case eEventState.TapWait:
			// A press of mouse button zero moves to SceneEnd, so later presses do nothing.
			if (Input.GetMouseButtonDown (0)) {
				// 音
				MonoSingleton<SoundManager>.instance.sePlay (SEID.BUTTON_OK2);
				state = eEventState.SceneEnd;

				// Because of the && checks, StartGuid is called only for the matching type; Game
				// missions never start a guide.
				bool canStartGuid = false;
				//トークミッションのガイドを起動する
				if (type == EpisodeManager.eMissionType.Talk 
					&& MonoSingleton<UseGuidManager>.instance.StartGuid (UseGuidManager.eGuidId.Talk)) {
					canStartGuid = true;
				}
				//アバターミッションのガイドを起動する
				if (type == EpisodeManager.eMissionType.Avatar 
					&& MonoSingleton<UseGuidManager>.instance.StartGuid (UseGuidManager.eGuidId.AvaterMission)) {
					canStartGuid = true;
				}

				// The scenario starts only when no guide was started, so a started guide takes
				// over the flow.
				if (canStartGuid == false) {
					MonoSingleton<EpisodeManager>.instance.StartScenario(false, null, true, true);
				}
			}
			break;
		case eEventState.SceneEnd:
			break;
		default:
			Debug.LogError ("state error");
			break;
		}
	}
}
