/// <summary>
/// User/Regist	新規ユーザー登録
/// User/GetRegistKey	暗号化された登録キー取得
/// User/PublishMigrationCode	引っ越しコード発行
/// User/RegistMigration	引っ越しコード登録
/// User/ConfirmMigration	引っ越し情報(ユーザー情報)を確認して引っ越しを実行
/// User/RegistInvitation	招待コード登録
/// User/RegistSerialCode	プレゼントコード登録
/// User/GetProfile	プロフィール情報を取得
/// User/SetPushOption	プッシュ通知オプションを更新
/// User/SetUserName	ユーザー名前情報を編集
/// User/SetHeroineBirthday	ヒロイン誕生日情報を編集
/// User/SetPaymentBirthday	所持金誕生日情報を編集
/// User/UpdateProfile	プロフィール情報を変更
/// User/GetUserAlbum	ユーザーの持ってるアルバム情報を取得
/// User/GetUserCharacter	ユーザーの持ってるキャラクター情報を取得
/// User/GetUserClothing	ユーザーの持ってる服情報を取得
/// User/GetUserFurniture	ユーザーの持ってる家具情報を取得
/// User/GetUserGachaHistory	ユーザーのガチャ履歴を取得
/// User/GetUserItem	ユーザーの持ってるアイテム情報を取得
/// User/GetUserPresent	ユーザーの持ってるプレゼント情報を取得
/// User/GetUserTalkPoint	ユーザーの持ってる会話選択ポイント情報を取得
/// User/GetUserLoginBonus	ログインボーナス情報を取得
/// User/GetNewInformations	未読のインフォメーション情報を取得
/// User/GetStoryResource	ユーザーのストーリー進捗情報を取得
/// User/SaveStoryResource	ユーザーのストーリー進捗情報を保存
/// User/SetTutorialClear	チュートリアルクリアフラグを更新
/// User/SetGuideClear	ガイドクリアフラグを更新
/// User/SelectInitialAvatar	アバター情報を初期化
/// User/GetGuestInfo	引き継ぎ(ゲストデータ)情報を取得
/// User/GetDiffResource	リソースデータの登録(更新)情報を比較
/// User/GetLastResourceRevision	リソースの最新リビジョンを取得
/// User/GetMissionItemList	ユーザーのミッションアイテム情報を取得
/// User/GetUserEvent	ユーザーのイベント情報取得
/// User/GetCharacterEvent	ユーザーのキャラクター別好感度・ポイント情報を取得
/// User/GetMissionEvent	ユーザーのイベント時間別ポイント情報を取得
/// User/GetUserShopCondition	会話条件情報を取得
/// User/GetUserShopSetreward	会話セット報酬情報を取得
/// User/VerifySubscription	サブスクリプション商品の認証
/// User/GetUserDailyMission	今日のミッション情報を取得
/// User/SetTodayMission	今日のミッション進捗を保存
/// User/SetLoginMissionClear	今日のミッションログイン項目のクリア処理
/// User/GetTodayFortuneList	ユーザーのくじ引き情報を取得
/// </summary>
public class APIUser : APIBase
{
	/// <summary>
	/// Every action below goes to the User controller. Only Regist and ConfirmMigration forward a
	/// caller value, registKey, as the third argument; the rest pass null. Each returns
	/// isHttpSuccess read after HttpRequest, so these methods never hand back the response body.
	/// </summary>
	private const string ControllerID = "User";

