/*
 * A single clothing slot in the avatar item grid. Init hides it, and SetStatus fills it with a
 * CIUserClothing entry. A click, run through UserItemManager.MainAction, toggles that item between
 * PUTON and NOTUSE on CItemManager. Pointer down and pointer up report the pressed slot through
 * CItemManager's ButtonDown and DownObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class closet_btn_item_avatar : MonoBehaviour,IPointerUpHandler, IPointerDownHandler {

    private CIUserClothing ItemStatus;
    private GameObject ItemBase;
    private CItemManager ClosetItem;
    private UserItemManager ItemManager;

    private GameObject Item;

    private GameObject Frame;
    private GameObject Count;

    public int ListIndex;
    private int SelectIndex;

    /// <summary>
    /// Must run before SetStatus, which uses the cached Count text, and before any click, which
    /// uses ItemManager and ClosetItem; the slot stays hidden until SetStatus.
    /// </summary>
    public void Init()
    {
        ItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
        ItemBase = GameObject.Find("ItemBase(Clone)");
        ClosetItem = ItemBase.transform.GetComponent<CItemManager>();

        Frame = transform.FindChild("Frame").gameObject;
        Count = transform.FindChild("Txt_Count").gameObject;

        Frame.SetActive(false);
        transform.gameObject.SetActive(false);
        transform.GetComponent<Image>().sprite = null;
    }

    public void SetStatus(CIUserClothing ItemStatus)
    {
        this.ItemStatus = ItemStatus;

        Count.transform.GetComponent<Text>().text = "×" + ItemStatus.value.ToString();
        ListIndex = ItemStatus.id;

        transform.gameObject.SetActive(true);
    }

    public void OnClick()
    {
        ItemManager.MainAction(() =>
        {
            // When CheckAvatarChangeAbl returns true nothing changes and ActionOk is called
            // directly; otherwise the frame and status flip before RemoveAvatar or ChangeAvatar is
            // called.
            if (!ClosetItem.CheckAvatarChangeAbl())
            {
                if (ItemStatus.status == (int)CItemManager.DefineItem.PUTON)
                {
                    NotActive();
                    ClosetItem.RemoveAvatar(ItemStatus);
                }
                else
                {
                    SetActive();
                    ClosetItem.ChangeAvatar(ItemStatus);
                }
            }
            else
            {
                ItemManager.ActionOk();
            }
        });

    }

    /// <summary>
    /// Writes the status into the stored entry, and the next click reads it to choose between
    /// taking the item off and putting it on.
    /// </summary>
    public void NotActive()
    {
        Frame.SetActive(false);
        ItemStatus.status = (int)CItemManager.DefineItem.NOTUSE;
    }

    public void SetActive()
    {
        Frame.SetActive(true);
        ItemStatus.status = (int)CItemManager.DefineItem.PUTON;
    }

    public int GetStatus()
    {
        return ItemStatus.status;
    }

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

    public void ActiveFrame()
    {
        Frame.SetActive(true);        
    }
}
