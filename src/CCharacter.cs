/*
 * Sends character changes to the server, reloads the local tables that depend on them, and reads
 * one character row from local data. Each server method builds a JSON body with character_id and
 * runs a numbered chain of steps inside runAsync: step 0 calls the API, and the later steps
 * refresh profile, character, mission, talk point or talk master data. A step runs only when
 * rIndex is at or below its number, so a call with a higher rIndex skips the earlier steps, and a
 * failure returns that step's number as the fourth APIStatus argument. Results reach the caller as
 * a bool callback.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CCharacter: DataControllerBase {

	public CCharacter() {
	}

	public void setMainCharacter(MonoBehaviour ui, int character_id, Action<bool> result, UINetworkPopup netPop = null) {

        Dictionary<string, int> DataDic = new Dictionary<string, int>();
        DataDic.Add("character_id", character_id);

        string sendJson = convertToJson(DataDic);

        runAsync(ui,  (string strJson, Action<float> uiPopup, int rIndex) => {

			if (rIndex == 0) {
                APICharacter api = new APICharacter();
				api.SendJson = strJson;

				if (!api.SelectCharacter()) {
					return new APIStatus (api.APIStatusCode, null, new ErrorInfo (api.ErrCode, api.ErrMsg));
				}
			}

			// status stays at its default when every step is skipped; otherwise it holds the last
			// step's result.
			APIStatus status = default(APIStatus);

			//プロフィール情報再取得
			if (rIndex <= 1) {
				status = refreshUserProfile ();
				if (status.m_State != APIStatusCode.S_OK) {
					return new APIStatus (status.m_State, null, status.m_errInfo, 1);
				}
			}

			//キャラクター情報再取得
			if (rIndex <= 2) {
				status = GetUserDataFromSvr<ModUserCharacter, TblUserCharacter> ("GetUserCharacter", string.Empty);
				if (status.m_State != APIStatusCode.S_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 2);
				}
			}

			//Jsonデータ
			JsonData CharJson = LitJson.JsonMapper.ToObject (strJson);
			int reCharId = Int32.Parse(CharJson ["character_id"].ToString ());
            
            // talk_id 0 and that character id form the one parameter set shared by both talk
            // master requests.
            Dictionary<string, int> masterParam = new Dictionary<string, int>();
            masterParam.Add("talk_id", 0);
            masterParam.Add("character_id", reCharId);

            string sendjson = convertToJson(masterParam);

            //話題Masterデータ取得
            if (rIndex <= 3) {
				status = GetMasterDataFromSvr<ModMasterTalk, MstTalk> ("GetTalkById",sendjson);
				if (status.m_State != APIStatusCode.S_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 3);
				}
			}

			//話題詳細Masterデータ取得
			if (rIndex <= 4) {
				status = GetMasterDataFromSvr<ModMasterTalkDetail, MstTalkDetail> ("GetTalkDetailById",sendjson);
				if (status.m_State != APIStatusCode.S_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 4);
				}
			}

			return status;
		},
			sendJson, (resData) => {
				if (resData.m_State == APIStatusCode.S_OK) {
					result (true);
				}
				//エラー
				else {
					result (false);
				}
			}, netPop);
	}

	/// <summary>
	/// Resets a character on the server, then reloads character, mission and talk point data; the
	/// mission list is requested in both step 2 and step 4.
	/// </summary>
	public void resetCharacter(MonoBehaviour ui, int character_id, Action<bool> result, UINetworkPopup netPop = null) {

        Dictionary<string, int> DataDic = new Dictionary<string, int>();
        DataDic.Add("character_id", character_id);

        string sendJson = convertToJson(DataDic);

		runAsync(ui,  (string strJson, Action<float> uiPopup, int rIndex) => {

			if (rIndex == 0) {
                APICharacter api = new APICharacter();
				api.SendJson = strJson;

				if (!api.ResetCharacter()) {
					return new APIStatus (api.APIStatusCode, null, new ErrorInfo (api.ErrCode, api.ErrMsg));
				}
			}

			APIStatus status = default(APIStatus);

			//キャラクター情報再取得
			if (rIndex <= 1) {
				status = GetUserDataFromSvr<ModUserCharacter, TblUserCharacter> ("GetUserCharacter", string.Empty);
				if (status.m_State != APIStatusCode.S_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 1);
				}
			}

			//ミッション情報再取得
			if (rIndex <= 2) {
				status = GetUserDataFromSvr<ModUserMission, TblUserMission> ("GetMissionItems", string.Empty);
				if (status.m_State != APIStatusCode.S_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 2);
				}
			}

			//トーク情報再取得
			if (rIndex <= 3) {
				status = GetUserDataFromSvr<ModUserTalkPoint, TblUserTalkPoint> ("GetUserTalkPoint", string.Empty);
				if (status.m_State != APIStatusCode.S_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 3);
				}
			}

			//ミッション情報再取得
			if (rIndex <= 4) {
				status = GetUserDataFromSvr<ModUserMission, TblUserMission> ("GetMissionItems", string.Empty);
				if (status.m_State != APIStatusCode.S_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 4);
				}
			}

			return status;
		},
			sendJson, (resData) => {
				if (resData.m_State == APIStatusCode.S_OK) {
					result (true);
				}
				//エラー
				else {
					result (false);
				}
			}, netPop);
	}

	/// <summary>
	/// Reads the row through a fresh local model instance; a NullReferenceException from SetValues
	/// gives null instead of a partly filled object.
	/// </summary>
	public CIUserCharacter getCharacterInfo(int character_id) {
		var charMod = new ModUserCharacter ();
		CIUserCharacter returnData = new CIUserCharacter ();
		TblUserCharacter data = charMod.FindByPK (character_id);
		try
		{
			returnData.SetValues (data);
			return returnData;
		}
		catch (NullReferenceException)
		{
			return null;
		}
	}
}
