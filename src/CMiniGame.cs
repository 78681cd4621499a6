/*
 * Wraps the mini game server calls: starting a game, saving its result, and reading the rank info
 * and the rankings for this week and last week. Every method sends its request through runAsync
 * and reports either an object built from the response JSON or null when the final state is not
 * OK. Only SaveGameResult refreshes local tables afterward. Its worker keeps the save response in
 * the static apiResultStatus, so the callback receives that response rather than a refresh status.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;


public class CMiniGame : DataControllerBase
{


//--------------------------------------------------------------
#region 共通メンバー変数


    // API処理の結果格納用;
    private static DataControllerBase.APIStatus apiResultStatus;


#endregion

//--------------------------------------------------------------
#region メンバー関数


	/// <summary>
	/// ミニゲームスタート;
	/// </summary>
	public void StartMiniGame(MonoBehaviour ui, 
		System.Action<CIGameStartInfo> result)
	{
		// 送信データ;
		// 無し;

		string sendJson = string.Empty;


		// 非同期　処理開始;
		runAsync(ui, 
			delegate(string strJson, System.Action<float> uiProgress, int rIndex) //APIFuncを定義;
			{
				// ミニゲーム情報取得APIの実行;
				APIGame api= new APIGame();
				api.SendJson = strJson;

				// The return value of StartGame is not checked; status, response and error are
				// returned either way, and the completion callback decides by m_State alone.
				if (api.StartGame())
				{

				}


				return new APIStatus( 
					//		サーバからの戻り値に含まれるステータスを格納;
					api.APIStatusCode,
					//		サーバからの戻り値を格納;
					api.ResponseJson,
					//		サーバからの戻り値にエラーが格納されている場合は、エラーコードを返す;
					new ErrorInfo(api.ErrCode, api.ErrMsg),
					//		actionId;
					0
				);


			},
			sendJson,  // APIリクエスト引数;
			delegate(APIStatus resData) {

				// On STATE_OK the response JSON fills one CIGameStartInfo; otherwise the callback
				// gets null.
				if (resData.m_State == Constants.STATE.STATE_OK) {

					CIGameStartInfo ret = new CIGameStartInfo();
					ret.SetFieldsFromJson( resData.m_data );
					result( ret );

				} else {
					result( null );
				}
			},
			null,     // Retry確認ポップアップ用UINetworkPopup;
			0         // actionId;
		);

	}


	/// <summary>
	/// ミニゲームセーブ;
	/// </summary>
	public void SaveGameResult(MonoBehaviour ui, 
		string gameKey, 
		int point, 
		int unitNum,
		System.Action<CIUserGameRankInfo> result,
		UINetworkPopup UiPop = null)
	{
		// 送信データ;
		Dictionary<string, string> sendData = new Dictionary<string, string>();
		sendData.Add("history_id", gameKey);
		sendData.Add("point", string.Format("{0}",point) );
		sendData.Add("unit_value", string.Format("{0}",unitNum) );
		// Values are sent as strings because the dictionary is string-valued, so point 120 becomes
		// "120". UiPop, when given, is passed to runAsync as the retry popup.
		string sendJson = convertToJson(sendData);


		// 非同期　処理開始;
		runAsync(ui, 
			delegate(string strJson, System.Action<float> uiProgress, int rIndex) //APIFuncを定義;
			{
				// ミニゲーム結果保存APIの実行;
				APIGame api= new APIGame();
				api.SendJson = strJson;

				// The save runs only on the first attempt (rIndex 0). A failed save returns at
				// once with stage 0, and a successful one is stored in the static field instead of
				// being returned, so the refresh stages still run.
				if(rIndex == 0) {
					if (!api.SaveResult())
					{
						return new APIStatus( 
							api.APIStatusCode,
							api.ResponseJson,
							new ErrorInfo(api.ErrCode, api.ErrMsg),
							0
						);
					}
					else {
						apiResultStatus = new APIStatus( 
							api.APIStatusCode,
							api.ResponseJson,
							new ErrorInfo(api.ErrCode, api.ErrMsg),
							0
						);
					}
				}

	            // ユーザ情報再取得(GetUserCharacter);
	            APIStatus resData;
	            // Stage N runs only when rIndex <= N and returns N on failure: with rIndex 2 the
	            // character refresh is skipped and profile and daily mission are fetched. No retry
	            // with rIndex above 0 repeats the save.
	            resData = new APIStatus();

	            // rIndex <= 1 でリトライでもう一度実行;
	            if (rIndex <= 1) {
	                resData = GetUserDataFromSvr<ModUserCharacter, TblUserCharacter>("GetUserCharacter", string.Empty );
	                if (resData.m_State != Constants.STATE.STATE_OK) {
	                    return new APIStatus( resData.m_State, null, resData.m_errInfo, 1);
	                }
	            }

	            // プロフィール取得;
	            if( rIndex <= 2 ) {
	                resData = refreshUserProfile();
	                if (resData.m_State != Constants.STATE.STATE_OK) {
	                    return new APIStatus( resData.m_State, null, resData.m_errInfo, 2);
	                }
	            }

	            // ユーザ情報再取得(GetUserDailyMission);
	            if( rIndex <= 3 ) {
	                resData = GetUserDataFromSvr<ModUserDailyMission, TblUserDailyMission>("GetUserDailyMission", string.Empty );
	                if (resData.m_State != Constants.STATE.STATE_OK) {
	                    return new APIStatus( resData.m_State, null, resData.m_errInfo, 3);
	                }
	            }

				// Returns the stored save response, not resData; on a retry this is the value kept
				// from the first attempt, since the static field is not reset.
				return apiResultStatus;
			},
			sendJson,  // APIリクエスト引数;
			delegate(APIStatus resData) {

				// The save response JSON fills one CIUserGameRankInfo; a non-OK state gives null.
				if (resData.m_State == Constants.STATE.STATE_OK) {

					// fieldをセットして戻り値を返す;
					CIUserGameRankInfo ret = new CIUserGameRankInfo();
					ret.SetFieldsFromJson( resData.m_data );
					result( ret );

				} else {
					result( null );
				}
			},
			UiPop,         // Retry確認ポップアップ用UINetworkPopup;
			0         // actionId;
		);

	}


	/// <summary>
	/// ミニゲーム用のユーザ周囲のランキング情報を取得
	/// </summary>
	public void GetRankInfo(MonoBehaviour ui,
		System.Action<CIUserGameRankInfo> result,
		UINetworkPopup UiPop = null)
	{
        // 送信データ;
        string sendJson = string.Empty;

        // 非同期　処理開始;
        runAsync(ui,
            delegate (string strJson, System.Action<float> uiProgress, int rIndex) //APIFuncを定義;
            {
                // APIGameの実行;
                APIGame api = new APIGame();
                api.SendJson = strJson;

                // As in StartMiniGame, the call's return value is ignored and the status code
                // decides the outcome; the optional UiPop is passed through as the retry popup.
                if (api.GetRankInfo())
                {

                }

                // レスポンスを返して次の処理へ移る;
                return new APIStatus(
                    //		サーバからの戻り値に含まれるステータスを格納;
                    api.APIStatusCode,
                    //		サーバからの戻り値を格納;
                    api.ResponseJson,
                    //		サーバからの戻り値にエラーが格納されている場合は、エラーコードを返す;
                    new ErrorInfo(api.ErrCode, api.ErrMsg),
                    //		actionId;
                    0
                );

            },
            sendJson,  // APIリクエスト引数;
            delegate (APIStatus resData) {

                if (resData.m_State == Constants.STATE.STATE_OK)
                {

                    CIUserGameRankInfo ret = new CIUserGameRankInfo();
                    // A successful response is read into a single CIUserGameRankInfo, not a list.
                    ret.SetFieldsFromJson(resData.m_data);
                    result(ret);

                }
                else
                {
                    result(null);
                }
                },
            UiPop,         // Retry確認ポップアップ用UINetworkPopup;
            0         // actionId;
        );

    }

	/// <summary>
	/// Requests the ranks from rankFrom to rankTo through GetThisWeekRankingInfo and passes back a
	/// list, or null when the state is not OK; no retry popup is given.
	/// </summary>
	public void GetThisWeekRankingInfo(MonoBehaviour ui,
		int rankFrom,
		int rankTo,
		System.Action<List<CIUserGameRankInfo>> result)
	{
        // 送信データ;
        Dictionary<string, int> sendData = new Dictionary<string, int>();
        sendData.Add("rank_from", rankFrom);
        sendData.Add("rank_to", rankTo);
        string sendJson = convertToJson(sendData);

        // 非同期　処理開始;
        runAsync(ui, 
            delegate(string strJson, System.Action<float> uiProgress, int rIndex) //APIFuncを定義;
            {
                // APIGameの実行;
                APIGame api= new APIGame();
				api.SendJson = strJson;

				// The call's result is ignored; the callback decides by m_State.
				if(api.GetThisWeekRankingInfo()) {

				}

				// レスポンスを返して次の処理へ移る;
				return new APIStatus( 
                    //		サーバからの戻り値に含まれるステータスを格納;
                    api.APIStatusCode,
                    //		サーバからの戻り値を格納;
                    api.ResponseJson,
                    //		サーバからの戻り値にエラーが格納されている場合は、エラーコードを返す;
                    new ErrorInfo(api.ErrCode, api.ErrMsg),
                    //		actionId;
                    0
                );

			},
			sendJson,  // APIリクエスト引数;
			delegate(APIStatus resData) {

                if (resData.m_State == Constants.STATE.STATE_OK)
                {
                    List<CIUserGameRankInfo> retList = new List<CIUserGameRankInfo>();
                    // Each element of the response's JSON array becomes one CIUserGameRankInfo,
                    // and an empty array gives an empty list rather than null.
                    JsonData json = JsonMapper.ToObject(resData.m_data);
                    for (int i = 0; i < json.Count; i++)
                    {
                        JsonData dataArray = json[i];
                        CIUserGameRankInfo data = new CIUserGameRankInfo();
                        data.SetFieldsFromArray(dataArray);
						retList.Add(data);
                    }

                    result(retList);
                }
                else
                {
                    result(null);

                }
			},
			null,         // Retry確認ポップアップ用UINetworkPopup;
			0         // actionId;
		);

	}

	/// <summary>
	/// Same request, worker and parsing as the this-week method, but calls GetLastWeekRankingInfo
	/// on the API.
	/// </summary>
	public void GetLastWeekRankingInfo(MonoBehaviour ui,
		int rankFrom,
		int rankTo,
		System.Action<List<CIUserGameRankInfo>> result)
	{
        // 送信データ;
        Dictionary<string, int> sendData = new Dictionary<string, int>();
        sendData.Add("rank_from", rankFrom);
        sendData.Add("rank_to", rankTo);
        string sendJson = convertToJson(sendData);

        // 非同期　処理開始;
        runAsync(ui, 
            delegate(string strJson, System.Action<float> uiProgress, int rIndex) //APIFuncを定義;
            {
                // APIGameの実行;
                APIGame api= new APIGame();
				api.SendJson = strJson;

				if(api.GetLastWeekRankingInfo()) {

				}

				// レスポンスを返して次の処理へ移る;
				return new APIStatus( 
                    //		サーバからの戻り値に含まれるステータスを格納;
                    api.APIStatusCode,
                    //		サーバからの戻り値を格納;
                    api.ResponseJson,
                    //		サーバからの戻り値にエラーが格納されている場合は、エラーコードを返す;
                    new ErrorInfo(api.ErrCode, api.ErrMsg),
                    //		actionId;
                    0
                );

			},
			sendJson,  // APIリクエスト引数;
			delegate(APIStatus resData) {

                if (resData.m_State == Constants.STATE.STATE_OK)
                {
                    List<CIUserGameRankInfo> retList = new List<CIUserGameRankInfo>();
                    // Parsed exactly as in the this-week method, one object per array element.
                    JsonData json = JsonMapper.ToObject(resData.m_data);
                    for (int i = 0; i < json.Count; i++)
                    {
                        JsonData dataArray = json[i];
                        CIUserGameRankInfo data = new CIUserGameRankInfo();
                        data.SetFieldsFromArray(dataArray);
						retList.Add(data);
                    }

                    result(retList);
                }
                else
                {
                    result(null);

                }
			},
			null,         // Retry確認ポップアップ用UINetworkPopup;
			0         // actionId;
		);

	}

#endregion

}
