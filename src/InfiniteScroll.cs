/*
 * Goes on a ScrollRect's content and makes an endless list out of a few copies of itemBase. Start
 * lays out InstantateItemCount copies one item size apart (setInstantateItemCount may change the
 * count while the copies are made), hands each to the IInfiniteScrollSetup components beside it
 * and then calls their OnPostSetupItems. While the content scrolls, a copy that has passed one
 * item size out of the front is moved to the back (and the other way round), takes the next
 * item number and is reported through onUpdateItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class InfiniteScroll : UIBehaviour
{
	public enum Direction
	{
		Vertical,
		Horizontal,
	}

	[Serializable]
	public class OnItemPositionChange : UnityEvent<int, GameObject> { }

	[SerializeField]
	private RectTransform itemBase;
	[SerializeField]
	private int instantateItemCount = 9;
	[SerializeField]
	private Direction direction = Direction.Vertical;

	public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

	// 並び順 (先頭が一番手前の番号)
	private LinkedList<RectTransform> itemList = new LinkedList<RectTransform>();
	private int firstItemNo = 0;

	public int InstantateItemCount
	{
		get { return instantateItemCount; }
	}

	public void setInstantateItemCount(int count)
	{
		instantateItemCount = count;
	}

	/// <summary>
	/// 項目1つ分の大きさ (並べる方向).
	/// </summary>
	public float ItemScale
	{
		get { return direction == Direction.Vertical ? itemBase.sizeDelta.y : itemBase.sizeDelta.x; }
	}

	protected override void Start()
	{
		base.Start();
		itemBase.gameObject.SetActive(false);

		IInfiniteScrollSetup[] setups = GetComponents<IInfiniteScrollSetup>();
		for (int i = 0; i < instantateItemCount; i++)
		{
			RectTransform item = Instantiate(itemBase) as RectTransform;
			item.SetParent(transform, false);
			item.name = itemBase.name + i;
			item.gameObject.SetActive(true);
			SetItemPosition(item, i);
			itemList.AddLast(item);

			foreach (var setup in setups)
			{
				setup.OnUpdateItem(i, item.gameObject);
			}
		}

		foreach (var setup in setups)
		{
			setup.OnPostSetupItems();
		}
	}

	void Update()
	{
		if (itemList.Count == 0 || ItemScale <= 0)
		{
			return;
		}

		// スクロールした量 (項目の並ぶ向きを正とする)
		Vector2 pos = ((RectTransform)transform).anchoredPosition;
		float scrolled = direction == Direction.Vertical ? pos.y : -pos.x;

		while (scrolled - firstItemNo * ItemScale > ItemScale)
		{
			RectTransform item = itemList.First.Value;
			itemList.RemoveFirst();
			itemList.AddLast(item);
			int itemNo = firstItemNo + itemList.Count;
			firstItemNo++;
			SetItemPosition(item, itemNo);
			onUpdateItem.Invoke(itemNo, item.gameObject);
		}

		while (scrolled - firstItemNo * ItemScale < 0)
		{
			RectTransform item = itemList.Last.Value;
			itemList.RemoveLast();
			itemList.AddFirst(item);
			firstItemNo--;
			SetItemPosition(item, firstItemNo);
			onUpdateItem.Invoke(firstItemNo, item.gameObject);
		}
	}

	private void SetItemPosition(RectTransform item, int itemNo)
	{
		item.anchoredPosition = direction == Direction.Vertical
			? new Vector2(0, -ItemScale * itemNo)
			: new Vector2(ItemScale * itemNo, 0);
	}
}
