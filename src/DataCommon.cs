/*
 * Keeps the game clock as Unix seconds corrected by server time, and derives the talk, game and
 * story points, an interval gate and a cached present count from it. setServerUnixTime only stores
 * a raw server time. The next updateUnixTime applies it, and later reads return that cached value.
 * The point methods compare server update stamps with the clock. GetPresentCount refreshes the
 * profile at most once per cache period, and callers that arrive during a download are queued.
 */
using System;
using UnityEngine; 
using System.Security.Cryptography;
using System.Collections.Generic;
using LitJson;
using UniRx;
using CielaSpike;

public static class DataCommon {
	/// <summary>
	/// Seconds needed to regain one point; both members are 1200.
	/// </summary>
	public enum POINT_RECOVERY_TIME{
		TALK_RECOVERY_TIME		=300*4,//回復時間[sec]
		GAME_RECOVERY_TIME		=300*4,//回復時間[sec]
	}

	public const int STORY_MAX          = 5;
	public const int TALK_MAX         = 5;
	public const int GAME_MAX         = 5;
    public const int APPLI_DERAY_SEC    = 0;
    /// <summary>
    /// Cache period of GetPresentCount: 300 seconds.
    /// </summary>
    public const int PRESENT_COUNT_DERAY_SEC = 5 * 60;

    private static long mCurrentUnixTime = 0;
	private static long mLocalUnixTime = 0;
	/// <summary>
	/// Server time minus device time, in seconds.
	/// </summary>
	private static long mServerTimeDiff = 0;
	private static bool mIsServerTime = false;
	/// <summary>
	/// Raw server time waiting for updateUnixTime; null when nothing is pending.
	/// </summary>
	private static string mApiServerTime = null;

	private static DateTime mUnixTimeOrigin;

#region 現在値取得系

	/// <summary>
	/// Returns {points now, seconds until the next point}. One point is added per whole interval
	/// since the stamp, and the total is clamped to 0..pointMax. For example, 2 points stamped 2500
	/// s ago with a 1200 s interval give 2 + 2 = 4.
	/// </summary>
	static int[] getCurrentData( int pointMax , int srv_vitality , int srv_vitality_update, POINT_RECOVERY_TIME recovery_time) 
	{
		int TimeNow = getCurrentUnixTime ();
		int[] ret = new int[2];

		int time = TimeNow - srv_vitality_update;
		ret[0] = srv_vitality + (time/(int)recovery_time);
		if (ret[0] < 0) {//念のため・・・
			ret[0] = 0;
		}
		if(ret[0]>pointMax){//念のため
			ret[0]=pointMax;
		}

		// When the stamp is not in the past, a full interval is added on top.
		ret[1]=(int)recovery_time-((time+977616000)%(int)recovery_time);
		if (time <= 0) {
			ret[1] += (int)recovery_time;
		}
		return ret;
	}

	//現在残りおはなし回数取得
	public static int[] getTalkCurrentData(int srv_vitality ,int srv_vitality_update )
	{
		return getCurrentData (TALK_MAX, srv_vitality, srv_vitality_update,POINT_RECOVERY_TIME.TALK_RECOVERY_TIME);
	}

	//現在残りゲーム回数取得
	public static int[] getGameCurrentData(int srv_vitality ,int srv_vitality_update )
	{
		return getCurrentData (GAME_MAX, srv_vitality, srv_vitality_update,POINT_RECOVERY_TIME.TALK_RECOVERY_TIME);
	}

	/////////////////////////////
	// Story
	//現在残りストーリー回数取得
	public static int getStoryCurrentData(int srv_vitality ,int srv_vitality_update )
	{
		// Story points refill to STORY_MAX at the first local 05:00 strictly after the stamp. A
		// stamp at 04:30 gives 05:00 the same day, and one at 06:00 gives 05:00 the next day.
		DateTime nowTime = GetUnixTimeOrigin ().AddSeconds (srv_vitality_update);
		//サーバーから来た時刻
		DateTime stoTime =	nowTime.ToLocalTime ();

		//回復時刻
		DateTime recTime = new DateTime (stoTime.Year, stoTime.Month, stoTime.Day, 5, 0, 0);
		if (stoTime.Ticks >= recTime.Ticks) {
			recTime=recTime.AddDays(1);
		}


		DateTime now = GetNowDateTime ().AddSeconds (0);

		int ret = 0;
		if (now.Ticks >= recTime.Ticks) {
			ret = STORY_MAX;
		}
		else {
			ret = srv_vitality;
		}
	
		return ret;

		
	}

    public static long FromDateTime(DateTime dateTime)
    {
        TimeSpan span = dateTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return (long)span.TotalSeconds;
    }

