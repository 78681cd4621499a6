/*
 * Maps each tutorial sale event to the numeric id the tracking service expects, keyed by store and
 * by build mode, and forwards events and purchases to PartytrackManager. The static rows in data
 * are copied into a list when the type initializes. Every SendEvent overload searches that list
 * for the row whose event, store and TestMode match the running build, then passes only that row's
 * TrackId on. A missing row logs a warning and sends nothing, while SendPayment skips the table
 * and reports a purchase's name and price in yen.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PartyTrackData
{
	/// <summary>
	/// One row of the lookup table: which event it is, which store build it applies to, which build
	/// mode it belongs to, and the id actually sent. Rows are built once in data, and nothing in
	/// this class changes them afterward.
	/// </summary>
	private class SendEventClass
	{
		/// <summary>
		/// Each event appears six times in the table, once for every store and mode pair.
		/// </summary>
		public eSendEvent EventType;
		/// <summary>
		/// This id is the only field sent to PartytrackManager; the other fields exist only to pick
		/// the row.
		/// </summary>
		public int TrackId;
		public platform StoreType;
		/// <summary>
		/// This flag is compared for inequality against Utiles.debug, so rows with true are chosen
		/// while Utiles.debug is false and rows with false otherwise.
		/// </summary>
		public bool TestMode;

		public SendEventClass(eSendEvent eventType, int trackId, platform store, bool TestMode)
		{
			this.EventType = eventType;
			this.TrackId = trackId;
			this.StoreType = store;
			// The this. prefix is needed because the parameter has the same name as the field;
			// without it the parameter would be assigned to itself and the field would stay false.
			this.TestMode = TestMode;
		}
	}

	/// <summary>
	/// イベントId
	/// </summary>
	public enum eSendEvent
	{
        tutorial01,  // 1日目向けセール告知
        tutorial02,  // 1日目向けセール購入
        tutorial03,  // 2日目向けセール告知
        tutorial04,  // 2日目向けセール購入
        tutorial05,  // 3日目向けセール告知
        tutorial06,  // 3日目向けセール購入
        tutorial07,  // 4日目向けセール告知
        tutorial08,  // 4日目向けセール購入
        tutorial09,  // 5日目向けセール告知
        tutorial10,  // 5日目向けセール購入
        tutorial11,  // 6日目向けセール告知
        tutorial12,  // 6日目向けセール購入
        tutorial13,  // 7日目向けセール告知
        tutorial14,  // 7日目向けセール購入
        tutorial15,  // 8日目向けセール告知
        tutorial16,  // 8日目向けセール購入
        tutorial17,  // 9日目向けセール告知
        tutorial18,  // 9日目向けセール購入
        tutorial19,  // 10日目向けセール告知
        tutorial20,  // 10日目向けセール購入
        tutorial21,  // 期間中向けセール告知
        tutorial22,  // 期間中向けセール購入
        tutorial23,  // CV記録解放向けセール告知

	}

	/// <summary>
	/// カスタムタグ
	/// </summary>
	public enum eCustumTagName
	{
		/// <summary>
		/// None makes the tagged SendEvent overload drop the tag and the value and fall back to the
		/// plain overload.
		/// </summary>
		None,
		/// <summary>
		/// Member names are sent verbatim as tag names through ToString, so renaming a member
		/// changes what the service receives.
		/// </summary>
		achievement,
		level_value,
	}

	/// <summary>
	/// Twenty-three events, three stores and two TestMode values give 138 rows, one per
	/// combination. Because each combination occurs once, the single match List.Find returns does
	/// not depend on row order. A duplicate combination would let the earlier row win silently. A
	/// new eSendEvent member needs six rows here, or sending it only produces warnings.
	/// </summary>
	static SendEventClass[] data = new SendEventClass[] 
	{
		// ------本番用(iOS)---------------------------
		new SendEventClass(eSendEvent.tutorial01, 41284, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial02, 41285, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial03, 41286, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial04, 41287, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial05, 41288, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial06, 41289, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial07, 41290, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial08, 41291, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial09, 41292, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial10, 41293, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial11, 41294, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial12, 41295, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial13, 41296, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial14, 41297, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial15, 41298, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial16, 41299, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial17, 41300, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial18, 41301, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial19, 41302, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial20, 41303, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial21, 41304, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial22, 41305, platform.APPLE, true),
		new SendEventClass(eSendEvent.tutorial23, 41306, platform.APPLE, true),

		// ------テスト用(iOS)---------------------------
		new SendEventClass(eSendEvent.tutorial01, 41763, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial02, 41764, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial03, 41765, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial04, 41766, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial05, 41767, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial06, 41768, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial07, 41769, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial08, 41770, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial09, 41771, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial10, 41772, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial11, 41773, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial12, 41774, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial13, 41775, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial14, 41776, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial15, 41777, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial16, 41778, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial17, 41779, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial18, 41780, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial19, 41781, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial20, 41782, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial21, 41783, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial22, 41784, platform.APPLE, false),
		new SendEventClass(eSendEvent.tutorial23, 41785, platform.APPLE, false),

		// ------本番用(Android)---------------------------
		new SendEventClass(eSendEvent.tutorial01, 41260, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial02, 41261, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial03, 41262, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial04, 41263, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial05, 41264, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial06, 41265, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial07, 41266, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial08, 41267, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial09, 41268, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial10, 41269, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial11, 41270, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial12, 41271, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial13, 41272, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial14, 41273, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial15, 41274, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial16, 41275, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial17, 41276, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial18, 41277, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial19, 41278, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial20, 41279, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial21, 41280, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial22, 41281, platform.GOOGLE, true),
		new SendEventClass(eSendEvent.tutorial23, 41282, platform.GOOGLE, true),

		// ------テスト用(Android)---------------------------
		new SendEventClass(eSendEvent.tutorial01, 41787, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial02, 41788, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial03, 41789, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial04, 41790, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial05, 41791, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial06, 41792, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial07, 41793, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial08, 41794, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial09, 41795, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial10, 41796, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial11, 41797, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial12, 41798, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial13, 41799, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial14, 41800, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial15, 41801, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial16, 41802, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial17, 41803, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial18, 41804, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial19, 41805, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial20, 41806, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial21, 41807, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial22, 41808, platform.GOOGLE, false),
		new SendEventClass(eSendEvent.tutorial23, 41809, platform.GOOGLE, false),

		// ------本番用(楽天)---------------------------
		new SendEventClass(eSendEvent.tutorial01, 40816, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial02, 40817, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial03, 40818, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial04, 40819, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial05, 40820, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial06, 40821, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial07, 40822, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial08, 40823, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial09, 40824, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial10, 40825, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial11, 40826, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial12, 40827, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial13, 40828, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial14, 40829, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial15, 40830, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial16, 40831, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial17, 40832, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial18, 40833, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial19, 40834, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial20, 40835, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial21, 40836, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial22, 40837, platform.RAKUTEN, true),
		new SendEventClass(eSendEvent.tutorial23, 40838, platform.RAKUTEN, true),

		// ------テスト用(楽天)---------------------------
		new SendEventClass(eSendEvent.tutorial01, 41739, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial02, 41740, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial03, 41741, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial04, 41742, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial05, 41743, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial06, 41744, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial07, 41745, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial08, 41746, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial09, 41747, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial10, 41748, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial11, 41749, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial12, 41750, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial13, 41751, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial14, 41752, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial15, 41753, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial16, 41754, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial17, 41755, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial18, 41756, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial19, 41757, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial20, 41758, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial21, 41759, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial22, 41760, platform.RAKUTEN, false),
		new SendEventClass(eSendEvent.tutorial23, 41761, platform.RAKUTEN, false),
	};

	/// <summary>
	/// Static field initializers run in textual order, so data must stay declared above this line.
	/// If it moved below, the list constructor would receive null and type initialization would
	/// throw. The list holds the same row objects as the array.
	/// </summary>
	private static List<SendEventClass> TrackDatas = new List<SendEventClass>(data);

	/// <summary>
	/// 決済トラッキングイベント送信
	/// </summary>
	/// <param name="store">対象購入ストア情報(この情報に登録されている価格を送信する)</param>
	public static void SendPayment(CIMstStore store)
	{
		// Quantity is fixed at 1 and currency at JPY, so the store's price is reported as one yen
		// purchase whatever the platform or build mode. A null store throws a
		// NullReferenceException here.
		PartytrackManager.SendPayment(store.name, 1, store.price, PartytrackManager.ePaymentCode.JPY);
	}

	/// <summary>
	/// トラッキングイベント送信
	/// </summary>
	/// <param name="eventId">PartyTrackData.eSendEvent.xxxx</param>
	public static void SendEvent(eSendEvent eventId)
	{
		// For example, tutorial05 on a GOOGLE build with Utiles.debug false matches the row with
		// TrackId 41264; with Utiles.debug true it matches 41791. The platform and debug values
		// are read inside the predicate, so they are evaluated again for each row scanned.
		SendEventClass sendEvent = TrackDatas.Find(a => a.EventType == eventId && a.StoreType == Utiles.getPlatformType() && a.TestMode != Utiles.debug );

		// Null means no row fits the current store and mode, as with any platform value that has
		// no rows in the table.
		if (sendEvent != null)
		{
			PartytrackManager.SendEvent(sendEvent.TrackId);
		}
		else
		{
            // バグ混入していると、SendEvent( eSendEvent e) から 抜けてしまうので威力を　Error: Not SendEvent -> Warning: Not SendEvent に落としている
            Debug.LogWarning("Not SendEventTag. [" + eventId.ToString() + "]" );
		}
	}

	/// <summary>
	/// トラッキングイベント送信
	/// </summary>
	/// <param name="eventId">PartyTrackData.eSendEvent.xxxx</param>
	/// <param name="customName">イベント特殊条件</param>
	/// <param name="customValue">イベント特殊条件数値</param>
	public static void SendEvent(eSendEvent eventId, eCustumTagName customName, string customValue)
	{
		if(customName==eCustumTagName.None)
		{
			// Returning right after the delegation avoids a second lookup and a second warning for
			// the same call.
			SendEvent(eventId);
			return;
		}

		// This is the same lookup as in the plain overload; keep the three predicates identical,
		// or the overloads would send different ids for one event.
		SendEventClass sendEvent = TrackDatas.Find(a => a.EventType == eventId && a.StoreType == Utiles.getPlatformType() && a.TestMode != Utiles.debug );

		if (sendEvent != null)
		{
			// ToString yields the enum member name, so level_value is sent as the literal tag name
			// level_value, together with customValue unchanged.
			PartytrackManager.SendEvent(sendEvent.TrackId,customName.ToString(),customValue);
		}
		else
		{
            // バグ混入していると、SendEvent( eSendEvent e) から 抜けてしまうので威力を　Error: Not SendEvent -> Warning: Not SendEvent に落としている
            Debug.LogWarning("Not SendEventTag. [" + eventId.ToString() + "]" );
		}
	}

	/// <summary>
	/// This overload has no None shortcut: the hash array is passed on unchanged, even when it is
	/// null or empty, and its contents are never inspected here.
	/// </summary>
	public static void SendEvent(eSendEvent eventId, object[] hash)
	{
		SendEventClass sendEvent = TrackDatas.Find(a => a.EventType == eventId && a.StoreType == Utiles.getPlatformType() && a.TestMode != Utiles.debug);
		if (sendEvent != null)
		{
			PartytrackManager.SendEvent(sendEvent.TrackId,hash);
		}
		else
		{
			// バグ混入していると、SendEvent( eSendEvent e) から 抜けてしまうので威力を　Error: Not SendEvent -> Warning: Not SendEvent に落としている
			Debug.LogWarning("Not SendEventTag. [" + eventId.ToString() + "]" );
		}
	}
}
