/*
 * Handles the user's items: listing owned items with master data merged in, using an item on the
 * server and refreshing the tables its effect changes, checking whether a recovery item would pass
 * a vitality cap, and counting one item. Only useItem talks to the server, through runAsync with a
 * staged worker whose rIndex lets a retry skip refresh stages that already succeeded. The other
 * methods read local data, and the two models built in the constructor are shared by the methods
 * that read items.
 */
using System;
using System.Collections.Generic;
using Core.Base;
using LitJson;
using UnityEngine;


public class CItem : DataControllerBase
{


//--------------------------------------------------------------
#region メンバー変数


	// Modelインスタンス;
	private ModUserItem modUserItem;
	private ModMasterItem modMasterItem;


#endregion

//--------------------------------------------------------------
#region 初期化


	public CItem()
	{
		modUserItem = new ModUserItem();
		modMasterItem = new ModMasterItem();
	}


#endregion


//--------------------------------------------------------------
#region メンバー関数


	/// <summary>
	/// ユーザアイテム情報取得処理;
	/// </summary>
	public void getUserItems(MonoBehaviour ui, System.Action<List<CIUserItem>> result)
	{
		string orderColumn = "create_time";
		string queryWhere = "value > 0";// 0より大きいもののみ取得;
		List<TblUserItem> dataSet = modUserItem.FindAll(queryWhere, orderColumn, "DESC");


		// CIUserItemクラスへデータをコピーを行う;
		List<CIUserItem> returnDatas = new List<CIUserItem>();
		// A NullReferenceException while copying, such as from a null dataSet, ends the call with
		// result(null) instead of a list.
		try {
			foreach (TblUserItem setValue in dataSet)
			{
				CIUserItem data = new CIUserItem();
				data.SetValues(setValue);
				returnDatas.Add( data );
			}
		}
		catch (NullReferenceException){
			result( null );
			return;
		}


		// アイテムマスターを取得し、nameを取得;
		returnDatas.ForEach( delegate(CIUserItem obj)
		{
			// The master row is found by the item's id and its values are copied onto the same
			// object; items without a master row keep only their user data.
			MstItem masterItem = modMasterItem.FindByPK( obj.id );
			if( masterItem != null ) {
				obj.SetValues( masterItem );
			}
		});


        result(returnDatas);        
	}