	/// <summary>
    /// 新規ユーザー登録
    /// </summary>
    /// <returns><c>true</c> API successful, <c>false</c> error.</returns>
    public bool Regist(string registKey = null)
    {
        var actionID = "Regist";
        // registKey defaults to null, so calling Regist() with no argument sends the same null as
        // the other wrappers.
        this.HttpRequest(ControllerID, actionID, registKey);

		return isHttpSuccess;
    }
    /// <summary>
    /// 暗号化された登録キー取得
    /// </summary>
    /// <returns><c>true</c> API successful, <c>false</c> error.</returns>
    public bool GetRegistKey()
    {
        var actionID = "GetRegistKey";
        // Returns only a bool, so any key that Regist needs must reach the caller through
        // something other than this method's return value.
        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    /// <summary>
    /// 引っ越しコード発行
    /// </summary>
    /// <returns><c>true</c> API successful, <c>false</c> error.</returns>
    public bool PublishMigrationCode()
    {
        var actionID = "PublishMigrationCode";

        // Publishing and registering a migration code are separate actions; RegistMigration sends
        // no code itself, since its third argument is null.
        this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }
    /// <summary>
    /// 引っ越しコード登録
    /// </summary>
    /// <returns><c>true</c> API successful, <c>false</c> error.</returns>
    public bool RegistMigration()
    {
        var actionID = "RegistMigration";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    /// <summary>
    /// 引っ越し情報(ユーザー情報)を確認して引っ越しを行う
    /// </summary>
    /// <returns><c>true</c> API successful, <c>false</c> error.</returns>
    public bool ConfirmMigration(string registKey = null)
    {
		var actionID = "ConfirmMigration";

		// Forwards registKey as Regist does; with the default null it sends the same as the
		// parameterless wrappers.
		this.HttpRequest(ControllerID, actionID, registKey);
		return isHttpSuccess;
    }
    /// <summary>
    /// 招待コード登録
    /// </summary>
    public bool RegistInvitation()
    {
        var actionID = "RegistInvitation";

        // Sends RegistInvitation; the Master side has GetInvitation.
        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
    /// <summary>
    /// プレゼントコード登録
    /// </summary>
    public bool RegistSerialCode()
    {
        var actionID = "RegistSerialCode";

        // No code value is forwarded; the third argument is null, unlike in Regist.
        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    /// <summary>
    /// プロフィール情報を取得
    /// </summary>
    public bool GetProfile()
    {
        var actionID = "GetProfile";

        // UpdateProfile further down is a separate write action.
        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    /// <summary>
    /// プッシュ通知オプションを更新
    /// </summary>
    public bool SetPushOption()
    {
        var actionID = "SetPushOption";

        // No option values are passed in this call.
        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    /// <summary>
    /// SetUserName, SetHeroineBirthday, SetPaymentBirthday and UpdateProfile below each send an
    /// action equal to the method name, with a null third argument.
    /// </summary>
    public bool SetUserName()
    {
        var actionID = "SetUserName";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool SetHeroineBirthday()
    {
        var actionID = "SetHeroineBirthday";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool SetPaymentBirthday()
    {
        var actionID = "SetPaymentBirthday";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool UpdateProfile()
    {
        var actionID = "UpdateProfile";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    /// <summary>
    /// From here the method names differ from the actions: GetUserAlbum sends GetAlbumList.
    /// </summary>
    public bool GetUserAlbum()
    {
        var actionID = "GetAlbumList";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetUserCharacter()
    {
        // Sends GetCharacterList; APIMaster.GetCharacter holds the master side.
        var actionID = "GetCharacterList";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetUserClothing()
    {
        // Sends GetClosetList, not a clothing-named action.
        var actionID = "GetClosetList";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetUserFurniture()
    {
        // Sends GetFurnitureList, matching APIMaster.GetFurniture on the Master controller.
        var actionID = "GetFurnitureList";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetUserGachaHistory()
    {
        // Sends GetGachaList for the history.
        var actionID = "GetGachaList";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetUserItem()
    {
        // Sends GetItemList; APIItem.UseItem is on a separate controller.
        var actionID = "GetItemList";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetUserPresent()
    {
        // Sends GetPresentList, distinct from the GetPresent actions on Master and Present.
        var actionID = "GetPresentList";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetUserTalkPoint()
    {
        // Sends GetTalkPointList.
        var actionID = "GetTalkPointList";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetUserLoginBonus()
    {
        // Sends GetLoginBonus; APIMaster.GetLoginGrade and GetGradeBonus are the master-side login
        // actions.
        var actionID = "GetLoginBonus";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }

    public bool GetNewInformations()
    {
        // The action matches the name; APIMaster.GetInformation is the master counterpart.
        var actionID = "GetNewInformations";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetUserStoryResource()
    {
        // Sends GetStoryResourceList.
        var actionID = "GetStoryResourceList";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool SaveUserStoryResource()
    {
        // Sends SaveStoryResource, without the User in the method name.
        var actionID = "SaveStoryResource";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool SetTutorialClear()
    {
        // Tutorial and guide flags are two separate actions, with no value passed.
        var actionID = "SetTutorialClear";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool SetGuideClear()
    {
        var actionID = "SetGuideClear";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool SelectInitialAvatar()
    {
        // No avatar choice is forwarded, because the third argument is null.
        var actionID = "SelectInitialAvatar";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetGuestInfo()
    {
        // Returns only the success flag; guest data is not returned here.
        var actionID = "GetGuestInfo";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetDiffResource()
    {
        // Separate from GetLastResourceRevision below; each is its own request.
        var actionID = "GetDiffResource";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetLastResourceRevision()
    {
        var actionID = "GetLastResourceRevision";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    public bool GetMissionItems()
    {
        // Sends GetMissionItemList, though the method is GetMissionItems.
        var actionID = "GetMissionItemList";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }

    public bool GetUserEvent()
    {
        // The action matches the name; APIEvent.EntryEvent is the Event-controller entry action.
        var actionID = "GetUserEvent";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }

    public bool GetUserCharacterEvent()
    {
        // Sends GetCharacterEvent, the same action string that APIMaster.GetCharacterEvent sends
        // to Master.
        var actionID = "GetCharacterEvent";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }

    public bool GetMissionEvent()
    {
        // APIMaster.GetGameMissionEvent is the master counterpart.
        var actionID = "GetMissionEvent";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }

    /// <summary>
    /// 会話条件情報を取得
    /// </summary>
    public bool GetShopCondition()
    {
        // Sends GetUserShopCondition; APIMaster.GetShopCondition sends GetShopCondition to Master.
        var actionID = "GetUserShopCondition";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }

    /// <summary>
    /// 会話セット報酬情報を取得
    /// </summary>
    public bool GetShopSetreward()
    {
        // Sends GetUserShopSetreward; APIMaster.GetShopSetreward sends GetShopSetreward to Master.
        var actionID = "GetUserShopSetreward";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }

    /// <summary>
    /// サブスクリプション商品の認証
    /// </summary>
    public bool VerifySubscription()
    {
        // This wrapper passes no subscription data, because the third argument is null.
        var actionID = "VerifySubscription";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    /// <summary>
    /// 今日のミッション情報を取得
    /// </summary>
    public bool GetUserDailyMission()
    {
        // APIMaster.GetDailyMission is the Master-controller counterpart.
        var actionID = "GetUserDailyMission";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    /// <summary>
    /// 今日のミッション進捗を保存
    /// </summary>
    public bool setTodayMission()
    {
        // setTodayMission sends SetTodayMission with no progress values of its own.
        var actionID = "SetTodayMission";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    /// <summary>
    /// 今日のミッションログイン項目のクリア処理
    /// </summary>
    public bool setLoginMissionClear()
    {
        // setLoginMissionClear sends SetLoginMissionClear, a separate action from setTodayMission.
        var actionID = "SetLoginMissionClear";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    /// <summary>
    /// ユーザーのくじ引き情報を取得
    /// </summary>
    public bool getTodayFortuneList()
    {
        // Last User action; getTodayFortuneList sends GetTodayFortuneList and returns only the
        // success flag.
        var actionID = "GetTodayFortuneList";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
}
