/*
 * Wraps the Adjust SDK for analytics. Init builds a config from the static token, environment and
 * log level, hooks a logger for attribution changes and starts the SDK. SendAdjustEvent and
 * SendAdjustBuyEvent then turn game enums or store records into event tokens and track them.
 * Tutorial events are looked up by enum position in a parallel string array, while purchases are
 * found by store id in a list. Tutorial events are suppressed in tool mode; purchase events are
 * not.
 */
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;
using System;
public static class AdjustManager 
{
		private static string app_token = "YOUR_ADJUST_APP_TOKEN";
		private static AdjustEnvironment environment =
			AdjustEnvironment.Production;
		private static AdjustLogLevel log_level = AdjustLogLevel.Verbose;

		/// <summary>
		/// GooglePlayストアイベントトークン.
		/// </summary>
		private static readonly string[] AdjustGoogleEventID =
		{
				"op4s5s",		// tutorial01
				"ouf4qr",		// tutorial02
				"iu8wtn",		// tutorial03
				"66o7km",		// tutorial04
				"gx8xof",		// tutorial05
				"hcg6ni",		// tutorial06
				"9rvd43",		// tutorial07
				"vf75c4",		// tutorial08
				"fkbvpf",		// tutorial09
				"utcx8m",		// tutorial10
				"w9vo8z",		// tutorial11
				"nrtqon",		// tutorial12
				"yxigd5",		// tutorial13
				"pxhdzz",		// tutorial14
				"rrd4ow",		// tutorial15
				"uu0hpz",		// tutorial16
				"fu751w",		// tutorial17
				"il80gl",		// tutorial18
				"hvh0j1",		// tutorial19
				"s403o3",		// tutorial20
				"c841xa",		// tutorial21
				"dwoh1j",		// tutorial22
				"ftt9gj",		// tutorial23

		};

		public static void Init()
		{
				// Every setting has to be placed on adjustConfig before Adjust.start at the end;
				// the log lines in between only echo the values.
				AdjustConfig adjustConfig = new AdjustConfig(app_token, environment);
				adjustConfig.setLogLevel(log_level);
				// Attribution updates are routed to attributionChangedDelegate, which only logs
				// them.
				adjustConfig.setAttributionChangedDelegate(attributionChangedDelegate, "Adjust");

				Debug.Log("adjust AppToken : " + adjustConfig.appToken.ToString());
				Debug.Log("adjust Environment : " + environment.ToString());
				Debug.Log("adjust LogLevel : " + log_level.ToString());
				Debug.Log("adjust EventBufferingEnabled : " + adjustConfig.eventBufferingEnabled.ToString());

				Adjust.start(adjustConfig);
		}

		/// <summary>
		/// Member order is the contract with AdjustGoogleEventID: tutorial01 is 0 and reads
		/// "op4s5s". Adding a member without a token at the same position makes the array lookup
		/// throw an index exception.
		/// </summary>
		public enum eSendEvent
		{
				tutorial01,
				tutorial02,
				tutorial03,
				tutorial04,
				tutorial05,
				tutorial06,
				tutorial07,
				tutorial08,
				tutorial09,
				tutorial10,
				tutorial11,
				tutorial12,
				tutorial13,
				tutorial14,
				tutorial15,
				tutorial16,
				tutorial17,
				tutorial18,
				tutorial19,
				tutorial20,
				tutorial21,
				tutorial22,
				tutorial23,
		}

		public static void SendAdjustEvent(eSendEvent eventID)
		{
				// In tool mode (still checking or script checking) no tutorial event is sent at
				// all.
				if ( ChkToolMode() )
				{
						return;
				}

				// The enum is cast to its position, e.g. tutorial03 becomes 2 and picks the third
				// token.
				Debug.Log("adjust SendEvent : " + AdjustGoogleEventID[(int)eventID].ToString());

				AdjustEvent adjustEvent = new AdjustEvent(AdjustGoogleEventID[(int)eventID]);

				Adjust.trackEvent(adjustEvent);
		}

