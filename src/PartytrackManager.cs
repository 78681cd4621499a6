/*
 * Forwards app start, payment and event reports to Partytrack. Init starts the tracker with test
 * credentials when Utiles.debug is set, and with live ones otherwise. The platform then picks
 * between the Google and Rakuten credentials. Each public method first asks ChkToolMode and does
 * nothing while Utiles.StillCheck or Utiles.ScriptCheck is set.
 */
using UnityEngine;

public static class PartytrackManager {
	
	//google
	public static int GooglePartytrack_appId = 0;
	public static string GooglePartytrack_appKey = "YOUR_GOOGLE_PARTYTRACK_APP_KEY";
	
	//楽天
	public static int RakutenPartytrack_appId = 0;
	public static string RakutenPartytrack_appKey = "YOUR_RAKUTEN_PARTYTRACK_APP_KEY";

	//google
	public static int TestGooglePartytrack_appId = 0;
	public static string TestGooglePartytrack_appKey = "YOUR_TEST_GOOGLE_PARTYTRACK_APP_KEY";
	
	//楽天
	public static int TestRakutenPartytrack_appId = 0;
	public static string TestRakutenPartytrack_appKey = "YOUR_TEST_RAKUTEN_PARTYTRACK_APP_KEY";

	public enum ePaymentCode
	{
		JPY,
	}

	
	public static void Init()
	{
		if(ChkToolMode())return;
		
		if(Utiles.debug)
		{
			// Only GOOGLE and RAKUTEN start the tracker; on any other platform Init returns
			// without starting it.
			if(Utiles.getPlatformType() == platform.GOOGLE)
			{
				Partytrack.start(TestGooglePartytrack_appId , TestGooglePartytrack_appKey);
			}
			else if(Utiles.getPlatformType() == platform.RAKUTEN)
			{
				Partytrack.start(TestRakutenPartytrack_appId , TestRakutenPartytrack_appKey);
			}
		}
		else
		{
			//Partner 測測用アプリ
			if(Utiles.getPlatformType() == platform.GOOGLE)
			{
				Partytrack.start(GooglePartytrack_appId , GooglePartytrack_appKey);
			}
			else if(Utiles.getPlatformType() == platform.RAKUTEN)
			{
				Partytrack.start(RakutenPartytrack_appId , RakutenPartytrack_appKey);
			}
		}
	}

	public static void SendPayment(string item_name , int item_num , double item_price , ePaymentCode code)
	{
		if(ChkToolMode())return;

		// The currency goes out as the enum member's name, such as "JPY". Partytrack takes price
		// last, in a different order from this method's parameters.
		Partytrack.sendPayment(item_name , item_num , code.ToString() , item_price);
	}
	
	public static void SendEvent(int eventId)
	{
		if(ChkToolMode())return;

		Partytrack.sendEvent(eventId);
	}
	
	public static void SendEvent(int eventId , string customName , string customValue)
	{
		if(ChkToolMode())return;

		// The custom parameter is set before sendEvent so that it goes out with this event.
		Partytrack.setCustomEventParameter(customName , customValue);
		Partytrack.sendEvent(eventId);
	}


	//SendEvent( id , key,value , key,value...)
	public static void SendEvent(int eventId , object[] hash)
	{
		if(ChkToolMode())return;

		// hash must alternate key and value; an odd length sends nothing, not even the event.
		if(hash.Length % 2 != 0) return;
		for(int i=0 ; i<hash.Length ; i++)
		{
			string key = hash[i].ToString();
			// The pre-increment moves i onto the value, so each loop pass uses one pair. Example:
			// {"stage", 3, "win", true} sets stage=3 and win=True.
			string value = hash[++i].ToString();
			
			Debug.Log("SendData: " + key + " [" + value + "]");
			Partytrack.setCustomEventParameter(key , value);
		}
		
		Partytrack.sendEvent(eventId);
	}
	
	/// <summary>
	/// PartytrackSendのメインスクリプトを動かさないか
	/// true -> 動作しない
	/// false -> 動作する
	/// </summary>
	private static bool ChkToolMode()
	{
		//今チェック中かどうか
		if(Utiles.StillCheck || Utiles.ScriptCheck)
		{
			return true;
		}
		return false;
	}
}
