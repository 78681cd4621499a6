/*
 * Drives a purchase popup in which the player picks a quantity on a horizontal dial and sees the
 * resulting points and total price. Set must run first. It fills the labels from the event text
 * list, caps the count, and then either builds dial entries or switches to the reduced no-buy
 * layout through Limit. The dial's change handler, OnClose and GetItemNum all turn the zero-based
 * dial index into a quantity between 1 and DialMaxCount + 1. ReleaseDial destroys the dial entries
 * that Set created.
 */
using System;
using System.Collections.Generic;
using Core.Base;
using Core.Sound;
using UnityEngine;
using UnityEngine.UI;

public class EventBuyItemUI : PopupContentBase
{
	private enum ICON
	{
		ITEM,
		PRISE,
		NUM
	}

	private enum TITLE_TEXT
	{
		ITEM_NAME,
		NOW_POINT,
		MISSION_POINT,
		AFTER_POINT,
		PRISE_POINT,
		MESSAGE,
		BUY_MESSAGE,
		HELP_MESSAGE,
		NUM
	}

	private enum VALUE_TEXT
	{
		NOW_POINT,
		MISSION_POINT,
		AFTER_POINT,
		PRISE_POINT,
		NUM
	}

	public Sprite Jewel;

	public GameObject DialText;

	public GameObject _dial_object;

	public Image _bg;

	private DialRect dial;

	private int DialMaxCount;

	private int priceKakaku;

	private string m_Unit;

	/// <summary>
	/// The taller buy layout is used while a quantity can be chosen; Limit swaps in the shorter
	/// no-buy pair.
	/// </summary>
	private readonly Vector2 _enabled_buy_pos = new Vector2(0f, -465f);

	private readonly Vector2 _enabled_buy_height = new Vector2(470f, 410f);

	private readonly Vector2 _no_buy_pos = new Vector2(0f, -375f);

	private readonly Vector2 _no_buy_height = new Vector2(470f, 250f);

	public Image[] _icon;

	public Text[] _title_text;

	public Text[] _value_text;

	private List<GameObject> m_DialList;

	private List<EventTextResource.EventSceneText> m_TextList;

	public override float ContentHeight
	{
		get
		{
			// The height is read from the child named "Layout", so the prefab must contain that
			// child with a RectTransform.
			return this.cachedTransform.FindChild("Layout").GetComponent<RectTransform>().sizeDelta.y;
		}
	}

	public PopupContentBase GetContent()
	{
		return this;
	}

	public void Set(string name, Sprite icon, int NowPoint, int MissionPoint, int prise, CIMstItem RecoveryMaster, int MaxCount, List<EventTextResource.EventSceneText> list)
	{
		this.m_TextList = list;
		this.m_Unit = string.Empty;
		this._bg.rectTransform.anchoredPosition = this._enabled_buy_pos;
		this._bg.rectTransform.sizeDelta = this._enabled_buy_height;
		this._title_text[0].text = name;
		this._icon[0].sprite = icon;
		this._title_text[6].text = this.m_TextList[13].text;
		this._value_text[3].text = string.Format(this.m_TextList[11].text, prise);
		int effect_type = RecoveryMaster.effect_type;
		// Point labels and the unit are filled only when effect_type is 10. For any other type
		// m_Unit stays empty, so CalcPoint formats the after-point value as an empty string.
		if (effect_type == 10)
		{
			this._title_text[1].text = string.Format(this.m_TextList[14].text, this.m_TextList[7].text);
			this._title_text[2].text = this.m_TextList[15].text + this.m_TextList[7].text;
			this._title_text[3].text = string.Format(this.m_TextList[16].text, this.m_TextList[7].text);
			this._title_text[4].text = this.m_TextList[17].text;
			this._title_text[5].text = string.Format(this.m_TextList[18].text, string.Format(this.m_TextList[19].text, RecoveryMaster.effect_value));
			this._title_text[7].text = this.m_TextList[20].text;
			this._value_text[0].text = string.Format(this.m_TextList[19].text, NowPoint);
			this._value_text[1].text = string.Format(this.m_TextList[19].text, MissionPoint);
			this._value_text[2].text = string.Format(this.m_TextList[19].text, NowPoint + RecoveryMaster.effect_value);
			// Once the event episode is cleared, the mission-point value shows dashes instead of a
			// number.
			if (CachedMonoSingleton<EventManager>.instance.CheckEventEpisodeClear())
			{
				this._value_text[1].text = "--";
			}
			this.m_Unit = this.m_TextList[19].text;
		}
		this._icon[1].sprite = this.Jewel;
		// Caps the count at 99, then subtracts one to get the highest dial index. For example, 5
		// becomes 4, allowing quantities 1 to 5, while 0 or less becomes negative and takes the
		// no-buy branch.
		if (MaxCount > 99)
		{
			MaxCount = 99;
		}
		MaxCount--;
		// This runs before DialMaxCount is assigned below, so its range check uses the value left
		// by any earlier Set, which is zero on a fresh component.
		this.CalcPoint(NowPoint, RecoveryMaster.effect_value, MaxCount, prise);
		if (MaxCount >= 0)
		{
			this.m_DialList = new List<GameObject>();
			this._dial_object.SetActive(true);
			this.dial = this._dial_object.GetComponentInChildren<DialRect>();
			// The dial index is zero-based, so index + 1 is the quantity recalculated on each
			// move.
			this.dial.OnHorizontalChange += delegate
			{
				MonoSingleton<SoundManager>.instance.sePlay(SEID.touch_move, false, 0, 1f);
				this.CalcPoint(NowPoint, RecoveryMaster.effect_value, this.dial.HorizontalId + 1, prise);
			};
			// Clones of the scene object named Txt_Dial are placed under the same parent and
			// labelled from 2 upward; with a highest index of 4 the clones read 2, 3, 4 and 5.
			GameObject dialTemplate = GameObject.Find("Txt_Dial");
			GameObject dialParent = dialTemplate.transform.parent.gameObject;
			int dialNumber = 2;
			for (int i = 0; i < MaxCount; i++)
			{
				GameObject dialItem = UnityEngine.Object.Instantiate(dialTemplate) as GameObject;
				dialItem.transform.SetParent(dialParent.transform);
				dialItem.transform.GetComponent<Text>().text = dialNumber.ToString();
				dialItem.transform.localScale = Vector2.one;
				dialItem.transform.localPosition = Vector2.zero;
				this.m_DialList.Add(dialItem);
				dialNumber++;
			}
			this.DialMaxCount = MaxCount;
		}
		else
		{
			this.Limit(false);
			this._dial_object.SetActive(false);
		}
	}

