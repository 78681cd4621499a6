/*
 * Reads the player's clothing from the local user table, joins it with the clothing master to fill
 * group, rarity, name, sense, price, bonus, arrival date and type, and returns lists or totals
 * through callbacks. GetClothingList filters owned items by status and sort order, then narrows
 * them to one group or a sex range of group_id; countCloset sums counts or sense values over the
 * same data. setClothings and sellClothings send id/value pairs to the server in runAsync, then
 * reload the user clothing table and the profile as steps 1 and 2, so later local reads reflect
 * the change.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CCloset : DataControllerBase {

    private ModMasterClothing masterClothing;
    private ModMasterShop masterShop;
    private ModUserClothing userClothing;

    public CCloset() {
        masterClothing = new ModMasterClothing();
        masterShop = new ModMasterShop();
        userClothing = new ModUserClothing();
    }

    /// <summary>
    /// Fills the item from the clothing master row for the id; a NullReferenceException while doing
    /// so is reported as null.
    /// </summary>
    public void FindById(MonoBehaviour ui, int id, Action<CIUserClothing> result) {
        try {
            MstClothing data = masterClothing.FindByPK(id);
            CIUserClothing userItem = new CIUserClothing();
            userItem.SetValues(data);
            result(userItem);
        } catch (NullReferenceException) {
            result(null);
        }
    }

    public void GetClothingList(MonoBehaviour ui, int status, int groupId, int sex, int order_type, Action<List<CIUserClothing>> result) {
        // Only owned items (value above 0) are listed. status is shifted down by one so that 0
        // means no filter; for example status 2 gives "value > 0 And status = 1".
        string strWhere = "value > 0";
 
        if (status != 0) {
            strWhere += " And status = " + (status - 1);
        }

        // order_type 1, 2 and 3 sort descending by create_time, rarity and sense; any other value
        // leaves orderBy empty.
        string orderBy = string.Empty;
        if (order_type == 1) {
            orderBy = "create_time";
        } else if (order_type == 2) {
            orderBy = "rarity";
        } else if (order_type == 3) {
            orderBy = "sense";
        }

        List<CIUserClothing> userItemList = new List<CIUserClothing>();
        try {
            foreach (TblUserClothing data in userClothing.FindAll(strWhere, orderBy, "DESC")) {
                CIUserClothing userItem = new CIUserClothing();
                userItem.SetValues(data);
                userItemList.Add(userItem);
            }
        } catch (NullReferenceException) {
            result(null);
            return;
        }

        // This second where clause filters the master list, not the user rows: a positive groupId
        // picks one group; otherwise sex 1 keeps group_id below 51, sex 2 keeps 51 and above, and
        // any other sex keeps all.
        if (groupId > 0) { //詳細条件
            strWhere = "group_id = " + groupId;
        } else {
            strWhere = string.Empty;
			if (sex == 1) {
				strWhere += "group_id < " + 51;
			} else if (sex == 2) {
				strWhere += "group_id >= " + 51;
			}
        }

        List<MstClothing> ItemList = masterClothing.FindAll(strWhere);
        List<CIUserClothing> returnData = new List<CIUserClothing>();
        // Joining on id keeps the order of the user query and drops owned items missing from the
        // filtered master list, which is how the group and sex filters take effect.
        userItemList.ForEach((obj) => {
            MstClothing item = ItemList.Find(p => p.id == obj.id);
            if (item != null) {
                obj.group_id = item.group_id;
                obj.rarity = item.rarity;
                obj.name = item.name;
                obj.sense = item.sense;
                obj.price = item.price;
                obj.bonus_type = item.bonus_type;
                obj.bonus_id = item.bonus_id;
                obj.arrival_date = item.arrival_date;
                obj.type = item.type;
                returnData.Add(obj);
            }
        });

        result(returnData);
    }

	// クローゼット数(typeを見て変わる)
	// type: 0 = 個数
	//		 1 = 総合センス
	//		 2 = セットセンス
    // sex: 0 = 全部
	//		1 = 男
	//		2 = 女
	public void countCloset(MonoBehaviour ui, int type , int sex ,  Action<int> result) {
		// Type 2 counts only items with status above 0; types 0 and 1 use every owned item.
		string strWhere = "value > 0";
		if (type == 2) {
			strWhere += " AND status > 0";
		}

		List<CIUserClothing> userItemList = new List<CIUserClothing>();
		try {
			foreach (TblUserClothing data in userClothing.FindAll(strWhere, null ,"DESC")) {
				CIUserClothing userItem = new CIUserClothing();
				userItem.SetValues(data);
				userItemList.Add(userItem);
			}
		} catch (NullReferenceException) {
			result(0);
			return;
		}

		int totalSense = 0;
		int totalSetSense = 0;
		int totalCount = 0;

		userItemList.ForEach((obj) => {
			MstClothing item = masterClothing.FindByPK(obj.id);
			if (item != null) 
			{
                // && binds tighter than ||, so this reads as sex 0, or sex 1 with group below 51,
                // or sex 2 with group 51 or above; any other sex value counts nothing.
                if (sex == 0 || sex == 1 && item.group_id < 51
                    || sex == 2 && item.group_id >= 51) {
					// Total sense weights each item by its owned count while set sense adds it
					// once; an item of sense 3 held twice adds 6, 3 and 2 to total sense, set
					// sense and count.
					int totalItem = item.sense * obj.value;
					totalSense += totalItem;
					totalSetSense += item.sense;
					totalCount += obj.value;
				}
			}
			else
			{
				Debug.Log(obj.id+" data not found");
			}
		});

		int returnValue = 0;
		// Any type other than 0 or 1 returns the set sense total.
		if(type == 0)
		{
			returnValue = totalCount;
		}
		else if(type == 1)
		{
			returnValue = totalSense;
		}
		else
		{
			returnValue = totalSetSense;
		}

		result(returnValue); 
	}

	/// <summary>
	/// Sends every item as an id/value pair. Step 0 calls the change API only when rIndex is 0, and
	/// steps 1 and 2 run when rIndex is at or below their number, returning that number as the
	/// fourth APIStatus argument on failure.
	/// </summary>
	public void setClothings(MonoBehaviour ui,List<CIUserClothing> clothingList, Action<bool> result,UINetworkPopup UiPop = null) {

		List<Dictionary<string, int>> SendData = new List<Dictionary<string, int>> ();
		foreach (CIUserClothing data in clothingList) {
			Dictionary<string, int> clothes = new Dictionary<string, int> ();
			clothes.Add ("id", data.id);
			clothes.Add ("value", data.value);
			SendData.Add (clothes);
		}
	
		string sendJson = convertToJson (SendData);

		runAsync(ui, (string strJson, Action<float> uiProgress, int rIndex) => {

			if (rIndex == 0) {

				APICloset api = new APICloset ();
				api.SendJson = strJson;

				if (!api.Change ()) {
					return new APIStatus (api.APIStatusCode, null, new ErrorInfo (api.ErrCode, api.ErrMsg));
				}
			}
			APIStatus status = default(APIStatus);

			//クローゼット情報再取得
			if (rIndex <= 1) {
				status = GetUserDataFromSvr<ModUserClothing, TblUserClothing> ("GetUserClothing", string.Empty);
				if (status.m_State != APIStatusCode.S_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 1);
				}
			}

			//プロフィール情報再取得
			if (rIndex <= 2) {
				status = refreshUserProfile ();
				if (status.m_State != APIStatusCode.S_OK) {
					return new APIStatus (status.m_State, null, status.m_errInfo, 2);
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
			},UiPop);
	}

	/// <summary>
	/// Same steps as setClothings but calls the sell API, logs each pair sent and passes no popup.
	/// </summary>
	public void sellClothings(MonoBehaviour ui,List<CIUserClothing> clothingList, Action<bool> result) {

		List<Dictionary<string, int>> SendData = new List<Dictionary<string, int>> ();
		foreach (CIUserClothing data in clothingList) {
			Dictionary<string, int> clothes = new Dictionary<string, int> ();
			clothes.Add ("id", data.id);
			clothes.Add ("value", data.value);
			Debug.Log ("sell "+data.id+" : "+data.value);
			SendData.Add (clothes);
		}

		string sendJson = convertToJson (SendData);

		runAsync(ui, (string strJson, Action<float> uiProgress, int rIndex) => {

			if (rIndex == 0) {

				APICloset api = new APICloset ();
				api.SendJson = strJson;

				if (!api.Sell ()) {
					return new APIStatus (api.APIStatusCode, null, new ErrorInfo (api.ErrCode, api.ErrMsg));
				}
			}
			APIStatus status = default(APIStatus);

			//クローゼット情報再取得
			if (rIndex <= 1) {
				status = GetUserDataFromSvr<ModUserClothing, TblUserClothing> ("GetUserClothing", string.Empty);
				if (status.m_State != APIStatusCode.S_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 1);
				}
			}

			//プロフィール情報再取得
			if (rIndex <= 2) {
				status = refreshUserProfile ();
				if (status.m_State != APIStatusCode.S_OK) {
					return new APIStatus (status.m_State, null, status.m_errInfo, 2);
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
			});
	}

}
