/*
 * Represents one shop tile, either a bundle of presents or a single item. It records each
 * contained item as SetItemData and fills the name and amount rows. The item name and amount come
 * from master reward and item lookups keyed by id. SetUI stores the inputs that SetText reads, so
 * SetText must run after them. When the tile is tapped, the tile's sprites, row texts and bundle
 * flag are forwarded to the manager's BuyItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventItemIcon : MonoBehaviour
{
	/// <summary>
	/// Records one item in the tile: its effect type, item id, granted amount and name.
	/// </summary>
	public class SetItemData
	{
		public int type;

		public int id;

		public int value;

		public string name;

		public SetItemData(int _type, int _id, int _value, string _name)
		{
			this.type = _type;
			this.id = _id;
			this.name = _name;
			this.value = _value;
		}
	}

	private enum IMAGE
	{
		ICON,
		TITLE,
		NUM
	}

	private enum TEXT
	{
		PRISE,
		BUY,
		NUM
	}

	public EventShopSetItemManager _manager;

	public Image[] _image;

	public Text[] _text;

	public Text[] _info_name_text;

	public Text[] _info_money_text;

	private List<EventItemIcon.SetItemData> m_DataList;

	private List<CIMstPresent> m_PresentList;

	private bool m_LoadFlag;

	private int m_SetItemID;

	private CIMstShop m_StoreInfo;

	private bool m_SetFlag;

	private List<EventTextResource.EventSceneText> m_TextList;

	public int SET_ITEM_ID
	{
		get
		{
			return this.m_SetItemID;
		}
	}

	public bool LOAD
	{
		get
		{
			return this.m_LoadFlag;
		}
	}

	public List<EventItemIcon.SetItemData> DATA_LIST
	{
		get
		{
			return this.m_DataList;
		}
	}

	public CIMstShop STORE_INFO
	{
		get
		{
			return this.m_StoreInfo;
		}
	}

	public bool SET
	{
		get
		{
			return this.m_SetFlag;
		}
	}

	/// <summary>
	/// Bundle variant: each present in set_info becomes one row.
	/// </summary>
	public void SetUI(int set_item_id, CIMstShop info, List<CIMstPresent> set_info, List<EventTextResource.EventSceneText> list)
	{
		this.m_TextList = list;
		this.m_SetFlag = true;
		this.m_DataList = new List<EventItemIcon.SetItemData>();
		this.m_SetItemID = set_item_id;
		this.m_StoreInfo = info;
		this.m_PresentList = set_info;
		this.SetText(info.money);
		this.SetImage();
	}

	/// <summary>
	/// Single-item variant: the name is written into row 0 before SetText, because SetText copies
	/// that text into the item data.
	/// </summary>
	public void SetUI(int set_item_id, CIMstShop info, string name, List<EventTextResource.EventSceneText> list)
	{
		this.m_TextList = list;
		this.m_SetFlag = false;
		this.m_DataList = new List<EventItemIcon.SetItemData>();
		this.m_SetItemID = set_item_id;
		this.m_StoreInfo = info;
		this.m_PresentList = null;
		this._info_name_text[0].text = name;
		this.SetText(info.money);
		this.SetImage();
	}

	private void SetImage()
	{
		this.m_LoadFlag = true;
		this.m_LoadFlag = false;
	}

	public void SetIconImage(Sprite icon, Sprite title)
	{
		this.m_LoadFlag = true;
		if (icon != null)
		{
			this._image[0].sprite = icon;
		}
		if (title != null)
		{
			this._image[1].sprite = title;
		}
		else
		{
			this._image[1].enabled = false;
		}
		this.m_LoadFlag = false;
	}

	public void SetText(int prise)
	{
		// Uses one row per present, or a single row when there is no present list, capped at the
		// number of name slots available.
		int row = 0;
		int rowCount = 0;
		if (this.m_PresentList != null)
		{
			rowCount = this.m_PresentList.Count;
		}
		else
		{
			rowCount = 1;
		}
		bool isTruncated = false;
		if (rowCount > this._info_name_text.Length)
		{
			rowCount = this._info_name_text.Length;
			isTruncated = true;
		}
		List<CIMstReward> masterReward = new List<CIMstReward>();
		List<CIMstItem> masterItem = new List<CIMstItem>();
		EventItemIcon.SetItemData setItemData = null;
		if (this.m_SetFlag)
		{
			while (row < rowCount)
			{
				// Each present resolves to a reward and then to an item, and only the first result
				// of each query is used, so an empty result throws.
				masterReward = DataControllerBase.GetMasterReward(this, "reward_id = " + this.m_PresentList[row].reward_id);
				masterItem = DataControllerBase.GetMasterItem(this, "id = " + masterReward[0].id);
				this._info_name_text[row].text = masterItem[0].name;
				setItemData = new EventItemIcon.SetItemData(masterItem[0].effect_type, masterItem[0].id, masterReward[0].value, masterItem[0].name);
				this.m_DataList.Add(setItemData);
				this._info_money_text[row].text = string.Format(this.m_TextList[11].text, masterReward[0].value);
				row++;
			}
		}
		else
		{
			// The single item is looked up by the store entry's id, and the amount comes from the
			// store entry's value.
			masterItem = DataControllerBase.GetMasterItem(this, "id = " + this.m_StoreInfo.id);
			setItemData = new EventItemIcon.SetItemData(masterItem[0].effect_type, masterItem[0].id, this.m_StoreInfo.value, this._info_name_text[row].text);
			this._info_money_text[row].text = string.Format(this.m_TextList[11].text, this.m_StoreInfo.value);
			this.m_DataList.Add(setItemData);
			row++;
		}
		// Overflow example: 5 presents and 4 slots give rowCount 4, so four data entries are
		// recorded. The last slot is then overwritten with an ellipsis and its amount cleared,
		// leaving three names visible.
		if (isTruncated)
		{
			this._info_name_text[this._info_name_text.Length - 1].text = "…";
			this._info_money_text[this._info_money_text.Length - 1].text = string.Empty;
		}
		else if (row < this._info_name_text.Length)
		{
			// Unused slots are destroyed, but the array entries remain; after destruction they
			// compare equal to null.
			while (row < this._info_name_text.Length)
			{
				UnityEngine.Object.Destroy(this._info_name_text[row].gameObject);
				UnityEngine.Object.Destroy(this._info_money_text[row].gameObject);
				row++;
			}
		}
		this._text[0].text = string.Format("{0}個", prise);
		this._text[1].text = "購入";
	}

	public void TapThisIcon()
	{
		if (this._manager)
		{
			// Passes the tile's current sprites, row texts and bundle flag to the manager.
			this._manager.BuyItem(this, this.m_StoreInfo, this._image[0].sprite, this._image[1].sprite, this._info_name_text, this._info_money_text, this.m_SetFlag);
		}
	}

	private void Awake()
	{
		this.m_LoadFlag = false;
	}
}
