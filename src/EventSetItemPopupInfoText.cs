using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one name/value label pair and sets both texts in one call.
/// </summary>
public class EventSetItemPopupInfoText : MonoBehaviour
{
	public Text _name;

	public Text _value;

	public void SetText(string name, string value)
	{
		this._name.text = name;
		this._value.text = value;
	}
}
