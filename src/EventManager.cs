/*
 * Tracks the player's state in the event that is currently running and sends them to that event's
 * scenes and popups. Init clears the flags and calls CheckEvent. CheckEvent picks the newest
 * in-period event from master data and stores its id in NowEntryEvent and its record in EventData.
 * It then asks the server, through CEvent, whether the player has entered, cleared, or picked
 * characters. Prologue progress is kept in CHash as an eTutorialSate number, under a key made from
 * NowEntryEvent. NowState reads that number, NextEventEpisode advances it, and StartEventEpisode
 * and AcessToEvent branch on it. Every ChangeSceneTo method runs CheckEventPeriod first; the popup
 * section opens popups with a mask and a flip animation, keeps them in PopupList, and destroys
 * them on close.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using Core.Base;
using Drasavio;
using Core.Scene;
using Core.Sound;

/// <summary>
/// イベント
/// </summary>
public class EventManager : CachedMonoSingleton<EventManager>
{
    /// <summary>
    ///  イベントが開催中フラグ
    /// </summary>
    public bool EventFlg
    {
        // Set only in Init, to CheckEvent's result: true when an in-period event was found, or
        // when the debug selection path succeeded.
        get;
        private set;
    }

    /// <summary>
    /// プロローグフラグ
    /// </summary>
    public bool EventPrologeFlg
    {
        // Raised when StartEventEpisode plays the first prologue. It is lowered on
        // RESOURCE_DOWNLOAD and End, and SetEventPrologeFlg can also change it.
        get;
        private set;
    }

    /// <summary>
    /// エントリーしているフラグ
    /// </summary>
    [SerializeField]
    private bool EventEntryFlg = false;

    /// <summary>
    /// キャラクター選択フラグ
    /// </summary>
    [SerializeField]
    private bool SelectCharacterFlg = false;

    /// <summary>
    /// エピソードフラグ
    /// </summary>
    [SerializeField]
    private bool EpisodeClearFlg = false;

    /// <summary>
    /// イベントキャラクター情報フラグ
    /// </summary>
    public bool EventCharacterInfoFlg
    {
        // Changed only through SetEventCharacterInfoFlg; this class never reads it.
        get;
        private set;
    }

    /// <summary>
    /// イベントにエントリーしているイベントID
    /// </summary>
    public int NowEntryEvent = 0;

    /// <summary>
    /// 前のシーンがイベントシーンフラグ
    /// </summary>
    public bool PrevSceneEvent = false;

    /// <summary>
    /// 前のシーンがイベントシーンフラグ FOR _
    /// </summary>
    public bool PREV_SCENE_EVENT
    {
        get
        {
            // Read-only view of PrevSceneEvent, whose value CheckPrevSceneEvent sets from the
            // current scene name.
            return PrevSceneEvent;
        }
    }


    /// <summary>
    /// Used as a key suffix after NowEntryEvent, joined by string concatenation. For event 5 the
    /// key is "5EVENT_PROLOGE", so each event keeps its own prologue progress.
    /// </summary>
    private const string EVENT_PROLOGE = "EVENT_PROLOGE" ;
    /// <summary>
    /// Key whose stored event id IsLastSceneEvent compares with NowEntryEvent; this class only
    /// reads it.
    /// </summary>
    private const string LAST_SCENE_IS_EVENT = "LAST_SCENE_IS_EVENT";
    /// <summary>
    /// Unlike the prologue key, this key is not per event. StartClearSelectHowTo writes 1 to it and
    /// EventHashDelete removes it.
    /// </summary>
    private const string EVENT_ED_GUIDE = "EVENT_ED_GUIDE";
    /// <summary>
    /// Receives the event's resource_name just before the OP scene is loaded.
    /// </summary>
    private const string EVENT_OP_ID = "EVENT_OP_ID";

    /// <summary>
    /// 借りメインキャラクターのID
    /// </summary>
    private int MainCharacterID = 0;

    /// <summary>
    /// Per-popup record kept in PopupList. OpenRate goes from 0 to 1 while the popup opens and back
    /// to 0 while it closes. MovingFlg makes a second animation on the same popup return at once
    /// while one is running.
    /// </summary>
    public class EventPopupClass
    {
        /// <summary>
        /// Holds PopupList.Count at creation time and is used only in the close log. Entries are
        /// not renumbered when a popup is removed, so the same index can appear twice.
        /// </summary>
        public int PopupIndex;
        public PopupContentBase EventPopupContent;
        /// <summary>
        /// Null when SetMask skipped making a mask because other popups were already open.
        /// </summary>
        public Image Mask;
        public System.Action OpenAction;
        public System.Action CloseAction;
        public Vector3 ObjectPosition;
        public float OpenRate;
        public bool MovingFlg;
    }

    /// <summary>
    /// 開きアニメーションの時間
    /// </summary>
    const float OPEN_SEC = 0.3f;

    /// <summary>
    /// Maskのアルファ値
    /// </summary>
    const float MAX_ALPHA = 1.5f;

    /// <summary>
    /// Starts as an empty record, so GetEventData has an object before CheckEvent or
    /// DebugSetEventId stores a real one through SetEventData.
    /// </summary>
    private CIMstEvent EventData = new CIMstEvent();

    /// <summary>
    /// Reset to 1 by ChangeSceneToCharacterSelect and set to the argument by
    /// ChangeSceneToCharacterInfo.
    /// </summary>
    public int SelectCharacterId = 1;

    // カメラ外側
    private Vector3 DefaultPos = new Vector3(0, 0, 0);

    /// <summary>
    /// チュートリアルのステップ
    /// </summary>
    public enum eTutorialSate
    {
        /// <summary>
        /// These values are stored as ints under the prologue key. A missing key reads back as 0,
        /// which is below OP and means the prologue has not started. End takes the implicit value
        /// 5.
        /// </summary>
        OP = 1,
        PROLOGUE_01 = 2,
        RESOURCE_DOWNLOAD = 3,
        CHARACTER_SELECT = 4,
        End,
    }

    /// <summary>
    /// イベントエピソードデータチェック完了フラグ
    /// </summary>
    public bool EventRoundStartFlg
    {
        // Raised when RoundEpisode's OK button starts the prologue replay. Init and
        // SetEventRoundStartFlg clear it.
        get;
        private set;
    }

    /// <summary>
    /// Raised only after StartEventHowTo gets a non-zero episode id. Init does not reset it; only
    /// SetEventHowToFlg does.
    /// </summary>
    public bool EventHowToFlg
    {
        get;
        private set;
    }

    /// <summary>
    /// Raised by StartClearSelectHowTo and cleared only through SetEventClearHowToFlg.
    /// </summary>
    public bool EventClearHowToFlg
    {
        get;
        private set;
    }

    /// <summary>
    /// Raised together with EventClearHowToFlg. DecideCharacter and SetEventClearHowToPlayFlg clear
    /// it.
    /// </summary>
    public bool EventClearHowToPlayFlg
    {
        get;
        private set;
    }

    /// <summary>
    /// Popups opened by OpenTemplate, in opening order. Each one removes itself at the end of its
    /// close animation.
    /// </summary>
    private List<EventPopupClass> PopupList = new List<EventPopupClass>();
    /// <summary>
    /// Set by a successful DebugSetEventId. From then on, CheckEvent repeats the debug selection
    /// with NowEntryEvent instead of scanning the master data. Nothing in this class resets it.
    /// </summary>
    private bool AutoEventCheckRock = false;

    /// <summary>
    /// Singleton start-up hook: runs the same reset and event check as an explicit Init call.
    /// </summary>
    protected override void OnInitialize()
    {
        Init();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // The flags are cleared before CheckEvent so that its server callbacks start from false.
        // EventHowToFlg and the clear how-to flags are not reset here.
        EventFlg = false;
        EventPrologeFlg = false;
        EventEntryFlg = false;
        SelectCharacterFlg = false;
        EpisodeClearFlg = false;

        EventRoundStartFlg = false;
        MainCharacterID = 0;

        // 開催しているイベントに参加していたらフラグを立てる
        EventFlg = CheckEvent();
        // Fetches the main character id only when CheckEvent's callbacks have already set the
        // selection or clear flag by the time it returns.
        if (SelectCharacterFlg == true || EpisodeClearFlg == true)
        {
            InitMainCharacterID();
        }
    }

    /// <summary>
    /// Requests the player's entry record for NowEntryEvent and stores its main_character_id, cast
    /// to int, in MainCharacterID.
    /// </summary>
    private void InitMainCharacterID()
    {
        CEvent cEvent = new CEvent();
        cEvent.GetEventUser(
            this,
            NowEntryEvent,
            res =>
            {
                MainCharacterID = (int)res.main_character_id;
            });
    }

    /// <summary>
    /// 選択したメインキャラクター取得
    /// </summary>
    /// <returns></returns>
    public int GetMainCharacterID()
    {
        // Sends the same request as InitMainCharacterID, but logs an error instead of storing when
        // the server gives null. Returns the MainCharacterID field after the request call.
        CEvent cEvent = new CEvent();
        cEvent.GetEventUser(
            this,
            NowEntryEvent,
            res =>
            {
                if (res != null)
                {
                    MainCharacterID = (int)res.main_character_id;
                }
                else
                {
                    Debug.LogError("サーバーからデータを取得できませんでした");
                }
            });

        return MainCharacterID;
    }

    /// <summary>
    /// イベントエピソードの数を取得
    /// </summary>
    /// <returns></returns>
    public int GetEpisodeNum()
    {
        // With no known main character (0 or less), returns 0 without sending a request.
        if (MainCharacterID <= 0)
        {
            return 0;
        }

        int Num = 0;
        CEvent cEvent = new CEvent();
        List<CIMstEpisode> episodes = new List<CIMstEpisode>();

        // Asks for type-12 episodes of the main character in the current event. The count comes
        // from the list the callback assigns; episodes starts empty, so the count is 0 unless the
        // callback has replaced it.
        cEvent.GetEventEpisodeList(
            this,
            GetMainCharacterID(),
            12,
            NowEntryEvent,
            resultList =>
            {
                episodes = resultList;
            });

        Num = episodes.Count;
        return Num;
    }

    /// <summary>
    /// 現在表示しているシーンがイベントラバリチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckEventSceneNow()
    {
        // Three checks, tried in order: a scene name starting with "21"; an entered event equal to
        // SceneManager.LastEventId; or a story or story-result scene whose saved scenario belongs
        // to an event of type 22.
        bool EventSceneFlg = false;

        var scene = CachedMonoSingleton<SceneManager>.instance.getNowScene();

        string Scene_name = scene.name;

        // Substring(0, 2) needs a scene name of at least two characters, or it throws
        // ArgumentOutOfRangeException.
        if (Scene_name.Substring(0, 2) == "21")
        {
            EventSceneFlg = true;
        }
        else if (NowEntryEvent != 0 && NowEntryEvent == CachedMonoSingleton<SceneManager>.instance.LastEventId)
        {
            // NowEntryEvent is 0 when no event was chosen, so the extra check for a non-zero value
            // keeps a LastEventId of 0 from matching.
            EventSceneFlg = true;
        }

        // イベントシーンじゃない場合はイベントなのかチェックする
        if (EventSceneFlg == false)
        {
            // セーブファイルを見てイベントシーンならTrue
            string scenarioSavePath = SceneList.GetScenePath(SceneList.eScene._Story).Replace("Scene/", string.Empty);
            // The scene paths lose their "Scene/" prefix so they can be compared with the bare
            // scene name.
            string scenarioResultPath = SceneList.GetScenePath(SceneList.eScene._StoryResult).Replace("Scene/", string.Empty);
            if (Scene_name == scenarioSavePath || Scene_name == scenarioResultPath)
            {
                CEvent cEvent = new CEvent();
                cEvent.GetEventMainCharacter(
                    this,
                    NowEntryEvent,
                    mainChara =>
                    {
                        ScenarioSaveData saveData = new ScenarioSaveData();
                        saveData = new ScenarioSaveData();
                        // Reads save slot -1. The scenario name must parse as an int episode id
                        // before the episode master is searched for a type-12 episode with that
                        // id.
                        saveData.Load(-1);
                        int scenarioId;
                        if (saveData != null && saveData.ScenarioName != string.Empty && int.TryParse(saveData.ScenarioName, out scenarioId))
                        {
                            // saveData から読み込んで、ストーリーのタイプが（22 イベント）ならEventSeaneで扱う
                            List<CIMstEpisode> res = DataControllerBase.GetMasterEpisode("type = " + 12.ToString() + " AND id = " + scenarioId);
                            if (res.Count > 0)
                            {
                                cEvent.GetEventType(this, res[0].event_id, type =>
                                 {
                                     Debug.Log("" + res[0].event_id + " : " + type.type + " +++++++++++++++++++");
                                     // Logs the looked-up event id and type.
                                     if (type.type == 22)
                                     {
                                         // EventSceneFlg is the captured local of the outer
                                         // method, so this change shows in the result only when it
                                         // happens before the return below runs.
                                         EventSceneFlg = true;
                                     }
                                 });
                            }
                        }
                    });
            }
        }

        return EventSceneFlg;
    }

    /// <summary>
    /// Uses the same two-character "21" prefix test as CheckEventSceneNow, with the same
    /// requirement of at least two characters in the scene name.
    /// </summary>
    public void CheckPrevSceneEvent()
    {
        var scene = CachedMonoSingleton<SceneManager>.instance.getNowScene();
        string Scene_name = scene.name;

        if (Scene_name.Substring(0, 2) == "21")
        {
            PrevSceneEvent = true;
        }
        else
        {
            PrevSceneEvent = false;
        }
    }

    /// <summary>
    /// Called when no in-period event is found, before NowEntryEvent is updated. It therefore
    /// removes the prologue progress of the previously entered event, plus the shared ED guide key.
    /// </summary>
    private void EventHashDelete()
    {
        CHash.Del(NowEntryEvent + EVENT_PROLOGE);
        CHash.Del(EVENT_ED_GUIDE);
    }

    /// <summary>
    /// 現在開催中のイベントをチェック　マスタを使用
    /// </summary>
    /// <returns></returns>
    public bool CheckEvent()
    {
        // デバッグして作成したイベントを直接起動する
        if (AutoEventCheckRock == true) return DebugSetEventId(NowEntryEvent.ToString());

        // Fetches master events of type 22 with option 0. A null list and an empty list both clear
        // the stored keys and return false.
        List<CIMstEvent> EventList = DataControllerBase.GetMasterEvent(this, "type = 22 and option = 0");   // イベントのみ抽出
        if (EventList == null)
        {
            EventHashDelete();
            return false;
        }

        // イベントがすでに終了しているものも混じっているのでチェックする
        if (EventList.Count == 0)
        {
            EventHashDelete();
            return false;
        }

        CIMstEvent EventData = null;
        int MaxId = 0;

        // 複数イベントがあったら一番新しいものをEventDataから持ってくる
        EventList.ForEach(mstEvent =>
        {
            // Keeps the highest id among in-period events. For example, with ids 3 (in period), 7
            // (expired) and 5 (in period), event 5 is chosen.
            if (Mathematics.CheckDate(mstEvent.date_from, mstEvent.date_to) && mstEvent.id > MaxId)
            {
                MaxId = mstEvent.id;
                EventData = mstEvent;
            }
        });

        if (EventData == null)
        {
            EventHashDelete();
            return false;
        }

        // From here on, every CHash key, server request and scene change uses this id.
        NowEntryEvent = EventData.id;

        // イベント情報を保存しておく
        SetEventData(EventData);


        // イベントマスターがある場合はエントリー済みか確認する
        CEvent cEvent = new CEvent();
        // Nested server calls: the entry record, then the main character, then the character list.
        // Each level stops when its result is null or empty, so a player with no entry leaves all
        // three flags false.
        cEvent.GetEventUser(
            this,
            NowEntryEvent,
            delegate (CIUserEvent result)
            {
                if (result == null)
                {
                    return;
                }

                EventEntryFlg = true;

                // エントリーしていてエピソードを完了済みか確認する
                cEvent.GetEventMainCharacter(
                    this,
                    NowEntryEvent,
                    delegate (CIUserCharacterEvent mainchara)
                    {
                        if (mainchara == null)
                        {
                            return;
                        }

                        // エピソードをクリアしているフラグならそこで終了
                        // クリア状態を確認
                        if (mainchara.clear_flag != 0)
                        {
                            // A cleared main character skips the character-list request, so
                            // SelectCharacterFlg stays false in this case.
                            EpisodeClearFlg = true;
                            return;
                        }

                        // エントリーしている状態でエピソードが完了していない場合は既にキャラクターが選択されているか確認する
                        cEvent.GetEventCharacters(
                            this,
                            NowEntryEvent,
                            delegate (List<CIUserCharacterEvent> resultlist)
                            {
                                if (resultlist.Count == 0)
                                {
                                    return;
                                }

                                SelectCharacterFlg = true;
                            });
                    });
            });

        // Existing progress is never overwritten here. Cleared or character-selected players start
        // at End, entered players start at PROLOGUE_01, and players with neither get no key, so
        // NowState reads 0.
        if (!CHash.isExistKey(NowEntryEvent + EVENT_PROLOGE))
        {
            if (EpisodeClearFlg == true)
            {
                CHash.Add(NowEntryEvent + EVENT_PROLOGE, (int)eTutorialSate.End);
            }

            // 1話したところで会長しているとSelectCharacterFlg
            // 途中からプレイしている人もEntryFlg
            // を持っているとプロローグからスキップできているのでそれぞれのスキップをさせる
            else if (EventEntryFlg == true)
            {
                if (SelectCharacterFlg == true)
                {
                    CHash.Add(NowEntryEvent + EVENT_PROLOGE, (int)eTutorialSate.End);
                }
                else
                {
                    CHash.Add(NowEntryEvent + EVENT_PROLOGE, (int)eTutorialSate.PROLOGUE_01);
                }
            }
        }


        // Returns true for any in-period event, whether or not the player has entered it.
        return true;
    }

    /// <summary>
    /// 期間チェック
    /// </summary>
    /// <returns></returns>
    public bool CheckEventPeriod(System.Action Act = null)
    {
        // Looks up the NowEntryEvent record; the local EventData hides the field of the same name.
        // The event counts as open only when a record exists and Mathematics.CheckDate accepts its
        // dates.
        bool Open = false;

        List<CIMstEvent> EventData = DataControllerBase.GetMasterEvent(this, "id = " + NowEntryEvent);
        if (EventData.Count > 0 && Mathematics.CheckDate(EventData[0].date_from, EventData[0].date_to))
        {
            Open = true;
        }

        if (Open == false)
        {
            // 戻る予定
            if (EventData.Count > 0)
            {
                // Closed event with a known record: an OK popup shows the event name. Pressing OK
                // runs Act when given, or opens my page otherwise.
                UIPopupWindow PopupWindow = UIPopupWindow.OpenTemplate(
                    UIPopupWindow.Type.OK,
                    EventData[0].name,
                    "イベントの開催期間が過ぎています",
                    null,
                    () =>
                    {
                        if (Act == null)
                        {
                            CachedMonoSingleton<AppManager>.instance.menu_btn_mypage();
                        }
                        else
                        {
                            Act();
                        }
                        return true;
                    },
                    null);
                PopupWindow.SettingAnchor(TextAnchor.MiddleCenter);
            }
            else
            {
                // Without any record there is no name to show, so it goes straight to my page.
                CachedMonoSingleton<AppManager>.instance.menu_btn_mypage();
            }
        }

        return Open;
    }

    /// <summary>
    ///  イベント情報設定
    /// </summary>
    /// <param name="EventData"></param>
    public void SetEventData(CIMstEvent EventData)
    {
        // Replaces the stored record that GetEventData returns and ChangeSceneToEventOP reads
        // resource_name from.
        this.EventData = EventData;
    }

    /// <summary>
    /// エピソードのクリアしているタイプ取得
    /// </summary>
    /// <returns></returns>
    public int GetEpisodeClearType()
    {
        // Returns the main character's clear_flag as set by the callback, or 0 when the callback
        // has not assigned it.
        CEvent cEvent = new CEvent();
        int Type = 0;

        cEvent.GetEventMainCharacter(this, NowEntryEvent,
            result =>
            {
                Type = result.clear_flag;
            }
        );

        return Type;
    }

    /// <summary>
    /// 　最後にプレイしたゲームのシーンがイベントか確認
    ///   ゲームから遷移してきたときにUseMenuを表示しない用
    /// </summary>
    /// <returns></returns>
    public bool IsLastSceneEvent()
    {
        // True only when the stored last-played event id equals NowEntryEvent. If the key is
        // missing, the result is false.
        if (CHash.isExistKey(LAST_SCENE_IS_EVENT))
        {
            int LastEventId = CHash.Get<int>(LAST_SCENE_IS_EVENT);

            // 最後に遊んでいたゲームがイベントのものなら
            if (LastEventId == NowEntryEvent)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// イベントスタート時からのシナリオ開始
    /// eTutorialSate に渡さないとエラー
    /// </summary>
    /// <param name="state"></param>
    public void StartEventEpisode(eTutorialSate state)
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        switch (state)
        {
            // オープニング
            case eTutorialSate.OP:
                // Stores progress OP (1) before the OP scene is loaded, so a return to this event
                // does not start the opening again.
                CHash.Add(NowEntryEvent + EVENT_PROLOGE, (int)eTutorialSate.OP);

                ChangeSceneToEventOP();
                break;

            // プロローグ１回目
            case eTutorialSate.PROLOGUE_01:
                // Entering the prologue counts as an entry, even before any server record exists.
                EventEntryFlg = true;

                int EventPrologueEpisodeId = 0;
                CEvent cEvent = new CEvent();
                // Gets the type-16 prologue episode id. The id stays 0 when the server returns 0.
                // It is then handed to UseGuidManager, with character select as the scene that
                // follows.
                cEvent.GetEventEpisodeId(this, NowEntryEvent, 16, result =>
                {
                    if (result != 0)
                    {
                        EventPrologueEpisodeId = result;
                    }
                });

                // サーバーとの通信を終わらせ、エピソードシーンへ行くように送る
                MonoSingleton<UseGuidManager>.instance.StartGuidFromId(EventPrologueEpisodeId, SceneList.eScene._EventCharacterSelect, NowEntryEvent);

                EventPrologeFlg = true;
                break;

            // リソースダウンロードからキャラ選択画面まで
            case eTutorialSate.RESOURCE_DOWNLOAD:
                // RESOURCE_DOWNLOAD has no screen of its own. NextEventEpisode moves straight on
                // to CHARACTER_SELECT and stores that progress.
                EventPrologeFlg = false;
                NextEventEpisode();
                break;

            // キャラクター選択
            case eTutorialSate.CHARACTER_SELECT:
                ChangeSceneToCharacterSelect();
                break;

            // プロローグ終了
            case eTutorialSate.End:
                // Marks the character as chosen and fetches the main character id before going to
                // the event my page.
                EventPrologeFlg = false;
                SelectCharacterFlg = true;
                InitMainCharacterID();

                // ここに遷移する前にエピソードをスタートしてリソースダウンロードを終わらせていることが前提
                ChangeSceneToEventMyPage();
                break;
        }
    }

    /// <summary>
    /// 次のエピソードに遷移
    /// </summary>
    public void NextEventEpisode()
    {
        // Progress goes up by one and is capped at End. Example: from PROLOGUE_01 (2) it stores 3
        // and runs RESOURCE_DOWNLOAD, which calls this method again, stores 4 and opens character
        // select. At End, 6 is capped back to 5 and nothing is written.
        int State = (int)NowState();
        State += 1;         // 多段ろしたら次のエピソードに進める
        if (State > (int)eTutorialSate.End)
        {
            State = (int)eTutorialSate.End;
        }

        if (NowState() != eTutorialSate.End)
        {
            CHash.Add(NowEntryEvent + EVENT_PROLOGE, State);
        }

        StartEventEpisode((eTutorialSate)State);
    }

    /// <summary>
    /// 現在のイベントの状態を取得
    /// </summary>
    /// <returns></returns>
    public eTutorialSate NowState()
    {
        // A missing key gives 0, which has no named value, and comparisons such as < OP still
        // treat it as not started.
        int State = 0;
        if (CHash.isExistKey(NowEntryEvent + EVENT_PROLOGE))
        {
            State = CHash.Get<int>(NowEntryEvent + EVENT_PROLOGE);
        }

        return (eTutorialSate)State;
    }


    /// <summary>
    /// プロローグ周回に進む
    /// </summary>
    /// <param name="PopUpOpenAct"></param>
    public void RoundEpisode(System.Action PopUpOpenAct = null)
    {
        // Cancel returns to character select. OK replays the prologue from save slot 0.
        MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);
        UIPopupWindow Popup = UIPopupWindow.EventOpenTemplate(
            UIPopupWindow.Type.CANCEL_OK,
            "プロローグスキップ",
            "プロローグをスキップしますか？",
            true,
            null,
            // キャンセルボタンが押されたらキャラクター選択シーンに戻る
            () =>
            {
                ChangeSceneToCharacterSelect();
                return true;
            },
            // OKボタンが押されたら再生機能を使用しながら最初からシーン再生
            () =>
            {
                // The type-16 prologue id is written into slot 0's scenario name after the story
                // scene change is requested. The id is 0 when the server returned 0.
                int EventPrologueEpisodeId = 0;
                CEvent cEvent = new CEvent();
                cEvent.GetEventEpisodeId(this, NowEntryEvent, 16, result =>
                {
                    if (result != 0)
                    {
                        EventPrologueEpisodeId = result;
                    }
                });

                CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Story, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
                var saveData = new ScenarioSaveData();
                saveData.Load(0);
                saveData.ScenarioName = EventPrologueEpisodeId.ToString();
                saveData.Save(0);

                EventRoundStartFlg = true;
                return true;
            }
        );

        if (PopUpOpenAct != null)
        {
            // The caller's action is added to the window's open event, next to any handlers
            // already there.
            Popup.OnOpenAction += () => { PopUpOpenAct(); };
        }
    }

    public void StartEventHowTo()
    {
        // プロローグを再生できるように遷移する
        CEvent cEvent = new CEvent();
        // Only a non-zero type-18 episode id leads to the story scene, the slot 0 save and
        // EventHowToFlg. A 0 does nothing at all.
        cEvent.GetEventEpisodeId(this, NowEntryEvent, 18, result =>
        {
            if (result != 0)
            {
                int EventPrologueEpisodeId = result;

                CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Story, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
                var saveData = new ScenarioSaveData();
                saveData.Load(0);
                saveData.ScenarioName = EventPrologueEpisodeId.ToString();
                saveData.Save(0);

                EventHowToFlg = true;
            }
        });
    }

    public void StartClearSelectHowTo(System.Action GetEnding = null)
    {
        // プロローグを再生できるように遷移する
        CEvent cEvent = new CEvent();
        // Unlike StartEventHowTo, the type-19 id is used even when it is 0. Both clear how-to
        // flags and the shared ED guide key are set.
        cEvent.GetEventEpisodeId(this, NowEntryEvent, 19, result =>
        {
            int EventPrologueEpisodeId = result;

            CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Story, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);

            var saveData = new ScenarioSaveData();
            saveData.Load(0);
            saveData.ScenarioName = EventPrologueEpisodeId.ToString();
            saveData.Save(0);
            EventClearHowToFlg = true;
            EventClearHowToPlayFlg = true;

            CHash.Add(EVENT_ED_GUIDE, 1);
        });
    }
    /// <summary>
    /// HAPPYENDをクリアしていたらTrue
    /// </summary>
    /// <returns></returns>
    public bool CheckHappyEnd()
    {
        int point = 0;
        // A throwaway ref variable lets callers who only need the yes/no answer skip the remaining
        // points.
        return CheckHappyEnd(ref point);
    }

    /// <summary>
    /// HAPPYENDをクリアしていたらTrue
    /// クリアしていない場合はポイントも埋める
    /// </summary>
    /// <returns></returns>
    public bool CheckHappyEnd(ref int res_point)
    {
        // Compares the entry's game_total_point with GetHappyEndClearPoint. Example: clear point
        // 300 and total 120 give false with res_point 180. Reaching 300 gives true with res_point
        // 0.
        bool clear = false;
        int point = 0;

        CEvent cEvent = new CEvent();
        cEvent.GetEventUser(
            this,
            NowEntryEvent,
            user_event =>
            {
                int ClearPoint = GetHappyEndClearPoint();

                if (ClearPoint <= user_event.game_total_point)
                {
                    clear = true;
                }
                else
                {
                    point = ClearPoint - user_event.game_total_point;
                }
            });

        res_point = point;
        return clear;
    }

    public int GetHappyEndClearPoint()
    {
        // The clear point is happy_point × (clear_count + 1), taken from the character-event
        // master row for MainCharacterID. Example: happy_point 100 and clear_count 2 give 300. It
        // stays 0 when no row exists.
        int ClearPoint = 0;
        CEvent cEvent = new CEvent();

        cEvent.GetEventUser(
            this,
            NowEntryEvent,
            result =>
            {
                string Where = "event_id = " + NowEntryEvent;
                Where += " and character_id = " + MainCharacterID;
                List<CIMstCharacterEvent> c_event = DataControllerBase.GetMasterCharacterEvent(this, Where);
                if (c_event != null && c_event.Count != 0)
                {
                    ClearPoint = c_event[0].happy_point * (result.clear_count + 1);
                }

            });

        return ClearPoint;
    }

    /// <summary>
    /// HappyEndグループのポイント取得
    /// </summary>
    /// <returns></returns>
    public int GetRestHappyEndPoint()
    {
        // Needs a main character record and a master row; otherwise it returns 0. Negative
        // remainders are clamped, so a clear point of 300 and a total of 350 give 0, not -50.
        CEvent cEvent = new CEvent();
        int point = 0;

        cEvent.GetEventMainCharacter(this, NowEntryEvent,
            mainChara =>
            {
                if (mainChara != null)
                {
                    string Where = "event_id = " + NowEntryEvent;
                    Where += " and character_id = " + MainCharacterID;

                    List<CIMstCharacterEvent> c_event = DataControllerBase.GetMasterCharacterEvent(this, Where);

                    cEvent.GetEventUser(
                        this,
                        NowEntryEvent,
                        user_event =>
                        {
                            if (c_event.Count > 0)
                            {
                                point = (GetHappyEndClearPoint() - user_event.game_total_point);
                                if (point <= 0)
                                {
                                    point = 0;
                                }
                            }
                        });
                }
            }
        );

        return point;
    }

    /// <summary>
    /// 最後のエピソードの物かチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckLastEpisode()
    {
        // Last when story_progress is at least GetEpisodeNum. Because GetEpisodeNum returns 0
        // without a known main character, any progress of 0 or more counts as last in that case.
        bool isLastEpisode = false;

        CEvent cEvent = new CEvent();
        cEvent.GetEventMainCharacter(
            this,
            NowEntryEvent,
            mainChara =>
            {
                if (mainChara != null)
                {
                    if (mainChara.story_progress >= GetEpisodeNum())
                    {
                        isLastEpisode = true;
                    }
                }
            });
        return isLastEpisode;
    }

    /// <summary>
    /// イベント情報取得
    /// </summary>
    /// <returns></returns>
    public CIMstEvent GetEventData()
    {
        return EventData;
    }

    /// <summary>
    /// イベントにエントリー済みかチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckEventEntry()
    {
        // Reflects the entry flag set by CheckEvent's callbacks, by DebugSetEventId, or by
        // starting the first prologue.
        if (EventEntryFlg)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// キャラクター選択をしたからチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckEventCharacterSelect()
    {
        if (SelectCharacterFlg)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// エピソードにクリアフラグを立てる
    /// </summary>
    public void EpisodeClear()
    {
        // Clearing and character selection are switched as a pair here and in DecideCharacter, so
        // only one of the two is true after either call.
        EpisodeClearFlg = true;
        SelectCharacterFlg = false;
    }

    /// <summary>
    /// キャラクターを選択したので各フラグを切り替える
    /// </summary>
    public void DecideCharacter()
    {
        // Also ends the clear how-to play state and fetches the new main character id from the
        // server.
        EpisodeClearFlg = false;
        SelectCharacterFlg = true;
        EventClearHowToPlayFlg = false;

        // メインキャラクター選択
        InitMainCharacterID();
    }

    /// <summary>
    /// エピソード終わっているかチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckEventEpisodeClear()
    {
        if (EpisodeClearFlg)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// イベントプロローグフラグ設定
    /// </summary>
    /// <param name="Flg"></param>
    public void SetEventPrologeFlg(bool Flg = false)
    {
        // Parameterless calls clear the flag; the other setters below behave the same way.
        EventPrologeFlg = Flg;
    }

    /// <summary>
    /// イベントキャラクター情報ポップ表示フラグ設定
    /// </summary>
    /// <param name="Flg"></param>
    public void SetEventCharacterInfoFlg(bool Flg = false)
    {
        EventCharacterInfoFlg = Flg;
    }

    /// <summary>
    /// イベントエピソードデータチェック完了フラグ設定
    /// </summary>
    /// <param name="Flg"></param>
    public void SetEventRoundStartFlg(bool Flg = false)
    {
        EventRoundStartFlg = Flg;
    }

    /// <summary>
    /// イベントハウツーフラグ設定
    /// </summary>
    public void SetEventHowToFlg(bool Flg = false)
    {
        EventHowToFlg = Flg;
    }

    public void SetEventClearHowToFlg(bool Flg = false)
    {
        EventClearHowToFlg = Flg;
    }

    public void SetEventClearHowToPlayFlg(bool Flg = false)
    {
        EventClearHowToPlayFlg = Flg;
    }

    #region イベントシーンに遷移
    /// <summary>
    /// イベントOP シーンに遷移させる
    /// </summary>
    public void ChangeSceneToEventOP()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        // Stores the event's resource_name under EVENT_OP_ID before the scene change.
        CHash.Add(EVENT_OP_ID, GetEventData().resource_name);
        // Unlike the other event scene changes, this one passes false as the fourth ChangeScene
        // argument.
        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventOP, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, false, NowEntryEvent);
    }

    /// <summary>
    /// イベントトップ シーンに遷移させる
    /// </summary>
    public void ChangeSceneToEventTop()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントマイページ シーンに遷移させる
    /// </summary>
    public void ChangeSceneToEventMyPage()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventMyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントキャラクター シーンに遷移させる
    /// </summary>
    public void ChangeSceneToCharacterSelect()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        // Any earlier choice is dropped, so character select always opens on id 1.
        SelectCharacterId = 1;  // デフォ値はセクレタリ（ id : 1）
        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventCharacterSelect, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントキャラクター インフォに遷移させる
    /// </summary>
    public void ChangeSceneToCharacterInfo(int CharacterId = 1)
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        // The default argument 1 matches the value ChangeSceneToCharacterSelect resets to.
        SelectCharacterId = CharacterId;
        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventCharacterInfo, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベント特別な好感度 シーンに遷移
    /// </summary>
    public void ChangeSceneToEventFavor()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventSpecialFavor, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントショップ トップシーンに遷移させる
    /// </summary>
    public void ChangeSceneToEventShopTop()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventShop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントショープ セットアイテムタブ シーンに遷移させる
    /// </summary>
    public void ChangeSceneToEventShopSetItem()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventShopSetItem, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントショープ イベントアイテムタブ シーンに遷移させる
    /// </summary>
    public void ChangeSceneToEventShopItem()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        // Loads the same _EventShop scene as ChangeSceneToEventShopTop.
        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventShop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントゲームトップ シーンに遷移させる
    /// </summary>
    public void ChangeSceneToEventGameTop()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventGameTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントゲーム シーンに遷移させる
    /// </summary>
    public void ChangeSceneToEventGame()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventGame, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントランキング路線ルートビューに遷移させる
    /// </summary>
    public void ChangeSceneToEventGameRanking()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventGameRanking, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントランキングアイテム路線ルートビューシーンに遷移させる
    /// </summary>
    public void ChangeSceneToEventGameRankingItem()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventGameRankingItem, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントミッション ルートビューに遷移させる
    /// </summary>
    public void ChangeSceneToEventMissionEvent()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventStoryMissionEvent, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントミッション詳細 ルートビューに遷移させる
    /// </summary>
    public void ChangeSceneToEventMission()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventStoryMission, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    ///イベントミッション クリア ルートビューに遷移させる
    /// </summary>
    public void ChangeSceneToEventMissionClear()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventStoryMissionClear, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベントセレクトクリア シーンに遷移させる
    /// </summary>
    public void ChangeSceneToEventSelectClear()
    {
        // イベント期間チェック
        if (!CheckEventPeriod())
        {
            return;
        }

        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventSelectClear, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
    }

    /// <summary>
    /// イベント期間を確認してイベントに遷移するようにする
    ///  EventId = 0 の場合はシーンの状態で決める
    ///  EventTypeId = 0 の場合はエピソード状態で進める
    /// </summary>
    /// <param name="Act"></param>
    public void AcessToEvent(int EventId = 0, int EventTypeId = 0, System.Action Act = null)
    {
        // イベント期間チェック
        if (!CheckEventPeriod(Act))
        {
            // Act goes to the expired-event popup in place of the default move to my page.
            return;
        }

        // The global menu's UI asset bundle is released before any event scene is entered.
        Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIPartsAssetBundle(UIPartsList.eUIParts.UIGrobalMenu);

        // Routing by progress. No progress starts the OP. Progress from OP up to CHARACTER_SELECT
        // goes to the event top. At End, EventTypeId picks the shop (25), the game (32), or, for
        // any other value, the event my page.
        if (NowState() < eTutorialSate.OP)
        {
            StartEventEpisode(EventManager.eTutorialSate.OP);
        }
        else if (NowState() < eTutorialSate.End)
        {
            // イベントトップへ遷移
            ChangeSceneToEventTop();
        }
        else
        {
            switch (EventTypeId)
            {
                // ショップ
                case 25:
                    ChangeSceneToEventShopTop();
                    break;

                // ゲーム
                case 32:
                    ChangeSceneToEventGameTop();
                    break;

                // イベントマイページ遷移
                default:
                    ChangeSceneToEventMyPage();
                    break;
            }
        }
    }

    /// <summary>
    /// 自動でイベントスタートに遷移させる判定
    /// </summary>
    public bool CheckAutoEventStart()
    {
        // Auto start happens in two cases: an entered player whose progress is End and whose last
        // played game was this event, or a player who has not entered and whose prologue has not
        // started. All other cases return false without moving.
        if (CheckEvent())
        {
            if (CheckEventEntry())
            {
                if (NowState() == eTutorialSate.End && IsLastSceneEvent())
                {
                    AcessToEvent();
                    return true;
                }
            }
            else
            {
                if (NowState() < eTutorialSate.OP)
                {
                    StartEventEpisode(eTutorialSate.OP);
                    return true;
                }
            }
        }

        return false;
    }

    #endregion

    #region ポップアップ制御
    /// <summary>
    /// ポップアップをインスタンスする
    /// </summary>
    /// <param name="content"></param>
    /// <param name="PopupPos"></param>
    /// <param name="OpenActionn"></param>
    /// <param name="CloseAction"></param>
    /// <returns></returns>
    public PopupContentBase OpenTemplate(PopupContentBase content, Vector3 PopupPos = default(Vector3), System.Action OpenActionn = null, System.Action CloseAction = null)
    {
        // Order matters. SetMask checks PopupList before this popup is added. SetCloseAction
        // disables the buttons, and the chained OpenAction enables them again when the flip
        // finishes. The content must be an EventPopupUI, or the casts throw InvalidCastException.
        Image Mask = SetMask();
        PopupContentBase ReturnContent = SetContent(content);
        EventPopupClass EventPowup = new EventPopupClass();

        EventPowup.EventPopupContent = ReturnContent;
        EventPowup.Mask = Mask;
        EventPowup.OpenAction = OpenActionn;
        EventPowup.OpenAction += () => { AllButtonActive((EventPopupUI)ReturnContent); };
        EventPowup.CloseAction = CloseAction;
        EventPowup.ObjectPosition = PopupPos;
        // The index is the list count before the Add, so the first popup gets 0.
        EventPowup.PopupIndex = PopupList.Count;
        EventPowup.OpenRate = 0.0f;

        PopupList.Add(EventPowup);
        Debug.Log("count : " + PopupList.Count);

        SetCloseAction((EventPopupUI)ReturnContent, EventPowup);

        StartCoroutine(OpenAnimation(EventPowup));

        return ReturnContent;
    }

    /// <summary>
    /// イベントポップアップを開く際にマスクを生成
    /// </summary>
    /// <returns></returns>
    private Image SetMask()
    {
        // グループが追加されていたら処理をスキップ
        if (PopupList.Count > 1)
        {
            // The check runs before the new popup is added. A mask is made while 0 or 1 popups are
            // open, so the third popup and any after it get a null Mask.
            return null;
        }

        GameObject muteki = Instantiate(CachedMonoSingleton<UIManager>.instance.prefab.UIMask);
        RectTransform rt = muteki.GetComponent<RectTransform>();
        rt.SetParent(CachedMonoSingleton<AppManager>.instance.UI.System);
        rt.localScale = Vector3.one;
        rt.sizeDelta = new Vector2(0, 0);
        rt.anchoredPosition3D = Vector3.zero;

        Image image = muteki.GetComponent<Image>();
        // A fade with duration 0 makes the mask fully transparent at once; it then fades up over
        // OPEN_SEC.
        image.CrossFadeAlpha(0.0f, 0.0f, false);
        image.CrossFadeAlpha(MAX_ALPHA, OPEN_SEC, false);
        return image;
    }

    /// <summary>
    /// ポップアップの初期設定
    /// </summary>
    /// <param name="prefab"></param>
    /// <returns></returns>
    public PopupContentBase SetContent(PopupContentBase prefab)
    {
        PopupContentBase content = Instantiate(prefab);
        // Passing false keeps the prefab's local layout under the system UI parent, rather than
        // its world position.
        content.transform.SetParent(CachedMonoSingleton<AppManager>.instance.UI.System, false);
        content.GetComponent<RectTransform>().localScale = Vector3.one;
        content.gameObject.SetActive(true);

        return content;
    }

    /// <summary>
    /// ポップアップ開く際のアニメーション
    /// </summary>
    /// <param name="popup"></param>
    /// <returns></returns>
    private IEnumerator OpenAnimation(EventPopupClass popup)
    {
        // Rotates the popup around Y by 90 × (1 − OpenRate): edge-on at 0, facing the camera at 1.
        // Each frame adds deltaTime / 0.3, so at 60 fps the rate grows by about 0.056 per frame
        // and the flip takes around 18 frames.
        if (popup.MovingFlg)
        {
            yield break;
        }

        popup.MovingFlg = true;

        popup.EventPopupContent.GetComponent<RectTransform>().anchoredPosition3D = popup.ObjectPosition;

        while (popup.OpenRate < 1.0f)
        {
            popup.OpenRate += Time.deltaTime * (1.0f / OPEN_SEC);

            if (popup.OpenRate >= 1.0f)
            {
                popup.OpenRate = 1.0f;
                if (popup.OpenAction != null)
                {
                    // OpenAction runs before the final 0° rotation is applied. It includes the
                    // chained handler that re-enables the buttons.
                    popup.OpenAction();
                }
                popup.EventPopupContent.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(90 * (1 - popup.OpenRate), new Vector3(0, 1, 0));
                popup.MovingFlg = false;
                yield break;
            }

            popup.EventPopupContent.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(90 * (1 - popup.OpenRate), new Vector3(0, 1, 0));
            yield return null;
        }
    }

    /// <summary>
    /// 閉じるボタンの設定
    /// </summary>
    /// <param name="PopupUI"></param>
    /// <param name="EventPopup"></param>
    public void SetCloseAction(EventPopupUI PopupUI, EventPopupClass EventPopup)
    {
        // Every close and OK button plays its sound, disables all buttons and starts the close
        // animation. The buttons start disabled, so nothing can be clicked during the opening
        // flip.
        foreach (Button CloseBtn in PopupUI.CloseBtnList)
        {
            CloseBtn.onClick.AddListener(() =>
            {
                MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_CANCEL);
                ButtonEnable(PopupUI);
                StartCoroutine(CloseAnimation(EventPopup));
            });
            CloseBtn.enabled = false;
        }

        foreach (Button OKBtn in PopupUI.OKBtnList)
        {
            OKBtn.onClick.AddListener(() =>
            {
                MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);
                ButtonEnable(PopupUI);
                StartCoroutine(CloseAnimation(EventPopup));
            });
            OKBtn.enabled = false;
        }

        // Gives the popup a way to close itself that follows the same path as its buttons, minus
        // the sound.
        PopupUI.PopupCloseAction = () =>
        {
            ButtonEnable(PopupUI);
            StartCoroutine(CloseAnimation(EventPopup));
        };
    }

    /// <summary>
    /// ボタンのクリック判定を有効にする処理
    /// </summary>
    /// <param name="PopupUI"></param>
    private void AllButtonActive(EventPopupUI PopupUI)
    {
        // Enables click handling on all close and OK buttons; this is called from OpenAction once
        // the opening flip is done.
        foreach (Button CloseBtn in PopupUI.CloseBtnList)
        {
            CloseBtn.enabled = true;
        }

        foreach (Button OKBtn in PopupUI.OKBtnList)
        {
            OKBtn.enabled = true;
        }
    }

    /// <summary>
    /// ボタンのクリック判定を無効化する処理
    /// </summary>
    /// <param name="PopupUI"></param>
    private void ButtonEnable(EventPopupUI PopupUI)
    {
        // Disables click handling on all close and OK buttons, so a popup that is closing cannot
        // take a second click.
        foreach (Button CloseBtn in PopupUI.CloseBtnList)
        {
            CloseBtn.enabled = false;
        }

        foreach (Button OKBtn in PopupUI.OKBtnList)
        {
            OKBtn.enabled = false;
        }
    }

    /// <summary>
    /// 閉じる時のアニメーション
    /// </summary>
    /// <param name="popup"></param>
    /// <returns></returns>
    private IEnumerator CloseAnimation(EventPopupClass popup)
    {
        // A close asked for while this popup is still animating, including during its opening
        // flip, returns without effect.
        if (popup.MovingFlg)
        {
            yield break;
        }

        popup.MovingFlg = true;

        Debug.Log("close : " + popup.PopupIndex);

        if (popup.Mask != null)
        {
            // The mask fades out alongside the reverse flip, which also lasts OPEN_SEC.
            popup.Mask.CrossFadeAlpha(0.0f, OPEN_SEC, true);
        }

        while (popup.OpenRate > 0.0f)
        {
            popup.OpenRate -= Time.deltaTime * (1.0f / OPEN_SEC);

            if (popup.OpenRate <= 0.0f)
            {
                popup.OpenRate = 0.0f;
                if (popup.CloseAction != null)
                {
                    // CloseAction runs before the mask and content objects are destroyed.
                    popup.CloseAction();
                }

                if (popup.Mask != null)
                {
                    Destroy(popup.Mask.gameObject);
                }
                // The content is destroyed at once, while the mask uses the deferred Destroy.
                DestroyImmediate(popup.EventPopupContent.gameObject);

                // ポップアップリストを更新
                PopupList.Remove(popup);
                // The record is removed from PopupList, so later SetMask checks and PopupIndex
                // values count only the popups still open.
                popup.MovingFlg = false;
                yield break;
            }

            popup.EventPopupContent.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(90 * (1 - popup.OpenRate), new Vector3(0, 1, 0));
            yield return null;
        }
    }

    /// <summary>
    /// ポップアップ全削除
    /// </summary>
    public void EventPopupAllDestroy()
    {
        // Starts a separate close coroutine for each listed popup. Popups that are still opening
        // skip their close because of MovingFlg.
        PopupList.ForEach(popup =>
        {
            StartCoroutine(CloseAnimation(popup));
        });
    }
    #endregion

    /// <summary>
    /// デバッグ用 EventIdを待たずにエントリーチェックする関数
    /// </summary>
    /// <param name="EventId"></param>
    /// <returns></returns>
    public bool DebugSetEventId(string EventId, bool SetMode = false)
    {
        // Applies the same entry checks and progress setup as CheckEvent, but to the event whose
        // id matches EventId. Events that are missing or out of period show DebugError and return
        // false.
        CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();

        // EventListのresource_nameに一致するものがあったら結果から取得
        List<CIMstEvent> EventList = DataControllerBase.GetMasterEvent(this, "type = " + 22 + " and option = 0");   // イベントのみ抽出
        if (EventList.Count == 0)
        {
            // エラーポップアップ
            DebugError();
            return false;
        }

        // Matches on the id's string form, so "12" finds event 12.
        int index = EventList.FindIndex(data => data.id.ToString() == EventId);
        if (index == -1)
        {
            // エラーポップアップ
            DebugError();
            return false;
        }

        CIMstEvent resultEvent = EventList[index];

        if (!Mathematics.CheckDate(resultEvent.date_from, resultEvent.date_to))
        {
            // エラーポップアップ
            DebugError();
            return false;
        }

        NowEntryEvent = resultEvent.id;

        // イベント情報を保存しておく
        SetEventData(resultEvent);

        // イベントマスターがある場合はエントリー済みか確認する
        CEvent cEvent = new CEvent();
        cEvent.GetEventUser(
            this,
            NowEntryEvent,
            delegate (CIUserEvent result)
            {
                if (result == null)
                {
                    return;
                }

                EventEntryFlg = true;

                // エントリーしていてエピソードを完了済みか確認する
                cEvent.GetEventMainCharacter(
                    this,
                    NowEntryEvent,
                    delegate (CIUserCharacterEvent mainchara)
                    {
                        if (mainchara == null)
                        {
                            return;
                        }

                        // エピソードをクリアしているフラグならそこで終了
                        // クリア状態を確認
                        if (mainchara.clear_flag != 0)
                        {
                            EpisodeClearFlg = true;
                            return;
                        }

                        // エントリーしている状態でエピソードが完了していない場合は既にキャラクターが選択されているか確認する
                        cEvent.GetEventCharacters(
                            this,
                            NowEntryEvent,
                            delegate (List<CIUserCharacterEvent> resultlist)
                            {
                                if (resultlist.Count == 0)
                                {
                                    return;
                                }

                                SelectCharacterFlg = true;
                            });
                    });
            });

        // Same progress setup as in CheckEvent: existing progress is kept, and otherwise the flags
        // set so far choose End or PROLOGUE_01.
        if (!CHash.isExistKey(NowEntryEvent + EVENT_PROLOGE))
        {
            if (EpisodeClearFlg == true)
            {
                CHash.Add(NowEntryEvent + EVENT_PROLOGE, (int)eTutorialSate.End);
            }

            // 1話したところで会長しているとSelectCharacterFlg
            // 途中からプレイしている人もEntryFlg
            // を持っているとプロローグからスキップできているのでそれぞれのスキップをさせる
            else if (EventEntryFlg == true)
            {
                if (SelectCharacterFlg == true)
                {
                    CHash.Add(NowEntryEvent + EVENT_PROLOGE, (int)eTutorialSate.End);
                }
                else
                {
                    CHash.Add(NowEntryEvent + EVENT_PROLOGE, (int)eTutorialSate.PROLOGUE_01);
                }
            }
        }

        // Locks CheckEvent onto this debug path for the current NowEntryEvent on every later call.
        AutoEventCheckRock = true;
        CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();

        // このタイミングでポップアップを
        if (SetMode)
        {
            // With SetMode, a close-only popup confirms the chosen event id and name.
            UIPopupWindow Popup = UIPopupWindow.OpenTemplate(
                UIPopupWindow.Type.CLOSE,
                "イベント設定完了",
                "イベントがセットされました。\nイベントID : " + NowEntryEvent + "\nイベント名 : " + resultEvent.name,
                null,
                null,
                null
            );
        }

        return true;
    }

    private void DebugError()
    {
        // Close-only popup used for each failure in DebugSetEventId.
        UIPopupWindow Popup = UIPopupWindow.OpenTemplate(
            UIPopupWindow.Type.CLOSE,
            "デバッグエラー",
            "イベントがありません",
            null,
            null,
            null
        );
    }
}
