using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャ景品の詳細ポップアップ内容 (画像、レア度、名前、ポイント、ボーナス).
/// </summary>
public class RewardDetails : PopupContentBase
{
	public Image _item_image;
	public Image _bonus_image;
	public Image[] _rearity_image;
	public Text _name_text;
	public Text _point_text;
	public Text _description_text;
	public GameObject _bonus;			// ボーナスがある時の表示

	private float m_Height;

	public override float ContentHeight { get { return m_Height; } }

	public void SetImage(Sprite item, Sprite bonus, int rearity)
	{
		_item_image.sprite = item;
		_bonus_image.sprite = bonus;
		_bonus_image.gameObject.SetActive(bonus != null);
		for (int i = 0; i < _rearity_image.Length; i++)
		{
			_rearity_image[i].gameObject.SetActive(i < rearity);
		}
	}

	public void SetText(string name, int point, string description)
	{
		_name_text.text = name;
		_point_text.text = point.ToString();
		_point_text.transform.parent.gameObject.SetActive(point > 0);
		_description_text.text = description;
	}

	/// <summary>
	/// 高さを決め、ボーナスID(0はなし)があればボーナス表示を出す.
	/// </summary>
	public void SetHeight(float height, int bonus_id)
	{
		m_Height = height;
		_bonus.SetActive(bonus_id != 0);
	}
}
