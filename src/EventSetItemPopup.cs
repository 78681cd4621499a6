/*
 * Fills an item detail popup with an icon, a title, a price, info rows cloned from a prefab, and
 * the player's total stone count, which is fetched asynchronously. SetPopup adds info rows only
 * when both text arrays are given. DestroyInfoText removes the cloned rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventSetItemPopup : PopupContentBase
{
	private enum IMAGE
	{
		ICON,
		TITLE,
		NUM
	}

	private enum TEXT
	{
		JEWEL,
		HAVE_JEWEL,
		INFO,
		NUM
	}

	private const float m_texrt_h_space = 25f;

	public Image[] _image;

	public Text[] _text;

	public EventSetItemPopupInfoText _info_prefab;

	public GameObject _object;

	private List<EventSetItemPopupInfoText> m_TextList;

	private float Height = 500f;

	private readonly Vector3 m_std_text_pos = new Vector3(-25f, -210f, 0f);

	public override float ContentHeight
	{
		get
		{
			return this.Height;
		}
	}

	public void SetPopup(Sprite icon, Sprite title, string commnet, int jewel, Text[] name, Text[] value)
	{
		if (name != null && value != null)
		{
			this.SetInfo(name, value);
		}
		this.SetIcon(icon, title);
		this.SetJewel(jewel);
	}

	public void SetInfo(Text[] name, Text[] value)
	{
		this.m_TextList = new List<EventSetItemPopupInfoText>();
		// The value array is indexed with the same index, so it must be at least as long as the
		// name array.
		for (int i = 0; i < name.Length; i++)
		{
			// Null entries, including Unity objects already destroyed, are skipped.
			if (name[i] != null && value[i] != null)
			{
				EventSetItemPopupInfoText eventSetItemPopupInfoText = UnityEngine.Object.Instantiate(this._info_prefab) as EventSetItemPopupInfoText;
				eventSetItemPopupInfoText.transform.SetParent(this._object.transform);
				eventSetItemPopupInfoText.transform.localScale = Vector3.one;
				// Rows are stacked 25 units apart by source index, so skipped entries leave gaps;
				// index 2 lands at (-25, -260, 0).
				eventSetItemPopupInfoText.transform.localPosition = this.m_std_text_pos - new Vector3(0f, (float)i * 25f, 0f);
				eventSetItemPopupInfoText.SetText(name[i].text, value[i].text);
				this.m_TextList.Add(eventSetItemPopupInfoText);
			}
		}
	}

	public void DestroyInfoText()
	{
		if (this.m_TextList != null && this.m_TextList.Count > 0)
		{
			GameObject infoObject = null;
			while (this.m_TextList.Count > 0)
			{
				infoObject = this.m_TextList[0].gameObject;
				this.m_TextList.Remove(this.m_TextList[0]);
				UnityEngine.Object.Destroy(infoObject);
			}
			this.m_TextList.Clear();
		}
	}

	public void SetIcon(Sprite icon, Sprite title)
	{
		if (icon != null)
		{
			this._image[0].sprite = icon;
		}
		if (title != null)
		{
			this._image[1].sprite = title;
		}
	}

	public void SetJewel(int jewel)
	{
		// A price of zero or less leaves the previous price text in place.
		if (jewel > 0)
		{
			this._text[0].text = string.Format("{0}個", jewel);
		}
		CUser cUser = new CUser();
		// The held total, paid plus free stones, is written only when the profile callback
		// arrives.
		cUser.getUserProfile(this, delegate(CIUserProfile res)
		{
			this._text[1].text = string.Format("{0}個", res.paid_stone + res.free_stone);
		});
	}
}
