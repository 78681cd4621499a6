/*
 * Builds the event story mission screen when SetMission is called. It fades a mask in, asks
 * EpisodeManager whether the current mission is cleared and what type it is, then starts one of
 * three coroutines: a costume mission layout, a mini-game score mission layout, or a cleared-game
 * panel. Each coroutine fades the mask out when it finishes. The coroutines collect server data
 * through small wait helpers, each of which starts a callback request and checks a local flag
 * every frame, so the steps run strictly one after another. The purchase flows (BuyAvater for
 * costumes, BuyItem for score items) chain further callbacks and call SetMission again, which
 * rebuilds the screen from fresh data. Every path shares the mask, the header and the bottom bar,
 * and each fade first checks that the scene is still current.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class EventStoryMissionManager : EventSceneManagerBase
{
	/// <summary>
	/// Seconds each mask fade takes. MaskFade spreads the alpha change evenly over this time, so a
	/// fade from 0 to 1 moves alpha by about 3.3 per second.
	/// </summary>
	private const float FADE_SPEED = 0.3f;
	
	/// <summary>
	/// Holds the panel templates and popup contents in one serialized block. SetMission hides three
	/// of these panels first, and each create coroutine reactivates only the panel it fills.
	/// </summary>
	[SerializeField] private Prefabs prefabs;
	
	public Image CharaImg;
	public Image BackImg;
	public Image MissionImg;
	
	/// <summary>
	/// CharaImages, CharaBacks and MissionImges are indexed by main character id minus one. They
	/// must be ordered by character id starting at 1, and be at least as long as the highest id in
	/// use.
	/// </summary>
	public Sprite[] CharaImages;
	public Sprite[] CharaBacks;
	public Sprite[] MissionImges;
	/// <summary>
	/// Found by the child name "Content" in SetMission. The costume mission panel is re-parented
	/// under it, so SetMission has to run before CreateAvaterMission.
	/// </summary>
	private Transform content;
	
	public GameObject ItemBuyBasePrefab;
	
	// Scene情報
	private EventStoryMissionScene StoryMissionScene;
	
	/// <summary>
	/// Template that is instantiated into purchase result popups. The height of its
	/// EventShopInfoPop is added to the popup heights so the extra block fits.
	/// </summary>
	public GameObject InfoPop;
	
    /// <summary>
    /// Shared popup content. Its text, anchor and height are changed before each use, and the last
    /// values set stay until another flow overwrites them.
    /// </summary>
    public CommonPopUp CommonPop;
  
	/// <summary>
	/// These values index m_TextList, and CreateAvaterMission also uses raw numbers that match this
	/// order: 0 is ITEM_COUNT, and 6 through 13 run from SPECIAL_DRESSING to MENS_BUTTON. Inserting
	/// or reordering entries shifts those texts. NUM is last, so its value equals the number of
	/// entries before it.
	/// </summary>
	public enum TEXT_ID
	{
		ITEM_COUNT, //所持数：{0}
		NOW_POINT, //現在の{0}:{1}
		GAME_TOTAL_SCORE, //ゲーム総合スコア
		TO_CLEAR_MISSION, //ミッションクリアまで
		POINT, //pt
		MENS_STORY_NOTE,

		SPECIAL_DRESSING, //ミッション達成報酬アバター着せ替え
		AVATAR_CHANGE, //コス変ボタン
		NORMAL_DRESSING, //ミッションアバター着せ替え
		TITLE_AVATAR_MISSION, //アバター着せ替えミッション
		GET_PRESENT, //プレゼントに受け取った
		SET_CLOSET, //クローゼットで着せ替え
		BUY, //買う
		MENS_BUTTON, //ラインナップへ
		MISSION_DETAIL,
		SPECIAL_ITEM, //報酬アイテム

		//ミッションアイテム購入
		BUY_ITEM,//{0}を使用しますか
		BUY_JEWEL_SHOP,//ジュエルが足りません。\nショップに行きますか？
		GO_JEWEL_SHOP,//ジュエルショップへ
		GO_STAR_SHOP,//スターショップへ
		GO_EVENT_GAME,//イベントゲームへ
		USE_ITEM_Q,//{0}を使用しますか？
		BUY_ITEM_Q,//{0}を追加で購入して使用しますか？
		LACK_JEWEL,//ジュエルがたりません。
		LACK_MONEY,//スターがたりません。
		USE_RESULT,//{0}{1}ptになった！
		JEWEL,//ジュエル
		MONEY,//スター
		MISSION_TITLE,//{0}を使用
		MISSION_ERROR,//Event累計スコアはミッションより高いです。
		MISSION_BUY_ERROR,//Event累計スコアはミッションと同じであり、スコアを上げるアイテムを購入できません。 

		//BuyAvater
		BUY_CONFILM, //購入確認
		NEED_JEWEL, //必要ジュエール
		HAVE_JEWEL, //所持ジュエル
		BUY_AVATAR,//{0}を購入します
		BUY_DECIDE, //購入実行
		BUY_END,//「{0}」を購入しました！\nプレゼントに「{0}」が入りました！　今すぐ変身メガネを付けましょう！！
		EVENT_ITEM_INFO,//購入情報

		NUM,
	}
	
	#region Prefabs
	/// <summary>
	/// Marked Serializable so the inspector can fill this private nested class through the prefabs
	/// field.
	/// </summary>
	[Serializable]
	private class Prefabs
	{
		//Avater
		public EventAvatarMission AvatarMission;
		public EventGameMission GameMission;
		public ClearMission clearMission;
		public EventClearAvatarMission clearAvatarMission;
		public BuyAvatarUI buyAvatarUI;
		public UseMissionItemUI useItemUI;
		public BuyItemUI buyItemUI;
		/// <summary>
		/// The image MaskFade animates. Each fade activates it, and fade-out end actions deactivate
		/// it, so it covers the screen while data loads.
		/// </summary>
		public Image mask;
		
		public BuyShopItemUI buyAvaterPop;

		public Sprite JwelIcon;
		public Sprite StarIcon;
		/// <summary>
		/// BuyItem enlarges this template's Height just before opening a result popup with it, and
		/// restores the height right after.
		/// </summary>
		public UseItemUI GameUseItemUI;
	}



#endregion

    UIEventHeader m_UIHeader = null;
    /// <summary>
    /// Loaded through UIPartsManager on the first read and cached in m_UIHeader, so later reads
    /// reuse the same part.
    /// </summary>
    UIEventHeader mUIHeader
    {
        get
        {
            if (m_UIHeader == null)
            {
                m_UIHeader = (UIEventHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader);
            }
            return m_UIHeader;
        }
        set { }
    }

    UIBottom m_UIBottom = null;
    /// <summary>
    /// Loaded through UIPartsManager on the first read and cached in m_UIBottom. The create
    /// coroutines set its text or destroy it, depending on the branch.
    /// </summary>
    UIBottom mUIBottom
    {
        get
        {
            if (m_UIBottom == null)
            {
                m_UIBottom = (UIBottom)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom);
            }
            return m_UIBottom;
        }
        set { }
    }
	
	

	/// <summary>
	/// Entry point, and also the rebuild step after a purchase or item use. The mission query runs
	/// only inside the fade-in end action, so panels are always built behind a fully opaque mask.
	/// </summary>
	public void SetMission()
	{
        InitText();

		// Has to be assigned before MaskFade starts, because the fade checks CheckScene on this
		// object every frame.
		StoryMissionScene = SceneManager.instance.getNowScene ().GetComponent<EventStoryMissionScene>();

		// The three mission panels are hidden up front so that a rebuild never shows a panel from
		// an earlier state next to the new one.
		content = transform.FindChild("Content");
		prefabs.AvatarMission.gameObject.SetActive(false);
		prefabs.GameMission.gameObject.SetActive(false);
		prefabs.clearAvatarMission.gameObject.SetActive(false);

		mUIHeader.Reload(null);

		// Everything below runs only if the scene is still current when the fade-in ends. Leaving
		// earlier skips the mission lookup entirely.
		MaskFade(1.0f, FADE_SPEED, () =>
		{
			CUser user = new CUser ();
			
			CEvent cEvent = new CEvent();

			// Sprites are chosen by character id, so id 1 uses element 0 of each array. This
			// request is not awaited, and the sprites can arrive after the panels are built.
			cEvent.GetEventMainCharacter(this, EventManager.instance.NowEntryEvent, mainChara =>
			{
				CharaImg.sprite = CharaImages[mainChara.character_id - 1];
				BackImg.sprite = CharaBacks[mainChara.character_id - 1];
				MissionImg.sprite = MissionImges[mainChara.character_id - 1];
			});

			//ミッション
			EpisodeManager.instance.EventChkMission((resultType, episode, scenarioInfos) => {

				Debug.Log("chk mission +++++++++++++ : " + resultType + " : " + EpisodeManager.instance.ChkMissionType(scenarioInfos));
				// For an uncleared mission, Avatar builds the costume panel and EventGame builds
				// the score panel. Talk builds nothing here, so the opaque mask from the fade-in
				// stays in place.
				if(resultType == EpisodeManager.eMissionClearType.NotClear)
				{
					//ミッションは未クリアだがストーリーがクリアしている
					switch (EpisodeManager.instance.ChkMissionType(scenarioInfos))
                    {
					case EpisodeManager.eMissionType.Avatar:
						StartCoroutine(CreateAvaterMission(episode, scenarioInfos));
						break;
					case EpisodeManager.eMissionType.EventGame:
						StartCoroutine(CreateMiniGameMission(episode, scenarioInfos));
						break;
					case EpisodeManager.eMissionType.Talk:
						break;
					}
				}
				else
				{
					//ミッションはクリアしている
					if (EpisodeManager.instance.ChkMissionType(scenarioInfos) == EpisodeManager.eMissionType.Avatar) {
						StartCoroutine(CreateAvaterMission(episode, scenarioInfos));

					} else {
						StartCoroutine(CreateGameClear(episode, scenarioInfos));
					}
				}
			});
		});
        
	}

	/// <summary>
	/// Needs no server data. It shows the clearAvatarMission panel, whose single button starts the
	/// event scenario, removes the bottom bar and fades the mask out.
	/// </summary>
	IEnumerator CreateGameClear(CIMstEpisode episode, List<CIMstScenarioInfo> infos)
	{
		Debug.Log ("CreateGameClear +++++++++++++++++++++++++++++++++++++++++++++++++");
		mUIHeader.SetSubTitleSpr(UIEventHeader.SUB_TITLE.GAME_MISSION);

		var l_Mission = prefabs.clearAvatarMission;
		l_Mission.gameObject.SetActive (true);
		// Scale and anchored position are reset so the panel sits at its parent's origin whatever
		// its layout was in the prefab.
		l_Mission.transform.localScale = Vector3.one;
		l_Mission.GetComponent<RectTransform> ().anchoredPosition3D = Vector3.zero;

		l_Mission.SetNormal(() => {
			EpisodeManager.instance.StartEventScenario(false,null,true);
		});

        UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom);
        mUIBottom = null;

		// The end action ends the screen effect and hides the mask, so the mask stops blocking
		// input only after the fade finishes.
		MaskFade(0.0f, FADE_SPEED, () => {
            SceneManager.instance.EndScreenEffect();
			prefabs.mask.gameObject.SetActive(false);
		});

		yield return 0;
	}
	

	/// <summary>
	/// Resolves two costumes from the scenario infos, waits for their details, thumbnails, the
	/// profile and four status checks, then picks one of three outcomes. It either leaves for the
	/// mission clear scene, shows the cleared panel in place, or shows the panel where each costume
	/// can be bought or collected.
	/// </summary>
	IEnumerator CreateAvaterMission(CIMstEpisode episode,List<CIMstScenarioInfo> infos)
	{

		//男女性　報酬と　ミッション
		var ManPresent = infos.Find(a => a.type == 4);
		var WoManPresent = infos.Find(a => a.type == 5);

		CShop shop = new CShop ();
		var MstShopData = shop.GetMasterShop (this);
		CIMstClothing ItemManDetail = null;
		CIMstClothing ItemWomanDetail = null;
		Sprite ItemManSprite = null;
		Sprite ItemWomanSprite = null;

		// Maps each shop_id to its shop master row. The row's id, not its shop_id, keys the
		// clothing detail, the "thumb_" thumbnail name, and the closet and present checks below.
		var itemManMaster = MstShopData.Find(a => a.shop_id == ManPresent.value);
		var itemWomanMaster = MstShopData.Find(a => a.shop_id == WoManPresent.value);

		CIUserProfile UserProfile = null;

		CIUserCharacterEvent mainChara = null;

        mUIHeader.SetSubTitleSpr(UIEventHeader.SUB_TITLE.AVATAR_MISSION);

		// The main character is fetched first because CheckMissionAvater needs its character_id.
		yield return StartCoroutine(GetMainChara(result =>
		{
			mainChara = result;
		}));

		//コスデータ取得
		yield return StartCoroutine (GetAvaterDetail (itemManMaster.id, result => {
			ItemManDetail = result;
		}));
		yield return StartCoroutine (GetAvaterDetail (itemWomanMaster.id, result => {
			ItemWomanDetail = result;
		}));
		//画像
        yield return StartCoroutine(LoadSprite("thumb_" + itemManMaster.id.ToString(), result =>
        {
            ItemManSprite = result;
        }));

        yield return StartCoroutine(LoadSprite("thumb_" + itemWomanMaster.id.ToString(), result =>
        {
            ItemWomanSprite = result;
        }));
		//ユーザープロフィール
		yield return StartCoroutine (GetUserProfile (result => {
			UserProfile = result;
		}));


		//ミッション達成チェック
		
		var IsClearManCostume = -1;
		var IsClearWoManCostume = -1;
		//男性通知済み
		bool isNoticeMan = false;
		//女性通知済み
		bool isNoticeWoman = false;

		//プレゼント受取チェック
		bool getPresentWomanCos_notClear = false;
		bool getPresentManCos_notClear = false;

		bool getPresentWomanCos_Clear = false;
		bool getPresentManCos_Clear = false;
		
		yield return StartCoroutine (CheckMissionAvater(itemWomanMaster, mainChara.character_id, result => {
			IsClearWoManCostume = result;
		}));
		
		yield return StartCoroutine (CheckMissionAvater(itemManMaster, mainChara.character_id, result => {
			IsClearManCostume = result;
		}));
		
		yield return StartCoroutine (CheckHaveAvater (itemWomanMaster, result => {
			getPresentWomanCos_notClear = result;
		}));
		
		yield return StartCoroutine (CheckHaveAvater (itemManMaster, result => {
			getPresentManCos_notClear = result;
		}));
		
		yield return StartCoroutine (CheckWearAvater (itemWomanMaster.id, result => {
			isNoticeWoman = result;
		}));
		
		yield return StartCoroutine (CheckWearAvater (itemManMaster.id, result => {
			isNoticeMan = result;
		}));
		
		yield return StartCoroutine (CheckPresentAvater(itemWomanMaster.id, result => {
			getPresentWomanCos_Clear = result;
		}));
		
		yield return StartCoroutine (CheckPresentAvater(itemManMaster.id, result => {
			getPresentManCos_Clear = result;
		}));
		

		// Enters the clear branch when a costume's CheckWearAvater flag is set and its record
		// exists, or when either record's status is 1. Example: woman status 0 with worn true
		// enters. Woman status -1 with worn true, and man status 0 with worn false, falls through
		// to the uncleared panel.
		if ((isNoticeWoman && IsClearWoManCostume != -1) || 
		    (isNoticeMan && IsClearManCostume != -1) ||
		    (IsClearWoManCostume == 1 || IsClearManCostume == 1))
		{
	
			//セーブデータ
			if(!CHash.isExistKey("ViewMissionStory_EVENT_"+mainChara.character_id) || CHash.Get<int> ("ViewMissionStory_EVENT_"+mainChara.character_id) != 1)
			{
				ScenarioSaveData saveData = new ScenarioSaveData();
				saveData.Load(0);
                // SelectType is 5 when the woman's worn flag is set and her record exists, and 4
                // otherwise. It is written to save slot 0 before the scene change.
                if (isNoticeWoman && IsClearWoManCostume != -1)
                {
                    saveData.SelectType = 5;
                }
                else
                {
                    saveData.SelectType = 4;
                }
				saveData.Save(0);

                UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);

				EventManager.instance.ChangeSceneToEventMissionClear();

				// Ends the coroutine here, so the closing mask fade at the bottom never runs on
				// this path.
				yield break;
            } else {

                var anpArcGet = prefabs.clearAvatarMission;
                anpArcGet.gameObject.SetActive(true);
                anpArcGet.transform.localScale = Vector3.one;
                anpArcGet.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
	                // The woman's panel is chosen when her worn flag is set or her status is 1,
	                // without the record check used above. Its second action opens the album at
	                // the costume's bonus_id. Otherwise the man's normal panel is shown, and both
	                // first actions replay the event scenario.
	                if (isNoticeWoman || IsClearWoManCostume == 1)
	                {
                		anpArcGet.SetSpectial(ItemWomanDetail.name, m_TextList[6].text, m_TextList[7].text, itemWomanMaster, ItemWomanSprite,
                		                      () =>
	                		{
	                    		EpisodeManager.instance.StartEventScenario(true, null, true);
	                		},
	                		() =>
	                		{
	                    		EpisodeManager.instance.StartAlbum(itemWomanMaster.bonus_id, SceneList.eScene._StoryMission, 0, true);
	                		});
	            } else {
                		anpArcGet.SetNormal(ItemManDetail.name, m_TextList[8].text, m_TextList[7].text, itemManMaster, ItemManSprite, () => {
                    		EpisodeManager.instance.StartEventScenario(true, null, true);
                		});
	            }
                // The cleared panel removes the bottom bar. The uncleared panel below keeps the
                // bar and sets its text instead.
                UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom);
                mUIBottom = null;
            }
		}
		else
		{
			
			//演出
			var mission = prefabs.AvatarMission.GetComponent<EventAvatarMission>();
			mission.gameObject.SetActive(true);
			mission.transform.SetParent(content);
			mission.transform.localScale = Vector3.one;
			mission.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			
			mission.SetIcon(ItemWomanSprite);
			mission.SetName(ItemWomanDetail.name);

	        // When the costume is obtained (in the present list or the closet) and its record
	        // exists, the button leads to collecting it. Otherwise the slot shows a buy button.
	        if ((getPresentWomanCos_Clear || getPresentWomanCos_notClear) && IsClearWoManCostume != -1)
	        {
	            mission.SetSpectial(ItemWomanDetail.name, m_TextList[6].text, m_TextList[7].text, itemWomanMaster, ItemWomanSprite, m_TextList[0].text,
	                                () =>
	            {
	                // A status 1 present entry takes precedence and gives an OK-only popup leading
	                // to the Present scene. Otherwise the costume is already in the closet, and a
	                // CANCEL_OK popup offers the closet.
	                if (getPresentWomanCos_Clear)
	                {
	                    UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, m_TextList[9].text,
	                                                                     string.Format(m_TextList[10].text, ItemWomanDetail.name), null,
	                                                                     () =>
	                    {
	                        SceneManager.instance.ChangeScene(SceneList.eScene._Present,
	                                                          Core.Scene.ChangeSceneManager.eChangeType.Fade,
	                                                          SceneManager.ChangeType.ALLDestory, true);

	                        return true;
	                    }, null);
	                    // The mission panel's act flag is reset once the popup has opened, and
	                    // this happens in every popup path of this panel.
	                    popup.OnOpenAction += () =>
	                    {
	                        mission.ResetActFlg();
	                    };
	                }
	                else
	                {
	                    UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, m_TextList[9].text,
	                                                                     string.Format(m_TextList[11].text, ItemWomanDetail.name), null, () =>
	                    {

	                        // Stores the costume id followed by ",1" under AVATER_MISSION_ID
	                        // before switching to the closet; for example, id 1234 is stored as
	                        // "1234,1".
	                        CHash.Add(chash_key.AVATER_MISSION_ID, ItemWomanDetail.id + ",1");

	                        SceneManager.instance.ChangeScene(SceneList.eScene._closet, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);

	                        return true;
	                    }, null);
	                    popup.OnOpenAction += () =>
	                    {
	                        mission.ResetActFlg();
	                    };
	                }
	            });
	        }
			else
			{
				mission.SetSpectial(ItemWomanDetail.name, m_TextList[6].text, m_TextList[12].text, itemWomanMaster, ItemWomanSprite, m_TextList[0].text,
				              () => {

					// A completed purchase calls SetMission, which rebuilds the whole screen.
					// Opening the purchase popup resets the panel's act flag.
					BuyAvater(UserProfile, itemWomanMaster, ItemWomanDetail, ItemWomanSprite, () => {
						SetMission();
					}, () => {
						mission.ResetActFlg();
					});
					
				});
	            // When the man's mission record exists, the woman's special slot is set to state
	            // false.
	            if (IsClearManCostume != -1)
	            {
		            mission.SetSpectialState(false);
	            }
			}
			
			// Same routing as the woman's slot, this time for the man's costume in the normal
			// slot.
			if ((getPresentManCos_Clear || getPresentManCos_notClear) && IsClearManCostume != -1)
			{
				mission.SetNormal(ItemManDetail.name, m_TextList[8].text, m_TextList[7].text, itemManMaster, ItemManSprite, m_TextList[0].text,
				                  ()=>{
					if (getPresentManCos_Clear)
					{
						UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, m_TextList[9].text, string.Format(m_TextList[10].text, ItemManDetail.name), null, ()=>{
							SceneManager.instance.ChangeScene(SceneList.eScene._Present,
							                                  Core.Scene.ChangeSceneManager.eChangeType.Fade,
							                                  SceneManager.ChangeType.ALLDestory, true);

							return true;
						}, null);
						popup.OnOpenAction += ()=>{
							mission.ResetActFlg();
						};
					}
					else
					{
						UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, m_TextList[9].text, string.Format(m_TextList[11].text, ItemManDetail.name), null, ()=>{
							
							CHash.Add(chash_key.AVATER_MISSION_ID, ItemManDetail.id + ",1");

							SceneManager.instance.ChangeScene(SceneList.eScene._closet, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);

							return true;
						}, null);
						popup.OnOpenAction += ()=>{
							mission.ResetActFlg();
						};
					}
				});
			}
			else
			{
				mission.SetNormal(ItemManDetail.name, m_TextList[8].text, m_TextList[12].text, itemManMaster, ItemManSprite, m_TextList[0].text,
				              () => {
					
					BuyAvater(UserProfile, itemManMaster, ItemManDetail, ItemManSprite, () => {
						SetMission();
					}, ()=>{
						mission.ResetActFlg();
					});
				})
					;
                // The mirror of the rule above: when the woman's record exists, the man's normal
                // slot is set to state false.
                if (IsClearWoManCostume != -1)
                {
                    mission.SetNormalState(false);
                }
			}

			mUIBottom.SetText(BottomTextList.eEventBottonMesID.EVENT_AVATER_MISSION);

			Sprite thumbBg = null;

			mission.SetMensButton(()=>{
				UIPopupWindow popup = UIPopupWindow.OpenTemplate (UIPopupWindow.Type.CLOSE, m_TextList[13].text, string.Empty, null, null, null);
				popup.SetContent(popup.UIContentParts.UIPopImage);
				var image = popup.GetContent() as UIPopupImage;
				image.SetImage(thumbBg);
			});
		}

		// This closing fade runs for both in-place branches. It hides the mask and ends the screen
		// effect once alpha reaches 0.
		MaskFade (0.0f, FADE_SPEED, ()=>{
			prefabs.mask.gameObject.SetActive(false);
			SceneManager.instance.EndScreenEffect ();
		});
	
		yield return 0;
	}

	
	IEnumerator CreateMiniGameMission (CIMstEpisode episode, List<CIMstScenarioInfo> infos)
	{
		// The value of the type 11 info entry is the game_mission_event_id used to query the
		// mission event rows below.
		var Mission = infos.Find (a => a.type == 11);

        mUIHeader.SetSubTitleSpr(UIEventHeader.SUB_TITLE.GAME_MISSION);

		var mission = prefabs.GameMission;
		mission.gameObject.SetActive(true);
		mission.Init(m_TextList);
		mission.transform.localScale = Vector3.one;
		mission.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

		//受取アイテムタイプ取得
		var RecoveryItemEffectType = 10;

		var RecoveryMaster = DataControllerBase.GetMasterItem (this).Find (a => a.effect_type == RecoveryItemEffectType);

		CIUserItem RecoveryItem = null;

		yield return StartCoroutine (GetItem (RecoveryItemEffectType, result => {
			RecoveryItem = result;
		}));

		CIUserCharacterEvent mainChara = null;
		
		yield return StartCoroutine (GetMainChara(result =>
		                                                   {
			mainChara = result;
		}));

		CIUserEvent userEvent = null;

		yield return StartCoroutine (GetUserEvent(result =>
		                                         {
			userEvent = result;
		}));

		//復活アイテム
		CIMstShop MstShopData = null;


		// The shop entry comes from game shop list 6 with effect type 10. Its id builds the
		// thumbnail URL, so that list must contain such an entry.
		yield return StartCoroutine (GetMstShopData (RecoveryItemEffectType, result =>
		                                             {
			MstShopData = result;
		}));

		//ショップ画像
		string TumbUrl = AssetBundleManager.instance.MakeThumbUrl (MstShopData.id, 6);

		Sprite ItemSprite = null;

		yield return StartCoroutine (LoadSprite (TumbUrl, result => {
			ItemSprite = result;
		}));

		int MissionPoint = 0;

		// The target score comes from the row matching the user's clear_count, capped at the
		// highest clear_count in the rows. Example: rows 0, 1 and 2 with points 1000, 2000 and
		// 3000 and a user clear_count of 5 give a cap of 2 and a target of 3000.
		List<CIMstGameMissionEvent> points = DataControllerBase.GetMasterGameMissionEvent(this, "game_mission_event_id = " + Mission.value);
		
		if(points != null && points.Count >= 0)
		{
			int maxClearCount = 0;
			foreach(var pointData in points)
			{
				if(pointData.clear_count > maxClearCount)
				{
					maxClearCount = pointData.clear_count;
				}
			}

			int nowClearCount = userEvent.clear_count;
			// The cap keeps players past the last defined stage on that stage's target instead of
			// finding no row.
			if (nowClearCount > maxClearCount) {
				nowClearCount = maxClearCount;
			}
			
			CIMstGameMissionEvent point = points.Find(a => a.clear_count == nowClearCount);
			// When no row has exactly the capped count, MissionPoint stays 0.
			if(point != null)
			{
				MissionPoint = point.mission_point;
			}
		}
	
		var text = string.Format (m_TextList[(int)TEXT_ID.MISSION_DETAIL].text, "Event累計スコア", MissionPoint);

		// The remaining score is the target minus the current total; for example, 3000 − 2200 =
		// 800. The result is negative once the total passes the target.
		mission.SetNormal(text, userEvent.game_total_point, MissionPoint - userEvent.game_total_point, () => {
			EventManager.instance.ChangeSceneToEventGameTop();
		});

		// The special slot's buy button runs BuyItem as an EventGame mission, which buys or uses
		// the item with effect type 10.
		mission.SetSpecial (RecoveryMaster.name,
		                    m_TextList[(int)TEXT_ID.SPECIAL_ITEM].text,
		                    m_TextList[(int)TEXT_ID.BUY].text,
		                    MstShopData, ItemSprite, () => {
			
			BuyItem (EpisodeManager.eMissionType.EventGame, Mission, ItemSprite);
			
		});

		mUIBottom.SetText(BottomTextList.eEventBottonMesID.EVENT_GAME_MISSION);

		MaskFade (0.0f, FADE_SPEED, () => {
			prefabs.mask.gameObject.SetActive(false);
			
			SceneManager.instance.EndScreenEffect ();
		});

		yield return 0;
	}

	/// <summary>
	/// Wait helper: yields one frame, starts the load, then yields each frame until the callback
	/// clears the flag. If the callback never fires, this coroutine and its caller never finish.
	/// </summary>
	IEnumerator LoadSprite (string name, Action<Sprite> result)
	{
		yield return 0;
		
		bool loop = true;
		
		LoadAssetBundle.instance.LoadSprite (name, iconsprite => {
			result (iconsprite);
			loop = false;
		});

		while (loop) {
			yield return 0;
		}
	}
	
	/// <summary>
	/// Same wait pattern, around the clothing detail request for one clothing id.
	/// </summary>
	IEnumerator GetAvaterDetail (int id, Action<CIMstClothing> result)
	{
		yield return 0;
		
		bool loop = true;
		
		CShop shop = new CShop();
		
		shop.getClothingDetail(this, id, detail =>
		                       {
			result(detail);
			loop = false;
		});
		
		while (loop) {
			yield return 0;
		}
	}

	IEnumerator ChkAvater (int id, Action<bool> result)
	{
		CCloset closet = new CCloset ();
		
		bool loop = true;
		
		closet.GetClothingList (this, 0, 0, 0, 1, clotions => {
			
			var isClear = clotions.Exists(a => a.id == id);
			
			result(isClear);
			loop = false;
		});
		
		while (loop) {
			yield return 0;
		}
	}

	/// <summary>
	/// Starts the request with no initial frame wait. If the callback fires at once, the loop is
	/// skipped and the coroutine ends in the same frame.
	/// </summary>
	IEnumerator GetUserProfile (Action<CIUserProfile> result)
	{
		CUser user = new CUser ();
		
		bool loop = true;
		
		user.getUserProfile (this, profile => {
			result (profile);
			
			loop = false;
		});
		
		while (loop) {
			yield return 0;
		}
	}

	/// <summary>
	/// Turns a null mission record into -1, and otherwise passes the record's status through
	/// unchanged.
	/// </summary>
	IEnumerator CheckMissionAvater (CIMstShop detail, int charaId, Action<int> result)
	{
		CEvent cevent = new CEvent ();
		
		bool loop = true;
		
		cevent.GetUserMission (this, detail.shop_id, EventManager.instance.NowEntryEvent, charaId, missionItem => {
			if (missionItem == null) {
				result (-1);
			} else {
				result (missionItem.status);
			}
			loop = false;
		});
		
		while (loop) {
			yield return 0;
		}
	}

	/// <summary>
	/// Requests the closet list with all filter arguments set to 0, and reports true when any
	/// entry's id equals the shop row's id.
	/// </summary>
	IEnumerator CheckHaveAvater (CIMstShop detail, Action<bool> result)
	{
		bool loop = true;

		CCloset clo = new CCloset();

		clo.GetClothingList(this, 0, 0, 0, 0, (clothings) => {

			if (clothings.Exists(a => a.id == detail.id)) {
				result (true);
			} else {
				result (false);
			}
			loop = false;
		});

		while (loop) {
			yield return 0;
		}
	}

	/// <summary>
	/// Same closet lookup with 2 as the first argument. Only the presence of the id decides the
	/// result; the status is only logged.
	/// </summary>
	IEnumerator CheckWearAvater (int id, Action<bool> result)
	{
		bool loop = true;

		CCloset clo = new CCloset();

		clo.GetClothingList(this, 2, 0, 0, 0, (clothings) => {

			if (clothings.Exists(a => 
			                     a.id == id
			)) {
				Debug.Log("wear !!!!!!! : " + id + " : " + clothings.Find(item => item.id == id).status);
				result (true);
			} else {
				result (false);
			}
			loop = false;
		});
		
		while (loop) {
			yield return 0;
		}
	}

	/// <summary>
	/// True only when a present entry has this id and status 1. A matching id with any other status
	/// gives false.
	/// </summary>
	IEnumerator CheckPresentAvater (int id, Action<bool> result)
	{
		bool loop = true;

		CPresent pre = new CPresent ();

		pre.getPresentAllList (this, (presentList) => {
			
			if (presentList.Exists (a => a.id == id && a.status == 1)) {
				result (true);
			} else {
				result(false);
			}
			loop = false;
		},
		                       false);
		while (loop) {
			yield return 0;
		}
	}

	/// <summary>
	/// Returns the first user item with the given effect type, or null when none is held.
	/// </summary>
	IEnumerator GetItem (int effect_type, Action<CIUserItem> result)
	{
		bool loop = true;
				
		CItem nowItem = new CItem ();
		nowItem.getUserItems (this, (items) => {
			
			var item = items.Find (a => a.effect_type == effect_type);
			
			result (item);
			
			loop = false;
			
		});
		
		
		while (loop) {
			yield return 0;
		}
	}

	IEnumerator GetMainChara (Action<CIUserCharacterEvent> result)
	{
		CEvent cEvent = new CEvent();
		bool loop = true;		
		cEvent.GetEventMainCharacter(this, EventManager.instance.NowEntryEvent, MainChara =>
		{
			result(MainChara);
			loop = false;
		});
		while(loop)
		{
			yield return 0;
		}
	}

	IEnumerator GetUserEvent (Action<CIUserEvent> result)
	{
		CEvent cEvent = new CEvent();
		bool loop = true;		
		cEvent.GetEventUser(this, EventManager.instance.NowEntryEvent, MainChara =>
		                                          {
			result(MainChara);
			loop = false;
		});
		while(loop)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// Returns the first entry in game shop list 6 with the given effect type, or null when none
	/// matches.
	/// </summary>
	IEnumerator GetMstShopData(int effectType, Action<CIMstShop> result)
	{
		CShop shop = new CShop ();
		
		bool loop = true;
		
		shop.getGameShopItems (this, 6, 0, 0, shopResult => {
			
			
			var shopData = shopResult.Find(a => a.effect_type == effectType);
			
			result(shopData);
			
			loop = false;
		},0);
		
		while (loop) {
			yield return 0;
		}
	}

	private void BuyAvatar(CIMstShop Detail, Sprite icon)
	{
		CUser user = new CUser ();

		user.getUserProfile (this, (profile) => {

			var havePrice = 0;

			if(Detail.money_type == 1)
			{
				havePrice = profile.money;
			}else {
				havePrice = profile.free_stone + profile.paid_stone;
			}
			var popup = UIPopupWindow.Open(string.Format(m_TextList[(int)TEXT_ID.BUY_ITEM].text, name), prefabs.buyAvatarUI);

			var uiContet = (BuyAvatarUI)popup.GetContent();
			uiContet.Set(name, icon, Detail, havePrice);

			if(Detail.money <= havePrice)
			{
				popup.addCancelButton(null, 0, 0, () => true);
				popup.addOKButton(null, 0, 0, () => true);
			}else {
				popup.addOKButton(null, 0, 0, () => true);
			}
		});
	}

	//新
	private void BuyItem(EpisodeManager.eMissionType gameType, CIMstScenarioInfo Mission, Sprite icon)
	{
		// Maps the mission type to an effect type (EventGame to 10, Ending to 3). For any other
		// type it returns without showing anything.
		var RecoveryItemEffectType = 0;

			
		if (gameType == EpisodeManager.eMissionType.EventGame) {
			RecoveryItemEffectType = 10;
		} 
		else  if (gameType == EpisodeManager.eMissionType.Ending) {
			RecoveryItemEffectType = 3;
		}
		else {
			return;
		}
		
		// The master item's id is later used to find the held count in the user items and the
		// matching shop entry.
		var RecoveryMaster = DataControllerBase.GetMasterItem (this).Find (a => a.effect_type == RecoveryItemEffectType);
		
		CItem nowItem = new CItem ();
		
		// Nested requests run in order: user items, event user, main character, profile, then game
		// shop list 6. Every popup below reads values captured in these callbacks.
		nowItem.getUserItems (this, items => {
			
			
			CUser userData = new CUser ();

			CEvent cEvent = new CEvent();
			cEvent.GetEventUser(this, EventManager.instance.NowEntryEvent, userMain =>
            {
				cEvent.GetEventMainCharacter(this, EventManager.instance.NowEntryEvent, mainChara =>
                {
				    userData.getUserProfile(this, profile =>
				    {
					    var RecoveryItem = items.Find(a => a.id == RecoveryMaster.id);
					
					    CShop shop = new CShop();
					
					    shop.getGameShopItems(this, 6, 0, 0, shopResult =>
                        {
						    // The shop entry is matched on its id against the master item's id.
						    var shopItem = shopResult.Find(a => a.id == RecoveryMaster.id);
	
						    var NowScore = 0;
						    var NowMissionScore = Mission.value;
						    var NowItemNum = 0;

						    if(gameType == EpisodeManager.eMissionType.Game)
						    {
							    NowScore = mainChara.game_point;
						    }
						    //Event
						    else if(gameType == EpisodeManager.eMissionType.EventGame)
						    {
                                NowScore = userMain.game_total_point;

                                // Same capped target computation as CreateMiniGameMission, except
                                // that the fallback when no row matches is Mission.value instead
                                // of 0.
                                List<CIMstGameMissionEvent> points = DataControllerBase.GetMasterGameMissionEvent(this, "game_mission_event_id = " + Mission.value);

                                if (points != null && points.Count >= 0)
                                {
                                    var maxClearCount = 0;
                                    foreach (var pointData in points)
                                    {
                                        if (pointData.clear_count > maxClearCount)
                                        {
                                            maxClearCount = pointData.clear_count;
                                        }
                                    }

                                    int nowClearCount = userMain.clear_count;
                                    if (nowClearCount > maxClearCount)
                                    {
                                        nowClearCount = maxClearCount;
                                    }

                                    CIMstGameMissionEvent point = points.Find(a => a.clear_count == nowClearCount);
                                    if (point != null)
                                    {
                                        NowMissionScore = point.mission_point;
                                    }

                                }
                            }
						    // The held count is the user item's value, or 0 when the item is not
						    // held.
						    if(RecoveryItem != null)
						    {
							    NowItemNum = RecoveryItem.value;
						    }
	
						    //通貨が足りなかったら
						    if(shopItem != null && shopItem.money_type == 2)//石
						    {
							    var havePrice = profile.free_stone + profile.paid_stone;
							
							    var tempMessage = string.Format(m_TextList[(int)TEXT_ID.BUY_ITEM].text, RecoveryMaster.name);
							    CommonPop.SetText (m_TextList[(int)TEXT_ID.BUY_JEWEL_SHOP].text);
							    CommonPop.SetTextAnchor ((TextAnchor)TextAnchor.MiddleCenter);
							if(shopItem.money > havePrice)
							    {
							    	var popup = UIPopupWindow.EventOpenTemplate (UIPopupWindow.Type.CANCEL, tempMessage, string.Empty, true, CommonPop,null,null);
								    popup.addOKButton(m_TextList[(int)TEXT_ID.GO_JEWEL_SHOP].text, 0, 0, () => {
									    SceneManager.instance.ChangeScene(SceneList.eScene._ShopJewel, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
									    return true;
								    }).SetFontSize(20);

									return;
							    }
						    }
						    else
						    {
							    //通貨が足りなかったら
							    var havePrice = profile.money;
							
							    var tempMessage = string.Format(m_TextList[(int)TEXT_ID.BUY_ITEM].text, RecoveryMaster.name);
							    CommonPop.SetText (m_TextList[(int)TEXT_ID.GO_STAR_SHOP].text);
							    CommonPop.SetTextAnchor ((TextAnchor)TextAnchor.MiddleCenter);
							if(shopItem != null && shopItem.money > havePrice)
							    {
							    	var popup = UIPopupWindow.EventOpenTemplate (UIPopupWindow.Type.OK, tempMessage, string.Empty, true, CommonPop,null,null);
								    popup.addOKButton(m_TextList[(int)TEXT_ID.GO_EVENT_GAME].text, 0, 0, () => {
									    EventManager.instance.ChangeSceneToEventGameTop();	
									    return true;
								    }).SetFontSize(20);
									return;
							    }
						    }
						
						    //復活アイテム
						    if(NowItemNum > 0)
						    {
							    var message = string.Format(m_TextList[(int)TEXT_ID.USE_ITEM_Q].text, RecoveryMaster.name);
							    var title = string.Format(m_TextList[(int)TEXT_ID.BUY_ITEM].text, RecoveryMaster.name);

							    bool success = false;

							    var popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, message, null, prefabs.useItemUI, () => {
								    success = true;
								    return true;
							    }, () => {
								    success = false;
								    return true;
							    });
							    // OK sets success and Cancel clears it. Only a successful close
							    // casts obj to int and sends the use request.
							    popup.OnCloseAction += (obj) => {

								    if(success)
								    {
									    int changeNum = (int)obj;
									    CItem useItemTag = new CItem();
									    useItemTag.useItem(this, RecoveryMaster.id, (Constants.ITEM_EFECT_TYPE)RecoveryMaster.effect_type, changeNum, mainChara.character_id, result => {
										
										    // A false result rebuilds the screen at once. A true
										    // result re-fetches data and shows an OK popup whose
										    // action rebuilds the screen.
										    if(!result)
										    {
											    SetMission();
										    }
										    else {
											    
											    userData = new CUser ();
											
											    userData.getMainCharacter(this, AftermainChara => {
													
												    userData.getUserProfile(this, Afterprofile => {
													
													    CTalk talk = new CTalk ();
													
													    talk.GetCharacterTalkPoint (this, mainChara.character_id, mainChara.character_id, (AfttalkPoints) => {
														
														    CIUserTalkPoint talkPodint = null;
														
														    if (AfttalkPoints != null) {
															    talkPodint = AfttalkPoints [0];
														    }
														
														    string message1 = string.Empty;
														
														    var popupMission = UIPopupWindow.OpenTemplate (UIPopupWindow.Type.OK, title, message1, null, () => {
															    SetMission();
															    return true;
														    }, null);
													    });
												    });					
											    });
										    }
									    });
								    }
							    };

							    //ダイアログ内容の設定
							
							    var nowUserCharaData = new CIUserCharacter();
							    // Builds the displayed character name from the master row for the
							    // main character id. Indexing [0] requires that such a row exists.
							    var mst = DataControllerBase.GetMasterCharacter(this, "id = " + mainChara.character_id)[0];
							    nowUserCharaData.last_name = mst.last_name;
							    nowUserCharaData.first_name = mst.first_name;
							
							    var contentUI = popup.GetContent() as UseMissionItemUI;
							    contentUI.Set(RecoveryMaster.name, icon, NowScore, NowMissionScore, RecoveryItem, RecoveryMaster, nowUserCharaData, NowItemNum);
							
						    }else
						    {
							    if(gameType == EpisodeManager.eMissionType.Game || gameType == EpisodeManager.eMissionType.EventGame || gameType == EpisodeManager.eMissionType.Ending)
							    {
								    //一次的に購入数を保存
								    var DecideNum = 0;
								
								    //何個必要かを計算
								    for(int i = 1 ; i < 100 ; i++)
								    {
									    DecideNum = i;
									
									    //通貨が足りなかったら
									    if(shopItem!=null && ((shopItem.money_type == 2 && shopItem.money * i >= (profile.free_stone + profile.paid_stone)) ||
									                          (shopItem.money_type != 2 && shopItem.money * i >= profile.money)))
									    {
										    break;
									    }
								    }
								
								
								    //ショップ商品に登録されている
								    if(shopItem != null)
								    {
									    var message = string.Format(m_TextList[(int)TEXT_ID.BUY_ITEM_Q].text, RecoveryMaster.name);
									    var title = string.Format(m_TextList[(int)TEXT_ID.BUY_ITEM].text, RecoveryMaster.name);
									    bool success = false;
									
									    var popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, message, string.Empty, prefabs.buyItemUI, () => {
										    success = true;
										    return true;
									    }, null);
									
									    var contentUI = popup.GetContent() as BuyItemUI;
									
									    var nowUserCharaData = new CIUserCharacter();
									    var mst = DataControllerBase.GetMasterCharacter(this, "id = " + mainChara.character_id)[0];
									    nowUserCharaData.last_name = mst.last_name;
									    nowUserCharaData.first_name = mst.first_name;
									
									    // DecideNum is handed to the buy popup together with the
									    // current and target scores and the held count.
									    contentUI.Set(RecoveryMaster.name, icon, NowScore, NowMissionScore, RecoveryItem, RecoveryMaster, shopItem, nowUserCharaData, DecideNum);
									
									    // Rechecks the balance against the chosen count. Example:
									    // price 50 × 4 = 200 against 180 stones shows LACK_JEWEL
									    // and stops before any purchase.
									    popup.OnCloseAction += (obj) =>{
										    if(success)
										    {
											    var changValue = (int)obj;
											    var money = 0;
											
											    if(shopItem.money_type == 2)
											    {
												    money = profile.free_stone + profile.paid_stone;
												
												    if(shopItem.money * changValue > money)
												    {
													    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, title, m_TextList[(int)TEXT_ID.LACK_JEWEL].text, null, null, null);
													    return;
												    }
											    }else{
												    money = profile.money;
												
												    if(shopItem.money * changValue > money)
												    {
													    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, title, m_TextList[(int)TEXT_ID.LACK_MONEY].text, null, null, null);
													    return;
												    }
											    }

												// The purchase sends one DataSet whose id is the
												// shop_id and whose value is the chosen count.
												var buyItemList = new List<DataSet>();

												var buyItem = new DataSet();
												buyItem.id = shopItem.shop_id;
												buyItem.value = changValue;
												
												buyItemList.Add(buyItem);

											    //購入
											    shop.buyGameShopItem(this, buyItemList, shoBuyResult =>
											    {
												    // A non-null purchase result leads to using the same
												    // count of the item for the main character.
												    if(shoBuyResult != null)
												    {
													    //アイテム使用
													    CItem useItemTag = new CItem();
													    useItemTag.useItem(this, RecoveryMaster.id, (Constants.ITEM_EFECT_TYPE)RecoveryMaster.effect_type, changValue, mainChara.character_id, result => {
														
														    if(!result)
														    {
															    SetMission();
														    }
														    else {
															
															    userData = new CUser ();
															
															    cEvent = new CEvent();
															
															    cEvent.GetEventUser(this, EventManager.instance.NowEntryEvent, AftermainChara => {
															
															        userData.getUserProfile(this, Afterprofile => {
                                                                        // The template height is raised by the info block's
                                                                        // height just for this popup; the original value is
                                                                        // kept in addHeight.
                                                                        var popupUI = prefabs.GameUseItemUI;
                                                                        var addHeight = popupUI.Height;
                                                                        popupUI.Height += InfoPop.GetComponent<EventShopInfoPop>().Height;
                                                                        var missionPopup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, title, string.Empty, popupUI, () => {
                                                                        SetMission();
																        return true;
															        }, null);
														
                                                                    //演出のためにもう一回通貨を取得
                                                                    var nowMoney = 0;

                                                                    // The balance is read again after the purchase.
                                                                    // Together with money (the balance before the
                                                                    // purchase) it lets the result UI show the change.
                                                                    if (shopItem.money_type == 2)
                                                                    {
                                                                        nowMoney = Afterprofile.free_stone + Afterprofile.paid_stone;
                                                                    }else{
                                                                        nowMoney = Afterprofile.money;
                                                                    }

															        var Str = string.Empty;
														
															        if(gameType == EpisodeManager.eMissionType.EventGame)
															        {
																        // The score gained is the event total after minus
																        // the total before; for example, 3000 − 2200 = 800.
																        Str = string.Format(m_TextList[(int)TEXT_ID.USE_RESULT].text, "Event累計スコア",
                                                                            AftermainChara.game_total_point - userMain.game_total_point);

																        var contentUI2 = missionPopup.GetContent() as UseItemUI;
																        contentUI2.SetUseResult(money, nowMoney, Str, 0, userMain.game_total_point, AftermainChara.game_total_point, "Event累計スコア",
                                                                                                shopItem.money_type != 2 ? m_TextList[(int)TEXT_ID.MONEY].text : m_TextList[(int)TEXT_ID.JEWEL].text );

															        contentUI2.CheckResult(false);
																    // The info block is attached under the popup
																    // content. Its action closes the popup and moves to
																    // the event shop top.
																    var infoGO = Instantiate(InfoPop) as GameObject;
																    infoGO.GetComponent<EventShopInfoPop>().SetStatus(m_TextList[(int)TEXT_ID.EVENT_ITEM_INFO].text,
																										() =>{
																											missionPopup.Close();
																											EventManager.instance.ChangeSceneToEventShopTop();
																										});
																    infoGO.transform.SetParent(missionPopup.GetContent().transform, false);
															        }
															        // Restores the shared template's height on every
															        // path, so the next open does not add the info
															        // height twice.
															        popupUI.Height = addHeight;
														    });		
													        });
												        }
													});
												    }else{
													    // A null purchase result shows the MISSION_ERROR
													    // popup and skips the item use.
													    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, m_TextList[(int)TEXT_ID.MISSION_TITLE].text, m_TextList[(int)TEXT_ID.MISSION_ERROR].text, null, null, null);
												    }
											    },
												                null);
										    }

									
									    };
								    }else{
									
									    // With no shop entry for the item, the MISSION_BUY_ERROR
									    // popup opens with no actions attached.
									    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, m_TextList[(int)TEXT_ID.MISSION_TITLE].text, m_TextList[(int)TEXT_ID.MISSION_BUY_ERROR].text, 
										                           null, null, null);
								    }
							    }else{
								    var itemManagerBase = GameObject.Instantiate(ItemBuyBasePrefab) as GameObject;

								    var itemManager = itemManagerBase.GetComponent<BuyItemOtherScene>();
								
								    itemManager.BuyItem(4, () => {
								
								    }, () => {
									    SetMission();
								    });
							    }
						    }
					    }, 0);
				    });
			    });
            });
        });

    }

	/// <summary>
	/// Animates the mask's alpha linearly from its current value to toAlpha over time seconds, then
	/// snaps it to toAlpha and runs endaction. Nothing happens after the scene stops being current,
	/// and endaction is then never run.
	/// </summary>
	private void MaskFade(float toAlpha, float time, Action endaction = null)
	{
		var img = prefabs.mask;
		prefabs.mask.gameObject.SetActive(true);
		var nowAlpha = img.color.a;

		if(time != 0.0f){
			// The per-second alpha step. Example: going from 0 to 1 in 0.3 seconds gives about
			// 3.33, which is roughly 0.056 per frame at 60 fps.
			var omomi = (toAlpha - nowAlpha) / time;

			
			IDisposable update = null;
			
			// Steps alpha every frame. Once CheckScene fails, the subscription disposes itself and
			// the fade stops where it is.
			update = this.UpdateAsObservable().Subscribe(__ => {
				if (StoryMissionScene.CheckScene()) {
					nowAlpha += omomi * Time.deltaTime;
					img.color = new Color (img.color.r, img.color.g, img.color.b, nowAlpha);
				} else {
					if (update != null) {
						update.Dispose ();
					}
					update = null;
				}
			});

			// After time seconds, the per-frame update is stopped and alpha is set exactly to
			// toAlpha, which removes drift from uneven frame times.
			StartCoroutine(YieldFunction.WaitYieldFunction(time, () => {

				if(update != null){
					update.Dispose();
				}

				if(StoryMissionScene.CheckScene())
				{
					img.color = new Color(img.color.r, img.color.g, img.color.b, toAlpha);	

					if(endaction != null)
					{
						endaction();
					}
				}
			}));

		}
		else
		{
			// A time of zero applies the alpha and runs endaction immediately, still only while
			// the scene is current.
			if(StoryMissionScene.CheckScene())
			{
				img.color = new Color(img.color.r, img.color.g, img.color.b, toAlpha);	
				
				if(endaction != null)
				{
					endaction();
				}
			}
		}
	}

	/// <summary>
	/// Shows a confirmation popup for buying one costume. When the balance covers the price, OK
	/// buys it and then runs buyAction. Otherwise OK leads to the jewel shop or to the event game,
	/// depending on the currency.
	/// </summary>
	private void BuyAvater(CIUserProfile UserProfile, CIMstShop shopDetail, CIMstClothing itemDetail, Sprite itemSprite, Action buyAction, Action PopOpenAction)
	{
		bool IsAhaterMoney = false;

		// Affordable means price ≤ balance. Example: price 300 with 250 free and 100 paid stones
		// gives 300 ≤ 350, so it is affordable.
		if (shopDetail.money_type == 2) {
			if(shopDetail.money <= UserProfile.free_stone + UserProfile.paid_stone )
			{
				IsAhaterMoney = true;
			}else{
				IsAhaterMoney = false;	
			}
		} else {
			if (shopDetail.money <= UserProfile.money) {
				IsAhaterMoney = true;	
			} else {
				IsAhaterMoney = false;	
			}
		}

        var Text = m_TextList[(int)TEXT_ID.BUY_CONFILM].text;
        var popup = UIPopupWindow.Open(Text, prefabs.buyAvaterPop);

		// PopOpenAction runs when the popup opens; the caller passes a reset of the panel's act
		// flag.
		popup.OnOpenAction += ()=>{
			PopOpenAction();
		};

		var ui = popup.GetContent () as BuyShopItemUI;

		ui.SetBuyAvatar(itemDetail.name, itemDetail.sense, shopDetail.money, 0, 0);

	    // Fixes the content height at 330 whatever the template's own height is.
	    ui.Height = 330;
		
		(ui.transform.FindChild ("ItemList/BuyAvatarInteriorBase/ItemIcon")).GetComponent<Image> ().sprite = itemSprite;

		// The children below are looked up by fixed path names, so renaming them in the
		// BuyShopItemUI prefab makes these lookups fail.
		GameObject BottomMessage = ui.transform.FindChild ("BottomMessage").gameObject;
		
		if (shopDetail.money_type == 2) {
			// Both the held and the needed amounts are formatted as the number followed by "個".
			BottomMessage.transform.FindChild("HavePriceNum").GetComponent<Text>().text = string.Format("{0}個",(UserProfile.free_stone + UserProfile.paid_stone));
			BottomMessage.transform.FindChild("NeedPriceNum").GetComponent<Text>().text = string.Format("{0}個",shopDetail.money);
			BottomMessage.transform.FindChild("Txt_NeedPrice").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.NEED_JEWEL].text;
			BottomMessage.transform.FindChild("Txt_HavePrice").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.HAVE_JEWEL].text;
			BottomMessage.transform.FindChild("Txt_NeedPrice/NeedPriceIcon").GetComponent<Image>().sprite = prefabs.JwelIcon;
			BottomMessage.transform.FindChild("Txt_HavePrice/HavePriceIcon").GetComponent<Image>().sprite = prefabs.JwelIcon;
			
			ui.transform.FindChild("ItemList/BuyAvatarInteriorBase/PriceIcon").GetComponent<Image>().sprite = prefabs.JwelIcon;
			
			// Exactly one of the two message lines stays visible: the shortage text when the
			// costume is unaffordable, and the purchase text otherwise.
			if (!IsAhaterMoney) {
				BottomMessage.transform.FindChild("Txt_Message1").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.LACK_JEWEL].text;
				BottomMessage.transform.FindChild("Txt_Message2").gameObject.SetActive(false);
			} else {
				BottomMessage.transform.FindChild("Txt_Message1").gameObject.SetActive(false);
				BottomMessage.transform.FindChild("Txt_Message2").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.BUY_AVATAR].text;
			}
		} else {
			BottomMessage.transform.FindChild("HavePriceNum").GetComponent<Text>().text = string.Format("{0}個",UserProfile.money);
			BottomMessage.transform.FindChild("NeedPriceNum").GetComponent<Text>().text = string.Format("{0}個",shopDetail.money);
			BottomMessage.transform.FindChild("Txt_NeedPrice").GetComponent<Text>().text = "必要スター";
			BottomMessage.transform.FindChild("Txt_HavePrice").GetComponent<Text>().text = "所持スター";
			BottomMessage.transform.FindChild("Txt_NeedPrice/NeedPriceIcon").GetComponent<Image>().sprite = prefabs.StarIcon;
			BottomMessage.transform.FindChild("Txt_HavePrice/HavePriceIcon").GetComponent<Image>().sprite = prefabs.StarIcon;

			ui.transform.FindChild("ItemList/BuyAvatarInteriorBase/PriceIcon").GetComponent<Image>().sprite = prefabs.StarIcon;

			if (!IsAhaterMoney) {
				BottomMessage.transform.FindChild("Txt_Message1").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.LACK_MONEY].text;
				BottomMessage.transform.FindChild("Txt_Message2").gameObject.SetActive(false);
			} else {
				BottomMessage.transform.FindChild("Txt_Message1").gameObject.SetActive(false);
				BottomMessage.transform.FindChild("Txt_Message2").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.BUY_AVATAR].text;
			}
		}

		// Cancel is always added, so the popup can be dismissed whatever the balance.
		popup.addCancelButton (null, 0, 0, () => true);
		
		if (IsAhaterMoney) {
			// Buys a count of 1 through buyMissionItem for the current event. On success it shows
			// the result popup, whose OK runs buyAction.
			popup.addOKButton (m_TextList[(int)TEXT_ID.BUY_DECIDE].text, 0, 0, () => {
				var buyItemList = new List<DataSet>();
				
				var buyItem = new DataSet();
				buyItem.id = shopDetail.shop_id;
				buyItem.value = 1;         
				
				buyItemList.Add(buyItem);

				CEvent cEvent = new CEvent();

				cEvent.buyMissionItem(this,EventManager.instance.NowEntryEvent, buyItemList, buyResult => {
					
					if(buyResult)
					{
						var text = string.Format(m_TextList[(int)TEXT_ID.BUY_END].text, itemDetail.name);
						CommonPop.SetText(text);
						// The height is 30 plus the info block's height, so the info block fits
						// below the message.
						CommonPop.SetHeight(30 + InfoPop.GetComponent<EventShopInfoPop>().Height);
						CommonPop.SetTextAnchor ((TextAnchor)TextAnchor.MiddleCenter);

						var popupLastBuy = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, m_TextList[(int)TEXT_ID.BUY_CONFILM].text, string.Empty, 
						                                              CommonPop, () => {
							buyAction ();
							return true;
						}, null);

						// The info block goes under the first child of the popup's ContentRoot,
						// next to the shared CommonPop text.
						var Content = popupLastBuy.transform.FindChild("ContentRoot").GetChild(0);

						var infoGO = Instantiate(InfoPop) as GameObject;
						infoGO.GetComponent<EventShopInfoPop>().SetStatus(
							m_TextList[(int)TEXT_ID.EVENT_ITEM_INFO].text, () => {
							popupLastBuy.Close();
							EventManager.instance.ChangeSceneToEventShopTop();
						});
						infoGO.transform.SetParent(Content, false);
					}
				});
				
				return true;
			});
		} else if(shopDetail.money_type == 2){
			popup.addOKButton ("ショップに\n行く", 0, 0, () => {
				SceneManager.instance.ChangeScene(SceneList.eScene._ShopJewel, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
				return true;
			}).SetFontSize (20);
		}
		else {
			popup.addOKButton (m_TextList[(int)TEXT_ID.GO_EVENT_GAME].text, 0, 0, () => {
				EventManager.instance.ChangeSceneToEventGameTop();	
				return true;
			}).SetFontSize (20);
		}
	}
}
