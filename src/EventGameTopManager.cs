/*
 * Runs the event game's top screen. It fills the score, ranking and sense panels, sets a mission
 * ribbon, cycles a fever effect, and gates game start on event vitality. Start loads the main
 * character's avatar. Nested callbacks then read event progress, closet and room totals, user
 * points and rank. The ribbon is picked by whether the last episode is reached or by the mission
 * state that EventChkMission reports. StartEventGame applies guards, then OpenPopUpWindow checks
 * vitality and offers recovery items or a purchase. Only with vitality does StartGameCheck
 * register the game with the server and change scene. m_PushFlag blocks repeated taps until a path
 * clears it.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Base;
using UnityEngine;
using UnityEngine.UI;

public class EventGameTopManager : EventSceneManagerBase
{
    /// <summary>
    /// Ranks above this limit, and ranks of zero or below, show as "--": 100001 and 0 give "--",
    /// while 100000 gives "100000".
    /// </summary>
    private const int _outrange_rank = 100000;

    /// <summary>
    /// 画面情報テキスト
    /// </summary>
    private enum PANEL_UI
    {
        /// <summary>
        /// 総合得点
        /// </summary>
        TOP_TOTAL_SCORE,

        /// <summary>
        /// 最大得点
        /// </summary>
        TOP_BEST_SCORE,

        /// <summary>
        /// ランキング
        /// </summary>
        TOP_RANKING,

        /// <summary>
        /// 着せ替え
        /// </summary>
        INFO_WEAR_TITLE,

        /// <summary>
        /// アバター
        /// </summary>
        INFO_AVATER_TITLE,

        /// <summary>
        /// インテリア
        /// </summary>
        INFO_INTERIA_TITLE,

        /// <summary>
        /// 着せ替え感性値
        /// </summary>
        INFO_WEAR_SENCE,

        /// <summary>
        /// アバター感性値
        /// </summary>
        INFO_AVATER_SENCE,

        /// <summary>
        /// インテリア感性値
        /// </summary>
        INFO_INTERIA_SENCE,

        /// <summary>
        /// リボンテキスト
        /// </summary>
        MISSION_TEXT,

        /// <summary>
        /// リボンポイント
        /// </summary>
        MISSION_POINT,

        /// <summary>
        /// リストア結果表示
        /// </summary>
        RESTORE_MESSAGE,

        /// <summary>
        /// メッセージ内容
        /// </summary>
        MESSAGE_PANEL_TEXT,

        /// <summary>
        /// 着せ替えはこちら
        /// </summary>
        CLOTHING_BUTTON_TEXT,

        /// <summary>
        /// NUM follows the last label, so its value equals the number of panel labels that
        /// _panel_text is indexed by.
        /// </summary>
        NUM,
    }

    /// <summary>
    /// テキスト番号
    /// </summary>
    public enum TEXT_ID
    {
        /// <summary>
        /// すきすきハッピーパート
        /// </summary>
        REST_HAPPY,

        /// <summary>
        /// タイトル
        /// </summary>
        GAME_TITLE,

        /// <summary>
        /// 再試行
        /// </summary>
        NET_RETRY,

        /// <summary>
        /// ゲーム活力テキスト
        /// </summary>
        GAME_VITALITY,

        /// <summary>
        /// 活力なし
        /// </summary>
        NON_VITAL,

        /// <summary>
        /// 購入して回復
        /// </summary>
        RECOVERY,

        /// <summary>
        /// 活力最大
        /// </summary>
        MAX_VITAL,

        /// <summary>
        /// アイテムステータス減少値
        /// </summary>
        ITEM_STATUS_GAME,

        /// <summary>
        /// アイテム取得エラー
        /// </summary>
        ITEM_ERROR,

        /// <summary>
        /// 活力不足
        /// </summary>
        LACK_VITAL,

        /// <summary>
        /// 改行コード
        /// </summary>
        LINE_CODE,

        /// <summary>
        /// 購入確認
        /// </summary>
        PURCHASED_CHECK,

        /// <summary>
        /// 称号
        /// </summary>
        TITLE_COUNT,

        /// <summary>
        /// 数値変更中の文言
        /// </summary>
        PRICE_CHANGE,

        /// <summary>
        /// 達成数
        /// </summary>
        MISSION_COUNT,

        /// <summary>
        /// 着せ替えでもらえる感性の説明文
        /// </summary>
        WEAR_SENSE,

        /// <summary>
        /// アバターでもらえる感性の説明文
        /// </summary>
        AVATAR_SENSE,

        /// <summary>
        /// インテリアでもらえる感性の説明文
        /// </summary>
        INTERIOR_SENSE,

        /// <summary>
        /// 徐々に回復する旨を伝えるメッセージ
        /// </summary>
        VITAL_MESSAGE,

        /// <summary>
        /// ランキング情報
        /// </summary>
        RANKING_COUNT,

        /// <summary>
        /// 着せ替えパネル下部，着せ替えに行く旨の文言
        /// </summary>
        GO_CLOSET,

        /// <summary>
        /// きゅんメーター現在値テキスト
        /// </summary>
        TOTAL_KARE_SCORE,

        /// <summary>
        /// プレイヤー総合ポイントテキスト
        /// </summary>
        TOTAL_SCORE,

        /// <summary>
        /// ゲームランキングテキスト
        /// </summary>
        GAME_RANKING,

        /// <summary>
        /// すきすきハッピーパートまであと
        /// </summary>
        TO_CLEAR_HAPPY,

        /// <summary>
        /// 回復メッセージ
        /// </summary>
        CHARA_TEXT1,

        /// <summary>
        /// CHARA_TEXT1 to CHARA_TEXT5 are picked by main character ID minus one, so their order
        /// must follow character IDs 1 to 5.
        /// </summary>
        CHARA_TEXT2,

        CHARA_TEXT3,

        CHARA_TEXT4,

        CHARA_TEXT5,

        /// <summary>
        /// The fever variants follow the same character order, and each receives the fever bonus
        /// figure as format argument {0}.
        /// </summary>
        CHARA_FEVER_TEXT1,

        CHARA_FEVER_TEXT2,

        CHARA_FEVER_TEXT3,

        CHARA_FEVER_TEXT4,

        CHARA_FEVER_TEXT5,

        /// <summary>
        /// m_TextList is indexed by these values, so its entries must follow this order.
        /// </summary>
        NUM,
    }

    /// <summary>
    /// タイトル
    /// </summary>
    private enum TITLE
    {
        /// <summary>
        /// 一番高いきゅんメーター
        /// </summary>
        BEST_KARE_SCORE,

        /// <summary>
        /// 一番高いポイント
        /// </summary>
        BEST_TOTAL_SCORE,

        /// <summary>
        /// ゲームランキング
        /// </summary>
        EVENT_RANKING,

        /// <summary>
        /// NUM equals the number of title labels in _title_text.
        /// </summary>
        NUM,
    }

    /// <summary>
    /// Keeps the CheckFeverTimer loop running. StartGameCheck clears it on a successful start, so
    /// the loop ends after its current wait.
    /// </summary>
    public bool _check_fever = true;

    // ラベルのテキスト配列
    public Text[] _panel_text;

    // ２枚目パネルのラベルのテキスト配列
    public Text[] _title_text;

    public Image _mini_chara;

    // ミニキャラ画像
    public Sprite[] _event_minichar_spr;

    /// <summary>
    /// The one popup body shared by every vitality popup here; each use calls Reset before setting
    /// text and layout.
    /// </summary>
    public CommonPopUp _pop_up;

    /// <summary>
    /// Instantiated when the player accepts buying a recovery item. It must carry a
    /// BuyItemOtherScene component.
    /// </summary>
    public GameObject ItemBuyBasePrefab;

    public GameObject _character;

    public GameObject _ribbon;

    /// <summary>
    /// Ribbon position used when a mission target or the last-episode message is shown.
    /// </summary>
    public Vector3 m_is_mission_pos = new Vector3(-181, -172, 0);

    /// <summary>
    /// Ribbon position used when there is no mission to show.
    /// </summary>
    public Vector3 m_not_mission_pos = new Vector3(-635, -172, 0);

    public Vector3 _fever_font_pos = new Vector3(0, 0, 0);// 効果表示位置

    // リボンに載った時の調整値
    private readonly Vector3 m_clear_message_pos = new Vector3(20, 0, 0);

    /// <summary>
    /// The fever effect object is created under this button's transform.
    /// </summary>
    public GameObject _start_button;

    private CEvent cEvent;

    /// <summary>
    /// Non-null only while a fever effect is shown. SetCharacterText uses it to choose the fever or
    /// normal line.
    /// </summary>
    private FontAnimationManager m_Fever;

    private System.TimeSpan m_FeverTime;

    // タッチした時，画面表示切り替え
    private bool m_PushFlag;

    /// <summary>
    /// Filled by DataCommon.getGameCurrentData in OpenPopUpWindow. Element 0 is the value compared
    /// with zero to decide whether play is possible.
    /// </summary>
    int[] dataGame = new int[2];

    // Use this for initialization
    private void Start() {
        InitText();
        // A fresh fever struct is made before CheckFeverTimer starts, because that coroutine
        // writes its campaign fields.
        EventGameGlobalValue.FEVER_DETAIL = new BonusManager.FEVER_STRUCT();
        var ui = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal, null);
        m_PushFlag = false;
        FlashButton.Create(transform.Find("StartButton"), FlashButton.Type.GLOSS);
        // The fever loop starts before the avatar and panel data arrive, so SetCharacterText may
        // run before the panel texts are filled.
        StartCoroutine(CheckFeverTimer());
        MonoSingleton<AvatarManager>.instance.KareAvatarCoordinate(
            CachedMonoSingleton<EventManager>.instance.GetMainCharacterID(),
            kareAvatar => {
                cEvent = new CEvent();
                kareAvatar.transform.SetParent(_character.transform);
                kareAvatar.transform.localPosition = Vector3.zero;
                kareAvatar.transform.localScale = Vector3.one * 55;
                // Layer 5 is Unity's UI layer. It is applied to the container and every child,
                // including the avatar just parented.
                CommonUtils.SetLayerRecursively(_character, 5);
                MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
                cEvent.GetEventMainCharacter(
                    this,
                    CachedMonoSingleton<EventManager>.instance.NowEntryEvent,
                    resultMain => {
                        var epsInfo = new List<CIUserCharacterEvent> { resultMain };
                        if (epsInfo != null) {
                            CCloset closet = new CCloset();
                            CRoom room = new CRoom();

                            //きゅんメーター
                            int kare_point=0;

                            // kare_point, total_point and total_interia are read right after these
                            // calls, so the panel shows callback results only when each callback
                            // runs before its call returns.
                            closet.countCloset(
                                this,
                                2,
                                2,
                                res => {
                                    kare_point = res;
                                }
                                );
                            //総合ポイント
                            int total_point = 0;

                            closet.countCloset(
                                this,
                                1,
                                0,
                                res => {
                                    total_point = res;
                                }
                                );
                            //インテリア
                            int total_interia = 0;

                            room.getTotalSense(
                                this,
                                res => {
                                    total_interia = res;
                                }
                                );
                            //Panel表記
                            SetInfoPanle(kare_point,total_point,total_interia);
                            //ゲーム情報
                            int TotalPont = 0;

                            // TotalPont is passed to SetGameScreen inside the rank callback, so it
                            // must be set by then, or the best-score label shows 0.
                            cEvent.GetEventUser(
                                this,
                                CachedMonoSingleton<EventManager>.instance.NowEntryEvent,
                                res => {
                                    TotalPont = res.game_total_point;
                                }
                            );

                            cEvent.GetEventRankInfo(
                                this,
                                CachedMonoSingleton<EventManager>.instance.NowEntryEvent,
                                res => {
                                    if (res != null) {
                                        // The rank's total_score fills the total-score label, the
                                        // user's game_total_point fills the best-score label, and
                                        // event_rank fills the rank.
                                        SetGameScreen(res.total_score, TotalPont, (int)res.event_rank);
                                    } else {
                                        // With no rank info, both scores show 0 and the rank shows
                                        // "--", because 0 falls outside the valid range.
                                        SetGameScreen(0, 0, 0);
                                    }
                                }
                            );

                            // ミニキャラ設定
                            EventGameGlobalValue.MISSION_FLAG = false;
                            // Sprites are indexed by character ID minus one, so ID 3 uses element
                            // 2 and IDs must start at 1.
                            _mini_chara.sprite = _event_minichar_spr[CachedMonoSingleton<EventManager>.instance.GetMainCharacterID() - 1];
                            _mini_chara.SetNativeSize();

                            // At the last episode, the ribbon shows the rest-happy text and the
                            // remaining points, and no mission lookup happens.
                            if (CachedMonoSingleton<EventManager>.instance.CheckLastEpisode()) {
                                var get_Mission_Point = CachedMonoSingleton<EventManager>.instance.GetRestHappyEndPoint();
                                _ribbon.transform.localPosition = m_is_mission_pos;
                                SetRibbon(m_TextList[(int)TEXT_ID.REST_HAPPY].text);

                                if (get_Mission_Point > 0) {
                                    SetRibbon(get_Mission_Point);
                                } else {
                                    // With no points left, the point label is shifted by
                                    // m_clear_message_pos and SetRibbon(0) puts the clear message
                                    // there.
                                    _panel_text[(int)PANEL_UI.MISSION_POINT].transform.localPosition
                                        = m_clear_message_pos;
                                    SetRibbon(0);
                                }
                                StartCoroutine(CheckLoadBanner());
                            } else {
                                int ClearCount = 0;
                                MonoSingleton<EpisodeManager>.instance.EventChkMission((resultType, episode, scenarioInfos) => {
                                    // This stores the player's game points globally and takes
                                    // clear_count, which selects the mission row further down.
                                    cEvent.GetEventUser(
                                   this,
                                   CachedMonoSingleton<EventManager>.instance.NowEntryEvent,
                                   res => {
                                       EventGameGlobalValue.GAME_PLAYER_POINT = res.game_total_point;
                                       ClearCount = res.clear_count;
                                   }
                                   );
                                    // None and a non-game mission hide the ribbon at the
                                    // no-mission position. NotClear with a game mission shows the
                                    // points still needed. Normal shows the clear message.
                                    switch (resultType) {
                                        case EpisodeManager.eMissionClearType.None:
                                            _ribbon.transform.localPosition = m_not_mission_pos;
                                            break;

                                        case EpisodeManager.eMissionClearType.NotClear:
                                            var missionType = MonoSingleton<EpisodeManager>.instance.ChkMissionType(scenarioInfos);

                                            if (missionType == EpisodeManager.eMissionType.EventGame) {
                                                var episode_list = new List<CIMstEpisode>();
                                                cEvent.GetEventEpisodeList(
                                                this,
                                                CachedMonoSingleton<EventManager>.instance.GetMainCharacterID(),
                                                (int)episode_type.EVENT_MAIN,
                                                CachedMonoSingleton<EventManager>.instance.NowEntryEvent,
                                                resultList => {
                                                    episode_list = resultList;
                                                }
                                                );
                                                var ScenarioInfoId = 0;
                                                // The scenario is found by matching each episode's
                                                // progress against the character's story_progress.
                                                // ScenarioInfoId stays 0 if no episode matches.
                                                for (var i = 0; i < episode_list.Count; i++) {
                                                    if (episode_list[i].episode_progress ==
                                                        epsInfo[0].story_progress) {
                                                        ScenarioInfoId = episode_list[i].scenario_info_id;
                                                        break;
                                                    }
                                                }
                                                var scenarioInfo = DataControllerBase.GetMasterScenarioInfo(this, "episode_info_id = " + ScenarioInfoId);
                                                var mission_point = 0;
                                                // The mission row is chosen by the scenario's value
                                                // and the current clear count, and the first row's
                                                // mission_point is the target.
                                                var mstGM_e = DataControllerBase.GetMasterGameMissionEvent(this, "game_mission_event_id = "
                                                                            + scenarioInfo[0].value + " and clear_count = " + ClearCount);
                                                mission_point = mstGM_e[0].mission_point;
                                                cEvent.GetEventUser(
                                                this,
                                                CachedMonoSingleton<EventManager>.instance.NowEntryEvent,
                                                user_event => {
                                                    // Remaining points are the target minus current game
                                                    // points: 5000 - 3200 = 1800. A result of 0 or less
                                                    // makes SetRibbon show the clear message.
                                                    mission_point -= user_event.game_total_point;
                                                }
                                                );
                                                SetRibbon(mission_point);
                                                _ribbon.transform.localPosition = m_is_mission_pos;
                                                // MISSION_FLAG was reset to false above, and it
                                                // becomes true only on this game-mission branch.
                                                EventGameGlobalValue.MISSION_FLAG = true;
                                            } else {
                                                _ribbon.transform.localPosition = m_not_mission_pos;
                                            }
                                            break;

                                        case EpisodeManager.eMissionClearType.Normal:
                                            _ribbon.transform.localPosition = m_is_mission_pos;
                                            // Passing 0 selects the clear message in
                                            // SetRibbon(int).
                                            SetRibbon(0);
                                            break;
                                    }
                                    //　ロード終わったら振る
                                    StartCoroutine(CheckLoadBanner());
                                });
                            }
                        }
                    }
                );
            }
        );
    }

    /// <summary>
    /// Ends the screen effect one frame after being started. It does not inspect the banner icons.
    /// </summary>
    private IEnumerator CheckLoadBanner() {
        yield return null;
        CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
    }

    public void ChangeSceneToEventGameRanking() {
        if (CachedMonoSingleton<SceneManager>.instance.IsChange)
            return;
        if (Input.touchCount > 1)
            return;
        // The flag is set before the scene change and is never cleared here, so a second tap
        // cannot start another change.
        if (m_PushFlag)
            return;
        m_PushFlag = true;
        MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);
        CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventGameRanking();
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
    }

    public void ChangeSceneToCloset() {
        if (CachedMonoSingleton<SceneManager>.instance.IsChange)
            return;
        if (Input.touchCount > 1)
            return;
        if (m_PushFlag)
            return;
        m_PushFlag = true;
        // A CHash entry is added before the closet menu opens, on the same one-shot flag as the
        // ranking button.
        CHash.Add("CLOSET_START_MALE_AVATAR", 1);
        MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);
        CachedMonoSingleton<AppManager>.instance.menu_btn_closet();
    }

    /// <summary>
    /// ゲームスタート
    /// </summary>
    public void StartEventGame() {
        // The guards run in this order: event period, scene change, multi-touch, then the vitality
        // check in OpenPopUpWindow.
        if (!CachedMonoSingleton<EventManager>.instance.CheckEventPeriod())
            return;
        if (CachedMonoSingleton<SceneManager>.instance.IsChange)
            return;
        if (Input.touchCount > 1)
            return;
        // Without vitality, the flag is cleared so the button can be pressed again. A recovery
        // popup later calls StartGameCheck on its own.
        if (!OpenPopUpWindow()) {
            m_PushFlag = false;
            return;
        }
        else {
            // With vitality, a tap while a start is already pending is dropped here.
            if (m_PushFlag)
                return;
            m_PushFlag = true;
            MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK2);
            StartGameCheck();
        }
    }

    /// <summary>
    /// スタート確認
    /// </summary>
    private void StartGameCheck() {
        //クライアント側からサーバーに登録
        cEvent.StartEventGame(
            this,
            CachedMonoSingleton<EventManager>.instance.NowEntryEvent,
            CachedMonoSingleton<EventManager>.instance.GetMainCharacterID(),
            result => {
                if (result != null) {
                    if (result.result_code == Constants.API_RESULT_CODE.OK) {
                        var ne = new UINetworkPopup();
                        ne.OnNetworkConnectionStart();
                        // The server's game key is stored globally before the scene change, for
                        // use by the event game scene.
                        EventGameGlobalValue.GAME_KEY = result.game_key;
                        // This ends the fever loop, so its coroutine stops after its current wait.
                        _check_fever = false;
                        CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventGame();
                        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu);
                    }
                    else if (EventGameGlobalValue.GAME_KEY == string.Empty) {
                        UICommonButton.ButtonAction action = () => {
                            m_PushFlag = false;
                            return true;
                        };
                        UIPopupWindow.OpenTemplate(
                            UIPopupWindow.Type.OK,
                            m_TextList[(int)TEXT_ID.GAME_TITLE].text,
                            m_TextList[(int)TEXT_ID.NET_RETRY].text,
                            null,
                            action
                            );
                    }
                    else {
                        m_PushFlag = false;
                    }
                }
                else {
                    // A null server result also re-enables the start button.
                    m_PushFlag = false;
                }
            }
        );
    }

    /// <summary>
    /// スタートの際，活力のポップアップを表示するかの判定
    /// </summary>
    /// <returns></returns>
    private bool OpenPopUpWindow() {
        //　プレイに必要な活力を持っているかチェック
        CEvent checkEvent = new CEvent();
        // dataGame is read right after this call, so the check below uses fresh vitality only when
        // the callback runs before GetEventUser returns.
        checkEvent.GetEventUser(
            this,
            CachedMonoSingleton<EventManager>.instance.NowEntryEvent,
            res => {
                if (res != null) {
                    dataGame = DataCommon.getGameCurrentData(res.game_vitality, res.game_vitality_update);
                }
            }
        );

        // At zero or below, the item flow starts and the method returns false. Any positive value
        // returns true and lets the game start.
        if (dataGame[0] <= 0)//足りない時はボタンを有効にする。
        {
            // This effect type finds both the master recovery item, for its name, and the user's
            // matching items.
            var recovery_item_id = (int)Constants.ITEM_EFECT_TYPE.RECOVER_EVENT_GAME_VITALITY;
            var vital_name = m_TextList[(int)TEXT_ID.GAME_VITALITY].text;
            var mstItemLists = DataControllerBase.GetMasterItem(this, "effect_type = " + recovery_item_id);
            var item_name = mstItemLists[0].name;
            // 回復アイテム所持数
            CItem cItem = new CItem();
            cItem.getUserItems(
                this,
                userItems =>
                {
                    // Counts add up across every matching stack (stacks of 2 and 3 give itemNum
                    // 5), and itemId keeps the last match's id.
                    int itemNum = 0;
                    int itemId = 0; //回復アイテムID
                    for (int i = 0; i < userItems.Count; i++)
                    {
                        if (userItems[i].effect_type == recovery_item_id)
                        {
                            itemId = userItems[i].id;
                            itemNum += userItems[i].value;
                        }
                    }

                    // With items in hand, a use popup offers recovery. With none, the purchase
                    // popup below is shown.
                    if (itemNum > 0)
                    {
                        // 計算して使用する
                        MonoSingleton<UseItemManager>.instance.OpenItemUsePopupSimple(m_TextList[(int)TEXT_ID.GAME_TITLE].text,
                            string.Format(m_TextList[(int)TEXT_ID.NON_VITAL].text, vital_name),
                            Constants.ITEM_EFECT_TYPE.RECOVER_EVENT_GAME_VITALITY,
                            itemNum,
                            dataGame[0],
                            itemUseNum =>
                            {
                                // イベント活力が回復しているかチェック
                                if (!cEvent.CheckEventVital(Constants.ITEM_EFECT_TYPE.RECOVER_EVENT_GAME_VITALITY))
                                {
                                    // イベント活力を回復する
                                    cEvent.useItemForEvent(
                                        this,
                                        itemId,
                                        Constants.ITEM_EFECT_TYPE.RECOVER_EVENT_GAME_VITALITY,
                                        itemUseNum,
                                        CachedMonoSingleton<EventManager>.instance.NowEntryEvent,
                                        CachedMonoSingleton<EventManager>.instance.GetMainCharacterID(),
                                        result =>
                                        {
                                            // On success, the message gets the item name, the used
                                            // count twice and the count left: using 2 of 5 leaves
                                            // 3.
                                            if (result)
                                            {
                                                // ポップアップの文言指定
                                                string message = string.Format(
                                                    m_TextList[(int)TEXT_ID.RECOVERY].text,
                                                    item_name,
                                                    itemUseNum,
                                                    itemUseNum,
                                                    itemNum - itemUseNum
                                                    );
                                                _pop_up.Reset();
                                                _pop_up.SetText(message);
                                                _pop_up.SetTextAnchor(TextAnchor.MiddleLeft);
                                                _pop_up.SetPosition(new Vector3(35.0f, 0.0f, 0.0f));
                                                _pop_up.SetHeight(150.0f);
                                                // OK here calls StartGameCheck directly, bypassing
                                                // StartEventGame's guards and this vitality check,
                                                // since recovery just succeeded.
                                                UIPopupWindow.OpenTemplate(
                                                    UIPopupWindow.Type.OK,
                                                    m_TextList[(int)TEXT_ID.GAME_TITLE].text,
                                                    message,
                                                    _pop_up,
                                                    () =>
                                                    {
                                                        // 回復しました
                                                        // ゲーム開始する
                                                        StartGameCheck();
                                                        return true;
                                                    }
                                                );
                                            }
                                            else
                                            {
                                                // If item use fails, the start button is re-enabled.
                                                m_PushFlag = false;
                                            }
                                        }
                                    );
                                }
                                else
                                {
                                    // When CheckEventVital returns true, no item is used. An error
                                    // popup with the max-vitality text appears, and its OK
                                    // re-enables the button.
                                    _pop_up.Reset();
                                    _pop_up.SetText(
                                        string.Format(
                                            m_TextList[(int)TEXT_ID.MAX_VITAL].text, m_TextList[(int)TEXT_ID.ITEM_STATUS_GAME].text
                                        )
                                    );
                                    _pop_up.SetTextAnchor(TextAnchor.MiddleLeft);
                                    _pop_up.SetFontSize(25);
                                    _pop_up.SetHeight(70.0f);
                                    UIPopupWindow.OpenTemplate(
                                        UIPopupWindow.Type.OK,
                                        m_TextList[(int)TEXT_ID.ITEM_ERROR].text,
                                        "",
                                        _pop_up,
                                        () =>
                                        {
                                            // スタート前の状態戻す
                                            m_PushFlag = false;
                                            return true;
                                        }
                                    );
                                }
                                return true;
                            },
                            null
                        );
                    }
                    else
                    {
                        // 回復アイテムがない
                        _pop_up.Reset();
                        // The body is the lack-vitality text, a line-break text, and the purchase
                        // prompt formatted with the item name. The same text is also the popup
                        // message.
                        _pop_up.SetText(m_TextList[(int)TEXT_ID.LACK_VITAL].text + m_TextList[(int)TEXT_ID.LINE_CODE].text + string.Format(m_TextList[(int)TEXT_ID.PURCHASED_CHECK].text, item_name));
                        _pop_up.SetTextAnchor(TextAnchor.MiddleCenter);
                        _pop_up.SetHeight(100.0f);
                        UIPopupWindow.OpenTemplate(
                            UIPopupWindow.Type.CANCEL_OK,
                            m_TextList[(int)TEXT_ID.GAME_TITLE].text,
                            m_TextList[(int)TEXT_ID.LACK_VITAL].text + m_TextList[(int)TEXT_ID.LINE_CODE].text + string.Format(m_TextList[(int)TEXT_ID.PURCHASED_CHECK].text, item_name),
                            _pop_up,
                            () =>
                            {
                                //　オブジェクト読み込んで、課金処理
                                GameObject buyObject = Instantiate(ItemBuyBasePrefab) as GameObject;
                                BuyItemOtherScene bi = buyObject.GetComponent<BuyItemOtherScene>();
                                // Both BuyItem callbacks are empty, so a purchase does not start
                                // the game from here.
                                bi.BuyItem(
                                    recovery_item_id,
                                    () =>
                                    {
                                        // 成功時処理
                                    },
                                    () =>
                                    {
                                        // ネットワーク接続失敗した処理
                                    }
                                );
                                return true;
                            }
                        );
                    }
                }
            );
            // This returns false at once, and the item lookup and popups above continue through
            // their callbacks.
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// フィーバー状態の確認
    /// </summary>
    private IEnumerator CheckFeverTimer() {
        // Each pass waits 1 second by default. When a fever is found, it waits the fever's
        // remaining seconds instead (a 90-second span waits 90), then removes the effect.
        float wait = 0.0f;
        while (_check_fever)
        {
            wait = 1.0f;
            // A new fever check is made only when no effect is shown, so an active fever is not
            // queried again until it is removed.
            if (m_Fever == null)
            {
                CachedMonoSingleton<BonusManager>.instance.CheckGameFever(
                    res =>
                    {
                        if (res.span.TotalSeconds > 0)
                        {
                            m_FeverTime = res.span;
                            EventGameGlobalValue.FEVER_DETAIL.campaign = res.campaign;
                            // wait uses this span only if CheckGameFever calls back before
                            // returning, because the yield below reads wait straight after.
                            wait = (float)m_FeverTime.TotalSeconds;
                            m_Fever = CachedMonoSingleton<AppManager>.instance.GetFeverObject(_start_button.transform, _fever_font_pos);
                            SetCharacterText();
                        }
                        else
                        {
                            // With no fever, the campaign type is set to 0 and the loop checks
                            // again after 1 second.
                            EventGameGlobalValue.FEVER_DETAIL.campaign.type = 0;
                        }
                    },
                    CachedMonoSingleton<EventManager>.instance.NowEntryEvent
                );
                // エフェクト終わるまで
            }

            yield return new WaitForSeconds(wait);
            // エフェクト終わったら
            if (m_Fever != null) {
                // The effect object is destroyed and the field cleared before SetCharacterText, so
                // the normal line replaces the fever line.
                Destroy(m_Fever.gameObject);
                m_Fever = null;
                SetCharacterText();
            }
        }
    }

    /// <summary>
    /// Panel情報初期化
    /// </summary>
    /// <param name="total_point"></param>
    /// <param name="best_score"></param>
    /// <param name="ranking"></param>
    private void SetGameScreen(int total_point, int best_score, int ranking) {
        // The total score is first formatted with PRICE_CHANGE, then nested in TITLE_COUNT.
        _panel_text[(int)PANEL_UI.TOP_TOTAL_SCORE].text = string.Format(m_TextList[(int)TEXT_ID.TITLE_COUNT].text, string.Format(m_TextList[(int)TEXT_ID.PRICE_CHANGE].text, total_point));
        _panel_text[(int)PANEL_UI.TOP_BEST_SCORE].GetComponent<Text>().text = string.Format(m_TextList[(int)TEXT_ID.MISSION_COUNT].text, best_score);
        _panel_text[(int)PANEL_UI.INFO_WEAR_TITLE].text = m_TextList[(int)TEXT_ID.WEAR_SENSE].text;
        _panel_text[(int)PANEL_UI.INFO_AVATER_TITLE].text = m_TextList[(int)TEXT_ID.AVATAR_SENSE].text;
        _panel_text[(int)PANEL_UI.INFO_INTERIA_TITLE].text = m_TextList[(int)TEXT_ID.INTERIOR_SENSE].text;
        _panel_text[(int)PANEL_UI.RESTORE_MESSAGE].text = m_TextList[(int)TEXT_ID.VITAL_MESSAGE].text;

        string textRank = string.Empty;
        // Ranks above 100000 or at zero or below show "--"; 57 shows "57".
        if (ranking > _outrange_rank || ranking <= 0) {
            textRank = "--";
        } else {
            textRank = ranking.ToString();
        }
        _panel_text[(int)PANEL_UI.TOP_RANKING].GetComponent<Text>().text = string.Format(m_TextList[(int)TEXT_ID.RANKING_COUNT].text, textRank);

        // The character line is refreshed here as well, so it reflects whether a fever is active
        // at the time the panel is filled.
        SetCharacterText();
        _panel_text[(int)PANEL_UI.CLOTHING_BUTTON_TEXT].text = m_TextList[(int)TEXT_ID.GO_CLOSET].text;
        _title_text[(int)TITLE.BEST_KARE_SCORE].text = m_TextList[(int)TEXT_ID.TOTAL_KARE_SCORE].text;
        _title_text[(int)TITLE.BEST_TOTAL_SCORE].text = m_TextList[(int)TEXT_ID.TOTAL_SCORE].text;
        _title_text[(int)TITLE.EVENT_RANKING].text = m_TextList[(int)TEXT_ID.GAME_RANKING].text;
    }

    /// <summary>
    /// 回復時用Text変更
    /// </summary>
    private void SetCharacterText() {
        int rand_text_id = 0;
        string characterText = string.Empty;
        if (m_Fever != null)
        {
            // The text index is offset by character ID minus one: character 2 picks
            // CHARA_FEVER_TEXT2.
            rand_text_id = (int)TEXT_ID.CHARA_FEVER_TEXT1 + (CachedMonoSingleton<EventManager>.instance.GetMainCharacterID() - 1);
            int Id = EventGameGlobalValue.FEVER_DETAIL.campaign.bonus_id;
            // Integer division drops the last two digits, and negatives clamp to 0: 250 gives 2,
            // 99 gives 0, -150 gives -1 and then 0.
            Id /= 100;
            if (Id < 0)
            {
                Id = 0;
            }
            characterText = string.Format(m_TextList[rand_text_id].text, Id);
        }
        else
        {
            rand_text_id = (int)TEXT_ID.CHARA_TEXT1 + (CachedMonoSingleton<EventManager>.instance.GetMainCharacterID() - 1);
            characterText = m_TextList[rand_text_id].text;
        }
        _panel_text[(int)PANEL_UI.MESSAGE_PANEL_TEXT].text = characterText;
    }

    /// <summary>
    /// Each sense value is formatted through TITLE_COUNT. Start passes kare_point as wearSense and
    /// total_point as avatarSense.
    /// </summary>
    private void SetInfoPanle(int wearSense, int avatarSense, int interiorSense) {
        _panel_text[(int)PANEL_UI.INFO_WEAR_SENCE].text =
            string.Format(m_TextList[(int)TEXT_ID.TITLE_COUNT].text, wearSense);
        _panel_text[(int)PANEL_UI.INFO_AVATER_SENCE].text =
            string.Format(m_TextList[(int)TEXT_ID.TITLE_COUNT].text, avatarSense);
        _panel_text[(int)PANEL_UI.INFO_INTERIA_SENCE].text =
            string.Format(m_TextList[(int)TEXT_ID.TITLE_COUNT].text, interiorSense);
    }

    /// <summary>
    /// リボンのポイント表示
    /// </summary>
    /// <param name="point"></param>
    private void SetRibbon(int point) {
        // A positive point count is shown through MISSION_COUNT: 1800 shows the count, while 0 or
        // -200 shows the TO_CLEAR_HAPPY text.
        if (point > 0) {
            _panel_text[(int)PANEL_UI.MISSION_POINT].text = string.Format(
                m_TextList[(int)TEXT_ID.MISSION_COUNT].text, point.ToString()
            );
        } else {
            _panel_text[(int)PANEL_UI.MISSION_POINT].text
                = m_TextList[(int)TEXT_ID.TO_CLEAR_HAPPY].text;
        }
    }

    /// <summary>
    /// リボンのテキスト表示
    /// </summary>
    /// <param name="text"></param>
    private void SetRibbon(string text) {
        // This overload sets only the ribbon's message label. The int overload sets the point
        // label.
        _panel_text[(int)PANEL_UI.MISSION_TEXT].text = text;
    }
}
