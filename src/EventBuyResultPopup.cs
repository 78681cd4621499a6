/*
 * Shows a result popup with two message lines and a list of title/before/after rows cloned from a
 * StatusInfo template. The content height grows with the number of rows, and ReleaseList destroys
 * the rows that were added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventBuyResultPopup : PopupContentBase
{
	private enum TEXT
	{
		MESSAGE1,
		MESSAGE2,
		NUM
	}

	public StatusInfo _info_obj;

	public GameObject _list_object;

	public Text[] _text;

	private const float m_add_height = 70f;

	private const float m_default_height = 100f;

	private float Height;

	private List<StatusInfo> m_InfoList;

	public override float ContentHeight
	{
		get
		{
			// Counts every child of the list object, not only the tracked rows. For example, 3
			// rows give 100 + 70 × 3 = 310.
			this.Height = 100f + 70f * (float)this._list_object.transform.childCount;
			return this.Height;
		}
	}

	public void AddInfo(string title, string before, string after)
	{
		StatusInfo statusInfo = UnityEngine.Object.Instantiate(this._info_obj) as StatusInfo;
		statusInfo.SetText(title, before, after);
		// Each row is parented under the list object so that it counts toward ContentHeight, and
		// its scale and position are reset after parenting.
		statusInfo.transform.SetParent(this._list_object.transform);
		statusInfo.transform.localScale = Vector3.one;
		statusInfo.transform.localPosition = Vector3.zero;
		this.m_InfoList.Add(statusInfo);
	}

	public void SetMessage(string mess1, string mess2)
	{
		if (this._text[0] != null)
		{
			this._text[0].text = mess1;
		}
		if (this._text[1] != null)
		{
			this._text[1].text = mess2;
		}
	}

	public void ReleaseList()
	{
		// Destroys rows from the front until the list is empty.
		if (this.m_InfoList.Count > 0)
		{
			GameObject gameObject = null;
			while (this.m_InfoList.Count > 0)
			{
				gameObject = this.m_InfoList[0].gameObject;
				this.m_InfoList.Remove(this.m_InfoList[0]);
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}

	private void Awake()
	{
		// AddInfo relies on this list, so rows can be added only after Awake has run.
		this.m_InfoList = new List<StatusInfo>();
	}
}
