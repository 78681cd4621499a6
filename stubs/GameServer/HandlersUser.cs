// The game-server stand-in: the Master, User, Character, Closet, Furniture, Album, Item, Present and Debug actions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private const int PresentDays = 30;

		private static readonly string[] MasterActions =
		{
			"GetCharacter", "GetClothing", "GetEpisode", "GetEvent", "GetFirstName", "GetFurniture", "GetGacha", "GetGachaBonus", "GetGachaRarity", "GetGachaReward",
			"GetGameAppellation", "GetGameRankReward", "GetHelp", "GetInformation", "GetInvitation", "GetItem", "GetLastName", "GetLogin", "GetPresent", "GetResource",
			"GetReward", "GetScenarioInfo", "GetShop", "GetStill", "GetStore", "GetTalk", "GetTalkDetail", "GetTalkMessage", "GetTalkMsgPoint", "GetTalkPointFavorability",
			"GetTalkResponse", "GetVoice", "GetGameScoreOffset", "GetUserInitial", "GetCharacterEvent", "GetEventReward", "GetGameMissionEvent", "GetConfig",
			"GetShopCondition", "GetShopSetreward", "GetPopMessages", "GetCampaign", "GetDailyMission", "GetLoginGrade", "GetGradeBonus",
		};

		/// <summary>Master/GetXxxYyy answers the rows of m_xxx_yyy.</summary>
		private static string MasterTable(string action)
		{
			return "m" + string.Concat(action.Substring(3).Select(ch => char.IsUpper(ch) ? "_" + char.ToLower(ch) : ch.ToString()));
		}

		private void RegisterUser()
		{
			foreach (string action in MasterActions)
			{
				string table = MasterTable(action);
				On("Master/" + action, c => m.T(table));
			}
			On("Master/GetDailyMission", c => m.Rows("m_daily_mission").Select(r =>
			{
				JsonObject o = r.DeepClone().AsObject();
				if (J.S(o, "mission_date") == "daily") o["mission_date"] = Today();
				return o;
			}));
			// The ById forms answer one main character's talks (talk_id 0: all of them) and the messages and responses of one talk partner.
			On("Master/GetTalkById", c => m.Rows("m_talk").Where(r => J.L(r, "character_id") == c.I("character_id") && (c.I("talk_id") == 0 || J.L(r, "talk_id") == c.I("talk_id"))));
			On("Master/GetTalkDetailById", c =>
			{
				HashSet<long> talks = new HashSet<long>(m.Where("m_talk", "character_id", c.I("character_id")).Select(r => J.L(r, "talk_id")));
				return m.Rows("m_talk_detail").Where(r => c.I("talk_id") == 0 ? talks.Contains(J.L(r, "talk_id")) : J.L(r, "talk_id") == c.I("talk_id"));
			});
			On("Master/GetTalkMessageById", c =>
			{
				HashSet<long> ids = new HashSet<long>(TalkDetails(c).Select(r => J.L(r, "message_id")));
				return m.Rows("m_talk_message").Where(r => ids.Contains(J.L(r, "id")));
			});
			On("Master/GetTalkResponseById", c =>
			{
				HashSet<long> ids = new HashSet<long>(TalkDetails(c).Select(r => J.L(r, "response_id")));
				return m.Rows("m_talk_response").Where(r => ids.Contains(J.L(r, "response_id")));
			});

			On("User/GetRegistKey", c => new { regist_key = Issue(null, "regist", device: c.S("device_uid")) });
			On("User/Regist", c =>
			{
				Dictionary<string, object> k = Redeem(null, "regist", c.Sid, 90000);
				if ((string)k["device_uid"] != c.S("device_uid")) throw new ApiError(90000, "regist key of another device");
				return Profile(CreateUser(c.S("device_uid"), c.Now));
			});
			On("User/PublishMigrationCode", c =>
			{
				string code = rnd.Next(10000000, 99999999).ToString();
				SetUser(c.U, "migration_code", code);
				return new { migration_code = code };
			});
			On("User/RegistMigration", c =>
			{
				Dictionary<string, object> p = User(c.S("user_id"));
				if (p == null) throw new ApiError(30015, "unknown user id");
				if (string.IsNullOrEmpty((string)p["migration_code"]) || (string)p["migration_code"] != c.S("migration_code")) throw new ApiError(30008, "invalid migration code");
				string key = Issue(null, "migrate", target: c.S("user_id"));
				return new
				{
					user_id = c.S("user_id"), regist_key = key, last_name = p["last_name"], first_name = p["first_name"], star = p["money"],
					jewel = Db.N(p, "paid_stone") + Db.N(p, "free_stone"), ticket = Db.N(p, "paid_ticket") + Db.N(p, "free_ticket"), result_code = 0,
				};
			});
			On("User/ConfirmMigration", c =>
			{
				Dictionary<string, object> k = Redeem(null, "migrate", c.S("regist_key"), 30008);
				if ((string)k["target"] != c.S("user_id") || c.Sid != c.S("regist_key")) throw new ApiError(30008, "invalid migration key");
				db.X("UPDATE users SET uuid=$0, device_uid=$1, migration_code='' WHERE user_id=$2", Guid.NewGuid().ToString(), c.S("device_uid"), c.S("user_id"));
				return Profile(c.S("user_id"));
			});
			On("User/RegistInvitation", c =>
			{
				if (!string.IsNullOrEmpty((string)User(c.U)["invited_code"])) throw new ApiError(30002, "an invitation code is registered already");
				Dictionary<string, object> inviter = db.One("SELECT user_id, invite_count FROM users WHERE invitation_code=$0 AND user_id<>$1", c.S("invitation_code"), c.U);
				if (inviter == null) throw new ApiError(30001, "invalid invitation code");
				string by = (string)inviter["user_id"];
				long count = Db.N(inviter, "invite_count") + 1;
				SetUser(c.U, "invited_code", c.S("invitation_code"));
				SetUser(by, "invite_count", count);
				JsonObject mine = m.Rows("m_invitation").FirstOrDefault(r => J.L(r, "type") == 1);
				GivePresent(c.U, J.L(mine, "present_id"), "招待特典");
				foreach (JsonObject r in m.Rows("m_invitation").Where(r => J.L(r, "type") == 2 && J.L(r, "count") == count)) GivePresent(by, J.L(r, "present_id"), "招待特典");
				return new { present_id = J.L(mine, "present_id"), result_code = 0 };
			});
			On("User/RegistSerialCode", c =>
			{
				JsonObject code = m.Rows("serial_code").FirstOrDefault(r => J.S(r, "code") == c.S("serial_code"));
				if (code == null) throw new ApiError(30003, "invalid serial code");
				if (!Once(c.U, "serial", c.S("serial_code"))) throw new ApiError(30004, "serial code registered already");
				GivePresent(c.U, J.L(code, "present_id"), J.S(code, "name"));
				return new { name = J.S(code, "name"), present_id = J.L(code, "present_id"), result_code = 0 };
			});
			On("User/GetProfile", c => Profile(c.U));
			On("User/SetPushOption", c => { SetUser(c.U, "push_option", c.I("option")); return Profile(c.U); });
			On("User/SetUserName", c =>
			{
				if (string.IsNullOrWhiteSpace(c.S("first_name")) || string.IsNullOrWhiteSpace(c.S("last_name"))) throw new ApiError(30013, "empty name");
				SetUser(c.U, "first_name", c.S("first_name"));
				SetUser(c.U, "last_name", c.S("last_name"));
				return Profile(c.U);
			});
			On("User/SetHeroineBirthday", c => { SetUser(c.U, "user_birthday", DateOf(c, "MM/dd")); return Profile(c.U); });
			On("User/SetPaymentBirthday", c => { SetUser(c.U, "payment_birthday", DateOf(c, "yyyyMMdd")); return Profile(c.U); });
			On("User/UpdateProfile", c =>
			{
				foreach (string col in new[] { "first_name", "last_name", "user_birthday", "payment_birthday" })
				{
					if (!string.IsNullOrEmpty(c.S(col))) SetUser(c.U, col, c.S(col));
				}
				return Profile(c.U);
			});
			On("User/GetAlbumList", c => Rows("t_user_album", c.U));
			On("User/GetCharacterList", c => Rows("t_user_character", c.U));
			On("User/GetClosetList", c => Rows("t_user_clothing", c.U));
			On("User/GetFurnitureList", c => Rows("t_user_furniture", c.U));
			On("User/GetGachaList", c => Rows("t_user_gacha", c.U));
			On("User/GetItemList", c => Rows("t_user_item", c.U));
			On("User/GetPresentList", c => { SetUser(c.U, "new_present", 0); return Rows("t_user_present", c.U, "AND (status=0 OR create_time>=$1)", PresentDeadline()); });
			On("User/GetTalkPointList", c => Rows("t_user_talk_point", c.U));
			On("User/GetStoryResourceList", c => Rows("t_user_story_resource", c.U));
			On("User/GetMissionItemList", c => Rows("t_user_mission", c.U));
			On("User/GetUserEvent", c => Rows("t_user_event", c.U));
			On("User/GetCharacterEvent", c => Rows("t_user_character_event", c.U));
			On("User/GetMissionEvent", c => Rows("t_user_mission_event", c.U));
			On("User/GetUserShopCondition", c => Rows("t_user_shop_condition", c.U));
			On("User/GetUserShopSetreward", c => Rows("t_user_shop_setreward", c.U));
			On("User/GetUserDailyMission", c => { EnsureMissions(c.U); return Rows("t_user_daily_mission", c.U); });
			On("User/SetTodayMission", c => { EnsureMissions(c.U); return Rows("t_user_daily_mission", c.U); });
			On("User/SetLoginMissionClear", c => { Mission(c.U, 8, 1, true); return Rows("t_user_daily_mission", c.U); });
			On("User/GetTodayFortuneList", c => { Mission(c.U, 9, 1, true); return Fortunes(c.U); });
			On("User/GetLoginBonus", c =>
			{
				Dictionary<string, object> p = User(c.U);
				SetUser(c.U, "bonus_pending", 0);
				long day = Db.N(p, "login_days");
				JsonObject reward = m.Where("m_reward", "reward_id", J.L(m.Find("m_present", "present_id", Db.N(p, "bonus_present_id")), "reward_id")).FirstOrDefault();
				JsonObject grade = m.Rows("m_grade_bonus").FirstOrDefault(r => J.L(r, "day") == day);
				return new
				{
					total_login_day = day, present_id = Db.N(p, "bonus_present_id"), before_grade_id = Db.N(p, "bonus_before_grade"), after_grade_id = Db.N(p, "grade_id"),
					grande_bonus_id = J.L(grade, "bonus_id"), result_code = 0, type = J.L(reward, "type"), day = day, value = J.L(reward, "value"),
					name = J.S(m.Find("m_present", "present_id", Db.N(p, "bonus_present_id")), "present_name"),
				};
			});
			On("User/GetNewInformations", c =>
			{
				List<JsonObject> unread = UnreadInformation(Db.N(User(c.U), "read_info_id"));
				if (unread.Count > 0) SetUser(c.U, "read_info_id", unread.Max(r => J.L(r, "id")));
				return unread;
			});
			On("User/SaveStoryResource", c =>
			{
				foreach (JsonNode f in c.List())
				{
					if (db.L("SELECT count(*) FROM t_user_story_resource WHERE user_id=$0 AND file_name=$1", c.U, J.S(f, "file_name")) == 0)
						db.Insert("t_user_story_resource", "user_id", c.U, "file_name", J.S(f, "file_name"));
				}
				return Rows("t_user_story_resource", c.U);
			});
			On("User/SetTutorialClear", c =>
			{
				if (Db.N(User(c.U), "tutorial_clear") == 1) throw new ApiError(30007, "tutorial cleared already");
				SetUser(c.U, "tutorial_clear", 1);
				// the client re-reads only the album after this: the clear rewards wait in the present box
				foreach (JsonObject r in m.Where("m_user_initial", "category", 2)) AddPresent(c.U, r, "チュートリアルクリア報酬", string.Empty);
				return Profile(c.U);
			});
			On("User/SetGuideClear", c =>
			{
				if (m.Find("m_episode", "id", c.I("episode_id")) == null) throw new ApiError(36001, "invalid episode id");
				Album(c.U, (int)c.I("episode_id"), 4);
				return Rows("t_user_album", c.U);
			});
			On("User/SelectInitialAvatar", c =>
			{
				if (Db.N(User(c.U), "initial_done") == 1) throw new ApiError(30010, "initial avatar chosen already");
				List<JsonObject> picks = c.List().Select(n => m.Rows("m_user_initial").FirstOrDefault(r => J.L(r, "category") == J.L(n, "category") && J.L(r, "category") == 3
					&& J.L(r, "type") == J.L(n, "type") && J.L(r, "id") == J.L(n, "id"))).ToList();
				if (picks.Count == 0 || picks.Contains(null)) throw new ApiError(30012, "unknown initial avatar id");
				foreach (JsonObject r in picks)
				{
					Grant(c.U, J.I(r, "type"), J.I(r, "id"), Math.Max(1, J.L(r, "value")), c.Now);
					db.X("UPDATE t_user_clothing SET status=1 WHERE user_id=$0 AND id=$1", c.U, J.L(r, "id"));
				}
				SetUser(c.U, "initial_done", 1);
				return Rows("t_user_clothing", c.U);
			});
			On("User/GetGuestInfo", c =>
			{
				List<Dictionary<string, object>> others = db.Q("SELECT user_id FROM users WHERE user_id<>$0", c.U);
				string g = others.Count == 0 ? c.U : (string)others[rnd.Next(others.Count)]["user_id"];
				Dictionary<string, object> p = User(g);
				return new
				{
					user_id = g, first_name = p["first_name"], last_name = p["last_name"], main_character_id = p["main_character_id"],
					avatar_list = db.Q("SELECT id, value FROM t_user_clothing WHERE user_id=$0 AND status>0 AND value>0", g).Select(r => new
					{
						id = r["id"], value = r["value"], type = J.L(m.Find("m_clothing", "id", Db.N(r, "id")), "type"), sense = J.L(m.Find("m_clothing", "id", Db.N(r, "id")), "sense"),
					}),
				};
			});
			On("User/GetDiffResource", c => m.Rows("m_resource").Where(r => J.L(r, "revision") > c.I("revision")).Select(r => new
			{
				revision = J.L(r, "revision"), file_name = J.S(r, "file_name"), type = J.L(r, "type"), story_flag = J.L(r, "story_flag"), load_flag = J.L(r, "load_flag"),
			}));
			On("User/GetLastResourceRevision", c => new { revision = m.Rows("m_resource").Select(r => J.L(r, "revision")).DefaultIfEmpty(1).Max() });
			On("User/VerifySubscription", c =>
			{
				long until = Db.N(User(c.U), "subscription_until");
				return new { valid_until_timestamp = until.ToString(), result_code = until > c.Now ? 1 : 0 };
			});

			On("Character/SelectCharacter", c =>
			{
				EnsureCharacter(c.U, c.I("character_id"));
				SetUser(c.U, "main_character_id", c.I("character_id"));
				EnsureTalkPoints(c.U, c.I("character_id"));
				return Profile(c.U);
			});
			On("Character/ResetCharacter", c =>
			{
				EnsureCharacter(c.U, c.I("character_id"));
				db.X("UPDATE t_user_character SET favorability=0, story_progress=0, story_status=0, complate_flag=0, update_time=$0 WHERE user_id=$1 AND id=$2", Stamp(), c.U, c.I("character_id"));
				db.X("DELETE FROM t_user_mission WHERE user_id=$0 AND character_id=$1", c.U, c.I("character_id"));
				db.X("UPDATE t_user_talk_point SET talk_point=0 WHERE user_id=$0 AND main_character_id=$1", c.U, c.I("character_id"));
				return Rows("t_user_character", c.U);
			});

			On("Closet/Change", c =>
			{
				List<long> worn = c.List().Where(n => J.L(n, "value") > 0).Select(n => J.L(n, "id")).ToList();
				if (worn.Any(id => db.L("SELECT value FROM t_user_clothing WHERE user_id=$0 AND id=$1", c.U, id) <= 0)) throw new ApiError(32001, "avatar not owned");
				db.X("UPDATE t_user_clothing SET status=0 WHERE user_id=$0", c.U);
				foreach (long id in worn) db.X("UPDATE t_user_clothing SET status=1, update_time=$0 WHERE user_id=$1 AND id=$2", Stamp(), c.U, id);
				return Rows("t_user_clothing", c.U);
			});
			On("Closet/Sell", c =>
			{
				foreach (JsonNode n in c.List())
				{
					long id = J.L(n, "id"), count = J.L(n, "value");
					JsonObject item = m.Find("m_clothing", "id", id);
					if (item == null) throw new ApiError(32001, "unknown avatar id");
					if (count <= 0 || db.L("SELECT value FROM t_user_clothing WHERE user_id=$0 AND id=$1", c.U, id) < count) throw new ApiError(32002, "invalid avatar count");
					db.X("UPDATE t_user_clothing SET value=value-$0, status=CASE WHEN value-$0>0 THEN status ELSE 0 END, update_time=$1 WHERE user_id=$2 AND id=$3", count, Stamp(), c.U, id);
					AddTo(c.U, "money", J.L(item, "price") * count);
				}
				return Rows("t_user_clothing", c.U);
			});
			On("Furniture/Change", c =>
			{
				List<JsonNode> placed = c.List().ToList();
				if (placed.Any(n => db.L("SELECT count(*) FROM t_user_furniture WHERE user_id=$0 AND uid=$1 AND value>0", c.U, J.L(n, "id")) == 0)) throw new ApiError(33001, "interior not owned");
				db.X("UPDATE t_user_furniture SET status=0 WHERE user_id=$0", c.U);
				foreach (JsonNode n in placed)
				{
					db.X("UPDATE t_user_furniture SET status=1, pos_x=$0, pos_y=$1, direction=$2, update_time=$3 WHERE user_id=$4 AND uid=$5",
						J.L(n, "pos_x"), J.L(n, "pos_y"), J.L(n, "direction"), Stamp(), c.U, J.L(n, "id"));
				}
				return Rows("t_user_furniture", c.U);
			});
			On("Furniture/Sell", c =>
			{
				foreach (JsonNode n in c.List())
				{
					Dictionary<string, object> row = db.One("SELECT furniture_id, value FROM t_user_furniture WHERE user_id=$0 AND uid=$1", c.U, J.L(n, "id"));
					if (row == null) throw new ApiError(33001, "unknown interior");
					long count = J.L(n, "value");
					if (count <= 0 || Db.N(row, "value") < count) throw new ApiError(33002, "invalid interior count");
					db.X("UPDATE t_user_furniture SET value=value-$0, update_time=$1 WHERE user_id=$2 AND uid=$3", count, Stamp(), c.U, J.L(n, "id"));
					db.X("DELETE FROM t_user_furniture WHERE user_id=$0 AND uid=$1 AND value<=0", c.U, J.L(n, "id"));
					AddTo(c.U, "money", J.L(m.Find("m_furniture", "id", Db.N(row, "furniture_id")), "price") * count);
				}
				return Rows("t_user_furniture", c.U);
			});

			On("Album/OpenItem", c =>
			{
				foreach (JsonNode n in c.List())
				{
					if (db.X("UPDATE t_user_album SET status=2, update_time=$0 WHERE user_id=$1 AND id=$2 AND type=$3", Stamp(), c.U, J.L(n, "id"), J.L(n, "type")) == 0)
						throw new ApiError(38001, "unknown album id");
				}
				return Rows("t_user_album", c.U);
			});
			On("Album/FinishShow", c =>
			{
				if (db.X("UPDATE t_user_album SET show_flag=1, update_time=$0 WHERE user_id=$1 AND id=$2 AND type=$3", Stamp(), c.U, c.I("id"), c.I("type")) == 0)
					throw new ApiError(38001, "unknown album id");
				return Rows("t_user_album", c.U);
			});

			On("Item/UseItem", c =>
			{
				foreach (JsonNode n in c.List()) UseItem(c.U, J.L(n, "id"), J.L(n, "value"), J.L(n, "character_id"), J.L(n, "event_id"), c.Now);
				return Rows("t_user_item", c.U);
			});
			On("Present/GetPresent", c =>
			{
				List<Dictionary<string, object>> got = new List<Dictionary<string, object>>();
				foreach (JsonNode n in c.List())
				{
					Dictionary<string, object> p = db.One("SELECT * FROM t_user_present WHERE user_id=$0 AND uid=$1 AND status=1 AND create_time>=$2", c.U, J.L(n, "uid"), PresentDeadline());
					if (p == null) throw new ApiError(39501, "invalid or expired present id");
					p.Remove("user_id");
					if (!BoxRoom(c.U, Db.N(p, "type"), Db.N(p, "value")))
					{
						got.Add(p);
						continue;
					}
					Grant(c.U, (int)Db.N(p, "type"), (int)Db.N(p, "id"), Db.N(p, "value"), c.Now);
					db.X("UPDATE t_user_present SET status=0, update_time=$0 WHERE user_id=$1 AND uid=$2", Stamp(), c.U, J.L(n, "uid"));
					p["status"] = 0L;
					got.Add(p);
				}
				return got;
			});

			// Debug: the development server's settlement and test helpers, kept working here.
			On("Debug/AddUserJewel", c => { AddTo(c.U, c.I("type") == 1 ? "paid_stone" : "free_stone", c.I("value")); return Profile(c.U); });
			On("Debug/AddUserTicket", c => { AddTo(c.U, c.I("type") == 1 ? "paid_ticket" : "free_ticket", c.I("value")); return Profile(c.U); });
			On("Debug/AddUserStar", c => { AddTo(c.U, "money", c.I("value")); return Profile(c.U); });
			On("Debug/SendPresent", c =>
			{
				db.Insert("t_user_present", "user_id", c.U, "uid", NextUid("t_user_present", c.U), "type", c.I("type"), "id", c.I("id"), "value", c.I("value"),
					"title", "Debug", "status", 1, "create_time", Stamp(), "update_time", Stamp());
				SetUser(c.U, "new_present", 1);
				return Rows("t_user_present", c.U);
			});
			On("Debug/SetStoryProgress", c =>
			{
				long main = Db.N(User(c.U), "main_character_id");
				db.X("UPDATE t_user_character SET story_progress=$0, story_status=0, update_time=$1 WHERE user_id=$2 AND id=$3", c.I("progress"), Stamp(), c.U, main);
				foreach (JsonObject ep in m.Rows("m_episode").Where(r => J.L(r, "character_id") == main && J.L(r, "type") == 1 && J.L(r, "episode_progress") <= c.I("progress")))
					Album(c.U, J.I(ep, "id"), 4);
				return Rows("t_user_character", c.U);
			});
			On("Debug/SetLoginDay", c => { SetUser(c.U, "login_days", c.I("value")); return Profile(c.U); });
			On("Debug/SetEventStoryProgress", c =>
			{
				long main = Db.N(db.One("SELECT main_character_id FROM t_user_event WHERE user_id=$0 AND event_id=$1", c.U, c.I("id")), "main_character_id");
				db.X("UPDATE t_user_character_event SET story_progress=$0, story_status=0 WHERE user_id=$1 AND event_id=$2 AND character_id=$3", c.I("progress"), c.U, c.I("id"), main);
				return Rows("t_user_character_event", c.U);
			});
		}

		/// <summary>A date sent as year, month and day (year 0: a birthday without its year) in the form the client reads back ("MM/dd" or "yyyyMMdd").</summary>
		private string DateOf(Ctx c, string format)
		{
			DateTime d;
			if (!DateTime.TryParse(string.Format("{0:0000}-{1:00}-{2:00}", c.I("year") == 0 ? 2000 : c.I("year"), c.I("month"), c.I("day")), CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) throw new ApiError(30011, "invalid date");
			return d.ToString(format, CultureInfo.InvariantCulture);
		}

		/// <summary>The talk details of one talk partner (talk_id 0: all the partner's talks).</summary>
		private IEnumerable<JsonObject> TalkDetails(Ctx c)
		{
			return m.Rows("m_talk_detail").Where(r => J.L(r, "character_id") == c.I("character_id") && (c.I("talk_id") == 0 || J.L(r, "talk_id") == c.I("talk_id")));
		}

		/// <summary>A new user: every character, vitality full, category 1 of m_user_initial granted, a name from the name lists.</summary>
		private string CreateUser(string device, long now)
		{
			string u = (db.L("SELECT coalesce(max(cast(user_id AS INTEGER)), $0) FROM users", long.Parse(SysUserId)) + 1).ToString();
			List<JsonObject> first = m.Rows("m_first_name").ToList(), last = m.Rows("m_last_name").ToList();
			long main = m.Rows("m_character").Select(r => J.L(r, "id")).DefaultIfEmpty(0).First();
			db.Insert("users", "user_id", u, "uuid", Guid.NewGuid().ToString(), "device_uid", device, "main_character_id", main,
				"first_name", first.Count == 0 ? string.Empty : J.S(first[rnd.Next(first.Count)], "name"), "last_name", last.Count == 0 ? string.Empty : J.S(last[rnd.Next(last.Count)], "name"),
				"story_vitality", VitalMax, "story_vitality_update", now, "talk_vitality", VitalMax, "talk_vitality_update", now, "game_vitality", VitalMax, "game_vitality_update", now,
				"invitation_code", NewKey().Substring(0, 8).ToUpper(), "rank_id", 1, "grade_id", 1, "create_time", Stamp(), "update_time", Stamp());
			foreach (JsonObject ch in m.Rows("m_character")) EnsureCharacter(u, J.L(ch, "id"));
			EnsureTalkPoints(u, main);
			foreach (JsonObject r in m.Where("m_user_initial", "category", 1))
			{
				string col;
				int type = J.I(r, "type");
				if (type >= 17 && type <= 19) SetUser(u, type == 17 ? "story_vitality" : type == 18 ? "talk_vitality" : "game_vitality", J.L(r, "value"));
				else if (type >= 20 && CurrencyCols.TryGetValue(type, out col)) SetUser(u, col, J.L(r, "value"));
				else Grant(u, type, J.I(r, "id"), J.L(r, "value"), now);
			}
			DailyCheck(u, now);
			return u;
		}

		/// <summary>Item/UseItem: uses count items of m_item and applies effect_type * effect_value (ITEM_EFECT_TYPE); story tickets
		/// (effect 8) are the user's free and paid tickets, free ones first, as the client counts them.</summary>
		private void UseItem(string u, long id, long count, long character, long eventId, long now)
		{
			JsonObject item = m.Find("m_item", "id", id);
			if (item == null) throw new ApiError(34001, "unknown item id");
			bool spent = count > 0 && (J.I(item, "effect_type") == 8 ? SpendFreeFirst(u, "free_ticket", "paid_ticket", count)
				: db.X("UPDATE t_user_item SET value=value-$0, update_time=$1 WHERE user_id=$2 AND id=$3 AND value>=$0", count, Stamp(), u, id) > 0);
			if (!spent) throw new ApiError(34002, "invalid item count");
			long amount = J.L(item, "effect_value") * count;
			long main = Db.N(User(u), "main_character_id");
			switch (J.I(item, "effect_type"))
			{
				case 1: SpendVital("users", "talk_vitality", -amount, now, "user_id=$0", u); break;
				case 2: SpendVital("users", "game_vitality", -amount, now, "user_id=$0", u); break;
				case 3: EnsureCharacter(u, character); db.X("UPDATE t_user_character SET favorability=favorability+$0 WHERE user_id=$1 AND id=$2", amount, u, character); break;
				case 4: db.X("UPDATE t_user_talk_point SET talk_point=talk_point+$0 WHERE user_id=$1 AND main_character_id=$2 AND character_id=$3", amount, u, main, character); break;
				case 5: EnsureCharacter(u, character); db.X("UPDATE t_user_character SET game_total_point=game_total_point+$0 WHERE user_id=$1 AND id=$2", amount, u, character); break;
				case 6: AddTo(u, "clothing_box", amount); break;
				case 7: AddTo(u, "furniture_box", amount); break;
				case 8: SpendStory(u, -amount, now); break;
				case 9: SpendVital("t_user_event", "game_vitality", -amount, now, "user_id=$0 AND event_id=$1", u, eventId); break;
				case 10:
					db.X("UPDATE t_user_event SET game_total_point=game_total_point+$0 WHERE user_id=$1 AND event_id=$2", amount, u, eventId);
					db.X("UPDATE t_user_character_event SET game_point=game_point+$0 WHERE user_id=$1 AND event_id=$2 AND character_id=$3", amount, u, eventId, character);
					break;
			}
		}

		/// <summary>The fortune id (1 Aries .. 12 Pisces, as the client numbers them) of a "MM/dd" birthday; 0 without one.</summary>
		private static long SignOf(string birthday)
		{
			DateTime d;
			if (!DateTime.TryParseExact("2000/" + birthday, "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return 0;
			int[] from = { 120, 219, 321, 420, 521, 622, 723, 823, 923, 1024, 1123, 1222 };
			int i = Array.FindLastIndex(from, f => f <= d.Month * 100 + d.Day);
			return i < 0 ? 10 : (i + 10) % 12 + 1;
		}

		/// <summary>Presents not received within PresentDays of their sending expire: the oldest create_time still valid.</summary>
		private static string PresentDeadline() { return DateTime.Now.AddDays(-PresentDays).ToString("yyyy-MM-dd HH:mm:ss"); }

		/// <summary>Whether the clothing box (avatar types 1, 13, 14) or the interior box (type 2) holds value more items; other types need no room.</summary>
		private bool BoxRoom(string u, long type, long value)
		{
			string table = type == 1 || type == 13 || type == 14 ? "t_user_clothing" : type == 2 ? "t_user_furniture" : null;
			if (table == null) return true;
			return db.L("SELECT coalesce(sum(value),0) FROM " + table + " WHERE user_id=$0", u) + value <= Db.N(User(u), table == "t_user_clothing" ? "clothing_box" : "furniture_box");
		}

		/// <summary>Today's fortunes: the data file's "fortune" rows, ranked and rated by a draw seeded with the date; the first sign's present goes once a day to a user of that sign.</summary>
		private List<object> Fortunes(string u)
		{
			DateTime today = DateTime.Today;
			Random draw = new Random(today.Year * 10000 + today.Month * 100 + today.Day);
			List<JsonObject> ranked = m.Rows("fortune").OrderBy(r => draw.Next()).ToList();
			if (ranked.Count > 0 && J.L(ranked[0], "id") == SignOf((string)User(u)["user_birthday"]) && Once(u, "fortune", Today())) GivePresent(u, J.L(ranked[0], "present_id"), "今日の占い");
			return ranked.OrderBy(r => J.L(r, "id")).Select(r => (object)new
			{
				id = J.L(r, "id"), starsign = J.S(r, "starsign"), star = draw.Next(1, 6), kana = J.S(r, "kana"), kikan = J.S(r, "kikan"), total = J.S(r, "total"), rating = draw.Next(1, 6),
				love = J.S(r, "love"), l_rating = draw.Next(1, 6), money = J.S(r, "money"), m_rating = draw.Next(1, 6), work = J.S(r, "work"), w_rating = draw.Next(1, 6),
				ranking = ranked.IndexOf(r) + 1, year = today.Year, month = today.Month, day = today.Day, present_id = J.L(r, "present_id"),
			}).ToList();
		}
	}
}
