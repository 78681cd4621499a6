using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャ結果のポップアップ内容. ITEM_TRANSFORMに並べた結果と、BOX一杯などのお知らせを出す.
/// </summary>
public class GachaResult : PopupContentBase
{
	public Transform _item_parent;		// 結果を並べる親
	public Text _info_text;				// お知らせ
	public float _row_height = 250f;	// 結果1行の高さ
	public float _text_height = 60f;	// お知らせ1行の高さ

	private float m_Height;

	public override float ContentHeight { get { return m_Height; } }

	public Transform ITEM_TRANSFORM { get { return _item_parent; } }

	/// <summary>
	/// 今回の結果(最後に並べたget_max個)だけ残し、行数とお知らせの分だけ高さを決める.
	/// </summary>
	public void SetGachaResult(int get_max, int max_width_num, bool space, int missionCount)
	{
		for (int i = _item_parent.childCount - get_max - 1; i >= 0; i--)
		{
			DestroyImmediate(_item_parent.GetChild(i).gameObject);
		}

		int rows = Mathf.Max(1, (get_max + max_width_num - 1) / max_width_num);
		m_Height = _row_height * rows;
		if (space)
		{
			m_Height += _text_height;
		}
		if (missionCount > 0)
		{
			m_Height += _text_height;
		}
	}

	/// <summary>
	/// BOXが一杯でプレゼントBOXに送られた数と、ストーリーを手に入れた数を知らせる.
	/// </summary>
	public void AddBoxFullText(bool flag_avater, bool flag_interia, int[] full_count, int[] full_count_max, int missionCount)
	{
		string infoText = string.Empty;
		if (flag_avater)
		{
			infoText += string.Format("※アバターBOXが一杯のため、{0}個中{1}個は\nプレゼントBOXに送られました。\n", full_count_max[0], full_count[0]);
		}
		if (flag_interia)
		{
			infoText += string.Format("※インテリアBOXが一杯のため、{0}個中{1}個は\nプレゼントBOXに送られました。\n", full_count_max[1], full_count[1]);
		}
		if (missionCount > 0)
		{
			infoText += string.Format("ストーリーを{0}個手に入れました。", missionCount);
		}
		_info_text.text = infoText;
		_info_text.gameObject.SetActive(infoText.Length > 0);
	}
}
