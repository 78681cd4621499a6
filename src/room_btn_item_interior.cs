/*
 * Drives one furniture slot in the room item list. SetStatus reinitializes the slot, shows it with
 * the owned count and records the furniture's uid and id. It can also light the frame when the
 * status is positive. Clicks go through UserItemManager.MainAction to place the furniture in the
 * room. Pointer down and up tell RItemManager which button is held, unless an action is already in
 * progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class room_btn_item_interior : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
	private CIUserFurniture UserFurniture;

	private GameObject ItemBase;
	private RItemManager RoomItem;

	private GameObject Item;
	private GameObject Frame;
	private GameObject Count;
	public int ListIndex = -1;
	public int FurnitureId = -1;

	private int SelectIndex = -1;

	private bool PutOnFlg = false;

	private UserItemManager ItemManager;

	void Start()
	{

		
	}

	public void Init()
	{
		ItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
		ItemBase = GameObject.Find("ItemBase(Clone)");
		RoomItem = ItemBase.transform.GetComponent<RItemManager>();
		Frame = transform.FindChild("Frame").gameObject;
		Count = transform.FindChild("Txt_Count").gameObject;
		Frame.SetActive(false);

		transform.gameObject.SetActive(false);
		transform.GetComponent<Image>().sprite = null;
	}

	/// <summary>
	/// value and status are read before Init, which hides the object and clears its sprite on every
	/// call.
	/// </summary>
	public void SetStatus(CIUserFurniture UserFurniture, bool checkActive = false)
	{
		int value = UserFurniture.value;
		int status = UserFurniture.status;

		Init();

		transform.gameObject.SetActive(true);
		this.UserFurniture = UserFurniture;
		Count.transform.GetComponent<Text>().text = string.Format("×{0}", value);

		ListIndex = UserFurniture.uid;
		FurnitureId = UserFurniture.furniture_id;

		// When checkActive is false, the frame stays hidden as Init left it.
		if (checkActive)
			Frame.SetActive(status > 0);
	}	

	public void OnClick()
	{
		ItemManager.MainAction
			(
				() =>
				{
					RoomItem.SetInterior(UserFurniture);
				}
			);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Hold-state changes are skipped while the manager's action flag is set, on both down and
		// up.
		if (ItemManager.CheckActionFlg() == false)
		{
			RoomItem.ButtonDown = true;
			RoomItem.DownObject = transform;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (ItemManager.CheckActionFlg() == false)
		{
			RoomItem.ButtonDown = false;
			RoomItem.DownObject = null;
		}
	}

	public void ActiveFrame()
	{
		Frame.SetActive(true);
	}
}
