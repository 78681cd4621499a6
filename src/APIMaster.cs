/// <summary>
/// 想定する順番
/// 
/// Master/GetCharacter	キャラクター一覧情報を取得
/// Master/GetClothing	服一覧情報を取得
/// Master/GetEpisode	ストーリー１章情報を取得
/// Master/GetEvent	イベント情報を取得
/// Master/GetFirstName	なまえ(名)情報を取得
/// Master/GetFurniture	家具一覧情報を取得
/// Master/GetGacha	ガチャ一覧情報を取得
/// Master/GetGachaBonus	ボーナス情報を取得
/// Master/GetGachaRarity	レア情報を取得
/// Master/GetGachaReward	ガチャ当選アイテム情報を取得
/// Master/GetGameAppellation	称号情報を取得
/// Master/GetGameRankReward	ランク報酬情報を取得
/// Master/GetHelp	ヘルプ情報を取得
/// Master/GetInformation	ニュース情報を取得
/// Master/GetInvitation	招待情報を取得
/// Master/GetItem	アイテム情報を取得
/// Master/GetLastName	なまえ(姓)情報を取得
/// Master/GetLogin	ログイン情報を取得
/// Master/GetPresent	プレゼント一覧情報を取得
/// Master/GetResource	リソース情報を取得
/// Master/GetReward	報酬情報を取得
/// Master/GetScenarioInfo	シナリオ情報を取得
/// Master/GetShop	ショップ情報を取得
/// Master/GetStill	スチル一覧情報を取得
/// Master/GetStore	ストア情報を取得
/// Master/GetTalk	会話一覧情報を取得
/// Master/GetTalkById	
/// Master/GetTalkDetail	会話詳細一覧情報を取得
/// Master/GetTalkDetailById	
/// Master/GetTalkMessage	会話選択一覧情報を取得
/// Master/GetTalkMessageById	
/// Master/GetTalkMsgPoint	会話選択ポイント情報を取得
/// Master/GetTalkPointFavorability	好感度情報を取得
/// Master/GetTalkResponse	回答一覧情報を取得
/// Master/GetTalkResponseById	
/// Master/GetVoice	音声情報を取得
/// Master/GetGameScoreOffset	スコア補正情報を取得
/// Master/GetUserInitial	ユーザー初期化データ情報を取得
/// Master/GetCharacterEvent	キャラクターイベント情報を取得
/// Master/GetEventReward	イベント報酬情報を取得
/// Master/GetConfig	コンフィグ情報を取得
/// Master/GetPopMessages	ポップメッセージリストを取得
/// Master/GetCampaign	キャンペーン情報を取得
/// Master/GetLoginGrade	ログインボーナスランク情報を取得
/// Master/GetGradeBonus	ランクボーナス情報を取得
/// </summary>
/// 
public class APIMaster : APIBase
{
    /// <summary>
    /// Every method in this class sends one action to this controller with a null third argument
    /// and returns isHttpSuccess as it stands after HttpRequest. The action string always equals
    /// the method name, except for GetTalkPointFavorabiliry, which sends GetTalkPointFavorability.
    /// </summary>
    private const string ControllerID = "Master";
    /// <summary>
    /// キャラクター一覧情報を取得
    /// </summary>
    public bool GetCharacter()
    {
        // Master character list; APIUser.GetUserCharacter sends GetCharacterList to the User
        // controller for the user's own characters.
        var actionID = "GetCharacter";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 服一覧情報を取得
    /// </summary>
    public bool GetClothing()
    {
        // The User-side counterpart is APIUser.GetUserClothing, which sends GetClosetList.
        var actionID = "GetClothing";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// ストーリー１章情報を取得
    /// </summary>
    public bool GetEpisode()
    {
        // Master episode data; APIEpisode sends the progress actions to the Episode controller.
        var actionID = "GetEpisode";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// イベント情報を取得
    /// </summary>
    public bool GetEvent()
    {
        // Master event data; APIUser.GetUserEvent sends GetUserEvent to the User controller.
        var actionID = "GetEvent";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// なまえ(名)情報を取得
    /// </summary>
    public bool GetFirstName()
    {
        // Paired with GetLastName below; the two are separate requests, each with its own success
        // flag.
        var actionID = "GetFirstName";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 家具一覧情報を取得
    /// </summary>
    public bool GetFurniture()
    {
        // APIUser.GetUserFurniture sends GetFurnitureList for the User side.
        var actionID = "GetFurniture";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// ガチャ一覧情報を取得
    /// </summary>
    public bool GetGacha()
    {
        // First of four gacha master actions (GetGacha, GetGachaBonus, GetGachaRarity,
        // GetGachaReward), each fetched by its own request.
        var actionID = "GetGacha";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// ボーナス情報を取得
    /// </summary>
    public bool GetGachaBonus()
    {
        // A separate request from GetGacha; no gacha is selected by this call.
        var actionID = "GetGachaBonus";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// レア情報を取得
    /// </summary>
    public bool GetGachaRarity()
    {
        // Rarity data comes from its own action, not as part of GetGacha.
        var actionID = "GetGachaRarity";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// ガチャ当選アイテム情報を取得
    /// </summary>
    public bool GetGachaReward()
    {
        // Last of the gacha group; APIGacha.Run is the draw itself on the Gacha controller.
        var actionID = "GetGachaReward";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 称号情報を取得
    /// </summary>
    public bool GetGameAppellation()
    {
        // Fetched apart from GetGameRankReward below.
        var actionID = "GetGameAppellation";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// ランク報酬情報を取得
    /// </summary>
    public bool GetGameRankReward()
    {
        // APIGame.GetRankInfo fetches rank info from the Game controller, apart from this reward
        // table.
        var actionID = "GetGameRankReward";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// ヘルプ情報を取得
    /// </summary>
    public bool GetHelp()
    {
        // Help data, fetched with no parameters.
        var actionID = "GetHelp";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// ニュース情報を取得
    /// </summary>
    public bool GetInformation()
    {
        // APIUser.GetNewInformations sends GetNewInformations to the User controller.
        var actionID = "GetInformation";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 招待情報を取得
    /// </summary>
    public bool GetInvitation()
    {
        // APIUser.RegistInvitation is the matching User-controller action.
        var actionID = "GetInvitation";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// アイテム情報を取得
    /// </summary>
    public bool GetItem()
    {
        // APIUser.GetUserItem sends GetItemList, and APIItem.UseItem sends UseItem to the Item
        // controller.
        var actionID = "GetItem";
        
        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// なまえ(姓)情報を取得
    /// </summary>
    public bool GetLastName()
    {
        // Second half of the name pair begun by GetFirstName.
        var actionID = "GetLastName";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// ログイン情報を取得
    /// </summary>
    public bool GetLogin()
    {
        // Distinct from GetLoginGrade further down and from APIUser.GetUserLoginBonus, which sends
        // GetLoginBonus.
        var actionID = "GetLogin";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// プレゼント一覧情報を取得
    /// </summary>
    public bool GetPresent()
    {
        // Same action name as APIPresent.GetPresent, but sent to Master instead of Present.
        var actionID = "GetPresent";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// リソース情報を取得
    /// </summary>
    public bool GetResource()
    {
        // APIUser has GetDiffResource and GetLastResourceRevision under the User controller.
        var actionID = "GetResource";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 報酬情報を取得
    /// </summary>
    public bool GetReward()
    {
        // Reward table, separate from GetGachaReward, GetGameRankReward and GetEventReward.
        var actionID = "GetReward";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// シナリオ情報を取得
    /// </summary>
    public bool GetScenarioInfo()
    {
        // Scenario info, fetched with no parameters.
        var actionID = "GetScenarioInfo";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// ショップ情報を取得
    /// </summary>
    public bool GetShop()
    {
        // APIShop sends Buy and Purchase to the Shop controller.
        var actionID = "GetShop";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// スチル一覧情報を取得
    /// </summary>
    public bool GetStill()
    {
        // Still list, fetched with no parameters.
        var actionID = "GetStill";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// ストア情報を取得
    /// </summary>
    public bool GetStore()
    {
        // Store data, separate from GetShop above.
        var actionID = "GetStore";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 会話一覧情報を取得
    /// </summary>
    public bool GetTalk()
    {
        // GetTalk, GetTalkDetail, GetTalkMessage and GetTalkResponse each have a ById variant
        // below, sent as a distinct action string.
        var actionID = "GetTalk";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    public bool GetTalkById()
    {
        // A separate action from GetTalk; its success goes through the same isHttpSuccess.
        var actionID = "GetTalkById";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 会話詳細一覧情報を取得
    /// </summary>
    public bool GetTalkDetail()
    {
        // Detail table; its ById variant follows.
        var actionID = "GetTalkDetail";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 会話詳細一覧情報を取得
    /// </summary>
    public bool GetTalkDetailById()
    {
        // Distinct action from GetTalkDetail.
        var actionID = "GetTalkDetailById";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 会話選択一覧情報を取得
    /// </summary>
    public bool GetTalkMessage()
    {
        // Message table; its ById variant follows.
        var actionID = "GetTalkMessage";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 会話選択一覧情報を取得
    /// </summary>
    public bool GetTalkMessageById()
    {
        // Distinct action from GetTalkMessage.
        var actionID = "GetTalkMessageById";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 会話選択ポイント情報を取得
    /// </summary>
    public bool GetTalkMsgPoint()
    {
        // APIUser.GetUserTalkPoint sends GetTalkPointList for the user's points.
        var actionID = "GetTalkMsgPoint";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 好感度情報を取得
    /// </summary>
    public bool GetTalkPointFavorabiliry()
    {
        // Fetched apart from GetTalkMsgPoint above.
        var actionID = "GetTalkPointFavorability";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 回答情報を取得
    /// </summary>
    public bool GetTalkResponse()
    {
        // Response table; its ById variant follows.
        var actionID = "GetTalkResponse";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 回答情報を取得
    /// </summary>
    public bool GetTalkResponseById()
    {
        // Distinct action from GetTalkResponse.
        var actionID = "GetTalkResponseById";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 音声情報を取得
    /// </summary>
    public bool GetVoice()
    {
        // Voice data, fetched with no parameters.
        var actionID = "GetVoice";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// スコア補正情報を取得
    /// </summary>
    public bool GetGameScoreOffset()
    {
        // Score offset data, separate from the Game controller's StartGame and SaveResult.
        var actionID = "GetGameScoreOffset";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// ユーザー初期化データ情報を取得
    /// </summary>
    public bool GetUserInitial()
    {
        // Sent to Master despite the User in its name; APIUser.SelectInitialAvatar is the
        // User-side initial action.
        var actionID = "GetUserInitial";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// キャラクターイベント情報を取得
    /// </summary>
    public bool GetCharacterEvent()
    {
        // APIUser.GetUserCharacterEvent sends this same action string, GetCharacterEvent, to the
        // User controller instead.
        var actionID = "GetCharacterEvent";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// イベント報酬情報を取得
    /// </summary>
    public bool GetEventReward()
    {
        // Event reward master, separate from the Event controller's own actions.
        var actionID = "GetEventReward";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// ミッションイベント情報を取得
    /// </summary>
    public bool GetGameMissionEvent()
    {
        // APIUser.GetMissionEvent sends GetMissionEvent to the User controller.
        var actionID = "GetGameMissionEvent";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// コンフィグ情報を取得
    /// </summary>
    public bool GetConfig()
    {
        // Config data, fetched with no parameters.
        var actionID = "GetConfig";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 会話条件情報を取得
    /// </summary>
    public bool GetShopCondition()
    {
        // APIUser has a method of the same name that sends GetUserShopCondition to the User
        // controller.
        var actionID = "GetShopCondition";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 会話セット報酬情報を取得
    /// </summary>
    public bool GetShopSetreward()
    {
        // APIUser.GetShopSetreward sends GetUserShopSetreward to the User controller.
        var actionID = "GetShopSetreward";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }

    /// <summary>
    /// ポップメッセージリスト
    /// </summary>
    public bool GetPopMessages()
    {
        // Pop message list, fetched with no parameters.
        var actionID = "GetPopMessages";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }

    /// <summary>
    /// キャンペーン情報を取得
    /// </summary>
    public bool GetCampaign()
    {
        // Campaign data, fetched with no parameters.
        var actionID = "GetCampaign";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }

    /// <summary>
    /// 今日のミッションを取得
    /// </summary>
    public bool GetDailyMission()
    {
        // APIUser.GetUserDailyMission, setTodayMission and setLoginMissionClear cover the user's
        // daily mission on the User controller.
        var actionID = "GetDailyMission";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }

    /// <summary>
    /// ログインボーナスランク情報 情報を取得
    /// </summary>
    public bool GetLoginGrade()
    {
        // Separate from GetGradeBonus below; the two tables take two requests.
        var actionID = "GetLoginGrade";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }

    /// <summary>
    /// ランクボーナス情報を取得
    /// </summary>
    public bool GetGradeBonus()
    {
        // Last master action; like the rest, its bool reports isHttpSuccess as it stands after the
        // call.
        var actionID = "GetGradeBonus";

        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
}
