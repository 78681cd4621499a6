// The game-server stand-in: the user state's tables and the game rules the handlers share (grants, presents, currencies, vitality, missions, daily login).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private const int VitalMax = 5;
		private const int VitalRecoverSec = 1200;

		/// <summary>The profile columns as the client's TblUserProfile has them, sent by GetProfile and Regist.</summary>
		private const string ProfileCols = "user_id:s uuid:s first_name:s last_name:s user_birthday:s money paid_stone free_stone paid_ticket free_ticket payment_birthday:s main_character_id rank_id grade_id clothing_box furniture_box story_vitality story_vitality_update talk_vitality talk_vitality_update game_vitality game_vitality_update invitation_code:s invited_code:s guest_flag create_time:s update_time:s";

		/// <summary>Per-user tables named and laid out as the client's (t_*), and the server's own (s_*); ":s" marks text.</summary>
		private static Dictionary<string, string> Schema()
		{
			return new Dictionary<string, string>
			{
				["users"] = ProfileCols + " device_uid:s push_option login_date:s login_days bonus_pending bonus_present_id bonus_before_grade new_present read_info_id migration_code:s invite_count subscription_until tutorial_clear initial_done",
				["t_user_album"] = "user_id:s id type event_id status show_flag create_time:s update_time:s",
				["t_user_character"] = "user_id:s id favorability game_unit_value game_total_point game_max_point story_progress story_status complate_flag side_tutorial_clear create_time:s update_time:s",
				["t_user_character_event"] = "user_id:s event_id character_id game_point story_progress story_status clear_flag",
				["t_user_clothing"] = "user_id:s id value status create_time:s update_time:s",
				["t_user_daily_mission"] = "user_id:s mission_id mission_index mission_value clear_flag create_time:s update_time:s",
				["t_user_event"] = "user_id:s event_id main_character_id clear_count game_vitality game_vitality_update game_max_point game_total_point max_unit_value total_unit_value create_time:s update_time:s",
				["t_user_furniture"] = "user_id:s uid furniture_id value pos_x pos_y direction status create_time:s update_time:s",
				["t_user_gacha"] = "user_id:s uid gacha_id rarity type id get_bonus create_time:s update_time:s",
				["t_user_item"] = "user_id:s id value create_time:s update_time:s",
				["t_user_mission"] = "user_id:s character_id shop_id status create_time:s update_time:s",
				["t_user_mission_event"] = "user_id:s event_id character_id shop_id status",
				["t_user_present"] = "user_id:s uid type id value title:s contents:s status create_time:s update_time:s",
				["t_user_shop_condition"] = "user_id:s shop_id status event_id",
				["t_user_shop_setreward"] = "user_id:s shop_id send_index present_id send_date:s status event_id",
				["t_user_story_resource"] = "user_id:s file_name:s",
				["t_user_talk_point"] = "user_id:s main_character_id character_id talk_point",
				["s_key"] = "user_id:s key:s kind:s device_uid:s target:s ref1 ref2 ref3 used created",
				["s_score"] = "user_id:s event_id week:s score unit_value character_id created",
				["s_purchase"] = "user_id:s order_id:s store_id created",
				["s_once"] = "user_id:s kind:s ref:s",
			};
		}

		private static string Stamp() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

		private static string Today() { return DateTime.Now.ToString("yyyy-MM-dd"); }

		/// <summary>A user table's rows for the client, without the owner column.</summary>
		private List<Dictionary<string, object>> Rows(string table, string u, string where = "", params object[] args)
		{
			List<Dictionary<string, object>> rows = db.Q("SELECT * FROM " + table + " WHERE user_id=$0 " + where, new object[] { u }.Concat(args).ToArray());
			rows.ForEach(r => r.Remove("user_id"));
			return rows;
		}

		private Dictionary<string, object> Profile(string u)
		{
			string cols = string.Join(",", ProfileCols.Split(' ').Select(c => "\"" + c.Replace(":s", string.Empty) + "\""));
			return db.One("SELECT " + cols + " FROM users WHERE user_id=$0", u);
		}

		private Dictionary<string, object> User(string u) { return db.One("SELECT * FROM users WHERE user_id=$0", u); }

		/// <summary>Adds to a users column; the column names come from this code only.</summary>
		private void AddTo(string u, string col, long amount) { db.X("UPDATE users SET \"" + col + "\"=\"" + col + "\"+$0, update_time=$1 WHERE user_id=$2", amount, Stamp(), u); }

		private void SetUser(string u, string col, object value) { db.X("UPDATE users SET \"" + col + "\"=$0, update_time=$1 WHERE user_id=$2", value, Stamp(), u); }

		private string NewKey() { return Guid.NewGuid().ToString("N"); }

		private long NextUid(string table, string u) { return db.L("SELECT coalesce(max(uid),0)+1 FROM " + table + " WHERE user_id=$0", u); }

		private static readonly Dictionary<int, string> CurrencyCols = new Dictionary<int, string>
		{
			[7] = "money", [8] = "paid_stone", [9] = "free_stone", [10] = "paid_ticket", [11] = "free_ticket", [20] = "clothing_box", [21] = "furniture_box",
		};

		/// <summary>Gives one object by its OBJECT_TYPE: avatars, interiors, album entries, items, currencies, vitality, boxes or a present.</summary>
		private void Grant(string u, int type, int id, long value, long now)
		{
			switch (type)
			{
				case 1: case 13: case 14: AddCount("t_user_clothing", u, id, value); break;
				case 2: db.Insert("t_user_furniture", "user_id", u, "uid", NextUid("t_user_furniture", u), "furniture_id", id, "value", value, "create_time", Stamp(), "update_time", Stamp()); break;
				case 3: Album(u, id, 3); break;
				case 4: case 12: case 15: case 16: Album(u, id, 4); break;
				case 5: Album(u, id, 5); break;
				case 6:
					// story tickets (effect 8) are the user's tickets, where the client and UseItem count them
					if (J.I(m.Find("m_item", "id", id), "effect_type") == 8) AddTo(u, "free_ticket", value);
					else AddCount("t_user_item", u, id, value);
					break;
				case 17: SpendStory(u, -value, now); break;
				case 18: SpendVital("users", "talk_vitality", -value, now, "user_id=$0", u); break;
				case 19: SpendVital("users", "game_vitality", -value, now, "user_id=$0", u); break;
				case 22: GivePresent(u, id, string.Empty); break;
				default:
					string col;
					if (CurrencyCols.TryGetValue(type, out col)) AddTo(u, col, value);
					break;
			}
		}

		private void AddCount(string table, string u, int id, long value)
		{
			if (db.X("UPDATE " + table + " SET value=value+$0, update_time=$1 WHERE user_id=$2 AND id=$3", value, Stamp(), u, id) == 0)
				db.Insert(table, "user_id", u, "id", id, "value", value, "create_time", Stamp(), "update_time", Stamp());
		}

		/// <summary>Adds an album entry (3 voice, 4 episode, 5 still) as new (status 1) unless the user has it.</summary>
		private bool Album(string u, int id, int type)
		{
			if (db.L("SELECT count(*) FROM t_user_album WHERE user_id=$0 AND id=$1 AND type=$2", u, id, type) > 0) return false;
			string table = type == 3 ? "m_voice" : type == 5 ? "m_still" : "m_episode";
			db.Insert("t_user_album", "user_id", u, "id", id, "type", type, "event_id", J.L(m.Find(table, "id", id), "event_id"), "status", 1, "create_time", Stamp(), "update_time", Stamp());
			return true;
		}

		/// <summary>Puts a master present (m_present -> m_reward rows) into the user's present box (status 1: not received; 0: received, as the client counts).</summary>
		private void GivePresent(string u, long presentId, string contents)
		{
			foreach (JsonObject p in m.Where("m_present", "present_id", presentId))
			{
				foreach (JsonObject r in m.Where("m_reward", "reward_id", J.L(p, "reward_id"))) AddPresent(u, r, J.S(p, "present_name"), contents);
			}
		}

		/// <summary>Puts one reward row {type, id, value} into the user's present box, not received (status 1).</summary>
		private void AddPresent(string u, JsonObject r, string title, string contents)
		{
			db.Insert("t_user_present", "user_id", u, "uid", NextUid("t_user_present", u), "type", J.L(r, "type"), "id", J.L(r, "id"), "value", J.L(r, "value"),
				"title", title, "contents", contents, "status", 1, "create_time", Stamp(), "update_time", Stamp());
			SetUser(u, "new_present", 1);
		}

		/// <summary>Takes a price in money_type 1 (star = money) or 2 (jewel = free stone first, then paid); false when short.</summary>
		private bool Pay(string u, long moneyType, long amount)
		{
			if (amount <= 0) return true;
			if (moneyType == 1)
			{
				if (Db.N(User(u), "money") < amount) return false;
				AddTo(u, "money", -amount);
				return true;
			}
			return SpendFreeFirst(u, "free_stone", "paid_stone", amount);
		}

		/// <summary>Spends amount of what the user holds free and paid (jewels, story tickets), free first; false (nothing spent) if too little is held.</summary>
		private bool SpendFreeFirst(string u, string freeCol, string paidCol, long amount)
		{
			Dictionary<string, object> p = User(u);
			long fromFree = Math.Min(Db.N(p, freeCol), amount);
			if (fromFree + Db.N(p, paidCol) < amount) return false;
			AddTo(u, freeCol, -fromFree);
			AddTo(u, paidCol, -(amount - fromFree));
			return true;
		}

		/// <summary>Talk and game vitality as the client counts it: one back every 1200 s up to 5.</summary>
		private static long Vital(long v, long upd, long now) { return Math.Max(0, Math.Min(VitalMax, v + (now - upd) / VitalRecoverSec)); }

		/// <summary>Spends (or, negative, adds) vitality in a table row picked by where/args; false when there is not enough.</summary>
		private bool SpendVital(string table, string col, long amount, long now, string where, params object[] args)
		{
			Dictionary<string, object> row = db.One("SELECT rowid, \"" + col + "\" AS v, \"" + col + "_update\" AS t FROM " + table + " WHERE " + where, args);
			if (row == null) return false;
			long v = Db.N(row, "v"), t = Db.N(row, "t"), cur = Vital(v, t, now);
			if (cur < amount) return false;
			long upd = cur >= VitalMax ? now : t + (now - t) / VitalRecoverSec * VitalRecoverSec;
			db.X("UPDATE " + table + " SET \"" + col + "\"=$0, \"" + col + "_update\"=$1 WHERE rowid=$2", cur - amount, upd, row["rowid"]);
			return true;
		}

		/// <summary>Story vitality as the client counts it: full (5) again after the next 05:00 local time.</summary>
		private bool SpendStory(string u, long amount, long now)
		{
			Dictionary<string, object> p = User(u);
			DateTime last = DateTimeOffset.FromUnixTimeSeconds(Db.N(p, "story_vitality_update")).LocalDateTime;
			DateTime reset = last.Date.AddHours(5);
			if (last >= reset) reset = reset.AddDays(1);
			long cur = DateTimeOffset.FromUnixTimeSeconds(now).LocalDateTime >= reset ? VitalMax : Db.N(p, "story_vitality");
			if (cur < amount) return false;
			db.X("UPDATE users SET story_vitality=$0, story_vitality_update=$1 WHERE user_id=$2", cur - amount, now, u);
			return true;
		}

		/// <summary>A story costs one story vitality, else one ticket.</summary>
		private bool SpendStoryOrTicket(string u, long now) { return SpendStory(u, 1, now) || SpendFreeFirst(u, "free_ticket", "paid_ticket", 1); }

		/// <summary>Today's daily missions; a "daily" mission_date in the data file stands for every day.</summary>
		private IEnumerable<JsonObject> TodayMissions()
		{
			string today = Today();
			return m.Rows("m_daily_mission").Where(r => J.S(r, "mission_date") == today || J.S(r, "mission_date") == "daily");
		}

		private void EnsureMissions(string u)
		{
			foreach (JsonObject r in TodayMissions())
			{
				if (db.L("SELECT count(*) FROM t_user_daily_mission WHERE user_id=$0 AND mission_id=$1 AND mission_index=$2", u, J.L(r, "mission_id"), J.L(r, "mission_index")) == 0)
					db.Insert("t_user_daily_mission", "user_id", u, "mission_id", J.L(r, "mission_id"), "mission_index", J.L(r, "mission_index"), "create_time", Stamp(), "update_time", Stamp());
			}
		}

		/// <summary>Counts progress on today's missions of a MISSION_TYPE; reaching the goal clears it and sends its present.</summary>
		private void Mission(string u, int type, long amount, bool absolute = false)
		{
			EnsureMissions(u);
			foreach (JsonObject r in TodayMissions().Where(r => J.L(r, "mission_type") == type))
			{
				Dictionary<string, object> row = db.One("SELECT mission_value, clear_flag FROM t_user_daily_mission WHERE user_id=$0 AND mission_id=$1 AND mission_index=$2", u, J.L(r, "mission_id"), J.L(r, "mission_index"));
				long value = absolute ? Math.Max(amount, Db.N(row, "mission_value")) : Db.N(row, "mission_value") + amount;
				bool clear = Db.N(row, "clear_flag") == 0 && value >= J.L(r, "mission_value");
				db.X("UPDATE t_user_daily_mission SET mission_value=$0, clear_flag=clear_flag+$1, update_time=$2 WHERE user_id=$3 AND mission_id=$4 AND mission_index=$5",
					value, clear ? 1 : 0, Stamp(), u, J.L(r, "mission_id"), J.L(r, "mission_index"));
				if (clear) GivePresent(u, J.L(r, "present_id"), J.S(r, "description"));
			}
		}

		private bool Once(string u, string kind, string reference)
		{
			if (db.L("SELECT count(*) FROM s_once WHERE user_id=$0 AND kind=$1 AND ref=$2", u, kind, reference) > 0) return false;
			db.Insert("s_once", "user_id", u, "kind", kind, "ref", reference);
			return true;
		}

		/// <summary>The first call of a day: login day count, login and grade bonuses, new daily missions, last week's rank reward; set rewards fall due; ended events give their rank rewards.</summary>
		private void DailyCheck(string u, long now)
		{
			Dictionary<string, object> p = User(u);
			if ((string)p["login_date"] != Today())
			{
				long day = Db.N(p, "login_days") + 1, grade = Db.N(p, "grade_id");
				List<JsonObject> logins = m.Rows("m_login").OrderBy(r => J.L(r, "type")).ToList();
				long cycle = logins.Count == 0 ? 1 : logins.Max(r => J.L(r, "day"));
				JsonObject bonus = logins.FirstOrDefault(r => J.L(r, "day") == day) ?? logins.FirstOrDefault(r => J.L(r, "day") == (day - 1) % cycle + 1);
				GivePresent(u, J.L(bonus, "present_id"), "ログインボーナス");
				JsonObject gradeUp = m.Rows("m_grade_bonus").FirstOrDefault(r => J.L(r, "day") == day);
				if (gradeUp != null)
				{
					SetUser(u, "grade_id", J.L(gradeUp, "grade_id"));
					GivePresent(u, J.L(gradeUp, "present_id"), "ランクアップボーナス");
				}
				db.X("UPDATE users SET login_date=$0, login_days=$1, bonus_pending=1, bonus_present_id=$2, bonus_before_grade=$3 WHERE user_id=$4", Today(), day, J.L(bonus, "present_id"), grade, u);
				db.X("DELETE FROM t_user_daily_mission WHERE user_id=$0", u);
				WeekRankReward(u);
			}
			foreach (Dictionary<string, object> due in db.Q("SELECT rowid, present_id FROM t_user_shop_setreward WHERE user_id=$0 AND status=0 AND send_date<=$1", u, Stamp()))
			{
				GivePresent(u, Db.N(due, "present_id"), "セット特典");
				db.X("UPDATE t_user_shop_setreward SET status=1 WHERE rowid=$0", due["rowid"]);
			}
			foreach (JsonObject ev in m.Rows("m_event").Where(e => DateTime.TryParse(J.S(e, "date_to"), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime end) && end < DateTime.Now))
				EventRankReward(u, J.L(ev, "id"));
		}

		/// <summary>Once an event has ended, for each user who entered: its rank reward (m_event_reward type 1, start..end rank by total points) and its entry reward (type 2).</summary>
		private void EventRankReward(string u, long ev)
		{
			Dictionary<string, object> e = db.One("SELECT game_total_point FROM t_user_event WHERE user_id=$0 AND event_id=$1", u, ev);
			if (e == null || !Once(u, "event_rank", ev.ToString())) return;
			long rank = db.L("SELECT count(*) FROM t_user_event WHERE event_id=$0 AND game_total_point>$1", ev, Db.N(e, "game_total_point")) + 1;
			foreach (JsonObject r in m.Where("m_event_reward", "event_id", ev).Where(r => J.L(r, "type") == 1 && J.L(r, "start") <= rank && rank <= J.L(r, "end") || J.L(r, "type") == 2))
				GivePresent(u, J.L(r, "present_id"), "イベントランキング報酬");
		}

		private static string Week(DateTime d) { return d.Date.AddDays(-(((int)d.DayOfWeek + 6) % 7)).ToString("yyyy-MM-dd"); }

		/// <summary>Gives last week's mini-game rank reward (m_game_rank_reward) once.</summary>
		private void WeekRankReward(string u)
		{
			string last = Week(DateTime.Now.AddDays(-7));
			long rank = WeekRanking(last).FindIndex(r => (string)r["user_id"] == u) + 1;
			if (rank == 0 || !Once(u, "week_rank", last)) return;
			JsonObject reward = m.Rows("m_game_rank_reward").FirstOrDefault(r => J.L(r, "rank_from") <= rank && rank <= J.L(r, "rank_to"));
			if (reward != null) GivePresent(u, J.L(reward, "present_id"), "ランキング報酬");
		}

		/// <summary>Users by their best mini-game score of a week, best first.</summary>
		private List<Dictionary<string, object>> WeekRanking(string week)
		{
			return db.Q("SELECT user_id, max(score) AS best FROM s_score WHERE event_id=0 AND week=$0 GROUP BY user_id ORDER BY best DESC, min(created)", week);
		}

		/// <summary>The avatar_list of rankings: the worn clothing ids as a JSON array of strings.</summary>
		private string AvatarList(string u)
		{
			return new JsonArray(db.Q("SELECT id FROM t_user_clothing WHERE user_id=$0 AND status>0 AND value>0", u).Select(r => (JsonNode)r["id"].ToString()).ToArray()).ToJsonString();
		}

		private string UserName(string u)
		{
			Dictionary<string, object> p = User(u);
			return p == null ? string.Empty : (string)p["last_name"] + (string)p["first_name"];
		}

		/// <summary>The money a score earns: the offset of the highest m_game_score_offset row (type 1) the score reaches.</summary>
		private long ScoreMoney(long point)
		{
			JsonObject r = m.Rows("m_game_score_offset").Where(x => J.L(x, "type") == 1 && J.L(x, "value") <= point).OrderByDescending(x => J.L(x, "value")).FirstOrDefault();
			return J.L(r, "offset");
		}

		private string Appellation(long unitValue)
		{
			JsonObject r = m.Rows("m_game_appellation").Where(x => J.L(x, "unit_value") <= unitValue).OrderByDescending(x => J.L(x, "unit_value")).FirstOrDefault();
			return J.S(r, "name");
		}

		private List<JsonObject> UnreadInformation(long readId)
		{
			DateTime now = DateTime.Now;
			return m.Rows("m_information").Where(r => J.L(r, "id") > readId && InPeriod(r, now)).ToList();
		}

		private static bool InPeriod(JsonObject r, DateTime now)
		{
			DateTime from, to;
			bool hasFrom = DateTime.TryParse(J.S(r, "date_from"), CultureInfo.InvariantCulture, DateTimeStyles.None, out from);
			bool hasTo = DateTime.TryParse(J.S(r, "date_to"), CultureInfo.InvariantCulture, DateTimeStyles.None, out to);
			return (!hasFrom || from <= now) && (!hasTo || now <= to);
		}

		/// <summary>A one-time key (story, talk or game session, registration or migration) and its references.</summary>
		private string Issue(string u, string kind, long ref1 = 0, long ref2 = 0, long ref3 = 0, string device = "", string target = "")
		{
			string key = NewKey();
			db.Insert("s_key", "user_id", u ?? string.Empty, "key", key, "kind", kind, "device_uid", device, "target", target, "ref1", ref1, "ref2", ref2, "ref3", ref3, "created", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			return key;
		}

		/// <summary>Uses up a key the user was given; its row, or an error when it is unknown or used.</summary>
		private Dictionary<string, object> Redeem(string u, string kind, string key, int error)
		{
			Dictionary<string, object> k = db.One("SELECT rowid, * FROM s_key WHERE user_id=$0 AND kind=$1 AND key=$2 AND used=0", u ?? string.Empty, kind, key ?? string.Empty);
			if (k == null) throw new ApiError(error, "unknown or used " + kind + " key");
			db.X("UPDATE s_key SET used=1 WHERE rowid=$0", k["rowid"]);
			return k;
		}

		private void EnsureCharacter(string u, long id)
		{
			if (m.Find("m_character", "id", id) == null) throw new ApiError(30500, "unknown character id");
			if (db.L("SELECT count(*) FROM t_user_character WHERE user_id=$0 AND id=$1", u, id) == 0)
				db.Insert("t_user_character", "user_id", u, "id", id, "create_time", Stamp(), "update_time", Stamp());
		}

		/// <summary>Talk point rows of a main character with every character.</summary>
		private void EnsureTalkPoints(string u, long main)
		{
			foreach (JsonObject c in m.Rows("m_character"))
			{
				if (db.L("SELECT count(*) FROM t_user_talk_point WHERE user_id=$0 AND main_character_id=$1 AND character_id=$2", u, main, J.L(c, "id")) == 0)
					db.Insert("t_user_talk_point", "user_id", u, "main_character_id", main, "character_id", J.L(c, "id"));
			}
		}
	}
}
