/*
 * Reads the player's furniture from the local ModUserFurniture table, joins it with master
 * furniture data, and reports counts, sense totals and filtered lists through callbacks that run
 * before each read method returns. setFurnitures and sellFurnitures instead serialise the edited
 * list and send it through runAsync in resumable steps. They then re-fetch the user furniture
 * table and the profile, so later local reads see the server's state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CRoom : DataControllerBase
{
    // 共通処理クラス
    private ModUserFurniture modUserFurniture;
    /// <summary>
    /// getFunitures uses this for per-row primary-key lookups; the sense methods use the list from
    /// GetMasterFurniture instead.
    /// </summary>
    private ModMasterFurniture modMasterFurniture;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CRoom()
    {
        modUserFurniture = new ModUserFurniture();
        modMasterFurniture = new ModMasterFurniture();
    }

    /// <summary>
    /// 家具の所持数をすべて取得する
    /// </summary>
    /// <param name="ui">UI</param>
    /// <param name="result">取得したデータを返すdelegate</param>
    public void countAllFurnitures(MonoBehaviour ui, Action<int> result)
    {
        // Only rows with value above 0 count, and the total is the sum of value, so two rows with
        // values 3 and 2 give 5.
        string whereString = "value > 0";
        int allFurnitures = 0;

        foreach (var  obj in modUserFurniture.FindAll(whereString, null, "ASC"))
        {
            if(obj != null)
            {
                allFurnitures += obj.value;
            }
        }

        // 取得データを投げ返す
        result(allFurnitures);
    }

    /// <summary>
    /// 家具の所持している総センス値を取得する
    /// </summary>
    /// <param name="ui">UI</param>
    /// <param name="result">取得したデータを返すdelegate</param>
    public void getTotalSense(MonoBehaviour ui, Action<int> result)
    {
        string whereString = "value > 0";

        int totalSense = 0;

        // The master list is searched linearly once per owned row; rows whose furniture_id has no
        // master entry add nothing.
        List<CIMstFurniture> furnitureMasters = GetMasterFurniture(ui);

        foreach (var funiture in modUserFurniture.FindAll(whereString, null, "ASC"))
        {
            if (funiture != null)
            {
                CIMstFurniture master = furnitureMasters.Find(a => a.id == funiture.furniture_id);

                if (master != null)
                {
                    // Sense is weighted by the owned count, e.g. value 3 of a furniture with sense
                    // 20 adds 60.
                    totalSense += funiture.value * master.sense;
                }
            }
        }

        // 取得データを投げ返す
        result(totalSense);
    }

    /// <summary>
    /// 部屋に設置している家具の総センス値を取得する
    /// </summary>
    /// <param name="ui">UI</param>
    /// <param name="result">取得したデータを返すdelegate</param>
    public void getSettingSense(MonoBehaviour ui, Action<int> result)
    {
        // Only rows with status above 0 are counted here, whereas getTotalSense takes every owned
        // row.
        string whereString = "value > 0 AND status > 0";

        int totalSense = 0;

        List<CIMstFurniture> furnitureMasters = GetMasterFurniture(ui);

        foreach (var funiture in modUserFurniture.FindAll(whereString, null, "ASC"))
        {
            if (funiture != null)
            {
                CIMstFurniture master = furnitureMasters.Find(a => a.id == funiture.furniture_id);

                if (master != null)
                {
                    // Unlike getTotalSense, each row adds its master sense once regardless of
                    // value, so a row with value 3 and sense 20 adds 20.
                    totalSense += master.sense;
                }
            }
        }

        // 取得データを投げ返す
        result(totalSense);
    }

    /// <summary>
    /// 現在設置されている家具リストを返す
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="result"></param>
    public void getSettingFunitures(MonoBehaviour ui, Action<List<CIUserFurniture>> result)
    {
        List<CIUserFurniture> userData = new List<CIUserFurniture>();
        // Only status 1 is matched, with no value filter and no master data attached, unlike
        // getFunitures entries, which also carry master fields.
        string whereString = "status = 1";
        foreach (var obj in modUserFurniture.FindAll(whereString, null, "ASC"))
        {
            if (obj != null)
            {
                CIUserFurniture CIFurniture = new CIUserFurniture();
                CIFurniture.SetValues(obj);
                userData.Add(CIFurniture);
            }
        }
        // 取得データを投げ返す
        result(userData);
    }

    /// <summary>
    /// ユーザー家具情報を取得する
    /// </summary>
    /// <param name="ui">UI</param>
    /// <param name="mode">モード1で家具無制限表示 モード2で家具を重複をさせずに所持数はvalueで取得</param>
    /// <param name="order_type">並び順</param>
    /// <param name="type">家具の種類(0:全て 1:ベッド 2:床 3:壁紙 4:ラグ 5:ドア)</param>
    /// <param name="status">0:全て 1:非配置 2:配置 3:部屋設置中</param>
    /// <param name="result">取得したデータを返すdelegate</param>
    public void getFunitures(MonoBehaviour ui, int mode, int order_type, int type, int status, Action<List<CIUserFurniture>> result)
    {
        string whereString = string.Empty;

        // valueが0より大きいもので絞り込む
        if (status == 0)
        {
            // A status of 0 means no status filter; otherwise the column is compared with status -
            // 1, so status 1 matches column 0, 2 matches 1 and 3 matches 2.
            whereString = "value > 0";
        }
        else
        {
            whereString = "value > 0 AND status = " + (status - 1);
        }

        string order = string.Empty;
        // Any order_type other than 1, 2 or 3 leaves order empty, and that empty string is passed
        // on as the order column.
        if (order_type == 1)
        {
            order = "create_time";
        }
        else if (order_type == 2)
        {
            order = "rarity";
        }
        else if (order_type == 3)
        {
            order = "sense";
        }

        List<TblUserFurniture> fList = new List<TblUserFurniture>();

        try
        {
            // Mode 1 returns each row as stored; any other mode groups by furniture_id and sums
            // value, so two rows of the same furniture with values 1 and 2 come back as one entry
            // with value 3.
            if (mode == 1)
            {
                // 重複取得
                fList = modUserFurniture.FindAll(whereString, order, "DESC");
            }
            else
            {
                // 重複取得なし
                string strCol = "furniture_id";
                string strSum = "value";
                fList = modUserFurniture.FindAllWithGroupBy(strCol, strSum, whereString, order, "DESC");
            }
        }
        catch (System.NullReferenceException)
        {
            // A NullReferenceException from either query ends the call with a null result instead
            // of a list, so callers must handle null as well as empty.
            result(null);
            return;
        }

        List<CIUserFurniture> userData = new List<CIUserFurniture>();

        fList.ForEach(obj =>
        {
            // The type filter is applied here against the master row, not in the query; type 0
            // keeps every row that has a master, and rows without one are dropped.
            MstFurniture ml = modMasterFurniture.FindByPK(obj.furniture_id);
            if (ml != null)
            {
                if (type == 0 || ml.type == type)
                {
                    CIUserFurniture CIFurniture = new CIUserFurniture();
                    CIFurniture.SetValues(obj);
                    CIFurniture.SetValues(ml);
                    userData.Add(CIFurniture);
                }
            }
        });
        // 取得データを投げ返す
        result(userData);
    }

    /// <summary>
    /// 家具情報の設定
    /// </summary>
    /// <param name="ui">UI</param>
    /// <param name="furnitureList">設定するリスト</param>
    /// <param name="result">設定結果</param>
    public void setFurnitures(MonoBehaviour ui, List<CIUserFurniture> furnitureList, Action<bool> result)
    {
        List<Dictionary<string, int>> furnitures = new List<Dictionary<string, int>>();
        foreach (CIUserFurniture funiture in furnitureList)
        {
            Dictionary<string, int> temp = new Dictionary<string, int>();
            temp.Add("id", funiture.uid);
            // Positions are sent as integers in hundredths, rounded by Convert.ToInt32, e.g. pos_x
            // 1.25 becomes 125.
            temp.Add("pos_x", System.Convert.ToInt32(funiture.pos_x * 100));
            temp.Add("pos_y", System.Convert.ToInt32(funiture.pos_y * 100));
            temp.Add("direction", funiture.direction);
            temp.Add("value", funiture.value);
            furnitures.Add(temp);
        }
        string strJason = convertToJson(furnitures);

        // Steps: 0 sends the change, 1 re-fetches user furniture and 2 refreshes the profile.
        // Failures return their step number as the fourth APIStatus argument, and the rIndex gates
        // let a call with rIndex 1 skip the send and start at the re-fetch.
        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIFurniture api = new APIFurniture();
            api.SendJson = strJson;

            if (rIndex == 0)
            {
                //家具変更API
                if (!api.Change())
                {
                    return new DataControllerBase.APIStatus(api.APIStatusCode, api.ResponseJson, new DataControllerBase.ErrorInfo(api.ErrCode, api.ErrMsg));
                }
            }

            DataControllerBase.APIStatus resultStatus = new DataControllerBase.APIStatus();
            if (rIndex <= 1)
            {
                //ユーザー家具情報を取得しなおす
                resultStatus = GetUserDataFromSvr<ModUserFurniture, TblUserFurniture>("GetUserFurniture", string.Empty);
                if (resultStatus.m_State != APIStatus.OK)
                {
                    //通信エラーや API respons に error が返っていた場合は失敗。Retry転送用にoutputを1にしておく。
                    return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 1);
                }
            }

            if (rIndex <= 2)
            {
                //プロフィールを取得しなおす
                resultStatus = refreshUserProfile();
                if (resultStatus.m_State != APIStatus.OK)
                {
                    //通信エラーや API respons に error が返っていた場合は失敗。Retry転送用にoutputを2にしておく。
                    return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                }
            }

            // On success this is the profile refresh status, so the completion callback learns
            // only OK or not; the change response itself is not passed on.
            return resultStatus;
        },
        strJason,
        new Action<APIStatus>(resData =>
        {
            // API呼び出しが成功していたら
            if (resData.m_State == APIStatus.OK)
            {
                // The callback gets true only for an OK final state.
                result(true);
            }
            else
            {
                // API投げ失敗
                result(false);
            }

        }));
    }

    /// <summary>
    /// 家具情報の売却
    /// </summary>
    /// <param name="ui">UI</param>
    /// <param name="furnitureList">売却するリスト</param>
    /// <param name="result">売却結果</param>
    public void sellFurnitures(MonoBehaviour ui, List<CIUserFurniture> furnitureList, Action<bool> result)
    {
        // Selling sends only id and value per row, without position or direction.
        List<Dictionary<string, int>> furnitures = new List<Dictionary<string, int>>();
        foreach (CIUserFurniture funiture in furnitureList)
        {
            Dictionary<string, int> temp = new Dictionary<string, int>();
            temp.Add("id", funiture.uid);
            temp.Add("value", funiture.value);
            furnitures.Add(temp);
        }
        string strJason = convertToJson(furnitures);

        // The same three resumable steps as setFurnitures run here, with Sell in place of Change
        // at step 0, so local furniture and profile are re-read after the sale.
        runAsync(ui, (strJson, uiProgress, rIndex) =>
        {
            APIFurniture api = new APIFurniture();
            api.SendJson = strJson;

            if (rIndex == 0)
            {
                //家具売却API
                if (!api.Sell())
                {
                    return new DataControllerBase.APIStatus(api.APIStatusCode, api.ResponseJson, new DataControllerBase.ErrorInfo(api.ErrCode, api.ErrMsg));
                }
            }

            DataControllerBase.APIStatus resultStatus = new DataControllerBase.APIStatus();
            if (rIndex <= 1)
            {
                //ユーザー家具情報を取得しなおす
                resultStatus = GetUserDataFromSvr<ModUserFurniture, TblUserFurniture>("GetUserFurniture", string.Empty);
                if (resultStatus.m_State != APIStatus.OK)
                {
                    //通信エラーや API respons に error が返っていた場合は失敗。Retry転送用にoutputを1にしておく。
                    return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 1);
                }
            }

            if (rIndex <= 2)
            {
                //プロフィールを取得しなおす
                resultStatus = refreshUserProfile();
                if (resultStatus.m_State != APIStatus.OK)
                {
                    //通信エラーや API respons に error が返っていた場合は失敗。Retry転送用にoutputを2にしておく。
                    return new DataControllerBase.APIStatus(resultStatus.m_State, null, resultStatus.m_errInfo, 2);
                }
            }

            return resultStatus;
        },
        strJason,
        new Action<APIStatus>(resData =>
        {
            // API呼び出しが成功していたら
            if (resData.m_State == APIStatus.OK)
            {
                // The callback gets true only when the final state is OK; the sale response is not
                // passed on.
                result(true);
            }
            else
            {
                // API投げ失敗
                result(false);
            }

        }));
    }
}
