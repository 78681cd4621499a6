/*
 * Reads the player's album rows from the local user-album model, filters them, fills in name,
 * character, catalog flag and event id from the still, episode or voice master tables, and hands
 * every result to a callback instead of returning it. The query methods run synchronously and
 * report a NullReferenceException as a null list. openAlbum and CloseAlbumShow send one id/type
 * pair to the server inside runAsync and then reload the user album table, so later local queries
 * see the new state. OpenAlbumFromEpisode chains openAlbum for an episode with a second openAlbum
 * for the still reached through that episode's scenario info.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CAlbum: DataControllerBase {
	// user_album.type: カレ目線(エピソード)
	public enum AlbumType { KAREME = OBJECT_TYPE.EPISODE }

	/// <summary>
	/// User-side album rows, looked up by (id, type); the other models are master tables that
	/// supply display data and link episodes to scenario info and events.
	/// </summary>
	private ModUserAlbum modUserAlbum;
	private ModMasterStill modMasterStill;
	private ModMasterEpisode modMasterEpisode;
    private ModMasterScenarioInfo modScenarioInfo;
    private ModMasterVoice modMasterVoice;
    private ModMasterEvent modMasterEvent;

    public CAlbum() {
		modUserAlbum = new ModUserAlbum();
		modMasterStill = new ModMasterStill();
		modMasterEpisode = new ModMasterEpisode();
        modScenarioInfo = new ModMasterScenarioInfo();
        modMasterVoice = new ModMasterVoice();
        modMasterEvent = new ModMasterEvent();
    }

	/// <summary>
	/// Returns every user album row in ascending order with no filtering; the ui argument is not
	/// used, and with a null callback only the query runs.
	/// </summary>
	public void getAllAlbums(MonoBehaviour ui, Action<List<CIUserAlbum>> result = null) {
		List<CIUserAlbum> returnLstData = new List<CIUserAlbum> ();

		foreach (TblUserAlbum data in modUserAlbum.FindAll (null, null ,"ASC")) {
			CIUserAlbum itemdata = new CIUserAlbum ();
			itemdata.SetValues (data);
			returnLstData.Add (itemdata);
		}
		if (result != null) result (returnLstData);
	}

	public void getMainAlbums(MonoBehaviour ui, int character_id,int type, int order, Action<List<CIUserAlbum>> result = null) {
		// Replacing a null callback with an empty delegate lets the later result calls run without
		// null checks.
		if (result == null) result = delegate { };
		
        string orderBy = string.Empty;
        // Only 0 (create_time) and 1 (event_id) pick a sort column; any other value leaves orderBy
        // empty and the sort is left to FindAll.
        switch (order) {
		case 0:
                orderBy = "create_time";
                break;
		case 1:
                orderBy = "event_id";
                break;
        }
       
        // Main albums are rows with event_id 0; for example type 4 with order 1 queries "event_id
        // = 0 AND type = 4" sorted by event_id descending. Type 0 adds no type filter, but the
        // branch below then reports null because only 4 and 5 are handled.
        var strWhere = "event_id = 0";
        if (type != 0) {
            strWhere += string.Format (" AND type = {0}",type); 
        }
		List<CIUserAlbum> lstData = new List<CIUserAlbum> ();
		try
		{
			foreach (TblUserAlbum data in modUserAlbum.FindAll (strWhere, orderBy ,"DESC")) {
				CIUserAlbum itemdata = new CIUserAlbum ();
				itemdata.SetValues (data);
				lstData.Add (itemdata);
			}
		}
		catch (NullReferenceException)
		{
			result (null);
			return;
		}

		var returnData = new List<CIUserAlbum>();

        // Type 5 rows are matched by id against the still master and type 4 rows against the
        // episode master; rows with no master entry, or whose entry belongs to another character,
        // are dropped, and the rest get master fields copied in before being added.
        if (type == 5)
        {
            lstData.ForEach((obj) =>
            {
                var masterdata = modMasterStill.FindByPK(obj.id);
                if (masterdata != null && masterdata.character_id == character_id)
                {
                    obj.name = masterdata.name;
                    obj.character_id = masterdata.character_id;
                    obj.show_catalog = masterdata.show_catalog;
                    obj.event_id = masterdata.event_id;
                    returnData.Add(obj);
                }
			});
        }
        else if (type == 4)
        {
            lstData.ForEach((obj) =>
            {
                var masterdata = modMasterEpisode.FindByPK(obj.id);
                if (masterdata != null && masterdata.character_id == character_id)
                {
                    obj.name = masterdata.name;
                    obj.character_id = masterdata.character_id;
                    obj.show_catalog = masterdata.show_catalog;
                    obj.event_id = masterdata.event_id;
                    returnData.Add(obj);
                }
			});
        }
        else
        {
            // Any other type, including 0, reports null rather than an empty list.
            result(null);
            return;
        }
		result (returnData);
	}

    /// <summary>
    /// Same flow as getMainAlbums for event albums, with voice (type 3) also matched; the callback
    /// has no null guard here and must be supplied.
    /// </summary>
    public void getEventAlbums(MonoBehaviour ui, int character_id, int type, int event_id, int order, Action<List<CIUserAlbum>> result)
    {

        string orderBy = string.Empty;
        switch (order)
        {
            case 0:
                orderBy = "create_time";
                break;
            case 1:
                orderBy = "event_id";
                break;
        }

        var strWhere = string.Empty;
		// A nonzero event_id selects that one event, and 0 selects every row tied to any event;
		// for example event_id 0 with type 3 gives "event_id <> 0 AND type = 3".
		if (event_id != 0) {
            strWhere += string.Format ("event_id = {0}", event_id);
        } else {
			strWhere += "event_id <> 0";
		}

        if (type != 0)
        {
            strWhere += string.Format(" AND type = {0}", type);
        }

        List<CIUserAlbum> lstData = new List<CIUserAlbum>();
        try
        {
            foreach (TblUserAlbum data in modUserAlbum.FindAll(strWhere, orderBy, "DESC"))
            {
                CIUserAlbum itemdata = new CIUserAlbum();
                itemdata.SetValues(data);
                lstData.Add(itemdata);
            }
        }
        catch (NullReferenceException)
        {
            result(null);
            return;
        }

        var returnData = new List<CIUserAlbum>();

        if (type == 5)
        {
            lstData.ForEach((obj) =>
            {
                var masterdata = modMasterStill.FindByPK(obj.id);
				if (masterdata != null && masterdata.character_id == character_id)
                {
                    obj.name = masterdata.name;
                    obj.character_id = masterdata.character_id;
                    obj.show_catalog = masterdata.show_catalog;
                    obj.event_id = masterdata.event_id;
                    returnData.Add(obj);
                }
			});
        }
        else if (type == 4)
        {
            lstData.ForEach((obj) =>
            {
                var masterdata = modMasterEpisode.FindByPK(obj.id);
				if (masterdata != null && masterdata.character_id == character_id)
                {
                    obj.name = masterdata.name;
                    obj.character_id = masterdata.character_id;
                    obj.show_catalog = masterdata.show_catalog;
                    obj.event_id = masterdata.event_id;
                    returnData.Add(obj);
                }
			});
        }
        else if (type == 3)
        {
            lstData.ForEach((obj) =>
            {
                var masterdata = modMasterVoice.FindByPK(obj.id);
                if (masterdata != null && masterdata.character_id == character_id)
                {
                    obj.name = masterdata.name;
                    obj.character_id = masterdata.character_id;
                    obj.show_catalog = masterdata.show_catalog;
                    obj.event_id = masterdata.event_id;
                    returnData.Add(obj);
                }
            });
        }
        else
        {
            result(null);
            return;
        }
        result(returnData);
    }

	/// <summary>
	/// Lists master entries with event_id 0 for stills (type 5) or episodes (type 4), whether or
	/// not the player owns them; other types give an empty list, and order is not applied.
	/// </summary>
	public void getMasterAlbums(MonoBehaviour ui, int type, int order, Action<List<CIUserAlbum>> result) {
		var strWhere = "event_id = 0";
        try
		{
			List<CIUserAlbum> returnData = new List<CIUserAlbum>();
			if (type == 5) {
				foreach (MstStill data in modMasterStill.FindAll(strWhere)) {
					CIUserAlbum itemdata = new CIUserAlbum ();
					itemdata.SetValues (data);
					returnData.Add (itemdata);
				}
			} else if (type == 4) {
				foreach (MstEpisode data in modMasterEpisode.FindAll(strWhere)) {
					CIUserAlbum itemdata = new CIUserAlbum ();
					itemdata.SetValues (data);
					returnData.Add (itemdata);
				}
			}
			result (returnData);
		}
		catch (NullReferenceException)
		{
			result (null);
		}
	}

    /// <summary>
    /// A missing event leaves Item null, and the NullReferenceException raised on Item.name is
    /// reported as a null title.
    /// </summary>
    public void getEventTitle(MonoBehaviour ui, int event_id, Action<string> result) {
        try
        {
            MstEvent Item = modMasterEvent.FindByPK(event_id);
            result(Item.name);
        }
        catch (NullReferenceException)
        {
            result(null);
        }
    }

	/// <summary>
	/// Wraps one id/type pair in a one-element list before converting it to JSON.
	/// </summary>
	public void openAlbum(MonoBehaviour ui, int id , int type , Action<bool> result ) {

		List<Dictionary<string, int>> Data = new List<Dictionary<string, int>> ();
		Dictionary<string, int> openAlbum = new Dictionary<string, int> ();
		openAlbum.Add ("id", id);
		openAlbum.Add ("type", type);
		Data.Add (openAlbum);

		string sendJson = convertToJson (Data);

		// Step 0 calls the open API only when rIndex is 0; the album reload after it has no rIndex
		// guard and always runs, and a reload failure is returned with step number 1 as the fourth
		// APIStatus argument.
		runAsync(ui,  (string strJson, Action<float> uiProgress, int rIndex) => {

			if (rIndex == 0) {
				APIAlbum api = new APIAlbum ();
				api.SendJson = strJson;

				if (!api.OpenItem ()) {
					return new APIStatus(api.APIStatusCode, null, new ErrorInfo (api.ErrCode, api.ErrMsg));
				}
			}

			APIStatus status = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum", string.Empty);
			if (status.m_State != APIStatusCode.S_OK) {
				return new APIStatus(status.m_State, null, status.m_errInfo, 1);
			}
			return status;
		},
			sendJson, (resData) => {
				// The bool only tells whether the API call and the reload both succeeded; error
				// details stay in resData.
				if (resData.m_State == APIStatusCode.S_OK) {
					result (true);
				}
				//エラー
				else {
					result (false);
				}
			});
	}

    /// <summary>
    /// Same two steps as openAlbum but calls closeShow, sends the id/type object itself rather than
    /// a list, and passes the optional popup on to runAsync.
    /// </summary>
    public void CloseAlbumShow(MonoBehaviour ui, int id, int type, Action<bool> result, UINetworkPopup popup = null)
    {

        Dictionary<string, int> openAlbum = new Dictionary<string, int>();
        openAlbum.Add("id", id);
        openAlbum.Add("type", type);
 
        string sendJson = convertToJson(openAlbum);

        runAsync(ui, (string strJson, Action<float> uiProgress, int rIndex) => {

            if (rIndex == 0)
            {
                APIAlbum api = new APIAlbum();
                api.SendJson = strJson;

                if (!api.closeShow())
                {
                    return new APIStatus(api.APIStatusCode, null, new ErrorInfo(api.ErrCode, api.ErrMsg));
                }
            }

            APIStatus status = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum", string.Empty);
            if (status.m_State != APIStatusCode.S_OK)
            {
                return new APIStatus(status.m_State, null, status.m_errInfo, 1);
            }
            return status;
        },
            sendJson, (resData) => {
                if (resData.m_State == APIStatusCode.S_OK)
                {
                    result(true);
                }
                //エラー
                else
                {
                    result(false);
                }
            }, popup);
    }

    /// <summary>
    /// Takes the first entry in the master voice list from DataControllerBase with the given id;
    /// List.Find gives null when nothing matches.
    /// </summary>
    public void getVoiceToId(MonoBehaviour ui, int Voice_Id , Action<CIMstVoice> result)
    {
        try
        {

            List<CIMstVoice> DataList = DataControllerBase.GetMasterVoice(ui);

            result(DataList.Find(a => a.id == Voice_Id));

        }
        catch (NullReferenceException)
        {
            result(null);
        }
    }

    /// <summary>
    /// Same lookup as getVoiceToId against the master still list.
    /// </summary>
    public void getStillToId(MonoBehaviour ui, int Still_Id, Action<CIMstStill> result)
    {
        try
        {

            List<CIMstStill> DataList = DataControllerBase.GetMasterStill(ui);

            result(DataList.Find(a => a.id == Still_Id));

        }
        catch (NullReferenceException)
        {
            result(null);
        }
    }

    /// <summary>
    /// Reports true whenever a user album row exists for the key (Id, Type), whatever its status;
    /// the key is passed id first.
    /// </summary>
    public void CheckUserAlbum(MonoBehaviour ui , int Type , int Id , Action<bool> result)
    {
        try
        {
            bool userStatus = false;
            TblUserAlbum UserAlbum = modUserAlbum.FindByPK(Id, Type);
            if (UserAlbum != null)
            {
                userStatus = true;
            }

            result(userStatus);
                
        }
        catch(NullReferenceException)
        {
            result(false);
        }
    }

    /// <summary>
    /// Opens the album entry for an episode, then the still linked through its scenario info. The
    /// result is false when the episode master or the player's type 4 album row is missing; a row
    /// with status 1 is first opened on the server, while any other status skips that call. An
    /// episode with scenario_info_id 0 ends with true without touching stills.
    /// </summary>
    public void OpenAlbumFromEpisode(MonoBehaviour ui , int Id , Action<bool> result)
    {
        MstEpisode Episode = modMasterEpisode.FindByPK(Id);

        if (Episode == null)
        {
            result(false);
            return;
        }

        TblUserAlbum UserAlbum = modUserAlbum.FindByPK(Id, 4);

        if (UserAlbum != null)
        {
            if (UserAlbum.status == 1)
            {
                openAlbum(ui, Id, 4, (reslutEp) =>
                {
                    if (reslutEp == false)
                    {
                        // A failed open shows an error popup with the id and reports false, so the
                        // still step is not attempted.
                        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "オープンアルバムエラー", "オープンアルバムに失敗しました。\n Id = " + Id);
                        result(false);
                        return;
                    }

                    if (Episode.scenario_info_id == 0)
                    {
                        result(true);
                        return;
                    }

                    Debug.Log("Episode.scenario_info_id : " + Episode.scenario_info_id);

                    OpenAlbumStillFromScenario(ui, Episode.scenario_info_id, (resultStill) =>
                    {
                        if (resultStill)
                        {
                            result(true);
                        }
                        else
                        {
                            result(false);
                        }
                    });
                });
            }
            else
            {

                if (Episode.scenario_info_id == 0)
                {
                    result(true);
                    return;
                }

                Debug.Log("Episode.scenario_info_id : " + Episode.scenario_info_id);

                OpenAlbumStillFromScenario(ui, Episode.scenario_info_id, (resultStill) =>
                {
                    if (resultStill)
                    {
                        result(true);
                    }
                    else
                    {
                        result(false);
                    }
                });
            }

        }
        else
        {
            result(false);
        }
    }


    /// <summary>
    /// Finds scenario info by (scenario_info_id, 3) and uses its value as the id of a type 5 album
    /// row. No scenario info counts as success and a missing album row as failure; a row whose
    /// status is not 1 counts as success with no server call, and only status 1 calls openAlbum.
    /// </summary>
    private void OpenAlbumStillFromScenario(MonoBehaviour ui , int scenario_info_id , Action<bool> result)
    {
        MstScenarioInfo ScenarioInfo = modScenarioInfo.FindByPK(scenario_info_id, 3);

        if (ScenarioInfo != null)
        {
            Debug.Log("cenarioInfo.value : " + ScenarioInfo.value);

            TblUserAlbum Album = modUserAlbum.FindByPK(ScenarioInfo.value, 5);

            if (Album != null)
            {
                Debug.Log("Album.status : " + Album.status);

                if (Album.status == 1)
                {
                    openAlbum(ui, ScenarioInfo.value, 5, (reslutStill) =>
                    {
                        if (reslutStill == false)
                        {
                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "オープンアルバムエラー", "オープンアルバムに失敗しました。\n Id = " + ScenarioInfo.value);
                            result(false);
                            return;
                        }

                        result(true);
                    });
                }
                else
                {
                    result(true);
                    return;
                }

            }
            else
            {
                result(false);
                return;
            }
        }
        else
        {
            result(true);
            return;
        }
    }
}
