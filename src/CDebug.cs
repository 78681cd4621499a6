/*
 * Debug-only server requests that change the current user's jewels, tickets, stars, presents,
 * story progress, login day and event story progress. Each public method packs its integer
 * arguments into a small dictionary, turns it into JSON, and gives runAsync a worker lambda and a
 * completion callback. The lambda makes the matching APIDebug call at step 0. It then reloads the
 * local copies of the user tables that the change affects. On failure it returns an APIStatus
 * tagged with the number of the step that failed. The `rIndex <= n` guards let a run that starts
 * at a later rIndex skip the earlier steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// This WebAPI only develop on editor mode
/// </summary>
public class CDebug : DataControllerBase
{
    // ################################################################################
    #region Members
    static private APIFunc cdk;

    #endregion Members

    // ################################################################################
    public CDebug()
    {
    }

	public void addJewel(MonoBehaviour ui,int type, int value, Action<bool> result)
    {
		// id is sent as 0 here. type and value come from the caller, and APIDebug receives them
		// through SendJson as the JSON built below.
		var dic = new Dictionary<string, int>() {
			{"id", 0},
			{"type",type},
            {"value",value}
        };

        // convertToJson turns the dictionary into the string that runAsync later passes to the
        // lambda as strJson.
        var addjewelJson = convertToJson(dic);

		runAsync(ui, (strJson, uiProgress, rIndex) => 
		{
			var api = new APIDebug() { SendJson = strJson };
            // Only a run that starts at step 0 sends the change. A run with a higher rIndex goes
            // straight to the profile refresh.
            if (rIndex == 0)
            {
                if (api.AddUserJewel() == false)
                {
                    // Step index 0 marks a failure of the debug call itself. ErrCode and ErrMsg
                    // are copied into the ErrorInfo.
                    return new APIStatus(api.APIStatusCode, null,
                                               new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
                }
            }
            // Re-reads the user profile so the local counts match the server. A failure is tagged
            // as step 1, the step that stopped.
            var status = refreshUserProfile();
            if (status.m_State != eAPIGetResultStatus.GetSuccess)
            {
                return new APIStatus(status.m_State, null, status.m_errInfo, 1);
            }

            return status;
        },
        addjewelJson,
        (s)=>{
            // Reports true whenever runAsync invokes this callback. s is not read here.
            result(true);
        });
    }

    /// <summary>
    /// Same flow as addJewel, except step 0 calls AddUserTicket. The payload has the same
    /// id/type/value shape.
    /// </summary>
    public void addTicket(MonoBehaviour ui, int type, int value, Action<bool> result)
    {
        var dic = new Dictionary<string, int>() {
			{"id", 0},
			{"type",type},
            {"value",value}
        };

        var addjewelJson = convertToJson(dic);

        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            var api = new APIDebug() { SendJson = strJson };
            if (rIndex == 0)
            {
                if (api.AddUserTicket() == false)
                {
                    return new APIStatus(api.APIStatusCode, null,
                                               new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
                }
            }

            var status = refreshUserProfile();
            if (status.m_State != eAPIGetResultStatus.GetSuccess)
            {
                return new APIStatus(status.m_State, null, status.m_errInfo, 1);
            }

            return status;
        },
        addjewelJson,
        (s) =>
        {
            result(true);
        });
    }

    /// <summary>
    /// Same flow using AddUserStar. type is fixed at 0, so only value varies: value 10 sends id 0,
    /// type 0, value 10.
    /// </summary>
    public void addStar(MonoBehaviour ui, int value, Action<bool> result)
    {
        var dic = new Dictionary<string, int>() {
			{"id", 0},
			{"type", 0},
            {"value",value}
        };

        var jsonData = convertToJson(dic);

        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            var api = new APIDebug() { SendJson = strJson };
            if (rIndex == 0)
            {
                if (api.AddUserStar() == false)
                {
                    return new APIStatus(api.APIStatusCode, null,
                                               new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
                }
            }

            var status = refreshUserProfile();
            if (status.m_State != eAPIGetResultStatus.GetSuccess)
            {
                return new APIStatus(status.m_State, null, status.m_errInfo, 1);
            }

            return status;
        },
        jsonData,
        (s) =>
        {
            result(true);
        });
    }

    /// <summary>
    /// Adds a present entry, then step 1 reloads the present table through GetUserDataFromSvr
    /// instead of refreshing the profile. progress is sent as 0, and netpop is forwarded to
    /// runAsync as its last argument and may be null.
    /// </summary>
    public void SendPresent(MonoBehaviour ui, int type, int id, int value, Action<bool> result, UINetworkPopup netpop = null)
    {
        var dic = new Dictionary<string, int>() {
			{"id"		,id},
			{"type"		,type},
            {"value"	,value},
            {"progress"	,0}
        };

        var jsonData = convertToJson(dic);

        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            var api = new APIDebug() { SendJson = strJson };
            if (rIndex == 0)
            {
                if (api.SendPresent() == false)
                {
                    return new APIStatus(api.APIStatusCode, null,
                                               new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
                }
            }

            var status = GetUserDataFromSvr<ModUserPresent, TblUserPresent>("GetUserPresent");
            if (status.m_State != eAPIGetResultStatus.GetSuccess)
            {
                return new APIStatus(status.m_State, null, status.m_errInfo, 1);
            }

            return status;
        },
        jsonData,
        (s) =>
        {
            result(true);
        },
        netpop);
    }

    /// <summary>
    /// Sets main story progress, then reloads characters (step 1), clothing (2), album (3) and
    /// profile (4). Each guard runs its step when rIndex is at or below it, so a run starting at
    /// rIndex 3 reloads only the album and the profile.
    /// </summary>
    public void SetStoryProgress(MonoBehaviour ui, int progress, Action<bool> result)
    {
        var dic = new Dictionary<string, int>() {
			{"id", 0},
			{"type", 0},
            {"value", 0},
            {"progress", progress}
        };

        var jsonData = convertToJson(dic);

        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            var api = new APIDebug() { SendJson = strJson };
            if (rIndex == 0)
            {
                if (api.SetStoryProgress() == false)
                {
                    return new APIStatus(api.APIStatusCode, null,
                                               new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
                }
            }

            // This default status is returned only if rIndex is above 4. Otherwise it ends as the
            // result of the last refresh, and all of those succeeded.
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
                status = GetUserDataFromSvr<ModUserClothing, TblUserClothing>("GetUserClothing");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 2);
                }
            }

            if (rIndex <= 3)
            {
                status = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum");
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

            return status;
        },
        jsonData,
        (s) =>
        {
            result(true);
        }
        );
    }

    /// <summary>
    /// The day goes in value. The lambda has no later steps and does not read rIndex. It always
    /// issues SetLoginDay and returns a status built from the APIDebug fields, tagged step 0,
    /// whatever the call returned.
    /// </summary>
    public void SetLoginDay(MonoBehaviour ui, int day, Action<bool> result)
    {
        var dic = new Dictionary<string, int>() {
			{"id", 0},
			{"type", 0},
            {"value",day},
            {"progress", 0}
        };

        var jsonData = convertToJson(dic);

        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            var api = new APIDebug() { SendJson = strJson };

            if (api.SetLoginDay() == true)
            {

            }

            return new APIStatus(api.APIStatusCode, null,
                                                new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
        },
        jsonData,
        (s) =>
        {
            result(true);
        }
        );
    }

    /// <summary>
    /// eventId is sent as id. After step 0, only the per-event character table is reloaded, as step
    /// 1.
    /// </summary>
    public void SetEventStoryProgress(MonoBehaviour ui, int eventId, int progress, Action<bool> result)
    {
        var dic = new Dictionary<string, int>() {
			{"id", eventId},
			{"type", 0},
            {"value", 0},
            {"progress", progress}
        };

        var jsonData = convertToJson(dic);

        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            var api = new APIDebug() { SendJson = strJson };
            if (rIndex == 0)
            {
                if (api.SetEventStoryProgress() == false)
                {
                    return new APIStatus(api.APIStatusCode, null,
                                               new ErrorInfo(api.ErrCode, api.ErrMsg), 0);
                }
            }

            var status = new APIStatus();
            if (rIndex <= 1)
            {
                status = GetUserDataFromSvr<ModUserCharacterEvent, TblUserCharacterEvent>("GetUserCharacterEvent");
                if (status.m_State != eAPIGetResultStatus.GetSuccess)
                {
                    return new APIStatus(status.m_State, null, status.m_errInfo, 1);
                }
            }

            return status;
        },
        jsonData,
        (s) =>
        {
            result(true);
        }
        );
    }
}
