/*
 * Reads and refreshes the player's present box. The list methods turn rows of the local
 * ModUserPresent table into CIUserPresent objects and hand them to the callback before returning.
 * getNewPresentList and getPresent instead go through runAsync with a step lambda and a completion
 * callback. getPresent sends the chosen uids, then re-fetches the present table and, for each type
 * of received present, the user tables those rewards change, and finally turns the send response
 * into a CIUserPresent list. The static apiResultStatus carries the send response from the rIndex
 * 0 pass to the end of the lambda.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CPresent : DataControllerBase
{
    /// <summary>
    /// ModUserPresentのmax
    /// </summary>
    private const int m_max_present_num = 200;

    // 共通処理クラス
    private ModUserPresent modPresent;

     /// <summary>
    /// APIに投げているうちに変更されるので静的メンバに保存してくる
    /// </summary>
    static DataControllerBase.APIStatus apiResultStatus;

    /// <summary>
    /// constructor
    /// </summary>
    public CPresent()
    {
        // This one ModUserPresent instance serves every local query in this class; getPresent
        // builds its own separate instance for its uid lookups.
        modPresent = new ModUserPresent();
    }

    /// <summary>
    /// プレゼントBOXリストを取得
    /// </summary>
    /// <param name="ui">UI</param>
    /// <param name="result">プレゼントBOXをCIUserPresentのリストで</param>
    /// <param name="networkPopup"></param>
    public void getPresentList(MonoBehaviour ui, Action<List<CIUserPresent>> result, UINetworkPopup networkPopup = null)
    {
        // The method is synchronous: the callback runs before it returns, with an empty list when
        // the query matches no rows.
        List<CIUserPresent> userData = new List<CIUserPresent>();

        List<TblUserPresent> present = modPresent.FindAll(null, null, "ASC", 0);

        // Each row is copied into a fresh CIUserPresent through SetValues, keeping the query's
        // order.
        foreach (var obj in present)
        {
            CIUserPresent data = new CIUserPresent();
            data.SetValues(obj);
            userData.Add(data);
        }

        // 取得データを投げ返す
        result(userData);
    }

    /// <summary>
    /// 新しいプレゼントリストを取得
    /// </summary>
    /// <param name="ui">UI</param>
    /// <param name="result">新しいプレゼントボックスがあるかどうかのBool値</param>
    /// <param name="networkPopup"></param>
    public void getNewPresentList(MonoBehaviour ui, Action<bool> result, UINetworkPopup networkPopup = null)
    {
        string strJason = string.Empty;
        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
			// A nonzero flag from Utiles is the only trigger for the server fetch; with 0 the
			// lambda returns a freshly constructed APIStatus and no request is made.
			int flg = Utiles.getNewPresentFlag();
            DataControllerBase.APIStatus status = new DataControllerBase.APIStatus();
			if( flg != 0 )
			{
	            status = GetUserDataFromSvr<ModUserPresent, TblUserPresent>("GetUserPresent", string.Empty);
	            if (status.m_State != APIStatus.OK)
	            {
	                // On failure the data is dropped and only the state and error info are
	                // returned, so the completion callback sees a non-OK state.
	                return new DataControllerBase.APIStatus(status.m_State, null, status.m_errInfo);
	            }
			}
            return status;
        },
            strJason,
            new Action<APIStatus>(resData =>
            {
                // API呼び出しが成功していたら
                if (resData.m_State == APIStatus.OK)
                {
					// The flag is cleared only after an OK state, so a failed fetch leaves it set
					// and the next call fetches again; true reports only that the lambda's final
					// state was OK.
					Utiles.setNewPresentFlag( 0 );
                    result(true);
                }
                else
                {
                    // API投げ失敗
                    result(false);
                }

            }),networkPopup);
    }

    /// <summary>
    /// プレゼントボックスから受け取り
    /// </summary>
    /// <param name="ui">UIオブジェクト</param>
    /// <param name="uidList">受け取るプレゼントBOXのuidのリスト</param>
    /// <param name="result">受け取ったプレゼントリストをCIPresentList型の配列で</param>
    public void getPresent(MonoBehaviour ui, List<int> uidList, Action<List<CIUserPresent>> result)
    {
        // 送信用ジェイソンを作る
        List<Dictionary<string, int>> ids = new List<Dictionary<string, int>>();
        // Each uid becomes one {"uid": uid, "value": 1} object, so every entry carries a value of
        // 1; an empty uidList still sends an empty array.
        foreach (int uid in uidList)
        {
            Dictionary<string, int> temp = new Dictionary<string, int>();
            temp.Add("uid", uid);
            temp.Add("value", 1);
            ids.Add(temp);
        }
        string strJason = convertToJson(ids);

        // The lambda runs in resumable steps: 0 sends the receive request, 1 re-fetches presents,
        // 2 refreshes the per-type tables and 3 refreshes the shop set rewards. A failure returns
        // its step number as the fourth APIStatus argument. Because of the rIndex == 0 and rIndex
        // <= n gates, a call with rIndex 2 skips the send and the present refresh and starts at
        // the per-type refreshes.
        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIPresent api = new APIPresent();
            api.SendJson = strJson;

            if (rIndex == 0)
            {
                //IDリストでプレゼントを受け取るAPIを呼び出す
                if (!api.GetPresent())
                {
                    return new DataControllerBase.APIStatus(api.APIStatusCode, api.ResponseJson, new DataControllerBase.ErrorInfo(api.ErrCode, api.ErrMsg));
                }
                // Only the rIndex 0 pass writes this static field; a pass starting at a later step
                // returns whatever an earlier pass stored, which is how the send response reaches
                // the final return.
                apiResultStatus = new DataControllerBase.APIStatus(api.APIStatusCode, api.ResponseJson, new DataControllerBase.ErrorInfo(api.ErrCode, api.ErrMsg));
            }
            //プレゼント受取した物
            ArrayList presentTypeList = new ArrayList();
            // strJson is read as an array of objects with a uid field, the shape built above, and
            // each uid is looked up in the local present table. This runs on every pass regardless
            // of rIndex, before the step 1 re-fetch of that table.
            JsonData jsonTmp = LitJson.JsonMapper.ToObject(strJson);
            ModMasterPresent mstPromePresent = new ModMasterPresent();
            ModMasterReward rewordMst = new ModMasterReward();
            ModUserPresent userPromePresent = new ModUserPresent();
            for (int idx = 0; idx < jsonTmp.Count; idx++)
            {
                JsonData jsonData = jsonTmp[idx];

                TblUserPresent recvTmp = userPromePresent.FindByPK((int)jsonData["uid"]);
                // Types are deduplicated by raw value, so each distinct type runs its case once;
                // distinct types that share a case, such as CLOTHING and MISSION_AVATAR_NORMAL,
                // each run that case's calls.
                if (!(presentTypeList.Contains(recvTmp.type)))
                {
                    presentTypeList.Add(recvTmp.type);
                }
            }
            DataControllerBase.APIStatus resultStatus = new DataControllerBase.APIStatus();
            if (rIndex <= 1)
            {
                // ユーザープレゼント取得API
                resultStatus = GetUserDataFromSvr<ModUserPresent, TblUserPresent>("GetUserPresent", string.Empty);
                if (resultStatus.m_State != APIStatus.OK)
                {
                    //通信エラーや API respons に error が返っていた場合は失敗。Retry転送用にoutputを1にしておく。
                    return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 1);
                }
            }
            if (rIndex <= 2)
            {
                foreach (int presentType in presentTypeList)
                {
                    // Types with no case here trigger no refresh. Clothing-like types re-fetch
                    // clothing, missions and albums, while album types re-fetch albums, so albums
                    // can be fetched more than once in one pass when both kinds were received.
                    switch ((OBJECT_TYPE)presentType)
                    {
                        case OBJECT_TYPE.CLOTHING:
                        case OBJECT_TYPE.MISSION_AVATAR_NORMAL:
                        case OBJECT_TYPE.MISSION_AVATAR_SPECIAL:
                            //妖精服リストAPIを呼ぶ
                            resultStatus = GetUserDataFromSvr<ModUserClothing, TblUserClothing>("GetUserClothing", string.Empty);
                            if (resultStatus.m_State != APIStatus.OK)
                            {
                                //通信エラーや API respons に error が返っていた場合は失敗。Retry転送用にoutputを2にしておく。
                                return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                            }
                            //ミッションも咥える
                            resultStatus = GetUserDataFromSvr<ModUserMission, TblUserMission>("GetMissionItems", string.Empty);
                            if (resultStatus.m_State != APIStatus.OK)
                            {
                                //通信エラーや API respons に error が返っていた場合は失敗。Retry転送用にoutputを2にしておく。
                                return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                            }
                            //アルバムも咥える
                            resultStatus = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum", string.Empty);
                            if (resultStatus.m_State != APIStatus.OK)
                            {
                                //通信エラーや API respons に error が返っていた場合は失敗。Retry転送用にoutputを2にしておく。
                                return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                            }
                            break;
                        case OBJECT_TYPE.FURNITURE:
                            //ユーザー家具リストAPIを呼ぶ
                            resultStatus = GetUserDataFromSvr<ModUserFurniture, TblUserFurniture>("GetUserFurniture", string.Empty);
                            if (resultStatus.m_State != APIStatus.OK)
                            {
                                //通信エラーや API respons に error が返っていた場合は失敗。Retry転送用にoutputを2にしておく。
                                return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                            }
                            break;
                        case OBJECT_TYPE.VOICE:
                        case OBJECT_TYPE.EPISODE:
                        case OBJECT_TYPE.STILL:
                        case OBJECT_TYPE.HAREM_EPISODE:
                        case OBJECT_TYPE.SPECIAL_EPISODE_CLEAR:
                        case OBJECT_TYPE.SPECIAL_EPISODE_COMP:
                            //ユーザーアルバムリストAPIを呼ぶ
                            resultStatus = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum", string.Empty);
                            if (resultStatus.m_State != APIStatus.OK)
                            {
                                //通信エラーや API respons に error が返っていた場合は失敗。Retry転送用にoutputを2にしておく。
                                return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                            }
                            break;
                        case OBJECT_TYPE.ITEM:
                            //ユーザー消費アイテム取得
                            resultStatus = GetUserDataFromSvr<ModUserItem, TblUserItem>("GetUserItem", string.Empty);
                            if (resultStatus.m_State != APIStatus.OK)
                            {
                                //通信エラーや API respons に error が返っていた場合は失敗。Retry転送用にoutputを2にしておく。
                                return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                            }
                            break;
                        case OBJECT_TYPE.STAR:
                        case OBJECT_TYPE.PAID_JEWEL:
                        case OBJECT_TYPE.FREE_JEWEL:
                        case OBJECT_TYPE.PAID_TICKET:
                        case OBJECT_TYPE.FREE_TICKET:
                            // ユーザープロフィール上の所持スター、ジュエル、チケットの情報更新の為、プロフィール取得しておく.
                            resultStatus = refreshUserProfile();
                            if (resultStatus.m_State != APIStatus.OK)
                            {
                                // 通信エラーや API respons に error が返っていた場合は失敗。
                                // Retry転送用にoutputを2にしておく。
                                return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                            }
                            break;
                    }
                }
            }
            if (rIndex <= 3)
            {
                // ユーザーお買い得商品ラインナップの取得
                resultStatus = GetUserDataFromSvr<ModUserShopSetreward, TblUserShopSetreward>( "GetShopSetreward", string.Empty );
                if(resultStatus.m_State != APIStatus.OK)
                {
                    //通信エラーや API respons に error が返っていた場合は失敗。Retry転送用にoutputを3にしておく。
                    return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 3);
                }
            }

            // The lambda returns the stored GetPresent response, not the last refresh status, so
            // its data is the receive response even after every refresh succeeds.
            return apiResultStatus;
        },
        strJason,
        new Action<APIStatus>(resData =>
        {
            // API呼び出しが成功していたら
            if (resData.m_State == APIStatus.OK)
            {
                // プレゼントリストのジェイソンを見てクラスを作る
                List<CIUserPresent> presentList = new List<CIUserPresent>();

                // m_data is read as a JSON array; each element fills one CIUserPresent through
                // SetFieldsFromArray, in response order.
                JsonData jsonData = LitJson.JsonMapper.ToObject(resData.m_data);

                for (int i = 0; i < jsonData.Count; i++)
                {
                    JsonData obj = jsonData[i];

                    CIUserPresent present = new CIUserPresent();
                    present.SetFieldsFromArray(obj);
                    presentList.Add(present);
                }

                // An OK state yields a list, possibly empty, while any failure yields null, so
                // callers can tell the two apart.
                result(presentList);
            }
            else
            {
                // API投げ失敗
                result(null);
            }

        }));

    }

    /// <summary>
    /// プレゼントの要素を取得
    /// </summary>
    /// <param name="ui">UI</param>
    /// <param name="uid">プレゼントのUID</param>
    /// <param name="result">プレゼントをCIUserPresentのリストで</param>
    public void getPresentElement(MonoBehaviour ui, int uid, Action<List<CIUserPresent>> result)
    {
        List<CIUserPresent> userData = new List<CIUserPresent>();

        // The uid is appended to the where string as a decimal number; the callback gets the
        // matching rows, or an empty list when none match.
        List<TblUserPresent> present = modPresent.FindAll("uid = " + uid.ToString(), null, "ASC", 0);

        foreach (var obj in present)
        {
            CIUserPresent data = new CIUserPresent();
            data.SetValues(obj);
            userData.Add(data);
        }

        // 取得データを投げ返す
        result(userData);
    }

    /// <summary>
    /// プレゼントBOXのリストを取得
    /// </summary>
    /// <param name="ui">UI</param>
    /// <param name="result">プレゼントBOXをCIUserPresentのリストで</param>
    /// <param name="all">falseのとき状態ごとに最大件数分を取得する</param>
    public void getPresentAllList(MonoBehaviour ui, Action<List<CIUserPresent>> result, bool all = false)
    {
        List<CIUserPresent> userData = new List<CIUserPresent>();

        // With all false, two capped queries run: rows with status 0 ordered by update_time DESC,
        // then rows with status 1 ordered by create_time DESC, each passed m_max_present_num (200)
        // as the cap.
        if( false == all )
        {
            //状態で絞る
            List<TblUserPresent> present = modPresent.FindAll("status = 0", "update_time", "DESC", m_max_present_num);
            // Walking each result backwards reverses the newest-first order, so the list holds the
            // returned status-0 rows from oldest to newest update_time, followed by the status-1
            // rows from oldest to newest create_time.
            for( int i = present.Count - 1; i >= 0; i-- )
            {
                CIUserPresent data = new CIUserPresent();
                data.SetValues(present[i]);
                userData.Add(data);
            }
            present = modPresent.FindAll("status = 1", "create_time", "DESC", m_max_present_num);
            for( int i = present.Count - 1; i >= 0; i-- )
            {
                CIUserPresent data = new CIUserPresent();
                data.SetValues(present[i]);
                userData.Add(data);
            }
        }


        // 取得データを投げ返す
        result(userData);
    }

}
