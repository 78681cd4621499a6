/// <summary>
/// ストーリーミッションの流れで使う種別の値.
/// </summary>
public enum FlowParam
{
	// ショップのグループ指定なし
	point_favorability = 0,
	// シナリオ情報の種別
	clothing_Normal = (int)scenario_info_type.MISSION_AVATAR_NORMAL,
	clothing_Special = (int)scenario_info_type.MISSION_AVATAR_SPECIAL,
	mission_talk = (int)scenario_info_type.MISSION_TALK,
	mission_game_limit = (int)scenario_info_type.MISSION_GAME,
	// エピソードの種別
	episode_type_Side_8 = (int)episode_type.HAREM,
	// ショップの種別 (回復アイテム)
	item_recovery = (int)OBJECT_TYPE.ITEM,
}
