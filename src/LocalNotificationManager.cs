/*
 * Schedules device notifications for when talk, game and event-game stamina will be full again,
 * and withdraws them when the app comes back. Awake builds the three entries in mInfo and cancels
 * any left pending under their ids. When the app pauses with IsEnable set, SetupVitalNotification
 * works out the seconds to a full refill for each stamina. It reads event stamina only for events
 * cached by InitEventGameNotification, which runs lazily if it has not run yet. On resume,
 * CancelVitalNotification withdraws every entry that was marked active.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;

public class LocalNotificationManager : MonoSingleton<LocalNotificationManager>
{
	/// <summary>
	/// Values are used as indexes into mInfo, so their order must match the order of the entries
	/// built in Awake.
	/// </summary>
	private enum Type
	{
		VITAL_TALK,
		VITAL_GAME,
		VITAL_EVENT_GAME,
		
		Length
	}
	
	private class NotificationInfo
	{
		public string id;
		public string text;
		public bool isActive;
		
		public NotificationInfo( string _id, string _text )
		{
			id   = _id;
			text = _text;
		}
	}
	
	private class GameEventInfo
	{
		public CIMstEvent evt;
		public System.DateTime dateFrom;
		public System.DateTime dateTo;
	}
	
	
	private const string	APP_TITLE		= "運命の恋をしたオトナたち";
	private const int		NO_NOTIFY_SEC	= 0;
	
	private NotificationInfo[] mInfo;
	
	/// <summary>
	/// Stays null until InitEventGameNotification runs; SetupVitalNotification checks for null and
	/// fills it before first use.
	/// </summary>
	private List<GameEventInfo> mGameEvent;
	
	
	private void Awake()
	{
		Debug.Log( "ローカル通知マネージャ起動" );

		mInfo = new NotificationInfo[] {
			new NotificationInfo( "VITAL_TALK",			"Talk体力が全回復しました！" ),
			new NotificationInfo( "VITAL_GAME",			"Game体力が全回復しました！" ),
			new NotificationInfo( "VITAL_EVENT_GAME",	"EventGame体力が全回復しました！" ),
		};
		
		MobileLocalNotification.instance.Initialize();
		
		foreach( NotificationInfo info in mInfo )
		{
			MobileLocalNotification.instance.Cancel( info.id );
		}
	}

	// ローカル通知をするかどうか
	public bool IsEnable
	{
		get;
		private set;
	}

	public void Enable( bool enable )
	{
		IsEnable = enable;
		
		Debug.Log( "ローカル通知：" + ((IsEnable)? "する" : "しない") );
	}
	
	public void InitEventGameNotification()
	{
		mGameEvent = new List<GameEventInfo>();
		
		System.DateTime now = DataCommon.GetNowDateTime();
		
		// Takes events of type 22 with option 0 and keeps only those whose end time is still
		// ahead, so events that have already ended are never looked at again on pause.
		List<CIMstEvent> events = DataControllerBase.GetMasterEvent( this, "type = " + 22 + " and option = 0" );
		foreach( CIMstEvent e in events )
		{
    		System.DateTime date_to = System.Convert.ToDateTime( e.date_to );
    		if( now.CompareTo( date_to ) < 0 )
    		{
				GameEventInfo info = new GameEventInfo();
				info.evt = e;
				info.dateFrom = System.Convert.ToDateTime( e.date_from );
				info.dateTo   = date_to;
				mGameEvent.Add( info );
			}
		}
		
		Debug.Log( string.Format( "EventGame体力のローカル通知を行うイベント：{0}個", mGameEvent.Count ) );
	}
	
	/// <summary>
	/// Pausing schedules the notifications only when enabled, but resuming always cancels, so
	/// disabling the setting mid-session still clears earlier schedules.
	/// </summary>
	private void OnApplicationPause( bool isPause )
	{
		if( isPause )
		{
			if( IsEnable )
			{
				SetupVitalNotification();
			}
		}
		else
		{
			CancelVitalNotification();
		}
	}
	
	private void SetupVitalNotification()
	{
		ModUserProfile modProfile = new ModUserProfile();
		int second = CalcTotalVitalTime( DataCommon.getTalkCurrentData( modProfile.TalkVitality, modProfile.TalkVitalityUpdate ), 5, 1200 );
		if( second > 0 )
		{
			SetNotification( Type.VITAL_TALK, second );
		}
		
		second = CalcTotalVitalTime( DataCommon.getGameCurrentData( modProfile.GameVitality, modProfile.GameVitalityUpdate ), 5, 1200 );
		if( second > 0 )
		{
			SetNotification( Type.VITAL_GAME, second );
		}
		
		if( mGameEvent == null ) InitEventGameNotification();
		if( mGameEvent.Count > 0 )
		{
			ModUserEvent modEvent = new ModUserEvent();
			System.DateTime now = DataCommon.GetNowDateTime();
			foreach( GameEventInfo info in mGameEvent )
			{
				// イベント期間外なら無視
				if( now.CompareTo( info.dateFrom ) < 0 || now.CompareTo( info.dateTo ) > 0 ) continue;
				
				// 情報の取得
				TblUserEvent _event = modEvent.FindByPK( info.evt.id );
				if( _event == null ) continue;
				
				// EventGame体力通知
				second = CalcTotalVitalTime( DataCommon.getGameCurrentData( _event.game_vitality, _event.game_vitality_update ), 5, 1200 );
				
				if( second > 0 )
				{
					// 現在時刻からイベント終了までの秒数が、回復時間より小さければ
					// ローカル通知OFF
					int esecond = (int)info.dateTo.Subtract( now ).TotalSeconds;
					// The notification is set only when stamina fills before the event ends. For
					// example, with 2700 seconds to full and 1800 seconds left in the event,
					// nothing is scheduled. Every qualifying event uses the same VITAL_EVENT_GAME
					// entry.
					if( second < esecond )
					{
						SetNotification( Type.VITAL_EVENT_GAME, second );
					}
				}
			}
		}
	}
	
	private void CancelVitalNotification()
	{
		CancelNotification( Type.VITAL_TALK );
		CancelNotification( Type.VITAL_GAME );
		CancelNotification( Type.VITAL_EVENT_GAME );
	}
	
	/// <summary>
	/// vital[0] is the current stamina and vital[1] is added as the seconds left until the next
	/// point. Worked example: vital {2, 300}, max 5, 1200 per point gives (5-2-1)*1200+300 = 2700
	/// seconds. At or above max it returns 0, and callers skip scheduling.
	/// </summary>
	private int CalcTotalVitalTime( int[] vital, int vitalMax, int recoveryTime )
	{
		if( vital[0] >= vitalMax ) return NO_NOTIFY_SEC;
		
		// 残り何回分か
		int leftCount = vitalMax-vital[0]-1;
		
		// 残り何秒か
		return leftCount * recoveryTime + vital[1];
	}
	
	private void SetNotification( Type type, int second )
	{
		NotificationInfo info = mInfo[(int)type];
		
		Debug.Log( string.Format( "ローカル通知設定[{0}] {1}:{2:00}秒後", info.id, second/60, second%60 ) );
		MobileLocalNotification.instance.Show(
			second, info.id, info.text, APP_TITLE, info.text,
			"small_icon", "large_icon",
			Utiles.findEnv( -1 ).bundleIdentifier
		);
		
		// This flag is what makes CancelNotification act for this type; types never scheduled are
		// not cancelled.
		info.isActive = true;
	}
	
	private void CancelNotification( Type type )
	{
		NotificationInfo info = mInfo[(int)type];
		if( info.isActive == false ) return;
		
		
		Debug.Log( string.Format( "ローカル通知キャンセル[{0}]", info.id ) );
		MobileLocalNotification.instance.Cancel( info.id );
	}
	
}
