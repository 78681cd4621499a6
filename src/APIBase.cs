/*
 * Posts a JSON payload through a shared synchronous network client and turns the reply into a
 * status code, error fields and app-wide flags. A subclass sets SendJson, calls HttpRequest with a
 * controller and action, and then reads APIStatusCode, ErrCode, ErrMsg and ResponseJson.
 * HttpRequest gets its client from SysNetInstance, so every APIBase object shares one SyncNet, and
 * a busy client ends the call with API_LOCKED. Replies with status 300 or 600 loop the request,
 * either to a new location or with a session id taken from the reply body.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core.Network;
using LitJson;

public abstract class APIBase
{
	public APIBase()
	{
		Init();
	}

	public API_RESPONSE_CODE APIStatusCode 
	{
		get {return this.mApiStatus;}
	}

	//ERROR_CODE
	public int ErrCode
	{
		get { return this.mErrCode;}
	}

	public string ErrMsg
	{
		get { return this.mErrMsg;}
	}

	//SEND/RECEIVE
	private string mSendJson = string.Empty;
	public string SendJson
	{
		private get { return this.mSendJson;}
		set { mSendJson = value;}
	}

	public string ResponseJson
	{
		get { return this.mResponseJson;}
	}

	public string SessionID
	{
		get {return this.mSessionId;}
	}

	public int SvrTimeStamp
	{
		get {return this.svrTimeStamp;}
	}

	public int NewInfo
	{
		get {return this.newInfo;}
	}
	
	public int LoginBonus
	{
		get {return this.loginBonus;}
	}
	
	/// <summary>
	/// Caches the user id and UUID from Utiles. It runs in the constructor and again after each 300
	/// or 600 reply.
	/// </summary>
	public void Init()
	{
		userId = Utiles.getUserID();
		uuid = Utiles.getUUID();
	}

	/// <summary>
	/// Returns nothing; results are left in mApiStatus, isHttpSuccess, the error fields and
	/// ResponseJson. The sessionId argument replaces any earlier session id and is only sent when
	/// non-empty.
	/// </summary>
	protected void HttpRequest( string controllerId, string actionId, string sessionId = null )
	{
		nw = SysNetInstance.getInstance();
		if ( nw.IsBusy )
		{
			isHttpSuccess = false;
			mApiStatus = API_RESPONSE_CODE.API_LOCKED;
			return ;
		}

		// Fetches the ids again if they were still empty when the constructor ran.
		if ( string.IsNullOrEmpty( userId ) || string.IsNullOrEmpty( uuid ) )
		{
			userId = Utiles.getUserID();
			uuid = Utiles.getUUID();
		}
		
		nw.SetUID = userId;
		nw.SetUUID = uuid;
		nw.init();
		
		baseUrl = Utiles.getHostUrl( Utiles.getCurrentEnvId() );
		string uri = controllerId + "/" + actionId;
		url = baseUrl + "/" + uri;

		// Starts at 0, so the loop ends after one pass unless a reply sets 300 or 600.
		int statusCode = 0;
		mSessionId = sessionId;
		
		do
		{
			// Headers, session id and payload are set again on every pass, including retries.
			nw.AddHeader( "App-Version", Utiles.AppVer );
			nw.AddHeader( "Res-Version", Utiles.getResourceRevisionNo() );
			nw.AddHeader( "Device-Type", getDeviceType() );
			if ( !string.IsNullOrEmpty( mSessionId ) )
			{
				nw.SessionId = mSessionId;
			}
			nw.SendData = SendJson;
			isHttpSuccess = false;
			nw.URL = url;

			nw.Post();
			// Timeout and error return early without touching ErrCode, ErrMsg or ResponseJson,
			// which keep their earlier values.
			if ( nw.State == SyncNet.eNetState.TimeOut )
			{
				mApiStatus = API_RESPONSE_CODE.TIMEOUT;
				return ;
			}

			if ( nw.State == SyncNet.eNetState.Error )
			{
				mApiStatus = API_RESPONSE_CODE.SERVER_ERROR;
				return ;
			}



			if ( nw.State == SyncNet.eNetState.OK )
			{
				Dictionary<string,string> tmpdic = nw.ResponseHeaders;
				// A missing or empty Status-Code header counts as 0, which goes on to the success
				// path.
				if ( tmpdic.ContainsKey( "Status-Code" ) )
				{
					if ( !string.IsNullOrEmpty( tmpdic["Status-Code"] ) )
					{
						statusCode = int.Parse( tmpdic["Status-Code"] );
					}
					else//Empty means Status-Code == 0
					{
						statusCode = 0;
					}
				}
				else//None means Status-Code == 0
				{
					statusCode = 0;
				}
				
				string body = nw.ResponseBody;
				responseErr = null;
				// The reply's error member is itself a JSON string and is parsed a second time.
				// With an empty body responseErr stays null, so the later error check treats the
				// call as a success.
				if ( !string.IsNullOrEmpty( body ) )
				{
					responseData = JsonMapper.ToObject<APIResponse>( body );
					mResponseJson = responseData.data;
					string tmp = responseData.error;
					responseErr = JsonMapper.ToObject<APIError>( tmp );
					mErrCode = responseErr.err_code;
					mErrMsg = responseErr.err_msg;
				}
				
				// These codes return before any response header is read. For example, 200 gives
				// MAINTENANCE_MODE and 500 gives NEW_RESOURCE. Only 0, 300, 600 and other unmapped
				// codes reach the header handling below.
				if ( statusCode >= 100 && statusCode < 200 )
				{
					mApiStatus = API_RESPONSE_CODE.API_ERROR;
					return ;
				}
				
				if (statusCode == 200)
				{
					mApiStatus = API_RESPONSE_CODE.MAINTENANCE_MODE;
					return ;
				}
				
				if (statusCode == 400)
				{
					mApiStatus = API_RESPONSE_CODE.APP_UPDATE;
					return ;
				}
				
				if (statusCode == 500)
				{
					mApiStatus = API_RESPONSE_CODE.NEW_RESOURCE;
					return;
				}
				
				if (statusCode == 700)
				{
					mApiStatus = API_RESPONSE_CODE.BLOCKED_USER;
					return ;
				}
				
				if (statusCode == 999)
				{
					mApiStatus = API_RESPONSE_CODE.SERVICE_END;
					return;
				}
				
				isHttpSuccess = true;
				mApiStatus = API_RESPONSE_CODE.NONE;
				
				//处理response Headers
				if ( tmpdic.ContainsKey("Timestamp") && !string.IsNullOrEmpty( tmpdic["Timestamp"] ) )
				{
					svrTimeStamp = int.Parse( tmpdic["Timestamp"] );
				}
				else
				{
					svrTimeStamp = 0;
				}
				
				if ( tmpdic.ContainsKey("Login-Bonus") && !string.IsNullOrEmpty( tmpdic["Login-Bonus"] ) )
				{
					loginBonus = int.Parse( tmpdic["Login-Bonus"] );
				}
				else
				{
					loginBonus = 0;
				}
				
				if ( tmpdic.ContainsKey("New-Information") && !string.IsNullOrEmpty( tmpdic["New-Information"] ) )
				{
					newInfo = int.Parse( tmpdic["New-Information"] );
				}
				else
				{
					newInfo = 0;
				}

				if ( tmpdic.ContainsKey( "New-Present" ) && !string.IsNullOrEmpty( tmpdic[ "New-Present" ] ) )
				{
					newPresent = int.Parse( tmpdic[ "New-Present" ] );
				}
				else
				{
					newPresent = 0;
				}
				
				if ( tmpdic.ContainsKey( "New-Present-Count" ) && !string.IsNullOrEmpty( tmpdic[ "New-Present-Count" ] ) )
				{
					newPresentCount = int.Parse( tmpdic[ "New-Present-Count" ] );
				}
				else
				{
					newPresentCount = 0;
				}
				
				if ( tmpdic.ContainsKey("New-Resource") && !string.IsNullOrEmpty( tmpdic["New-Resource"] ) )
				{
					newResource = int.Parse( tmpdic["New-Resource"] );
				}
				else
				{
					newResource = 0;
				}
				
				// Version headers only update the stored value when present; an absent header
				// leaves the previous version in place.
				if ( tmpdic.ContainsKey( "App-MST-Version" ) && !string.IsNullOrEmpty( tmpdic[ "App-MST-Version" ] ) )
				{
					m_strAppMstDbVer = tmpdic[ "App-MST-Version" ];
					Utiles.setAppMasterDBVer( m_strAppMstDbVer );
				}
				
				if ( tmpdic.ContainsKey( "App-UDB-Version" ) && !string.IsNullOrEmpty( tmpdic[ "App-UDB-Version" ] ) )
				{
					m_strAppUserDbVer = tmpdic[ "App-UDB-Version" ];
					Utiles.setAppUserDBVer( m_strAppUserDbVer );
				}

				if ( tmpdic.ContainsKey("IOS-Application-Flag") && !string.IsNullOrEmpty( tmpdic["IOS-Application-Flag"] ) )
				{
					int tmpIosApplicationFlag = int.Parse(tmpdic["IOS-Application-Flag"]);
					Utiles.setIOSApplicationFlag( tmpIosApplicationFlag );
				}
				
				//处理response Headers
				if ( loginBonus > 0 )
				{
					Utiles.setLoginBonusFlag( 1 );
				}
				else
				{
					Utiles.setLoginBonusFlag( 0 );
				}
				
				if ( newInfo > 0 )
				{
					Utiles.setNewInfoFlag( 1 );
				}
				
				if ( newPresent > 0 )
				{
					Utiles.setNewPresentFlag( newPresent );
				}
				
				Utiles.setNewPresentCount( newPresentCount );
				
				// Utiles receives the resource count itself, not 1.
				if ( newResource > 0 )
				{
					Utiles.setNewResourcesFlag( newResource );
					mApiStatus = API_RESPONSE_CODE.NEW_RESOURCE;
				}
				
				DataCommon.setServerUnixTime( svrTimeStamp.ToString() );
				
				// A non-zero err_code in the body turns an OK HTTP reply into API_ERROR and
				// records that status globally.
				if ( responseErr != null && responseErr.err_code != 0 )
				{
					isHttpSuccess = false;
					mApiStatus = API_RESPONSE_CODE.API_ERROR;
					Utiles.setAPIResponseCode( API_RESPONSE_CODE.API_ERROR );
				}
				else
				{
					mApiStatus = API_RESPONSE_CODE.NONE;
					Utiles.setAPIResponseCode( API_RESPONSE_CODE.NONE );
				}


				///////////////////////////////////////////
				//////////			300系           //////////
				///  重新发送请求                        ///
				#region 300系
				if(statusCode == 300)															//当statusCode为300时重新发送请求
				{	
					url = tmpdic["To-Location"] + uri;											//转移后的地址（重新发送URL）
					Init();																		//初始化
				}
				#endregion

				///////////////////////////////////////////
				//////////			600系           //////////
				///  更新session id                      ///
				#region 600系
				if(statusCode == 600 )                                                         //当statusCode为600时从返回数据中取得session id
				{
					// The body is parsed again so that data's session_id can be taken. The next
					// pass sends that id in place of the old one.
					Init();																		//初始化

					APIResponse response = JsonMapper.ToObject<APIResponse>( body );			//将返回值Json化
					
					// 获取data部分数据 
					string strData = response.data;												//从数据包中取出数据部分

					JsonData loginData = JsonMapper.ToObject( strData );						//从数据中取得登陆数据

					mSessionId = loginData[ "session_id" ].ToString();							//从登陆数据中取得session id
				}
				#endregion
			}
		}while ( statusCode == 300 || statusCode == 600 );
	}

	/// <summary>
	/// Sends the platform type's integer value as text, for example "2".
	/// </summary>
	private string getDeviceType()
	{
		return string.Format( "{0}", ( int )Utiles.getPlatformType() );
	}

	void parseErrorInfo( string body )
	{
	}
	
	/// <summary>
	/// Outer reply shape. Both members hold JSON text that is parsed separately.
	/// </summary>
	private class APIResponse
	{
		public string error;
		public string data;

		public APIResponse()
		{
			error = null;
			data = null;
		}
	}

	/// <summary>
	/// err_code starts at -1 and keeps that value if the parsed JSON has no err_code.
	/// </summary>
	private class APIError
	{
		public int err_code;
		public string err_msg;

		public APIError()
		{
			err_code = -1;
			err_msg = null;
		}
	}
	
	private SyncNet nw;
	private string url;

	private int mErrCode;
	private string mErrMsg;

	private string baseUrl;									//HTTP服务器基础地址
	private string mSessionId;								//当前SessionID

	protected string mResponseJson;
	
	private int svrTimeStamp;
	private int loginBonus;
	private int newInfo;
	private int newResource;
	private int newPresent;
	private int newPresentCount;
	private string m_strAppUserDbVer;
	private string m_strAppMstDbVer;

	private API_RESPONSE_CODE mApiStatus;
	
	private string userId;
	private string uuid;
	
	private APIResponse responseData;
	private APIError responseErr;
	
	protected bool isHttpSuccess;
}

/// <summary>
/// Holds the single SyncNet that all API requests use.
/// </summary>
public class SysNetInstance
{
	private static SyncNet nw;
	
	/// <summary>
	/// Creates the client on first use, with both constructor arguments null.
	/// </summary>
	public static SyncNet getInstance()
	{
		if ( nw == null )
		{
			nw = new SyncNet( null, null );
		}
		
		
		return nw;
	}

	/// <summary>
	/// Clearing the static field here means that after any SysNetInstance object is finalized, the
	/// next getInstance builds a new client.
	/// </summary>
	~SysNetInstance()
	{
		nw = null;
	}
}
