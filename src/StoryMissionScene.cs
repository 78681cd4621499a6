/*
 * Shows the pending story goal for the main character and sends the player to whatever will meet
 * it. UpdateStart_Action calls SetMission, which fades the mask in, clears the Content node, sets
 * the character art and asks EpisodeManager which step is pending, then starts one Create*
 * coroutine. Each Create* coroutine chains small wait helpers that turn a callback API into
 * something it can yield on by polling a local flag every frame. It then builds one mission prefab
 * under content, wires its buttons and fades the mask out. Purchases and item uses in BuyItem and
 * BuyAvater finish by calling SetMission again, which rebuilds the whole view from fresh server
 * data. mUIHeader and mUIBottom come from Wait_Action and must exist before SetMission runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using Core.Base;
using Core.Sound;

/// <summary>
/// CharaImages, CharaBacks and MissionImges are indexed by main character id minus one, so each
/// array needs an entry for every character id counting from 1; id 1 reads element 0.
/// </summary>
public class StoryMissionScene : SceneBase
{
	//各画像をインスペクターで指定
	public UnityEngine.UI.Image CharaImg;
	public UnityEngine.UI.Image BackImg;
	public UnityEngine.UI.Image MissionImg;
	//キャラクター画像
	public Sprite[] CharaImages;
	//キャラクター背景
	public Sprite[] CharaBacks;
	//ミッション詳細
	public Sprite[] MissionImges;
	/// <summary>
	/// Inspector references in one serialized group; JwelIcon and StarIcon are chosen by the shop
	/// entry's money_type, with 2 giving the jewel icon and any other value giving the star icon.
	/// </summary>
	[Serializable]
	class Prefabs
	{
		/// <summary>アバターミッションのPrefab</summary>
		public AvatarMission AvatarMission;
		/// <summary>会話ミッションのPrefab</summary>
		public TalkMission TalkMission;
		/// <summary>ゲームミッションのPrefab</summary>
		public GameMission GameMission;
		/// <summary>ストーリークリアミッションのPrefab</summary>
		public ClearMission clearMission;
		/// <summary>アバタークリアミッションのPrefab</summary>
		public ClearAvatarMission clearAvatarMission;
		/// <summary>本日限定アバター購入ポップアップのPrefab</summary>
		public BuyAvatarUI buyAvatarUI;
		public UseMissionItemUI useItemUI;
		//アイテム購入ポップアップ
		public BuyItemUI buyItemUI;
		/// <summary>
		/// Full-screen cover whose alpha MaskFade animates; MaskFade activates it on every fade,
		/// and it is deactivated only in the fade-out callbacks at the end of the Create*
		/// coroutines.
		/// </summary>
		public UnityEngine.UI.Image mask;
		//アバター購入ポップアップ
		public BuyShopItemUI buyAvaterPop;
		//ジュエルアイコン
		public Sprite JwelIcon;
		//スターアイコン
		public Sprite StarIcon;
		/// <summary>
		/// Content prefab for the result popup shown after BuyItem has bought and used an item; it
		/// is read back as UseItemUI to show before and after values.
		/// </summary>
		public UseItemUI GameUseItemUI;
	}

	[SerializeField]
	Prefabs prefabs;

	/// <summary>
	/// Loaded in Wait_Action; the header gets a subtitle per mission type and is reloaded at the
	/// start of every SetMission.
	/// </summary>
	UIHeader mUIHeader;
	/// <summary>
	/// Set to null whenever the bottom bar is destroyed, in CreateGameClear and in the
	/// cleared-avatar view.
	/// </summary>
	UIBottom mUIBottom;

	public override bool mAutomaticTransition { get { return false; } }

	//シーン名
	public override string mSceneName { get { return "04_StoryMission"; } }

	//表示するコンテンツの親
	Transform content;

	/// <summary>
	/// Instantiated at most once into each of the two fields below, and the component is cached so
	/// later button presses reuse it.
	/// </summary>
	public GameObject ItemBuyBasePrefab;
	BuyItemOtherScene BuyItemOther;
	BuyItemOtherScene UseItemOther;

	/// <summary>
	/// Waitルーチンで再生する監視処理を実装する。
	/// 
	/// Waitメソッドは監視処理をコルーチンで再生するベースクラスの実装を使用している。
	/// </summary>
	public override IEnumerator Wait_Action()
	{
		// Header and bottom bar are created here so they exist before UpdateStart_Action calls
		// SetMission, which calls mUIHeader.Reload.
		mUIHeader = (UIHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
		mUIBottom = (UIBottom)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal);

		yield return 0;
	}

	/// <summary>
	/// 準備処理のうちUpdateStartしないといけない処理を実装する。
	/// 
	/// UpdateStartメソッドの実装　方法2
	/// </summary>
	public override void UpdateStart_Action()
	{
		SoundManager.instance.bgmPlay(BGMID.MENU, 1f, false, 0.8f, true);

		// Builds the first mission view; the same method rebuilds it after each purchase or item
		// use.
		SetMission();

	}

	public override void Update_Action()
	{
	}

	/// <summary>
	/// 終了処理のうちDestroyしないといけない処理を実装する。
	/// 
	/// Removeingメソッドの実装
	/// </summary>
	public override IEnumerator Removeing_Action()
	{
		// Hides the subtitle before destroying the header; StackIn_Action repeats the same cleanup
		// when the scene goes onto the stack.
		mUIHeader.HideSubTitle ();
		UIPartsManager.instance.DestroyUIParts (UIPartsList.eUIParts.UIHeader);
		UIPartsManager.instance.DestroyUIParts (UIPartsList.eUIParts.UIBottom,true);
		yield return 0;

	}

	/// <summary>
	/// 終了処理のうちこのScene自身がオブジェクトスタックへ入る直前に実行するメソッドを実装する。
	/// </summary>
	public override IEnumerator StackIn_Action()
	{
		mUIHeader.HideSubTitle ();
		UIPartsManager.instance.DestroyUIParts (UIPartsList.eUIParts.UIHeader);
		UIPartsManager.instance.DestroyUIParts (UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
	}

	public override float GameMainSize_W { get { return 0.01f; } }
	public override float GameMainSize_H { get { return 0.01f; } }

	//フェード時間
	const float FADE_SPEED = 0.3f;

	/// <summary>
	/// Rebuilds the screen: fades the mask to opaque, clears the old mission view and routes to the
	/// view for the current episode state; all work after the fade runs only if MaskFade's callback
	/// fires, which needs CheckScene to pass.
	/// </summary>
	void SetMission()
	{
		mUIHeader.Reload (null);
		MaskFade (1f, FADE_SPEED, () => {
			if (content == null)
			{
				// Found once and cached, so later rebuilds reuse the same parent.
				content = UICanvas.FindChild("Content");
			}

			int contentCount = content.childCount;
			// Removes every view from the previous build so a rebuild after a purchase does not
			// stack a second mission panel under content.
			for(int i = contentCount-1;i >= 0;i--)
			{
				Destroy(content.GetChild(i).gameObject);
			}

			var user = new CUser();
			// Sets the three images from the main character id, minus one for the zero-based
			// arrays; this request runs alongside the ChkMission call below.
			user.getMainCharacter(this, (mainChara) => {
				CharaImg.sprite = CharaImages[mainChara.id - 1];
				BackImg.sprite = CharaBacks[mainChara.id - 1];
				MissionImg.sprite = MissionImges[mainChara.id - 1];
			});

			//ストーリー進行チェック
			EpisodeManager.instance.ChkMission((resultType, episode, scenarioInfos) => {

				//Story → Menu → ミッション非クリア
				if ( resultType == EpisodeManager.eMissionClearType.NotClear ) {
					//ストーリー進行状態を取得する
					var mEnableMissionType = EpisodeManager.instance.ChkMissionType( scenarioInfos );
					// Mission types other than these three start no coroutine.
					switch( mEnableMissionType ) {
						//アバター
						case EpisodeManager.eMissionType.Avatar:
							StartCoroutine(CreateAvaterMission(episode,scenarioInfos));
							break;
						//ゲーム
						case EpisodeManager.eMissionType.Game:
							StartCoroutine(CreateMiniGameMission(episode, scenarioInfos));
							break;
						//会話
						case EpisodeManager.eMissionType.Talk:
							StartCoroutine(CreateTalkMission(episode, scenarioInfos));
							break;
					}
				//Story → Menu → ミッションクリア → ミッションクリア演出
				}else {
					// A cleared avatar mission goes back to CreateAvaterMission, which detects the
					// cleared state itself; every other cleared type gets the clear screen.
					var type = EpisodeManager.instance.ChkMissionType(scenarioInfos);
					//アバター
					if(type == EpisodeManager.eMissionType.Avatar)
					{
						StartCoroutine(CreateAvaterMission(episode,scenarioInfos));
					}else{
						//ミッションクリア演出
						StartCoroutine(CreateGameClear(episode, scenarioInfos));
					}

				}
			});

		});

	}

	//ゲームクリア演出
	IEnumerator CreateGameClear(CIMstEpisode episode, List<CIMstScenarioInfo> infos)
	{
		// Waits in turn for item sprite 3, the user's item with id 3 and the main character, so
		// all three are set before the clear view is built.
		CIUserItem RecoveryItem = null;
		CIUserCharacter mainChara = null;

		Sprite ItemSprite = null;
		yield return StartCoroutine(LoadSprite("thumb_item_0003_0000",(result) => {
			ItemSprite = result;
		}));

		// Master record for item id 3; its name labels the item button and BuyItem looks up the
		// same id for the Ending type.
		CIMstItem RecoveryMaster = DataControllerBase.GetMasterItem(this).Find(a=>a.id==3);
		yield return StartCoroutine(GetItem(3, (result) => {
			RecoveryItem = result;
		}));
		yield return StartCoroutine(GetMainChara((result) => {
			mainChara = result;
		}));


		// The clear view is parented under content at unit scale and zero anchored position, the
		// same placement every mission prefab gets.
		var load_clear = (ClearMission)Instantiate(prefabs.clearMission);
		load_clear.transform.SetParent(content);
		load_clear.transform.localScale = Vector3.one;
		load_clear.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		bool isNormalEnd = false;
		var mstId = DataControllerBase.GetMasterCharacter(this).Find(a => a.id == mainChara.id);
		// At story_progress 75 or more the clear leads to an ending; below that it only continues
		// the scenario.
		if(mainChara.story_progress >= 75)
		{
			if(mainChara.favorability >= mstId.happy_favorability)
			{
			}else{
				// Favorability below the character's happy_favorability means a normal end, so the
				// item button is offered to raise favorability first.
				isNormalEnd = true;
				int UseMax = 0;
				if (RecoveryItem != null)
				{
					// A null RecoveryItem leaves UseMax at 0, so the button offers a purchase
					// instead of use.
					UseMax = RecoveryItem.value;
				}
				CIMstScenarioInfo Mission = new CIMstScenarioInfo();
				// The target for BuyItem's count calculation is happy_favorability; for example
				// favorability 80 against happy_favorability 100 leaves a gap of 20.
				Mission.value = mstId.happy_favorability;
				// Both labels call BuyItem, which checks the held count again; the use variant
				// only passes the held item to the view.
				if (UseMax == 0)
				{
					//購入
					load_clear.SetSpecial(RecoveryMaster.name, "Special Item", "購入", null, ItemSprite, () =>
					{
						BuyItem(EpisodeManager.eMissionType.Ending, Mission, ItemSprite);
					});
				}
				else
				{
					//使用
					load_clear.SetSpecial(RecoveryMaster.name, "Special Item", "使用", RecoveryItem, ItemSprite, () =>
					{
						BuyItem(EpisodeManager.eMissionType.Ending, Mission, ItemSprite);
					});
				}
			}
		}
		// The clear button sets the ending flag before starting the scenario when progress is 75
		// or more, asking for confirmation first when a normal end is pending.
		load_clear.Set(() => {
			//ハッピーエンド分岐
			if(mainChara.story_progress >= 75)
			{
				Action staertEnd = () => {
					EpisodeManager.instance.SetEndingFlag();
					EpisodeManager.instance.StartScenario(false, null, true, true);
				};
				if(isNormalEnd)
				{
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK,"確認","現在のラブ度では\nNormal Endになります。\nこのままNormal Endに\n進んでよろしいですか？", null, ()=>{
						staertEnd();
						return true;
					}, null);
				}else{
					staertEnd();
				}
			}else{
				//シナリオ再生
				EpisodeManager.instance.StartScenario(false, null, true, true);
			}
		});
		// The clear screen has no bottom bar, so it is destroyed and the reference cleared.
		UIPartsManager.instance.DestroyUIParts (UIPartsList.eUIParts.UIBottom,true);
		mUIBottom = null;
		MaskFade (0, FADE_SPEED, () => {
			SceneManager.instance.EndScreenEffect();
			prefabs.mask.gameObject.SetActive(false);
		});
		yield return 0;
	}

	IEnumerator CreateAvaterMission(CIMstEpisode episode, List<CIMstScenarioInfo> infos)
	{
		// Each scenario info of the clothing types carries a shop_id in value; both entries must
		// exist, and a matching shop row must be found, or the lookups below dereference null.
		var NormalInfo = infos.Find(a=>a.type==(int)FlowParam.clothing_Normal);
		var Special = infos.Find(a=>a.type==(int)FlowParam.clothing_Special);
		var shop = new CShop ();
		var masterShops = shop.GetMasterShop (this);

		CIMstClothing NormalDetail = null;
		CIMstClothing SpecialDetail = null;

		Sprite NormalSprite = null;
		Sprite SpecialSprite = null;

		var NormalShopDetail = masterShops.Find (a=>a.shop_id == NormalInfo.value);
		var SpecialShopDetail = masterShops.Find (a=>a.shop_id == Special.value);

		// The details, sprites, profile and status checks run one after another, so each result is
		// set before the decisions below use it.
		yield return StartCoroutine (GetAvaterDetail (NormalShopDetail.id, (result) => {
			NormalDetail = result;
		}));

		yield return StartCoroutine (GetAvaterDetail (SpecialShopDetail.id, (result) => {
			SpecialDetail = result;
		}));

		yield return StartCoroutine (LoadSprite ("thumb_" + NormalShopDetail.id.ToString (), (result) => {
			NormalSprite = result;
		}));

		yield return StartCoroutine (LoadSprite ("thumb_" + SpecialShopDetail.id.ToString (), (result) => {
			SpecialSprite = result;
		}));

		CIUserProfile UserProfile = null;

		yield return StartCoroutine (GetUserProfile ((result) => {
			UserProfile = result;
		}));

		// The status values stay -1 unless CheckMissionAvater finds a mission record; -1 therefore
		// means no record for this shop item and character.
		int StatusSpecialAvaterCheck = -1;
		int StatusNormalAvaterCheck = -1;
		bool WearSpecialAvaterCheck = false;
		bool WearNormalAvaterCheck = false;
		bool PresentSpecialAvaterCheck = false;
		bool PresentNormalAvaterCheck = false;
		bool HaveSpecialAvaterCheck = false;
		bool HaveNormalAvaterCheck = false;

		yield return StartCoroutine(CheckMissionAvater (SpecialShopDetail,UserProfile.main_character_id, (result) => {
			StatusSpecialAvaterCheck = result;
		}));

		yield return StartCoroutine (CheckMissionAvater (NormalShopDetail,UserProfile.main_character_id,(result) => {
			StatusNormalAvaterCheck = result;
		}));

		yield return StartCoroutine (CheckHaveAvater (SpecialShopDetail,(result) => {
			HaveSpecialAvaterCheck = result;
		}));

		yield return StartCoroutine (CheckHaveAvater (NormalShopDetail,(result) => {
			HaveNormalAvaterCheck = result;
		}));

		yield return StartCoroutine (CheckWearAvater (SpecialShopDetail.id, (result) => {
			WearSpecialAvaterCheck = result;
		}));

		yield return StartCoroutine (CheckWearAvater (NormalShopDetail.id, (result) => {
			WearNormalAvaterCheck = result;
		}));

		yield return StartCoroutine (CheckPresentAvater (SpecialShopDetail.id, (result) => {
			PresentSpecialAvaterCheck = result;
		}));

		yield return StartCoroutine (CheckPresentAvater (NormalShopDetail.id, (result) => {
			PresentNormalAvaterCheck = result;
		}));

		//着用判定
		if ((WearSpecialAvaterCheck && StatusSpecialAvaterCheck != -1) || (WearNormalAvaterCheck && StatusNormalAvaterCheck != -1)
			|| StatusSpecialAvaterCheck == 1 || StatusNormalAvaterCheck == 1) {
			string bottomMessage = null;
			//会話シーン済み判定
			if(!CHash.isExistKey("ViewMissionStory" + UserProfile.main_character_id) || CHash.Get<int>("ViewMissionStory" + UserProfile.main_character_id) != 1)
			{
				//人生アバコンセット
				var SaveData = new ScenarioSaveData ();
				// Save slot 0 records which outfit cleared the mission: special when it is worn
				// with a record, otherwise normal, including when only a status of 1 got us here.
				SaveData.Load (0);
				if (WearSpecialAvaterCheck && StatusSpecialAvaterCheck != -1) {
					SaveData.SelectType = (int)FlowParam.clothing_Special;
				} else {
					SaveData.SelectType = (int)FlowParam.clothing_Normal;
				}
				SaveData.Save (0);
				// The global menu is destroyed first because the scene change below tears down all
				// scenes.
				UIPartsManager.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
				SceneManager.instance.ChangeScene(SceneList.eScene._StoryMissionClear, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, false);
				// Leaves without the fade-out at the end, since this scene is being replaced.
				yield break;
			}else{

				var loadAvatar = (ClearAvatarMission)Instantiate (prefabs.clearAvatarMission);

				loadAvatar.transform.SetParent (content);
				loadAvatar.transform.localScale = Vector3.one;
				loadAvatar.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
				// Special is shown when it is worn or its record has status 1; otherwise the
				// normal outfit is shown.
				if (WearSpecialAvaterCheck || StatusSpecialAvaterCheck == 1) {
					//Menand's アバター
					List<CIMstEpisode> mensEpisode = DataControllerBase.GetMasterEpisode(
						"id =" + SpecialShopDetail.bonus_id);
					// The album message needs the bonus episode to exist in the master data;
					// without it no message is set.
					if (mensEpisode.Count > 0)
					{
						//Ver 1.2
						loadAvatar.SetMessage(string.Format("{0} は、アルバムから\n何度も読むことができます！", mensEpisode[0].name));
					}

					//特別
					loadAvatar.SetSpectial (SpecialDetail.name, "Special Dressing", "着替える", SpecialShopDetail, SpecialSprite, () => {
						//メンズストーリー済みならアルバム起動開始
						EpisodeManager.instance.StartScenario(true,null, true, true);
					}, () => {
						// The second action opens the album at the bonus episode and returns to
						// this scene.
						EpisodeManager.instance.StartAlbum (SpecialShopDetail.bonus_id,SceneList.eScene._StoryMission, 0, true);
					});

				} else {
					//みんなのアバター
					loadAvatar.SetNormal (NormalDetail.name, "Normal Dressing", "着替える", NormalShopDetail, NormalSprite, () => {
						EpisodeManager.instance.StartScenario(true,null, true,true);
					});
				}
				// With no bottom message the bottom bar is destroyed and mUIBottom cleared, as on
				// the clear screen.
				if (bottomMessage != null) {
					mUIBottom.SetText(bottomMessage);
				} else {
					UIPartsManager.instance.DestroyUIParts (UIPartsList.eUIParts.UIBottom, true);
					mUIBottom = null;
				}
			}
		} else {
			// Not cleared: one view with a special slot and a normal slot, each either dress or
			// buy.
			mUIHeader.SetSubTitle(HeaderTitleList.eHeaderMesId.AvatarMission);
			var load_mission = (AvatarMission)Instantiate(prefabs.AvatarMission);

			load_mission.transform.SetParent(content);
			load_mission.transform.localScale = Vector3.one;
			load_mission.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			//Special着用可不可
			if (PresentSpecialAvaterCheck || HaveSpecialAvaterCheck) {
				//未着用
				if (StatusSpecialAvaterCheck != -1) {
					load_mission.SetSpectial (SpecialDetail.name, "Special Dressing", "着替える", SpecialShopDetail, SpecialSprite, () => {
						// An outfit still in the present box leads to the present scene; an owned
						// one stores the clothing id under AVATER_MISSION_ID in CHash and opens
						// the closet.
						if (PresentSpecialAvaterCheck) {
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "アバターミッション", string.Format("{0}をプレゼントボックスから受け取りますか？", SpecialDetail.name), null, () => {
								SceneManager.instance.ChangeScene(SceneList.eScene._Present,Core.Scene.ChangeSceneManager.eChangeType.Fade);
								return true;
							}, null);
						} else {
							//クローゼットへ
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "アバターミッション", string.Format("{0}を着用しますか？", SpecialDetail.name), null, () => {
								CHash.Add(chash_key.AVATER_MISSION_ID,SpecialDetail.id.ToString());
								SceneManager.instance.ChangeScene(SceneList.eScene._closet,Core.Scene.ChangeSceneManager.eChangeType.Fade);
								return true;
							}, null);
						}
					});
				} else {
					//着用済み
					load_mission.SetSpectial (SpecialDetail.name, "Special Dressing", "購入", SpecialShopDetail, SpecialSprite, () => {
						// After a successful purchase BuyAvater runs this action, and SetMission
						// rebuilds the view from the new ownership.
						BuyAvater (UserProfile, SpecialShopDetail, SpecialDetail, SpecialSprite, () => {
							SetMission ();
						});

					});

				}
			} else {
				//未所持
				load_mission.SetSpectial (SpecialDetail.name, "Special Dressing", "購入", SpecialShopDetail, SpecialSprite, () => {
					BuyAvater (UserProfile, SpecialShopDetail, SpecialDetail, SpecialSprite, () => {
						SetMission ();
					});

				});
			}
			//Normal着用可不可
			if (PresentNormalAvaterCheck || HaveNormalAvaterCheck) {
				//未着用
				if (StatusNormalAvaterCheck != -1) {
					load_mission.SetNormal (NormalDetail.name, "Normal Dressing", "着替える", NormalShopDetail, NormalSprite, () => {
						if (PresentNormalAvaterCheck) {
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "アバターミッション", string.Format("{0}をプレゼントボックスから受け取りますか？", NormalDetail.name), null, () => {
								SceneManager.instance.ChangeScene(SceneList.eScene._Present,Core.Scene.ChangeSceneManager.eChangeType.Fade);
								return true;
							}, null);
						} else {
							//クローゼットへ
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "アバターミッション", string.Format("{0}を着用しますか？", NormalDetail.name), null, () => {
								CHash.Add(chash_key.AVATER_MISSION_ID,NormalDetail.id.ToString());
								SceneManager.instance.ChangeScene(SceneList.eScene._closet,Core.Scene.ChangeSceneManager.eChangeType.Fade);
								return true;
							}, null);
						}
					});
				} else {
					//着用済み
					load_mission.SetNormal (NormalDetail.name, "Normal Dressing", "購入", NormalShopDetail, NormalSprite, () => {
						BuyAvater (UserProfile, NormalShopDetail, NormalDetail, NormalSprite, () => {
							SetMission ();
						});
					});
					//みんなのアバターが着用済みで、ミションスペシャルアバターを持っている場合、ボタン無効
					if (StatusSpecialAvaterCheck != -1) {
						if (HaveSpecialAvaterCheck || PresentSpecialAvaterCheck) {
							load_mission.SetNormalState (false);
						}
					}
				}
			} else {
				//未所持
				load_mission.SetNormal (NormalDetail.name, "Normal Dressing", "購入", NormalShopDetail, NormalSprite, () => {
					BuyAvater (UserProfile, NormalShopDetail, NormalDetail, NormalSprite, () => {
						SetMission ();
					});
				});
				if (StatusSpecialAvaterCheck != -1) {
					if (HaveSpecialAvaterCheck || PresentSpecialAvaterCheck) {
						load_mission.SetNormalState (false);
					}
				}
			}
			// Bottom text is set on mUIBottom, which this path never clears.
			mUIBottom.SetText (BottomTextList.eBottomMesId.MISSION_AVATER_TEXT);
			//Ver.1.2 セクハラBOX-->
			//Menand's Popup
			var m_episodes = DataControllerBase.GetMasterEpisode(string.Format("type={0} and character_id={1}", (int)FlowParam.episode_type_Side_8, UserProfile.main_character_id));
			int sideStoryId = 0;
			for (int i = 0; i < m_episodes.Count; i++)
			{
				if (m_episodes[i].id == SpecialShopDetail.bonus_id)
				{
					// The position is one-based, with 0 when the bonus episode is missing; for
					// example the third match gives 3, and character 2 then loads
					// "img_mens_story_0203" through the two-digit format below.
					sideStoryId = i+1;
					break;
				}
			}

			bool loadLoop = true;
			Sprite img_mens_story = null;

			LoadAssetBundle.instance.LoadSprite("img_mens_story_" + string.Format("{0:00}{1:00}", UserProfile.main_character_id, sideStoryId), iconsprite => {
				img_mens_story = iconsprite;
				loadLoop = false;
			});
			// Polls one frame at a time until the sprite callback clears loadLoop; if the callback
			// never fires, the coroutine never reaches the fade-out.
			while(loadLoop)
			{
				yield return 0;
			}
			// The button opens a popup that only has a close button and puts the loaded image in
			// its image content.
			load_mission.SetMensButton(() => {
                UIPopupWindow popup_base = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, 
                    "Men’s Story詳細", 
                    string.Empty,
                    null, null, null);

                popup_base.SetContent(popup_base.UIContentParts.UIPopImage);
                UIPopupImage popup_image = popup_base.GetContent() as UIPopupImage;
                popup_image.SetImage(img_mens_story);
			});

			//Ver.1.2 セクハラBOX<--
		}
		// Fades the mask out, then hides it and ends the screen effect.
		MaskFade (0, FADE_SPEED, () => {
			prefabs.mask.gameObject.SetActive (false);
			SceneManager.instance.EndScreenEffect ();
		});
		yield return 0;
	}


	IEnumerator CreateTalkMission(CIMstEpisode episode, List<CIMstScenarioInfo> infos)
	{
		// The talk target is the value of the scenario info of type mission_talk.
		var Mission = infos.Find(a=>a.type==(int)FlowParam.mission_talk);

		mUIHeader.SetSubTitle(HeaderTitleList.eHeaderMesId.TalkMission);

		var load_mission = (TalkMission)Instantiate(prefabs.TalkMission);
		load_mission.transform.SetParent(content);
		load_mission.transform.localScale = Vector3.one;
		load_mission.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

		CIUserItem RecoveryItem = null;
		// Item id 4 is the one offered on this screen, with sprite thumb_item_0004_0000.
		var RecoveryMaster = DataControllerBase.GetMasterItem(this).Find(a=>a.id==4);
		CIUserCharacter mainChara = null;
		Sprite ItemSprite = null;

		yield return StartCoroutine(LoadSprite("thumb_item_0004_0000",(result) => {
			ItemSprite = result;
		}));
		yield return StartCoroutine(GetItem(4, (result) => {
			RecoveryItem = result;
		}));
		yield return StartCoroutine(GetMainChara((result) => {
			mainChara = result;
		}));

		int UseMax = 0;
		if (RecoveryItem != null)
		{
			UseMax = RecoveryItem.value;
		}
        



		int talk_point = 0;
		bool loop = true;
		CTalk talk = new CTalk ();
		// Uses the first talk point record returned for the main character; with no records,
		// talk_point stays 0.
		talk.GetCharacterTalkPoint (this, mainChara.id, mainChara.id, (talkPoints) => {
			CIUserTalkPoint talkPoint = null;
			if(talkPoints != null)
			{
				talkPoint = talkPoints[0];
			}
			if(talkPoint != null)
			{
				talk_point = talkPoint.talk_point;
			}
			loop = false;
		});
		while(loop)
		{
			yield return 0;
		}
		// Passes the current value and the remaining gap; for example target 50 and 30 points
		// shows 20 left, and the gap goes negative once the target is passed.
		load_mission.SetNormal(string.Format("Talkで{0}の親密度を\n{1}以上にしよう", mainChara.last_name + mainChara.first_name, Mission.value), talk_point, (Mission.value - talk_point), () => {
			SceneManager.instance.ChangeScene(SceneList.eScene._TalkTop, Core.Scene.ChangeSceneManager.eChangeType.Fade);
		});
		// With none held the button buys; with some held it uses, and BuyItem decides which based
		// on the held count either way.
		if (UseMax == 0)
		{
			//購入
			load_mission.SetSpecial(RecoveryMaster.name, "Special Item", "購入", null, ItemSprite, () =>
			{
				BuyItem(EpisodeManager.eMissionType.Talk, Mission, ItemSprite);
			});
		}
		else
		{
			//使用
			load_mission.SetSpecial(RecoveryMaster.name, "Special Item", "使用", RecoveryItem, ItemSprite, () =>
			{
				BuyItem(EpisodeManager.eMissionType.Talk, Mission, ItemSprite);
			});
		}
		mUIBottom.SetText(BottomTextList.eBottomMesId.MISSION_TALK_TEXT);
		MaskFade (0, FADE_SPEED, () => {
			prefabs.mask.gameObject.SetActive(false);
			SceneManager.instance.EndScreenEffect();
		});
		yield return 0;
	}

	IEnumerator CreateMiniGameMission(CIMstEpisode episode, List<CIMstScenarioInfo> infos)
	{
		// The game target is the value of the scenario info of type mission_game_limit.
		var Mission = infos.Find(a=>a.type==(int)FlowParam.mission_game_limit);

		mUIHeader.SetSubTitle(HeaderTitleList.eHeaderMesId.MiniGameMission);

		var load_mission = (GameMission)Instantiate(prefabs.GameMission);
		load_mission.transform.SetParent(content);
		load_mission.transform.localScale = Vector3.one;
		load_mission.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		CIUserItem RecoveryItem = null;
		var RecoveryMaster = DataControllerBase.GetMasterItem(this).Find(a=>a.id==5);
		CIUserCharacter mainChara = null;
		CIMstShop MstShopData = null;
		Sprite ItemSprite = null;

		yield return StartCoroutine(LoadSprite("thumb_item_0005_0000",(result) => {
			ItemSprite = result;
		}));
		yield return StartCoroutine(GetItem(5, (result) => {
			RecoveryItem = result;
		}));
		yield return StartCoroutine(GetMainChara((result) => {
			mainChara = result;
		}));
		// Shop row 5 is fetched so the purchase button can show its price.
		yield return StartCoroutine(GetMstShopData(5,(result) =>{
			MstShopData = result;
		}));

		int UseMax = 0;
		if (RecoveryItem != null)
		{
			UseMax = RecoveryItem.value;
			//Step.2 加算数を渡し、ミッションクリアになるかチェックする
			for (int i = 1;i < UseMax;i++)
			{
				int Tmp = mainChara.favorability + (RecoveryMaster.effect_value * i);
				if (Tmp >= Mission.value)
				{
					//クリアになる
					UseMax = i;
					break;
				}
			}
		}
        
		// Shows game_total_point and the points still missing; for example target 1000 with 600
		// shows 400 left.
		load_mission.SetNormal(string.Format("Gameで累計Scoreを\n{0}pt以上にしよう", Mission.value), mainChara.game_total_point, (Mission.value - mainChara.game_total_point), () => {
			SceneManager.instance.ChangeScene(SceneList.eScene._MiniGame_Top, Core.Scene.ChangeSceneManager.eChangeType.Fade);
		});

		//購入
		load_mission.SetSpecial(RecoveryMaster.name, "Special Item", "購入", MstShopData, ItemSprite, () =>
		{
			BuyItem(EpisodeManager.eMissionType.Game, Mission, ItemSprite);
		});
		mUIBottom.SetText(BottomTextList.eBottomMesId.MISSION_GAME_TEXT);
		MaskFade (0, FADE_SPEED, () => {
			prefabs.mask.gameObject.SetActive(false);
			SceneManager.instance.EndScreenEffect();
		});
		yield return 0;
	}

	/// <summary>
	/// Yields one frame, then starts the asset load and polls a flag each frame until the callback
	/// has delivered the sprite; if the callback never fires, the coroutine never ends.
	/// </summary>
	IEnumerator LoadSprite(string name,System.Action<Sprite> result)
	{
		yield return 0;
		bool loop = true;
		LoadAssetBundle.instance.LoadSprite(name, iconsprite => {
			result(iconsprite);
			loop = false;
		});
		while(loop)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// 衣装を再取得し、情報をセットする。
	/// </summary>
	IEnumerator GetAvaterDetail (int id, System.Action<CIMstClothing> result)
	{
		// Same polling pattern as LoadSprite: one frame first, then wait for the shop callback to
		// deliver the clothing detail.
		yield return 0;
		bool loop = true;
		var shop = new CShop ();
		shop.getClothingDetail (this, id, (detail) => {
			result (detail);
			loop = false;
		});
		while (loop) {
			yield return 0;
		}
	}

	//アバター着用状態チェック
	IEnumerator ChkAvater(int id, System.Action<bool> result)
	{
		var closet = new CCloset();
		bool loop = true;
		// Reports true when a clothing entry with this id is in the list fetched with these filter
		// arguments.
		closet.GetClothingList(this, 0, 0, 0, 1, (clotions) => {
			bool isSpecial = clotions.Exists(a=>a.id == id);
			result(isSpecial);
			loop = false;
		});
		while(loop)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// Waits for the profile callback and hands the profile on; callers read main_character_id and
	/// the currency fields from it.
	/// </summary>
	IEnumerator GetUserProfile(System.Action<CIUserProfile> result)
	{
		var user = new CUser();
		bool loop = true;
		user.getUserProfile(this, (profile) => {
			result(profile);
			loop = false;
		});
		while(loop)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// Reports the status of the user's mission record for this shop item and character, or -1 when
	/// no record exists.
	/// </summary>
	IEnumerator CheckMissionAvater(CIMstShop detail,int charaId,System.Action<int> result){
		var user = new CUser ();
		bool loop = true;
		user.GetUserMission (this, detail.shop_id,charaId, (missionItem) => {
			if(missionItem == null)
			{
				result(-1);
			}else{
				result(missionItem.status);
			}
			loop = false;
		});
		while (loop) {
			yield return 0;
		}

	}

	IEnumerator CheckHaveAvater (CIMstShop detail, System.Action<bool> result)
	{
		bool loop = true;
		var clo = new CCloset ();
		// Compares the shop row's id with the clothing ids in the list fetched with these filter
		// arguments.
		clo.GetClothingList (this, 0, 0, 1, 0, (clothings) => {
			if(clothings.Exists(a=>a.id == detail.id)){
				result(true);
			}else{
				result(false);
			}
			loop = false;
		});
		while (loop) {
			yield return 0;
		}
	}

	IEnumerator CheckWearAvater (int id, System.Action<bool> result)
	{
		bool loop = true;
		var clo = new CCloset ();
		// Same check with different filter arguments; the caller passes the shop row id and treats
		// a match as worn.
		clo.GetClothingList (this, 2, 0, 0, 0, (clothings) => {
			if(clothings.Exists(a=>a.id == id)){
				result(true);
			}else{
				result(false);
			}
			loop = false;
		});
		while (loop) {
			yield return 0;
		}
	}

	IEnumerator CheckPresentAvater (int id, System.Action<bool> result)
	{
		bool loop = true;
		var pre = new CPresent ();
		pre.getPresentAllList (this, (presentList) => {
			// Only present entries with status 1 and a matching id count as waiting in the present
			// box.
			if (presentList.Exists(a=>a.id == id && a.status == 1)) {
				result (true);
			} else {
				result (false);
			}
			loop = false;
		},false);
		while (loop) {
			yield return 0;
		}
	}

	/// <summary>
	/// Yields null when the user holds no entry with this id; callers treat null as a count of
	/// zero.
	/// </summary>
	IEnumerator GetItem(int id,System.Action<CIUserItem> result)
	{
		bool loop = true;
		CItem nowItem = new CItem();
		nowItem.getUserItems(this, (items) => {
			var item = items.Find(a=>a.id==id);
			result (item);
			loop = false;
		});
		while(loop)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// Waits for the main character record; callers read id, favorability, story_progress and
	/// game_total_point from it.
	/// </summary>
	IEnumerator GetMainChara(System.Action<CIUserCharacter> result)
	{
		var user = new CUser();
		bool loop = true;
		user.getMainCharacter(this, (cur) => {
			result(cur);
			loop = false;
		});
		while(loop)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// Looks up a shop row by id among recovery items for the favorability point type; yields null
	/// when none matches.
	/// </summary>
	IEnumerator GetMstShopData(int itemId,System.Action<CIMstShop> result)
	{
		CShop shop = new CShop ();
		bool loop = true;
		shop.getGameShopItems (this, (int)FlowParam.item_recovery, (int)FlowParam.point_favorability, 0, (shopResult) => {
			var shopItem = shopResult.Find(a=>a.id==itemId);

			result(shopItem);
			loop = false;
		}, 0);
		while (loop) {
			yield return 0;
		}
	}

	/// <summary>
	/// Compares the price with stars when money_type is 1, and with the sum of free and paid stones
	/// otherwise, then shows the popup; every button only closes it.
	/// </summary>
	void BuyAvatar(CIMstShop Detail, Sprite icon)
	{
		var user = new CUser();
		user.getUserProfile(this, (profile) =>
		{
			int haveMoney = 0;
			if (Detail.money_type == 1)
			{
				haveMoney = profile.money;
			}
			else
			{
				haveMoney = profile.free_stone + profile.paid_stone;
			}
			var popup = UIPopupWindow.Open(string.Format("{0}を購入", name), prefabs.buyAvatarUI);
			var popup_ui = (BuyAvatarUI)popup.GetContent();
			popup_ui.Set(name, icon, Detail, haveMoney);
			if (Detail.money <= haveMoney)
			{
				popup.addCancelButton(null, 0, 0, () =>
				{
					return true;
				});
				popup.addOKButton(null, 0, 0, () =>
				{
					return true;
				});
			}
			else
			{
				popup.addOKButton(null, 0, 0, () =>
				{
					return true;
				});
			}
		});
	}

	/// <summary>
	/// Maps the mission type to a recovery item id (Game 5, Talk 4, Ending 3) and leaves on any
	/// other type, then fetches items, main character, profile, talk points and shop rows in nested
	/// callbacks before deciding between use and purchase.
	/// </summary>
	private void BuyItem(EpisodeManager.eMissionType gameType, CIMstScenarioInfo Mission, Sprite icon)
	{
		int RecoveryItemId = 0;
		if (gameType == EpisodeManager.eMissionType.Game)
		{
			RecoveryItemId = 5;
		}
		else if (gameType == EpisodeManager.eMissionType.Talk)
		{
			RecoveryItemId = 4;
		}
		else if (gameType == EpisodeManager.eMissionType.Ending)
		{
			RecoveryItemId = 3;
		}
		else
		{
			return;
		}

		var RecoveryMaster = DataControllerBase.GetMasterItem(this).Find(a => a.id == RecoveryItemId);

		CItem nowItem = new CItem();
		nowItem.getUserItems(this, (items) =>
		{
			CUser userData = new CUser();
			userData.getMainCharacter(this, (mainChara) =>
			{
				userData.getUserProfile(this, (profile) =>
				{

					//恩恵を取得
					CTalk talk = new CTalk();
					talk.GetCharacterTalkPoint(this, mainChara.id, mainChara.id, (talkPoints) =>
					{
						CIUserTalkPoint talkPoint = null;
						if (talkPoints != null)
						{
							talkPoint = talkPoints[0];
						}
						var RecoveryItem = items.Find(a => a.id == RecoveryItemId);

						//ショップ情報を取得
						var shop = new CShop();
						shop.getGameShopItems(this, (int)FlowParam.item_recovery, (int)FlowParam.point_favorability, 0, (shopResult) =>
						{
							var shopItem = shopResult.Find(a => a.id == RecoveryItemId);

							int Tmp = 0;
							// Tmp is the current value for the mission type, and Mission.value is
							// the target the purchase count aims at.
							int NowLevel = Mission.value;
							int NowCount = 0;
							switch (gameType)
							{
								case EpisodeManager.eMissionType.Game:
									Tmp = mainChara.game_total_point;
									break;
								case EpisodeManager.eMissionType.Talk:
									if (talkPoint != null)
									{
										Tmp = talkPoint.talk_point;
									}
									break;
								case EpisodeManager.eMissionType.Ending:
									Tmp = mainChara.favorability;
									break;
							}

							// A held count above zero goes to the use flow; otherwise a purchase
							// is offered.
							if (RecoveryItem != null)
							{
								NowCount = RecoveryItem.value;
							}
							//アイテムを持っている場合
							if (NowCount > 0)
							{
								// The BuyItemOtherScene object is created once and reused; its
								// init action calls SetMission so the view is rebuilt afterwards.
								if (UseItemOther == null)
								{
									var go = Instantiate(ItemBuyBasePrefab) as GameObject;
									UseItemOther = go.GetComponent<BuyItemOtherScene>();
								}
								Action closeAction = () =>
								{
								};
								Action initAction = () =>
								{
									SetMission();
								};
								UseItemOther.UseItem(RecoveryItemId, closeAction, initAction);
							}
							else
							{
								//所持アイテムがない場合
								//必要な個数を算出する
								if (gameType == EpisodeManager.eMissionType.Game || gameType == EpisodeManager.eMissionType.Ending)
								{
									int i = 0;
									int j = 0;
									// Finds the first quantity from 1 to 99 that reaches the
									// target, stopping early once the cost of that quantity
									// reaches or exceeds the balance; for example Tmp 80, effect
									// 10, target 100 gives 90, then 100, so NowCount is 2; an
									// unreachable target ends at 99.
									for (i = 1; i < 100; i++)
									{
										j = Tmp + (RecoveryMaster.effect_value * i);
										NowCount = i;
										if (j >= Mission.value)
										{
											break;
										}
										else if (shopItem != null)
										{
											// Jewel prices (money_type 2) are compared with free
											// plus paid stones; all others are compared with
											// stars.
											if (shopItem.money_type == 2)
											{
												//ジュエルが足りない
												if (shopItem.money * i >= profile.free_stone + profile.paid_stone)
												{
													break;
												}
											}
											else if (shopItem.money * i >= profile.money)
											{
												//マネーが足りない
												break;
											}
										}
									}


									//アイテム購入ポップアップを表示
									if (shopItem != null)
									{
										string popMesssage = string.Format("{0}を購入します。",RecoveryMaster.name);
										string title = string.Format("{0}を購入", RecoveryMaster.name);
										// Set only by the OK button, so the close handler below
										// ignores a cancel.
										bool success = false;
										//ポップアップを開く
										var popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, popMesssage, string.Empty, prefabs.buyItemUI, () =>
										{
											success = true;
											return true;
										}, null);
										var popup_ui = popup.GetContent() as BuyItemUI;
										// The popup starts at NowCount, and the quantity it
										// returns on close is the one bought.
										popup_ui.Set(RecoveryMaster.name, icon, Tmp, Mission.value, RecoveryItem, RecoveryMaster, shopItem, mainChara, NowCount);
										//ポップアップが閉じた時の処理を登録
										popup.OnCloseAction += (obj) =>
										{
											//キャンセルであれば無処理
											if (success)
											{
												// The close object is the chosen quantity, so the
												// balance is checked again against price times that
												// quantity; for example 3 at 5 jewels needs 15.
												int NowValue = (int)obj;
												int Money = 0;
                                                if(shopItem.money_type == 2)
												{
													Money = profile.free_stone + profile.paid_stone;
													//必要石が足りない場合
													if ((shopItem.money * NowValue) > Money)
													{
														//エラーポップアップ
														UIPopupWindow.OpenTemplate(
															UIPopupWindow.Type.OK,
															title, "ジュエルが足りません。", null,
															null, null);
														return;
													}
												}
												else
												{
													Money = profile.money;
													//必要マネーが足りない場合
													if ((shopItem.money * NowValue) > Money)
													{
														//エラーポップアップ
														UIPopupWindow.OpenTemplate(
															UIPopupWindow.Type.OK,
															title, "スターが足りません。", null,
															null, null);
														return;
													}
												}

												//アイテム購入処理
												List<DataSet> goods = new List<DataSet>();
												var data = new DataSet();
												data.id = shopItem.shop_id;
												data.value = NowValue;
												goods.Add(data);
												shop.buyGameShopItem(this, goods, (shoBuyResult) =>
												{
													if (shoBuyResult != null)
													{
														//購入後、アイテム使用
														CItem item = new CItem();
														item.useItem(this, RecoveryMaster.id, (Constants.ITEM_EFECT_TYPE)RecoveryMaster.effect_type, NowValue, mainChara.id, (result) =>
														{
															// A failed use just rebuilds the view through
															// SetMission.
															if (!result)
															{
																//アイテム使用失敗
																SetMission();
															}
															else
															{

																// Fetches the character and profile again so the
																// result popup can show before and after values; its
																// OK button rebuilds the view.
																userData = new CUser();
																userData.getMainCharacter(this, (AftermainChara) =>
																{
																	userData.getUserProfile(this, (Afterprofile) =>
																	{

																		UIPopupWindow popup2 = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, title, string.Empty, prefabs.GameUseItemUI, () =>
																		{
																			SetMission();
																			return true;
																		}, null);
																		int AfterMoney = 0;
																		if (shopItem.money_type == 2)
																		{
																			AfterMoney = Afterprofile.free_stone + Afterprofile.paid_stone;
																		}
																		else
																		{
																			AfterMoney = Afterprofile.money;
                                                                        }
																		string Mesage = string.Empty;

																		// Game and Ending fill the result content with the
																		// gain in game points or favorability and the
																		// balance in the currency used.
																		if (gameType == EpisodeManager.eMissionType.Game)
																		{
																			Mesage = string.Format("{0}が{1}増えました", "ゲームポイント", AftermainChara.game_total_point - mainChara.game_total_point);

																			var upop = popup2.GetContent() as UseItemUI;
																			upop.SetUseResult(Money, AfterMoney, Mesage, 0,
																							  mainChara.game_total_point,
																							  AftermainChara.game_total_point,
																							  "ゲームポイント",
																							  shopItem.money_type != 2 ? "スター" : "ジュエル");
																			upop.CheckResult(false);
																		}
																		else if (gameType == EpisodeManager.eMissionType.Ending)
																		{
																			Mesage = string.Format("{0}が{1}増えました", "ラブ度", AftermainChara.favorability - mainChara.favorability);

																			var upop = popup2.GetContent() as UseItemUI;
																			upop.SetUseResult(Money, AfterMoney, Mesage, 0,
																							  mainChara.favorability,
																							  AftermainChara.favorability,
																							  "ラブ度",
																							  shopItem.money_type != 2 ? "スター" : "ジュエル");
																		}
																	});
																});
															}
														});
													}
													else
													{
														//等価交換アイテム購入失敗
														//エラーポップアップ
														UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "ミッション", "エラーが発生しました。", null, null, null);
													}
												}, null);
											}
										};
									}
									else
									{
										//ショップ情報が取れない場合エラー
										UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "ミッション", "現在購入できません。", null, null, null);
									}

								}
								else
								{

									//同一画面で、等価交換への導線がないため繰り上げ

									//スペシャルアイテムが所持アイテムである場合
									if (BuyItemOther == null)
									{
										var go = Instantiate(ItemBuyBasePrefab) as GameObject;
										BuyItemOther = go.GetComponent<BuyItemOtherScene>();
									}
									Action closeAction = () =>
									{
									};
									Action initAction = () =>
									{
										SetMission();
									};
									BuyItemOther.BuyItem(4, closeAction, initAction);
								}

							}
						}, 0);
					});
				});
			});
		});
	}

	/// <summary>
	/// Shows the mask and changes its alpha in a straight line to toAlpha over time seconds, then
	/// runs endaction; endaction runs only while CheckScene passes, so a scene that has left stops
	/// the chain.
	/// </summary>
	void MaskFade(float toAlpha,float time,Action endaction = null)
	{
		Image img = prefabs.mask;
		prefabs.mask.gameObject.SetActive(true);
		float nowAlpha = img.color.a;
		if(time != 0)
		{
			// Rate per second; for example 0 to 1 over 0.3 seconds is about 3.33, or about 0.056
			// per frame at 60 frames per second.
			float omomi = (toAlpha - nowAlpha) / time;
			IDisposable update = null;
			// The per-frame subscription disposes of itself once CheckScene fails, so a scene that
			// has left stops being updated.
			update = Observable.EveryUpdate().Subscribe(__ => {
				if (CheckScene()) {
					nowAlpha = nowAlpha + (omomi * Time.deltaTime);
					img.color = new Color (img.color.r, img.color.g, img.color.b, nowAlpha);
				}else{
					if(update != null)
					{
						update.Dispose();
					}
					update = null;
				}
			});

			// After the time has passed, the subscription is stopped and alpha is set exactly to
			// toAlpha, removing the overshoot or shortfall from uneven frame times.
			StartCoroutine(YieldFunction.WaitYieldFunction(time,() =>{
				if(update != null)
				{
					update.Dispose();
				}
				if (CheckScene()) {
					img.color = new Color (img.color.r, img.color.g, img.color.b, toAlpha);
					if(endaction != null)
					{
						endaction();
					}
				}
			}));
		}else{
			// A time of zero sets alpha at once, with no subscription or timer.
			if (CheckScene()) {
				img.color = new Color (img.color.r, img.color.g, img.color.b, toAlpha);
				if(endaction != null)
				{
					endaction();
				}
			}
		}
	}

	/// <summary>
	/// Shows the avatar purchase popup with balances and price; buyOk decides whether OK buys one
	/// unit or sends the player off to earn currency.
	/// </summary>
	void BuyAvater(CIUserProfile UserProfile, CIMstShop shopDetail, CIMstClothing itemDetail, Sprite itemSprite,Action buyAction)
	{
		bool buyOk = false;
		//必要アイテムが
		if (shopDetail.money_type == 2)
		{
			// Equal balance is enough: price 100 with exactly 100 stones sets buyOk.
			if (shopDetail.money <= (UserProfile.free_stone + UserProfile.paid_stone))
			{
				buyOk = true;
			}
			else
			{
				buyOk = false;
			}
		}
		else
		{
			if (shopDetail.money <= (UserProfile.money))
			{
				buyOk = true;
			}
			else
			{
				buyOk = false;
			}
		}
		

		//アバター購入ポップアップを表示
		var popup = UIPopupWindow.Open("購入確認", prefabs.buyAvaterPop);
		//アバター情報の設定
		var popup_ui = popup.GetContent() as BuyShopItemUI;
		popup_ui.SetBuyAvatar(itemDetail.name, itemDetail.sense, shopDetail.money,0,0);
		popup_ui.Height = 330;
		// The popup content is filled through fixed child paths, so these names must match the
		// buyAvaterPop prefab.
		popup_ui.transform.FindChild("ItemList/BuyAvatarInteriorBase/ItemIcon").GetComponent<Image>().sprite = itemSprite;
		//所持通貨、利用通貨の設定
		GameObject BottomMessage = popup_ui.transform.FindChild("BottomMessage").gameObject;
		// money_type 2 shows jewel labels and icons; any other value shows stars.
		if (shopDetail.money_type == 2)
		{
			BottomMessage.transform.FindChild("HavePriceNum").GetComponent<Text>().text = string.Format("{0}個", UserProfile.free_stone + UserProfile.paid_stone);
			BottomMessage.transform.FindChild("NeedPriceNum").GetComponent<Text>().text = string.Format("{0}個", shopDetail.money);
			BottomMessage.transform.FindChild("Txt_NeedPrice").GetComponent<Text>().text = "必要ジュエル";
			BottomMessage.transform.FindChild("Txt_HavePrice").GetComponent<Text>().text = "所持ジュエル";
			BottomMessage.transform.FindChild("Txt_NeedPrice/NeedPriceIcon").GetComponent<Image>().sprite = prefabs.JwelIcon;
			BottomMessage.transform.FindChild("Txt_HavePrice/HavePriceIcon").GetComponent<Image>().sprite = prefabs.JwelIcon;
			popup_ui.transform.FindChild("ItemList/BuyAvatarInteriorBase/PriceIcon").GetComponent<Image>().sprite = prefabs.JwelIcon;
			if (!buyOk)
			{
				BottomMessage.transform.FindChild("Txt_Message1").GetComponent<Text>().text = "ジュエルが足りません。";
				BottomMessage.transform.FindChild("Txt_Message2").gameObject.SetActive(false);
			}
			else
			{
				BottomMessage.transform.FindChild("Txt_Message1").gameObject.SetActive(false);
				BottomMessage.transform.FindChild("Txt_Message2").GetComponent<Text>().text = "アバターを購入しますか？";
			}
		}
		else
		{
			BottomMessage.transform.FindChild("HavePriceNum").GetComponent<Text>().text = string.Format("{0}個", UserProfile.money);
			BottomMessage.transform.FindChild("NeedPriceNum").GetComponent<Text>().text = string.Format("{0}個", shopDetail.money);
			BottomMessage.transform.FindChild("Txt_NeedPrice").GetComponent<Text>().text = "必要スター";
			BottomMessage.transform.FindChild("Txt_HavePrice").GetComponent<Text>().text = "所持スター";
			BottomMessage.transform.FindChild("Txt_NeedPrice/NeedPriceIcon").GetComponent<Image>().sprite = prefabs.StarIcon;
			BottomMessage.transform.FindChild("Txt_HavePrice/HavePriceIcon").GetComponent<Image>().sprite = prefabs.StarIcon;
			popup_ui.transform.FindChild("ItemList/BuyAvatarInteriorBase/PriceIcon").GetComponent<Image>().sprite = prefabs.StarIcon;
			if (!buyOk)
			{
				BottomMessage.transform.FindChild("Txt_Message1").GetComponent<Text>().text = "スターが足りません。";
				BottomMessage.transform.FindChild("Txt_Message2").gameObject.SetActive(false);
			}
			else
			{
				BottomMessage.transform.FindChild("Txt_Message1").gameObject.SetActive(false);
				BottomMessage.transform.FindChild("Txt_Message2").GetComponent<Text>().text = "アバターを購入しますか？";
			}
		}

		popup.addCancelButton(null,0,0, () =>{
			return true;
		});
		//購入可能かどうか
		if(buyOk)
		{
			popup.addOKButton("購入する",0,0, () =>{
				List<DataSet> goods = new List<DataSet> ();
				var data = new DataSet ();
				data.id = shopDetail.shop_id;
				data.value = 1;
				goods.Add (data);
				CEpisode episode = new CEpisode ();
				// A failed purchase shows nothing; only success opens the confirmation, whose OK
				// runs buyAction.
				episode.buyMissionItem (this, goods, buyResult => {
					if (buyResult)
					{
						//購入成功
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "購入確認", string.Format("{0}を購入しました。", itemDetail.name), null, () =>
						{
							buyAction();
							return true;
						}, null);
					}
				});
				// Returning true closes the confirmation popup while the purchase request is still
				// running.
				return true;
			});
		}else{
			//購入不可
			if(shopDetail.money_type == 2)
			{
				// When the balance is short, jewel prices lead to the jewel shop and star prices
				// lead to the minigame top.
				popup.addOKButton("ショップに行く",0,0,()=>{
					SceneManager.instance.ChangeScene(SceneList.eScene._ShopJewel,Core.Scene.ChangeSceneManager.eChangeType.Fade);
					return true;
				}).SetFontSize(20);
			}else{
				popup.addOKButton("ミニゲームへ行く",0,0,()=>{
					SceneManager.instance.ChangeScene(SceneList.eScene._MiniGame_Top,Core.Scene.ChangeSceneManager.eChangeType.Fade);
					return true;
				}).SetFontSize(20);
			}
		}
	}
}
