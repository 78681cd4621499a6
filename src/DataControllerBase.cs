/*
 * Runs server API calls on a background thread with progress, retry and error popups, and copies
 * server responses into local model tables. runAsync hands an APIFunc to thread, which calls it
 * off the main thread and switches to the Unity thread for every popup call. It loops while the
 * returned state is not NONE and, unless it ends early, reports through the popup,
 * ControllerErrorFunction and the endAction callback. The Svr helpers pick an API method by name
 * through reflection and, on success, empty and refill a model type through its DeleteAll, AddAll
 * or Add methods. The GetMaster methods read stored rows back and convert each one with SetValues,
 * while convertToJson builds JSON request bodies.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using CielaSpike;
using System.Collections.Generic;
using UniRx;


/// <summary>
/// Each instance keeps its own last error in ApiResult, while ThreadBlocker is static and therefore
/// shared by every controller.
/// </summary>
public abstract class DataControllerBase
{
	protected DataControllerBase()
	{
	}

	#region Properties static

	//スレッド中ブロックしていたらtrueにする、falseでブロック解除
	public static bool ThreadBlocker = false;
	#endregion

	#region Properties

	/// <summary>
	/// Overwritten after every attempt inside thread, failed ones included, so ApiResult reports
	/// only the most recent attempt; it starts as new ErrorInfo(), i.e. code 0 and a null message.
	/// </summary>
	private ErrorInfo mErrInfo = new ErrorInfo();
	public ErrorInfo ApiResult { get{ return mErrInfo;} }

	#endregion

	#region Functions
	
	public struct ErrorInfo
	{
		public int	errorCode;
		public string	errorMsg;
		
		/// <summary>
		/// A call with no arguments, as in new ErrorInfo(), does not reach this constructor because
		/// C# uses the struct's default one instead, so errorMsg is null there rather than empty;
		/// ErrorInfo(5) gives code 5 and an empty message.
		/// </summary>
		public ErrorInfo(int code = 0, string msg = "") {
			errorCode = code;
			errorMsg = msg;
		}
	}
	
	/// <summary>
	/// Result of one APIFunc attempt: m_State drives thread's retry logic, m_data carries response
	/// JSON where the producer sets it, and m_errInfo is copied into ApiResult.
	/// </summary>
	public struct APIStatus
	{
		/// <summary>
		/// All three names equal API_RESPONSE_CODE.NONE, the one state that thread and
		/// downloadUserProfile treat as success.
		/// </summary>
		public const API_RESPONSE_CODE Success = API_RESPONSE_CODE.NONE, OK = API_RESPONSE_CODE.NONE;
		public static class State { public const API_RESPONSE_CODE SUCCESS = API_RESPONSE_CODE.NONE; }
		public API_RESPONSE_CODE	m_State;
		public string		m_data;
		public ErrorInfo	m_errInfo;
		/// <summary>
		/// Set by an APIFunc on failure; thread passes it back as the RetryIndex of the next
		/// attempt.
		/// </summary>
		public int			m_retryIndex;
		
		public APIStatus(API_RESPONSE_CODE state = API_RESPONSE_CODE.NONE, string data = null, ErrorInfo error = new ErrorInfo(), int retryIndex = 0)
		{
			m_State = state;
			m_data = data;
			m_errInfo = error;
			m_retryIndex = retryIndex;
		}
	}

	/// <summary>
	/// Called on a background thread by thread; values given to the progress callback are forwarded
	/// to the popup, and the returned state decides whether thread retries, stops or finishes.
	/// </summary>
	public delegate APIStatus APIFunc(string sendData = null, Action<float> uiProgress = null, int RetryIndex = 0);

	/// <summary>
	/// Returns at once; the work runs as a CielaSpike async coroutine started on ui, so ui must
	/// stay active for it to progress, and endAction, if given, is called later on the Unity
	/// thread.
	/// </summary>
	public void runAsync(MonoBehaviour ui, APIFunc func, string sendData, Action<APIStatus> endAction = null, UINetworkPopup uiPopup = null, int RetryIndex = 0)
	{
		ui.StartCoroutineAsync(thread(func, sendData, endAction, uiPopup));
	}

	/// <summary>
	/// Each Ninja.JumpToUnity/JumpBack pair moves between the main thread, where popup calls and
	/// the UniRx subscription happen, and the worker thread, where func and the retry wait run. The
	/// do-while repeats func until it returns NONE, unless a state case below breaks out or ends
	/// the coroutine.
	/// </summary>
	IEnumerator thread(APIFunc func, string sendData, Action<APIStatus> endAction, UINetworkPopup uiPopup = null)
	{
		//スレッド中止用物理フレーム分待ち
		yield return 0;

		// Only logs a warning when another call already holds the flag; execution continues either
		// way.
		if (ThreadBlocker == true)
		{
			yield return Ninja.JumpToUnity;
			Debug.LogWarning("多重スレッド検出");
			yield return Ninja.JumpBack;
		}

		yield return Ninja.JumpToUnity;

		// Without a caller popup a fresh UINetworkPopup is used, so the popup calls below never
		// see null.
		if(uiPopup == null)
			uiPopup = new UINetworkPopup();

		APIStatus backData = new APIStatus();

		IDisposable rx = null;

		// The first attempt gets 0; later attempts get whatever m_retryIndex the previous failure
		// returned.
		int retryIndex = 0;

		do
		{
			// Held from here until func returns; the break paths below clear it again.
			ThreadBlocker = true;

			//通信中処理
			yield return Ninja.JumpToUnity;
			uiPopup.OnNetworkConnectionStart();

			// Each retry builds a new progress pipeline, so the previous attempt's one is disposed
			// first to stop it updating the popup.
			if (rx != null)
				rx.Dispose();

			// func writes ChangeProgress.Value from the worker thread; ObserveEveryValueChanged
			// polls it once per frame and the subscription forwards each change to
			// uiPopup.ChangeProgress.
			var ChangeProgress = new ReactiveProperty<float>(0.0f);

			var progressProperty = ChangeProgress.ObserveEveryValueChanged(x => x.Value)
				.ToReadOnlyReactiveProperty();
			rx = new CompositeDisposable(progressProperty, progressProperty
					.Subscribe(x =>
			           {
				uiPopup.ChangeProgress(x);
			}));
			// Back on the worker thread so a blocking func does not stall the Unity thread.
			yield return Ninja.JumpBack;

			//スレッドスタート
			backData = func(sendData, val=>{ ChangeProgress.Value = val;}, retryIndex);

			//スレッドロック解除
			ThreadBlocker = false;

			mErrInfo = backData.m_errInfo;

			//リトライ確認
			if(backData.m_State != API_RESPONSE_CODE.NONE)
			{
				bool loop = true;
				// Example: a TIMEOUT result with m_retryIndex 2 makes the next func call receive
				// 2.
				retryIndex = backData.m_retryIndex;
				yield return Ninja.JumpToUnity;

				var TaskBreakFlag = false;
				var BreakFlag = false;

				// Clearing loop alone ends the wait; the do-while condition still sees a failed
				// state, so func runs again.
				var RetryAction = new Action(() => {
					loop = false;
				});

				// Also sets BreakFlag, which leaves the do-while with the failed result, so it
				// goes on to the error check and endAction.
				var NextAction = new Action(() => {
					loop = false;
					BreakFlag = true;
				});

				switch(backData.m_State)
				{
				// Both this and TIMEOUT only offer a retry; taking it re-runs func.
				case API_RESPONSE_CODE.API_LOCKED:
					// API実行中
					uiPopup.OnAPIRequestRetryError(RetryAction);
					break;
				case API_RESPONSE_CODE.TIMEOUT:
					// タイムアウト
					uiPopup.OnAPIRequestRetryError(RetryAction);
					break;

				// SERVER_ERROR, MAINTENANCE_MODE, BLOCKED_USER and APP_UPDATE pass no action that
				// clears loop, and neither does any unlisted state, so for these the wait loop
				// below is left running.
				case API_RESPONSE_CODE.SERVER_ERROR:
					// サーバー側エラー
					uiPopup.OnAPIRequestErrorGoTitle();
					break;

				// The popup gets both actions: RetryAction re-runs func, NextAction stops and
				// reports the error.
				case API_RESPONSE_CODE.API_ERROR:
					// サーバー側エラー
					uiPopup.OnAPIError(backData.m_errInfo, RetryAction, NextAction);
					break;

				case API_RESPONSE_CODE.MAINTENANCE_MODE:
					// メンテナンス中
					uiPopup.OnAPIMaintenance(backData.m_errInfo);

					break;
				case API_RESPONSE_CODE.BLOCKED_USER:
					// アカウントブロック
					uiPopup.OnAPIBlockedUser(backData.m_errInfo);
					break;
				case API_RESPONSE_CODE.APP_UPDATE:
					// クライアントアプリケーションのアップデート必要
					uiPopup.OnAPIRequestErrorGoPlatformShop(backData.m_errInfo);
					break;
				// Sets the flag and ends the coroutine at once via yield break, so
				// OnNetworkConnectionEnd, rx.Dispose, the error check and endAction are all
				// skipped.
				case API_RESPONSE_CODE.NEW_RESOURCE:
					// 新しいリソースがある場合
					Utiles.setNewResourcesFlag(1);
					TaskBreakFlag = true;
					loop = false;
					break;
				// This case and LOGIN_BONUS set their flag and leave the retry loop without a
				// popup, so the call ends as a failure that still reaches the error check and
				// endAction.
				case API_RESPONSE_CODE.NEW_INFORMATION:

					Utiles.setNewInfoFlag(1);
					BreakFlag = true;
					loop = false;

					break;
				case API_RESPONSE_CODE.LOGIN_BONUS:
								Utiles.setLoginBonusFlag(1);
								BreakFlag = true;
								loop = false;
					break;
				}

				yield return Ninja.JumpBack;

				// Polled on the worker thread once per frame until a popup action or a flag case
				// above clears loop.
				while(loop)
				{
					//物理フレーム分待ち
					yield return 0;
				}

				if (TaskBreakFlag){
					ThreadBlocker = false;
					yield break;
				}

				if (BreakFlag){
					ThreadBlocker = false;
					break;
				}
			}
		}
		//非同期処理成功でループ抜ける
		//0:成功, 0以外: 失敗
		while(backData.m_State != API_RESPONSE_CODE.NONE);

		// Reached on success or after BreakFlag; closes the popup and disposes the last progress
		// subscription on the Unity thread.
		yield return Ninja.JumpToUnity;
		uiPopup.OnNetworkConnectionEnd();
		rx.Dispose();

		// Only BreakFlag exits arrive here with a failed state, and their code and message go to
		// the shared error handler before endAction runs.
		if (backData.m_State != API_RESPONSE_CODE.NONE)
		{
			//リザルトがエラーだったら各サーバーエラー処理を実行
			Core.Base.MonoSingleton<ControllerErrorFunction>.instance.Check(backData.m_errInfo.errorCode, backData.m_errInfo.errorMsg);
		}

		// Receives the full APIStatus, so callers can inspect m_State and m_data themselves.
		if(endAction != null)
			endAction(backData);

		yield return Ninja.JumpBack;

		yield break;
	}

	/// <summary>
	/// プロフィール取得
	/// </summary>
	/// <param name="ui">User interface.</param>
	public void downloadUserProfile(MonoBehaviour ui, Action<bool> result, UINetworkPopup networkPop = null)
	{
		// Sent as sendData, but the lambda below ignores all three of its arguments.
		string json = string.Empty;

		//UIオーナー
		var owner = ui;

		//デリゲートインスタンス作成
		APIFunc di = ((string x, Action<float> uiProgress, int rIndex) =>
			{
				APIUser api = new APIUser();

				// The profile is stored locally only when GetProfile reports true; the status is
				// built either way.
				if (api.GetProfile())
				{
					ModUserProfile mup = new ModUserProfile();
					JsonData dicUserProfile = JsonMapper.ToObject(api.ResponseJson);
					TblUserProfile userprofile = new TblUserProfile();
					userprofile.SetFieldsFromArray(dicUserProfile);
					mup.Save(userprofile);
				}
				
				// m_data is left null, so the endAction here sees only the state and error.
				return new APIStatus(api.APIStatusCode, null, new ErrorInfo(api.ErrCode, api.ErrMsg));
			});
		
		//非同期通信開始
		runAsync(owner, di, json
		         , s => {
			//戻り値が成功ならコール
			if(s.m_State == API_RESPONSE_CODE.NONE)
			{
				// result runs only if thread reaches endAction: true for NONE, false after a
				// BreakFlag exit, and not at all after NEW_RESOURCE.
				result(true);
			}
			else
			{
				result(false);
			}
		}, networkPop);

		return;
	}

	/// <summary>
	/// Same fetch-and-save as the lambda in downloadUserProfile but run on the caller's thread; it
	/// also stores the first and last name through Utiles.setUserName, and m_data carries the raw
	/// profile JSON.
	/// </summary>
	protected APIStatus refreshUserProfile()
	{
		APIUser api = new APIUser();

		if (api.GetProfile())
		{
			ModUserProfile mup = new ModUserProfile();
			JsonData dicUserProfile = JsonMapper.ToObject(api.ResponseJson);
			TblUserProfile userprofile = new TblUserProfile();
			userprofile.SetFieldsFromArray(dicUserProfile);
			mup.Save(userprofile);

			Utiles.setUserName(userprofile.first_name, userprofile.last_name);
		}
		
		return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
	}


	/// <summary>
	/// methodName must name a public parameterless bool method of APIMaster, since it is found with
	/// GetMethod and invoked with no arguments; if none matches, GetMethod returns null and Invoke
	/// throws. On success T1's rows are replaced; on failure T1 is untouched and the status still
	/// returns.
	/// </summary>
	protected APIStatus GetMasterDataFromSvr<T1,T2>(string methodName, string strJson = "") 
		where T1 : new() where T2 : new()
		
	{
		APIMaster api = new APIMaster();

		api.SendJson = strJson;
		
		Type t = api.GetType();
		System.Reflection.MethodInfo Methodinfo = t.GetMethod(methodName);

		//API処理実行
		if (((bool)Methodinfo.Invoke(api, null)))
		{
			//Model生成
			T1 mst = new T1();
			
			//全件削除
			var RemoveAll = mst.GetType().GetMethod(@"DeleteAll");
			// DeleteAll is passed one null argument, so T1 must declare it with exactly one
			// parameter.
			RemoveAll.Invoke(mst, new object[] {null});


			// The whole parsed response, not row by row, is handed to T1's AddAll.
			JsonData master = LitJson.JsonMapper.ToObject(api.ResponseJson);
			var SetFieldFromArray = mst.GetType().GetMethod(@"AddAll");
			SetFieldFromArray.Invoke(mst, new object[] {master});
		}

		return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
	}

	/// <summary>
	/// Same name-based call as GetMasterDataFromSvr but on APIUser; the response is read as a JSON
	/// array, each element becomes a T2 through SetFieldsFromArray, and the rows go into T1 after
	/// its DeleteAll. Failed calls leave T1 untouched and still return the status.
	/// </summary>
	protected APIStatus GetUserDataFromSvr<T1,T2>(string methodName, string strJson = "") 
		where T1 : new() where T2 : new()
		
	{
		APIUser api = new APIUser();
		api.SendJson = strJson;
		
		Type t = api.GetType();
		System.Reflection.MethodInfo Methodinfo = t.GetMethod(methodName);

		//API処理実行
		if (((bool)Methodinfo.Invoke(api, null)))
		{
			//Model生成
			T1 mst = new T1();
			T2 tblST = new T2();
			var AllTbls = new List<T2>();

			//全件削除
			var RemoveAll = mst.GetType().GetMethod(@"DeleteAll");
			RemoveAll.Invoke(mst, new object[] {null});

			JsonData master = LitJson.JsonMapper.ToObject(api.ResponseJson);

			// With an empty array the model is still emptied and, except for gacha history, AddAll
			// receives an empty list.
			for (int i=0; i < master.Count; i++)
			{
				var presentData = master[i];
				
				//レコード数分のデータ配列を生成してマスターデータに入れる
				var setData = tblST.GetType().GetMethod(@"SetFieldsFromArray");
				setData.Invoke(tblST, new object[] {presentData});

				// For GetUserGachaHistory each row goes to T1's Add as soon as it is filled; every
				// other method collects rows and inserts them in one AddAll call below.
				if(methodName == "GetUserGachaHistory")
				{
					//ガチャ履歴取得は一件ずつ追加
					var insertData = mst.GetType().GetMethod(@"Add");
					insertData.Invoke(mst, new object[] {tblST});
				}
				else
				{
					//リストにアペンド
					AllTbls.Add(tblST);
				}
				
				// A fresh T2 per element keeps each stored row a separate object instead of one
				// instance refilled.
				tblST = new T2();
			}

			if(methodName != "GetUserGachaHistory")
			{
				//全件Modelに挿入
				var AddAll = mst.GetType().GetMethod(@"AddAll");
				AddAll.Invoke(mst, new object[] {AllTbls});
			}
		}

		return new APIStatus(api.APIStatusCode, api.ResponseJson, new ErrorInfo(api.ErrCode, api.ErrMsg));
	}

	/// <summary>
	/// TResult must have a public method named SetValues taking one argument, invoked once per
	/// item; the output keeps input order and is empty for an empty list.
	/// </summary>
	public static List<TResult> SetValues<TResult, T>(List<T> dataList)
		where TResult : new()
	{
		var Results = new List<TResult>();

		foreach(var data in dataList)
		{
			TResult temp = new TResult();
			
			//任意のSetValuesをコール
			var func = temp.GetType().GetMethod(@"SetValues");
			func.Invoke(temp, new object[] { data });
			
			Results.Add(temp);
		}

		return Results;
	}

	#endregion

	#region Virtual Function

	/// <summary>
	/// Like each GetMaster method below, reads stored rows matching the optional where filter from
	/// the local model and converts each with SetValues.
	/// </summary>
	public static List<CIMstCharacter> GetMasterCharacter(MonoBehaviour ui, string where = null)
	{
		ModMasterCharacter ms = new ModMasterCharacter();
		var pms = ms.FindAll(where);
		return SetValues<CIMstCharacter, MstCharacter>(pms);
	}

	public static List<CIMstClothing> GetMasterClothing(MonoBehaviour ui, string where = null)
	{
		ModMasterClothing ms = new ModMasterClothing();
		var pms = ms.FindAll(where);
		return SetValues<CIMstClothing, MstClothing>(pms);
	}

	public static List<CIMstEpisode> GetMasterEpisode(string where = null)
	{
		ModMasterEpisode ms = new ModMasterEpisode();
		var pms = ms.FindAll(where);
		return SetValues<CIMstEpisode, MstEpisode>(pms);
	}

	public static List<CIMstEvent> GetMasterEvent(MonoBehaviour ui, string where = null)
	{
		ModMasterEvent ms = new ModMasterEvent();
		var pms = ms.FindAll(where);
		return SetValues<CIMstEvent, MstEvent>(pms);
	}

	public static List<CIMstFirstName> GetMasterFirstName(MonoBehaviour ui, string where = null)
	{
		ModMasterFirstName ms = new ModMasterFirstName();
		var pms = ms.FindAll(where);
		return SetValues<CIMstFirstName, MstFirstName>(pms);
	}

	public static List<CIMstFurniture> GetMasterFurniture(MonoBehaviour ui, string where = null)
	{
		ModMasterFurniture ms = new ModMasterFurniture();
		var pms = ms.FindAll(where);
		return SetValues<CIMstFurniture, MstFurniture>(pms);
	}

	public static List<CIMstGacha> GetMasterGacha(MonoBehaviour ui, string where = null)
	{
		ModMasterGacha ms = new ModMasterGacha();
		var pms = ms.FindAll(where);
		return SetValues<CIMstGacha, MstGacha>(pms);
	}

	public static List<CIMstGachaBonus> GetMasterGachaBonus(MonoBehaviour ui, string where = null)
	{
		ModMasterGachaBonus ms = new ModMasterGachaBonus();
		var pms = ms.FindAll(where);
		return SetValues<CIMstGachaBonus, MstGachaBonus>(pms);
	}

	public static List<CIMstGachaReward> GetMasterGachaReward(MonoBehaviour ui, string where = null)
	{
		ModMasterGachaReward ms = new ModMasterGachaReward();
		var pms = ms.FindAll(where);
		return SetValues<CIMstGachaReward, MstGachaReward>(pms);
	}

	public static List<CIMstGameAppellation> GetMasterGameAppellation(MonoBehaviour ui, string where = null)
	{
		ModMasterGameAppellation ms = new ModMasterGameAppellation();
		var pms = ms.FindAll(where);
		
		return SetValues<CIMstGameAppellation, MstGameAppellation>(pms); ;
	}

	public static List<CIMstGameRankReward> GetMasterGameRankReward(MonoBehaviour ui, string where = null)
	{
		ModMasterGameRankReward ms = new ModMasterGameRankReward();
		var pms = ms.FindAll(where);

		return SetValues<CIMstGameRankReward, MstGameRankReward>(pms);
	}

	public static List<CIMstInformation> GetMasterInformation(MonoBehaviour ui, string where = null)
	{
		ModMasterInformation ms = new ModMasterInformation();
		// The only lookup in this class that sets FindAll's further arguments.
		var pms = ms.FindAll(where, null, "ASC");

		return SetValues<CIMstInformation, MstInformation>(pms);
	}

	public static List<CIMstInvitation> GetMasterInvitation(MonoBehaviour ui, string where = null)
	{
		ModMasterInvitation ms = new ModMasterInvitation();
		var pms = ms.FindAll(where);

		return SetValues<CIMstInvitation, MstInvitation>(pms);
	}

	public static List<CIMstItem> GetMasterItem(MonoBehaviour ui, string where = null)
	{
		ModMasterItem ms = new ModMasterItem();
        var pms = ms.FindAll(where);
		return SetValues<CIMstItem, MstItem>(pms);
	}

	public static List<CIMstLastName> GetMasterLastName(MonoBehaviour ui, string where = null)
	{
		ModMasterLastName ms = new ModMasterLastName();
        var pms = ms.FindAll(where);

		return SetValues<CIMstLastName, MstLastName>(pms);
	}

	public static List<CIMstLogin> GetMasterLogin(MonoBehaviour ui, string where = null)
	{
		ModMasterLogin ms = new ModMasterLogin();
        var pms = ms.FindAll(where);

		return SetValues<CIMstLogin, MstLogin>(pms);
	}

	public static List<CIMstPresent> GetMasterPresent(MonoBehaviour ui, string where = null)
	{
		ModMasterPresent ms = new ModMasterPresent();
        var pms = ms.FindAll(where);

		return SetValues<CIMstPresent, MstPresent>(pms);
	}

	public static List<CIMstReward> GetMasterReward(MonoBehaviour ui, string where = null)
	{
		ModMasterReward ms = new ModMasterReward();
        var pms = ms.FindAll(where);

		return SetValues<CIMstReward, MstReward>(pms);
	}

	public static List<CIMstResource> GetMasterResource(MonoBehaviour ui, string where = null)
	{
		ModMasterResource ms = new ModMasterResource();
		var pms = ms.FindAll(where);
		return SetValues<CIMstResource, MstResource>(pms);
	}

	public static List<CIMstScenarioInfo> GetMasterScenarioInfo(MonoBehaviour ui, string where = null)
	{
		ModMasterScenarioInfo ms = new ModMasterScenarioInfo();
		var pms = ms.FindAll(where);
		return SetValues<CIMstScenarioInfo, MstScenarioInfo>(pms);
	}

    /// <summary>
    /// Unlike its neighbours this is an instance method, so it is called on a controller object
    /// rather than the class.
    /// </summary>
    public List<CIMstShop> GetMasterShop(MonoBehaviour ui, string where = null)
	{
        ModMasterShop ms = new ModMasterShop();
        var pms = ms.FindAll(where);
        return SetValues<CIMstShop, MstShop>(pms);
    }

	public static List<CIMstStill> GetMasterStill(MonoBehaviour ui, string where = null)
	{
		ModMasterStill ms = new ModMasterStill();
		var pms = ms.FindAll(where);
		return SetValues<CIMstStill, MstStill>(pms);
	}

	public static List<CIMstStore> GetMasterStore(MonoBehaviour ui, string where = null)
	{
        ModMasterStore ms = new ModMasterStore();
        var pms = ms.FindAll(where);
        return SetValues<CIMstStore, MstStore>(pms);
    }

	public static List<CIMstTalk> GetMasterTalk(MonoBehaviour ui, string where = null)
	{
        ModMasterTalk ms = new ModMasterTalk();
        var pms = ms.FindAll(where);
        return SetValues<CIMstTalk, MstTalk>(pms);
    }

	public static List<CIMstTalkDetail> GetMasterTalkDetail(MonoBehaviour ui, string where = null)
	{
        ModMasterTalkDetail ms = new ModMasterTalkDetail();
        var pms = ms.FindAll(where);

        return SetValues<CIMstTalkDetail, MstTalkDetail>(pms);
    }

	public static List<CIMstTalkMessage> GetMasterTalkMessage(MonoBehaviour ui, string where = null)
	{
        ModMasterTalkMessage ms = new ModMasterTalkMessage();
        var pms = ms.FindAll(where);
        return SetValues<CIMstTalkMessage, MstTalkMessage>(pms);
    }

	public static List<CIMstTalkResponse> GetMasterTalkResponse(MonoBehaviour ui, string where = null)
	{
        ModMasterTalkResponse ms = new ModMasterTalkResponse();
        var pms = ms.FindAll(where);
        return SetValues<CIMstTalkResponse, MstTalkResponse>(pms);
    }

	public static List<CIMstVoice> GetMasterVoice(MonoBehaviour ui, string where = null)
	{
		ModMasterVoice ms = new ModMasterVoice();
		var pms = ms.FindAll(where);

		return SetValues<CIMstVoice, MstVoice>(pms);
	}

	public static List<CIMstUserInitial> GetMasterUserInitial(MonoBehaviour ui, string where = null)
	{
		ModMasterUserInitial ms = new ModMasterUserInitial();
		var pms = ms.FindAll(where);
		
		return SetValues<CIMstUserInitial, MstUserInitial>(pms);
	}

	public static List<CIMstGameScoreOffset> GetMasterGameScoreOffset(MonoBehaviour ui, string where = null)
	{
		ModMasterGameScoreOffset ms = new ModMasterGameScoreOffset();
		var pms = ms.FindAll(where);
		return SetValues<CIMstGameScoreOffset, MstGameScoreOffset>(pms);
	}

	public static List<CIMstCharacterEvent> GetMasterCharacterEvent(MonoBehaviour ui, string where = null)
	{
		ModMasterCharacterEvent ms = new ModMasterCharacterEvent();
		var pms = ms.FindAll(where);
		return SetValues<CIMstCharacterEvent, MstCharacterEvent>(pms);
	}

	public static List<CIMstEventReward> GetMasterEventReward(MonoBehaviour ui, string where = null)
	{
		ModMasterEventReward ms = new ModMasterEventReward();
		var pms = ms.FindAll(where);
		return SetValues<CIMstEventReward, MstEventReward>(pms);
	}

	public static List<CIMstGameMissionEvent> GetMasterGameMissionEvent(MonoBehaviour ui, string where = null)
	{
		ModMasterGameMissionEvent ms = new ModMasterGameMissionEvent();
		var pms = ms.FindAll(where);
		return SetValues<CIMstGameMissionEvent, MstGameMissionEvent>(pms);
	}

	public static List<CIMstConfig> GetMasterConfig(MonoBehaviour ui, string where = null)
	{
		ModMasterConfig ms = new ModMasterConfig();
		var pms = ms.FindAll(where);
		return SetValues<CIMstConfig, MstConfig>(pms);
	}

	public static List<CIMstShopCondition> GetMasterShopCondition(MonoBehaviour ui, string where = null)
	{
		ModMasterShopCondition ms = new ModMasterShopCondition();
		var pms = ms.FindAll(where);
		return SetValues<CIMstShopCondition, MstShopCondition>(pms);
	}

	public static List<CIMstShopSetreward> GetMasterShopSetreward(MonoBehaviour ui, string where = null)
	{
		ModMasterShopSetreward ms = new ModMasterShopSetreward();
		var pms = ms.FindAll(where);
		return SetValues<CIMstShopSetreward, MstShopSetreward>(pms);
	}

	public static List<CIMstPopMessages> GetMasterPopMessages(MonoBehaviour ui, string where = null)
	{
		ModMasterPopMessages ms = new ModMasterPopMessages();
        var pms = ms.FindAll(where);
		return SetValues<CIMstPopMessages, MstPopMessages>(pms);
	}

	public static List<CIMstCampaign> GetMasterCampaign(MonoBehaviour ui, string where = null)
	{
		ModMasterCampaign ms = new ModMasterCampaign();
		var pms = ms.FindAll(where);
		return SetValues<CIMstCampaign, MstCampaign>(pms);
	}

	public static List<CIMstDailyMission> GetMasterDailyMission(MonoBehaviour ui, string where = null)
	{
		ModMasterDailyMission ms = new ModMasterDailyMission();
		var pms = ms.FindAll(where);
		return SetValues<CIMstDailyMission, MstDailyMission>(pms);
	}

	public static List<CIMstLoginGrade> GetMasterLoginGrade(MonoBehaviour ui, string where = null)
	{
		ModMasterLoginGrade ms = new ModMasterLoginGrade();
		var pms = ms.FindAll(where);
		return SetValues<CIMstLoginGrade, MstLoginGrade>(pms);
	}

	public static List<CIMstGradeBonus> GetMasterGradeBonus(MonoBehaviour ui, string where = null)
	{
		ModMasterGradeBonus ms = new ModMasterGradeBonus();
		var pms = ms.FindAll(where);
		return SetValues<CIMstGradeBonus, MstGradeBonus>(pms);
	}
	#endregion

	#region OtherFunction
	/// <summary>
	/// 配列をJSON配列に変換
	/// </summary>
	/// <returns>The json.</returns>
	/// <param name="data">Data.</param>
	protected string convertToJson(Dictionary<string, int> data)
	{
		// Writes one flat JSON object with numeric values, keys in the dictionary's enumeration
		// order; e.g. a→1, b→2 becomes {"a":1,"b":2}, and an empty dictionary gives {}.
		var sb = new System.Text.StringBuilder();
		var writer = new JsonWriter(sb);
		
		writer.WriteObjectStart();
		foreach (var key in data.Keys)
		{
			writer.WritePropertyName(key);
			writer.Write(data[key]);
		}
		writer.WriteObjectEnd();
		
		return sb.ToString();
	}

	/// <summary>
	/// 配列をJSON配列に変換
	/// String to ver
	/// </summary>
	/// <returns>The json.</returns>
	/// <param name="data">Data.</param>
	protected string convertToJson(Dictionary<string, string> data)
	{
		// Same as the int overload but values are written as JSON strings, so a→"x" becomes
		// {"a":"x"}.
		var sb = new System.Text.StringBuilder();
		var writer = new JsonWriter(sb);
		
		writer.WriteObjectStart();
		foreach (var key in data.Keys)
		{
			writer.WritePropertyName(key);
			writer.Write(data[key]);
		}
		writer.WriteObjectEnd();
		
		return sb.ToString();
	}

	/// <summary>
	/// Wraps one object per dictionary, built as in the single overload, in a JSON array: two
	/// dictionaries give [{...},{...}], an empty list gives [].
	/// </summary>
	protected string convertToJson(List<Dictionary<string, int>> dataList)
	{
		var sb = new System.Text.StringBuilder();
		var writer = new JsonWriter(sb);
		writer.WriteArrayStart();

		foreach (var data in dataList)
		{
			writer.WriteObjectStart();
			foreach (var key in data.Keys)
			{
				writer.WritePropertyName(key);
				writer.Write(data[key]);
			}
			writer.WriteObjectEnd();
		}

		writer.WriteArrayEnd();

		return sb.ToString();
	}

	/// <summary>
	/// String-valued counterpart of the list overload above.
	/// </summary>
	protected string convertToJson(List<Dictionary<string, string>> dataList)
	{
		var sb = new System.Text.StringBuilder();
		var writer = new JsonWriter(sb);
		writer.WriteArrayStart();

		foreach (var data in dataList)
		{
			writer.WriteObjectStart();
			foreach (var key in data.Keys)
			{
				writer.WritePropertyName(key);
				writer.Write(data[key]);
			}
			writer.WriteObjectEnd();
		}
		
		writer.WriteArrayEnd();

		return sb.ToString();
	}

	#endregion
}
