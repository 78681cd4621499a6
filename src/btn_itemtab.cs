/*
 * A single genre tab: a click hands its GroupId, GroupSubId and transform to the owning
 * UserTabManager through UserItemManager.MainAction, and the manager calls SetImage and
 * ChangeColor back to restyle it.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_itemtab : MonoBehaviour {
    public enum TxtColor
    {
        white,
        black
    }


    public UserTabManager ParentTabManager;
    public UserItemManager UserItemManager;

    public int GroupId;
    public int GroupSubId;
    
    private GameObject Canvas;
    private Text Txt_ItemTab;

    public void OnClick()
    {
        // Only GroupId is compared, so a click on the selected tab, or on any tab that shares its
        // GroupId, does nothing.
        if(ParentTabManager.NewGenre == GroupId)
        {
            return;
        }

        UserItemManager.MainAction(() =>
        {
            ParentTabManager.NewGenre = GroupId;
            ParentTabManager.NewSubGenre = GroupSubId;
            ParentTabManager.NewButtonName = transform;
            return;
        });
    }

    public void SetImage(Sprite image)
    {
        Image Button = transform.GetComponent<Image>();
        Button.sprite = image;
    }

    public void ChangeColor(TxtColor color)
    {
        // The text component is looked up on first use and cached.
        if (Txt_ItemTab == null)
        {
            Txt_ItemTab = transform.FindChild("Txt_ItemTab").GetComponent<Text>();
        }

        if (color == TxtColor.black)
        {
            Txt_ItemTab.color = new Color(0,0,0);
        }
        else
        {
            Txt_ItemTab.color = new Color(255, 255, 255);
        }
    }

}