	/// <summary>
	/// アイテム実行処理;
	/// </summary>
	public void useItem(MonoBehaviour ui, int item_id, Constants.ITEM_EFECT_TYPE effect_type, int value, int character_id , System.Action<bool> result)
	{
		// Item ids above 100 carry the event the player is currently entered in; ids up to 100
		// send event id 0.
		int eventId = 0;
		// 即時ストーリーチケット以外はイベントIDを追加;
		if( item_id > 100 ) eventId = CachedMonoSingleton<EventManager>.instance.NowEntryEvent;

		// The request object is wrapped in a list, so the body is a one-element JSON array rather
		// than a bare object.
		var sendValues = new List<Dictionary<string,int>>();
		var sendValueSet = new Dictionary<string,int>();
		sendValueSet.Add("event_id", eventId);
		sendValueSet.Add("id", item_id);
		sendValueSet.Add("type", (int)effect_type);
		sendValueSet.Add("character_id", character_id );
		sendValueSet.Add( "value", value );
		sendValues.Add(sendValueSet);
		string sendJson = convertToJson(sendValues);


		// 非同期　処理開始;
		runAsync(ui, 
			delegate(string strJson, System.Action<float> uiProgress, int rIndex) //APIFuncを定義;
			{
				// アイテム使用APIの実行;
				APIItem itemApi = new APIItem();
				itemApi.SendJson = strJson;
				// The use call is not gated by rIndex, so it runs on every attempt, retries
				// included; on failure it returns stage 0 with no data.
				if(! itemApi.UseItem() )
				{
					return new APIStatus( 
						//		サーバからの戻り値に含まれるステータスを格納;
						itemApi.APIStatusCode,
						//		呼び出し元に渡す値，ここでは使用しない;
						null,
						//		サーバからの戻り値にエラーが格納されている場合は、エラーコードを返す;
						new ErrorInfo(itemApi.ErrCode, itemApi.ErrMsg),
						//		actionId;
						0
					);
				}


				// ユーザ情報再取得;
				APIStatus resData;
				// The default status gives the final return a value even when rIndex skips every
				// stage. Stage N runs only when rIndex <= N and reports N on failure; with rIndex
				// 2 the item refresh is skipped and the album refresh runs.
				resData = new APIStatus();

				// rIndex <= 1 でリトライでもう一度実行;
				if (rIndex <= 1) {
					resData = GetUserDataFromSvr<ModUserItem, TblUserItem>("GetUserItem", string.Empty );
					if (resData.m_State != Constants.STATE.STATE_OK) {
						return new APIStatus( resData.m_State, null, resData.m_errInfo, 1);
					}
				}

				// ユーザ情報再取得;
				if (rIndex <= 2) {
					resData = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum", string.Empty );
					if (resData.m_State != Constants.STATE.STATE_OK) {
						return new APIStatus( resData.m_State, null, resData.m_errInfo, 2);
					}
				}
	                
				// Stage 3, and for some types stage 4, refreshes what the effect changes: vitality
				// and box items refresh the profile, favorability and game point items the
				// character table, talk point items talk points and album, and event items the
				// event tables. Other types add no stage.
				switch (effect_type)
				{
				case Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY:
				case Constants.ITEM_EFECT_TYPE.RECOVER_GAME_VITALITY:
				case Constants.ITEM_EFECT_TYPE.EXTEND_CLOTHING_BOX:
				case Constants.ITEM_EFECT_TYPE.EXTEND_INTERIOR_BOX:
				case Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY:
					if( rIndex <= 3 ) {
						resData = refreshUserProfile();
						if (resData.m_State != Constants.STATE.STATE_OK) {
							return new APIStatus( resData.m_State, null, resData.m_errInfo, 3);
						}
					}
					break;
				case Constants.ITEM_EFECT_TYPE.UP_FAVORABILITY:
				case Constants.ITEM_EFECT_TYPE.UP_GAME_TPTAL_POINT:
					if (rIndex <= 3) {
						resData = GetUserDataFromSvr<ModUserCharacter, TblUserCharacter>("GetUserCharacter", string.Empty );
						if (resData.m_State != Constants.STATE.STATE_OK) {
							return new APIStatus( resData.m_State, null, resData.m_errInfo, 3);
						}
					}
					break;
				case Constants.ITEM_EFECT_TYPE.UP_TALK_POINT:
					if (rIndex <= 3) {
						resData = GetUserDataFromSvr<ModUserTalkPoint, TblUserTalkPoint>("GetUserTalkPoint", string.Empty );
						if (resData.m_State != Constants.STATE.STATE_OK) {
							return new APIStatus( resData.m_State, null, resData.m_errInfo, 3);
						}
					}
					// ユーザ情報再取得;
					if (rIndex <= 4) {
						resData = GetUserDataFromSvr<ModUserAlbum, TblUserAlbum>("GetUserAlbum", string.Empty );
						if (resData.m_State != Constants.STATE.STATE_OK) {
							return new APIStatus( resData.m_State, null, resData.m_errInfo, 4);
						}
					}
					break;
				case Constants.ITEM_EFECT_TYPE.RECOVER_EVENT_GAME_VITALITY:
					if (rIndex <= 3) {
						resData = GetUserDataFromSvr<ModUserEvent, TblUserEvent>("GetUserEvent", string.Empty );
						if (resData.m_State != Constants.STATE.STATE_OK) {
							return new APIStatus( resData.m_State, null, resData.m_errInfo, 3);
						}
					}
					break;
				case Constants.ITEM_EFECT_TYPE.UP_GAME_TPTAL_POINT_EVENT:
					if (rIndex <= 3) {
				    	resData = GetUserDataFromSvr<ModUserEvent, TblUserEvent>("GetUserEvent", string.Empty );
				   		if (resData.m_State != Constants.STATE.STATE_OK) {
				       		return new APIStatus( resData.m_State, null, resData.m_errInfo, 3);
				   		}
			    	}
				    if (rIndex <= 4) {
				    	resData = GetUserDataFromSvr<ModUserCharacterEvent, TblUserCharacterEvent>("GetUserCharacterEvent", string.Empty );
				    	if (resData.m_State != Constants.STATE.STATE_OK) {
				        	return new APIStatus( resData.m_State, null, resData.m_errInfo, 4);
				    	}
				    }
					break;
				}

				// Returns the status of the last stage that ran, or the default status if none
				// ran; the completion callback reports true only for STATE_OK.
				return resData;
			},
			sendJson,
			delegate(APIStatus s) 
			{
				if( s.m_State == Constants.STATE.STATE_OK ) { result( true ); } 
				else { result( false ); }
			},
			null,     // Retry確認ポップアップ用UINetworkPopup;
			0         // actionId;
		);


	}
	
