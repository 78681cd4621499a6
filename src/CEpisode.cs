/*
 * Episode and story services. The methods look up master episode and scenario data, and make
 * server calls that buy mission items, fetch the next story progress, save story progress and
 * fetch the ending story. The look-ups answer synchronously through their callback and pass null
 * when the master data or record is missing. Each server method gives runAsync a lambda. Step 0
 * makes the APIEpisode call and stores its status in the static apiResultStatus, which is shared
 * by every instance and method. The numbered steps after it reload the affected user tables, and a
 * later rIndex can skip them. The lambda returns apiResultStatus, so the callback receives step
 * 0's response JSON and not the last refresh's.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// runAsync, convertToJson, GetUserDataFromSvr, refreshUserProfile and the master-data getters are
/// called without qualification and are not defined in this class, so they come from
/// DataControllerBase.
/// </summary>
public class CEpisode : DataControllerBase
{
    // ################################################################################
    #region Members

    private static APIStatus apiResultStatus;

    #endregion Members

    // マスターのepisode.type
    public enum TYPE { MEN = episode_type.CLEAR_BONUS, TACKC = episode_type.COMP_BONUS, TALK = episode_type.SIDE_STORY }
    /// <summary>
    /// Names for master episode.type values. Each member takes its value from episode_type, so the
    /// two enums always agree.
    /// </summary>
    public enum EpisodeType { TalkEpisode = episode_type.SIDE_STORY, Prologue = episode_type.PROLOG, PrologueEvent = episode_type.EVENT_PROLOG, EventTutorial = episode_type.EVENT_GUIDE, PrologueEvent2 = episode_type.EVENT_END_BRANCH_EXPLAIN }
    // story_progress: 本編完了
    public enum ScenarioType { Ending = 75 }

    // ################################################################################
    public CEpisode()
    {
    }

    /// <summary>
    /// ui is not used, since master episodes are read with a null ui. List.Find yields the first
    /// record matching all three keys, or null when none does. The callback therefore gets null
    /// both when master data is missing and when no episode matches.
    /// </summary>
    public void getEpisode(MonoBehaviour ui, int character_id, int episode_progress, int type, Action<CIMstEpisode> result)
    {
        var ret = GetMasterEpisode(null);
        if (ret == null)
        {
            result(null);
            return;
        }
        result(ret.Find(a => a.character_id == character_id && a.episode_progress == episode_progress && a.type == type));
    }

    /// <summary>
    /// Looks the record up by primary key in a new ModMasterEpisode and copies it into a
    /// CIMstEpisode through SetValues. An unknown id sends null to the callback.
    /// </summary>
    public void getEpisodeToId(MonoBehaviour ui, int episode_Id, Action<CIMstEpisode> result)
    {
        ModMasterEpisode mme = new ModMasterEpisode();
        MstEpisode mst = mme.FindByPK(episode_Id);
        if (mst == null)
        {
            result(null);
            return;
        }
        CIMstEpisode episodeDate = new CIMstEpisode();
        episodeDate.SetValues(mst);
        result(episodeDate);
    }

    /// <summary>
    /// FindAll returns an empty list when no scenario row has this episode_info_id. Null reaches
    /// the callback only when the master list itself is null.
    /// </summary>
    public void getScenarioInfo(MonoBehaviour ui, int episode_info_id, Action<List<CIMstScenarioInfo>> result)
    {
        var ret = GetMasterScenarioInfo(ui);
        if (ret == null)
        {
            result(null);
            return;
        }
        result(ret.FindAll(a => a.episode_info_id == episode_info_id));
    }

    public void buyMissionItem(MonoBehaviour ui, List<DataSet> itemList, Action<bool> result)
    {
        // Each DataSet becomes an {id, value} object, so the request body is a JSON array. Two
        // items give [{id,value},{id,value}].
        var dicList = new List<Dictionary<string, int>>();
        foreach (DataSet data in itemList)
        {
            var dic = new Dictionary<string, int>() {
                {"id", data.id},
                {"value", data.value}
            };

            dicList.Add(dic);
        }
        
        var buyVal = convertToJson(dicList);

        runAsync(ui, (strJson, uiProgress, rIndex) => 
        {
            var api = new APIEpisode() { SendJson = strJson };
            if (rIndex == 0)
            {
                if (api.BuyMissionItem() == false)
                {
                    return new APIStatus(api.APIStatusCode, api.ResponseJson,
                                               new ErrorInfo(api.ErrCode, api.ErrMsg),
                                               0);
                }
                // Stored for the final return. A run that starts past step 0 returns whatever step
                // 0 last stored here.
                apiResultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson,
                                                    new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
            }

            // Holds the distinct shop item types in this purchase. It is rebuilt from strJson on
            // every run, so a run resuming at a later step still knows what step 4 must reload.
            // For example, two items whose shop types are both MISSION_AVATAR_SPECIAL leave one
            // entry, and the album is fetched once.
            var al = new ArrayList();

            var mmItem = new ModMasterShop();

            JsonData jsonm = JsonMapper.ToObject(strJson);

            for (int i = 0; i < jsonm.Count; i++)
            {
                var json = jsonm[i];

                // Each array element's id is a shop master primary key, and that record's type
                // decides the extra refreshes.
                var item = mmItem.FindByPK((int)json["id"]);
                if (al.Contains(item.type) == false)
                {
                    al.Add(item.type);
                }
            }

            //アイテム切れ・かんたんミッション達成にともない
            //食器追加されることがあるため、
            //必要なくてもとってくるようにしました
            var status = new APIStatus(api.APIStatusCode, api.ResponseJson,
                                                    new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
            // Steps 1 to 5 reload clothing, mission items, the profile, the album when needed, and
            // then presents. Each failure is tagged with its own step number.
            if (rIndex <= 1)
            {
                status = GetUserDataFromSvr<ModUserClothing, TblUserClothing>("GetUserClothing");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 1);
                }
            }


            if (rIndex <= 2)
            {
                status = GetUserDataFromSvr<ModUserMission, TblUserMission>("GetMissionItems");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 2);
                }
            }

            if (rIndex <= 3)
            {
                status = refreshUserProfile();
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 3);
                }
            }

            if (rIndex <= 4)
            {
                // Only MISSION_AVATAR_SPECIAL triggers a reload. Other types pass through the
                // switch with no effect.
                foreach (object obj in al)
                {
                    var t = (OBJECT_TYPE)obj;
                    switch (t)
                    {
                        case OBJECT_TYPE.MISSION_AVATAR_SPECIAL:
                            status = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum");
                            if (status.m_State != eAPIGetResultStatus.GetSuccess)
                            {
                                return new APIStatus(status.m_State, null, status.m_errInfo, 4);
                            }
                            break;
                    }
                }
            }

            if (rIndex <= 5)
            {
                status = GetUserDataFromSvr<ModUserPresent, TblUserPresent>("GetUserPresent");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 5);
                }
            }

            // Returns step 0's status rather than the last refresh's, so the callback gets the
            // purchase response.
            return apiResultStatus;
        }, 
        buyVal, 
        (resData)=> 
        {
            // Only GetSuccess counts as success. Any other state is reported as false.
            if (resData.m_State == eAPIGetResultStatus.GetSuccess)
            {
                result(true);
            }
            else
            {
                result(false);
            }
        });
    }

    /// <summary>
    /// No request body is sent: jsonData is empty, and the dic built below goes unused. Step 1
    /// reloads mission items after the server returns the next progress.
    /// </summary>
    public void getNextProgress(MonoBehaviour ui, Action<CINextStoryInfo> result, UINetworkPopup netPop = null)
    {
        var dic = new Dictionary<string, int>() {
        };
        string jsonData = string.Empty;

        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            var api = new APIEpisode() { SendJson = strJson };
            if (rIndex == 0)
            {
                if (api.GetNextProgress() == false)
                {
                    return new APIStatus(api.APIStatusCode, api.ResponseJson,
                                                    new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
                }
                apiResultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson,
                                                    new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
            }

            var status = new APIStatus();
            if (rIndex <= 1)
            {
                status = GetUserDataFromSvr<ModUserMission, TblUserMission>("GetMissionItems");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 1);
                }                
            }

            // Earlier refresh statuses matter only on failure. On success, step 0's response goes
            // to the callback.
            return apiResultStatus;
        },
        jsonData,
        (resData) =>
        {
            if (resData.m_State == eAPIGetResultStatus.GetSuccess)
            {
                CINextStoryInfo info = new CINextStoryInfo();
                // Logs the raw response JSON before it is parsed into CINextStoryInfo.
                Debug.Log(resData.m_data);
                info.SetFieldsFromJson(resData.m_data);
                result(info);
            }
            else
            {
                result(null);
            }
        },
        netPop);
    }

    /// <summary>
    /// scenarioType is formatted as text so both entries fit one string dictionary. Type 3 is sent
    /// as the string "3" under "type".
    /// </summary>
    public void saveProgress(MonoBehaviour ui, string storyKey, int scenarioType, Action<CISaveStoryResultInfo> result)
    {
        var dic = new Dictionary<string, string>() {
            {"history_id", storyKey},
            {"type", string.Format("{0}", scenarioType)}
        };
        var jsonData = convertToJson(dic);

        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            var api = new APIEpisode() { SendJson = strJson };
            if (rIndex == 0)
            {
                if (api.SaveProgress() == false)
                {
                    return new APIStatus(api.APIStatusCode, api.ResponseJson,
                                                    new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
                }
                apiResultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson,
                                                    new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
            }

            // Steps 1 to 5 reload characters, album, mission items, profile and daily missions in
            // that order. A run resuming at step k skips every step below k.
            var status = new APIStatus();
            if (rIndex <= 1)
            {
                status = GetUserDataFromSvr<ModUserCharacter, TblUserCharacter>("GetUserCharacter");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 1);
                }
            }

            if (rIndex <= 2)
            {
                status = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 2);
                }
            }

            if (rIndex <= 3)
            {
                status = GetUserDataFromSvr<ModUserMission, TblUserMission>("GetMissionItems");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 3);
                }
            }

            if (rIndex <= 4)
            {
                status = refreshUserProfile();
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 4);
                }
            }

            if (rIndex <= 5)
            {
                status = GetUserDataFromSvr<ModUserDailyMission, TblUserDailyMission>("GetUserDailyMission");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 5);
                }
            }

            return apiResultStatus;
        },
        jsonData,
        (resData) =>
        {
            // m_data here is step 0's response JSON, parsed into a CISaveStoryResultInfo. Any
            // non-success state sends null instead.
            if (resData.m_State == eAPIGetResultStatus.GetSuccess)
            {
                CISaveStoryResultInfo info = new CISaveStoryResultInfo();
                info.SetFieldsFromJson(resData.m_data);
                result(info);
            }
            else
            {
                result(null);
            }
        }
        );
    }

    #region Ending

    /// <summary>
    /// Fetches the ending with an empty body and, like saveProgress, reports a
    /// CISaveStoryResultInfo. Its refresh steps leave out mission items, so the profile is step 3
    /// and daily missions step 4.
    /// </summary>
    public void getEndingStory(MonoBehaviour ui, Action<CISaveStoryResultInfo> result)
    {


        string jsonData = string.Empty;

        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            var api = new APIEpisode() { SendJson = strJson };
            if (rIndex == 0)
            {
                if (api.GetEndingStory() == false)
                {
                    return new APIStatus(api.APIStatusCode, api.ResponseJson,
                                                    new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
                }
                apiResultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson,
                                        new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
            }

            // This initial status is replaced by each refresh that runs and is never returned. The
            // final return is apiResultStatus.
            var status = new APIStatus(api.APIStatusCode, api.ResponseJson,
                                                    new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
            if (rIndex <= 1)
            {
                status = GetUserDataFromSvr<ModUserCharacter, TblUserCharacter>("GetUserCharacter");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 1);
                }
            }

            if (rIndex <= 2)
            {
                status = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 2);
                }
            }

            if (rIndex <= 3)
            {
                status = refreshUserProfile();
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 3);
                }
            }

            if (rIndex <= 4)
            {
                status = GetUserDataFromSvr<ModUserDailyMission, TblUserDailyMission>("GetUserDailyMission");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 4);
                }
            }

            return apiResultStatus;
        },
        jsonData,
        (resData) =>
        {
            // Only GetSuccess builds a result. Any other state passes null to the caller.
            if (resData.m_State == eAPIGetResultStatus.GetSuccess)
            {
                CISaveStoryResultInfo info = new CISaveStoryResultInfo();
                info.SetFieldsFromJson(resData.m_data);
                result(info);
            }
            else
            {
                result(null);
            }
        }
        );
    }

    #endregion
}
