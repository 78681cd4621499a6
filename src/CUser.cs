/*
 * Serves user-side data to UI code through callbacks: it reads local model tables for the profile,
 * characters, missions, login bonuses and options, and it wraps server requests made with APIUser.
 * Server operations build a request JSON and pass it to runAsync together with a worker lambda.
 * The worker returns an APIStatus, and its m_State decides what the result callback gets, usually
 * true or false, or a parsed object or null. Many workers run numbered steps gated by rIndex: a
 * write request at step 0, then GetUserDataFromSvr, GetMasterDataFromSvr or refreshUserProfile
 * syncs that pull fresh rows into local models, with each failure returning its step number. Local
 * reads mostly join a user table with the matching master table by key, and options live in CHash,
 * where only a change of the push setting reaches the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

/// <summary>
/// User
/// </summary>
public class CUser : DataControllerBase
{
    /// <summary>
    /// ユーザ情報 Model
    /// </summary>
    private ModUserProfile modUserProfile;

    /// <summary>
    /// キャラクタ情報 Model
    /// </summary>
    private ModUserCharacter modUserCharacter;

    /// <summary>
    /// マスターデータキャラクタ情報
    /// </summary>
    private ModMasterCharacter modMstCharacter;

    /// <summary>
    /// ユーザミッション Model
    /// </summary>
    private ModUserMission modUserMission;

    /// <summary>
    /// ログインボーナス Model
    /// </summary>
    private ModMasterLogin modMstLogin;

    /// <summary>
    /// マスターデータ報酬
    /// </summary>
    private ModMasterReward modMstReward;

    /// <summary>
    /// ユーザ初期設定
    /// </summary>
    private ModMasterUserInitial modMstUserInitial;

    /// <summary>
    /// マスターデータプレゼント
    /// </summary>
    private ModMasterPresent modMstPresent;

    /// <summary>
    /// マスターデータ家具
    /// </summary>
    private ModMasterFurniture modMstFuniture;

    /// <summary>
    /// マスターデータ服装
    /// </summary>
    private ModMasterClothing modMstClothing;

    /// <summary>
    /// マスターデータボイス
    /// </summary>
    private ModMasterVoice modMstVoice;

    /// <summary>
    /// マスターデータエピソード
    /// </summary>
    private ModMasterEpisode modMstEpisode;

    /// <summary>
    /// マスターデータスチル
    /// </summary>
    private ModMasterStill modMstStill;

    /// <summary>
    /// マスターデータアイテム
    /// </summary>
    private ModMasterItem modMstItem;

    /// <summary>
    /// API結果ステータス
    /// </summary>
    private static APIStatus apiResultStatus;

    /// <summary>
    /// default constructor
    /// </summary>
    public CUser()
    {
        // model の作成
        this.modUserProfile = new ModUserProfile();
        // The profile, character, reward, character master, login master, initial-avatar master,
        // present master and user mission models are built here. The furniture, clothing, voice,
        // episode, still and item master fields stay null until getLoginBonusALL creates each one
        // on first need.
        this.modUserCharacter = new ModUserCharacter();
        this.modMstReward = new ModMasterReward();
        this.modMstCharacter = new ModMasterCharacter();
        this.modMstLogin = new ModMasterLogin();
        this.modMstUserInitial = new ModMasterUserInitial();
        this.modMstPresent = new ModMasterPresent();
        this.modUserMission = new ModUserMission();
    }

    /// <summary>
    /// ユーザプロフィールを取得
    /// </summary>
    /// <param name="ui">UIObjectを表すインスタンス</param>
    /// <param name="result">結果処理コールバック</param>
    public void getUserProfile(MonoBehaviour ui, Action<CIUserProfile> result)
    {
        // Any NullReferenceException while building or filling the CIUserProfile is turned into
        // result(null), so callers must test for null rather than catch an exception; on success
        // the callback gets a fresh copy filled from the cached profile.
        try
        {
            CIUserProfile userProfile = new CIUserProfile();

            userProfile.SetValues(this.modUserProfile.UserProfile);
            result(userProfile);
        }
        catch (NullReferenceException nre)
        {
            result(null);
        }
    }

    /// <summary>
    /// キャラクター一覧を取得
    /// </summary>
    /// <param name="ui">UIObjectを表すインスタンス</param>
    /// <param name="result">結果処理コールバック</param>
    public void getCharacterList(MonoBehaviour ui, Action<List<CIUserCharacter>> result)
    {
        List<CIUserCharacter> informations = new List<CIUserCharacter>();
        List<TblUserCharacter> tblUser = new List<TblUserCharacter>();
       
        // Only a NullReferenceException from FindAll is caught; it reports null and returns at
        // once, so the join loop below never runs on a failed read.
        try
        {
            tblUser = this.modUserCharacter.FindAll();
        }
        catch (NullReferenceException nre)
        {
            result(null);
            return;
        }

        // Each user row is paired with the master row that has the same id; a user row with no
        // master entry is dropped without notice, so the list can be shorter than the user table.
        // User values are applied first and master values last, so the master wins wherever the
        // two SetValues calls overlap.
        foreach (TblUserCharacter userCharacter in tblUser)
        {
            CIUserCharacter userCharacterInformation = new CIUserCharacter();
            MstCharacter infoCharacter = this.modMstCharacter.FindByPK(userCharacter.id);

            if (null != infoCharacter)
            { 
                userCharacterInformation.SetValues(userCharacter);
                userCharacterInformation.SetValues(infoCharacter);
                informations.Add(userCharacterInformation);
            }
        }

        // An empty result is reported as null rather than as an empty list, whether the user table
        // was empty or every row was dropped. Example: two user rows with only one master match
        // give a one-item list, and zero matches give null.
        if (informations.Count == 0)
        {
            result(null);
        }
        else
        {
            result(informations);
        }
    }

    /// <summary>
    /// メインキャラクターを取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void getMainCharacter(MonoBehaviour ui, Action<CIUserCharacter> result)
    {
        CIUserCharacter userCharacterInformation = new CIUserCharacter();
        // The master row is looked up first with the profile's MainCharacterId; if it is absent
        // the user row is never read. Here master values go in first and user values last, which
        // is the reverse of the order in getCharacterList, so overlapping fields end up with the
        // user row's values.
        MstCharacter infoCharacter = this.modMstCharacter.FindByPK(this.modUserProfile.MainCharacterId);

        if (null == infoCharacter)
        {
            result(null);
            return;
        }

        userCharacterInformation.SetValues(infoCharacter);
        TblUserCharacter userCharacter = this.modUserCharacter.FindByPK(this.modUserProfile.MainCharacterId);

        // A master entry with no matching user row also yields null, so the callback only ever
        // gets a character that has both records.
        if (null == userCharacter)
        {
            result(null);
            return;
        }
        userCharacterInformation.SetValues(userCharacter);
        result(userCharacterInformation);

    }

    /// <summary>
    /// キャラクターを取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="character_id"></param>
    /// <param name="result"></param>
    public void getMainCharacter(MonoBehaviour ui, int character_id, Action<CIUserCharacter> result)
    {
        CIUserCharacter userCharacterInformation = new CIUserCharacter();
        // Same two lookups as the parameterless overload, but keyed by the caller's character_id
        // instead of the profile's MainCharacterId; if either the master row or the user row is
        // absent the result is null.
        MstCharacter infoCharacter = this.modMstCharacter.FindByPK(character_id);

        if (null == infoCharacter)
        {
            result(null);
            return;
        }

        userCharacterInformation.SetValues(infoCharacter);
        TblUserCharacter userCharacter = this.modUserCharacter.FindByPK(character_id);

        if (null == userCharacter)
        {
            result(null);
            return;
        }
        userCharacterInformation.SetValues(userCharacter);
        result(userCharacterInformation);

    }

    /// <summary>
    /// ユーザ初期アバターを選択
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="initialAvatarList"></param>
    /// <param name="result"></param>
    public void selectUserInitialAvatar(MonoBehaviour ui, List<CIUserInitialAvatar> initialAvatarList, Action<Boolean> result)
    {
        //Dictionaryに再作成する
        List<Dictionary<String, int>> reqSelectInitial = new List<Dictionary<string, int>>();

        // Each avatar becomes a dictionary with the keys category, type and id, and the whole list
        // is then turned into one request string by convertToJson. An empty avatar list still
        // sends a request, with an empty list as its body.
        foreach (CIUserInitialAvatar avatar in initialAvatarList)
        {
            Dictionary<String, int> requestArray = new Dictionary<string, int>();
            requestArray.Add("category", avatar.category);
            requestArray.Add("type", avatar.type);
            requestArray.Add("id", avatar.id);
            reqSelectInitial.Add(requestArray);
        }

        String tempJson = this.convertToJson(reqSelectInitial);
        // runAsync takes the UI object, a worker lambda, the request JSON, a completion callback
        // and a popup. The worker receives that JSON as strJson, plus a step index rIndex. Each
        // numbered block runs only when rIndex is at or below its number, and a failure returns an
        // APIStatus tagged with that number. Example: with rIndex 1 the selection request is
        // skipped and the worker starts at the clothing sync.
        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;

            // The selection request is sent only at step 0. On failure, its own status code,
            // response JSON and error code and message go back tagged 0, and neither sync below
            // runs.
            if (rIndex == 0 && !apiUser.SelectInitialAvatar()){
                return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
            }

            APIStatus apiStatus = new APIStatus();

            // Step 1 reloads the user's clothing rows into ModUserClothing through
            // GetUserDataFromSvr. A failure is rebuilt as a new status with no data and step 1,
            // which drops any response body.
            if (rIndex <= 1)
            {
                // ユーザ服装データ取得
                apiStatus = this.GetUserDataFromSvr<ModUserClothing, TblUserClothing>("GetUserClothing", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }
            }

            // Step 2 refreshes the profile. When both syncs succeed, the status of this last
            // refresh is what the completion callback receives.
            if (rIndex <= 2)
            {
                // ユーザプロフィール取得
                apiStatus = this.refreshUserProfile();

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 2);
                }
            }

            return apiStatus;

        }, tempJson,
        (resData) =>
        {
            // Only m_State is checked, so the caller learns success or failure but gets no error
            // code or message.
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        }, null, 0);
    }

    /// <summary>
    /// カテゴリでユーザ初期アバターを選択
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="Category"></param>
    /// <param name="result"></param>
    public void GetUserInitialAvatar(MonoBehaviour ui, int Category, Action<List<MstUserInitial>> result)
    {
        try
        {
            List<MstUserInitial> informations = new List<MstUserInitial>();

            // The filter is built by concatenating the integer, so Category 3 gives the text
            // category = 3. Because Category is an int, the condition holds only digits and an
            // optional minus sign after the equals sign.
            string term = "category = " + Category;

            informations = this.modMstUserInitial.FindAll(term);    

            result(informations);
        }
        catch (NullReferenceException nre)
        {
            // Only a NullReferenceException becomes result(null); otherwise whatever FindAll
            // returned, which can be an empty list, goes to the caller as is.
            result(null);
        }
    }

    /// <summary>
    /// ゲスト情報取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void getGuestInfo(MonoBehaviour ui, Action<CIGuestInfo> result, UINetworkPopup UiPop = null)
    {
        // 送信json の設定
        String jsonRequest = String.Empty;

        // The request body is an empty string, so the guest info request carries no parameters.
        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;
            // The worker builds its status from the APIUser status code, response JSON and error
            // fields after GetGuestInfo, whatever that call returned, so success is decided in the
            // callback by m_State alone.
            if (apiUser.GetGuestInfo())
            {
            }
            return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);

        }, jsonRequest, (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                // On success, m_data is mapped onto a CIGuestInfo by LitJson's JsonMapper, which
                // matches JSON members to the type's members by name; this runs inside the
                // completion callback.
                CIGuestInfo guestInfo = JsonMapper.ToObject<CIGuestInfo>(resData.m_data);

                result(guestInfo);
            }
            else
            {
                result(null);
            }
        }, UiPop, 0);
    }

    /// <summary>
    /// ユーザ物語リソースを設定
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="resourceList"></param>
    /// <param name="result"></param>
    public void setUserStoryResource(MonoBehaviour ui, List<string> resourceList, Action<bool> result, UINetworkPopup popup = null)
    {
        //Dictionaryに再作成する
        List<Dictionary<String, String>> reqresourceList = new List<Dictionary<string, string>>();

        // Each file name becomes its own dictionary with the single key file_name. Duplicates in
        // resourceList are sent as separate entries, and an empty list still sends a request.
        foreach (String temp in resourceList)
        {
            Dictionary<String, String> requestArray = new Dictionary<String, string>();
            requestArray.Add("file_name", temp);
            reqresourceList.Add(requestArray);
        }

        String tempJson = this.convertToJson(reqresourceList);
        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;

            // Step 0 saves the list on the server. Step 1 then pulls the stored rows back into
            // ModUserStoryResource, so getUserStoryResource afterward reads what the server holds.
            if (rIndex == 0 && !apiUser.SaveUserStoryResource())
            {
                return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
            }

            APIStatus apiStatus = new APIStatus();

            if (rIndex <= 1)
            {
                // ユーザ物語リソースデータ取得
                apiStatus = this.GetUserDataFromSvr<ModUserStoryResource, TblUserStoryResource>("GetUserStoryResource", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }
            }

            return apiStatus;

        }, tempJson,
        (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        }, popup, 0);
    }

   /// <summary>
    /// ユーザアルバムを取得する
    /// </summary>
    /// <param name="ui">WWW通信を行うUIインスタンス</param>
    /// <param name="result">ポスト終了時のコールバック</param>
    public void SyncUserAlbum(MonoBehaviour ui, Action<Boolean> result, UINetworkPopup popup = null)
    {
        // 送信json の設定
        String jsonRequest = String.Empty;

        // The request body is empty, and the worker does nothing but the album sync.
        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
         {
             // ユーザアルバムデータ取得
             APIStatus apiStatus = this.GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum", String.Empty);

             if (apiStatus.m_State != APIStatus.Success)
             {
                 return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
             }

             return apiStatus;

         }, jsonRequest, (resData) =>
         {
             if (resData.m_State == APIStatus.Success)
             {
                 result(true);
             }
             else
             {
                 result(false);
             }
         }, popup, 0);
    }

    /// <summary>
    /// APIよりユーザ物語リソースを取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void SyncUserStoryResource(MonoBehaviour ui, Action<bool> result, UINetworkPopup popup = null)
    {
        // 送信json の設定
        String jsonRequest = String.Empty;

        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // Only the GetUserStoryResource request runs, with no GetUserDataFromSvr sync step
            // after it. The status is built from the APIUser fields whatever the call returned,
            // and the callback reports just m_State as true or false.
            if (apiUser.GetUserStoryResource())
            {
            }
            return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);

        }, jsonRequest, (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {

                result(true);
            }
            else
            {
                result(false);
            }
        }, popup, 0);
    }

    /// <summary>
    /// ユーザ物語リソース情報取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void getUserStoryResource(MonoBehaviour ui, Action<List<String>> result)
    {
        // Reads the local table through a newly created ModUserStoryResource and collects each
        // row's file_name in the order FindAll returns them; an empty table gives an empty list,
        // not null.
        ModUserStoryResource modelUser = new ModUserStoryResource();
        List<String> returnData = new List<string>();

        List<TblUserStoryResource> userResource = modelUser.FindAll();

        userResource.ForEach(delegate(TblUserStoryResource a) { returnData.Add(a.file_name); });

        result(returnData);
    }

    /// <summary>
    /// ユーザ登録キー取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void getUserRegistKey(MonoBehaviour ui, Action<string> result, UINetworkPopup netWorkPop = null)
    {

        Dictionary<String, String> requestArray = new Dictionary<String, String>();

        // The request identifies the device by its unique id, model, OS version and device token,
        // each read from Utiles at the moment the method is called.
        requestArray.Add("device_uid", Utiles.getDeviceUniqID());
        requestArray.Add("device_model", Utiles.getDeviceModel());
        requestArray.Add("os_version", Utiles.getOSVersion());
        requestArray.Add("device_token", Utiles.getDeviceToken());

        String requestJson = this.convertToJson(requestArray);

        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;
            // As in the other single-request workers, the status comes from the APIUser fields
            // after the call, and the callback alone decides on m_State.
            if (apiUser.GetRegistKey())
            {
            }
            return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);

        }, requestJson, (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                // On success the response is parsed as a JSON object, and its regist_key member is
                // read as text and handed to the caller; on any failure the caller gets null.
                JsonData jsonData = JsonMapper.ToObject(resData.m_data);
                String sendRegistKey = jsonData["regist_key"].ToString();

                result(sendRegistKey);
            }
            else
            {
                result(null);
            }
        }, netWorkPop, 0);
    }

    /// <summary>
    /// ユーザ登録
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="registKey"></param>
    /// <param name="result"></param>
    public void userRegist(MonoBehaviour ui, String registKey, Action<bool> result, UINetworkPopup netWorkPop = null)
    {
        // Here the regist key, not a JSON body, is passed as runAsync's data argument, so strKey
        // in the worker is the key itself. The device JSON is rebuilt inside the worker on each
        // invocation and set as SendJson.
        this.runAsync(ui, (strKey, uiProgress, rIndex) =>
        {
            Dictionary<String, String> requestArray = new Dictionary<String, String>();

            requestArray.Add("device_uid", Utiles.getDeviceUniqID());
            requestArray.Add("device_model", Utiles.getDeviceModel());
            requestArray.Add("os_version", Utiles.getOSVersion());
            requestArray.Add("device_token", Utiles.getDeviceToken());

            String requestJson = this.convertToJson(requestArray);

            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = requestJson;

            if (rIndex == 0)
            {

                // When Regist succeeds, the returned profile replaces the local one: Delete is
                // called on the profile model before the new row is saved. The user id, uuid and
                // name are then cached through Utiles for later requests.
                if (apiUser.Regist(strKey))
                {
                    ModUserProfile objUser = new ModUserProfile();
                    TblUserProfile userInfo = new TblUserProfile();
                    userInfo.SetFieldsFromJson(apiUser.ResponseJson);

                    objUser.Delete();
                    objUser.Save(userInfo);

                    Utiles.setUserID(userInfo.user_id);
                    Utiles.setUUID(userInfo.uuid);
                    // Utiles.setUserName takes the first name before the last name, the same order
                    // setUserName uses after its own refresh.
                    Utiles.setUserName(userInfo.first_name, userInfo.last_name);

                }
                else
                {
                    return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
                }
            }

            // ユーザキャラクターデータ取得
            APIStatus apiStatus = new APIStatus();
            // Steps 1 and 2 pull the user's characters and talk points into local models. A
            // failure reports its step number, and on success the talk-point status reaches the
            // callback.
            if (rIndex <= 1)
            {
                apiStatus = this.GetUserDataFromSvr<ModUserCharacter, TblUserCharacter>("GetUserCharacter", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }

            }

            if (rIndex <= 2)
            {
                apiStatus = this.GetUserDataFromSvr<ModUserTalkPoint, TblUserTalkPoint>("GetUserTalkPoint", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 2);
                }

            }

            return apiStatus;

        }, registKey,
        (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        }, netWorkPop, 0);
    }

    /// <summary>
    /// 引き継ぎコード発行
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void publishMigrationCode(MonoBehaviour ui, Action<string> result)
    {
        // 送信json の設定
        String jsonRequest = String.Empty;

        // The request body is empty; the server issues the code and the worker only wraps the
        // outcome in a status.
        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;
            if (apiUser.PublishMigrationCode())
            {
            }
            return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);

        }, jsonRequest, (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                // On success the migration_code member of the response is read as text and given
                // to the caller; on failure the caller gets null.
                JsonData jsonData = JsonMapper.ToObject(resData.m_data);
                string migartionCode = jsonData["migration_code"].ToString();

                result(migartionCode);
            }
            else
            {
                result(null);
            }
        }, null, 0);
    }

    /// <summary>
    /// 引き継ぎコード登録
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void registMigration(MonoBehaviour ui, String userId, String migrationCode, Action<CIRegistMigrationInfo> result, UINetworkPopup netpop = null)
    {
        Dictionary<String, String> requestArray = new Dictionary<String, String>();

        requestArray.Add("user_id", userId);
        requestArray.Add("migration_code", migrationCode);

        // The body pairs user_id with migration_code. There is no local sync step, so the only
        // result is the CIRegistMigrationInfo filled from the response JSON, or null on failure.
        String jsonRequest = this.convertToJson(requestArray);

        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;

            if (apiUser.RegistMigration())
            {
            }
            return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);

        }, jsonRequest, (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                CIRegistMigrationInfo resultData = new CIRegistMigrationInfo();
                // SetFieldsFromJson fills the info object straight from m_data, so the response
                // fields decide its contents.
                resultData.SetFieldsFromJson(resData.m_data);
                result(resultData);
            }
            else
            {
                result(null);
            }
        }, netpop, 0);
    }

    /// <summary>
    /// 引き継ぎコード登録
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void confirmMigration(MonoBehaviour ui, String userId, String registKey, Action<bool> result, UINetworkPopup netpop =null)
    {
        Dictionary<String, String> requestArray = new Dictionary<String, String>();

        // Unlike userRegist, the regist key travels inside the JSON body, together with the user
        // id and the same four device fields.
        requestArray.Add("user_id", userId);
        requestArray.Add("regist_key", registKey);
        requestArray.Add("device_uid", Utiles.getDeviceUniqID());
        requestArray.Add("device_model", Utiles.getDeviceModel());
        requestArray.Add("os_version", Utiles.getOSVersion());
        requestArray.Add("device_token", Utiles.getDeviceToken());

        String requestJson = this.convertToJson(requestArray);

        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;

            // The worker parses its own request JSON to take regist_key back out, because
            // ConfirmMigration receives the key as an argument while the full body is also set as
            // SendJson.
            JsonData jsonData = JsonMapper.ToObject(strJson);
            String sendRegistKey = jsonData["regist_key"].ToString();

            if (rIndex == 0)
            {
                // On success the local profile is replaced the same way as in userRegist, by
                // Delete and then Save, and the user id and uuid are cached. Unlike userRegist,
                // the user name is not written to Utiles here.
                if (apiUser.ConfirmMigration(sendRegistKey))
                {
                    ModUserProfile objUser = new ModUserProfile();
                    TblUserProfile userInfo = new TblUserProfile();

                    userInfo.SetFieldsFromJson(apiUser.ResponseJson);

                    objUser.Delete();
                    objUser.Save(userInfo);

                    Utiles.setUserID(userInfo.user_id);
                    Utiles.setUUID(userInfo.uuid);

                }
                else
                {
                    return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
                }
            }

            // ユーザキャラクターデータ取得
            APIStatus apiStatus = new APIStatus();
            if (rIndex <= 1)
            {
                apiStatus = this.GetUserDataFromSvr<ModUserCharacter, TblUserCharacter>("GetUserCharacter", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }

            }

            if (rIndex <= 2)
            {
                apiStatus = this.GetUserDataFromSvr<ModUserTalkPoint, TblUserTalkPoint>("GetUserTalkPoint", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 2);
                }
            }

            // APIStatus主人公固有マスターデータを更新
            ModUserProfile modelUser = new ModUserProfile();
            // MainCharacterId is read from a newly created ModUserProfile after step 0 has saved
            // the new profile. The talk request asks for talk_id 0 with that character id. This
            // block runs on every invocation, whatever rIndex is.
            int characterId = modelUser.MainCharacterId;
            Dictionary<String, int> reqTalkData = new Dictionary<String, int>();

            reqTalkData.Add("talk_id", 0);
            reqTalkData.Add("character_id", characterId);

            String requestData = this.convertToJson(reqTalkData);

            // トークマスターデータ取得
            if (rIndex <= 3)
            {
                // Steps 3 and 4 load the talk and talk detail master data for that character
                // through GetMasterDataFromSvr, both using the same request body; each failure is
                // tagged 3 or 4.
                apiStatus = this.GetMasterDataFromSvr<ModMasterTalk, MstTalk>("GetTalkById", requestData);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 3);
                }
            }

            // トーク内容マスターデータ取得
            if (rIndex <= 4)
            {
                apiStatus = this.GetMasterDataFromSvr<ModMasterTalkDetail, MstTalkDetail>("GetTalkDetailById", requestData);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 4);
                }
            }

            return apiStatus;

        }, requestJson, (resData) =>
        {
            // The caller gets true only when all five steps from the starting rIndex have
            // succeeded.
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        }, netpop, 0);
    }

    /// <summary>
    /// 招待コード登録
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void registInvitation(MonoBehaviour ui, string invitationCode, Action<CIRegistInvitation> result, UINetworkPopup netpop = null)
    {
        // invitationStatus is declared outside the worker and captured by it. Step 0 stores the
        // invitation response in it, and the worker returns it instead of the present-sync status,
        // so the completion callback parses the invitation reply.
        APIStatus invitationStatus = new APIStatus();
        Dictionary<String, String> requestArray = new Dictionary<String, String>();

        requestArray.Add("invitation_code", invitationCode);

        String requestJson = this.convertToJson(requestArray);

        this.runAsync(ui, (strKey, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strKey;

            if (rIndex == 0)
            {
                if (!apiUser.RegistInvitation())
                {
                    return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
                }
                // If the same lambda is invoked again with rIndex 1, step 0 is skipped and the
                // value stored here by an earlier invocation is returned. If nothing was stored,
                // the default new APIStatus() goes back.
                invitationStatus = new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
            }

            APIStatus apiStatus = new APIStatus();

            if (rIndex <= 1)
            {
                // Step 1 reloads the user's presents into ModUserPresent. Its failure is reported
                // with step 1, while its success status is discarded in favour of the invitation
                // status.
                apiStatus = this.GetUserDataFromSvr<ModUserPresent, TblUserPresent>("GetUserPresent", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }
            }

            return invitationStatus;

        }, requestJson,
        (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                CIRegistInvitation resultData = new CIRegistInvitation();
                // The result object is filled from the invitation response JSON kept at step 0.
                resultData.SetFieldsFromJson(resData.m_data);
                result(resultData);
            }
            else
            {
                result(null);
            }
        }, netpop, 0);
    }

    /// <summary>
    /// シリアルコード登録
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void registSerialCode(MonoBehaviour ui, string serialCode, Action<CIRegistSerialCode> result)
    {
        // Same shape as registInvitation: step 0 posts serial_code and keeps its reply in the
        // captured serialStatus, step 1 reloads presents, and the serial reply is what gets parsed
        // into CIRegistSerialCode.
        APIStatus serialStatus = new APIStatus();
        Dictionary<String, String> requestArray = new Dictionary<String, String>();

        requestArray.Add("serial_code", serialCode);

        String requestJson = this.convertToJson(requestArray);

        this.runAsync(ui, (strKey, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strKey;

            if (rIndex == 0)
            {
                if (!apiUser.RegistSerialCode())
                {
                    return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
                }
                serialStatus = new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
            }

            APIStatus apiStatus = new APIStatus();

            if (rIndex <= 1)
            {
                apiStatus = this.GetUserDataFromSvr<ModUserPresent, TblUserPresent>("GetUserPresent", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }
            }

            // Returning serialStatus rather than apiStatus means a successful present sync is not
            // what the callback parses; only its failure changes the outcome.
            return serialStatus;

        }, requestJson,
        (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                CIRegistSerialCode resultData = new CIRegistSerialCode();
                resultData.SetFieldsFromJson(resData.m_data);
                result(resultData);
            }
            else
            {
                result(null);
            }
        }, null, 0);
    }

    /// <summary>
    /// ログインボーナス取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void getUserLoginBonus(MonoBehaviour ui, Action<CIUserLoginBonus> result, UINetworkPopup UiPop = null)
    {
        // 送信json の設定
        String jsonRequest = String.Empty;

        // The request body is empty; any login bonus data comes back in the response and is parsed
        // in the callback.
        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;
            if (apiUser.GetUserLoginBonus())
            {
            }
            return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);

        }, jsonRequest, (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                CIUserLoginBonus resultData = new CIUserLoginBonus();
                // On success the CIUserLoginBonus is filled from m_data with SetFieldsFromJson; on
                // failure the caller gets null.
                resultData.SetFieldsFromJson(resData.m_data);
                result(resultData);
            }
            else
            {
                result(null);
            }
        }, UiPop, 0);
    }

    /// <summary>
    /// 定期購読を検証
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void verifySubscription(MonoBehaviour ui, Action<CIUserSubscription> result, UINetworkPopup UiPop = null)
    {
        // 送信json の設定
        String jsonRequest = String.Empty;

        // Same single-request pattern: the request body is empty, and on success the
        // CIUserSubscription is filled from the response JSON, otherwise the caller gets null.
        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;
            if (apiUser.VerifySubscription())
            {
            }
            return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);

        }, jsonRequest, (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                CIUserSubscription resultData = new CIUserSubscription();
                resultData.SetFieldsFromJson(resData.m_data);
                result(resultData);
            }
            else
            {
                result(null);
            }
        }, UiPop, 0);
    }

    /// <summary>
    /// ログインボーナス情報取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void getLoginBonusALL(MonoBehaviour ui, int Day, int AddCount, int SubCount, Action<List<CIUserLoginBonus>> result)
    {
        List<CIUserLoginBonus> retrundata = new List<CIUserLoginBonus>();

        // The day window runs from Day minus SubCount to Day plus AddCount, both ends inclusive.
        // Example: Day 10, AddCount 3 and SubCount 2 give the filter day >= 8 and day <= 13.
        // Nothing clamps the bounds, so a large SubCount can produce a negative lower bound.
        int fromDay = Day - SubCount;
        int toDay = Day + AddCount;

        String dayConditional = "day >= " + fromDay + " and day <= " + toDay;

        List<MstLogin> infoLogin = this.modMstLogin.FindAll(dayConditional);

        // A null list ends with result(null); an empty list passes through the loop and yields an
        // empty list.
        if (null == infoLogin)
        {
            result(null);
            return;
        }

        // Each login row is resolved through two lookups: its present_id to an MstPresent, then
        // that present's reward_id to an MstReward. A row that fails either lookup fires a
        // Debug.Assert and is left out of the result.
        infoLogin.ForEach(delegate(MstLogin obj)
        {
            CIUserLoginBonus Bonus = new CIUserLoginBonus();
            Bonus.SetValues(obj);

            MstPresent Present = this.modMstPresent.FindByPK(Bonus.present_id);
            if (null != Present)
            {
                MstReward Reward = this.modMstReward.FindByPK(Present.reward_id);
                if (null != Reward)
                {
                    // The reward's value and type are copied onto the bonus, and present_id is
                    // overwritten with the reward's id, so after this point present_id no longer
                    // holds the login row's present id.
                    Bonus.value = Reward.value;
                    Bonus.type = Reward.type;
                    Bonus.present_id = Reward.id;
                    // The display name comes from the master table that matches the reward type,
                    // looked up by the reward id. Each such master model is created on first need
                    // and kept in its field for later calls. Star, jewel and ticket rewards get
                    // fixed labels, and other types leave name unset.
                    switch (Reward.type)
                    {
                        case eRewardType.KAKU_CLOTHING: //Clothing
                            if (this.modMstClothing == null)
                            {
                                this.modMstClothing = new ModMasterClothing();
                            }
                            MstClothing Mstclothing = this.modMstClothing.FindByPK(Reward.id);
                            if (Mstclothing != null)
                            {
                                Bonus.name = Mstclothing.name;
                            }

                            break;
                        case eRewardType.KAKU_FURNITURE: //Furniture
                            if (this.modMstFuniture == null)
                            {
                                this.modMstFuniture = new ModMasterFurniture();
                            }
                            MstFurniture mstFurniture = this.modMstFuniture.FindByPK(Reward.id);
                            if (mstFurniture != null)
                            {
                                Bonus.name = mstFurniture.name;
                            }

                            break;
                        case eRewardType.KAKU_VOICE: //Voice
                            if (this.modMstVoice == null)
                            {
                                this.modMstVoice = new ModMasterVoice();
                            }
                            MstVoice mstVoice = this.modMstVoice.FindByPK(Reward.id);
                            if (mstVoice != null)
                            {
                                Bonus.name = mstVoice.name;
                            }

                            break;
                        case eRewardType.KAKU_EPISODE: //Episode
                            if (this.modMstEpisode == null)
                            {
                                this.modMstEpisode = new ModMasterEpisode();
                            }
                            MstEpisode mstEpisode = this.modMstEpisode.FindByPK(Reward.id);
                            if (mstEpisode != null)
                            {
                                Bonus.name = mstEpisode.name;
                            }

                            break;
                        case eRewardType.KAKU_STILL: //Still
                            if (this.modMstStill == null)
                            {
                                this.modMstStill = new ModMasterStill();
                            }
                            MstStill mstStill = this.modMstStill.FindByPK(Reward.id);
                            if (mstStill != null)
                            {
                                Bonus.name = mstStill.name;
                            }

                            break;
                        case eRewardType.KAKU_ITEM: //Item
                            if (this.modMstItem == null)
                            {
                                this.modMstItem = new ModMasterItem();
                            }
                            MstItem mstItem = this.modMstItem.FindByPK(Reward.id);
                            if (mstItem != null)
                            {
                                Bonus.name = mstItem.name;
                            }

                            break;
                        case eRewardType.KAKU_STAR: //Star
                            Bonus.name = "スター";
                            break;
                        case eRewardType.KAKU_JEWEL: //Jewel
                            Bonus.name = "ジュエル";
                            break;
                        case eRewardType.KAKU_TICKET: //Ticket
                            Bonus.name = "ストーリーチケット";
                            break;
                        default: //その他

                            break;
                    }
                    // A missing name only triggers Debug.Assert; the bonus is still added with a
                    // null name.
                    if (null == Bonus.name)
                    {
                        Debug.Assert(false, "login bonus items name not found : id = " + Reward.id + " : type = " + Reward.type);
                    }
                    retrundata.Add(Bonus);
                }
                else
                {
                    // The assert message carries the present's reward_id, and this bonus is not
                    // added.
                    Debug.Assert(false, "m_reward item not found : reward_id = " + Present.reward_id);
                }
            }
            else
            {
                Debug.Assert(false, "m_present item not found : present_id = " + Bonus.present_id);
            }
        });

        // All lookups are synchronous, so the callback runs once, after every row has been
        // processed, with the bonuses in the order FindAll returned them.
        result(retrundata);
    }

    /// <summary>
    /// 新作情報一覧API
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void getUserNewInformations(MonoBehaviour ui, Action<Boolean> result)
    {
        // 送信json の設定
        String jsonRequest = String.Empty;

        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;
            // Only the request outcome is reported as true or false; the response body is not read
            // in this method.
            if (apiUser.GetNewInformations())
            {
            }
            return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);

        }, jsonRequest, (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        }, null, 0);
    }

    /// <summary>
    /// ユーザ名を設定する（仮）
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="lastName"></param>
    /// <param name="firstName"></param>
    /// <param name="result"></param>
    public void setUserName(MonoBehaviour ui, String lastName, String firstName, Action<Boolean> result)
    {

        Dictionary<String, String> requestArray = new Dictionary<String, String>();
        // The keys are first_name and last_name, even though the parameters come last name first.
        requestArray.Add("first_name", firstName);
        requestArray.Add("last_name", lastName);

        String requestJson = this.convertToJson(requestArray);

        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;

            // Step 0 stores the name on the server, and step 1 refreshes the profile so that local
            // reads show it.
            if (rIndex == 0 && !apiUser.SetUserName())
            {
                return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
            }

            APIStatus apiStatus = new APIStatus();

            if (rIndex <= 1)
            {
                apiStatus = this.refreshUserProfile();

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }
            }

            // The cached name in Utiles is updated only after both steps succeed, or when the
            // worker starts past step 1; either failure returns before this line.
            Utiles.setUserName(firstName, lastName);

            return apiStatus;

        }, requestJson,
        (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        }, null, 0);
    }


    /// <summary>
    /// 名前をランダムに取得（仮）
    /// </summary>
    public void getRandomUserName(MonoBehaviour ui, Action<DataUserName> result)
    {
        // Fills a DataUserName with a fixed first name and a fixed last name and calls back at
        // once; no request is made and nothing is read.
        DataUserName username = new DataUserName();

        username.first_name = "結衣";
        username.last_name = "田中";

        result(username);
    }

    /// <summary>
    /// ユーザ誕生日設定
    /// </summary>
    public void setUserBirthday(MonoBehaviour ui, int year, int month, int day, Action<bool> result)
    {
        Dictionary<String, int> requestArray = new Dictionary<String, int>();

        // The date goes as three integer fields with no range check here, so for example month 13
        // is sent as is.
        requestArray.Add("year", year);
        requestArray.Add("month", month);
        requestArray.Add("day", day);

        String requestJson = this.convertToJson(requestArray);

        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;

            // Step 0 sends the date through SetHeroineBirthday, and step 1 refreshes the profile;
            // the caller gets true only if both succeed.
            if (rIndex == 0 && !apiUser.SetHeroineBirthday())
            {
                return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
            }

            APIStatus apiStatus = new APIStatus();

            if (rIndex <= 1)
            {
                apiStatus = this.refreshUserProfile();

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }
            }

            return apiStatus;
        }, requestJson,
        (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        }, null, 0);
    }

    /// <summary>
    /// Sends year and month with day fixed at 1 through SetPaymentBirthday, then refreshes the
    /// profile at step 1; the caller gets true only if both succeed.
    /// </summary>
    public void setPaymentBirthday(MonoBehaviour ui, int year, int month, Action<bool> result)
    {
        Dictionary<String, int> requestArray = new Dictionary<String, int>();

        requestArray.Add("year", year);
        requestArray.Add("month", month);
        requestArray.Add("day",1);

        String requestJson = this.convertToJson(requestArray);

        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;

            if (rIndex == 0 && !apiUser.SetPaymentBirthday())
            {
                return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
            }

            APIStatus apiStatus = new APIStatus();

            if (rIndex <= 1)
            {
                apiStatus = this.refreshUserProfile();

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }
            }

            return apiStatus;
        }, requestJson,
        (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        }, null, 0);
    }

    /// <summary>
    /// チュートリアルクリア設定
    /// </summary>
    public void setTutorialClear(MonoBehaviour ui, Action<bool> result, UINetworkPopup netWorkPop = null)
    {
        // 送信json の設定
        String jsonRequest = String.Empty;

        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;

            // Step 0 marks the tutorial as cleared, and step 1 reloads the user album into
            // ModUserAlbum.
            if (rIndex == 0 && !apiUser.SetTutorialClear())
            {
                return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
            }

            // ユーザアルバムデータ取得
            APIStatus apiStatus = new APIStatus();
            if (rIndex <= 1)
            {
                apiStatus = this.GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }
            }

            return apiStatus;

        }, jsonRequest, (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        }, netWorkPop, 0);
    }

    /// <summary>
    /// ログインミッションクリア
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void setLoginMissionClear(MonoBehaviour ui, Action<bool> result, UINetworkPopup netWorkPop = null)
    {
        // 送信json の設定
        String jsonRequest = String.Empty;

        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;

            // Step 0 sends the login mission clear, and step 1 reloads daily missions into
            // ModUserDailyMission, so GetTodayDailyMission reads the updated rows.
            if (rIndex == 0 && !apiUser.setLoginMissionClear())
            {
                return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
            }

            APIStatus apiStatus = new APIStatus();

            if (rIndex <= 1)
            {
                // ユーザミッションデータ取得
                apiStatus = this.GetUserDataFromSvr<ModUserDailyMission, TblUserDailyMission>("GetUserDailyMission", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }
            }

            return apiStatus;

        }, jsonRequest, (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        }, netWorkPop, 0);
    }

    /// <summary>
    /// 今日の依頼をクリアしたを設定する
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void setTodayMission(MonoBehaviour ui, Action<bool> result, UINetworkPopup netWorkPop = null)
    {
        // 送信json の設定
        String jsonRequest = String.Empty;
        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;
            // Same two steps as setLoginMissionClear, but step 0 calls setTodayMission; both end
            // by reloading daily missions.
            if (rIndex == 0 && !apiUser.setTodayMission())
            {
                return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
            }

            APIStatus apiStatus = new APIStatus();
            if (rIndex <= 1)
            {
                apiStatus = this.GetUserDataFromSvr<ModUserDailyMission, TblUserDailyMission>("GetUserDailyMission", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }
            }

            return apiStatus;

        }, jsonRequest, (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        }, netWorkPop, 0);

    }


    /// <summary>
    /// 今日の運勢リストを取得する
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void getTodayFortuneList(MonoBehaviour ui, Action<List<CIFortuneInfo>> result, UINetworkPopup netWorkPop = null)
    {
        // fortuneStatus is captured by the worker the same way as in registInvitation. The fortune
        // reply stored at step 0 is returned instead of the mission-sync status, so the callback
        // parses the fortunes.
        APIStatus fortuneStatus = new APIStatus();
        // 送信json の設定
        String jsonRequest = String.Empty;            

        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();
            // 送信json の設定
            apiUser.SendJson = strJson;

            if (rIndex == 0  )
            {
                if (!apiUser.getTodayFortuneList())
                {
                    return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
                }
                fortuneStatus = new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
            }

            APIStatus apiStatus = new APIStatus();

            if (rIndex <= 1)
            {
                // ユーザミッションデータ取得
                apiStatus = this.GetUserDataFromSvr<ModUserDailyMission, TblUserDailyMission>("GetUserDailyMission", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }
            }
            

            return fortuneStatus;

        }, jsonRequest, (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                List<CIFortuneInfo> retrundata = new List<CIFortuneInfo>();

                // m_data is read as a JSON array, and each element is copied into a CIFortuneInfo
                // with SetFieldsFromArray in array order. An empty array gives an empty list
                // rather than null.
                JsonData jsonData = JsonMapper.ToObject(resData.m_data);

                for (int i = 0; i < jsonData.Count; i++)
                {
                    CIFortuneInfo Info = new CIFortuneInfo();
                    JsonData index_data = jsonData[i];

                    Info.SetFieldsFromArray(index_data);

                    retrundata.Add(Info);
                }
                result(retrundata);
            }
            else
            {
                result(null);
            }
        }, netWorkPop, 0);


    }

    /// <summary>
    /// チュートリアル読込済みを設定する
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void setGuideClear(MonoBehaviour ui, int episodeId, Action<bool> result, UINetworkPopup netWorkPop = null)
    {
        Dictionary<String, int> requestArray = new Dictionary<String, int>();

        // The body carries the single integer episode_id. Step 0 marks that guide as read, and
        // step 1 reloads the album.
        requestArray.Add("episode_id", episodeId);

        String requestJson = this.convertToJson(requestArray);

        this.runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIUser apiUser = new APIUser();

            // 送信json の設定
            apiUser.SendJson = strJson;

            if (rIndex == 0 && !apiUser.SetGuideClear())
            {
                return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);
            }

            APIStatus apiStatus = new APIStatus();

            if (rIndex <= 1)
            {
                // ユーザアルバムデータ取得
                apiStatus = this.GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum", String.Empty);

                if (apiStatus.m_State != APIStatus.Success)
                {
                    return new APIStatus(apiStatus.m_State, null, apiStatus.m_errInfo, 1);
                }
            }

            return apiStatus;

        }, requestJson,
        (resData) =>
        {
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        }, netWorkPop, 0);
    }

    /// <summary>
    /// ユーザがデータ移行を完了したか取得する
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void userMigration(MonoBehaviour ui, Action<Boolean> result)
    {
        // Always reports true at once, without reading any data or sending a request.
        result(true);
    }

    /// <summary>
    /// CHashよりオプションを取得する
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void GetUserOption(MonoBehaviour ui, Action<CIUserOption> result)
    {
        CIUserOption option = new CIUserOption();

        // These defaults apply to any key absent from CHash: full volume for all three channels,
        // vibration, menu, push and high quality on, menu type 0 and still id 0.
        float bgmVol = 1.0f;
        float seVol = 1.0f;
        float voiceVol = 1.0f;

        int vibration = 1;
        int myPageMenu = 1;
        int pushMsg = 1;

        int myPageMenuType = 0;
        int stillId = 0;
        int still_high_quality = 1;

        if (CHash.isExistKey(chash_key.OPTION_BGM_VOLUME))
        {
            // Volumes are stored in CHash as strings and parsed with Convert.ToSingle, which uses
            // the current culture, as does the float ToString in SetUserOption that writes them.
            bgmVol = Convert.ToSingle(CHash.Get<String>(chash_key.OPTION_BGM_VOLUME));
        }

        if (CHash.isExistKey(chash_key.OPTION_SE_VOLUME))
        {
            seVol = Convert.ToSingle(CHash.Get<String>(chash_key.OPTION_SE_VOLUME));
        }

        if (CHash.isExistKey(chash_key.OPTION_VOICE_VOLUME))
        {
            voiceVol = Convert.ToSingle(CHash.Get<String>(chash_key.OPTION_VOICE_VOLUME));
        }

        if (CHash.isExistKey(chash_key.OPTION_VIBRATION))
        {
            vibration = CHash.Get<int>(chash_key.OPTION_VIBRATION);
        }

        if (CHash.isExistKey(chash_key.OPTION_MY_PAGE_MENU))
        {
            myPageMenu = CHash.Get<int>(chash_key.OPTION_MY_PAGE_MENU);
        }

        if (CHash.isExistKey(chash_key.OPTION_PUSH_MSG))
        {
            pushMsg = CHash.Get<int>(chash_key.OPTION_PUSH_MSG);
        }

        if (CHash.isExistKey(chash_key.OPTION_MY_PAGE_TYPE))
        {
            myPageMenuType = CHash.Get<int>(chash_key.OPTION_MY_PAGE_TYPE);
        }

        if (CHash.isExistKey(chash_key.OPTION_STILL_ID))
        {
            stillId = CHash.Get<int>(chash_key.OPTION_STILL_ID);
        }
        // This key is a literal string instead of a chash_key member. SetUserOption writes the
        // same literal, so the two must change together.
        if (CHash.isExistKey("STILL_QUALITY"))
        {
            still_high_quality = CHash.Get<int>("STILL_QUALITY");
        }


        option.bgm_volume = bgmVol;
        option.se_volume = seVol;
        option.voice_volume = voiceVol;

        // Stored flags are ints where exactly 1 means on; 0 or any other value reads as false.
        option.vibration = (vibration != 1 ? false : true);

        option.my_page_menu = myPageMenu;

        option.push_msg = (pushMsg != 1 ? false : true);

        option.my_page_menu_type = myPageMenuType;

        option.still_id = stillId;

        // The quality flag follows the same rule: only a stored 1 gives true.
        option.still_high_quality = (still_high_quality != 1 ? false : true);

        result(option);
    }

    /// <summary>
    /// オプションを記録
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="option"></param>
    /// <param name="result"></param>
    /// <param name="netWorkPop"></param>
    public void SetUserOption(MonoBehaviour ui, CIUserOption option, Action<bool> result = null, UINetworkPopup netWorkPop = null)
    {

        Boolean PushCheck = !option.push_msg;

        // PushCheck ends up as the previously stored push setting, or as the new setting when
        // nothing was stored yet, so the very first save never sends a request.
        if (CHash.isExistKey(chash_key.OPTION_PUSH_MSG))
        {
            PushCheck = (CHash.Get<int>(chash_key.OPTION_PUSH_MSG) != 1 ? false : true);
        }
        else
        {
            PushCheck = option.push_msg;
        }

        // All values are written to CHash before any request. A failed push request therefore does
        // not undo the local change, and the callback just receives false.
        CHash.Add(chash_key.OPTION_BGM_VOLUME, option.bgm_volume.ToString());
        CHash.Add(chash_key.OPTION_SE_VOLUME, option.se_volume.ToString());
        CHash.Add(chash_key.OPTION_VOICE_VOLUME, option.voice_volume.ToString());

        CHash.Add(chash_key.OPTION_VIBRATION, option.vibration ? 1 : 0);
        CHash.Add(chash_key.OPTION_MY_PAGE_MENU, option.my_page_menu);

        // Booleans are stored as 1 or 0, matching the rule GetUserOption uses to read them back.
        CHash.Add(chash_key.OPTION_PUSH_MSG, option.push_msg ? 1 : 0);
        CHash.Add(chash_key.OPTION_MY_PAGE_TYPE, option.my_page_menu_type);
        CHash.Add(chash_key.OPTION_STILL_ID, option.still_id);

        CHash.Add("STILL_QUALITY", option.still_high_quality ? 1 : 0);
        // プッシュ許可設定が変わってたら通知飛ばすー
        if (PushCheck != option.push_msg)
        {
                // Only a change of the push flag reaches the server, as a body whose single key
                // option is 1 or 0, sent through SetPushOption.
                Dictionary<String, int> requestArray = new Dictionary<String, int>();

                requestArray.Add("option", option.push_msg ? 1 : 0);

                String requestJson = this.convertToJson(requestArray);

                this.runAsync(ui, (strJson, uiProgress, rIndex) =>
                {
            APIUser apiUser = new APIUser();

                    // 送信json の設定
                    apiUser.SendJson = strJson;
                    if (apiUser.SetPushOption())
                    {
                    }
                    return new APIStatus(apiUser.APIStatusCode, apiUser.ResponseJson, new ErrorInfo(apiUser.ErrCode, apiUser.ErrMsg), 0);

                }, requestJson, (resData) =>
                {
            // result is optional; when it is null the response is ignored.
            if (result == null)
            {
                return;
            }
            if (resData.m_State == APIStatus.Success)
            {
                result(true);
}
            else
            {
                result(false);
            }
        }, netWorkPop, 0);
            }
            else if (result != null)
            {
                // With no push change, the callback, if one was given, gets true at once without
                // any request.
                result(true);
            }
    }

    public void AddTicket(MonoBehaviour ui, int count, Action<bool> result)
    {
        // Adds count to FreeTicket on the in-memory profile model and always reports true. A
        // negative count lowers the value, and this method itself makes no request.
        this.modUserProfile.FreeTicket += count;
        //ストーリーチケットを追記する。

        result(true);
    }

    /// <summary>
    /// ユーザ依頼を取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void GetUserMission(MonoBehaviour ui, int shop_id, int character_id, Action<CIUserUserMission> result)
    {
        // The user mission is keyed by shop_id and character_id together; if no row matches, the
        // caller gets null.
        TblUserMission Info = this.modUserMission.FindByPK(shop_id, character_id);
        if (Info != null)
        {
            CIUserUserMission UserMission = new CIUserUserMission();
            UserMission.SetValues(Info);
            result(UserMission);
        }
        else
        {
            result(null);
        }
    }
    /// <summary>
    /// ユーザ依頼を取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void GetUserMissions(MonoBehaviour ui, int character_id, Action<List<CIUserUserMission >> result)
    {
        List<CIUserUserMission> listUserMission= new List<CIUserUserMission>();

        // 現在のメインキャラクターにて絞り込む。
        List<TblUserMission> Infos = modUserMission.FindAllByMainCharacter(character_id);

        // Missions are whatever FindAllByMainCharacter returns for character_id. No missions give
        // an empty list, not null, unlike getCharacterList.
        foreach (TblUserMission info in Infos)
        {
            CIUserUserMission userMission = new CIUserUserMission();
            userMission.SetValues(info);

            listUserMission.Add(userMission);
        }

        result(listUserMission);

    }

    // 文字列の置き換え処理
    public String TextReplace(String text)
    {
        // The <br> tag is matched only in lower case. Name placeholders take the cached profile's
        // first and last names, and %SPACE% becomes a single space. Example: Hi
        // %LASTNAME%%SPACE%%NAME%<br> becomes Hi, the last name, a space, the first name, then
        // Environment.NewLine.
        String ReturnStr = text;

        // <BR>を変換
        ReturnStr = ReturnStr.Replace("<br>",System.Environment.NewLine);

        // 名前の置き換え
        ReturnStr = ReturnStr.Replace("%NAME%", this.modUserProfile.FirstName);
        ReturnStr = ReturnStr.Replace("%LASTNAME%", this.modUserProfile.LastName);
        ReturnStr = ReturnStr.Replace("%SPACE%", " ");

        return ReturnStr;
    }

    /// <summary>
    /// サイドストーリーチュートリアルを見るかチェック
    /// </summary>
    /// <param name="ui"></param>
    /// <returns></returns>
    public bool CheckTalkTutorial(MonoBehaviour ui)
    {
        bool ReturnFlg = false;
        List<TblUserCharacter> CharaList = new List<TblUserCharacter>();
        // The lookup collects the characters whose side_tutorial_clear column is 1; only whether
        // that list is empty matters below.
        CharaList = this.modUserCharacter.FindAll("side_tutorial_clear = 1");

        Debug.Log("CharaList : " + CharaList);

        // A null list returns false before the episode data is asked for.
        if (CharaList == null || this.modUserCharacter == null)
        {
            return ReturnFlg;
        }

        EpisodeManager EManager = Core.Base.MonoSingleton<EpisodeManager>.instance;
        // ReturnFlg is captured by the delegate. The returned value reflects the callback only if
        // GetScenarioData invokes it before returning; otherwise false is returned. The flag
        // passed last is false.
        EManager.GetScenarioData(delegate(CIMstEpisode Episode, List<CIMstScenarioInfo> ScenarioInfolist)
        {
            if (Episode == null)
            {
                return;
            }

            // サイド・ストーリーチュートリアルを平部で見てない人
            if (CharaList.Count == 0 && Episode.side_tutorial_flag == 1)
            {
                // True only when no character has side_tutorial_clear set to 1 and the episode's
                // side_tutorial_flag is 1; a null episode leaves the flag false.
                ReturnFlg = true;
            }
        }, false);

        return ReturnFlg;
    }

    /// <summary>
    /// 今日のミッション情報を取得する
    /// </summary>
    /// <returns></returns>
    public List<CIUserDailyMission> GetTodayDailyMission()
    {
        ModMasterDailyMission ModelMaster = new ModMasterDailyMission();
        ModUserDailyMission UserData = new ModUserDailyMission();
        DateTime date = DataCommon.GetNowDateTime();

        // The current date from DataCommon.GetNowDateTime is formatted as yyyy-MM-dd and put
        // inside double quotes in the filter, so only master missions for that calendar day match.
        String nowDate = date.ToString("yyyy-MM-dd");
        String term = "mission_date = \"" + nowDate + "\"";

        List<MstDailyMission> MiList = ModelMaster.FindAll(term);

        // A null list and an empty list both return null, so callers get null rather than an empty
        // list on a day with no master missions.
        if (MiList == null)
        {
            return null;
        }

        if (MiList.Count == 0)
        {
            return null;
        }

        List<CIUserDailyMission> ReturnData = new List<CIUserDailyMission>();

        // ユーザーデータも合わせて取得する
        ModUserDailyMission ModelUser = new ModUserDailyMission();
        MiList.ForEach(delegate(MstDailyMission master_data)
        {
            // Each master mission is joined to the user row with the same mission_id and
            // mission_index; masters with no user row are skipped.
            TblUserDailyMission user_data = UserData.FindByPK(master_data.mission_id, master_data.mission_index);
            if (user_data != null)
            {
                CIUserDailyMission mission_data = new CIUserDailyMission();
                mission_data.SetValues(user_data);
                mission_data.SetValues(master_data);
                // The two SetValues calls can overlap, with the master applied last, so the user's
                // and the master's mission_value are copied into separate fields afterward to keep
                // both numbers.
                mission_data.user_mission_value = user_data.mission_value;
                mission_data.master_mission_value = master_data.mission_value;
                ReturnData.Add(mission_data);
            }
        });

        return ReturnData;
    }

    /// <summary>
    /// 引き出物を取得する
    /// </summary>
    /// <param name="PresentId"></param>
    /// <returns></returns>
    public List<MstReward> GetRewardFromPresent(int PresentId)
    {
        // An unknown present id returns null.
        MstPresent present = this.modMstPresent.FindByPK(PresentId);

        if (present == null)
        {
            return null;
        }

        // Every reward whose reward_id column equals the present's reward_id is returned, so one
        // present can map to several rewards. getLoginBonusALL instead takes a single reward by
        // FindByPK with the same number.
        List<MstReward> rewards = this.modMstReward.FindAll("reward_id = " + present.reward_id);


        return rewards;
    }

}
