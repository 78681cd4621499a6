/*
 * Builds and refreshes the item list screen. It gathers the user's items, adds a synthetic
 * story-ticket entry, records the current value of each status an item can affect, and creates one
 * row per item whose effect type has a recorded status. Status values, status labels and result
 * wording sit in three dictionaries keyed by effect type; server callbacks fill them, and the
 * rows, UseItem and SetStatusToBuy read them. UseItem checks limits, sends the use request and, on
 * success, rebuilds everything through ResetItemList before reporting before and after values to
 * the button. The class also tracks the main character's Talk mission points and side stories, and
 * lets only one header action run at a time.
 */
using Constants;
using Core.Base;
using Core.Utility;
using Core.Sound;
using Core.Atlas;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ItemListManager : MonoBehaviour {

    /// <summary>
    /// Effect type and id given to the synthesized story-ticket entry; it matches key 8 in
    /// UserProfileDic, StatusWordList and DoWordList, and selects the special icon URL in GetSprite
    /// and ResetItemListCol.
    /// </summary>
    private const int ItemVariation = 8;

    public int LimitFavolity = 10000;
    public int LimitLovePoint;
    public int LimitGamePoint = 1000000000;

    public GameObject ItemListPrefab;
    public GameObject NoItemBase;
    public GameObject DummyBase;

    /// <summary>
    /// Row count up to which the list stays clamped and the scrollbar is hidden (see SetScrollBar).
    /// </summary>
    int ItemMax = 4;
    int CharacterIconCount;

    private CItem cUserItem;
    private CUser cUserProfile;
    private List<CIUserItem> UserItemList;
    /// <summary>
    /// Maps an effect type to the current value of the status it changes. Keys 1, 2 and 8 come from
    /// the profile, 3 and 4 from the character list, and 9 only during an entered event.
    /// </summary>
    private Dictionary<int, int> UserProfileDic;
    private Dictionary<int, Constants.ITEM_EFECT_TYPE> ItemEffectType;
    public Dictionary<int, string> CharacterNameList = new Dictionary<int, string>();
    private Dictionary<int, string> ItemStatusName;
    public int MainCharacter;
    private int StoryVitality;
    private int GameVitality;
    private int TalkVitality;

    public List<CIUserTalkPoint> TalkPointList = new List<CIUserTalkPoint>();

    /// <summary>
    /// StatusWordList and DoWordList are filled under the same keys as UserProfileDic, so any
    /// effect type with a status value also has its label and result text.
    /// </summary>
    private Dictionary<int, string> StatusWordList = new Dictionary<int, string>();
    private Dictionary<int, string> DoWordList = new Dictionary<int, string>();

    private GameObject Content;
    private int SetSpriteCount;
    private int UserItemCount;

    private Dictionary<int, Sprite> ItemIconDic = new Dictionary<int, Sprite>();
    private Dictionary<int, Sprite> CharaIconDic = new Dictionary<int, Sprite>();

    private CTalk cTalk;
    private CCharacter cCharacter;
    private CEpisode cEpisode;
    private List<EpisodeManager.SideStoryData> SideStoryList = new List<EpisodeManager.SideStoryData>();

    public bool ActionOtherSceneFlg;

    public System.Action EndAction;

    public System.Action UpdateAction;

    private bool TalkFlg;
    private Sprite CharaImage;
    private int ToClearMissonPoint;
    private int TalkMissionPoint;

    private UIHeader m_UIHeader;
    private UIHeader mUIHeader
    {
        get
        {
            if (m_UIHeader == null)
            {
                m_UIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
            }

            return m_UIHeader;
        }
    }
    private UIEventHeader m_UIEventHeader;
    private UIEventHeader mUIEventHeader
    {
        get
        {
            if (m_UIEventHeader == null)
            {
                m_UIEventHeader = (UIEventHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.Normal);
            }

            return m_UIEventHeader;
        }
    }
    private bool ActionFlg;

    /// <summary>
    /// GetItemStatus must run before GetUserProfile because it creates cUserProfile, which
    /// GetUserProfile then uses. Content must be found before MakeItemList parents rows under it.
    /// </summary>
    void Start()
    {
        EndAction = null;

        if(SceneManager.instance.getNowScene().name == "07_Item") {
        GetItemStatus();
        GetUserProfile();
        Content = GameObject.Find("Content");
        MakeItemList();
            SideStoryCheckManager();
        }
    }

    /// <summary>
    /// Creates one row under Content for each item whose effect type has an entry in
    /// UserProfileDic; items without one are skipped and not counted. When nothing is shown, the
    /// screen effect is ended and the guide started here; otherwise GetSprite does this once loaded
    /// icons reach UserItemCount.
    /// </summary>
    private void MakeItemList()
    {
        int count = 0;
        UserItemCount = 0;
        SetSpriteCount = 0;

        if ((UserItemList.Count == 0))
        {
            NoItemBase.transform.FindChild("Text").GetComponent<Text>().text = "所持している\nアイテムはありません。";
            NoItemBase.SetActive(true);

            SceneManager.instance.EndScreenEffect();
            MonoSingleton<UseGuidManager>.instance.StartGuid(UseGuidManager.eGuidId.Item);
        }
        else
        {
            NoItemBase.SetActive(false);

            UserItemList.ForEach(delegate (CIUserItem obj)
	        {
                int id;
                // id here receives the current status value for the effect type, which is passed
                // to the row as its starting state.
                if (UserProfileDic.TryGetValue(obj.effect_type, out id)) {
                    UserItemCount++;

                    GameObject itemObject = Instantiate(ItemListPrefab) as GameObject;
                    itemObject.transform.SetParent(Content.transform);
                    itemObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    itemObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                    itemObject.transform.FindChild("Txt_ItemName").GetComponent<Text>().text = obj.name;
                    itemObject.transform.FindChild("HaveNumBase/HaveNum").GetComponent<Text>().text = obj.value.ToString();
                    itemObject.transform.FindChild("Txt_Content").GetComponent<Text>().text = obj.description;
                    itemObject.transform.FindChild("Txt_Have").GetComponent<Text>().text = "所持数";
					itemObject.transform.FindChild("Btn_Use/Text").GetComponent<Text>().text = "使用する";
                    GetSprite(itemObject.transform.FindChild("ItemIcon").GetComponent<Image>(), obj.id, obj.effect_type);
                    itemObject.transform.FindChild("Btn_Use").GetComponent<item_btn_select>().SetStatus(obj, id, StatusWordList[obj.effect_type], DoWordList[obj.effect_type], StoryVitality, GameVitality, TalkVitality, DummyBase);

                    count++;
                }
	        });
        }

        // Also covers a non-empty list in which no item had a known effect type, so the screen
        // effect still ends.
        if (UserItemCount == 0)
        {
            SceneManager.instance.EndScreenEffect();
            MonoSingleton<UseGuidManager>.instance.StartGuid(UseGuidManager.eGuidId.Item);
        }
		SetScrollBar ();
    }

    /// <summary>
    /// With 3 rows (≤ 4) scrolling is clamped and the bar hidden, but only if an object named
    /// Scrollbar is found; with 5 rows scrolling is elastic.
    /// </summary>
    private void SetScrollBar()
    {
        GameObject ScrollBar = GameObject.Find("Scrollbar");
        if (UserItemCount <= ItemMax)
        {
            if (ScrollBar != null)
            {
                transform.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
                ScrollBar.SetActive(false);
            }
        }
        else
        {
            transform.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;
        }
    }

    /// <summary>
    /// Replaces UserItemList with a fresh list. The sort runs right after both requests are issued,
    /// so it orders only the entries the callbacks have added by then.
    /// </summary>
    private void GetItemStatus()
    {
        cUserItem = new CItem();
        UserItemList = new List<CIUserItem>();
        cUserItem.getUserItems(this, (result) =>
        {
            UserItemList = result;
        });

        CIUserProfile UserProfile = new CIUserProfile();
        cUserProfile = new CUser();
        cUserProfile.getUserProfile(this, (result) =>
        {
            UserProfile = result;

            // Tickets are shown as one item whose count sums free and paid, e.g. 2 free + 1 paid
            // gives value 3; with no tickets no entry is added.
            if ((result.free_ticket + result.paid_ticket) > 0)
            {
                CIUserItem StoryTicket = new CIUserItem();
                StoryTicket.name = "ストーリーチケット";
                StoryTicket.description = "ストーリーチケット1枚につき、本編ストーリー1Episode読み進めることができます。";
                StoryTicket.value = result.free_ticket + result.paid_ticket;
                StoryTicket.id = ItemVariation;
                StoryTicket.effect_type = ItemVariation;
                StoryTicket.effect_value = 1;

                UserItemList.Add(StoryTicket);
            }
        });

        // Ascending by id, computed by subtracting ids.
        UserItemList.Sort(delegate (CIUserItem item1, CIUserItem item2) { return item1.id - item2.id; });
    }

    /// <summary>
    /// Refills the status dictionaries. Keys 1 and 2 take the first element of the talk and game
    /// vitality results, and key 8 takes the story value directly. The cached StoryVitality,
    /// GameVitality and TalkVitality are copied from the dictionary after it is filled.
    /// </summary>
    private void GetUserProfile()
    {
        cTalk = new CTalk();
        UserProfileDic = new Dictionary<int, int>();
        ItemEffectType = new Dictionary<int, Constants.ITEM_EFECT_TYPE>();

        cUserProfile.getUserProfile(this, (result) =>
        {
            if (result != null)
            {
                UserProfileDic[1] = DataCommon.getTalkCurrentData(result.talk_vitality, result.talk_vitality_update)[0];
                StatusWordList[1] = "現在のTalk体力";
                DoWordList[1] = "Talk体力を回復しました";
                ItemEffectType[1] = Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY;

                UserProfileDic[2] = DataCommon.getGameCurrentData(result.game_vitality, result.game_vitality_update)[0];
                StatusWordList[2] = "現在のGame体力";
                DoWordList[2] = "Game体力を回復しました";
                ItemEffectType[2] = Constants.ITEM_EFECT_TYPE.RECOVER_GAME_VITALITY;

                UserProfileDic[8] = DataCommon.getStoryCurrentData(result.story_vitality, result.story_vitality_update);
                StatusWordList[8] = "現在のストーリーチケット数";
                DoWordList[8] = "ストーリーチケットを回復しました";
                ItemEffectType[8] = Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY;

                MainCharacter = result.main_character_id;
                GetEpisodeData(MainCharacter);

                StoryVitality = UserProfileDic[8];
                GameVitality = UserProfileDic[2];
                TalkVitality = UserProfileDic[1];
            }
        });

        TalkPointList = new List<CIUserTalkPoint>();
        // Uses MainCharacter as it stands when the request is made; the profile callback above is
        // what updates it.
        cTalk.GetCharacterTalkPoint(this, MainCharacter, 0, (result) =>
        {
            TalkPointList = result;
        });

        cUserProfile.getCharacterList(this, (result) =>
        {
            if (result != null)
            {
                // Favorability and the love-point limit are taken from the main character's entry,
                // while names are recorded for every character in the result.
                int CharacterIndex = result.FindIndex(chara => chara.id == MainCharacter);
                UserProfileDic[3] = result[CharacterIndex].favorability;
                StatusWordList[3] = "現在のラブ度";
                DoWordList[3] = "カレとのラブ度が上昇しました";
                ItemEffectType[3] = Constants.ITEM_EFECT_TYPE.UP_FAVORABILITY;

                // Talk-point status is per character, so the dictionary holds only 0; UseItem
                // reads the real value from TalkPointList instead.
                UserProfileDic[4] = 0;
                StatusWordList[4] = "現在の親密度";
                DoWordList[4] = "との親密度が上昇しました";
                ItemEffectType[4] = Constants.ITEM_EFECT_TYPE.UP_TALK_POINT;

                result.ForEach(delegate (CIUserCharacter obj)
                {
                    CharacterNameList[obj.id] = obj.last_name + obj.first_name;
                });

                LimitLovePoint = result[CharacterIndex].happy_favorability;
            }
        });

        SetEventUserProfile();
    }

    /// <summary>
    /// Adds key 9 only when an event is active and the user has entered it, so Event Game vitality
    /// items are listed only then.
    /// </summary>
    public void SetEventUserProfile()
    {
        if (EventManager.instance.EventFlg && EventManager.instance.CheckEventEntry())
        {
            CEvent cEvent = new CEvent();
            cEvent.GetEventUser(this, EventManager.instance.NowEntryEvent, (result) =>
            {
                UserProfileDic[9] = result.game_vitality;
                StatusWordList[9] = "現在のEvent Game体力";
                DoWordList[9] = "Event Game体力を回復しました";
                ItemEffectType[9] = Constants.ITEM_EFECT_TYPE.RECOVER_EVENT_GAME_VITALITY;
            });
        }
    }

    /// <summary>
    /// Reads the status before the use, lets CheckVital stop the use or lower the amount, sends the
    /// request, then on success reloads the list and header and reports the new status, remaining
    /// count and old status to ItemBtnUse before invoking ResultMeth.
    /// </summary>
    public void UseItem(int Id, int EffectType, int value, int CharacterId = 0, item_btn_use ItemBtnUse = null, System.Action ResultMeth = null)
    {
        Debug.Log(Id + " : " + value + " : " + CharacterId + " : " + ItemEffectType[EffectType]);

        int BeforeStatus;
        if (ItemEffectType[EffectType] == Constants.ITEM_EFECT_TYPE.UP_TALK_POINT)
        {
            BeforeStatus = TalkPointList.Find(point => point.character_id == CharacterId).talk_point;
        }
        else
        {
            BeforeStatus = UserProfileDic[EffectType];
        }

        // When CheckVital returns true the use is abandoned; its first callback still refreshes
        // the list and the matching header.
        bool VitalCheck = cUserItem.CheckVital(ItemEffectType[EffectType], true, () =>
        {
            ResetItemList();

            if (EventManager.instance.CheckEventSceneNow())
            {
                UIEventHeader UIEventHeader = (UIEventHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.Normal);
                UIEventHeader.Reload();
            }
            else
            {
                UIHeader UIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
                UIHeader.Reload();
            }
        }, (LimitCount, status) =>
        {
            // Lowers the amount to the allowed limit and takes the baseline status from
            // CheckVital, e.g. value 5 with LimitCount 3 sends 3.
            if (LimitCount < value)
            {
                value = LimitCount;
                BeforeStatus = status;
            }
        });
        if (VitalCheck)
            return;

        cUserItem.useItem(this, Id, ItemEffectType[EffectType], value, CharacterId, (result) =>
		{
		if (result == true) {
                ResetItemList();

                if (EventManager.instance.CheckEventSceneNow())
                {
                    UIEventHeader UIEventHeader = (UIEventHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.Normal);
                    UIEventHeader.Reload();
                }
                else
                {
                    UIHeader UIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
                    UIHeader.Reload();
                }

				// Read after ResetItemList, so the count and status reflect the reloaded data; a
				// used-up item is no longer found and reports 0.
				CIUserItem item = UserItemList.Find (item2 => item2.id == Id);
				int itemCount = 0;
				if (item != null) {
					itemCount = item.value;
				}

				int Status = 0;
				if (ItemEffectType [EffectType] == Constants.ITEM_EFECT_TYPE.UP_TALK_POINT) {
					Status = TalkPointList.Find(point => point.character_id == CharacterId).talk_point;
				} else {
					Status = UserProfileDic [EffectType];
				}

				ItemBtnUse.SetResultStatus (Status, itemCount, BeforeStatus);

				ResultMeth.Invoke();
			}
		});
    }

    /// <summary>
    /// Same loading order as Start, but the profile and side-story data are refreshed in any scene,
    /// and rows are rebuilt only on the item screen.
    /// </summary>
    public void ResetItemList()
    {
        DestroyList();
        GetItemStatus();
        GetUserProfile();
        SideStoryCheckManager(); 

        if (SceneManager.instance.getNowScene().name == "07_Item")
        {
            MakeItemList();
        }
    }

    /// <summary>
    /// Coroutine form of the refresh that yields a frame between steps and, if the item with
    /// EffectType exists and its icon is not cached, waits until that icon finishes loading before
    /// reloading the profile. It does not rebuild rows.
    /// </summary>
    public IEnumerator ResetItemListCol(int EffectType = 0)
    {
        DestroyList();
        yield return null;

        GetItemStatus();
        yield return null;

        CIUserItem useItem = UserItemList.Find(item => item.effect_type == EffectType);
        if (useItem != null && !ItemIconDic.ContainsKey(EffectType))
        {
            string ThumbUrl = null;
            int Id = useItem.id;
            bool WaitFlg = false;
            if (EffectType == ItemVariation)
            {
                ThumbUrl = AssetBundleManager.instance.MakeThumbUrl(0, 11, 0, false);
            }
            else
            {
                ThumbUrl = AssetBundleManager.instance.MakeThumbUrl(Id, 6, 0, false);
            }

            Debug.Log("ThumbUrl : " + ThumbUrl + " : " + ItemIconDic.ContainsKey(EffectType));
            LoadAssetBundle.instance.LoadSprite(ThumbUrl, (icon) =>
            {
                ItemIconDic[EffectType] = icon;
                WaitFlg = true;
            });

            while (!WaitFlg)
            {
                yield return null;
            }
        }
        yield return null;

        GetUserProfile();
        yield return null;

        SideStoryCheckManager();
        yield return null;
    }

    /// <summary>
    /// Each DestroyImmediate removes the child at once, so always taking child 0 walks through the
    /// original childCount children without index shifting.
    /// </summary>
    private void DestroyList()
    {
        if (SceneManager.instance.getNowScene().name == "07_Item")
        {
            int itemCount = Content.transform.childCount;
            for (int i = 0; i < itemCount; i++)
            {
                DestroyImmediate(Content.transform.GetChild(0).gameObject);
            }
        }
    }

    /// <summary>
    /// Icons are cached per effect type rather than per item id, so items sharing an effect type
    /// share the first loaded icon. Only icons that are loaded, not cache hits, advance
    /// SetSpriteCount toward UserItemCount.
    /// </summary>
    public void GetSprite(Image img, int Id, int EffectType, int Count=0)
    {
        Sprite icon;
        string ThumbUrl = null;
        if (EffectType == ItemVariation)
        {
            ThumbUrl = AssetBundleManager.instance.MakeThumbUrl(0, 11, 0, false);
        }
        else
        {
            ThumbUrl = AssetBundleManager.instance.MakeThumbUrl(Id, 6, Count, false);
        }

        if (!ItemIconDic.TryGetValue(EffectType, out icon))
        {
            LoadAssetBundle.instance.LoadSprite(ThumbUrl, (icon2) =>
            {
                img.sprite = icon2;
                SetSpriteCount++;
                ItemIconDic[EffectType] = icon2;

                if (SetSpriteCount == UserItemCount)
                {
                    SceneManager.instance.EndScreenEffect();
                    MonoSingleton<UseGuidManager>.instance.StartGuid(UseGuidManager.eGuidId.Item);
                }
            });
        }
        else
        {
            img.sprite = icon;
        }
    }

    /// <summary>
    /// Caches icons per character id. CharacterIconCount counts completed loads only, and
    /// GetIconCount exposes it so callers can tell how many icons have arrived.
    /// </summary>
    public void GetCharacterIcon(Image img, int Id)
    {
        Sprite icon;
        string ThumbUrl = AssetBundleManager.instance.MakeThumbUrl(Id, 99, 0, false);

        if (!CharaIconDic.TryGetValue(Id, out icon))
        {
            LoadAssetBundle.instance.LoadSprite(ThumbUrl, (icon2) =>
            {
                img.sprite = icon2;
                CharacterIconCount++;
                CharaIconDic[Id] = icon2;
            });
        }
        else
        {
            img.sprite = icon;
        }
    }

    public int GetIconCount()
    {
        return CharacterIconCount;
    }

    public class EpData
    {
        public int CharaId { get; set; }
        public EpisodeManager.eMissionType MissionType { get; set; }
    }

    /// <summary>
    /// eMissionType.TalkをEpisodeManagerから引っ張ってきて、Talkがあるか無いか調べる。
    /// </summary>
    public void GetEpisodeData(int CharaId)
    {
        // When the current scenario's mission type is Talk, the flag is set, the popup image is
        // loaded once (only while CharaImage is null) and the mission points are computed.
        EpisodeManager.instance.GetScenarioData((nowEpisode, scenarioInfos) =>
        {
            if (EpisodeManager.instance.ChkMissionType(scenarioInfos) == EpisodeManager.eMissionType.Talk)
            {
                TalkFlg = true;

                if (CharaImage == null)
                {
                    LoadAssetBundle.instance.LoadSprite(string.Format("popup_chara_0{0}0101", MainCharacter), (spr) =>
                    {
                        CharaImage = spr;
                    });
                }

                SetTalkMissonPoint();
            }
        }, false);
    }

    /// <summary>
    /// Talkミッションがあったかどうかを外部用から取れるようにするメソッド
    /// </summary>
    public bool CheckTalkMission()
    {
        return TalkFlg;
    }

    /// <summary>
    /// CharaImageを取得する
    /// </summary>
    public Sprite GetCharaImage()
    {
        return CharaImage;
    }
    
    /// <summary>
    /// 現在の親密度から次の親密度までのターゲットポイントを探してくるところ
    /// </summary>
    private void SetTalkMissonPoint()
    {
        cCharacter = new CCharacter();
        cEpisode = new CEpisode();

        int TalkPoint = 0;
        int ClearPoint = 0;

        cTalk.GetCharacterTalkPoint(this, MainCharacter, MainCharacter, (result) =>
        {
            if (result != null)
            {
                TalkPoint = result[0].talk_point;

                CIUserCharacter CharacterCT = cCharacter.getCharacterInfo(MainCharacter);

                cEpisode.getEpisode(this, MainCharacter, CharacterCT.story_progress, 1, (result2) =>
                {
                    if (result2 != null)
                    {
                        cEpisode.getScenarioInfo(this, result2.scenario_info_id, (result3) =>
                        {
                            if (result3 != null)
                            {
                                result3.ForEach(delegate (CIMstScenarioInfo obj)
                                {
                                    if (obj.type == 7)
                                    {
                                        ClearPoint = obj.value;
                                    }
                                });
                            }
                        });
                    }
                });
            }
        });

        // Uses whatever the nested callbacks have written to the captured locals by the time the
        // outer call returns. For example ClearPoint 50 and TalkPoint 30 give 20 points left.
        ToClearMissonPoint = ClearPoint - TalkPoint;

        TalkMissionPoint = ClearPoint;
    }

    /// <summary>
    /// 最終的にどのくらいのターゲットポイントかを外部から出すメソッド
    /// </summary>
    public int GetPointToClear()
    {
        return ToClearMissonPoint;
    }

    public int GetPointTalkMission()
    {
        return TalkMissionPoint;
    }

    /// <summary>
    /// サイドストーリーに使うのに必要なポイント計算
    /// </summary>
    public int GetRestSideStoryPoint(int chara_id)
    {
        int Point = 0;

        EpisodeManager.SideStoryData SideStory = SideStoryList.Find(Data => Data.CharacterId == chara_id);

        if (SideStory != null)
        {
            Point = SideStory.TalkDetail.side_episode_point;
        }

        return Point;
    }

    private void SideStoryCheckManager()
    {
        SideStoryList = EpisodeManager.instance.SideStoryCheckManager(MainCharacter);
    }

    public bool CheckSideStoryId(int CharaId)
    {
        bool flg = false;
        if (SideStoryList.FindIndex(Data=> Data.CharacterId == CharaId) != -1)
        {
            flg = true;
        }

        return flg;
    }

    /// <summary>
    /// A missing effect type leaves stateVitality at 0, but the word lists are indexed directly, so
    /// the item's effect type must already have labels.
    /// </summary>
    public item_btn_select SetStatusToBuy(item_btn_select Trans, int id, GameObject DummyBase)
    {
        CIUserItem item = UserItemList.Find(item2 => item2.id == id);
        int stateVitality = 0;

        UserProfileDic.TryGetValue(item.effect_type, out stateVitality);

        Trans.SetStatus(item, stateVitality, StatusWordList[item.effect_type], DoWordList[item.effect_type], StoryVitality, GameVitality, TalkVitality, DummyBase);

        return Trans;
    }

    /// <summary>
    /// Runs act only when no other action is in progress and no scene change is under way, and
    /// disables the active header's icons first. ActionOk must be called afterwards, or every later
    /// MainAction is ignored.
    /// </summary>
    public void MainAction(System.Action act)
    {
        if (ActionFlg == false && !SceneManager.instance.IsChange)
        {
            ActionFlg = true;

            if (EventManager.instance.CheckEventSceneNow())
            {
                mUIEventHeader.SetIconState(false);
            }
            else
            {
                mUIHeader.SetIconState(false);
            }

            act();
        }
    }

    public void ActionOk()
    {
        ActionFlg = false;

        if (EventManager.instance.CheckEventSceneNow())
        {
            mUIEventHeader.SetIconState(true);
        }
        else
        {
            mUIHeader.SetIconState(true);
        }
    }
}
