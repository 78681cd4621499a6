/*
 * Shows one reward band: its rank range, item name, count and an icon fetched by address. LOAD
 * stays true from Awake until the icon callback runs, and the reward list polls it.
 */
using UnityEngine;

using Core;
using Core.Base;

using UnityEngine.UI;

public class EventGameRankingItemElement : MonoBehaviour {
	 public enum TEXT{
		TitleItemTextFrom = 0,
		TitleItemTextTo,
		NAME,
		VALUE,
		NUM,
	}

	public Text[] _text;
	public Image _icon;
	private bool m_LoadFlag;

	public bool LOAD{
		get{
			return m_LoadFlag;
		}
	}


	public void SetRankingItemElement( int rankFrom, int rankTo, string icon , string itemName ,string value )
	{
		_text[(int)TEXT.TitleItemTextFrom].text = string.Format("{0}位",rankFrom ) + "～";
		_text[(int)TEXT.TitleItemTextTo].text = string.Format("{0}位",rankTo );
		_text[(int)TEXT.NAME].text = itemName;
		_text[(int)TEXT.VALUE].text = value;
		// The flag clears even when no sprite comes back, so a missing icon cannot hold up the
		// list.
		LoadAssetBundle.instance.LoadSprite (icon, 
			(Sprite sprite) => {
				if( sprite != null ){
					_icon.sprite = sprite;
				}
				m_LoadFlag = false;
			});
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake(){
		m_LoadFlag = true;
	}

}
