/// <summary>
/// Row layouts for master tables (the Mst classes), per-user tables (the Tbl classes) and one
/// key/type/value table, SysHash. Each class only declares public int and string fields and passes
/// its own type to TableBase, so any loading, lookup or storage comes from that base. No class has
/// methods, defaults or validation; a row holds exactly the values it was given. Dates and times
/// are plain strings throughout, so parsing and comparing them happens elsewhere. Renaming or
/// retyping a field changes what any name-based mapping of these rows sees.
/// </summary>
public class MstCampaign : TableBase<MstCampaign>{
	public int id;
	public int type;
	public int cycle;
	/// <summary>
	/// The date bounds and the time bounds are kept as two separate string pairs; nothing here
	/// checks their format or that "from" comes before "to".
	/// </summary>
	public string date_from;
	public string date_to;
	public string time_from;
	public string time_to;
	public int week;
	public int bonus_id;
	public int event_id;
}

public class MstCharacter : TableBase<MstCharacter>{
	public int id;
	/// <summary>
	/// First and last names are separate columns here, and MstFirstName and MstLastName are
	/// separate id/name lists as well.
	/// </summary>
	public string first_name;
	public string last_name;
	public int happy_favorability;
	public int default_clothing_id;
}

public class MstCharacterEvent : TableBase<MstCharacterEvent>{
	/// <summary>
	/// This row has no id column of its own; event_id and character_id are its only identifying
	/// columns.
	/// </summary>
	public int event_id;
	public int character_id;
	public int happy_point;
}

public class MstClothing : TableBase<MstClothing>{
	/// <summary>
	/// MstClothing and MstFurniture share the type, rarity, name, sense, price, bonus_type,
	/// bonus_id and arrival_date columns; furniture adds size_x and size_y.
	/// </summary>
	public int id;
	public int type;
	public int group_id;
	public int rarity;
	public string name;
	public int sense;
	public int price;
	public int bonus_type;
	public int bonus_id;
	public string arrival_date;
}

public class MstConfig : TableBase<MstConfig>{
	public string key;
	/// <summary>
	/// Both columns are strings, so a numeric setting must be parsed by whoever reads it.
	/// </summary>
	public string value;
}

public class MstDailyMission : TableBase<MstDailyMission>{
	public int mission_id;
	public string mission_date;
	public int mission_index;
	public int mission_type;
	public int mission_value;
	public int present_id;
	public int event_id;
	public string description;
}

public class MstEpisode : TableBase<MstEpisode>{
	public int id;
	public string name;
	public int type;
	public int side_tutorial_flag;
	public int character_id;
	public int show_catalog;
	public int episode_progress;
	public int scenario_info_id;
	public int event_id;
}

public class MstEvent : TableBase<MstEvent>{
	public int id;
	public string name;
	public int type;
	public string option;
	public string resource_name;
	public string date_from;
	public string date_to;
}

public class MstEventReward : TableBase<MstEventReward>{
	public int event_id;
	public int type;
	public int character_id;
	public int start;
	public int end;
	public int present_id;
}

public class MstFirstName : TableBase<MstFirstName>{
	public int id;
	public string name;
}

public class MstFurniture : TableBase<MstFurniture>{
	public int id;
	public int type;
	public int rarity;
	public string name;
	public int sense;
	public int price;
	public int size_x;
	public int size_y;
	public int bonus_type;
	public int bonus_id;
	public string arrival_date;
}

public class MstGacha : TableBase<MstGacha>{
	public int id;
	public string name;
	public int gacha_bonus_id;
	public int gacha_rarity_id;
	public int gacha_reward_id;
	public int money_type;
	public int cost;
	/// <summary>
	/// first_flag and first_cost sit beside cost, so a row can carry two prices.
	/// </summary>
	public int first_flag;
	public int first_cost;
	public int duplicate;
	public int count_max;
	public int event_id;
	public string banner_name;
	public string main_image_name;
	/// <summary>
	/// The colour columns are held as strings, with no format enforced here.
	/// </summary>
	public string background_color;
	public string price_string_color;
	public string price_background_color;
	public string pattern_color;
	public int introduction_episode_id;
}

public class MstGachaBonus : TableBase<MstGachaBonus>{
	public int bonus_id;
	public int count;
	public int present_id;
}

public class MstGachaReward : TableBase<MstGachaReward>{
	/// <summary>
	/// reward_id and id are separate columns, so one reward_id value can appear on several rows;
	/// MstReward below has the same reward_id/type/id plus value shape.
	/// </summary>
	public int reward_id;
	public int type;
	public int rarity;
	public int id;
	public int duplicate;
}

public class MstGameAppellation : TableBase<MstGameAppellation>{
	public int id;
	public int unit_value;
	public string name;
}

