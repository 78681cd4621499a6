/*
 * Runs a gacha draw on the server, stores the drawn rows locally, refreshes the user tables a draw
 * can change, and hands the drawn items to a callback as CIUserGacha objects. getGachaResult
 * passes runAsync a staged worker whose rIndex lets a retry skip stages that already succeeded.
 * The draw response is kept in the static apiResultStatus, so even a retry that starts past the
 * draw returns it. AddUserGacha runs only inside that worker, after a successful draw, while
 * CheckGetEpisodeIdFromPresent reads only master present and reward tables.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;


public class CGacha : DataControllerBase
{

//--------------------------------------------------------------
#region メンバー変数
//--------------------------------------------------------------

	// API処理の結果格納用;
	private static DataControllerBase.APIStatus apiResultStatus;

#endregion

//--------------------------------------------------------------
#region メンバー関数
//--------------------------------------------------------------


/// <summary>
/// ガチャ実行処理;
/// </summary>
public void getGachaResult(MonoBehaviour ui, int gachaId, int gachaCount, System.Action<List<CIUserGacha>> result)
{
    // 送信データ;
    Dictionary<string, int> sendData = new Dictionary<string, int>();
    // The body holds the gacha id and the draw count, and reaches the worker below as strJson.
    sendData.Add("id", gachaId);
    sendData.Add("count", gachaCount);
    string sendJson = convertToJson(sendData);


    // 非同期　処理開始;
    runAsync(ui, 
        delegate(string strJson, System.Action<float> uiProgress, int rIndex) //APIFuncを定義;
        {
	        // APIの実行(リトライ時は再送しない);
	        if (rIndex <= 0) {
            // The draw runs only when rIndex is 0 or less; a retry resuming at a later stage does
            // not draw again and reuses the response already stored in apiResultStatus.
            APIGacha api= new APIGacha();
			api.SendJson = strJson;

			if( api.Run() == true ) {
				// ユーザガチャデータ更新;
				AddUserGacha(api.ResponseJson);

				// The response is stored rather than returned so the refresh stages still run; the
				// worker's final return then hands this draw response, not a refresh status, to
				// the completion callback.
				apiResultStatus = new APIStatus( 
					//		サーバからの戻り値に含まれるステータスを格納;
					api.APIStatusCode,
					//		サーバからの戻り値を格納;
					api.ResponseJson,
					//		サーバからの戻り値にエラーが格納されている場合は、エラーコードを返す;
					new ErrorInfo(api.ErrCode, api.ErrMsg),
					//		actionId;
					0
				);
			}
			else {
	            // A failed draw returns at once with stage 0, so none of the refresh stages run.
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
			}


	        }

	        // ユーザ情報再取得(GetUserClothing);
	        APIStatus resData;
	        // Stage N runs only when rIndex <= N and reports N as the last status argument on
	        // failure; with rIndex 3, clothing and furniture are skipped while album, present,
	        // profile and daily mission are fetched.
	        resData = new APIStatus();

	        // rIndex <= 1 でリトライでもう一度実行;
	        if (rIndex <= 1) {
	            resData = GetUserDataFromSvr<ModUserClothing, TblUserClothing>("GetUserClothing", string.Empty );
	            if (resData.m_State != Constants.STATE.STATE_OK) {
	                return new APIStatus( resData.m_State, null, resData.m_errInfo, 1);
	            }
	        }
	        // ユーザ情報再取得(GetUserFurniture);
	        if (rIndex <= 2) {
	            resData = GetUserDataFromSvr<ModUserFurniture, TblUserFurniture>("GetUserFurniture", string.Empty );
	            if (resData.m_State != Constants.STATE.STATE_OK) {
	                return new APIStatus( resData.m_State, null, resData.m_errInfo, 2);
	            }
	        }
	        // ユーザ情報再取得(GetUserAlbum);
	        if (rIndex <= 3) {
	            resData = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum", string.Empty );
	            if (resData.m_State != Constants.STATE.STATE_OK) {
	                return new APIStatus( resData.m_State, null, resData.m_errInfo, 3);
	            }
	        }
	        // ユーザ情報再取得(GetUserPresent);
	        if (rIndex <= 4) {
	            resData = GetUserDataFromSvr<ModUserPresent, TblUserPresent>("GetUserPresent", string.Empty );
	            if (resData.m_State != Constants.STATE.STATE_OK) {
	                return new APIStatus( resData.m_State, null, resData.m_errInfo, 4);
	            }
	        }
	        // プロフィール情報取得;
	        if( rIndex <= 5 ) {
	            resData = refreshUserProfile();
	            if (resData.m_State != Constants.STATE.STATE_OK) {
	                return new APIStatus( resData.m_State, null, resData.m_errInfo, 5);
	            }
	        }

	        // ユーザ情報再取得(GetUserDailyMission);
	        if( rIndex <= 6 ) {
	            resData = GetUserDataFromSvr<ModUserDailyMission, TblUserDailyMission>("GetUserDailyMission", string.Empty );
	            if (resData.m_State != Constants.STATE.STATE_OK) {
	                return new APIStatus( resData.m_State, null, resData.m_errInfo, 6);
	            }
	        }

			return apiResultStatus;
		},
		sendJson,  // APIリクエスト引数;
		delegate(APIStatus resData) 
		{
	        // そのまま戻り値セット;
			List<CIUserGacha> retList = new List<CIUserGacha>();
	        if (resData.m_State == Constants.STATE.STATE_OK)
	        {
	            // m_data is the draw response read as a JSON array, one element per drawn item; an
	            // empty array yields an empty list, while a non-OK state yields null.
	            JsonData json = JsonMapper.ToObject(resData.m_data);
	            for (int i = 0; i < json.Count; i++) {
	                JsonData dataArray = json[i];
	                CIUserGacha data = new CIUserGacha();
	                data.SetFieldsFromArray( dataArray );
					retList.Add( data );
	            }
	            
		        result( retList );
	        } 
	        else 
	        {
	         	result( null );
	        }
		},
		null,     // Retry確認ポップアップ用UINetworkPopup;
		0         // actionId;
	);

}


/// <summary>
/// ユーザガチャ情報保存;
/// </summary>
private void AddUserGacha (string resultJson)
{
    // Adds one TblUserGacha per element of the response array through a new ModUserGacha; an empty
    // array adds nothing.
    ModUserGacha modUserGacha    = new ModUserGacha();

    // ユーザガチャ情報更新;
    JsonData jsonUserGacha = JsonMapper.ToObject( resultJson );
    for (int i = 0; i < jsonUserGacha.Count; i++) {
        JsonData dataArray = jsonUserGacha[i];
        TblUserGacha userGacha = new TblUserGacha();
        userGacha.SetFieldsFromArray( dataArray );
        modUserGacha.Add( userGacha );
    }

}


#endregion

//--------------------------------------------------------------
#region データCheck関数


	public int CheckGetEpisodeIdFromPresent( int PresentId )
	{
		ModMasterPresent modMasterPresent = new ModMasterPresent();
		List<MstPresent> ret = modMasterPresent.FindAllById( PresentId );

		// No present rows is logged and gives 0, the same value as when rows exist but no reward
		// has type 4.
		if( ret == null ) {
			Debug.LogWarning("プレゼント情報がありません : ID " + PresentId );
			return 0;
		}

		ModMasterReward modMstReward = new ModMasterReward();
		int ReturnId = 0;

		// Rewards missing from the master table are skipped, and the last type 4 reward visited
		// wins: rewards of types 1, 4 (id 30) and 4 (id 41), in that order, return 41.
		ret.ForEach( delegate(MstPresent obj)
		{
			MstReward mstReward = modMstReward.FindByPK( obj.reward_id );

			if( mstReward == null ) return;

			// 0:なにもない	1:キセキ	2:きせかえ着衣	3:家具	4:エピソード解禁	5:なかよしポイント	6:さんかポイント	7:食材
			//  8:くわがた     9: お金         10: アイテム  11:カデネコポイント  12:クエスト進行  13:ミニゲームスコア
			if( mstReward.type == 4 )
			{
				ReturnId = mstReward.id;
			}
		});

		return ReturnId;
	}


#endregion

}
