/*
 * Drives one toggle slot in the interior sale list, backed by RoomSaleItemManager. SetStatus
 * stores the furniture and shows the slot, and a click selects or cancels it through MainAction.
 * SetActive and SetNonActive change the frame and flag without telling the manager. Pointer down
 * and up always record the held button, with no action-flag check.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class room_btn_item_saleinterior : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
	private CIUserFurniture Status;
	private GameObject ItemBase;
	private RoomSaleItemManager RoomItem;

	private GameObject Item;
	private GameObject Frame;
	private GameObject Icon;
	public int ListIndex = -1;

	private int SelectIndex = -1;
	private bool Active = false;

	private UserItemManager ItemManager;

	/// <summary>
	/// Init hides the slot and clears Active, so it is shown again here only if SetStatus ran
	/// before Start.
	/// </summary>
	void Start()
	{
		Init();

		if (Status != null)
		{
			transform.gameObject.SetActive(true);
		}


	}

	public void Init()
	{
		ItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
		ItemBase = GameObject.Find("ItemBaseSale(Clone)");
		RoomItem = ItemBase.transform.GetComponent<RoomSaleItemManager>();
		Frame = transform.FindChild("Frame").gameObject;
		Frame.SetActive(false);

		transform.gameObject.SetActive(false);

		Active = false;
	}

	public void SetStatus(CIUserFurniture Status)
	{
		this.Status = Status;

		ListIndex = Status.uid;

		transform.gameObject.SetActive(true);
	}

	public void OnClick()
	{
		ItemManager.MainAction
			(
				() =>
				{
					if (Active == true)
					{
						Frame.SetActive(false);
						Active = false;

						RoomItem.CancelItem(Status);
					}
					else
					{
						// When the manager refuses the selection, the frame and flag stay off.
						if (RoomItem.SelectItem(Status))
						{
							Frame.SetActive(true);
							Active = true;
						}
					}

					// ActionOk is called on both select and cancel paths.
					ItemManager.ActionOk();
				}
			);
	}
	public void SetActive()
	{
		Frame.SetActive(true);
		Active = true;
	}

	public void SetNonActive()
	{
		Frame.SetActive(false);
		Active = false;
	}

	public CIUserFurniture GetStatus()
	{
		return Status;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		RoomItem.ButtonDown = true;
		RoomItem.DownObject = transform;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		RoomItem.ButtonDown = false;
		RoomItem.DownObject = null;
	}
}
