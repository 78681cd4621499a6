/*
 * Handles the client side of game events. Each server-facing method packs its arguments into a
 * JSON payload and hands a worker lambda to the inherited runAsync, then reports the outcome to a
 * caller-supplied callback. The other methods query local master and user tables and call their
 * callback before returning. The worker lambdas share one pattern: step 0 makes the main APIEvent
 * or APIItem call and stores its status in the static apiResultStatus. Numbered steps then reload
 * the user tables, each skipped when rIndex is above its number and each returning its own number
 * as the fourth APIStatus argument on failure. When every step passes, the stored main-call status
 * is returned, so its response JSON reaches the completion lambda, which maps SUCCESS to a parsed
 * info object or true and anything else to null or false.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// Relies on convertToJson, runAsync, GetUserDataFromSvr, refreshUserProfile and GetMasterEpisode
/// from DataControllerBase. Every public method hands its answer to a callback instead of returning
/// it, except the three Check methods, which return a bool.
/// </summary>
public class CEvent : DataControllerBase
{
    /// <summary>
    /// Holds the status of the most recent successful main call made at step 0 of a worker lambda.
    /// Because it is static, every CEvent instance and every method here shares it. A run resumed
    /// at a later rIndex skips step 0 and returns whatever value was last stored, and that status's
    /// ResponseJson becomes m_data for the completion lambda.
    /// </summary>
    private static APIStatus apiResultStatus;

    /// <summary>
    /// Master models used by the list overload of GetEventReward. That overload recreates the
    /// present and reward models on every call. The per-type models below start null, are created
    /// on first need and are then reused by later calls on the same instance.
    /// </summary>
    private ModMasterPresent modMstPresent;
    private ModMasterReward modMstReward;
    private ModMasterFurniture modMstFuniture;
    private ModMasterClothing modMstClothing;
    private ModMasterVoice modMstVoice;
    private ModMasterEpisode modMstEpisode;
    private ModMasterStill modMstStill;
    private ModMasterItem modMstItem;

    /// <summary>
    /// イベントエントリ
    /// </summary>
    /// <param name="result">Result.</param>
    public void EntryEvent(MonoBehaviour ui, int eventId, Action<bool> result)
    {
        // character_id is sent as 0 here. For eventId 12 the dictionary holds event_id 12 and
        // character_id 0, which convertToJson serialises into the strJson that runAsync later
        // passes to the worker lambda.
        Dictionary<string, int> dictSendData = new Dictionary<string, int>();
        dictSendData.Add("event_id", eventId);
        dictSendData.Add("character_id", 0);

        String strSendData = convertToJson(dictSendData);
        //非同期処理開始
        runAsync(ui,
            (strJson, uiProgress, rIndex) =>
            {
                //通信処理させる
                APIEvent api = new APIEvent();
                // A new APIEvent is built on every invocation of the worker, including resumed
                // ones, but it only sends a request when rIndex is 0.
                api.SendJson = strJson;
                if (rIndex == 0)
                {
                    // If the entry call fails, its status is returned directly with no step index.
                    // The reload below does not run and apiResultStatus keeps its previous value.
                    if (!api.EntryEvent())
                    {
                        return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                    }
                    // This is stored only after a successful call, so a later run resumed at
                    // rIndex 1 can still return the entry call's status after redoing just the
                    // reload.
                    apiResultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                }

                APIStatus resultStatus = new APIStatus();
                // Step 1 fetches the user event data through GetUserDataFromSvr. On failure the
                // reload's state and error are returned with null data and index 1, so a resumed
                // run skips the entry call that already succeeded.
                if (rIndex <= 1)
                {
                    //イベントデータ取得
                    resultStatus = GetUserDataFromSvr<ModUserEvent, TblUserEvent>("GetUserEvent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 1);
                    }
                }

                // Returns the entry call's stored status, not the reload's, so the completion
                // lambda sees the entry response.
                return apiResultStatus;
            },
            strSendData,
            (resData) =>
            {
                //通信終了
                if (resData.m_State == APIStatus.State.SUCCESS)
                {
                    result(true);
                }
                else
                {
                    result(false);
                }
            }
        );
    }

    /// <summary>
    /// イベントキャラ選択
    /// </summary>
    /// <param name="result">Result.</param>
    public void SelectEventCharacter(MonoBehaviour ui, int eventId, int characterId, Action<bool> result)
    {
        // Unlike EntryEvent, the chosen character id is sent in the payload in place of 0.
        Dictionary<string, int> dictSendData = new Dictionary<string, int>();
        dictSendData.Add("event_id", eventId);
        dictSendData.Add("character_id", characterId);

        String strSendData = convertToJson(dictSendData);
        //非同期処理開始
        runAsync(ui,
            (strJson, uiProgress, rIndex) =>
            {
                //通信処理させる
                APIEvent api = new APIEvent();
                api.SendJson = strJson;
                if (rIndex == 0)
                {
                    // The selection request is sent only on a fresh run. On failure its status
                    // goes straight back without an index, and nothing is stored in the shared
                    // field.
                    if (!api.SelcectCharacter())
                    {
                        return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                    }
                    apiResultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                }

                APIStatus resultStatus = new APIStatus();
                // Two reloads follow the selection: event character data as step 1, then user
                // event data as step 2. A run resumed with rIndex 2 skips both the selection call
                // and the character fetch.
                if (rIndex <= 1)
                {
                    //イベントキャラデータ取得
                    resultStatus = GetUserDataFromSvr<ModUserCharacterEvent, TblUserCharacterEvent>("GetUserCharacterEvent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 1);
                    }
                }
                if (rIndex <= 2)
                {
                    //イベントデータ取得
                    resultStatus = GetUserDataFromSvr<ModUserEvent, TblUserEvent>("GetUserEvent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                    }
                }

                // Returns the stored selection status, whose response JSON is ignored by the
                // completion lambda beyond its state.
                return apiResultStatus;
            },
            strSendData,
            (resData) =>
            {
                //通信終了
                if (resData.m_State == APIStatus.State.SUCCESS)
                {
                    result(true);
                }
                else
                {
                    result(false);
                }
            }
        );
    }

    /// <summary>
    /// ゲーム開始
    /// </summary>
    /// <param name="result">Result.</param>
    public void StartEventGame(MonoBehaviour ui, int eventId, int characterId, Action<CIGameStartInfo> result)
    {
        Dictionary<string, int> dictSendData = new Dictionary<string, int>();
        dictSendData.Add("event_id", eventId);
        dictSendData.Add("character_id", characterId);

        String strSendData = convertToJson(dictSendData);
        //非同期処理開始
        runAsync(ui,
            (strJson, uiProgress, rIndex) =>
            {
                //通信処理させる
                APIEvent api = new APIEvent();
                api.SendJson = strJson;
                // The boolean from StartGame gates nothing. The status is always built from the
                // API object's code, response and error fields, and the completion lambda judges
                // success from m_State alone. There are no reload steps, so rIndex is not read.
                if (api.StartGame())
                {
                }
                return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
            },
            strSendData,
            (resData) =>
            {
                //通信終了
                if (resData.m_State == APIStatus.State.SUCCESS)
                {
                    // On SUCCESS the response JSON in m_data is parsed into a CIGameStartInfo. On
                    // any other state the callback receives null, so callers must check for null.
                    CIGameStartInfo pResponseData = new CIGameStartInfo();
                    pResponseData.SetFieldsFromJson(resData.m_data);
                    result(pResponseData);
                }
                else
                {
                    result(null);
                }
            }
        );
    }

    /// <summary>
    /// ゲーム結果保存
    /// </summary>
    /// <param name="result">Result.</param>
    public void SaveEventGameResult(MonoBehaviour ui, int eventId, String gameKey, int point, int unitNum, Action<CIUserEventGameRankInfo> result, UINetworkPopup popup = null)
    {
        // This payload uses a string-valued dictionary, so the numbers are converted with ToString
        // and gameKey is sent as history_id. For eventId 3, gameKey k1, point 1500 and unitNum 2,
        // the values sent are "3", "k1", "1500" and "2".
        Dictionary<string, string> dictSendData = new Dictionary<string, string>();
        dictSendData.Add("event_id", eventId.ToString());
        dictSendData.Add("history_id", gameKey);
        dictSendData.Add("point", point.ToString());
        dictSendData.Add("unit_value", unitNum.ToString());

        String strSendData = convertToJson(dictSendData);
        //非同期処理開始
        runAsync(ui,
            (strJson, uiProgress, rIndex) =>
            {
                //通信処理させる
                APIEvent api = new APIEvent();
                api.SendJson = strJson;
                if (rIndex == 0)
                {
                    // Step 0 saves the result. Its status is stored in the shared field only on
                    // success, and a failure returns immediately with no step index.
                    if (!api.SaveResult())
                    {
                        return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                    }
                    apiResultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                }

                APIStatus resultStatus = new APIStatus();
                // Step 1 reloads event character data after the save.
                if (rIndex <= 1)
                {
                    //イベントキャラデータ取得
                    resultStatus = GetUserDataFromSvr<ModUserCharacterEvent, TblUserCharacterEvent>("GetUserCharacterEvent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 1);
                    }
                }
                // The profile refresh and the event fetch below both test rIndex <= 2 and both
                // report step 2 on failure. A run resumed at 2 after the event fetch failed
                // therefore repeats the profile refresh before retrying that fetch.
                if (rIndex <= 2)
                {
                    //ユーザデータ取得
                    resultStatus = refreshUserProfile();
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                    }
                }
                if (rIndex <= 2)
                {
                    //イベントデータ取得
                    resultStatus = GetUserDataFromSvr<ModUserEvent, TblUserEvent>("GetUserEvent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                    }
                }
                return apiResultStatus;
            },
            strSendData,
            (resData) =>
            {
                //通信終了
                if (resData.m_State == APIStatus.State.SUCCESS)
                {
                    // The save response in m_data is parsed into rank info. The optional popup is
                    // passed through to runAsync as its last argument.
                    CIUserEventGameRankInfo pResponseData = new CIUserEventGameRankInfo();
                    pResponseData.SetFieldsFromJson(resData.m_data);
                    result(pResponseData);
                }
                else
                {
                    result(null);
                }
            },
            popup
        );
    }

    /// <summary>
    /// ゲームランク情報
    /// </summary>
    /// <param name="result">Result.</param>
    public void GetEventRankInfo(MonoBehaviour ui, int eventId, Action<CIUserEventGameRankInfo> result, UINetworkPopup popup = null)
    {
        // Same payload shape as EntryEvent, with character_id fixed at 0.
        Dictionary<string, int> dictSendData = new Dictionary<string, int>();
        dictSendData.Add("event_id", eventId);
        dictSendData.Add("character_id", 0);

        String strSendData = convertToJson(dictSendData);
        //非同期処理開始
        runAsync(ui,
            (strJson, uiProgress, rIndex) =>
            {
                //通信処理させる
                APIEvent api = new APIEvent();
                api.SendJson = strJson;
                // A single request with no reload steps. The call's flag is not used, and success
                // is judged only from the returned status.
                if (api.GetRankInfo())
                {
                }
                return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
            },
            strSendData,
            (resData) =>
            {
                //通信終了
                if (resData.m_State == APIStatus.State.SUCCESS)
                {
                    // On SUCCESS m_data is parsed into one CIUserEventGameRankInfo; otherwise the
                    // callback receives null.
                    CIUserEventGameRankInfo pResponseData = new CIUserEventGameRankInfo();
                    pResponseData.SetFieldsFromJson(resData.m_data);
                    result(pResponseData);
                }
                else
                {
                    result(null);
                }
            },
            popup
        );
    }

    /// <summary>
    /// ゲームランク情報
    /// </summary>
    /// <param name="result">Result.</param>
    public void GetEventRankingList(MonoBehaviour ui, int eventId, int rankFrom, int rankTo, Action<List<CIUserEventGameRankInfo>> result)
    {
        // rankFrom and rankTo are sent exactly as given. This method does not check their order or
        // range.
        Dictionary<string, int> dictSendData = new Dictionary<string, int>();
        dictSendData.Add("event_id", eventId);
        dictSendData.Add("rank_from", rankFrom);
        dictSendData.Add("rank_to", rankTo);

        String strSendData = convertToJson(dictSendData);
        //非同期処理開始
        runAsync(ui,
            (strJson, uiProgress, rIndex) =>
            {
                //通信処理させる
                APIEvent api = new APIEvent();
                api.SendJson = strJson;
                if (api.GetEventRankingList())
                {
                }
                return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
            },
            strSendData,
            (resData) =>
            {
                //通信終了
                if (resData.m_State == APIStatus.State.SUCCESS)
                {
                    List<CIUserEventGameRankInfo> pResponseDatas = new List<CIUserEventGameRankInfo>();
                    
                    // m_data is parsed with LitJson and walked by index, and each element is
                    // mapped with SetFieldsFromArray instead of SetFieldsFromJson. An empty
                    // response array gives an empty list, while any non-SUCCESS state gives null.
                    JsonData pResponseDataJson = LitJson.JsonMapper.ToObject(resData.m_data);

                    for (int i = 0; i < pResponseDataJson.Count; i++)
                    {
                        JsonData pJsonData = pResponseDataJson[i];
                        CIUserEventGameRankInfo pResponseData = new CIUserEventGameRankInfo();
                        pResponseData.SetFieldsFromArray(pJsonData);
                        pResponseDatas.Add(pResponseData);
                    }

                    result(pResponseDatas);
                }
                else
                {
                    result(null);
                }
            }
        );
    }
    /// <summary>
    /// ミッションアイテムを購入する
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void buyMissionItem(MonoBehaviour ui, int eventId, List<DataSet> itemList, Action<bool> result)
    {

        // One dictionary is built per DataSet, so the payload is a JSON array. With eventId 4, the
        // item list [id 5 value 1, id 8 value 2] becomes two objects, each carrying event_id 4. An
        // empty item list sends an empty array.
        List<Dictionary<string, int>> dictSendData = new List<Dictionary<string, int>>();
        foreach (DataSet data in itemList)
        {
            Dictionary<string, int> dictdata = new Dictionary<string, int>();
            dictdata.Add("event_id", eventId);
            dictdata.Add("id", data.id);
            dictdata.Add("value", data.value);
            dictSendData.Add(dictdata);
        }
        String strSendData = convertToJson(dictSendData);
        //非同期処理開始
        runAsync(ui,
            (strJson, uiProgress, rIndex) =>
            {
                //通信処理させる
                APIEvent api = new APIEvent();
                api.SendJson = strJson;
                if (rIndex == 0)
                {
                    if (!api.BuyMissionItem())
                    {
                        return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                    }
                    apiResultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                }
                // Collects the distinct shop types of the purchased entries by reparsing the
                // request JSON (strJson, not the response) and looking up each id in the shop
                // master. This runs on every invocation, including resumed ones, because shopTypes
                // lives inside the lambda and step 4 needs it.
                System.Collections.ArrayList shopTypes = new System.Collections.ArrayList();
                //セット対象のタイプ取得
                ModMasterShop ShopModel = new ModMasterShop();
                JsonData pResponseDataJson = LitJson.JsonMapper.ToObject(strJson);
                for (int i = 0; i < pResponseDataJson.Count; i++)
                {
                    JsonData pJsonData = pResponseDataJson[i];
                    MstShop Shopdata = ShopModel.FindByPK((int)pJsonData["id"]);
                    // ArrayList.Contains keeps each type once, so several purchased items of the
                    // same type still lead to at most one album fetch in step 4.
                    if (!shopTypes.Contains(Shopdata.type))
                    {
                        shopTypes.Add(Shopdata.type);
                    }
                }

                // Seeded from the API object's fields, but every path below either overwrites it
                // or returns another status. The reloads are clothing (1), event missions (2),
                // profile (3), album when a purchased item's type is MISSION_AVATAR_SPECIAL (4)
                // and presents (5).
                APIStatus resultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                //衣装取得
                if (rIndex <= 1)
                {
                    resultStatus = GetUserDataFromSvr<ModUserClothing, TblUserClothing>("GetUserClothing");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 1);
                    }
                }

                //ミッションデータ取得
                if (rIndex <= 2)
                {
                    resultStatus = GetUserDataFromSvr<ModUserMissionEvent, TblUserMissionEvent>("GetMissionEvent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                    }
                }

                //ユーザーデータ取得
                if (rIndex <= 3)
                {
                    resultStatus = refreshUserProfile();
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 3);
                    }
                }
                if (rIndex <= 4)
                {
                    foreach (int objectType in shopTypes)
                    {
                        // Each stored int is cast back to OBJECT_TYPE. Other types add no fetch,
                        // so when no purchased item has the special type, step 4 does nothing and
                        // cannot fail.
                        var ObjType = (OBJECT_TYPE)objectType;
                        if (ObjType == OBJECT_TYPE.MISSION_AVATAR_SPECIAL)
                        {
                            //アルバムデータ
                            resultStatus = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum");
                            if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                            {
                                return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 4);
                            }
                        }
                    }
                }
                if (rIndex <= 5)
                {
                    //プレゼントデータ取得
                    resultStatus = GetUserDataFromSvr<ModUserPresent, TblUserPresent>("GetUserPresent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 5);
                    }
                }

                // Returns the purchase status stored at step 0; the completion lambda reduces it
                // to true or false.
                return apiResultStatus;
            },
            strSendData,
            (resData) =>
            {
                //通信終了
                if (resData.m_State == APIStatus.State.SUCCESS)
                {
                    result(true);
                }
                else
                {
                    result(false);
                }
            }
        );
    }

    /// <summary>
    /// イベインベントショップアイテムを購入する
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void buyEventItems(MonoBehaviour ui, int eventId, int shopId, Action<List<CIUserShopResultInfo>> result, UINetworkPopup netWorkPop = null)
    {
        Dictionary<string, int> dictSendData = new Dictionary<string, int>();
        dictSendData.Add("event_id", eventId);
        dictSendData.Add("id", shopId);
        // Buys exactly one unit: value is always 1, whatever the shop entry.
        dictSendData.Add("value", 1);

        String strSendData = convertToJson(dictSendData);
        //非同期処理開始
        runAsync(ui,
            (strJson, uiProgress, rIndex) =>
            {
                //通信処理させる
                APIEvent api = new APIEvent();
                api.SendJson = strJson;
                if (rIndex == 0)
                {
                    if (!api.BuyEventItems())
                    {
                        return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                    }
                    apiResultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                }

                APIStatus resultStatus = new APIStatus();
                // Seven reloads follow the purchase in a fixed order: profile, clothing,
                // furniture, items, album, shop conditions and shop set rewards, numbered 1 to 7.
                // A failure at step n returns n, so a resumed run starts there without repeating
                // the purchase.
                if (rIndex <= 1)
                {
                    //ユーザーデータ取得
                    resultStatus = refreshUserProfile();
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 1);
                    }
                }

                //衣装取得
                if (rIndex <= 2)
                {
                    resultStatus = GetUserDataFromSvr<ModUserClothing, TblUserClothing>("GetUserClothing");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                    }
                }
                //家具取得
                if (rIndex <= 3)
                {
                    resultStatus = GetUserDataFromSvr<ModUserFurniture, TblUserFurniture>("GetUserFurniture");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 3);
                    }
                }
                //道具取得
                if (rIndex <= 4)
                {
                    resultStatus = GetUserDataFromSvr<ModUserItem, TblUserItem>("GetUserItem");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 4);
                    }
                }
                //アルバム
                if (rIndex <= 5)
                {
                    resultStatus = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 5);
                    }
                }
                //解放条件
                if (rIndex <= 6)
                {
                    resultStatus = GetUserDataFromSvr<ModUserShopCondition, TblUserShopCondition>("GetShopCondition");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 6);
                    }
                }
                //配布条件
                if (rIndex <= 7)
                {
                    resultStatus = GetUserDataFromSvr<ModUserShopSetreward, TblUserShopSetreward>("GetShopSetreward");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 7);
                    }
                }

                // Returns the purchase call's stored status, so its response JSON is what the
                // completion lambda parses.
                return apiResultStatus;
            },
            strSendData,
            (resData) =>
            {
                //通信終了
                if (resData.m_State == APIStatus.State.SUCCESS)
                {
                    List<CIUserShopResultInfo> pResponseDatas = new List<CIUserShopResultInfo>();

                    // The purchase response is read as a list of shop results, one
                    // CIUserShopResultInfo per element. A non-SUCCESS state gives null instead of
                    // a list.
                    JsonData pResponseDataJson = LitJson.JsonMapper.ToObject(resData.m_data);
                    for (int i = 0; i < pResponseDataJson.Count; ++i)
                    {
                        JsonData pJsonData = pResponseDataJson[i];
                        CIUserShopResultInfo pResponseData = new CIUserShopResultInfo();
                        pResponseData.SetFieldsFromArray(pJsonData);
                        pResponseDatas.Add(pResponseData);
                    }
                    result(pResponseDatas);
                }
                else
                {
                    result(null);
                }
            }
        );
    }

    /// <summary>
    /// データ通信を行わず、ユーザーデータを取得するメソッド
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void getUserProfile(MonoBehaviour ui, Action<CIUserProfile> result)
    {
        // Reads the locally held profile with no network call. The callback runs before this
        // method returns.
        CIUserProfile GetData = new CIUserProfile();
        ModUserProfile ProfileModel = new ModUserProfile();
        GetData.SetValues(ProfileModel.UserProfile);
        result(GetData);
    }

    /// <summary>
    /// ストーリーのデータを返す
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="character_id"></param>
    /// <param name="episode_progress"></param>
    /// <param name="type"></param>
    /// <param name="result"></param>
    public void getEpisode(MonoBehaviour ui, int character_id, int episode_progress, int type, int EventId, Action<CIMstEpisode> result)
    {
        // The condition is concatenated from the four integers. For character 3, progress 2, type
        // 1 and event 10 it reads "character_id = 3 AND episode_progress = 2 AND type = 1 AND
        // event_id = 10".
        string sqlCondition = "character_id = " + character_id;
        sqlCondition += " AND episode_progress = " + episode_progress;
        sqlCondition += " AND type = " + type;
        sqlCondition += " AND event_id = " + EventId;
        List<CIMstEpisode> GetDatas = GetMasterEpisode(sqlCondition);
        if (GetDatas == null)
        {
            result(null);
            return;
        }
        // Exactly one match is required. Zero rows and several rows both give null, so this method
        // never picks one row out of an ambiguous result.
        if (GetDatas.Count != 1)
        {
            result(null);
            return;
        }
        result(GetDatas[0]);
    }

    public void GetEventEpisodeList(MonoBehaviour ui, int character_id, int type, int EventId, Action<List<CIMstEpisode>> result)
    {
        // Same filter as getEpisode without episode_progress, returning every match. Unlike
        // getEpisode, an empty result is passed on as an empty list, not null.
        string sqlCondition = "character_id = " + character_id;
        sqlCondition += " AND type = " + type;
        sqlCondition += " AND event_id = " + EventId;
        List<CIMstEpisode> GetDatas = GetMasterEpisode(sqlCondition);
        if (GetDatas == null)
        {
            result(null);
            return;
        }
        result(GetDatas);
    }


    // -----------------------------------------------------
    /// <summary>
    /// 渡されたパラメーターがEventActivityにて利用可能かどうかを返す
    /// 利用不可能の場合、利用する旨のアラートを表示する
    /// </summary>
    /// <returns></returns>
    public bool CheckEventVital(Constants.ITEM_EFECT_TYPE effect_type, bool PopUpFlg = false, Action BeforePopAction = null, Action<int, int> SetStatus = null)
    {
        // Returns true when the item must not be used. The result stays false, with no popup and
        // no BeforePopAction, while DataStorage is not yet initialised.
        bool isUnUsed = false;
        string strNowStatus = null;
        int DefVital = 0;

        if (Core.Base.CachedMonoSingleton<DataStorage>.instance.IsInit)
        {
            // GetEventUser calls its callback synchronously from the local table, so DefVital is
            // already set when the comparison runs. If there is no user event row for the entered
            // event, DefVital stays 0 and use is allowed.
            int eventId = Core.Base.CachedMonoSingleton<EventManager>.instance.NowEntryEvent;
            GetEventUser(null, eventId, (CIUserEvent res) =>
            {
                if (res != null)
                {
                    // Element 0 of the array from getGameCurrentData, computed from the stored
                    // game_vitality and game_vitality_update, is taken as the current value.
                    DefVital = DataCommon.getGameCurrentData(res.game_vitality, res.game_vitality_update)[0];
                }
            });
            // With a current value of 4, use is allowed and the method returns false. At 5 or more
            // it returns true.
            if(DefVital >= 5)
            {
                isUnUsed = true;
            }

            strNowStatus = "現在のGame体力";
        }

        if (isUnUsed)
        {
            // BeforePopAction runs whenever use is refused, even when PopUpFlg is false and no
            // popup follows.
            if(BeforePopAction != null)
            {
                BeforePopAction();   
            }
            


            if (PopUpFlg)
            {//ポップアップ表示
                // strNowStatus is filled into the message. It is always set at this point, because
                // isUnUsed can only become true inside the initialised branch above.
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE,
                    "アイテム使用エラー",
                    string.Format("{0}は最大のため、アイテムの使用はできません。", strNowStatus),
                     null, null, null);
            }
        }
        return isUnUsed;
    }

    /// <summary>
    /// アイテム使用
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="item_id"></param>
    /// <param name="character_id"></param>
    /// <param name="result"></param>

    public void useItemForEvent(MonoBehaviour ui, int item_id, Constants.ITEM_EFECT_TYPE effect_type, int value, int event_id, int character_id, Action<bool> result)
    {
        // The request is a one-element JSON array carrying the effect type as its integer value,
        // and it goes through APIItem, not APIEvent.
        List<Dictionary<string, int>> dictSendData = new List<Dictionary<string, int>>();
        Dictionary<string, int> dictdata = new Dictionary<string, int>();
        dictdata.Add("event_id", event_id);
        dictdata.Add("id", item_id);
        dictdata.Add("type", (int)effect_type);
        dictdata.Add("character_id", character_id);
        dictdata.Add("value", value);
        dictSendData.Add(dictdata);

        String strSendData = convertToJson(dictSendData);
        //非同期処理開始
        runAsync(ui,
            (strJson, uiProgress, rIndex) =>
            {
                //通信処理させる
                APIItem api = new APIItem();
                api.SendJson = strJson;
                // Unlike the APIEvent methods, the item call's status is never stored. On failure
                // it is returned with null data; on success nothing from it is kept.
                if (rIndex == 0 && !api.UseItem())
                {
                    return new APIStatus(api.APIStatusCode, null, new ErrorInfo(api.ErrCode, api.ErrMsg));
                }
                //道具取得
                APIStatus resultStatus = new APIStatus();
                if (rIndex <= 1)
                {
                    // Item data (step 1) and album data (step 2) are reloaded for every effect
                    // type.
                    resultStatus = GetUserDataFromSvr<ModUserItem, TblUserItem>("GetUserItem");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 1);
                    }
                }
                //アルバム取得
                if (rIndex <= 2)
                {
                    resultStatus = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                    }
                }

                // Step 3 depends on the effect. Vitality recoveries and box extensions refresh the
                // profile, favorability and game-point boosts reload user characters, and the
                // event game-point boost reloads user event data. Any other effect type has no
                // step 3.
                switch (effect_type)
                {
                    case Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY:
                    case Constants.ITEM_EFECT_TYPE.RECOVER_GAME_VITALITY:
                    case Constants.ITEM_EFECT_TYPE.EXTEND_CLOTHING_BOX:
                    case Constants.ITEM_EFECT_TYPE.EXTEND_INTERIOR_BOX:
                    case Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY://ストーリスタミナリカバー
                        //ユーザーデータ取得
                        if (rIndex <= 3)
                        {
                            resultStatus = refreshUserProfile();
                            if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                            {
                                return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 3);
                            }
                        }
                        break;
                    case Constants.ITEM_EFECT_TYPE.UP_FAVORABILITY:
                    case Constants.ITEM_EFECT_TYPE.UP_GAME_TPTAL_POINT:
                        //キャラクター取得
                        if (rIndex <= 3)
                        {
                            resultStatus = GetUserDataFromSvr<ModUserCharacter, TblUserCharacter>("GetUserCharacter");
                            if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                            {
                                return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 3);
                            }
                        }
                        break;
                    case Constants.ITEM_EFECT_TYPE.UP_GAME_TPTAL_POINT_EVENT:
                        //イベント取得
                        if (rIndex <= 3)
                        {
                            resultStatus = GetUserDataFromSvr<ModUserEvent, TblUserEvent>("GetUserEvent");
                            if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                            {
                                return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 3);
                            }
                        }
                        break;
                }

                // Returns the status of the last reload performed, not the item call's. The
                // callback only learns true or false.
                return resultStatus;
            },
            strSendData,
            (s) =>
            {
                //通信終了
                if (s.m_State == APIStatus.State.SUCCESS)
                {
                    result(true);
                }
                else
                {
                    result(false);
                }
            }
        );
    }

    /// <summary>
    /// 次のイベントデータを取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void getNextProgress(MonoBehaviour ui, int eventId, Action<CINextStoryInfo> result, UINetworkPopup netPop = null)
    {
        Dictionary<string, int> dictSendData = new Dictionary<string, int>();
        dictSendData.Add("event_id", eventId);
        // Same payload shape as EntryEvent, with character_id fixed at 0; the optional netPop is
        // passed to runAsync.
        dictSendData.Add("character_id", 0);

        String strSendData = convertToJson(dictSendData);

        runAsync(ui,
            (strJson, uiProgress, rIndex) =>
            {
                //通信処理させる
                APIEvent api = new APIEvent();
                api.SendJson = strJson;
                if (rIndex == 0)
                {
                    if (!api.GetNextProgress())
                    {
                        return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                    }
                    apiResultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                }

                APIStatus resultStatus = new APIStatus();
                // Step 1 reloads event mission data. On success the stored progress response is
                // parsed into CINextStoryInfo; otherwise the callback gets null.
                if (rIndex <= 1)
                {
                    //ミッション情報
                    resultStatus = GetUserDataFromSvr<ModUserMissionEvent, TblUserMissionEvent>("GetMissionEvent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 1);
                    }
                }
                return apiResultStatus;
            },
            strSendData,
            (resData) =>
            {
                //通信終了
                if (resData.m_State == APIStatus.State.SUCCESS)
                {
                    CINextStoryInfo pResponseData = new CINextStoryInfo();
                    pResponseData.SetFieldsFromJson(resData.m_data);
                    result(pResponseData);
                }
                else
                {
                    result(null);
                }
            },
            netPop
        );
    }

    /// <summary>
    /// 読了ストーリー保存
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="eventId"></param>
    /// <param name="storyKey"></param>
    /// <param name="scenarioType"></param>
    /// <param name="result"></param>
    public void saveProgress(MonoBehaviour ui, int eventId, string storyKey, int scenarioType, Action<CISaveStoryResultInfo> result)
    {
        Dictionary<string, string> dictSendData = new Dictionary<string, string>();
        dictSendData.Add("event_id", eventId.ToString());
        dictSendData.Add("history_id", storyKey);
        // scenarioType is formatted with string.Format because the dictionary is string-valued,
        // and storyKey is sent as history_id.
        dictSendData.Add("type", string.Format("{0}",scenarioType));

        String strSendData = convertToJson(dictSendData);

        runAsync(ui,
            (strJson, uiProgress, rIndex) =>
            {
                //通信処理させる
                APIEvent api = new APIEvent();
                api.SendJson = strJson;
                if (rIndex == 0)
                {
                    if (!api.SaveProgress())
                    {
                        return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                    }
                    apiResultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                }

                APIStatus resultStatus = new APIStatus();
                // Five reloads follow the save: event characters, album, event missions, profile
                // and user event, numbered 1 to 5.
                if (rIndex <= 1)
                {
                    //イベントキャラデータ取得
                    resultStatus = GetUserDataFromSvr<ModUserCharacterEvent, TblUserCharacterEvent>("GetUserCharacterEvent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 1);
                    }
                }
                if (rIndex <= 2)
                {
                    //アルバム情報
                    resultStatus = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                    }
                }
                if (rIndex <= 3)
                {
                    //ミッション情報
                    resultStatus = GetUserDataFromSvr<ModUserMissionEvent, TblUserMissionEvent>("GetMissionEvent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 3);
                    }
                }
                if (rIndex <= 4)
                {
                    //ユーザーデータ取得
                    resultStatus = refreshUserProfile();
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 4);
                    }
                }
                if (rIndex <= 5)
                {
                    //イベントデータ取得
                    resultStatus = GetUserDataFromSvr<ModUserEvent, TblUserEvent>("GetUserEvent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 5);
                    }
                }
                return apiResultStatus;
            },
            strSendData,
            (resData) =>
            {
                //通信終了
                if (resData.m_State == APIStatus.State.SUCCESS)
                {
                    // Parses the stored save response, not any reload response, into
                    // CISaveStoryResultInfo.
                    CISaveStoryResultInfo pResponseData = new CISaveStoryResultInfo();
                    pResponseData.SetFieldsFromJson(resData.m_data);
                    result(pResponseData);
                }
                else
                {
                    result(null);
                }
            }
        );
    }

    /// <summary>
    /// 読了ストーリー保存
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="eventId"></param>
    /// <param name="userSelect"></param>
    /// <param name="result"></param>
    public void getEndingStory(MonoBehaviour ui, int eventId, int userSelect, Action<CISaveStoryResultInfo> result)
    {
        Dictionary<string, int> dictSendData = new Dictionary<string, int>();
        dictSendData.Add("event_id", eventId);
        // Sends the chosen ending as selected_ending. The response is parsed into the same
        // CISaveStoryResultInfo type that saveProgress uses.
        dictSendData.Add("selected_ending", userSelect);

        String strSendData = convertToJson(dictSendData);

        runAsync(ui,
            (strJson, uiProgress, rIndex) =>
            {
                //通信処理させる
                APIEvent api = new APIEvent();
                api.SendJson = strJson;
                if (rIndex == 0)
                {
                    if (!api.GetEndingStory())
                    {
                        return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                    }
                    apiResultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                }

                //取得終了後
                APIStatus resultStatus = new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
                // Four reloads follow: event characters, album, profile and user event, steps 1 to
                // 4. The final return is the stored ending-call status, not the last reload's.
                if (rIndex <= 1)
                {
                    //イベントキャラデータ取得
                    resultStatus = GetUserDataFromSvr<ModUserCharacterEvent, TblUserCharacterEvent>("GetUserCharacterEvent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 1);
                    }
                }
                if (rIndex <= 2)
                {
                    //アルバム情報
                    resultStatus = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                    }
                }
                if (rIndex <= 3)
                {
                    //ユーザーデータ取得
                    resultStatus = refreshUserProfile();
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 3);
                    }
                }
                if (rIndex <= 4)
                {
                    //イベントデータ取得
                    resultStatus = GetUserDataFromSvr<ModUserEvent, TblUserEvent>("GetUserEvent");
                    if (resultStatus.m_State != DataControllerBase.APIStatus.State.SUCCESS)
                    {
                        return new APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 4);
                    }
                }

                return apiResultStatus;
            },
            strSendData,
            (resData) =>
            {
                //通信終了
                if (resData.m_State == APIStatus.State.SUCCESS)
                {
                    CISaveStoryResultInfo pResponseData = new CISaveStoryResultInfo();
                    pResponseData.SetFieldsFromJson(resData.m_data);
                    result(pResponseData);
                }
                else
                {
                    result(null);
                }
            }
        );
    }

    public void GetEventCharacters(MonoBehaviour mono, int eventId, Action<List<CIUserCharacterEvent>> result)
    {
        ModUserCharacterEvent userCharaModel = new ModUserCharacterEvent();
        // Reads every local user character-event row for the event in ascending order and wraps
        // each one. No rows gives an empty list.
        List<TblUserCharacterEvent> charas = userCharaModel.FindAll("event_id = " + eventId, null, "ASC");
        List<CIUserCharacterEvent> ReturnData = new List<CIUserCharacterEvent>();
        foreach (TblUserCharacterEvent data in charas)
        {
            CIUserCharacterEvent ReturnOneData = new CIUserCharacterEvent();
            ReturnOneData.SetValues(data);
            ReturnData.Add(ReturnOneData);
        }
        result(ReturnData);
    }

    public void GetEventMainCharacter(MonoBehaviour mono, int eventId, Action<CIUserCharacterEvent> result)
    {
        ModUserCharacterEvent userCharaModel = new ModUserCharacterEvent();
        ModUserEvent userEventModel = new ModUserEvent();
        // Two lookups are chained. The user event row supplies main_character_id, and a missing
        // row gives null before the character table is queried.
        TblUserEvent userEvent = userEventModel.FindByPK(eventId);
        if (userEvent == null)
        {
            result(null);
            return;
        }
        // For event 7 with main_character_id 2, the condition is "event_id = 7 and character_id =
        // 2".
        List<TblUserCharacterEvent> charas = userCharaModel.FindAll("event_id = " + eventId + " and character_id = " + userEvent.main_character_id, null, "ASC");
        if (charas == null)
        {
            Debug.Log("charas not found");
            result(null);
            return;
        }
        // Exactly one character row must match. Zero or duplicate rows give null after a debug
        // log.
        if (charas.Count != 1)
        {
            Debug.Log("Count not found");
            result(null);
            return;
        }
        Debug.Log("userEvent.character_id : " + userEvent.main_character_id + " : " + charas.Count);

        CIUserCharacterEvent ReturnData = new CIUserCharacterEvent();
        ReturnData.SetValues(charas[0]);
        result(ReturnData);
    }

    public void GetEventUser(MonoBehaviour mono, int eventId, Action<CIUserEvent> result)
    {
        ModUserEvent userEventModel = new ModUserEvent();
        // Calls back with the local user event row wrapped, or with null when there is none.
        // CheckEventVital depends on this callback running before the method returns.
        TblUserEvent userEvent = userEventModel.FindByPK(eventId);
        if (userEvent == null)
        {
            result(null);
            return;
        }
        CIUserEvent ReturnData = new CIUserEvent();
        ReturnData.SetValues(userEvent);
        result(ReturnData);
    }
    /// <param name="ui"></param>
    /// <param name="shop_id"></param>
    /// <param name="event_id"></param>
    /// <param name="result"></param>
    public void GetUserMission(MonoBehaviour ui, int shop_id, int event_id, int character_id, Action<CIUserUserMissionEvent> result)
    {
        ModUserMissionEvent userMissionModel = new ModUserMissionEvent();
        // The primary key order is event, character, shop, which differs from the parameter order.
        // A missing row gives null.
        TblUserMissionEvent getData = userMissionModel.FindByPK(event_id, character_id, shop_id);
        if (getData != null)
        {
            CIUserUserMissionEvent ReturnData = new CIUserUserMissionEvent();
            ReturnData.SetValues(getData);
            result(ReturnData);
        }
        else
        {
            result(null);
            return;
        }
    }

    /// <param name="ui"></param>
    /// <param name="event_id"></param>
    /// <param name="result"></param>
    public void GetUserMissions(MonoBehaviour ui, int event_id, int character_id, Action<List<CIUserUserMissionEvent>> result)
    {
        List<CIUserUserMissionEvent> ReturnData = new List<CIUserUserMissionEvent>();
        ModUserMissionEvent userMissionModel = new ModUserMissionEvent();
        // Wraps every mission row of the event for the given character. With no rows, the callback
        // receives an empty list.
        List<TblUserMissionEvent> getDatas = userMissionModel.FindAllByEventIdAndMainCharacter(event_id, character_id);
        foreach (TblUserMissionEvent Data in getDatas)
        {

            CIUserUserMissionEvent oneData = new CIUserUserMissionEvent();
            oneData.SetValues(Data);
            ReturnData.Add(oneData);
        }
        result(ReturnData);
    }
    /// <summary>
    /// エピソードデータ取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="event_id"></param>
    /// <param name="type"></param>
    /// <param name="result"></param>
    public void GetEventEpisodeId(MonoBehaviour ui, int event_id, int type, Action<int> result)
    {
        ModMasterEpisode modEpisode = new ModMasterEpisode();
        string sql = "event_id = " + event_id;
        sql += " and type = " + type;
        // Returns the id of the first episode master row for the event and type, or 0 when there
        // is none. With several matches, the first row in FindAll's order wins.
        List<MstEpisode> getdatas = modEpisode.FindAll(sql);
        if (getdatas == null || getdatas.Count == 0)
        {
            result(0);
            return;
        }
        result(getdatas[0].id);
    }
    /// <summary>
    /// アルバムデータ取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void GetAlbumData(MonoBehaviour ui, int Id, int ObjectType, Action<CIUserAlbum> result)
    {
        ModUserAlbum modAlbbum = new ModUserAlbum();
        // Album rows are keyed by object id plus object type, so the same numeric id can appear
        // under different types. A missing row gives null.
        TblUserAlbum getdata = modAlbbum.FindByPK(Id, ObjectType);
        CIUserAlbum ReturnData = new CIUserAlbum();
        if (getdata == null)
        {
            result(null);
            return;
        }
        else
        {
            ReturnData.SetValues(getdata);
        }
        result(ReturnData);
    }
    /// <summary>
    /// セット報酬をイベントに合わせて取得
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="EventId"></param>
    /// <param name="ObjectType"></param>
    /// <param name="ExtType"></param>
    /// <param name="result"></param>
    public void GetEventSetItem(MonoBehaviour ui, int EventId, int ObjectType, int ExtType, Action<List<CIMstShop>> result)
    {
        //イベントに合わせて配布データ取得
        ModMasterShop modshop = new ModMasterShop();
        // Only rows with show_flag = 1 are considered, and an ObjectType or ExtType of 0 drops
        // that filter. Event 5 with type 3 and ext type 0 gives "event_id = 5 AND show_flag = 1
        // And type = 3".
        string sqlCondition = "event_id = " + EventId;
        sqlCondition += " AND show_flag = 1";
        if (ObjectType != 0)
        {
            sqlCondition += " And type = " + ObjectType;
        }
        if (ExtType != 0)
        {
            sqlCondition += " And ext_type = " + ExtType;
        }
        List<MstShop> getdatas = modshop.FindAll(sqlCondition);
        //アイテムの用にプレゼント情報からアイテム情報を取得する
        List<CIMstShop> ReturnData = new List<CIMstShop>();
        getdatas.ForEach(obj =>
        {
            CIMstShop data = new CIMstShop();
            data.SetValues(obj);
            // The shop row's id is used as the present id. When presents exist, the name is
            // replaced by the first present's present_name; otherwise the shop name stays.
            // GetPresentData answers synchronously, so the name is set before the list reaches the
            // caller.
            GetPresentData(ui, data.id, (presentdata) =>
            {
                if (presentdata != null)
                {
                    data.name = presentdata[0].present_name;
                }
            });
            ReturnData.Add(data);
        });
        result(ReturnData);
    }
    /// <summary>
    /// 配布に必要なプレゼント情報を取得する
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="PresentId"></param>
    /// <param name="result"></param>
    public void GetPresentData(MonoBehaviour ui, int PresentId, Action<List<CIMstPresent>> result)
    {
        ModMasterPresent modpresent = new ModMasterPresent();
        // Null and empty results both produce a null callback, so a non-null list always holds at
        // least one present. GetEventSetItem relies on this when it reads element 0.
        List<MstPresent> getdata = modpresent.FindAllById(PresentId);
        if (getdata == null)
        {
            result(null);
            return;
        }
        if (getdata.Count == 0)
        {
            result(null);
            return;
        }

        List<CIMstPresent> ReturnData = new List<CIMstPresent>();
        getdata.ForEach(obj =>
        {
            CIMstPresent data = new CIMstPresent();
            data.SetValues(obj);
            ReturnData.Add(data);
        });
        result(ReturnData);
    }

    /// <summary>
    /// イベントタイプを取得する
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void GetEventType(MonoBehaviour ui, int Id, Action<CIMstEvent> result)
    {
        ModMasterEvent userMissionModel = new ModMasterEvent();
        // Looks up the event master row by primary key and wraps it, or passes null when there is
        // none.
        MstEvent getData = userMissionModel.FindByPK(Id);
        if (getData != null)
        {
            CIMstEvent ReturnData = new CIMstEvent();
            ReturnData.SetValues(getData);
            result(ReturnData);
        }
        else
        {
            result(null);
            return;
        }
    }

    public void GetMasterShopCondition(MonoBehaviour ui, int ShopId, Action<CIMstShopCondition> result)
    {
        ModMasterShopCondition modCondition = new ModMasterShopCondition();
        string sql = "shop_id = " + ShopId;
        // Only the first condition row for the shop is returned, even when several exist. No rows
        // gives null.
        List<MstShopCondition> getdatas = modCondition.FindAll(sql);
        if (getdatas == null)
        {
            result(null);
            return;
        }
        if (getdatas.Count == 0)
        {
            result(null);
            return;
        }
        CIMstShopCondition ReturnData = new CIMstShopCondition();
        ReturnData.SetValues(getdatas[0]);
        result(ReturnData);
    }

    public void GetMasterShopSetReward(MonoBehaviour ui, int ShopId, int EventId, int SendIndex, Action<List<CIMstShopSetreward>> result)
    {
        ModMasterShopSetreward modSetReward = new ModMasterShopSetreward();
        string sql = "shop_id = " + ShopId;
        // A SendIndex of 0 selects every set-reward row of the shop, and any other value narrows
        // to that send_index. Shop 8 with SendIndex 2 gives "shop_id = 8 and send_index = 2".
        if (SendIndex != 0)
        {
            sql += " and send_index = " + SendIndex;
        }
        List<MstShopSetreward> getdatas = modSetReward.FindAll(sql);
        if (getdatas == null)
        {
            result(null);
            return;
        }
        if (getdatas.Count == 0)
        {
            result(null);
            return;
        }
        //全てのセット情報を取得する場合
        List<CIMstShopSetreward> ReturnData = new List<CIMstShopSetreward>();
        getdatas.ForEach(obj =>
        {
            CIMstShopSetreward data = new CIMstShopSetreward();
            data.SetValues(obj);
            ReturnData.Add(data);
        });
        result(ReturnData);
    }

    public void GetUserShopCondition(MonoBehaviour ui, int ShopId, int Status, Action<CIUserShopCondition> result)
    {
        ModUserShopCondition modCondition = new ModUserShopCondition();
        string sql = "shop_id = " + ShopId;
        // Reads the player's condition rows for the shop and returns only the first. No rows gives
        // null.
        List<TblUserShopCondition> getdatas = modCondition.FindAll(sql, null, "ASC", 0);
        if (getdatas == null)
        {
            result(null);
            return;
        }
        if (getdatas.Count == 0)
        {
            result(null);
            return;
        }
        CIUserShopCondition ReturnData = new CIUserShopCondition();
        ReturnData.SetValues(getdatas[0]);
        result(ReturnData);
    }

    public void GetUserShopSetReward(MonoBehaviour ui, int ShopId, int EventId, Action<CIUserShopSetreward> result)
    {
        ModUserShopSetreward modSetReward = new ModUserShopSetreward();
        string sql = "shop_id = " + ShopId;
        sql += " AND event_id = " + EventId;
        // Filters by shop and event and returns the first matching user row, or null.
        List<TblUserShopSetreward> getdatas = modSetReward.FindAll(sql, null, "ASC", 0);
        if (getdatas == null)
        {
            result(null);
            return;
        }
        if (getdatas.Count == 0)
        {
            result(null);
            return;
        }
        CIUserShopSetreward ReturnData = new CIUserShopSetreward();
        ReturnData.SetValues(getdatas[0]);
        result(ReturnData);
    }

    /// <summary>
    /// 固定の報酬リスト
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="event_id"></param>
    /// <param name="type"></param>
    /// <param name="result"></param>
    public void GetEventReward(MonoBehaviour ui, int event_id, int type, int characterId, Action<List<CIMstEventReward>> result)
    {
        ModMasterEventReward modREward = new ModMasterEventReward();
        string sql = "event_id = " + event_id;
        // A type or characterId of 0 drops that filter. Event 6 with type 0 and character 4 gives
        // "event_id = 6 and character_id = 4".
        if (type != 0)
        {
            sql += " and type = " + type;
        }
        if (characterId != 0)
        {
            sql += " and character_id = " + characterId;
        }
        List<MstEventReward> getdatas = modREward.FindAll(sql);
        // A null query result gives null at once. An empty result still passes an empty list
        // through the enrichment overload.
        if (getdatas == null)
        {
            result(null);
            return;
        }
        List<CIMstEventReward> returnData = new List<CIMstEventReward>();
        getdatas.ForEach(obj =>
        {
            CIMstEventReward RewardData = new CIMstEventReward();
            RewardData.SetValues(obj);
            returnData.Add(RewardData);
        });
        // The wrapped rows are enriched in place by the list overload, which calls back
        // synchronously with the same list.
        GetEventReward(returnData, (Rewardresult) =>
        {
            result(Rewardresult);
        });
    }

    /// <summary>
    /// プレゼント報酬を返す
    /// </summary>
    /// <param name="RewardList"></param>
    /// <param name="result"></param>
    public void GetEventReward(List<CIMstEventReward> RewardList, Action<List<CIMstEventReward>> result)
    {
        modMstReward = new ModMasterReward();
        modMstPresent = new ModMasterPresent();
        // Each entry is resolved in place: present_id leads to a present, its reward_id to a
        // reward, and the reward's type and id to a type-specific master row. A missing present,
        // reward or target row leaves the entry as it was.
        RewardList.ForEach(RewardData =>
        {
            MstPresent GetPresent = modMstPresent.FindByPK(RewardData.present_id);
            if (GetPresent != null)
            {
                //報酬情報取得
                MstReward GetReward = modMstReward.FindByPK(GetPresent.reward_id);
                if (GetReward != null)
                {
                    // Types 1 to 6 copy id, name and object_type from the target row. Clothing
                    // also copies sense and group_id, and furniture also copies sense. Types 7, 9
                    // and 11, and any type not listed, change nothing. The entry's id is
                    // overwritten with the target object's id.
                    switch (GetReward.type)
                    {
                        case 1://衣装情報取得
                            if (modMstClothing == null)
                            {
                                modMstClothing = new ModMasterClothing();
                            }
                            MstClothing GetClothing = modMstClothing.FindByPK(GetReward.id);
                            if (GetClothing != null)
                            {
                                RewardData.sense = GetClothing.sense;
                                RewardData.name = GetClothing.name;
                                RewardData.group_id = GetClothing.group_id;
                                RewardData.id = GetClothing.id;
                                RewardData.object_type = GetReward.type;
                            }
                            break;

                        case 2://家具情報取得
                            if (modMstFuniture == null)
                            {
                                modMstFuniture = new ModMasterFurniture();
                            }
                            MstFurniture getfurniture = modMstFuniture.FindByPK(GetReward.id);
                            if (getfurniture != null)
                            {
                                RewardData.id = getfurniture.id;
                                RewardData.sense = getfurniture.sense;
                                RewardData.name = getfurniture.name;
                                RewardData.object_type = GetReward.type;
                            }
                            break;
                        case 3://ボイス情報
                            if (modMstVoice == null)
                            {
                                modMstVoice = new ModMasterVoice();
                            }
                            MstVoice getVoice = modMstVoice.FindByPK(GetReward.id);
                            if (getVoice != null)
                            {
                                RewardData.id = getVoice.id;
                                RewardData.name = getVoice.name;
                                RewardData.object_type = GetReward.type;
                            }
                            break;
                        case 4://エピソード情報
                            if (modMstEpisode == null)
                            {
                                modMstEpisode = new ModMasterEpisode();
                            }
                            MstEpisode getEpisode = modMstEpisode.FindByPK(GetReward.id);
                            if (getEpisode != null)
                            {
                                RewardData.id = getEpisode.id;
                                RewardData.name = getEpisode.name;
                                RewardData.object_type = GetReward.type;
                            }
                            break;

                        case 5://スチル情報
                            if (modMstStill == null)
                            {
                                modMstStill = new ModMasterStill();
                            }
                            MstStill getStill = modMstStill.FindByPK(GetReward.id);
                            if (getStill != null)
                            {
                                RewardData.id = getStill.id;
                                RewardData.name = getStill.name;
                                RewardData.object_type = GetReward.type;
                            }
                            break;

                        case 6://アイテム情報
                            if (modMstItem == null)
                            {
                                modMstItem = new ModMasterItem();
                            }
                            MstItem getItem = modMstItem.FindByPK(GetReward.id);
                            if (getItem != null)
                            {
                                RewardData.id = getItem.id;
                                RewardData.name = getItem.name;
                                RewardData.object_type = GetReward.type;
                            }
                            break;

                        case 7://思い出
                            break;
                        case 9://フォトスポット情報
                            break;
                        case 11:
                            break;
                    }
                }
            }
        });
        // The list passed in is handed back, now modified, and the callback runs before the method
        // returns.
        result(RewardList);
    }

    /// <summary>
    /// 指定IndexのデータがNotOpenかどうか
    /// 
    /// </summary>
    /// <param name="OptionType"></param>
    /// <param name="EventOption"></param>
    /// <returns></returns>
    public bool CheckEventOption(EVENT_OPTION_TYPEB OptionType, string EventOption)
    {
        // EventOption is read as a digit string in which position n (counting from 1) is compared
        // with the value n. A string that parses to zero, such as "0" or "000", returns false at
        // once, and so does a string shorter than the option's value.
        if(int.Parse(EventOption) == 0)
        {
            return false;
        }
        else if(EventOption.Length < (int)OptionType)
        {
            return false;
        }
        // With "1034", option value 3 reads Substring(2, 1) = "3" and returns true, while value 2
        // reads "0" and returns false. Value 5 exceeds the length of 4 and returns false. A single
        // digit can only match values 1 to 9.
        string OptionChar = EventOption.Substring((int)OptionType-1, 1);
        if(int.Parse(OptionChar) == (int)OptionType)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ストーリ再読判定
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="episode_id"></param>
    /// <returns></returns>
    public bool CheckReadEpisode(MonoBehaviour ui, int episode_id)
    {
        bool read = false;
        CAlbum calbum = new CAlbum();
        // An episode counts as read when its album row, keyed by episode id and
        // OBJECT_TYPE.EPISODE, exists with status 0. No row means unread. GetAlbumData calls back
        // synchronously, so read is final when it is returned.
        GetAlbumData(ui, episode_id, (int)Constants.OBJECT_TYPE.EPISODE, (result) =>
        {
            if (result != null && result.status == 0)
            {
                read = true;
            }
        });
        return read;
    }


}