	/// <summary>
	/// Shows message entry 10 or 21 depending on flag, clears the buy and help messages and shrinks
	/// the background.
	/// </summary>
	private void Limit(bool flag)
	{
		if (flag)
		{
			this._title_text[5].text = this.m_TextList[10].text;
		}
		else
		{
			this._title_text[5].text = this.m_TextList[21].text;
		}
		this._title_text[7].text = string.Empty;
		this._title_text[6].text = string.Empty;
		this._bg.rectTransform.anchoredPosition = this._no_buy_pos;
		this._bg.rectTransform.sizeDelta = this._no_buy_height;
	}

	private void CalcPoint(int NowPoint, int AddPoint, int Count, int prise)
	{
		// Quantities outside 1..DialMaxCount+1 leave the labels unchanged. Example: now 100, add
		// 20, count 3 and price 50 give an after-point of 160 and the price text "150" followed by
		// text entry 22.
		if (Count <= 0 || this.DialMaxCount + 1 < Count)
		{
			return;
		}
		int afterPoint = NowPoint + AddPoint * Count;
		this._value_text[2].text = string.Format(this.m_Unit, afterPoint);
		this._value_text[3].text = prise * Count + this.m_TextList[22].text;
	}

	/// <summary>
	/// With no dial (the no-buy case) this returns the string "0"; otherwise it returns the
	/// quantity as a boxed int, clamped to 1..DialMaxCount+1.
	/// </summary>
	public override object OnClose()
	{
		if (this.dial == null)
		{
			return "0";
		}
		int itemNum = this.dial.HorizontalId + 1;
		if (itemNum <= 0)
		{
			itemNum = 1;
		}
		else if (this.DialMaxCount + 1 < itemNum)
		{
			itemNum = this.DialMaxCount + 1;
		}
		return itemNum;
	}

	public void DialAdd()
	{
		if (this.dial.HorizontalId >= this.DialMaxCount)
		{
			return;
		}
		this.dial.AddHorizontalId(-1);
	}

	public void DialDec()
	{
		this.dial.DecHorizontalId(-1);
	}

	public int GetItemNum()
	{
		int horizontalId = this.dial.HorizontalId;
		horizontalId++;
		return Mathf.Clamp(horizontalId, 1, this.DialMaxCount + 1);
	}

	/// <summary>
	/// Only the clones are in the list, so the Txt_Dial template itself survives.
	/// </summary>
	public void ReleaseDial()
	{
		if (this.m_DialList != null)
		{
			GameObject dialItem = null;
			while (this.m_DialList.Count > 0)
			{
				dialItem = this.m_DialList[0].gameObject;
				this.m_DialList.Remove(this.m_DialList[0]);
				UnityEngine.Object.Destroy(dialItem);
			}
		}
	}
}