	/// <summary>
	/// 食べ物アイテムのバリューチェック;
	/// </summary>
	public bool CheckVital( Constants.ITEM_EFECT_TYPE effect_type, bool PopUpFlg = false, System.Action BeforePopAction = null, System.Action<int, int> SetStatus = null)
	{
		// Returns true when the chosen vitality is already at 5 or more, meaning the item may not
		// be used. Only story, talk and game recovery are checked, and only once DataStorage is
		// initialized; every other case returns false.
		bool IsFalse = false;
		string CheckName = null;
		int CurrentValue = 0;

		var profile = new ModUserProfile();
		if( CachedMonoSingleton<DataStorage>.instance.IsInit )
		{
			switch( effect_type )
			{
			case Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY:
				CurrentValue = DataCommon.getStoryCurrentData( profile.StoryVitality, profile.StoryVitalityUpdate );
                // SetStatus receives the room left below 5 and the current value: a current value
                // of 3 gives (2, 3).
                if( SetStatus != null ) { SetStatus( 5-CurrentValue, CurrentValue ); }
				if( CurrentValue >= 5 ){ IsFalse=true; }
                CheckName = "現在のストーリーチケット数";
				break;
			case Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY:
				// The talk and game helpers return arrays, and element 0 is taken as the current
				// value.
				CurrentValue = DataCommon.getTalkCurrentData( profile.TalkVitality, profile.TalkVitalityUpdate )[0];
				if( SetStatus != null ) { SetStatus( 5-CurrentValue, CurrentValue ); }
				if( CurrentValue >= 5 ){ IsFalse=true; }
				CheckName = "現在のTalk体力";
				break;
			case Constants.ITEM_EFECT_TYPE.RECOVER_GAME_VITALITY:
				CurrentValue = DataCommon.getGameCurrentData( profile.GameVitality, profile.GameVitalityUpdate )[0];
				if( SetStatus != null ) { SetStatus( 5-CurrentValue, CurrentValue ); }
				if( CurrentValue >= 5 ){ IsFalse=true; }
				CheckName = "現在のGame体力";
				break;
			}
		}

        // BeforePopAction runs whenever the cap is reached, even when PopUpFlg is false and no
        // popup opens.
        if (IsFalse) {
            if( BeforePopAction != null ) { BeforePopAction(); }

			if( PopUpFlg ) {
				UIPopupWindow.OpenTemplate(
					UIPopupWindow.Type.CLOSE,
					"アイテム使用エラー",
					string.Format("{0}は最大のため、アイテムの使用はできません。", CheckName),
					null,
					null,
					null);
			}
            
        }

        return IsFalse;
    }

	/// <summary>
	/// 個数取得;
	/// </summary>
	public void countItem(MonoBehaviour ui, int itemId, System.Action<int> result)
	{
		try
		{
			// A missing row leaves dataSet null, and the resulting NullReferenceException is
			// turned into a count of 0.
			TblUserItem dataSet = modUserItem.FindByPK(itemId);
			result( dataSet.value );
		}
		catch (NullReferenceException)
		{
			result( 0 );
		}
	}

#endregion
}
