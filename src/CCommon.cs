/*
 * Fetches master tables, user tables, resource revision data and pop messages from the server.
 * Each request goes through runAsync with a work lambda that returns an APIStatus and a callback
 * that turns that status into a bool, a list or a number for the caller. The bulk download methods
 * queue one parameterless delegate per table on the private OnSystemInitAction event. They then
 * take its invocation list and run the entries in order, reporting fractional progress after each
 * one and removing it from the event. Each queued delegate wraps its fetch in TimeCheck and
 * appends a labelled duration to a captured log string, which ends with the total time and reaches
 * the caller along with the success flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CCommon : DataControllerBase
{
    /// <summary>
    /// Loads the resource master table with the same queue-and-run pattern as the bulk downloads,
    /// but only one delegate is queued, so progress goes from nothing to 1.0 in a single step.
    /// result gets true only when the final state is NONE, and it gets the timing log either way.
    /// </summary>
    public void DownloadResourceMaster(MonoBehaviour ui, Action<bool, string> result, UINetworkPopup popUp = null)
    {
        var mes = "DownloadResourceMaster";
        // 空のjsonを送る
        var json = string.Empty;
        // ロード
        runAsync(ui, (x, uiProgress, rIndex) => {
            
            // ret is assigned inside the queued delegate through the closure, so it holds the
            // fetch status once the loop finishes and is what the lambda returns.
            var ret = new APIStatus();
            
            // Clears the event so delegates left over from an earlier run are not executed again
            // along with this one.
            OnSystemInitAction = null;
            
            
            // Passes the lambda's string argument straight through as the request data for the
            // resource table.
            OnSystemInitAction += () => { mes += "\nGetResource:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterResource, MstResource>("GetResource", x); }); };
            
            
            // Takes a snapshot of the queued delegates. Looping over this array instead of the
            // event lets the loop unsubscribe each entry as it goes.
            var funcList = OnSystemInitAction.GetInvocationList();
            var maxFuncCount = funcList.Length;
            // This is the share of the progress bar per delegate. With the single delegate here it
            // is 1.0.
            var uiProgressOne = 1.0f / maxFuncCount;
            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Reset();
            stopWatch.Start();
            for (var funcIndex = 0; funcIndex < maxFuncCount; funcIndex++)
            {
                var func = funcList[funcIndex];
                // DynamicInvoke is needed because the invocation list is typed as Delegate. An
                // exception thrown inside a fetch arrives here wrapped in a
                // TargetInvocationException.
                func.DynamicInvoke();
                uiProgress((uiProgressOne * (funcIndex + 1)));
                // Unsubscribes the delegate that just ran, so the event is empty again when the
                // loop ends.
                OnSystemInitAction -= (func as SystemInitAction);
            }
            stopWatch.Stop();
            // Forces the bar to its end even if the per-step sums fall slightly short through
            // float rounding.
            uiProgress(1.0f);
            mes += "\n\nTotalTime:" + stopWatch.Elapsed.ToString();
            UnityEngine.Debug.Log(mes);
            
            return ret;

        }, json, s => {
            // mes is the same captured variable the queued delegates appended to, so the caller
            // receives the full timing log.
            if (s.m_State == API_RESPONSE_CODE.NONE) { result(true, mes); }
            else { result(false, mes); }
        }, popUp);
    }
    /// <summary>
    /// Sends the given revision as {"revision": n} and turns the response array into CIUserResource
    /// entries. The caller gets null when the state is not NONE.
    /// </summary>
    public void getDiffResourceList(
        MonoBehaviour ui, 
        Int32 revision,
        Action<List<CIUserResource>> result, 
        UINetworkPopup popUp = null
    )
    {
        var json = new Dictionary<string,Int32 >();
        json.Add("revision", revision);
        var serializeJson = convertToJson(json);

        runAsync(ui, (strJson, uiProgress, rIndex) => {
            var api = new APIUser();
            api.SendJson = strJson;
            if( api.GetDiffResource() ) {
            }
            // Wraps the status code, raw response JSON, error code and message so the callback can
            // branch on m_State and parse m_data.
            return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
        }, serializeJson, resData => {
            if(resData.m_State==API_RESPONSE_CODE.NONE){
                // m_data is read as a JSON array. Each element must carry revision, file_name,
                // type, story_flag and load_flag.
                var ret = JsonMapper.ToObject(resData.m_data);
                var
                resource_list =  new List<CIUserResource>();

                for(int i = 0; i < ret.Count; i++)
                {
                    var jsonData = ret[i];
                    var tmpInfo = new CIUserResource();
                                            
                    // Numeric fields go through ToString and then Int32.Parse, so a value that is
                    // not an integer string throws instead of defaulting.
                    tmpInfo.revision= Int32.Parse(jsonData["revision"].ToString());                    
                    tmpInfo.file_name = jsonData["file_name"].ToString();
                    tmpInfo.type= Int32.Parse(jsonData["type"].ToString());
                    tmpInfo.story_flag= Int32.Parse(jsonData["story_flag"].ToString());
                    tmpInfo.load_flag= Int32.Parse(jsonData["load_flag"].ToString());
                    resource_list.Add(tmpInfo);

                }
                // An empty array yields an empty list rather than null, so callers can tell an
                // empty answer from a failure.
                result(resource_list);
            }else{
                result(null);
            }
        }, popUp);
    }
    /// <summary>
    /// Fetches the latest resource revision number, sending an empty request body.
    /// </summary>
    public void getLastResourceRevision(
        MonoBehaviour ui, 
        Action<Int32> result, 
        UINetworkPopup popUp = null
    )
    {
        var serializeJson = string.Empty;

        runAsync(ui, (strJson, uiProgress, rIndex) => {
            var api = new APIUser();
            api.SendJson = strJson;
            if( api.GetLastResourceRevision()) {
            }
            return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
        }, serializeJson, resData => {
            if(resData.m_State==API_RESPONSE_CODE.NONE){
                var ret = JsonMapper.ToObject(resData.m_data);
                // Reads the revision field of the response object; for example, {"revision": 42}
                // gives 42.
                Int32 resource_last_revision = Int32.Parse(ret["revision"].ToString());
                result(resource_last_revision);
            }else{
                // Failure is reported as 0, the same value a real revision of 0 would produce.
                result(0);
            }
        }, popUp);
    }
    
    
    /// <summary>
    /// Downloads the pop message master table and reports only success or failure.
    /// </summary>
    public void DownloadPopMessages(MonoBehaviour ui, Action<bool> result, UINetworkPopup popUp = null)
    {
        // 空のjsonを送る
        var json = string.Empty;

        // ロード
        runAsync(ui, (x, uiProgress, rIndex) => {
            APIStatus ret = new APIStatus();
            // The fresh APIStatus above is replaced at once. The request body is an empty string
            // whatever the lambda's argument holds.
            ret = GetMasterDataFromSvr<ModMasterPopMessages, MstPopMessages>("GetPopMessages", string.Empty);
            
            if (ret.m_State != API_RESPONSE_CODE.NONE) {
                // On failure the status is rebuilt with the same state and error info but no data.
                return new APIStatus(ret.m_State, null, ret.m_errInfo);
            }
            return ret;

        }, json, s => {
            if(s.m_State==API_RESPONSE_CODE.NONE){ result(true); }
            else{ result(false); }
        }, popUp);
    }
    
    
    /// <summary>
    /// Downloads only the master tables whose CSV file names appear in mstList, each mapped to its
    /// own server call. Names not matched by the switch are skipped without error.
    /// </summary>
    public void DownloadAllMaster(MonoBehaviour ui, List<string>mstList, Action<bool, string> result, UINetworkPopup popUp = null)
    {
        var mes = "DownloadAllMaster";
        var file_info = new List<Dictionary<string, string>>();
        
        // Builds a list of {"file_name": name} entries; for example, ["m_item.csv"] becomes
        // [{"file_name":"m_item.csv"}].
        foreach (var n in mstList)
        {
            var tmp = new Dictionary<string, string>();
            tmp.Add("file_name", n);
            file_info.Add(tmp);
        }
        var json = convertToJson(file_info);

        // ロード
        runAsync(ui, (mstListJson, uiProgress, rIndex) => {
            
            var ret = new APIStatus();
            
            OnSystemInitAction = null;
            
            // This empty request body is shared by every table fetch except the two talk tables,
            // which build their own.
            string sendData = string.Empty;
            // failRet keeps the first status whose state is not NONE, so later successful calls
            // cannot overwrite it.
            var failRet = ret;
            
            // The lambda's string argument is parsed back into the file list built above.
            var ret2 = JsonMapper.ToObject(mstListJson);
            var jsonData = new JsonData();
            var fileName = string.Empty;

            // A file name listed twice queues its fetch twice, because each match adds another
            // delegate.
            for (int i = 0; i < ret2.Count; i++)
            {
                jsonData = ret2[i];
                fileName = jsonData["file_name"].ToString();
                // Each case maps one CSV name to a model type, a record type and a server call
                // name.
                switch (fileName)
                {
                case "m_character.csv":
                    OnSystemInitAction += () => { mes += "\nGetCharacter:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterCharacter, MstCharacter>("GetCharacter", sendData); }); };
                    break;
                case "m_clothing.csv":
                    OnSystemInitAction += () => { mes += "\nGetClothing:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterClothing, MstClothing>("GetClothing", sendData); }); };
                    break;
                case "m_config.csv":
                    OnSystemInitAction += () => { mes += "\nGetConfig:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterConfig, MstConfig>("GetConfig", sendData); }); };
                    break;
                case "m_episode.csv":
                    OnSystemInitAction += () => { mes += "\nGetEpisode:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterEpisode, MstEpisode>("GetEpisode", sendData); }); };
                    break;
                case "m_event.csv":
                    OnSystemInitAction += () => { mes += "\nGetEvent:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterEvent, MstEvent>("GetEvent", sendData); }); };
                    break;
                case "m_first_name.csv":
                    OnSystemInitAction += () => { mes += "\nGetFirstName:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterFirstName, MstFirstName>("GetFirstName", sendData); }); };
                    break;
                case "m_furniture.csv":
                    OnSystemInitAction += () => { mes += "\nGetFurniture:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterFurniture, MstFurniture>("GetFurniture", sendData); }); };
                    break;
                case "m_gacha.csv":
                    OnSystemInitAction += () => { mes += "\nGetGacha:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterGacha, MstGacha>("GetGacha", sendData); }); };
                    break;
                case "m_gacha_bonus.csv":
                    OnSystemInitAction += () => { mes += "\nGetGachaBonus:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterGachaBonus, MstGachaBonus>("GetGachaBonus", sendData); }); };
                    break;
                case "m_gacha_reward.csv":
                    OnSystemInitAction += () => { mes += "\nGetGachaReward:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterGachaReward, MstGachaReward>("GetGachaReward", sendData); }); };
                    break;
                case "m_game_appellation.csv":
                    OnSystemInitAction += () => { mes += "\nGetGameAppellation:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterGameAppellation, MstGameAppellation>("GetGameAppellation", sendData); }); };
                    break;
                case "m_game_rank_reward.csv":
                    OnSystemInitAction += () => { mes += "\nGetGameRankReward:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterGameRankReward, MstGameRankReward>("GetGameRankReward", sendData); }); };
                    break;
                case "m_help.csv":
                    OnSystemInitAction += () => { mes += "\nGetHelp:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterHelp, MstHelp>("GetHelp", sendData); }); };
                    break;
                case "m_information.csv":
                    OnSystemInitAction += () => { mes += "\nGetInformation:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterInformation, MstInformation>("GetInformation", sendData); }); };
                    break;
                case "m_invitation.csv":
                    OnSystemInitAction += () => { mes += "\nGetInvitation:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterInvitation, MstInvitation>("GetInvitation", sendData); }); };
                    break;
                case "m_item.csv":
                    OnSystemInitAction += () => { mes += "\nGetItem:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterItem, MstItem>("GetItem", sendData); }); };
                    break;
                case "m_last_name.csv":
                    OnSystemInitAction += () => { mes += "\nGetLastName:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterLastName, MstLastName>("GetLastName", sendData); }); };
                    break;
                case "m_login.csv":
                    OnSystemInitAction += () => { mes += "\nGetLogin:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterLogin, MstLogin>("GetLogin", sendData); }); };
                    break;
                case "m_present.csv":
                    OnSystemInitAction += () => { mes += "\nGetPresent:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterPresent, MstPresent>("GetPresent", sendData); }); };
                    break;
                case "m_reward.csv":
                    OnSystemInitAction += () => { mes += "\nGetReward:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterReward, MstReward>("GetReward", sendData); }); };
                    break;
                case "m_scenario_info.csv":
                    OnSystemInitAction += () => { mes += "\nGetScenarioInfo:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterScenarioInfo, MstScenarioInfo>("GetScenarioInfo", sendData); }); };
                    break;
                case "m_shop.csv":
                    OnSystemInitAction += () => { mes += "\nGetShop:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterShop, MstShop>("GetShop", sendData); }); };
                    break;
                case "m_still.csv":
                    OnSystemInitAction += () => { mes += "\nGetStill:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterStill, MstStill>("GetStill", sendData); }); };
                    break;
                case "m_store.csv":
                    OnSystemInitAction += () => { mes += "\nGetStore:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterStore, MstStore>("GetStore", sendData); }); };
                    break;
                case "m_talk.csv":
                    // Talk data is requested by id. The body is {"talk_id":0,"character_id":n},
                    // where n is the main character id, or 1 when that id is 0.
                    OnSystemInitAction += () =>
                    {
                        var p = new Dictionary<string, Int32>();
                        // The profile object is constructed when the delegate runs, not when it is
                        // queued.
                        var user = new ModUserProfile();
                        // For example, a MainCharacterId of 0 gives character_id 1, and a value of
                        // 5 gives 5.
                        int x = user.MainCharacterId != 0 ? user.MainCharacterId : 1;
                        p.Add("talk_id", 0);
                        p.Add("character_id", x);
                        string strJson1 = convertToJson(p);
                        mes += "\nGetTalk:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterTalk, MstTalk>("GetTalkById", strJson1); });
                    };
                    break;
                case "m_talk_detail.csv":
                    // Builds the same request shape as the talk table and sends it to the talk
                    // detail call.
                    OnSystemInitAction += () =>
                    {
                        var p2 = new Dictionary<string, Int32>();
                        var user2 = new ModUserProfile();
                        int y = user2.MainCharacterId != 0 ? user2.MainCharacterId : 1;
                        p2.Add("talk_id", 0);
                        p2.Add("character_id", y);
                        string strJson2 = convertToJson(p2);
                        mes += "\nGetTalkDetail:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterTalkDetail, MstTalkDetail>("GetTalkDetailById", strJson2); });
                    };
                    break;
                case "m_voice.csv":
                    OnSystemInitAction += () => { mes += "\nGetVoice:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterVoice, MstVoice>("GetVoice", sendData); }); };
                    break;
                case "m_game_score_offset.csv":
                    OnSystemInitAction += () => { mes += "\nGetGameScoreOffset:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterGameScoreOffset, MstGameScoreOffset>("GetGameScoreOffset", sendData); }); };
                    break;
                case "m_user_initial.csv":
                    OnSystemInitAction += () => { mes += "\nGetUserInitial:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterUserInitial, MstUserInitial>("GetUserInitial", sendData); }); };
                    break;
                case "m_event_reward.csv":
                    OnSystemInitAction += () => { mes += "\nGetEventReward:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterEventReward, MstEventReward>("GetEventReward", sendData); }); };
                    break;
                case "m_character_event.csv":
                    OnSystemInitAction += () => { mes += "\nGetCharacterEvent:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterCharacterEvent, MstCharacterEvent>("GetCharacterEvent", sendData); }); };
                    break;
                case "m_game_mission_event.csv":
                    OnSystemInitAction += () => { mes += "\nGetGameMissionEvent:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterGameMissionEvent, MstGameMissionEvent>("GetGameMissionEvent", sendData); }); };
                    break;
                case "m_shop_condition.csv":
                    OnSystemInitAction += () => { mes += "\nGetShopCondition:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterShopCondition, MstShopCondition>("GetShopCondition", sendData); }); };
                    break;
                case "m_shop_setreward.csv":
                    OnSystemInitAction += () => { mes += "\nGetShopSetreward:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterShopSetreward, MstShopSetreward>("GetShopSetreward", sendData); }); };
                    break;
                case "m_campaign.csv":
                    OnSystemInitAction += () => { mes += "\nGetCampaign:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterCampaign, MstCampaign>("GetCampaign", sendData); }); };
                    break;
                case "m_daily_mission.csv":
                    OnSystemInitAction += () => { mes += "\nGetDailyMission:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterDailyMission, MstDailyMission>("GetDailyMission", sendData); }); };
                    break;
                case "m_login_grade.csv":
                    OnSystemInitAction += () => { mes += "\nGetLoginGrade:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterLoginGrade, MstLoginGrade>("GetLoginGrade", sendData); }); };
                    break;
                case "m_grade_bonus.csv":
                    OnSystemInitAction += () => { mes += "\nGetGradeBonus:" + TimeCheck(()=> { ret = GetMasterDataFromSvr<ModMasterGradeBonus, MstGradeBonus>("GetGradeBonus", sendData); }); };
                    break;
                default:
                    break;
                }
            }

            // The event is null when no name in mstList matched a case. Then nothing is fetched
            // and the fresh status created above is returned.
            if (OnSystemInitAction != null) {
                var funcList = OnSystemInitAction.GetInvocationList();
                var maxFuncCount = funcList.Length;
                var uiProgressOne = 1.0f / maxFuncCount;
                var stopWatch = new System.Diagnostics.Stopwatch();
                stopWatch.Reset();
                stopWatch.Start();
                for (var funcIndex = 0; funcIndex < maxFuncCount; funcIndex++)
                {
                    var func = funcList[funcIndex];
                    func.DynamicInvoke();
                    // Once failRet holds a state other than NONE, ret is set back to it after
                    // every later call. Otherwise failRet follows the latest result.
                    if (failRet.m_State != API_RESPONSE_CODE.NONE) { ret = failRet; }
                    else { failRet = ret; }
                    // Progress after step i is (i + 1) / count. For example, with 4 tables the
                    // reports are 0.25, 0.5, 0.75 and 1.0.
                    uiProgress((uiProgressOne * (funcIndex + 1)));
                    OnSystemInitAction -= (func as SystemInitAction);
                }
                stopWatch.Stop();
                uiProgress(1.0f);
                mes += "\n\nTotalTime:" + stopWatch.Elapsed.ToString();
                UnityEngine.Debug.Log(mes);
            }
            // ret is the first failed status or, if every fetch succeeded, the status of the last
            // table fetched.
            return ret;
            
        }, json, s => {
            if(s.m_State==API_RESPONSE_CODE.NONE){ result(true, mes); }
            else{ result(false, mes); }
        }, popUp);
    }
    /// <summary>
    /// Runs act synchronously and returns its elapsed time as TimeSpan text such as
    /// 00:00:01.2345678. If act throws, the exception propagates and no time is returned.
    /// </summary>
    public string TimeCheck(System.Action act)
    {
        var stopWatch = new System.Diagnostics.Stopwatch();
        stopWatch.Reset();
        stopWatch.Start();
        act();
        return stopWatch.Elapsed.ToString();
    }
    
    
    /// <summary>
    /// Reloads the user tables in a fixed order, starting with refreshUserProfile, and reports
    /// success together with a timing log.
    /// </summary>
    public void DownloadAllUserData(MonoBehaviour ui, Action<bool, string> result, UINetworkPopup popUp = null)
    {
        var mes = "DownloadAllUserData";
        var json = string.Empty;

        // ロード
        runAsync(ui, (x, uiProgress, rIndex) => {

            var ret = new APIStatus();
            
            OnSystemInitAction = null;
            
            var failRet = ret;
            // ユーザデータ更新
            OnSystemInitAction += () => { mes += "\nrefreshUserProfile():" + TimeCheck(()=>{refreshUserProfile();}); };
            // Each user table fetch receives the lambda's string argument as its request data.
            OnSystemInitAction += () => { mes += "\nGetUserAlbum:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum", x);}); };
            OnSystemInitAction += () => { mes += "\nGetUserCharacter:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserCharacter, TblUserCharacter>("GetUserCharacter", x);}); };
            OnSystemInitAction += () => { mes += "\nGetUserClothing:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserClothing, TblUserClothing>("GetUserClothing", x);}); };
            OnSystemInitAction += () => { mes += "\nGetUserFurniture:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserFurniture, TblUserFurniture>("GetUserFurniture", x);}); };
            OnSystemInitAction += () => { mes += "\nGetUserGachaHistory:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserGacha, TblUserGacha>("GetUserGachaHistory", x);}); };
            OnSystemInitAction += () => { mes += "\nGetUserItem:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserItem, TblUserItem>("GetUserItem", x);}); };
            OnSystemInitAction += () => { mes += "\nGetUserPresent:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserPresent, TblUserPresent>("GetUserPresent", x);}); };
            OnSystemInitAction += () => { mes += "\nGetUserTalkPoint:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserTalkPoint, TblUserTalkPoint>("GetUserTalkPoint", x);}); };
            OnSystemInitAction += () => { mes += "\nGetUserStoryResource:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserStoryResource, TblUserStoryResource>("GetUserStoryResource", x);}); };
            OnSystemInitAction += () => { mes += "\nGetMissionItems:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserMission, TblUserMission>("GetMissionItems", x);}); };
            OnSystemInitAction += () => { mes += "\nGetUserEvent:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserEvent, TblUserEvent>("GetUserEvent", x);}); };
            OnSystemInitAction += () => { mes += "\nGetUserCharacterEvent:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserCharacterEvent, TblUserCharacterEvent>("GetUserCharacterEvent", x);}); };
            OnSystemInitAction += () => { mes += "\nGetMissionEvent:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserMissionEvent, TblUserMissionEvent>("GetMissionEvent", x);}); };
            OnSystemInitAction += () => { mes += "\nGetShopCondition:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserShopCondition, TblUserShopCondition>("GetShopCondition", x);}); };
            OnSystemInitAction += () => { mes += "\nGetShopSetreward:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserShopSetreward, TblUserShopSetreward>("GetShopSetreward", x);}); };
            OnSystemInitAction += () => { mes += "\nGetUserDailyMission:" + TimeCheck(()=> { ret = GetUserDataFromSvr<ModUserDailyMission, TblUserDailyMission>("GetUserDailyMission", x);}); };
            

            if (OnSystemInitAction != null) {
                var funcList = OnSystemInitAction.GetInvocationList();
                var maxFuncCount = funcList.Length;
                // Seventeen delegates are queued above, so each step adds about 0.0588 to the
                // progress value.
                var uiProgressOne = 1.0f / maxFuncCount;
                var stopWatch = new System.Diagnostics.Stopwatch();
                stopWatch.Reset();
                stopWatch.Start();
                for (var funcIndex = 0; funcIndex < maxFuncCount; funcIndex++)
                {
                    var func = funcList[funcIndex];
                    func.DynamicInvoke();
                    // This applies the same first-failure rule as DownloadAllMaster, so a later
                    // success never replaces an earlier error.
                    if (failRet.m_State != API_RESPONSE_CODE.NONE) { ret = failRet; }
                    else { failRet = ret; }
                    uiProgress((uiProgressOne * (funcIndex + 1)));
                    OnSystemInitAction -= (func as SystemInitAction);
                }
                stopWatch.Stop();
                uiProgress(1.0f);
                mes += "\n\nTotalTime:" + stopWatch.Elapsed.ToString();
                UnityEngine.Debug.Log(mes);
            }
            return ret;

        }, json, s => {
                if(s.m_State==API_RESPONSE_CODE.NONE){ result(true, mes); }
                else{ result(false, mes); }
        }, popUp);
    }
    
    /// <summary>
    /// Refreshes only the user profile inside runAsync. The work step returns state NONE
    /// unconditionally, so result receives true whenever that step returns normally.
    /// </summary>
    public void RefreshUserProfile(MonoBehaviour ui, Action<bool> result, UINetworkPopup popUp = null)
    {
        var json = string.Empty;

        // ロード
        runAsync(ui, (x, uiProgress, rIndex) => {
            refreshUserProfile();
            return new APIStatus(API_RESPONSE_CODE.NONE, null, new ErrorInfo());
        }, json, s => {
            if(s.m_State==API_RESPONSE_CODE.NONE){ result(true); }
            else{ result(false); }
        }, popUp);
    }
    
    /// <summary>
    /// This is the queue of pending fetch delegates shared by the bulk download methods. Each of
    /// those methods resets it to null before queuing.
    /// </summary>
    private event SystemInitAction OnSystemInitAction;
    /// <summary>
    /// The signature takes no arguments and returns void, so queued delegates pass their outcome
    /// back only through captured variables such as ret and mes.
    /// </summary>
    private delegate void SystemInitAction();
}