public class MstGameMissionEvent : TableBase<MstGameMissionEvent>{
	public int game_mission_event_id;
	public int event_id;
	public int clear_count;
	public int mission_point;
}

public class MstGameRankReward : TableBase<MstGameRankReward>{
	public int id;
	public int rank_from;
	public int rank_to;
	public int present_id;
}

public class MstGameScoreOffset : TableBase<MstGameScoreOffset>{
	public int type;
	public int value;
	public int offset;
}

public class MstGradeBonus : TableBase<MstGradeBonus>{
	public int bonus_id;
	public int day;
	public int grade_id;
	public int present_id;
}

public class MstHelp : TableBase<MstHelp>{
	public int id;
	public int parent_id;
	public int type;
	public string title;
	public string description;
}

public class MstInformation : TableBase<MstInformation>{
	public int id;
	public string title;
	public string resource_name;
	public string contents;
	public int type;
	public int priority;
	public string date_from;
	public string date_to;
}

public class MstInvitation : TableBase<MstInvitation>{
	public int id;
	public int type;
	public int count;
	public int present_id;
}

public class MstItem : TableBase<MstItem>{
	public int id;
	public int effect_type;
	public int effect_value;
	public string name;
	public string description;
}

public class MstLastName : TableBase<MstLastName>{
	public int id;
	public string name;
}

public class MstLogin : TableBase<MstLogin>{
	public int type;
	public int day;
	public int present_id;
}

public class MstLoginGrade : TableBase<MstLoginGrade>{
	public int grade_id;
	public string name;
}

public class MstPopMessages : TableBase<MstPopMessages>{
	public int id;
	public int platform;
	public string message;
	public string date_from;
	public string date_to;
	public int priority;
}

public class MstPresent : TableBase<MstPresent>{
	public int present_id;
	public string present_name;
	public int reward_id;
}

public class MstResource : TableBase<MstResource>{
	/// <summary>
	/// The row is identified by the file_name string and has no numeric id.
	/// </summary>
	public string file_name;
	public int type;
	public int story_flag;
	public int load_flag;
}

public class MstReward : TableBase<MstReward>{
	public int reward_id;
	public int type;
	public int id;
	public int value;
}

public class MstScenarioInfo : TableBase<MstScenarioInfo>{
	public int episode_info_id;
	public int type;
	public int value;
}

public class MstShop : TableBase<MstShop>{
	public int shop_id;
	public int type;
	public int ext_type;
	public int money_type;
	public int money;
	public int id;
	public int value;
	public int bonus_id;
	public int bonus_type;
	public int bonus_value;
	public int show_flag;
	public int event_id;
}

public class MstShopCondition : TableBase<MstShopCondition>{
	public int base_shop_id;
	public int type;
	public int target_shop_id;
}

public class MstShopSetreward : TableBase<MstShopSetreward>{
	/// <summary>
	/// MstShopSetreward and TblUserShopSetreward share shop_id, send_index, present_id and
	/// send_date; the user row adds status and event_id, and only the master row has the
	/// buy_from/buy_to window.
	/// </summary>
	public int shop_id;
	public int send_index;
	public int present_id;
	public string buy_from;
	public string buy_to;
	public string send_date;
}

public class MstStill : TableBase<MstStill>{
	public int id;
	public string name;
	public int character_id;
	public int show_catalog;
	public int event_id;
}

public class MstStore : TableBase<MstStore>{
	public int id;
	public int type;
	/// <summary>
	/// product_id is a string, unlike the int ids used elsewhere, and the amount is split into
	/// paid_value and free_value columns.
	/// </summary>
	public string product_id;
	public string name;
	public string comment;
	public int platform;
	public int paid_value;
	public int free_value;
	public int price;
}

public class MstTalk : TableBase<MstTalk>{
	public int talk_id;
	public int character_id;
	public int episode_from;
	public int episode_to;
	public int background_id;
	public string page_title;
}

public class MstTalkDetail : TableBase<MstTalkDetail>{
	public int talk_id;
	public int character_id;
	public int pos_x;
	public int pos_y;
	public int message_id;
	public int response_id;
	public int min_point;
	public int side_episode_id;
	public int side_episode_point;
}

public class MstTalkMessage : TableBase<MstTalkMessage>{
	public int id;
	public int index;
	public string text;
	public int point_id;
}

public class MstTalkResponse : TableBase<MstTalkResponse>{
	public int response_id;
	public int response_index;
	public string response_text;
	public string reaction_text;
}

public class MstUserInitial : TableBase<MstUserInitial>{
	public int category;
	public int type;
	public int id;
	public int value;
}

public class MstVoice : TableBase<MstVoice>{
	public int id;
	public string name;
	public int character_id;
	public int show_catalog;
	public int event_id;
}

public class SysHash : TableBase<SysHash>{
	/// <summary>
	/// All three columns are strings, including value; a row whose type reads "int" still holds its
	/// number as text, so the reader must parse it.
	/// </summary>
	public string key;
	public string type;
	public string value;
}

