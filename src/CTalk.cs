/*
 * Starts a talk and records its responses through runAsync server steps, then refetches the master
 * or user tables the talk affects; it also reads talk points and talk masters from local tables.
 * Each server method stores its main API response in a static field and returns it after the
 * refresh steps. The completion handler parses that response into a result object, or passes null
 * on failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// One chosen reply: the message index together with the index of the response picked for it.
/// </summary>
public class TalkResponseInfo
{
	public int talkMsgIndex;
	public int talkResponseIndex;
}


public class CTalk : DataControllerBase {
	/// <summary>
	/// Holds the step 0 response, which is returned after the later steps. Being static, it is
	/// shared by all CTalk instances and replaced by each call that completes step 0.
	/// </summary>
	static APIStatus apiResultStatus;

	ModUserTalkPoint modUserTalkPoint;
	ModMasterTalk modMstTalk;
	
	public CTalk()
	{
		modUserTalkPoint = new ModUserTalkPoint();
		modMstTalk = new ModMasterTalk();
	}
	
	/// <summary>
	/// 会話開始
	/// </summary>
	/// <param name="result"></param>
	public void StartTalk(MonoBehaviour ui, int talkId, int characterId, Action<CITalkStartInfo> result, int sideTutorialFlag = 0) {
		Dictionary<string, int> param = new Dictionary<string, int>();
		param.Add("talk_id", talkId);
		param.Add("character_id", characterId);
		param.Add("side_tutorial_flag", sideTutorialFlag);
		string strJson = convertToJson(param);
		
		runAsync(ui, (strJson, uiProgress, rIndex) => {
			////////////////////////////////////////
			// 会話開始
			APITalk apiTalk = new APITalk();
			apiTalk.SendJson = strJson;
			if(rIndex == 0) {
				if (!apiTalk.StartTalk()) {
					return new APIStatus(apiTalk.APIStatusCode, apiTalk.ResponseJson, new ErrorInfo(apiTalk.ErrCode, apiTalk.ErrMsg), rIndex);
				}
				//logic/debug追記
				apiResultStatus = new APIStatus(apiTalk.APIStatusCode, apiTalk.ResponseJson, new ErrorInfo(apiTalk.ErrCode, apiTalk.ErrMsg), rIndex);
			}
			
			////////////////////////////////////////
			// 会話開始時のマスターデータを取得
			APIStatus status = new APIStatus();
			if (rIndex <= 1) {
				status = GetMasterDataFromSvr<ModMasterTalkMessage, MstTalkMessage>("GetTalkMessageById", strJson);
				if (status.m_State != RETURN_TYPE.RET_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 1);
				}
			}
			if (rIndex <= 2) {
				status = GetMasterDataFromSvr<ModMasterTalkResponse, MstTalkResponse>("GetTalkResponseById", strJson);
				if (status.m_State != RETURN_TYPE.RET_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 2);
				}
			}

			return apiResultStatus;
		},
		strJson,
		(resData) => {
			if (resData.m_State == RETURN_TYPE.RET_OK) {
				CITalkStartInfo info = new CITalkStartInfo();
				info.SetFieldsFromJson(resData.m_data);
				
				result(info);
			}else{
				result(null);
			}
		});
	}
	
	/// <summary>
	/// 会話後の結果をAPIに登録
	/// </summary>
	/// <param name="result"></param>
	public void setTalkResult(MonoBehaviour ui, string talkKey, List<TalkResponseInfo> responseList, Action<CIUserTalkResultInfo> result)
    {

		List<Dictionary<string, string>> paramList = new List<Dictionary<string, string>>();
        foreach (TalkResponseInfo info in responseList)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("history_id", talkKey);
            param.Add("talk_msg_index", string.Format("{0}",info.talkMsgIndex));
            param.Add("response_index", string.Format("{0}",info.talkResponseIndex));
            paramList.Add(param);
        }
		string strJson = convertToJson(paramList);

		runAsync(ui, (strJson, uiProgress, rIndex) => {
			////////////////////////////////////////
			// 会話結果をAPIへ登録
			APITalk apiTalk = new APITalk();
			apiTalk.SendJson = strJson;
			if(rIndex == 0) {
				if (!apiTalk.SetResult()) {
					return new APIStatus(apiTalk.APIStatusCode, apiTalk.ResponseJson, new ErrorInfo(apiTalk.ErrCode, apiTalk.ErrMsg), rIndex);
				}
				//logic/debug追記
				apiResultStatus = new APIStatus(apiTalk.APIStatusCode, apiTalk.ResponseJson, new ErrorInfo(apiTalk.ErrCode, apiTalk.ErrMsg), rIndex);
			}
			
			////////////////////////////////////////
			// エピソード解放を取得
			APIStatus status = new APIStatus();
			if (rIndex <= 1) {
				status = GetUserDataFromSvr<ModUserCharacter, TblUserCharacter>("GetUserCharacter");
				if (status.m_State != RETURN_TYPE.RET_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 1);
				}
			}
			
			if (rIndex <= 2) {
				// 会話ポイントをサーバーから取得する
				status = GetUserDataFromSvr<ModUserTalkPoint, TblUserTalkPoint>("GetUserTalkPoint");
				if (status.m_State != RETURN_TYPE.RET_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 2);
				}
			}
			if (rIndex <= 3) {
				// アルバムを取得
				status = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum");
				if (status.m_State != RETURN_TYPE.RET_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 3);
				}
			}
			if (rIndex <= 4) {
				// userプロフィールを取得する
				status = refreshUserProfile();
				if (status.m_State != RETURN_TYPE.RET_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 4);
				}
			}
			if (rIndex <= 5) {
				// デイリーミッションを取得する
				status = GetUserDataFromSvr<ModUserDailyMission, TblUserDailyMission>("GetUserDailyMission");
				if (status.m_State != RETURN_TYPE.RET_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 5);
				}
			}

			return apiResultStatus;
		},
		strJson,
		(resData) => {
			if (resData.m_State == RETURN_TYPE.RET_OK) {
				CIUserTalkResultInfo info = new CIUserTalkResultInfo();
                Debug.Log(resData.m_data);
				info.SetFieldsFromJson(resData.m_data);
				
				result(info);
			}else{
				result(null);
			}
		});
	}

	/// <summary>
	/// CharacterId is used only when MainCharacterId is nonzero. For example, (3, 5) gives
	/// "main_character_id = 3 and character_id = 5", while (0, 5) gives an empty condition, ordered
	/// by main and then character id.
	/// </summary>
	public void GetCharacterTalkPoint(MonoBehaviour ui, int MainCharacterId, int CharacterId, Action<List<CIUserTalkPoint>> result) {
		string condition = string.Empty;
		string order = "main_character_id , character_id";

		if(MainCharacterId != 0){
			condition += "main_character_id = " + MainCharacterId;
			if(CharacterId != 0){
				condition += " and character_id = " + CharacterId;
			}
		}


		List<TblUserTalkPoint> list = modUserTalkPoint.FindAll(condition,order);

		List<CIUserTalkPoint> ReturnData = new List<CIUserTalkPoint>();
		
		foreach(var point in list){
			CIUserTalkPoint data = new CIUserTalkPoint();
			data.SetValues(point);
			ReturnData.Add(data);
		}
		
		result(ReturnData);
	}
	
    /// <summary>
    /// キャラ、経験値からトークId取得
    /// </summary>
    /// <param name="CharacterId"></param>
    /// <param name="EpisodeProgress"></param>
    /// <param name="result"></param>
    public void GetTalkIdFromEpisode(MonoBehaviour ui, int CharacterId, int EpisodeProgress, Action<List<CIMstTalk>> result)
    {
        List<CIMstTalk> ReturnData = new List<CIMstTalk>();

        string condition = string.Empty;
 
        condition += " character_id = " + CharacterId;
		condition += " and episode_from < " + EpisodeProgress;		
		condition += " and episode_to >= " + EpisodeProgress;		

        List<MstTalk> list = modMstTalk.FindAll(condition);

        foreach (var data in list)
        {
            CIMstTalk info = new CIMstTalk();
            info.SetValues(data);
            ReturnData.Add(info);
            }
        result(ReturnData);
    }

}