    /// <summary>
    /// Returns the cached value without refreshing it, so the clock only moves when updateUnixTime
    /// runs. A value not above zero triggers initUnixTime.
    /// </summary>
    public static int getCurrentUnixTime() {
		if (mCurrentUnixTime <= 0) initUnixTime();
		return (int) mCurrentUnixTime;
	}

	/// <summary>
	/// Also drops the pending server time and the correction, so the clock falls back to device
	/// time.
	/// </summary>
	public static void initUnixTime() {
        mUnixTimeOrigin = new DateTime(1970, 1, 1);
        mServerTimeDiff = 0;
		mIsServerTime = false;
		mApiServerTime = null;
		updateUnixTime ();
	}

	public static DateTime GetUnixTimeOrigin()
	{
		return new DateTime (mUnixTimeOrigin.Ticks);

	}

	public static DateTime GetNowDateTime(){

	
		DateTime nowTime = GetUnixTimeOrigin ().AddSeconds (getCurrentUnixTime ());
		return nowTime.ToLocalTime ();
	}

	public static void updateUnixTime() {
		mLocalUnixTime = (long)(System.DateTime.UtcNow - mUnixTimeOrigin).TotalSeconds;
		mCurrentUnixTime = mLocalUnixTime + mServerTimeDiff;
		if (mApiServerTime != null) {
			long serverTime = 0;
			try {
				serverTime = long.Parse(mApiServerTime.Trim('"')); // 前後のダブルクウォートを省く
			} catch (System.FormatException) {
				serverTime = 0;
			}
			if (serverTime > 0) {
				// A server time is adopted when it is the first one, or when it differs from the
				// corrected clock by 30 s or more. For example, local 1000 with server 1040 sets
				// the correction to 40.
				if (!mIsServerTime || Mathf.Abs(mCurrentUnixTime - serverTime) >= 30) {
					mIsServerTime = true;
					mServerTimeDiff = serverTime - mLocalUnixTime;
					mCurrentUnixTime = mLocalUnixTime + mServerTimeDiff;
				}
			}
			// The pending string is used once, whether or not it parsed.
			mApiServerTime = null;
		}
	}

	public static void setServerUnixTime(string serverTime) {
		mApiServerTime = serverTime;
	}

	/** 指定時間内なら判定を拒否するチェック関数 */
	public static bool checkIntervalTime(ref int lastTime , int intervalTime) {
		int now = getCurrentUnixTime ();

		// lastTime is in/out. A non-positive interval, an unset lastTime or one in the future
		// passes and stores now.
		if (intervalTime <= 0 || lastTime <= 0 || lastTime > now) {
			lastTime = now;//現在時間を入れて返す
			return true;
		}

		// With lastTime 100 and interval 30, now 120 fails; now 130 passes and stores 130.
		if (now < (lastTime + intervalTime)) { return false; }
		
		lastTime = now;//現在時間を入れて返す

		return true;
	}

    //DataStorage更新が必要な物はこっちで管理
    private static bool PresentCheck = false;
    /// <summary>
    /// Callbacks waiting on the running download; they all get the same count.
    /// </summary>
    private static List<Action<int>> PresentCheckAction = null;
    private static int PresentCountLastAccess = -1;

    /// <summary>
    /// プレゼントの数を取得
    /// </summary>
    /// <param name="ForcingCheck"></param>
    /// <param name="result"></param>
    public static void GetPresentCount(bool ForcingCheck,Action<int> result)
    {
        // A refresh runs on first use, when forced, or once the cache period has passed. With the
        // last access at 1000, it refreshes from 1300 on.
        if(PresentCountLastAccess == -1|| PresentCountLastAccess + PRESENT_COUNT_DERAY_SEC <= getCurrentUnixTime() || ForcingCheck)
        {
            //問い合わせ中だったら、キューにいれる
            if (PresentCheck)
            {
                // A download is already running, so this callback just joins its queue.
                PresentCheckAction.Add(result);
                return;
            }
            PresentCheck = true;
            PresentCheckAction = new List<Action<int>>();
            PresentCheckAction.Add(result);

            //プロファイルダウンロード
            CCommon common = new CCommon();
            common.downloadUserProfile(Core.Base.CachedMonoSingleton<DataStorage>.instance, new Action<bool>((bool _) =>
            {
                // The success flag is ignored, so the timestamp and the callbacks advance either
                // way.
                PresentCountLastAccess = getCurrentUnixTime();

                //プレゼントの数取得
                int count = Utiles.getNewPresentCount();
                PresentCheckAction.ForEach(act => act(count));

                //予約済みの結果に返す
                PresentCheck = false;
            }), new NetworkTemplate.NonBasePopUp());
            
        }
        else
        {
            // Within the cache period, the locally held count is returned at once.
            result(Utiles.getNewPresentCount());
        }
    }
    #endregion
}
