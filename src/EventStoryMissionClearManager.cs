/*
 * Runs the event story mission-clear screen. MissionClear fetches the event's main character and
 * the current episode's scenario data, then works out the mission type and how many earlier
 * episodes shared it. From these it sets up the background, a character model or mini-game sprite,
 * the title colours and a clear voice line. Separately, Update steps a state machine: it waits for
 * the scene change to finish, plays the two title fade animations in turn and shows a tap prompt.
 * On tap it records a clear flag and leaves either into an avatar mission story or back to the
 * event mission scene. The type field is shared: MissionClear sets it and the tap handler sets it
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Base;
using Core.Sound;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

/// <summary>
/// MissionClear is meant to be called once after the prefab is placed, but Update runs from the
/// first frame regardless of it.
/// </summary>
public class EventStoryMissionClearManager : MonoBehaviour
{
    /// <summary>
    /// Scene references assigned in the inspector; GameMain and BackGround are replaced at runtime
    /// by the lookups in MissionClear.
    /// </summary>
    [SerializeField]
    private Prefab prefabs;

    /// <summary>
    /// Never initialised, so it starts at Wait, the enum's first member, which is where the Update
    /// sequence begins.
    /// </summary>
    private EventStoryMissionClearManager.eEventState state;

    /// <summary>
    /// Talk is only a default; MissionClear's scenario callback overwrites it with the checked
    /// type, and the tap handler in Update sets it once more.
    /// </summary>
    private EpisodeManager.eMissionType type = EpisodeManager.eMissionType.Talk;

    /// <summary>
    /// Indexed by character_id - 1 for Game and EventGame missions, so it needs one sprite per
    /// character id, starting at id 1.
    /// </summary>
    public Sprite[] MiniGameCharaImages;

    /// <summary>
    /// Local positions for character_object, indexed by the event main character id minus one, so
    /// ids 1 to 5 are covered; e.g. id 2 places it at x = -0.3.
    /// </summary>
    public Vector3[] _character_object_pos = new Vector3[]
    {
        new Vector3(0.38f, 0f, 0f),
        new Vector3(-0.3f, 0f, 0f),
        new Vector3(0.38f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0.38f, 0f, 0f)
    };

    /// <summary>
    /// Indexed by character_id directly, not minus one: entry 0 is white and ids 1 to 5 take the
    /// five hex colours, so valid ids run from 0 to 5.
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
    /// Voice keys whose {0} is replaced with the character id by string.Format; entry 0 plays on
    /// the first clear of this mission type, entry 1 on the second, and either one at random after
    /// that.
    /// </summary>
    private string[] avatarMissionVoice = new string[]
    {
        "7{0}5101",
        "7{0}5102"
    };

    /// <summary>
    /// Same scheme as the avatar list, used for Talk missions.
    /// </summary>
    private string[] talkMissionVoice = new string[]
    {
        "7{0}5103",
        "7{0}5104"
    };

    /// <summary>
    /// Same scheme again, shared by Game and EventGame missions.
    /// </summary>
    private string[] gameMissionVoice = new string[]
    {
        "7{0}5105",
        "7{0}5106"
    };

    /// <summary>
    /// Only the two scene lookups run directly; the rest happens inside nested callbacks from the
    /// event, episode and asset-loading services.
    /// </summary>
    public void MissionClear()
    {
        // Needs the current scene to have a GameMain child that holds a BG child with a
        // SpriteRenderer.
        prefabs.GameMain = CachedMonoSingleton<SceneManager>.instance.getNowScene().transform.FindChild("GameMain").gameObject;
        prefabs.BackGround = prefabs.GameMain.transform.FindChild("BG").GetComponent<SpriteRenderer>();
        UserStandResource.UserStandResourceData standResData = UserStandResource.GetUserStandData();
        CUser c = new CUser();
        CEvent _CEvent = new CEvent();
        _CEvent.GetEventMainCharacter(this, Core.Base.CachedMonoSingleton<EventManager>.instance.NowEntryEvent, delegate(CIUserCharacterEvent mainChara)
        {
            MonoSingleton<EpisodeManager>.instance.GetScenarioData(delegate(CIMstEpisode ciepisode, List<CIMstScenarioInfo> infos)
            {
                // This type picks the stand-resource table, the voice list, and whether a model or
                // a flat sprite is shown.
                this.type = MonoSingleton<EpisodeManager>.instance.ChkMissionType(infos);
                List<CIMstEpisode> episodes = new List<CIMstEpisode>();
                // Requests the main character's event episodes; the sort and count below read
                // whatever list this callback has assigned to episodes.
                _CEvent.GetEventEpisodeList(this, mainChara.character_id, 12, Core.Base.CachedMonoSingleton<EventManager>.instance.NowEntryEvent, delegate(List<CIMstEpisode> result)
                {
                    episodes = result;
                });
                // Ascending by episode_progress, so the loop below walks the episodes in story
                // order.
                episodes.Sort((CIMstEpisode a, CIMstEpisode b) => a.episode_progress - b.episode_progress);
                int count = 0;
                // Counts earlier episodes of the same mission type by checking the first
                // episode_progress - 1 entries. E.g. clearing progress 4 checks entries 0 to 2; if
                // two of those are also Talk, count is 2 and a random talk voice plays.
                for (int i = 0; i < ciepisode.episode_progress - 1; i++)
                {
                    // Each earlier episode's scenario info is loaded by its scenario_info_id so
                    // ChkMissionType classifies it the same way as the current episode.
                    List<CIMstScenarioInfo> storyList = DataControllerBase.GetMasterScenarioInfo(this, "episode_info_id = " + episodes[i].scenario_info_id);
                    if (MonoSingleton<EpisodeManager>.instance.ChkMissionType(storyList) == this.type)
                    {
                        count++;
                    }
                }
                // None means the scenario could not be classified; the else branch logs an error
                // and returns to My Page.
                if (this.type != EpisodeManager.eMissionType.None)
                {
                    // These defaults stay in place where a case leaves them unset: Game missions
                    // keep a zero position and no model file names.
                    Vector3 BGPos = Vector3.zero;
                    float mainScale = 1f;
                    string mainfile = string.Empty;
                    string mainfile2 = string.Empty;
                    string mainface = string.Empty;
                    string mainface2 = string.Empty;
                    string bg = string.Empty;
                    EpisodeManager.eMissionType missionType = this.type;
                    switch (missionType)
                    {
                        case EpisodeManager.eMissionType.Avatar:
                            // Stand-resource tables are indexed by character_id - 1, so entry 0
                            // belongs to character 1.
                            BGPos = new Vector3(0f, (float)standResData.avatar_mission[mainChara.character_id - 1].posY, 0f);
                            mainScale = Convert.ToSingle(standResData.avatar_mission[mainChara.character_id - 1].scale);
                            mainfile = standResData.avatar_mission[mainChara.character_id - 1].character1;
                            mainfile2 = standResData.avatar_mission[mainChara.character_id - 1].character2;
                            mainface = standResData.avatar_mission[mainChara.character_id - 1].face1;
                            mainface2 = standResData.avatar_mission[mainChara.character_id - 1].face2;
                            bg = standResData.avatar_mission[mainChara.character_id - 1].background;
                            break;
                        // Game and EventGame share the game_mission table and read only scale and
                        // background.
                        case EpisodeManager.eMissionType.Game:
                        case EpisodeManager.eMissionType.EventGame:
                            mainScale = Convert.ToSingle(standResData.game_mission[mainChara.character_id - 1].scale);
                            bg = standResData.game_mission[mainChara.character_id - 1].background;
                            break;
                        case EpisodeManager.eMissionType.Talk:
                            // Unlike Avatar, Talk also reads an x offset for the model position.
                            BGPos = new Vector3((float)standResData.talk_mission[mainChara.character_id - 1].posX, (float)standResData.talk_mission[mainChara.character_id - 1].posY, 0f);
                            mainScale = Convert.ToSingle(standResData.talk_mission[mainChara.character_id - 1].scale);
                            mainfile = standResData.talk_mission[mainChara.character_id - 1].character1;
                            mainfile2 = standResData.talk_mission[mainChara.character_id - 1].character2;
                            mainface = standResData.talk_mission[mainChara.character_id - 1].face1;
                            mainface2 = standResData.talk_mission[mainChara.character_id - 1].face2;
                            bg = standResData.talk_mission[mainChara.character_id - 1].background;
                            break;
                    }
                    // Both title images take the character's colour before Update makes them
                    // visible.
                    this.prefabs.TextAnim.GetComponent<Image>().color = this.EndImageFadeColor[mainChara.character_id];
                    this.prefabs.MissionAnim.GetComponent<Image>().color = this.EndImageFadeColor[mainChara.character_id];
                    // The rest of the layout waits for the background sprite; once it is set,
                    // SpriteSizeToCam resizes it to the camera.
                    CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(bg, delegate(Sprite bgm)
                    {
                        this.prefabs.BackGround.sprite = bgm;
                        this.prefabs.BackGround.GetComponent<SpriteSizeToCam>().SetImageSize();
                        // Next chooses and plays the voice line; it runs only after the model or
                        // the mini-game sprite has been placed.
                        Action Next = delegate
                        {
                            string playSound = string.Empty;
                            EpisodeManager.eMissionType voiceMissionType = this.type;
                            switch (voiceMissionType)
                            {
                                case EpisodeManager.eMissionType.Avatar:
                                    // count is the number of earlier same-type clears: 0 gives the
                                    // first line and 1 the second. 2 or more calls Random.Range(0,
                                    // 2), whose int upper bound is exclusive, so either line can
                                    // play.
                                    if (count == 0)
                                    {
                                        playSound = this.avatarMissionVoice[0];
                                    }
                                    else if (count == 1)
                                    {
                                        playSound = this.avatarMissionVoice[1];
                                    }
                                    else
                                    {
                                        playSound = this.avatarMissionVoice[UnityEngine.Random.Range(0, this.avatarMissionVoice.Length)];
                                    }
                                    break;
                                case EpisodeManager.eMissionType.Game:
                                case EpisodeManager.eMissionType.EventGame:
                                    if (count == 0)
                                    {
                                        playSound = this.gameMissionVoice[0];
                                    }
                                    else if (count == 1)
                                    {
                                        playSound = this.gameMissionVoice[1];
                                    }
                                    else
                                    {
                                        playSound = this.gameMissionVoice[UnityEngine.Random.Range(0, this.gameMissionVoice.Length)];
                                    }
                                    break;
                                case EpisodeManager.eMissionType.Talk:
                                    if (count == 0)
                                    {
                                        playSound = this.talkMissionVoice[0];
                                    }
                                    else if (count == 1)
                                    {
                                        playSound = this.talkMissionVoice[1];
                                    }
                                    else
                                    {
                                        playSound = this.talkMissionVoice[UnityEngine.Random.Range(0, this.talkMissionVoice.Length)];
                                    }
                                    break;
                            }
                            // E.g. character_id 3 turns "7{0}5103" into "735103". Once the sound
                            // info loads, the screen effect is ended and the voice starts.
                            CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo(string.Format(playSound, mainChara.character_id), delegate(SeInfo info)
                            {
                                CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
                                base.StartCoroutine(this.PlaySound(info));
                            });
                        };
                        // Avatar and Talk show a loaded character model under character_object;
                        // every other type gets a flat sprite.
                        if (this.type == EpisodeManager.eMissionType.Avatar || this.type == EpisodeManager.eMissionType.Talk)
                        {
                            // character_object is moved under GameMain and reset to unit scale
                            // before any model is attached to it.
                            this.prefabs.character_object.transform.SetParent(this.prefabs.GameMain.transform);
                            this.prefabs.character_object.transform.localScale = Vector3.one;
                            // The slot position comes from EventManager's main character id, not
                            // from mainChara in the callback.
                            this.prefabs.character_object.transform.localPosition = this._character_object_pos[Core.Base.CachedMonoSingleton<EventManager>.instance.GetMainCharacterID() - 1];
                            CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(mainfile, delegate(Character chara)
                            {
                                chara.transform.SetParent(this.prefabs.character_object.transform);
                                // The model takes the table's scale and position relative to
                                // character_object.
                                chara.transform.localScale = Vector3.one * mainScale;
                                chara.transform.localPosition = BGPos;
                                chara.ChangeFace(mainface);
                                // A second file gives two models that alternate. Both are hidden
                                // first, then ChangeFace shows the first model and swaps them
                                // every 3 seconds.
                                if (!string.IsNullOrEmpty(mainfile2))
                                {
                                    CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(mainfile2, delegate(Character chara2)
                                    {
                                        chara.gameObject.SetActive(false);
                                        chara2.transform.SetParent(this.prefabs.character_object.transform);
                                        chara2.transform.localScale = Vector3.one * mainScale;
                                        chara2.transform.localPosition = BGPos;
                                        chara2.ChangeFace(mainface2);
                                        chara2.gameObject.SetActive(false);
                                        base.StartCoroutine(this.ChangeFace(chara, chara2));
                                    }, true);
                                }
                                // Runs as soon as the first model loads, without waiting for the
                                // second model's load to finish.
                                Next();
                            }, true);
                        }
                        else
                        {
                            // Game missions get a plain sprite object at GameMain's origin, scaled
                            // by the table value.
                            GameObject obj = new GameObject("MiniGameChara");
                            obj.transform.SetParent(this.prefabs.GameMain.transform);
                            obj.transform.localScale = Vector3.one * mainScale;
                            obj.transform.localPosition = BGPos;
                            SpriteRenderer renderer = obj.AddComponent<SpriteRenderer>();
                            renderer.sprite = this.MiniGameCharaImages[mainChara.character_id - 1];
                            Next();
                        }
                    });
                }
                else
                {
                    // For an unclassified type, the screen effect is ended and, after 1 second,
                    // the scene fades to My Page.
                    Debug.LogError("MissionTypeError.");
                    CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
                    base.StartCoroutine(YieldFunction.WaitYieldFunction(1f, delegate
                    {
                        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                    }));
                }
            }, true);
        });
    }

    /// <summary>
    /// Hands the voice to SoundManager's jingle player and finishes after one frame; it does not
    /// wait for playback to end.
    /// </summary>
    private IEnumerator PlaySound(SeInfo voice)
    {
        MonoSingleton<SoundManager>.instance.jinglePlay(voice, 1f, 0.05f);
        yield return 0;
        yield break;
    }

    /// <summary>
    /// If chara is hidden it is shown and chara2 hidden, otherwise the reverse. After 3 seconds it
    /// starts a fresh copy of itself, so the swap repeats while this component keeps running
    /// coroutines.
    /// </summary>
    private IEnumerator ChangeFace(Character chara, Character chara2)
    {
        if (!chara.gameObject.activeInHierarchy)
        {
            chara.gameObject.SetActive(true);
            chara2.gameObject.SetActive(false);
        }
        else
        {
            chara.gameObject.SetActive(false);
            chara2.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(3f);
        base.StartCoroutine(this.ChangeFace(chara, chara2));
        yield break;
    }

    /// <summary>
    /// Each frame advances at most one state. The Start states perform a one-time activation, and
    /// the Wait state after each one polls for the result.
    /// </summary>
    private void Update()
    {
        switch (this.state)
        {
            case EventStoryMissionClearManager.eEventState.Wait:
                // Holds until the scene-change manager is no longer in use, so the titles start
                // only after the transition.
                if (!MonoSingleton<Core.Scene.ChangeSceneManager>.instance.IsUse)
                {
                    this.state = EventStoryMissionClearManager.eEventState.TitleMoveStart;
                }
                break;
            case EventStoryMissionClearManager.eEventState.TitleMoveStart:
                this.state = EventStoryMissionClearManager.eEventState.TitleMoveWait;
                // Activating TextAnim's parent makes the first title visible; its end is polled in
                // the next state.
                this.prefabs.TextAnim.transform.parent.gameObject.SetActive(true);
                break;
            case EventStoryMissionClearManager.eEventState.TitleMoveWait:
                if (this.prefabs.TextAnim.IsEnd)
                {
                    this.state = EventStoryMissionClearManager.eEventState.Title2MoveStart;
                    // TextAnim is hidden 1 second after it reports its end, while the state has
                    // already moved on to the second title.
                    base.StartCoroutine(YieldFunction.WaitYieldFunction(1f, delegate
                    {
                        this.prefabs.TextAnim.gameObject.SetActive(false);
                    }));
                }
                break;
            case EventStoryMissionClearManager.eEventState.Title2MoveStart:
                this.state = EventStoryMissionClearManager.eEventState.Title2MoveWait;
                this.prefabs.MissionAnim.transform.parent.gameObject.SetActive(true);
                break;
            case EventStoryMissionClearManager.eEventState.Title2MoveWait:
                if (this.prefabs.MissionAnim.IsEnd)
                {
                    this.state = EventStoryMissionClearManager.eEventState.TapWait;
                    // The tap prompt appears on entering TapWait, and MissionAnim is hidden a
                    // second later.
                    this.prefabs.TouchAnim.SetActive(true);
                    base.StartCoroutine(YieldFunction.WaitYieldFunction(1f, delegate
                    {
                        this.prefabs.MissionAnim.gameObject.SetActive(false);
                    }));
                }
                break;
            case EventStoryMissionClearManager.eEventState.TapWait:
                if (Input.GetMouseButtonDown(0))
                {
                    MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK2, false, 0, 1f);
                    // SceneEnd is set before the lookups start, so further taps fall through to
                    // the empty SceneEnd case.
                    this.state = EventStoryMissionClearManager.eEventState.SceneEnd;
                    CUser c = new CUser();
                    CEvent _CEvent = new CEvent();
                    _CEvent.GetEventMainCharacter(this, Core.Base.CachedMonoSingleton<EventManager>.instance.NowEntryEvent, delegate(CIUserCharacterEvent mainChara)
                    {
                        // Stores 2 under a key built from the character id, e.g.
                        // MISSION_CLEAR_EVENT_3 for character 3.
                        CHash.Add("MISSION_CLEAR_EVENT_" + mainChara.character_id, 2);
                        MonoSingleton<EpisodeManager>.instance.GetScenarioData(delegate(CIMstEpisode ciepisode, List<CIMstScenarioInfo> infos)
                        {
                            // The type is looked up again instead of reusing the field; only
                            // Avatar missions can lead into a story.
                            this.type = MonoSingleton<EpisodeManager>.instance.ChkMissionType(infos);
                            if (this.type != EpisodeManager.eMissionType.Avatar)
                            {
                                CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMission();
                            }
                            else
                            {
                                // An avatar mission continues into the story named by the first
                                // scenario info whose type is 6, if one exists.
                                CIMstScenarioInfo storyinfo = infos.Find((CIMstScenarioInfo a) => a.type == 6);
                                if (storyinfo != null)
                                {
                                    MonoSingleton<EpisodeManager>.instance.StartEventMissionStory(storyinfo.value, true);
                                }
                                else
                                {
                                    // Without such an entry, the character's ViewMissionStory flag
                                    // is set to 1 and the scene returns to the event mission
                                    // screen. The scene change is requested without waiting for
                                    // the flag callback.
                                    _CEvent.GetEventMainCharacter(this, Core.Base.CachedMonoSingleton<EventManager>.instance.NowEntryEvent, delegate(CIUserCharacterEvent mainchara)
                                    {
                                        CHash.Add("ViewMissionStory_EVENT_" + mainchara.character_id, 1);
                                    });
                                    CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMission();
                                }
                            }
                        }, true);
                    });
                }
                break;
            // Terminal state: Update does nothing further once leaving has started.
            case EventStoryMissionClearManager.eEventState.SceneEnd:
                break;
            default:
                Debug.LogError("state error");
                break;
        }
    }

    /// <summary>
    /// Serialized so these references can be assigned on the prefab in the inspector.
    /// </summary>
    [Serializable]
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

        public GameObject GameMain;

        public GameObject character_object;
    }

    /// <summary>
    /// Listed in the screen's order; Update only ever moves forward through these states, never
    /// back.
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
}
