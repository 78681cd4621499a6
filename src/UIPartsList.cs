// UIパーツ一覧. プレハブは Resources/UIParts/ に、ルートに付くスクリプトの名前で置く.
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
		// お知らせのルートは一覧 (UINewsTop)
		return "UIParts/" + (parts == eUIParts.UINews ? "UINewsTop" : parts.ToString());
	}
}