		#region Payment
		/// <summary>
		/// Pairs a store id with the event token sent when that item is bought.
		/// </summary>
		public class StoreInfo
		{
				public int id;				// eStore id
				public string event_id;		// GooglePlayストアイベントトークン 価格変わったときに取得しておく

				public StoreInfo(int _id, string _event_id)
				{
						id = _id;
						event_id = _event_id;
				}
		}
		/// <summary>
		/// 課金時のストア情報
		/// </summary>
		public static readonly List<StoreInfo> _google_store_info = new List
			<StoreInfo>()
			{
				// Searched linearly by id in SendAdjustBuyEvent; ids must stay unique because Find
				// returns only the first match.
				new StoreInfo(20101, "kiqozo"),
				new StoreInfo(20102, "buzgl7"),
				new StoreInfo(20103, "mps5x5"),
				new StoreInfo(20104, "j74eaa"),
				new StoreInfo(20105, "mmrxm0"),
				new StoreInfo(20106, "eoyzn6"),
				new StoreInfo(20201, "bbhpqc"),
				new StoreInfo(20202, "9hyekg"),
				new StoreInfo(20203, "l8hmy6"),
				new StoreInfo(20204, "hw8swz"),
				new StoreInfo(20205, "bybdjj"),
				new StoreInfo(20206, "bot6nx"),
				new StoreInfo(30301, "ghgubj"),
		};
		/// <summary>
		/// The only currency; its name string "JPY" is passed as the revenue currency code.
		/// </summary>
		public enum ePaymentCode
		{
				JPY,
		}

		public static void SendAdjustBuyEvent(CIMstStore store)
		{
				// Find returns null when store.id has no entry, which logs an error and drops the
				// purchase event.
				StoreInfo storeInfo =
						_google_store_info.Find(delegate (StoreInfo x) { return x.id == store.id; });

				if (storeInfo == null)
				{
						Debug.LogError("トラッキングイベントに間違いがあります。");
						return;
				}

				Debug.Log("adjust Sendpayment : " + storeInfo.event_id);

				Debug.Log("adjust Price : " + store.price.ToString());
				Debug.Log("adjust StoreProductID : " + store.product_id.ToString());

				AdjustEvent adjustEvent = new AdjustEvent(storeInfo.event_id);

				// store.price is reported as the revenue amount in JPY.
				adjustEvent.setRevenue(store.price, ePaymentCode.JPY.ToString());
				// Joining the product id and a fresh GUID, e.g. "<product>_<guid>", gives two
				// purchases of the same product distinct transaction ids.
				adjustEvent.setTransactionId(store.product_id.ToString() + "_" + Guid.NewGuid().ToString());

				Adjust.trackEvent(adjustEvent);
		}
		#endregion

		/// <summary>
		/// True when either Utiles.StillCheck or Utiles.ScriptCheck is set.
		/// </summary>
		private static bool ChkToolMode()
		{
				if ( Utiles.StillCheck || Utiles.ScriptCheck )
				{
						return true;
				}

				return false;
		}

		/// <summary>
		/// Logs each attribution field on its own line, skipping fields that are null.
		/// </summary>
		private static void attributionChangedDelegate(AdjustAttribution attribution)
		{
				Debug.Log("Attribution changed");

				if (attribution.trackerName != null)
				{
						Debug.Log("trackerName " + attribution.trackerName);
				}
				if (attribution.trackerToken != null)
				{
						Debug.Log("trackerToken " + attribution.trackerToken);
				}
				if (attribution.network != null)
				{
						Debug.Log("network " + attribution.network);
				}
				if (attribution.campaign != null)
				{
						Debug.Log("campaign " + attribution.campaign);
				}
				if (attribution.adgroup != null)
				{
						Debug.Log("adgroup " + attribution.adgroup);
				}
				if (attribution.creative != null)
				{
						Debug.Log("creative " + attribution.creative);
				}
		}
}
