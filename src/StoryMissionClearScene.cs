/*
 * Plays the mission-clear presentation for the player's main character. UpdateStart_Action gets
 * the main character and then the current scenario. It sets the mission type and counts earlier
 * episodes of the same type, then loads the background, the character art and a clear voice in
 * nested callbacks. The screen effect ends only once the voice is loaded. Update_Action runs a
 * state machine: it shows two title animations after the scene change finishes, then waits for a
 * tap. On the tap it stores a clear flag and either goes to the story mission scene or starts the
 * mission story.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Core.Scene;
using Core.Sound;

/// <summary>
/// ストーリー演出シーン.
/// </summary>
public class StoryMissionClearScene : SceneBase
{

    public override string mSceneName { get { return "04_StoryMissionClear"; } }

    /// <summary>
    /// ステート.
    /// </summary>
    private eEventState state = eEventState.Wait;

    /// <summary>
    /// The load callback sets this, and so does the tap handler. The Next action reads it to choose
    /// which icon and voice to show.
    /// </summary>
    EpisodeManager.eMissionType type = EpisodeManager.eMissionType.Talk;

    /// <summary>
    /// Scene objects set in the inspector. UpdateAction enables the TextAnim and MissionAnim
    /// parents in turn, and Next enables one of the three icons for the current mission type.
    /// </summary>
    [SerializeField]
    private Prefab prefabs;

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
    }

    /// <summary>
    /// Indexed by main character id minus one, and used only for Game missions, which show a sprite
    /// instead of a loaded character model.
    /// </summary>
    public Sprite[] MiniGameCharaImages;

    /// <summary>
    /// Indexed directly by main character id, unlike the resource arrays, which use id minus one.
    /// So character 1 takes the first hex color, at index 1.
    /// </summary>
    private Color[] EndImageFadeColor =
        new Color[]
        {
            Color.white,
            ColorTranslator.FromHtml("#1f3398"),
            ColorTranslator.FromHtml("#FF66BB"),
            ColorTranslator.FromHtml("#FFAA00"),
            ColorTranslator.FromHtml("#00AA55"),
            ColorTranslator.FromHtml("#AA0022"),
        };

    /// <summary>
    /// Voice key formats in which {0} becomes the main character id. The first entry plays on the
    /// first clear of this type, the second on the next one, and either one after that. For
    /// example, character 3 on a first avatar clear gives 735101.
    /// </summary>
    string[] avatarMissionVoice = new string[] { "7{0}5101", "7{0}5102" };
    string[] talkMissionVoice = new string[] { "7{0}5103", "7{0}5104" };
    string[] gameMissionVoice = new string[] { "7{0}5105", "7{0}5106" };

    /// <summary>
    /// Starts the menu BGM with a 0.8 fade while the scene is waiting, and yields once.
    /// </summary>
    public override IEnumerator Wait_Action()
    {
        SoundManager.instance.bgmPlay(BGMID.MENU, 1, fade: 0.8f);

        yield return 0;
    }

    public override void UpdateStart_Action()
    {
        // Layout and asset names for each mission type. Each array is indexed by main character id
        // minus one.
        UserStandResource.UserStandResourceData ResData = UserStandResource.GetUserStandData();

        // ユーザーキャラのデータを見て、そのキャラのクリア背景が見られるよう
        new CUser().getMainCharacter(this, (mainChara) =>
        {
            // The scenario lookup runs inside the main character callback, so every later step
            // needs both results.
            EpisodeManager.instance.GetScenarioData((ciepisode, infos) =>
            {
                type = EpisodeManager.instance.ChkMissionType(infos);

                // Takes the master episodes of type 1 for this character, sorted by
                // episode_progress, so index i holds progress i+1.
                var master = DataControllerBase.GetMasterEpisode(string.Format("character_id = {0} and type = {1}", mainChara.id, "1"));
                master.Sort((a, b) => a.episode_progress - b.episode_progress);

                // Counts earlier episodes with the same mission type as the current one, and this
                // count picks the voice. At current progress 4, master[0] to master[2] are
                // checked, so the list must hold at least progress minus one entries.
                int count = 0;

                for (int i = 0; i < ciepisode.episode_progress - 1; i++)
                {
                    var info = DataControllerBase.GetMasterScenarioInfo(this, "episode_info_id = " + master[i].scenario_info_id);
                    if (EpisodeManager.instance.ChkMissionType(info) == type)
                    {
                        count++;
                    }
                }

                // With no mission type nothing can be shown. The screen effect is ended and the
                // scene returns to My Page after one second.
                if (type == EpisodeManager.eMissionType.None)
                {
                    Debug.LogError("MissionTypeError.");
                    Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
                    StartCoroutine(YieldFunction.WaitYieldFunction(1.0f, () =>
                    {
                        Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                    }));
                    return;
                }
                // These defaults stay if the switch matches no case. Game missions leave the file
                // and face names empty because they show a sprite.
                Vector3 pos = Vector3.zero;
                float Scale = 1f;

                string fileName = string.Empty;
                string fileName2 = string.Empty;
                string faceName = string.Empty;
                string faceName2 = string.Empty;
                string backgroundName = string.Empty;

                switch (type)
                {
                    case EpisodeManager.eMissionType.Avatar:
                        pos = new Vector3(ResData.avatar_mission[mainChara.id - 1].posX, ResData.avatar_mission[mainChara.id - 1].posY, 0f);
                        Scale = System.Convert.ToSingle(ResData.avatar_mission[mainChara.id - 1].scale);
                        fileName = ResData.avatar_mission[mainChara.id - 1].character1;
                        fileName2 = ResData.avatar_mission[mainChara.id - 1].character2;
                        faceName = ResData.avatar_mission[mainChara.id - 1].face1;
                        faceName2 = ResData.avatar_mission[mainChara.id - 1].face2;
                        backgroundName = ResData.avatar_mission[mainChara.id - 1].background;
                        break;
                    case EpisodeManager.eMissionType.Game:
                        pos = new Vector3(ResData.game_mission[mainChara.id - 1].posX, ResData.game_mission[mainChara.id - 1].posY, 0f);
                        Scale = System.Convert.ToSingle(ResData.game_mission[mainChara.id - 1].scale);
                        backgroundName = ResData.game_mission[mainChara.id - 1].background;
                        break;
                    case EpisodeManager.eMissionType.Talk:
                        pos = new Vector3(ResData.talk_mission[mainChara.id - 1].posX, ResData.talk_mission[mainChara.id - 1].posY, 0f);
                        Scale = System.Convert.ToSingle(ResData.talk_mission[mainChara.id - 1].scale);
                        fileName = ResData.talk_mission[mainChara.id - 1].character1;
                        fileName2 = ResData.talk_mission[mainChara.id - 1].character2;
                        faceName = ResData.talk_mission[mainChara.id - 1].face1;
                        faceName2 = ResData.talk_mission[mainChara.id - 1].face2;
                        backgroundName = ResData.talk_mission[mainChara.id - 1].background;
                        break;
                }

                // Both title images are tinted with the main character's color.
                prefabs.TextAnim.GetComponent<Image>().color = EndImageFadeColor[mainChara.id];
                prefabs.MissionAnim.GetComponent<Image>().color = EndImageFadeColor[mainChara.id];

                // All placement waits for the background sprite. The sprite is resized to the
                // camera first.
                Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(backgroundName, (Sprite bg) =>
                {
                    prefabs.BackGround.sprite = bg;
                    prefabs.BackGround.GetComponent<SpriteSizeToCam>().SetImageSize();

                    // Next enables the icon, picks the voice key by count and loads that sound.
                    // Only after the load does it end the screen effect and play the voice, so the
                    // scene is revealed together with the voice.
                    System.Action Next = () =>
                    {
                        string str = string.Empty;
                        switch (type)
                        {
                            case EpisodeManager.eMissionType.Avatar:
                                prefabs.AvatarIcon.SetActive(true);
                                // count 0 plays the first voice and count 1 the second. At 2 or
                                // more, Random.Range with an exclusive int upper bound picks
                                // either one.
                                if (count == 0)
                                {
                                    str = avatarMissionVoice[0];
                                }
                                else if (count == 1)
                                {
                                    str = avatarMissionVoice[1];
                                }
                                else
                                {
                                    str = avatarMissionVoice[Random.Range(0, avatarMissionVoice.Length)];
                                }
                                break;
                            case EpisodeManager.eMissionType.Game:
                                prefabs.GameIcon.SetActive(true);
                                if (count == 0)
                                {
                                    str = gameMissionVoice[0];
                                }
                                else if (count == 1)
                                {
                                    str = gameMissionVoice[1];
                                }
                                else
                                {
                                    str = gameMissionVoice[Random.Range(0, gameMissionVoice.Length)];
                                }
                                break;
                            case EpisodeManager.eMissionType.Talk:
                                prefabs.TalkIcon.SetActive(true);
                                if (count == 0)
                                {
                                    str = talkMissionVoice[0];
                                }
                                else if (count == 1)
                                {
                                    str = talkMissionVoice[1];
                                }
                                else
                                {
                                    str = talkMissionVoice[Random.Range(0, talkMissionVoice.Length)];
                                }
                                break;
                        }
                        // For example, a Talk mission for character 2 with one earlier Talk clear
                        // loads key 725104.
                        Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo(string.Format(str, mainChara.id),
                            (soundInfo) =>
                            {

                                Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();

                                StartCoroutine(PlaySound(soundInfo));
                            });
                    };

                    // Avatar and Talk missions load a character model, and Game missions build a
                    // plain sprite object.
                    if (type == EpisodeManager.eMissionType.Avatar || type == EpisodeManager.eMissionType.Talk)
                    {
                        Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(fileName, (chara) =>
                        {
                            // The model is parented to GameMain and then scaled and positioned
                            // from the layout data.
                            chara.transform.SetParent(GameMain.transform);
                            chara.transform.localScale = Vector3.one * Scale;
                            chara.transform.localPosition = pos;

                            chara.ChangeFace(faceName);

                            // When a second file is given, both models are hidden once the second
                            // one loads. ChangeFace then shows them in turn, starting with the
                            // first.
                            if (!string.IsNullOrEmpty(fileName2))
                            {
                                Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(fileName2, (chara2) =>
                                {
                                    chara.gameObject.SetActive(false);

                                    chara2.transform.SetParent(GameMain.transform);
                                    chara2.transform.localScale = Vector3.one * Scale;
                                    chara2.transform.localPosition = pos;

                                    chara2.ChangeFace(faceName2);

                                    chara2.gameObject.SetActive(false);

                                    StartCoroutine(ChangeFace(chara, chara2));
                                }, true);
                            }
                            // Next runs right after the first model is placed, without waiting for
                            // the second model to load.
                            Next();
                        }, true);
                    }
                    else
                    {
                        // Game missions use a new sprite object placed with the game_mission
                        // layout and the character's image.
                        var obj = new GameObject("MiniGameChara");

                        obj.transform.SetParent(GameMain.transform);

                        obj.transform.localScale = Vector3.one * Scale;
                        obj.transform.localPosition = pos;

                        var render = obj.AddComponent<SpriteRenderer>();

                        render.sprite = MiniGameCharaImages[mainChara.id - 1];

                        Next();
                    }
                });
            });
        });
    }

    /// <summary>
    /// Plays the loaded voice on the jingle channel. The coroutine ends after one frame.
    /// </summary>
    IEnumerator PlaySound(SeInfo voice)
    {
        SoundManager.instance.jinglePlay(voice, 1f, 0.05f);
        yield return 0;
    }

    /// <summary>
    /// Alternates which of the two models is visible every 3 seconds. Each pass starts a fresh
    /// coroutine for the next swap, so the swapping goes on as long as this component runs
    /// coroutines.
    /// </summary>
    IEnumerator ChangeFace(Character chara, Character chara2)
    {
        // On the first pass both models are hidden, so the first model is shown.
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
        StartCoroutine(ChangeFace(chara, chara2));
    }

    public override void Update_Action()
    {
        UpdateAction();
    }

    public override IEnumerator Removeing_Action()
    {
        yield return 0;
    }

    public override IEnumerator StackIn_Action()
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
    /// UpdateAction steps in order. Each Start state lasts one frame and moves to its Wait state.
    /// </summary>
    private enum eEventState
    {
        Wait,

        TitleMoveStart,
        TitleMoveWait,
        Title2MoveStart,
        Title2MoveWait,

        TapWait,
        SceneEnd,
    }

    /// <summary>
    /// 更新ステート.
    /// </summary>
    private void UpdateAction()
    {
        switch (state)
        {
            case eEventState.Wait:
                // Waits until the scene-change effect is no longer in use before any title
                // appears.
                if (!Core.Scene.ChangeSceneManager.instance.IsUse)
                    state = eEventState.TitleMoveStart;
                break;
            case eEventState.TitleMoveStart:
                state = eEventState.TitleMoveWait;
                prefabs.TextAnim.transform.parent.gameObject.SetActive(true);
                break;
            case eEventState.TitleMoveWait:
                // When the first title animation ends, the second one starts the next frame, and
                // the first image is hidden one second later.
                if (prefabs.TextAnim.IsEnd)
                {
                    state = eEventState.Title2MoveStart;
                    StartCoroutine(YieldFunction.WaitYieldFunction(1.0f, () => { prefabs.TextAnim.gameObject.SetActive(false); }));
                }
                break;
            case eEventState.Title2MoveStart:
                state = eEventState.Title2MoveWait;

                prefabs.MissionAnim.transform.parent.gameObject.SetActive(true);
                break;
            case eEventState.Title2MoveWait:
                // When the second title ends, the tap prompt appears and the mission image is
                // hidden after one second.
                if (prefabs.MissionAnim.IsEnd)
                {
                    state = eEventState.TapWait;
                    prefabs.TouchAnim.SetActive(true);
                    StartCoroutine(YieldFunction.WaitYieldFunction(1f, () => { prefabs.MissionAnim.gameObject.SetActive(false); }));
                }
                break;
            case eEventState.TapWait:
                // State becomes SceneEnd at once, so later taps are ignored while the callbacks
                // below run.
                if (Input.GetMouseButtonDown(0))
                {
                    SoundManager.instance.sePlay(SEID.BUTTON_OK2);
                    state = eEventState.SceneEnd;
                    new CUser().getMainCharacter(this, (mainChara) =>
                    {
                        // Stores 2 under MISSION_CLEAR plus the character id, for example
                        // MISSION_CLEAR3 for character 3.
                        CHash.Add("MISSION_CLEAR" + mainChara.id, 2);

                        EpisodeManager.instance.GetScenarioData((ciepisode, infos) =>
                        {
                            // The type is looked up again from fresh scenario data rather than
                            // reused from the load callback.
                            type = EpisodeManager.instance.ChkMissionType(infos);

                            // Non-avatar missions go back to the story mission scene. Avatar
                            // missions start the story named by the scenario info of type 6.
                            if (type != EpisodeManager.eMissionType.Avatar)
                                Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._StoryMission, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);

                            else
                            {
                                var scenario = infos.Find(a => a.type == 6);
                                EpisodeManager.instance.StartMissionStory(scenario.value);
                            }
                        });
                    });
                }
                break;
            // Final state; the scene waits here for the change started by the tap.
            case eEventState.SceneEnd:
                break;
            default:
                Debug.LogError("state error");
                break;
        }
    }
}
