// UIパーツ一覧. プレハブは Resources/UIParts/ にパーツ名で置く.
public static class UIPartsList
{
	public enum eUIParts
	{
		UIHeader,
		UIBottom,
		UIGrobalMenu,
		UIEventHeader,
		UINews,
		UILoginBonus,
		PlayInfo,
		CharaInfo,
	}

	public static string GetUIPartsPath(eUIParts parts)
	{
		return "UIParts/" + parts.ToString();
	}
}
