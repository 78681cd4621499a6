/*
 * Static helpers shared across the app: they pick server and image hosts from fixed environment
 * tables using env_id, report per-platform version strings, read and write stored values through
 * CHash, and delete downloaded databases, asset bundles and cached images. Every
 * platform-dependent value goes through getPlatformType, which returns platform.GOOGLE, so only
 * the GOOGLE constants and branches are reached. Environment lookups chain: findEnv maps an id to
 * an EnvInfo, and that entry's type then selects the matching image entry. The device getters
 * return empty strings until Init has filled them.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;
using Core;

using System.IO;
using LitJson;
using System.Security.Cryptography;

//共通で使用する汎用関数はまとめてある
//転用しやすいようになるべくstaticで
public class Utiles
{
    // デバッグモードフラグ
    public static bool debug = false;
    // 課金テストモード
    public static bool PurchaseTestMode = false;
    // テストモードか
    public static bool testMode = false;
    //デモ
    public static bool DemoMode = false;
    //スクリプトチェック
    public static bool ScriptCheck = false;
    //スチルチェック
    public static bool StillCheck = false;

    // マスターDBバージョン
    public static string MASTER_DB_VERSION = Utiles.AppVer;
    // ユーザーDBバージョン
    public static string USER_DB_VERSION = Utiles.AppVer;

    // ストア種別
    public const int StoreType = 2;

    /// <summary>
    /// iOS、PSNの申請時の環境ID
    /// </summary>
    public const int iOSPETITION_ENV_ID = 4;

	/// <summary>
	/// Each platform has four version strings (app, branch, server, resource); the properties below
	/// choose one set through getPlatformType, so with platform.GOOGLE AppVer is "2.2.0" and
	/// ServerVer and ResVer are "1.0.0".
	/// </summary>
	private const string APP_VAR_APPLE = "2.2.0";			//iOSバージョン
    private const string APP_BRUNCH_APPLE = "a";						//iPhone枝バージョン
    private const string SERVER_VAR_APPLE = "1.0.0";		//iOSサーバーバージョン
    private const string RES_VAR_APPLE = "1.0.0";			//iOSリソースバージョン

    private const string APP_VAR_GOOGLE = "2.2.0";		//GooglePlayバージョン
    private const string APP_BRUNCH_GOOGLE = "a";			//GooglePlay枝バージョン
    private const string SERVER_VAR_GOOGLE = "1.0.0";	//GooglePlayサーバーバージョン
    private const string RES_VAR_GOOGLE = "1.0.0";		//GooglePlayリソースバージョン

    private const string APP_VAR_RAKUTEN = "1.7.0";		//楽天バージョン
    private const string APP_BRUNCH_RAKUTEN = "a";			//楽天枝バージョン
    private const string SERVER_VAR_RAKUTEN = "1.0.0";	//楽天バージョン
    private const string RES_VAR_RAKUTEN = "1.0.0";	//楽天リソースバージョン
    
    private const string APP_VAR_UNITY = "1.7.0";		//UNITYテスト用バージョン
    private const string APP_BRUNCH_UNITY = "a";			//UNITYテスト用　枝バージョン
    private const string SERVER_VAR_UNITY = "1.0.0";		//UNITYサーバーバージョン
    private const string RES_VAR_UNITY = "1.0.0";			//UNITYリソースバージョン

	//アプリ全体のリビジョン
    public const int Revision = 7146;

    //NSUserDefaults
    public static string USER_ID = "USER_ID";
    /// <summary>
    /// These strings are CHash keys, not values; each getter and setter pair below reads and writes
    /// under one key, so changing a key's text makes the getters look up a different entry than
    /// earlier writes used.
    /// </summary>
    public static string USER_FIRST_NAME = "USER_FIRST_NAME";
    public static string USER_LAST_NAME = "USER_LAST_NAME";
    public static string UUID = "UUID";
    public static string RESOURCE_REVISION_NO = "RESOURCE_REVISION_NO";
	
    public static string ENV_ID = "ENV_ID";
    public static string NEW_INFO_FLAG = "NEW_INFO_FLAG";
    public static string NEW_RESOURCES_FLAG = "NEW_RESOURCES_FLAG";
    public static string NEW_LOGIN_FLAG = "NEW_LOGIN_FLAG";
    public static string NEW_PRESENT_FLAG = "NEW_PRESENT_FLAG";
    public static string NEW_PRESENT_COUNT = "NEW_PRESENT_COUNT";
    public static string IOS_APPLICATION = "IOS_APPLICATION";
    public static string NEWS_READ_ID = "NEWS_READ_ID";
    public static string API_CODE = "API_CODE";
    /// <summary>
    /// MASTER_DB_VER holds the key text "MASTER_DB_VERSION", which matches the name of the
    /// MASTER_DB_VERSION field above; that field holds a version value, while this one is the key
    /// used by getMasterDBVersion and setMasterDBVersion.
    /// </summary>
    public static string MASTER_DB_VER = "MASTER_DB_VERSION";
    public static string USER_DB_VER = "USER_DB_VERSION";
    public static int PROLOGUE_ID_01 = 610000011;
    public static int PROLOGUE_ID_02 = 610000012;
    public static int INIT_DB_FLAG = 0;

    //プッシュ用
    private static string GoogleCloudMessageProjectID = "YOUR_GCM_PROJECT_ID";
    /// <summary>
    /// テスト用のGCMキー
    /// </summary>
    private static string TestGoogleCloudMessageProjectID = "YOUR_TEST_GCM_PROJECT_ID";

    #region ENV情報
    /// <summary>
    /// どこに繋げているか
    /// </summary>
    public enum EnvType
    {
        // 本番
        PRODUCTION,
        // 環境1  検証
        STAGING,
        // 環境2  開発
        DEVELOP1,
        // 環境3  開発
        DEVELOP2,
        // 環境4  開発
        DEVELOP3,
        // 環境5  開発
        STAGING2,
        // 環境9  ローカル
        LOCAL,
        // エラー
        ERROR
    }

    /// <summary>
    /// 接続情報の本体
    /// </summary>
    public static int env_id = 0;
    /// <summary>
    /// Plain record for one environment; fields left out of an initializer keep their defaults, so
    /// an entry with no index or type gets index 0 and EnvType.PRODUCTION, which is how the first
    /// env_info entry becomes the production one.
    /// </summary>
    public class EnvInfo
    {
        //各項目の初期設定値
        public int index;
        public string name             // 名前
            ;
        public EnvType type;
        /// <summary>
        /// Base host that getHostUrl returns and that Url2EnvId searches for inside a full URL.
        /// </summary>
        public string url              // 接続先ホスト
            ;
        public string bundleIdentifier
            ;

        //コンストラクタ
        public EnvInfo()
        {
        }

        /// <summary>
        /// リリース対象かどうかを返すメソッド
        /// </summary>
        /// <returns></returns>
        public bool isReleaseVersion()
        {
            return type == EnvType.PRODUCTION ? true : false;
        }
    }

    /// <summary>
    /// 接続情報リスト
    /// </summary>
    public static List<EnvInfo> env_info = new List<EnvInfo> {
        new EnvInfo { name = "本番", url = "http://api-prod.example/api", bundleIdentifier = "jp.co.example.destiny"},
        new EnvInfo { index = 1, name = "ステージング", type = EnvType.STAGING, url = "http://api-staging.example/api", bundleIdentifier = "jp.co.example.DatingSimulationStaging" },
        new EnvInfo { index = 2, name = "開発1", type = EnvType.DEVELOP1, url = "http://api-dev1.example/dev01/api", bundleIdentifier = "jp.co.example.DatingSimulation1" },
        new EnvInfo { index = 3, name = "開発2", type = EnvType.DEVELOP2, url = "http://api-dev2.example/api", bundleIdentifier = "jp.co.example.DestinyDeployGate" },
        new EnvInfo { index = 4, name = "開発3", type = EnvType.DEVELOP3, url = "http://api-dev3.example/api", bundleIdentifier = "jp.co.example.DatingSimulation2" },
        new EnvInfo { index = 5, name = "ステージング2", type = EnvType.STAGING2, url = "http://api-staging2.example/api", bundleIdentifier = "jp.co.example.DatingSimulationStaging2" },
        new EnvInfo { index = 6, name = "ローカル", type = EnvType.LOCAL, url = "http://127.0.0.1", bundleIdentifier = "jp.co.example.DatingSimulation3" }
    };

    /// <summary>
    /// 画像に接続するためのDomain情報
    /// </summary>
    public static List<EnvInfo> env_img_info = new List<EnvInfo> {
        new EnvInfo { name = "本番・Production用", url = "http://img-prod.example/resource" },
        new EnvInfo { name = "Staging用", type = EnvType.STAGING, url = "http://api-staging.example/resource" },
        new EnvInfo { name = "開発用1", type = EnvType.DEVELOP1, url = "http://api-dev1.example/resource" },
        new EnvInfo { name = "開発用2", type = EnvType.DEVELOP2, url = "http://api-dev2.example/resource" },
        new EnvInfo { name = "開発用3", type = EnvType.DEVELOP3, url = "http://api-dev3.example/resource" },
        new EnvInfo { name = "Staging2用", type = EnvType.STAGING2, url = "http://api-staging2.example/resource" },
        new EnvInfo { name = "ローカル", type = EnvType.LOCAL, url = "http://127.0.0.1/resource" },
        new EnvInfo { name = "エラー", type = EnvType.ERROR, url = "" },
    };
    /// <summary>
    /// Fallback that findEnv returns for an id matching no env_info entry; its url is empty and its
    /// type is ERROR.
    /// </summary>
    public static EnvInfo error_env = new EnvInfo { name = "設定ミス", type = EnvType.ERROR, url = "" };

    public static void setAppMasterDBVer(string ver)
    {
    }

    public static void setAppUserDBVer(string ver)
    {
    }

    /// <summary>
    /// Each call may query getPlatformType up to three times; the final else branch serves any
    /// platform other than the three compared ones.
    /// </summary>
    public static string AppVer
    {
        get
        {
            if (getPlatformType() == platform.APPLE)
            {
                return APP_VAR_APPLE;
            }
            else if (getPlatformType() == platform.GOOGLE)
            {
                return APP_VAR_GOOGLE;
            }
            else if (getPlatformType() == platform.RAKUTEN)
            {
                return APP_VAR_RAKUTEN;
            }
            else
            {
                return APP_VAR_UNITY;
            }
        }
    }

    public static string AppVerBrunch
    {
        get
        {
            if (getPlatformType() == platform.APPLE)
	        {
                return APP_BRUNCH_APPLE;
	        }
	        else if (getPlatformType() == platform.GOOGLE)
	        {
                return APP_BRUNCH_GOOGLE;
	        }
            else if (getPlatformType() == platform.RAKUTEN)
            {
                return APP_BRUNCH_RAKUTEN;
            }
	        else
	        {
                return APP_BRUNCH_UNITY;
	        }
        }
    }

    public static string ServerVer
    {
        get
        {
            if (getPlatformType() == platform.APPLE)
            {
                return SERVER_VAR_APPLE;
            }
            else if (getPlatformType() == platform.GOOGLE)
            {
                return SERVER_VAR_GOOGLE;
            }
            else if (getPlatformType() == platform.RAKUTEN)
            {
                return SERVER_VAR_RAKUTEN;
            }
            else
            {
                return SERVER_VAR_UNITY;
            }
       }
    }

    private static string ResVer
    {
        get
        {
            if (getPlatformType() == platform.APPLE)
            {
                return RES_VAR_APPLE;
            }
            else if (getPlatformType() == platform.GOOGLE)
            {
                return RES_VAR_GOOGLE;
            }
            else if (getPlatformType() == platform.RAKUTEN)
            {
                return RES_VAR_RAKUTEN;
            }
            else
            {
                return RES_VAR_UNITY;
            }
        }
    }

    /// <summary>
    /// 現在利用している環境IDを返すメソッド
    /// </summary>
    /// <returns></returns>
    public static int getCurrentEnvId()
    {
        return env_id;
    }
    /// <summary>
    /// 環境IDから設定情報を抽出するメソッド
    /// </summary>
    /// <param name="_env_id">環境ID</param>
    /// <returns>環境情報</returns>
    public static EnvInfo findEnv(int _env_id = -1)
    {
        // -1 is the sentinel for the current env_id, so no entry can be looked up by index -1
        // through this method.
        if (_env_id == -1) _env_id = env_id;
        // Matches on the index field, not list position: env_id 4 finds the entry with index 4 and
        // type DEVELOP3, while 7 finds nothing.
        EnvInfo info = env_info.Find(x => x.index == _env_id);
        // An unmatched id logs an error and falls back to error_env instead of returning null, so
        // callers such as getEnvName and getHostUrl can read name and url directly.
        if (info == null)
        {
            Debug.LogError("env setting error");
            info = error_env;
        }
        return info;
    }

    public static EnvInfo findEnvByType(EnvType type)
    {
        // Returns the first env_info entry of that type, or null when none has it; unlike findEnv
        // there is no error_env fallback.
        return env_info.Find(x => x.type == type);
    }

    /// <summary>
    /// 環境種別から画像用の設定情報を抽出するメソッド
    /// </summary>
    /// <param name="type">環境種別</param>
    /// <returns>環境情報</returns>
    public static EnvInfo findImgEnv(EnvType type)
    {
        // Image entries carry no index, so they are found by type only; image hosts for an id are
        // reached by first resolving findEnv(id).type.
        return env_img_info.Find(x => x.type == type);
    }

    // env_idから環境の名前を返します
    public static string getEnvName(int _env_id = -1)
    {
        EnvInfo info = findEnv(_env_id);
        return info.name;
    }

    /// <summary>
    /// リリース状態取得
    /// </summary>
    /// <param name="_env_id"></param>
    /// <returns></returns>
    public static bool isReleaseVersion(int _env_id = -1)
    {
        // True only when debug is off and the resolved entry is PRODUCTION; with env_id at its
        // initial 0 and debug false this is true.
        return !debug && findEnv(_env_id).isReleaseVersion() ? true : false;
    }

    /// HostURLを環境IDから取ってくる
    /// <param name="_env_id"></param>
    /// <returns></returns>
    public static string getHostUrl(int _env_id = -1)
    {
        EnvInfo info = findEnv(_env_id);
        return info.url;
    }

    // プロダクションホストURLを返します
    public static string getProductionHostUrl()
    {
        // Looks up by type rather than by env_id, so the result does not depend on the current
        // environment.
        EnvInfo info = findEnvByType(EnvType.PRODUCTION);

        return info.url;
    }

    public static string getPetitionHostUrl()
    {
        // iOSPETITION_ENV_ID is 4, so findEnv gives the DEVELOP3 entry and findEnvByType then
        // returns the first DEVELOP3 entry, which is that same entry.
        EnvInfo info = findEnvByType(findEnv(iOSPETITION_ENV_ID).type);

        return info.url;
    }

    // HostURLを環境IDから取ってくる
    public static string getImageHostUrl(int _env_id = -1)
    {
        // The host and image tables are joined through EnvType: an unknown id yields error_env
        // with type ERROR, and findImgEnv maps that to the image entry whose url is empty.
        EnvInfo info = findImgEnv(findEnv(_env_id).type);
        return info.url;
    }

    // プロダクションホストURLを返します
    public static string getProductionImgUrl()
    {
        EnvInfo info = findImgEnv(EnvType.PRODUCTION);

        return info.url;
    }

    // 申請用の画像URLを返します
    public static string getPetitionImgUrl()
    {
        // Same resolution as getPetitionHostUrl but through the image table, so the result is the
        // DEVELOP3 image url.
        EnvInfo info = findImgEnv(findEnv(iOSPETITION_ENV_ID).type);

        return info.url;
    }

    // urlに含まれるhost_urlからenv_idを返します
    public static int Url2EnvId(string url)
    {
        // Substring test against each host in list order, so the first entry whose url occurs
        // anywhere in the argument wins; a URL containing no known host gives -1.
        EnvInfo info = env_info.Find(x => url.IndexOf(x.url) != -1);
        if (info != null)
        {
            return info.index;
        }
        return -1;
    }
    #endregion

	/// <summary>
	/// 初期化
	/// </summary>
	public static void Init()
    {
        // Device values are read once here and cached in static fields; getDeviceUniqID,
        // getDeviceModel and getOSVersion return string.Empty until this has run.
        deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        mDeviceModel = SystemInfo.deviceModel;
        mOSVersion = SystemInfo.operatingSystem;
        // PurchaseTestMode chooses the test push project ID; either way the callback stores the
        // token in mDeviceToken, and getDeviceToken returns string.Empty until that callback has
        // run.
        if (PurchaseTestMode)
        {
            MonoSingleton<ECPNManager>.instance.Register(TestGoogleCloudMessageProjectID, (string deviceToken) => { mDeviceToken = deviceToken; });
        }
        else
        {
            MonoSingleton<ECPNManager>.instance.Register(GoogleCloudMessageProjectID, (string deviceToken) => { mDeviceToken = deviceToken; });
        }
    }

	//-----------------
	public static string getMasterDBVersion()
	{
        // String getters call CHash.Get directly without an isExistKey check, unlike the int
        // getters below, which return 0 when their key is absent.
        return CHash.Get<string>(MASTER_DB_VER);
	}

    public static void setMasterDBVersion(string version)
	{
        CHash.Add(MASTER_DB_VER, version);
	}
	//-----------------
	public static string getUserDBVersion()
	{
        return CHash.Get<string>(USER_DB_VER);
	}
    public static void setUserDBVersion(string version)
	{
        CHash.Add(USER_DB_VER, version);
	}

	//-----------------
	public static API_RESPONSE_CODE getAPIResponseCode()
	{
        // setAPIResponseCode stores the enum's int value and this casts it back, so a stored
        // number only maps to the same member while API_RESPONSE_CODE keeps its values.
        return (API_RESPONSE_CODE)CHash.Get<int>(API_CODE);
    }
    public static void setAPIResponseCode(API_RESPONSE_CODE code)
    {
        CHash.Add(API_CODE, (int)code);
    }

	//-----------------
	public static string getUserID()
	{
        return CHash.Get<string>(USER_ID);
	}
	//-----------------
	public static string getUserFirstName()
	{
        return CHash.Get<string>(USER_FIRST_NAME);
	}
	//-----------------
	public static string getUserLastName()
	{
        return CHash.Get<string>(USER_LAST_NAME);
	}
	//-----------------
	public static void setUserID(string userId)
	{
        CHash.Add(USER_ID, userId);
	}
	//-----------------
	public static void setUserName(string userFirstName, string userLastName)
	{
        // First and last name are stored under separate keys and read back by getUserFirstName and
        // getUserLastName individually.
        CHash.Add(USER_FIRST_NAME, userFirstName);
        CHash.Add(USER_LAST_NAME, userLastName);
	}
	//-----------------
	public static string getUUID()
	{
        return CHash.Get<string>(UUID);
	}
	//-----------------
	public static void setUUID(string uuid)
	{
        CHash.Add(UUID, uuid);
	}
	//-----------------
	public static int getLoginBonusFlag()
	{
        // A missing key reads as 0, so for this and the other int getters 0 means both "not set"
        // and an explicit 0.
        return CHash.isExistKey(NEW_LOGIN_FLAG) ? CHash.Get<int>(NEW_LOGIN_FLAG) : 0;
	}
	//-----------------
	public static void setLoginBonusFlag(int flag)
	{
        CHash.Add(NEW_LOGIN_FLAG, flag);
	}
    //-----------------
    public static int getNewInfoFlag()
    {
        return CHash.isExistKey(NEW_INFO_FLAG) ? CHash.Get<int>(NEW_INFO_FLAG) : 0;
    }
    //-----------------
    public static void setNewInfoFlag(int flag)
    {
        CHash.Add(NEW_INFO_FLAG, flag);
    }
    //-----------------
    public static int getReadInfoId()
    {
        return CHash.isExistKey(NEWS_READ_ID) ? CHash.Get<int>(NEWS_READ_ID) : 0;
    }
    //-----------------
    public static void setReadInfoId(int id)
    {
        CHash.Add(NEWS_READ_ID, id);
    }

    //-----------------
    public static int getNewPresentFlag()
    {
        // Reads through GetAsInt, as getIOSApplicationFlag does, where the other int getters use
        // Get<int>.
        return CHash.isExistKey(NEW_PRESENT_FLAG) ? CHash.GetAsInt(NEW_PRESENT_FLAG) : 0;
    }
    //-----------------
    public static void setNewPresentFlag(int flag)
    {
        CHash.Add(NEW_PRESENT_FLAG, flag);
    }

    //-----------------
    public static int getNewPresentCount()
    {
        return CHash.isExistKey(NEW_PRESENT_COUNT) ? CHash.Get<int>(NEW_PRESENT_COUNT) : 0;
    }
    //-----------------
    public static void setNewPresentCount(int count)
    {
        CHash.Add(NEW_PRESENT_COUNT, count);
    }

    //-----------------
    public static int getNewResourcesFlag()
    {
        return CHash.isExistKey(NEW_RESOURCES_FLAG) ? CHash.Get<int>(NEW_RESOURCES_FLAG) : 0;
    }
    //-----------------
    public static void setNewResourcesFlag(int flag)
    {
        CHash.Add(NEW_RESOURCES_FLAG, flag);
    }

    //-----------------
    public static void setIOSApplicationFlag(int flag)
    {
        CHash.Add(IOS_APPLICATION, flag);
    }

    //-----------------
    public static int getIOSApplicationFlag()
    {
        return CHash.isExistKey(IOS_APPLICATION) ? CHash.GetAsInt(IOS_APPLICATION) : 0;
    }


	//-----------------
	public static string getResVer()
	{
		return ResVer;
	}
	//-----------------
	public static string getResourceRevisionNo()
	{
		// Starts at 1 and raises any stored value below 1 to 1: a missing key gives "1", a stored
		// 0 or -3 gives "1", a stored 12 gives "12".
		int rev = 1;
        if (CHash.isExistKey(RESOURCE_REVISION_NO))
		{
            rev = CHash.Get<int>(RESOURCE_REVISION_NO);
			if(rev < 1)
			{
				rev = 1;
			}
		}
		return rev.ToString();
	}
	//-----------------
	public static void setResourceRevisionNo(int revisionNo)
	{
        // dataResourceClear writes 1 here, the same floor getResourceRevisionNo applies.
        CHash.Add(RESOURCE_REVISION_NO, revisionNo);
	}

    private static string mDeviceModel = string.Empty;
	public static string getDeviceModel()
	{
		return mDeviceModel;
	}

    public static platform getPlatformType()
	{
        // Fixed to platform.GOOGLE, so AppVer, AppVerBrunch, ServerVer, ResVer and
        // OpenPlatformStore always take their GOOGLE branch.
        return platform.GOOGLE;
	}

    private static string mOSVersion = string.Empty;
	public static string getOSVersion()
	{
        return mOSVersion;
	}

	//-----------------
    public static string getAppVer()
    {
        return AppVer;
    }
	
	//-----------------
    public static string getAppVerBrunch()
    {
        return AppVerBrunch;
    }
	
	//-----------------
    private static string mDeviceToken = string.Empty;
    public static string getDeviceToken()
    {
        return mDeviceToken;
    }
	
	//-----------------
    public static string deviceUniqueIdentifier = string.Empty;
    public static string getDeviceUniqID()
    {
        return deviceUniqueIdentifier;
    }
	
	//-----------------
	//データ全部削除
	public static void dataResourceClear()
	{
		//SQLをクローズ
        updateDataBase();
		// By now updateDataBase has closed SQL and removed every .db file except system.db; this
		// loop deletes only files ending in .unity3d and keeps every other file, system.db
		// included.
		string[] filePath = System.IO.Directory.GetFiles(StartCore.main.dataPath , "*");
        foreach (var file in filePath)
        {
            //拡張子
            string fileExt = Path.GetExtension(file);
            //拡張子がdbだったら
            if (fileExt == ".db")
            {
                continue;
            }
            //スクリプトチェックで拡張子がtxt
            if (ScriptCheck && fileExt == ".txt")
            {
                continue;
            }
            //アセットじゃなかったら
            if (fileExt != ".unity3d")
            {
                continue;
            }
            File.Delete(file);
        }
        // The download flags are set to 0 again after deletion; DL_TDB pairs with user.db and
        // DL_MDB with master.db, as updateUserDataBase and updateMasterDataBase show.
        CHash.Add(chash_key.DL_TDB_FLAG, 0);
        CHash.Add(chash_key.DL_MDB_FLAG, 0);
		setResourceRevisionNo(1);

		//キャッシュは先に削除
		dataCacheClear();
		//Unity内部キャッシュ
		Caching.CleanCache();
        // DataStorage is cleared last, after files, the png cache and Unity's cache are gone.
        CachedMonoSingleton<DataStorage>.instance.Clear();
	}
	//-----------------
    public static void updateDataBase()
    {
        // Closes all SQL connections before any .db file is deleted; system.db is the one database
        // kept.
        SqlDBInstance.Finalize();
        string[] filePath = System.IO.Directory.GetFiles(StartCore.main.dataPath, "*.db");
        foreach (string file in filePath)
        {
            if (Path.GetFileName(file) == "system.db")
                continue;
            File.Delete(file);
        }
        CHash.Add(chash_key.DL_TDB_FLAG, 0);
        CHash.Add(chash_key.DL_MDB_FLAG, 0);
        Caching.CleanCache();
        CachedMonoSingleton<DataStorage>.instance.Clear();
    }
    //-----------------
    public static void updateMasterDataBase()
    {
        // Closes only the master connection, so the user database is left open; the path is built
        // by plain concatenation, so it names a file inside dataPath only when dataPath ends with
        // a separator.
        SqlDBInstance.closeMsterDB();
        string path = StartCore.main.dataPath + "master.db";
        if (File.Exists(path))
            File.Delete(path);
        CHash.Add(chash_key.DL_MDB_FLAG, 0);
        Caching.CleanCache();
        CachedMonoSingleton<DataStorage>.instance.Clear();
    }
    //-----------------
    public static void updateUserDataBase()
    {
        // Mirrors updateMasterDataBase for user.db, resetting DL_TDB_FLAG instead of DL_MDB_FLAG.
        SqlDBInstance.closeUserDB();
        string path = StartCore.main.dataPath + "user.db";
        if (File.Exists(path))
            File.Delete(path);
        CHash.Add(chash_key.DL_TDB_FLAG, 0);
        Caching.CleanCache();
        CachedMonoSingleton<DataStorage>.instance.Clear();
    }
    //-----------------
	public static void dataAllClear()
	{
        //データベースクローズ
        SqlDBInstance.Finalize();
		// Unlike dataResourceClear, this deletes every file in dataPath, system.db and all .db
		// files included, and leaves the CHash download flags and revision number unchanged.
		string[] filePath = System.IO.Directory.GetFiles(StartCore.main.dataPath , "*");
        foreach (var file in filePath)
			{
            File.Delete(file);
			}

		//キャッシュは先に削除
		dataCacheClear();
		//Unity内部キャッシュ
		Caching.CleanCache();
        CachedMonoSingleton<DataStorage>.instance.Clear();
	}
	//-----------------
	public static void dataCacheClear()
	{
		// Only .png files in cachePath are deleted; any other file there is kept.
		string[] filePath = System.IO.Directory.GetFiles(StartCore.main.cachePath , "*.png");
        foreach (var file in filePath)
        {
            File.Delete(file);
        }
	}

	//-----------------
	//アセットバンドル名生成
	public static string ConvertToAssetBundleName(string name)
	{
		string platformName = string.Empty;
        // Asset Bundle の作成行程でのビルドターゲットに依存
        // Androidは"android"で固定しておくこと
        platformName = "android";
		// Prefixes a fixed platform name, so "title" becomes "android_title" whatever
		// getPlatformType returns.
		return string.Format("{0}_{1}" , platformName , name);
	}
	//-----------------
    public static string GetApiTerget()
    {
        // testMode switches the returned path segment from "/api" to "/test".
        return testMode ? "/test" : "/api";
    }


    // プラットホーム別のストアを開く
    public static void OpenPlatformStore()
    {
        List<CIMstConfig> list = DataControllerBase.GetMasterConfig(null, null);

        if (list == null)
        {
            Debug.Log("CONFIGリストがありません");
            return;
        }

        CIMstConfig temp = null;
        string key = string.Empty;
        string outData = string.Empty;

        // The platform picks which config key holds the store address; with getPlatformType fixed
        // to GOOGLE the key is STORE_URL_GOOGLE.
        switch (Utiles.getPlatformType())
        {
            // 楽天
            case platform.RAKUTEN:
                key = CONFIG.STORE_URL_RAKUTEN.ToString();
                break;
            // iOS
            case platform.APPLE:
                key = CONFIG.STORE_URL_APPLE.ToString();
                break;
            // Android
            case platform.GOOGLE:
                key = CONFIG.STORE_URL_GOOGLE.ToString();
                break;
        }

        if (key == string.Empty)
            Debug.Log("サーバーにデータがありません");

        // Only the first config row with that key is used; its value passes through decode, and an
        // empty result opens nothing.
        list = list.FindAll(a => a.key == key);
        if (list.Count <= 0)
        {
            Debug.Log("リストがありません");
            return;
        }


        temp = list[0];
        outData = temp.value;

        outData = decode(outData);
        if(!string.IsNullOrEmpty(outData))
            Application.OpenURL(outData);
    }

    //-----------------
    public static string escape(string url)
    {
        var encoding = System.Text.Encoding.GetEncoding("utf-8");
        // EscapeURL writes spaces as "+", and the replace turns each into "%20", so "a b" becomes
        // "a%20b".
        return WWW.EscapeURL(url, encoding).Replace("+", "%20");
    }
    //-----------------
    public static string decode(string url)
    {
        // Reverses percent-escaping, the step OpenPlatformStore applies to the stored store
        // address before opening it.
        return WWW.UnEscapeURL(url);
    }
}
