/*
 * A single slot in the sale item grid. Unlike the avatar slot, selection is tracked in the local
 * Active flag. A click cancels an active item, or selects an inactive one only when
 * ClosetSaleItemManager.SelectItem accepts it, and ActionOk is called in either case.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class closet_btn_item_sale : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {

    private CIUserClothing Status;
    private GameObject ItemBase;
    private ClosetSaleItemManager ClosetItem;

    private GameObject Item;

    private GameObject Frame;
    private GameObject Icon;

    private int ListIndex;
    private int SelectIndex;
    private bool Active;

    private UserItemManager ItemManager;

    /// <summary>
    /// Leaves the slot hidden and unselected until SetStatus supplies an item and its list index.
    /// </summary>
    public void Init()
    {
        ItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();

        ItemBase = GameObject.Find("ItemBaseSale(Clone)");
        ClosetItem = ItemBase.transform.GetComponent<ClosetSaleItemManager>();

        Frame = transform.FindChild("Frame").gameObject;
        Frame.SetActive(false);
        transform.gameObject.SetActive(false);
        transform.GetComponent<Image>().sprite = null;

        Active = false;
    }

    public void SetStatus(CIUserClothing Status, int ListIndex)
    {
        this.Status = Status;
        this.ListIndex = ListIndex;
        transform.gameObject.SetActive(true);
    }

    public void OnClick()
    {
        ItemManager.MainAction(() =>
        {
            if (Active)
            {
                ClosetItem.CancelItem(Status);

                SetNonActive();
            }
            else if(ClosetItem.SelectItem(Status,ListIndex))
            {
                SetActive();
            }
            ItemManager.ActionOk();
        });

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

    public CIUserClothing GetStatus()
    {
        return Status;
    }

    public int GetIndex()
    {
        return ListIndex;
    }

    /// <summary>
    /// Records the pressed slot on ClosetSaleItemManager; OnPointerUp clears it.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        ClosetItem.ButtonDown = true;
        ClosetItem.DownObject = transform;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ClosetItem.ButtonDown = false;
        ClosetItem.DownObject = null;
    }
	
}
