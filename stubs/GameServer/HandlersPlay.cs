// The game-server stand-in: the Episode, Talk, Game, Gacha, Shop and Event actions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private void RegisterPlay()
		{
			On("Episode/GetNextProgress", c => NextStory(c.U, 0, c.Now));
			On("Episode/SaveProgress", c => SaveStory(c.U, c.S("history_id"), c.I("type")));
			On("Episode/GetEndingStory", c => Ending(c.U, 0, 0));
			On("Episode/BuyMissionItem", c => c.List().Select(n => BuyMission(c.U, 0, J.L(n, "id"), J.L(n, "value"), c.Now)).ToList());

			On("Talk/StartTalk", c =>
			{
				if (m.Find("m_talk", "talk_id", c.I("talk_id")) == null) throw new ApiError(37001, "invalid talk id");
				if (!m.Rows("m_talk_detail").Any(r => J.L(r, "talk_id") == c.I("talk_id") && J.L(r, "character_id") == c.I("character_id"))) throw new ApiError(37002, "invalid talk character id");
				if (c.I("side_tutorial_flag") == 1)
				{
					db.X("UPDATE t_user_character SET side_tutorial_clear=1 WHERE user_id=$0 AND id=$1", c.U, Db.N(User(c.U), "main_character_id"));
					// the tutorial's talk opens its side story at once (the client offers it to read after the result)
					long side = J.L(m.Rows("m_talk_detail").First(r => J.L(r, "talk_id") == c.I("talk_id") && J.L(r, "character_id") == c.I("character_id")), "side_episode_id");
					if (side > 0) Album(c.U, (int)side, 4);
				}
				else if (!SpendVital("users", "talk_vitality", 1, c.Now, "user_id=$0", c.U))
					return new { talk_key = string.Empty, result_code = 3 };
				return new { talk_key = Issue(c.U, "talk", c.I("talk_id"), c.I("character_id")), result_code = 0 };
			});
			On("Talk/SetResult", c => TalkResult(c.U, c.List().ToList()));

			On("Game/StartGame", c =>
			{
				if (!SpendVital("users", "game_vitality", 1, c.Now, "user_id=$0", c.U)) return new { game_key = string.Empty, result_code = 4 };
				return new { game_key = Issue(c.U, "game", Db.N(User(c.U), "main_character_id")), result_code = 0 };
			});
			On("Game/SaveResult", c =>
			{
				long ch = Db.N(Redeem(c.U, "game", c.S("history_id"), 90000), "ref1"), point = c.I("point"), unit = c.I("unit_value");
				db.Insert("s_score", "user_id", c.U, "week", Week(DateTime.Now), "score", point, "unit_value", unit, "character_id", ch, "created", c.Now);
				db.X("UPDATE t_user_character SET game_total_point=game_total_point+$0, game_max_point=max(game_max_point,$0), game_unit_value=game_unit_value+$1, update_time=$2 WHERE user_id=$3 AND id=$4",
					point, unit, Stamp(), c.U, ch);
				long money = ScoreMoney(point);
				AddTo(c.U, "money", money);
				Mission(c.U, 2, 1);
				return GameRank(c.U, Week(DateTime.Now), money);
			});
			On("Game/GetRankInfo", c => GameRank(c.U, Week(DateTime.Now), 0));
			On("Game/GetThisWeekRankingInfo", c => Ranking(Week(DateTime.Now), c.I("rank_from"), c.I("rank_to")));
			On("Game/GetLastWeekRankingInfo", c => Ranking(Week(DateTime.Now.AddDays(-7)), c.I("rank_from"), c.I("rank_to")));

			On("Gacha/Run", c => Gacha(c.U, c.I("id"), c.I("count"), c.Now));

			On("Shop/Buy", c => c.List().Select(n => BuyShop(c.U, J.L(n, "id"), J.L(n, "value"), c.Now)).ToList());
			On("Shop/Purchase", c => Purchase(c));

			On("Event/EntryEvent", c => { EntryEvent(c.U, c.I("event_id"), c.Now); return Rows("t_user_event", c.U); });
			On("Event/SelectEventCharacter", c =>
			{
				long ev = c.I("event_id"), ch = c.I("character_id");
				EntryEvent(c.U, ev, c.Now);
				List<JsonObject> cast = m.Where("m_character_event", "event_id", ev).ToList();
				if (m.Find("m_character", "id", ch) == null || cast.Count > 0 && !cast.Any(r => J.L(r, "character_id") == ch)) throw new ApiError(30500, "not a character of this event");
				db.X("UPDATE t_user_event SET main_character_id=$0, update_time=$1 WHERE user_id=$2 AND event_id=$3", ch, Stamp(), c.U, ev);
				EnsureEventCharacter(c.U, ev, ch);
				return Rows("t_user_character_event", c.U);
			});
			On("Event/StartEventGame", c =>
			{
				long ev = c.I("event_id");
				EntryEvent(c.U, ev, c.Now);
				if (!SpendVital("t_user_event", "game_vitality", 1, c.Now, "user_id=$0 AND event_id=$1", c.U, ev)) return new { game_key = string.Empty, result_code = 4 };
				return new { game_key = Issue(c.U, "event_game", ev, c.I("character_id")), result_code = 0 };
			});
			On("Event/SaveEventGameResult", c =>
			{
				Dictionary<string, object> k = Redeem(c.U, "event_game", c.S("history_id"), 90000);
				long ev = Db.N(k, "ref1"), ch = Db.N(k, "ref2"), point = c.I("point"), unit = c.I("unit_value");
				EnsureEventCharacter(c.U, ev, ch);
				db.X("UPDATE t_user_event SET game_max_point=max(game_max_point,$0), game_total_point=game_total_point+$0, max_unit_value=max(max_unit_value,$1), total_unit_value=total_unit_value+$1, update_time=$2 WHERE user_id=$3 AND event_id=$4",
					point, unit, Stamp(), c.U, ev);
				db.X("UPDATE t_user_character_event SET game_point=game_point+$0 WHERE user_id=$1 AND event_id=$2 AND character_id=$3", point, c.U, ev, ch);
				db.Insert("s_score", "user_id", c.U, "event_id", ev, "score", point, "unit_value", unit, "character_id", ch, "created", c.Now);
				long money = ScoreMoney(point);
				AddTo(c.U, "money", money);
				return EventRank(c.U, ev, money);
			});
			On("Event/GetEventRankInfo", c => EventRank(c.U, c.I("event_id"), 0));
			On("Event/GetEventRankingList", c => db.Q("SELECT user_id FROM t_user_event WHERE event_id=$0 ORDER BY game_total_point DESC, create_time LIMIT $1 OFFSET $2",
				c.I("event_id"), Math.Max(0, c.I("rank_to") - Math.Max(1, c.I("rank_from")) + 1), Math.Max(0, c.I("rank_from") - 1)).Select(r => EventRank((string)r["user_id"], c.I("event_id"), 0)).ToList());
			On("Event/GetEventNextProgress", c => NextStory(c.U, c.I("event_id"), c.Now));
			On("Event/SaveEventProgress", c => SaveStory(c.U, c.S("history_id"), c.I("type")));
			On("Event/GetEventEndingStory", c => Ending(c.U, c.I("event_id"), c.I("selected_ending")));
			On("Event/BuyEventMissionItem", c => c.List().Select(n => BuyMission(c.U, J.L(n, "event_id"), J.L(n, "id"), J.L(n, "value"), c.Now)).ToList());
			On("Event/BuyEventItems", c =>
			{
				EventRow(c.I("event_id"));
				return new List<object> { BuyShop(c.U, c.I("id"), c.I("value"), c.Now) };
			});
		}

		/// <summary>Story state: the main character (of the user, or of the user's event) and its progress and status.</summary>
		private long[] StoryState(string u, long ev)
		{
			if (ev == 0)
			{
				long main = Db.N(User(u), "main_character_id");
				Dictionary<string, object> ch = db.One("SELECT story_progress, story_status, favorability FROM t_user_character WHERE user_id=$0 AND id=$1", u, main);
				return new[] { main, Db.N(ch, "story_progress"), Db.N(ch, "story_status"), Db.N(ch, "favorability") };
			}
			long eventMain = Db.N(db.One("SELECT main_character_id FROM t_user_event WHERE user_id=$0 AND event_id=$1", u, ev), "main_character_id");
			if (eventMain == 0) throw new ApiError(30500, "no event character selected");
			Dictionary<string, object> ce = db.One("SELECT story_progress, story_status FROM t_user_character_event WHERE user_id=$0 AND event_id=$1 AND character_id=$2", u, ev, eventMain);
			return new[] { eventMain, Db.N(ce, "story_progress"), Db.N(ce, "story_status"), 0L };
		}

		private static object StoryAnswer(string key, long episode, int result) { return new { story_key = key, episode_id = episode, result_code = result }; }

		/// <summary>GetNextProgress: the next episode of the main character (type 1; events: type 12) once the current one's missions are met; a story costs vitality.</summary>
		private object NextStory(string u, long ev, long now)
		{
			if (ev != 0) EventRow(ev);
			long[] st = StoryState(u, ev);
			if (st[2] != 0) return StoryAnswer(string.Empty, 0, 1);
			int type = ev == 0 ? 1 : 12;
			List<JsonObject> eps = m.Rows("m_episode").Where(r => J.L(r, "character_id") == st[0] && J.L(r, "type") == type && J.L(r, "event_id") == ev).ToList();
			JsonObject current = eps.FirstOrDefault(r => J.L(r, "episode_progress") == st[1]);
			if (current != null && !MissionsMet(u, ev, st[0], J.L(current, "scenario_info_id"))) return StoryAnswer(string.Empty, J.L(current, "id"), 9);
			JsonObject next = eps.FirstOrDefault(r => J.L(r, "episode_progress") == st[1] + 1);
			if (next == null) return StoryAnswer(string.Empty, 0, 1);
			if (ev == 0 && !SpendStoryOrTicket(u, now)) return StoryAnswer(string.Empty, J.L(next, "id"), 2);
			return StoryAnswer(Issue(u, "story", J.L(next, "id"), ev, st[0]), J.L(next, "id"), 0);
		}

		/// <summary>An episode's missions (m_scenario_info): 4/5 avatar purchases (value = shop_id), 7 talk points, 8 game points,
		/// 11 event points (m_game_mission_event of the event's clear count). A harem (9) is an offer: the story goes on bought or not.</summary>
		private bool MissionsMet(string u, long ev, long ch, long scenario)
		{
			List<JsonObject> info = m.Where("m_scenario_info", "episode_info_id", scenario).ToList();
			List<long> shops = info.Where(r => J.L(r, "type") == 4 || J.L(r, "type") == 5).Select(r => J.L(r, "value")).ToList();
			if (shops.Count > 0)
			{
				long bought = ev == 0
					? db.Q("SELECT shop_id FROM t_user_mission WHERE user_id=$0 AND character_id=$1", u, ch).Count(r => shops.Contains(Db.N(r, "shop_id")))
					: db.Q("SELECT shop_id FROM t_user_mission_event WHERE user_id=$0 AND event_id=$1 AND character_id=$2", u, ev, ch).Count(r => shops.Contains(Db.N(r, "shop_id")));
				if (bought == 0) return false;
			}
			foreach (JsonObject r in info.Where(r => J.L(r, "type") == 7))
			{
				if (db.L("SELECT coalesce(sum(talk_point),0) FROM t_user_talk_point WHERE user_id=$0 AND main_character_id=$1", u, ch) < J.L(r, "value")) return false;
			}
			foreach (JsonObject r in info.Where(r => J.L(r, "type") == 8))
			{
				long points = ev == 0 ? db.L("SELECT game_total_point FROM t_user_character WHERE user_id=$0 AND id=$1", u, ch)
					: db.L("SELECT game_point FROM t_user_character_event WHERE user_id=$0 AND event_id=$1 AND character_id=$2", u, ev, ch);
				if (points < J.L(r, "value")) return false;
			}
			foreach (JsonObject r in info.Where(r => J.L(r, "type") == 11))
			{
				Dictionary<string, object> e = db.One("SELECT clear_count, game_total_point FROM t_user_event WHERE user_id=$0 AND event_id=$1", u, ev);
				List<JsonObject> goals = m.Where("m_game_mission_event", "game_mission_event_id", J.L(r, "value")).ToList();
				long count = goals.Count == 0 ? 0 : Math.Min(Db.N(e, "clear_count"), goals.Max(g => J.L(g, "clear_count")));
				JsonObject goal = goals.FirstOrDefault(g => J.L(g, "clear_count") == count);
				if (goal == null || Db.N(e, "game_total_point") < J.L(goal, "mission_point")) return false;
			}
			return true;
		}

		private void SetStory(string u, long ev, long ch, long progress, long status)
		{
			if (ev == 0)
				db.X("UPDATE t_user_character SET story_progress=$0, story_status=$1, complate_flag=max(complate_flag,$2), update_time=$3 WHERE user_id=$4 AND id=$5", progress, status, status > 0 ? 1 : 0, Stamp(), u, ch);
			else
				db.X("UPDATE t_user_character_event SET story_progress=$0, story_status=$1, clear_flag=max(clear_flag,$2) WHERE user_id=$3 AND event_id=$4 AND character_id=$5", progress, status, status, u, ev, ch);
		}

		private static object StoryResult(JsonObject ep, long progress, long status)
		{
			return new { episode_id = J.L(ep, "id"), scenario_info_id = J.L(ep, "scenario_info_id"), story_progress = progress, story_status = status, side_tutorial_flag = J.L(ep, "side_tutorial_flag") };
		}

		/// <summary>SaveProgress: the story key's episode is read; progress moves on, the episode and its still (scenario info type 3) go to the album;
		/// the answer chosen (type 1/2, scenario info SELECT_A/SELECT_B) adds its value to the main character's favorability.</summary>
		private object SaveStory(string u, string key, long answer)
		{
			Dictionary<string, object> k = Redeem(u, "story", key, 36001);
			long ev = Db.N(k, "ref2"), ch = Db.N(k, "ref3");
			JsonObject ep = m.Find("m_episode", "id", Db.N(k, "ref1"));
			SetStory(u, ev, ch, J.L(ep, "episode_progress"), 0);
			foreach (JsonObject r in m.Where("m_scenario_info", "episode_info_id", J.L(ep, "scenario_info_id")).Where(r => ev == 0 && (answer == 1 || answer == 2) && J.L(r, "type") == answer))
				db.X("UPDATE t_user_character SET favorability=favorability+$0 WHERE user_id=$1 AND id=$2", J.L(r, "value"), u, ch);
			Album(u, J.I(ep, "id"), 4);
			foreach (JsonObject r in m.Where("m_scenario_info", "episode_info_id", J.L(ep, "scenario_info_id")).Where(r => J.L(r, "type") == 3)) Album(u, J.I(r, "value"), 5);
			if (ev == 0) Mission(u, 1, 1);
			return StoryResult(ep, J.L(ep, "episode_progress"), 0);
		}

		/// <summary>The ending: main story type 3 (happy, status 2) when favorability reaches happy_favorability, else type 2 (normal, status 1);
		/// events: the selected ending, 2 happy (type 13) or 1 normal (type 14).</summary>
		private object Ending(string u, long ev, long selected)
		{
			long[] st = StoryState(u, ev);
			long status;
			JsonObject ep;
			if (ev == 0)
			{
				if (m.Rows("m_episode").Any(r => J.L(r, "character_id") == st[0] && J.L(r, "event_id") == 0 && J.L(r, "type") == 1 && J.L(r, "episode_progress") > st[1]))
					throw new ApiError(36001, "the story has episodes left before its ending");
				status = st[2] != 0 ? st[2] : st[3] >= J.L(m.Find("m_character", "id", st[0]), "happy_favorability") ? 2 : 1;
				ep = m.Rows("m_episode").FirstOrDefault(r => J.L(r, "character_id") == st[0] && J.L(r, "event_id") == 0 && J.L(r, "type") == (status == 2 ? 3 : 2));
			}
			else
			{
				EventRow(ev);
				ep = m.Rows("m_episode").FirstOrDefault(r => J.L(r, "character_id") == st[0] && J.L(r, "event_id") == ev && J.L(r, "type") == (selected == 2 ? 13 : 14));
				status = st[2] | (selected == 2 ? 2 : 1);
				if (st[2] == 0) db.X("UPDATE t_user_event SET clear_count=clear_count+1 WHERE user_id=$0 AND event_id=$1", u, ev);
			}
			SetStory(u, ev, st[0], st[1], status);
			if (ev != 0) EndingRewards(u, ev, st[0], st[2], status);
			if (ep != null) Album(u, J.I(ep, "id"), 4);
			return StoryResult(ep, st[1], status);
		}

		/// <summary>The ending rewards of m_event_reward: 4 a character's happy ending, 5 its both endings (status 3),
		/// 7 every event character cleared within end hours of the entry.</summary>
		private void EndingRewards(string u, long ev, long ch, long before, long after)
		{
			DateTime entry = DateTime.Parse((string)db.One("SELECT create_time FROM t_user_event WHERE user_id=$0 AND event_id=$1", u, ev)["create_time"], CultureInfo.InvariantCulture);
			bool allClear = m.Where("m_character_event", "event_id", ev).All(r => db.L("SELECT story_status FROM t_user_character_event WHERE user_id=$0 AND event_id=$1 AND character_id=$2", u, ev, J.L(r, "character_id")) != 0);
			foreach (JsonObject r in m.Where("m_event_reward", "event_id", ev))
			{
				long type = J.L(r, "type");
				bool mine = J.L(r, "character_id") == 0 || J.L(r, "character_id") == ch;
				if (type == 4 && mine && (before & 2) == 0 && (after & 2) != 0 || type == 5 && mine && before != 3 && after == 3
					|| type == 7 && before == 0 && allClear && DateTime.Now <= entry.AddHours(J.L(r, "end")) && Once(u, "event_early", ev.ToString()))
					GivePresent(u, J.L(r, "present_id"), "イベント報酬");
			}
		}

		/// <summary>Buys a story mission item (avatar or harem shop row) for the main character and records the mission as bought.</summary>
		private object BuyMission(string u, long ev, long shopId, long count, long now)
		{
			long ch = StoryState(u, ev)[0];
			JsonObject shop = m.Find("m_shop", "shop_id", shopId);
			if (shop == null || count <= 0) throw new ApiError(32001, "unknown mission item");
			if (!Pay(u, J.L(shop, "money_type"), J.L(shop, "money") * count)) throw new ApiError(J.L(shop, "money_type") == 1 ? 35001 : 31004, "not enough money");
			Grant(u, J.I(shop, "type"), J.I(shop, "id"), J.L(shop, "value") * count, now);
			if (ev == 0)
			{
				if (db.L("SELECT count(*) FROM t_user_mission WHERE user_id=$0 AND character_id=$1 AND shop_id=$2", u, ch, shopId) == 0)
					db.Insert("t_user_mission", "user_id", u, "character_id", ch, "shop_id", shopId, "status", 1, "create_time", Stamp(), "update_time", Stamp());
			}
			else if (db.L("SELECT count(*) FROM t_user_mission_event WHERE user_id=$0 AND event_id=$1 AND character_id=$2 AND shop_id=$3", u, ev, ch, shopId) == 0)
				db.Insert("t_user_mission_event", "user_id", u, "event_id", ev, "character_id", ch, "shop_id", shopId, "status", 1);
			return new { id = shopId, value = J.L(shop, "value") * count, status = 1 };
		}

		/// <summary>Talk/SetResult: talk points from the chosen responses (m_talk_message point_id -> m_talk_msg_point) for the talk partner,
		/// favorability by m_talk_point_favorability for the main character (whose love the client shows), and the talk's side episode once its point is reached.</summary>
		private object TalkResult(string u, List<JsonNode> answers)
		{
			Dictionary<string, object> k = Redeem(u, "talk", answers.Count == 0 ? string.Empty : J.S(answers[0], "history_id"), 37001);
			long talk = Db.N(k, "ref1"), partner = Db.N(k, "ref2"), main = Db.N(User(u), "main_character_id");
			JsonObject detail = m.Rows("m_talk_detail").First(r => J.L(r, "talk_id") == talk && J.L(r, "character_id") == partner);
			long gained = 0;
			foreach (JsonNode a in answers)
			{
				JsonObject msg = m.Rows("m_talk_message").FirstOrDefault(r => J.L(r, "id") == J.L(detail, "message_id") && J.L(r, "index") == J.L(a, "talk_msg_index"));
				gained += m.Rows("m_talk_msg_point").Where(r => msg != null && J.L(r, "point_id") == J.L(msg, "point_id") && J.L(r, "response_index") == J.L(a, "response_index")).Sum(r => J.L(r, "talk_point"));
			}
			EnsureTalkPoints(u, main);
			long beforePoint = db.L("SELECT talk_point FROM t_user_talk_point WHERE user_id=$0 AND main_character_id=$1 AND character_id=$2", u, main, partner);
			long beforeFav = db.L("SELECT favorability FROM t_user_character WHERE user_id=$0 AND id=$1", u, main);
			JsonObject fav = m.Rows("m_talk_point_favorability").Where(r => J.L(r, "talk_point") <= gained).OrderByDescending(r => J.L(r, "talk_point")).FirstOrDefault();
			long afterFav = beforeFav + J.L(fav, "favorability");
			db.X("UPDATE t_user_talk_point SET talk_point=$0 WHERE user_id=$1 AND main_character_id=$2 AND character_id=$3", beforePoint + gained, u, main, partner);
			db.X("UPDATE t_user_character SET favorability=$0, update_time=$1 WHERE user_id=$2 AND id=$3", afterFav, Stamp(), u, main);
			long side = J.L(detail, "side_episode_id");
			bool opened = side > 0 && beforePoint + gained >= J.L(detail, "side_episode_point") && Album(u, (int)side, 4);
			Mission(u, 3, 1);
			return new { before_talk_point = beforePoint, after_talk_point = beforePoint + gained, before_favorability = beforeFav, after_favorability = afterFav, side_episode_id = opened ? side : 0 };
		}

		/// <summary>The mini-game rank info of a user for a week (scores kept in s_score).</summary>
		private object GameRank(string u, string week, long money, long rank = 0)
		{
			Dictionary<string, object> all = db.One("SELECT coalesce(max(score),0) AS best, coalesce(sum(score),0) AS total, coalesce(sum(unit_value),0) AS units FROM s_score WHERE user_id=$0 AND event_id=0", u);
			DateTime monday = DateTime.Parse(week);
			return new
			{
				historical_best_score = Db.N(all, "best"), week_best_score = db.L("SELECT coalesce(max(score),0) FROM s_score WHERE user_id=$0 AND event_id=0 AND week=$1", u, week),
				total_score = Db.N(all, "total"), total_unit_value = Db.N(all, "units"), week_rank = rank > 0 ? rank : WeekRanking(week).FindIndex(r => (string)r["user_id"] == u) + 1,
				get_money = money, rank_name = Appellation(Db.N(all, "units")), user_id = u, user_name = UserName(u),
				ranking_period = monday.ToString("yyyy/MM/dd") + "～" + monday.AddDays(6).ToString("yyyy/MM/dd"), avatar_list = AvatarList(u),
			};
		}

		private List<object> Ranking(string week, long from, long to)
		{
			List<Dictionary<string, object>> ranked = WeekRanking(week);
			List<object> list = new List<object>();
			for (int i = (int)Math.Max(1, from); i <= Math.Min(to, ranked.Count); i++) list.Add(GameRank((string)ranked[i - 1]["user_id"], week, 0, i));
			return list;
		}

		/// <summary>An event of m_event that is open now; else error 39602 (the client then checks the event period).</summary>
		private JsonObject EventRow(long ev)
		{
			JsonObject e = m.Find("m_event", "id", ev);
			if (e == null || !InPeriod(e, DateTime.Now)) throw new ApiError(39602, "the event is not open");
			return e;
		}

		private void EntryEvent(string u, long ev, long now)
		{
			EventRow(ev);
			if (db.L("SELECT count(*) FROM t_user_event WHERE user_id=$0 AND event_id=$1", u, ev) == 0)
				db.Insert("t_user_event", "user_id", u, "event_id", ev, "game_vitality", VitalMax, "game_vitality_update", now, "create_time", Stamp(), "update_time", Stamp());
		}

		private void EnsureEventCharacter(string u, long ev, long ch)
		{
			if (db.L("SELECT count(*) FROM t_user_character_event WHERE user_id=$0 AND event_id=$1 AND character_id=$2", u, ev, ch) == 0)
				db.Insert("t_user_character_event", "user_id", u, "event_id", ev, "character_id", ch);
		}

		private object EventRank(string u, long ev, long money)
		{
			Dictionary<string, object> e = db.One("SELECT game_max_point, game_total_point, total_unit_value FROM t_user_event WHERE user_id=$0 AND event_id=$1", u, ev);
			if (e == null) throw new ApiError(39602, "not entered in the event");
			return new
			{
				best_score = Db.N(e, "game_max_point"), total_score = Db.N(e, "game_total_point"),
				event_rank = db.L("SELECT count(*) FROM t_user_event WHERE event_id=$0 AND game_total_point>$1", ev, Db.N(e, "game_total_point")) + 1,
				get_money = money, rank_name = Appellation(Db.N(e, "total_unit_value")), user_id = u, user_name = UserName(u), avatar_list = AvatarList(u),
			};
		}

		/// <summary>Gacha/Run: pays, then draws count times: a rarity by m_gacha_rarity rate, a reward of that rarity (duplicate 0: once per user),
		/// and the m_gacha_bonus present when the user's draw count on the gacha reaches a bonus count.</summary>
		private List<object> Gacha(string u, long id, long count, long now)
		{
			JsonObject g = m.Find("m_gacha", "id", id);
			if (g == null) throw new ApiError(31001, "unknown gacha id");
			JsonObject ev = J.L(g, "event_id") > 0 ? m.Find("m_event", "id", J.L(g, "event_id")) : null;
			if (J.L(g, "event_id") > 0 && (ev == null || !InPeriod(ev, DateTime.Now))) throw new ApiError(31005, "the gacha has ended");
			if (count != 1 && count != J.L(g, "count_max")) throw new ApiError(31002, "invalid gacha count");
			bool first = J.L(g, "first_flag") == 1 && count == 1 && db.L("SELECT count(*) FROM t_user_gacha WHERE user_id=$0 AND gacha_id=$1", u, id) == 0;
			long moneyType = J.L(g, "money_type");
			if (!Pay(u, moneyType, first ? J.L(g, "first_cost") : J.L(g, "cost") * count)) throw new ApiError(moneyType == 1 ? 31003 : 31004, "not enough money");
			List<JsonObject> rarities = m.Where("m_gacha_rarity", "id", J.L(g, "gacha_rarity_id")).ToList();
			List<JsonObject> rewards = m.Where("m_gacha_reward", "reward_id", J.L(g, "gacha_reward_id")).ToList();
			if (rewards.Count == 0) throw new ApiError(31001, "the gacha has no rewards");
			List<object> drawn = new List<object>();
			for (int i = 0; i < count; i++)
			{
				List<JsonObject> open = rewards.Where(r => J.L(r, "duplicate") != 0
					|| db.L("SELECT count(*) FROM t_user_gacha WHERE user_id=$0 AND type=$1 AND id=$2", u, J.L(r, "type"), J.L(r, "id")) == 0).ToList();
				if (open.Count == 0) open = rewards;
				List<JsonObject> weights = rarities.Where(r => open.Any(o => J.L(o, "rarity") == J.L(r, "rarity")) && J.L(r, "rate") > 0).ToList();
				long rarity = J.L(open[rnd.Next(open.Count)], "rarity");
				if (weights.Count > 0)
				{
					long roll = (long)(rnd.NextDouble() * weights.Sum(r => J.L(r, "rate")));
					foreach (JsonObject w in weights)
					{
						rarity = J.L(w, "rarity");
						if ((roll -= J.L(w, "rate")) < 0) break;
					}
				}
				List<JsonObject> pool = open.Where(r => J.L(r, "rarity") == rarity).ToList();
				JsonObject won = pool[rnd.Next(pool.Count)];
				Grant(u, J.I(won, "type"), J.I(won, "id"), 1, now);
				long draws = db.L("SELECT count(*) FROM t_user_gacha WHERE user_id=$0 AND gacha_id=$1", u, id) + 1;
				JsonObject bonus = m.Rows("m_gacha_bonus").FirstOrDefault(r => J.L(r, "bonus_id") == J.L(g, "gacha_bonus_id") && J.L(r, "count") == draws);
				if (bonus != null) GivePresent(u, J.L(bonus, "present_id"), J.S(g, "name"));
				long uid = NextUid("t_user_gacha", u);
				db.Insert("t_user_gacha", "user_id", u, "uid", uid, "gacha_id", id, "rarity", rarity, "type", J.L(won, "type"), "id", J.L(won, "id"), "get_bonus", bonus != null ? 1 : 0,
					"create_time", Stamp(), "update_time", Stamp());
				drawn.Add(new { uid = uid, gacha_id = id, rarity = rarity, type = J.L(won, "type"), id = J.L(won, "id"), get_bonus = bonus != null ? 1 : 0, status = 1, create_time = Stamp(), update_time = Stamp() });
			}
			Mission(u, moneyType == 2 ? (count == 1 ? 4 : 5) : (count == 1 ? 6 : 7), 1);
			return drawn;
		}

		/// <summary>Buys count of a m_shop row (status 0 when the money is short): the object (a present row: its rewards), its bonus,
		/// the user's shop condition when the shop is one of m_shop_condition (bought once: the shops whose base row names it as
		/// target open), and its set rewards (m_shop_setreward, sent as presents when their send_date comes).</summary>
		private object BuyShop(string u, long shopId, long count, long now)
		{
			JsonObject shop = m.Find("m_shop", "shop_id", shopId);
			if (shop == null || count <= 0 || !Pay(u, J.L(shop, "money_type"), J.L(shop, "money") * count)) return new { id = shopId, value = 0L, status = 0 };
			if (J.L(shop, "type") == 22)
			{
				foreach (JsonObject p in m.Where("m_present", "present_id", J.L(shop, "id")))
					foreach (JsonObject r in m.Where("m_reward", "reward_id", J.L(p, "reward_id"))) Grant(u, J.I(r, "type"), J.I(r, "id"), J.L(r, "value") * count, now);
			}
			else Grant(u, J.I(shop, "type"), J.I(shop, "id"), J.L(shop, "value") * count, now);
			if (J.L(shop, "bonus_type") > 0) Grant(u, J.I(shop, "bonus_type"), J.I(shop, "bonus_id"), J.L(shop, "bonus_value") * count, now);
			if (m.Rows("m_shop_condition").Any(r => J.L(r, "base_shop_id") == shopId || J.L(r, "target_shop_id") == shopId)
				&& db.X("UPDATE t_user_shop_condition SET status=1 WHERE user_id=$0 AND shop_id=$1", u, shopId) == 0)
				db.Insert("t_user_shop_condition", "user_id", u, "shop_id", shopId, "status", 1, "event_id", J.L(shop, "event_id"));
			foreach (JsonObject r in m.Where("m_shop_setreward", "shop_id", shopId).Where(r => InPeriod(new JsonObject { ["date_from"] = J.S(r, "buy_from"), ["date_to"] = J.S(r, "buy_to") }, DateTime.Now)))
			{
				string send = string.IsNullOrEmpty(J.S(r, "send_date")) ? DateTime.Now.Date.AddDays(J.L(r, "send_index") - 1).ToString("yyyy-MM-dd HH:mm:ss") : J.S(r, "send_date");
				db.Insert("t_user_shop_setreward", "user_id", u, "shop_id", shopId, "send_index", J.L(r, "send_index"), "present_id", J.L(r, "present_id"), "send_date", send, "event_id", J.L(shop, "event_id"));
			}
			return new { id = shopId, value = J.L(shop, "value") * count, status = 1 };
		}

		/// <summary>Shop/Purchase: checks the user signature md5(receipt + uuid + signature) and the store receipt
		/// (productId of m_store, purchaseState 0, a new orderId), then credits the store row.</summary>
		private object Purchase(Ctx c)
		{
			JsonObject store = m.Find("m_store", "id", c.I("store_id"));
			if (store == null) throw new ApiError(35006, "invalid product id");
			string uuid = ((string)User(c.U)["uuid"]).Replace("-", string.Empty).ToLower();
			if (c.S("user_signature") != Md5(c.S("receipt_data") + uuid + c.S("receipt_signature"))) throw new ApiError(35002, "invalid user signature");
			if (string.IsNullOrEmpty(c.S("receipt_signature"))) throw new ApiError(35008, "invalid receipt signature");
			JsonNode receipt;
			try { receipt = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(c.S("receipt_data")))); }
			catch (Exception) { throw new ApiError(35004, "receipt verification failed"); }
			if (J.S(receipt, "productId") != J.S(store, "product_id")) throw new ApiError(35006, "invalid product id");
			if (J.L(receipt, "purchaseState") != 0) throw new ApiError(35003, "invalid billing status");
			if (string.IsNullOrEmpty(J.S(receipt, "orderId")) || db.L("SELECT count(*) FROM s_purchase WHERE order_id=$0", J.S(receipt, "orderId")) > 0) throw new ApiError(35005, "duplicated order id");
			db.Insert("s_purchase", "user_id", c.U, "order_id", J.S(receipt, "orderId"), "store_id", c.I("store_id"), "created", c.Now);
			bool jewel = J.L(store, "type") == 1;
			AddTo(c.U, jewel ? "paid_stone" : "paid_ticket", J.L(store, "paid_value"));
			AddTo(c.U, jewel ? "free_stone" : "free_ticket", J.L(store, "free_value"));
			if (J.L(store, "type") == 3) SetUser(c.U, "subscription_until", Math.Max(c.Now, Db.N(User(c.U), "subscription_until")) + 30L * 86400);
			return Profile(c.U);
		}
	}
}
