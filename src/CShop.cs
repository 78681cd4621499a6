/*
 * Builds shop display lists from local master and user tables, and runs store purchases and
 * in-game purchases as server calls. Each lookup builds a text condition such as "type = 2 and
 * show_flag = 1", queries a table wrapper, copies each row into a CI object and passes the list to
 * a callback before returning. The two purchase methods send JSON through runAsync. A step index,
 * rIndex, lets a run begin at a later step, and later steps refresh the profile and other user
 * tables.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Drasavio;

public class CShop : DataControllerBase {
	/// <summary>
	/// Keeps the Buy response from step 0 of buyGameShopItem so that later steps can return it.
	/// Being static, it is shared by all CShop instances and is replaced on each successful buy.
	/// </summary>
	static APIStatus apiResultStatus;
	// shop.money_type (STONE: ジュエル)
	public enum MONEY_TYPE { STONE = money_type.JEWEL }

	/// <summary>
	/// Created once in the constructor and reused by the lookups. GetShopSetItem and GetPresentData
	/// create their own wrappers instead.
	/// </summary>
	ModMasterShop gameShop;
	ModMasterStore appStore;
	ModMasterItem mstItem;
	ModMasterClothing mstClothing;
	ModMasterFurniture mstFurniture;
	ModUserItem userItem;
	ModUserProfile userProfile;
	ModMasterEvent mstEvent;
	public CShop() {
		gameShop = new ModMasterShop();
		appStore = new ModMasterStore();
		mstItem = new ModMasterItem();
		mstClothing = new ModMasterClothing();
		mstFurniture = new ModMasterFurniture();
		userItem = new ModUserItem();
		userProfile = new ModUserProfile();
		mstEvent = new ModMasterEvent();
	}
	
	/// <summary>
	/// Lists the app store rows whose type and platform both match, skipping null rows.
	/// </summary>
	public void getAppStoreItems(MonoBehaviour ui, int type, int platform, Action<List<CIMstStore>> result) {
		
		var data = new List<CIMstStore>();
		var condition = "type = " + type;
		condition += " AND platform = " + platform;
		var listStore = appStore.FindAll(condition);
		foreach(var store in listStore){
			if(store == null)
				continue;
			var CIMst = new CIMstStore();
			CIMst.SetValues(store);
			data.Add(CIMst);
		}

		result(data);
	}

	/// <summary>
	/// Works in two passes: it first collects the shop rows of the given type, then joins each with
	/// a master row by shop id and copies names and attributes in. Type 6 joins the item master, 2
	/// the furniture master and 1 the clothing master; any other type returns an empty list. Rows
	/// with no matching master record, or whose group does not match, are dropped.
	/// </summary>
	public void getGameShopItems(MonoBehaviour ui, int type,int groupId,int show_flag, Action<List<CIMstShop>> result, int sex = 0) {
		var data = new List<CIMstShop>();

		var condition = "type = " + type;
        // show_flag が指定されている場合は絞ります。0の場合はwebでした表示されて FPのアプリには表示されませんが show_flag が指定されていない場合は 全部表示する 様に変更。
        if (show_flag == 1)
        {
            condition += " and show_flag = 0";
        }
        else if (show_flag == 2)
        {
            condition += " and show_flag = 1";
        }

        var list = gameShop.FindAll(condition);
		foreach(var shop in list){
			if(shop == null)
				continue;
			var cshop = new CIMstShop();
			cshop.SetValues(shop);
			data.Add(cshop);
		}

		List<CIMstShop> returnData = new List<CIMstShop>();
		// A groupId of 0 keeps every item; otherwise effect_type must equal groupId. For example,
		// groupId 3 keeps effect_type 3 and drops 5.
		if(type == 6){
			foreach(var shop in data){
				var item = mstItem.FindByPK(shop.id);
				if(item != null){
					if(groupId == 0 || item.effect_type == groupId){
						shop.name = item.name;
						shop.effect_type = item.effect_type;
						shop.effect_value = item.effect_value;
						shop.description = item.description;
						returnData.Add(shop);
					}
				}
			}
		}
		else if(type == 2){
			foreach(var shop in data){
				var furniture = mstFurniture.FindByPK(shop.id);
				if(furniture != null){
					// Here groupId is compared with the furniture's type, which then overwrites
					// shop.type.
					if(groupId == 0 || furniture.type == groupId){
						shop.name = furniture.name;
						shop.rarity = furniture.rarity;
						shop.sense = furniture.sense;
						shop.type = furniture.type;
						shop.bonus_type = furniture.bonus_type;
						shop.bonus_id = furniture.bonus_id;
						shop.arrival_date = furniture.arrival_date;
					    shop.arrival_date = furniture.arrival_date;
						shop.size_x =furniture.size_x;
						shop.size_y =furniture.size_y;
						returnData.Add(shop);
					}
				}
			}
		}
		else if(type == 1){
			// condition is reused for a clothing query, replacing the shop filter above. Clothing
			// rows are then matched to shop rows by id in memory.
			if(groupId > 0){	//対象IDが設定されている場合は絞込み
				condition = "group_id = " + groupId;
			}else{
				condition = string.Empty;
				// Without a groupId, sex 1 keeps group_id 50 and below, and sex 2 keeps 51 and up.
				// Sex 0 leaves the condition empty.
				if(sex == 1){
					condition += "group_id < " + 51;
				}else if(sex == 2){
					condition += "group_id >= " + 51;
				}
			}
			var ItemList = mstClothing.FindAll(condition);
			foreach(var shop in data){
				// Find returns null when no clothing row with this id passed the query, and that
				// shop entry is then dropped.
				var clothing = ItemList.Find(item => item.id == shop.id);
				if(clothing != null){
					shop.name = clothing.name;
					shop.rarity = clothing.rarity;
					shop.sense = clothing.sense;
					shop.bonus_type = clothing.type;
					shop.bonus_id = clothing.bonus_id;
					shop.arrival_date = clothing.arrival_date;
					shop.arrival_date = clothing.arrival_date;
					shop.group_id = clothing.group_id;
					returnData.Add(shop);
				}
			}
		}

		result(returnData);
	}
    
    /// <summary>
    /// Returns every shop row of Type, without the show_flag filter or master join used by
    /// getGameShopItems.
    /// </summary>
    public void getEventShopItems(MonoBehaviour ui, int EventId, int Type, Action<List<CIMstShop>> result) {
		string condition = "type = " + Type.ToString();

		var retData = new List<CIMstShop>();
		var list = gameShop.FindAll(condition);
		foreach(var shop in list){
			if(shop == null)
				continue;
			var cshop = new CIMstShop();
			cshop.SetValues(shop);
			retData.Add(cshop);
		}
        result(retData);
	}
    
	/// <summary>
	/// EffectType 6 reports the profile's ClothingBox, 7 reports FurnitureBox, and any other value
	/// reports the value of the user item row keyed by Id. When no such row exists, the resulting
	/// NullReferenceException reports 0 instead.
	/// </summary>
	public void getItemCount(MonoBehaviour ui, int Id, int EffectType, Action<int> result) {
        int count = 0;
        try
        {
            if ( EffectType == 6)
            {
                count = userProfile.ClothingBox;
            }
            else if ( EffectType == 7)
            {
                count = userProfile.FurnitureBox;
            }
            else
            {
                Debug.Log("getItemCount : " + Id + " : " + EffectType);
                TblUserItem tblUserItem = userItem.FindByPK(Id);
                count = tblUserItem.value;
            }
            result(count);
        }
        catch (NullReferenceException)
        {
            result(0);
        }
	}
	
	/// <summary>
	/// Any NullReferenceException during lookup or copy reports null. The clothing and furniture
	/// detail methods below follow the same pattern.
	/// </summary>
	public void getItemDetail(MonoBehaviour ui, int id, Action<CIMstItem> result) {
		try{
			var mstItem = this.mstItem.FindByPK(id);
			CIMstItem mstShop = new CIMstItem();
			mstShop.SetValues(mstItem);
			result(mstShop);
			return;
		}
		catch(System.NullReferenceException){
			result(null);
		}
	}

	public void getClothingDetail(MonoBehaviour ui, int id, Action<CIMstClothing> result) {
		try{
			var mstItems = this.mstClothing.FindByPK(id);
			CIMstClothing mstShop = new CIMstClothing();
			mstShop.SetValues(mstItems);
			result(mstShop);
			return;
		}
		catch(System.NullReferenceException){
			result(null);
		}
	}

	public void getFurnitureDetail(MonoBehaviour ui, int id, Action<CIMstFurniture> result) {
		try{
			var mstItems = this.mstFurniture.FindByPK(id);
			CIMstFurniture mstShop = new CIMstFurniture();
			mstShop.SetValues(mstItems);
			result(mstShop);
			return;
		}
		catch(System.NullReferenceException){
			result(null);
		}
	}

	/// <summary>
	/// Receipt and signature are each UTF-8 then Base64 encoded, and makeSignature ties both to the
	/// device UUID. Step 0 calls Purchase and step 1 refreshes the profile. A failure carries its
	/// step index, so a run at rIndex 1 skips the purchase. result gets true only for RET_OK.
	/// </summary>
	public void purchase(MonoBehaviour ui, int storeId, string receipt, string signature, Action<bool> result, UINetworkPopup netWorkPop = null) {

		//b64にエンコード
		Dictionary<string,string> dic = new Dictionary<string, string>();
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(receipt);
		string receipt_b64 = Convert.ToBase64String(bytes);
		string id = string.Format("{0}",storeId);
		dic.Add("store_id", id);
		dic.Add("receipt_data", receipt_b64);

		bytes = System.Text.Encoding.UTF8.GetBytes(signature);
		string signature_b64 = Convert.ToBase64String(bytes);
		dic.Add("receipt_signature", signature_b64);

		var uuid = Utiles.getUUID();
		var user_signature = makeSignature(receipt_b64, signature_b64, uuid);
		dic.Add("user_signature", user_signature);

		string strJson = convertToJson(dic);

		runAsync(ui, (strJson, uiProgress, rIndex) => {
			////////////////////////////////////////
			// 購入（課金）処理
			APIShop apiShop = new APIShop();
			apiShop.SendJson = strJson;
			
			if(rIndex == 0) {
				if(!apiShop.Purchase()) {
					return new APIStatus(apiShop.APIStatusCode, apiShop.ResponseJson, new ErrorInfo(apiShop.ErrCode, apiShop.ErrMsg), rIndex);
				}
			}

			////////////////////////////////////////
			// プロフィール取得
			APIStatus status = new APIStatus();
			if (rIndex <= 1) {
				status = refreshUserProfile();
				if (status.m_State != RETURN_TYPE.RET_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 1);
				}
			}
			
			// On success this is the profile refresh status, not the Purchase response.
			return status;
		},
		strJson,
		(resData) => {
			if (resData.m_State == RETURN_TYPE.RET_OK) {
				result(true);
			}else{
				result(false);
			}
		}, netWorkPop);
	}
	
	/// <summary>
	/// itemList becomes a JSON array of id/value pairs. Step 0 calls Buy and stores its response,
	/// step 1 refreshes the profile, and step 2 refetches only the user tables matching the bought
	/// shop types. On success, the completion handler parses the stored response into one
	/// CIUserShopResultInfo per array element; otherwise it passes null.
	/// </summary>
	public void buyGameShopItem(MonoBehaviour ui, List<DataSet> itemList, Action<List<CIUserShopResultInfo>> result, UINetworkPopup netWorkPop = null) {
		
		//Jsone化
		var retlist = new List<Dictionary<string, int>>();
		foreach(var data in itemList){
			var dic = new Dictionary<string, int>();
			dic.Add("id",data.id);
			dic.Add("value",data.value);
			retlist.Add(dic);
		}
		
		string strJson = convertToJson(retlist);
		// Filled only in step 0 and captured by the lambda, so later steps read the types found
		// there.
		var typeList = new ArrayList();
		runAsync(ui, (strJson, uiProgress, rIndex) => {
			////////////////////////////////////////
			// 購入（一部庫金）処理
			APIShop apiShop = new APIShop();
			apiShop.SendJson = strJson;
			
			if(rIndex == 0) {
				if(apiShop.Buy()) {

					//type取得
					var mstShop = new ModMasterShop();
					// Ids are read back from the sent JSON, and each distinct type is kept once.
					// For example, types 1, 1 and 2 give [1, 2].
					JsonData jsonData = JsonMapper.ToObject(strJson);
					for (int i = 0; i < jsonData.Count; i++) {
						var json = jsonData[i];
						var item = mstShop.FindByPK((int)json["id"]);
						if(!typeList.Contains(item.type))
							typeList.Add(item.type);
					}
					//戻り値用に結果を保持
					apiResultStatus = new APIStatus(apiShop.APIStatusCode, apiShop.ResponseJson, 
					                                new ErrorInfo(apiShop.ErrCode, apiShop.ErrMsg), rIndex);

				}else{
					return new APIStatus(apiShop.APIStatusCode, apiShop.ResponseJson, 
					                     new ErrorInfo(apiShop.ErrCode, apiShop.ErrMsg), rIndex);
				}
			}
			
			////////////////////////////////////////
			// プロフィール取得
			APIStatus status = new APIStatus();
			if (rIndex <= 1) {
				status = refreshUserProfile();
				if (status.m_State != RETURN_TYPE.RET_OK) {
					return new APIStatus(status.m_State, null, status.m_errInfo, 1);
				}
			}
			
			//変更されたデータを取得
			if (rIndex <= 2) {
				foreach(int type in typeList){
					// Clothing and both mission avatar types refetch clothing, item and present
					// refetch items, and the four episode types refetch the album. Other types
					// fetch nothing.
					switch((OBJECT_TYPE)type){
						case OBJECT_TYPE.CLOTHING:
						case OBJECT_TYPE.MISSION_AVATAR_SPECIAL:
						case OBJECT_TYPE.MISSION_AVATAR_NORMAL:
							status = GetUserDataFromSvr<ModUserClothing, TblUserClothing>("GetUserClothing");
							if (status.m_State != RETURN_TYPE.RET_OK) {
								return new APIStatus(status.m_State, null, status.m_errInfo, 2);
							}
							break;
						case OBJECT_TYPE.FURNITURE:
							status = GetUserDataFromSvr<ModUserFurniture, TblUserFurniture>("GetUserFurniture");
							if (status.m_State != RETURN_TYPE.RET_OK) {
								return new APIStatus(status.m_State, null, status.m_errInfo, 2);
							}
							break;
						case OBJECT_TYPE.ITEM:
						case OBJECT_TYPE.PRESENT:{
								status = GetUserDataFromSvr<ModUserItem, TblUserItem>("GetUserItem");
								if (status.m_State != RETURN_TYPE.RET_OK) {
									return new APIStatus(status.m_State, null, status.m_errInfo, 2);
								}
							}
							break;
						case OBJECT_TYPE.EPISODE:
						case OBJECT_TYPE.HAREM_EPISODE:
						case OBJECT_TYPE.SPECIAL_EPISODE_CLEAR:
						case OBJECT_TYPE.SPECIAL_EPISODE_COMP:
							status = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum");
							if (status.m_State != RETURN_TYPE.RET_OK) {
								return new APIStatus(status.m_State, null, status.m_errInfo, 2);
							}
							break;
					}
				}
			}
			
			// A run starting at rIndex 1 or 2 returns the value stored by an earlier step 0.
			return apiResultStatus;
		},
		  strJson,
		  (resData) => {
			if (resData.m_State == RETURN_TYPE.RET_OK) {
				//解析
				List<CIUserShopResultInfo> _list = new List<CIUserShopResultInfo>();
				JsonData jsonData = JsonMapper.ToObject(resData.m_data);
				  
				for (int i = 0; i < jsonData.Count; i++) {
					var json = jsonData[i];
					  
					CIUserShopResultInfo info = new CIUserShopResultInfo();
					info.SetFieldsFromArray(json);
					_list.Add(info);
				}
				  
				result(_list);
			}else{
				result(null);
			}
		}, netWorkPop);
	}

	/// <summary>
	/// Among type 2 events that pass Mathematics.CheckDate, the one with the highest id wins; for
	/// example, passing ids 3 and 7 give id 7's resource_name. The result is null when the list is
	/// null or no event passes, and since MaxId starts at 0, ids of 0 or below are never chosen.
	/// </summary>
	public void GetShopBanner(MonoBehaviour ui, Action<string> result) {
		var condition = "type = " + 2;

		List<MstEvent> list = mstEvent.FindAll(condition);
		if(list == null){
			result(null);
			return;
		}
		int MaxId = 0;
		string resource_name = null;
		list.ForEach(obj =>{
			if(Mathematics.CheckDate(obj.date_from , obj.date_to)){
				if(obj.id > MaxId){
					MaxId = obj.id;
					resource_name = obj.resource_name;
				}
			}
		});
		result(resource_name);
	}
	/// <summary>
	/// Joins receipt, UUID and signature in that order, with the UUID's hyphens removed and letters
	/// lowercased, so "12AB-34CD" becomes "12ab34cd". The MD5 hash of the join is returned as 32
	/// lowercase hex characters.
	/// </summary>
	private string makeSignature(string receipt, string signature, string uuid){
		string _uuid = uuid.Replace("-", string.Empty).ToLower();
		string md5prm = receipt + _uuid + signature;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(md5prm);
		var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(bytes);
		string ret = System.BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
		return ret;
	}

	//入手ショップメニュー開いてすぐに呼ばれる、条件取得
	public void GetShopSetItem(MonoBehaviour ui, int EventId, int ObjectType, int ExtType, Action<List<CIMstShop>> result) {
		ModMasterShop gameShop = new ModMasterShop();
		string condition = "event_id = " + EventId;		
		
		//表示している品薄が対象
		condition += " AND show_flag = 1";
		
		if(ObjectType != 0)
		{
			condition += " And type = " + ObjectType;
		}
		
		if(ExtType != 0)
		{
			condition += " And ext_type = " + ExtType;
		}
		
		List<MstShop> list = gameShop.FindAll(condition);
		
		List<CIMstShop> ReturnData = new List<CIMstShop>();
		
		list.ForEach(obj => {
			CIMstShop data = new CIMstShop();
			data.SetValues(obj);
			

			// GetPresentData calls back before returning, so the name is set before the entry is
			// added.
			GetPresentData(ui, data.id, presentdata => {
				if(presentdata != null){
					data.name = presentdata[0].present_name;
				}
			});
			
			ReturnData.Add(data);
		});

		result(ReturnData);
	}

	/// <summary>
	/// A null or empty lookup gives null rather than an empty list, and GetShopSetItem checks for
	/// that null.
	/// </summary>
	public void GetPresentData(MonoBehaviour ui, int PresentId, Action<List<CIMstPresent>> result){
		ModMasterPresent presentData = new ModMasterPresent();

		List<MstPresent> list = presentData.FindAllById(PresentId);
		if(list == null){
			result(null);
			return ;
		}
		if(list.Count == 0){
			result(null);
			return ;
		}

		List<CIMstPresent> ReturnData = new List<CIMstPresent>();
		
		list.ForEach(obj => {
			CIMstPresent data = new CIMstPresent();
			data.SetValues(obj);
			ReturnData.Add(data);
		});
		result(ReturnData);
		return ;
	}
}