public class TblUserAlbum : TableBase<TblUserAlbum>{
	public int id;
	public int type;
	public int event_id;
	public int status;
	public int show_flag;
	public string create_time;
	/// <summary>
	/// Every Tbl row that has create_time and update_time holds them as strings.
	/// </summary>
	public string update_time;
}

public class TblUserCharacter : TableBase<TblUserCharacter>{
	public int id;
	public int favorability;
	public int game_unit_value;
	public int game_total_point;
	public int game_max_point;
	public int story_progress;
	public int story_status;
	public int complate_flag;
	public int side_tutorial_clear;
	public string create_time;
	public string update_time;
}

public class TblUserCharacterEvent : TableBase<TblUserCharacterEvent>{
	public int event_id;
	public int character_id;
	public int game_point;
	public int story_progress;
	public int story_status;
	public int clear_flag;
}

public class TblUserClothing : TableBase<TblUserClothing>{
	public int id;
	public int value;
	public int status;
	public string create_time;
	public string update_time;
}

public class TblUserDailyMission : TableBase<TblUserDailyMission>{
	public int mission_id;
	public int mission_index;
	public int mission_value;
	public int clear_flag;
	public string create_time;
	public string update_time;
}

public class TblUserEvent : TableBase<TblUserEvent>{
	public int event_id;
	public int main_character_id;
	public int clear_count;
	public int game_vitality;
	/// <summary>
	/// As in TblUserProfile, the vitality amount has its own int _update column beside it.
	/// </summary>
	public int game_vitality_update;
	public int game_max_point;
	public int game_total_point;
	public int max_unit_value;
	public int total_unit_value;
	public string create_time;
	public string update_time;
}

public class TblUserFurniture : TableBase<TblUserFurniture>{
	/// <summary>
	/// uid is its own column, separate from furniture_id; TblUserGacha and TblUserPresent carry a
	/// uid in the same way.
	/// </summary>
	public int uid;
	public int furniture_id;
	public int value;
	public int pos_x;
	public int pos_y;
	public int direction;
	public int status;
	public string create_time;
	public string update_time;
}

public class TblUserGacha : TableBase<TblUserGacha>{
	public int uid;
	public int gacha_id;
	public int rarity;
	public int type;
	public int id;
	public int get_bonus;
	public string create_time;
	public string update_time;
}

public class TblUserItem : TableBase<TblUserItem>{
	public int id;
	public int value;
	public string create_time;
	public string update_time;
}

public class TblUserMission : TableBase<TblUserMission>{
	public int character_id;
	public int shop_id;
	public int status;
	public string create_time;
	public string update_time;
}

public class TblUserMissionEvent : TableBase<TblUserMissionEvent>{
	public int event_id;
	public int character_id;
	public int shop_id;
	public int status;
}

public class TblUserPresent : TableBase<TblUserPresent>{
	public int uid;
	public int type;
	public int id;
	public int value;
	public string title;
	public string contents;
	public int status;
	public string create_time;
	public string update_time;
}

public class TblUserProfile : TableBase<TblUserProfile>{
	/// <summary>
	/// user_id and uuid are both strings. Stone and ticket amounts are each split into paid and
	/// free columns, and each of the three vitality values has a matching _update int.
	/// </summary>
	public string user_id;
	public string uuid;
	public string first_name;
	public string last_name;
	public string user_birthday;
	public int money;
	public int paid_stone;
	public int free_stone;
	public int paid_ticket;
	public int free_ticket;
	public string payment_birthday;
	public int main_character_id;
	public int rank_id;
	public int grade_id;
	public int clothing_box;
	public int furniture_box;
	public int story_vitality;
	public int story_vitality_update;
	public int talk_vitality;
	public int talk_vitality_update;
	public int game_vitality;
	public int game_vitality_update;
	public string invitation_code;
	public string invited_code;
	public int guest_flag;
	public string create_time;
	public string update_time;
}

public class TblUserShopCondition : TableBase<TblUserShopCondition>{
	public int shop_id;
	public int status;
	public int event_id;
}

public class TblUserShopSetreward : TableBase<TblUserShopSetreward>{
	public int shop_id;
	public int send_index;
	public int present_id;
	public string send_date;
	public int status;
	public int event_id;
}

public class TblUserStoryResource : TableBase<TblUserStoryResource>{
	/// <summary>
	/// The only column is file_name, so a row carries no count, status or timestamps.
	/// </summary>
	public string file_name;
}

public class TblUserTalkPoint : TableBase<TblUserTalkPoint>{
	/// <summary>
	/// There is no id column; main_character_id and character_id together are the only identifying
	/// columns.
	/// </summary>
	public int main_character_id;
	public int character_id;
	public int talk_point;
}
