/*
 * Fills one row of the all-get list with an icon sprite, item name and present name. Type 5 also
 * sets the icon width to 113 and keeps its height.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllGetItem : MonoBehaviour
{
	[SerializeField]
	public Image _icon;
	//アイテムIcon

	[SerializeField]
	public Text _name;
	//アイテム名

	public void SetIconParam( Sprite spr, string name, int type, string present_name = "")
	{
		this._icon.sprite = spr;
		this._name.text = name;
		this._present_name.text = present_name;

		if ( type == 5 )
		{
			_icon.GetComponent<RectTransform>().sizeDelta = new Vector2( ic_still_x , _icon.GetComponent<RectTransform>().sizeDelta.y );
		}

	}

	[SerializeField]
	public Text _present_name;
	//プレゼント名

	const float ic_still_x = 113f;
}
