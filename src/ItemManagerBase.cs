// What the closet/room item manager and the shop item manager share: one action at a time, genre tabs, sort order, thumbnail sprites and the user's money and boxes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class ItemManagerBase : MonoBehaviour
{
    public int GroupId;
    public string[] GenreList = new string[0];
    public int[] GenreIndexList = new int[0];
    public int SetSpriteCount;
    public bool InitEndFlg;
    public bool SaveEndFlg = true;

    protected sort_type m_Sort = sort_type.newly;
    protected CIUserProfile m_Profile = new CIUserProfile();
    private bool m_Action;
    private int m_Loading;
    private readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();

    protected static readonly string[] AvatarGenres = { CommonText.SHOP_TEXT_ALL, CommonText.SHOP_TEXT_MAKE, CommonText.SHOP_TEXT_HAIR, "トップス", CommonText.SHOP_TEXT_BOTTOMS };
    // Clothing type numbers of the avatar tabs (0 = all).
    protected static readonly int[] AvatarGenreTypes = { 0, 13, 16, 25, 24 };
    protected static readonly string[] InteriorGenres = { CommonText.SHOP_TEXT_ALL, CommonText.SHOP_TEXT_FURNITURE, CommonText.SHOP_TEXT_FRAME, CommonText.SHOP_TEXT_CARPET, CommonText.SHOP_TEXT_FLOOR, CommonText.SHOP_TEXT_WALL };
    protected static readonly int[] InteriorGenreTypes = { 0, (int)FURNITURE_TYPE.INTERIOR, (int)FURNITURE_TYPE.WINDOW, (int)FURNITURE_TYPE.CARPET, (int)FURNITURE_TYPE.FLOOR, (int)FURNITURE_TYPE.WALL };

    // Runs the action unless another one is still going; the action ends with ActionOk.
    public void MainAction(Action action)
    {
        if (m_Action)
        {
            return;
        }
        m_Action = true;
        action();
    }

    public void ActionOk()
    {
        m_Action = false;
    }

    public bool CheckActionFlg()
    {
        return m_Action;
    }

    public void SortTypeSet(sort_type type)
    {
        m_Sort = type;
    }

    // True once every requested thumbnail has arrived.
    public bool SetSpriteEndFlg
    {
        get { return m_Loading == 0; }
    }

    public void GetSetSpriteAvatar(int id, int groupId, Transform target)
    {
        SetSprite(AssetBundleManager.instance.MakeThumbUrl(id, (int)OBJECT_TYPE.CLOTHING), target);
    }

    public void GetSetSpriteInterior(int id, Transform target)
    {
        SetSprite(AssetBundleManager.instance.MakeThumbUrl(id, (int)OBJECT_TYPE.FURNITURE), target);
    }

    public bool CheckGetSpriteAvatar(int id)
    {
        return m_Sprites.ContainsKey(AssetBundleManager.instance.MakeThumbUrl(id, (int)OBJECT_TYPE.CLOTHING));
    }

    private void SetSprite(string url, Transform target)
    {
        Sprite sprite;
        if (m_Sprites.TryGetValue(url, out sprite))
        {
            ShowSprite(sprite, target);
            return;
        }
        m_Loading++;
        LoadAssetBundle.instance.LoadSprite(url, loaded =>
        {
            m_Loading--;
            if (!m_Sprites.ContainsKey(url))
            {
                m_Sprites.Add(url, loaded);
                SetSpriteCount++;
            }
            ShowSprite(loaded, target);
        });
    }

    // The target is the icon itself or an object holding an "ItemIcon" child.
    private static void ShowSprite(Sprite sprite, Transform target)
    {
        if (target == null)
        {
            return;
        }
        Transform icon = target.Find("ItemIcon");
        Image image = (icon != null ? icon : target).GetComponent<Image>();
        if (image != null)
        {
            image.sprite = sprite;
        }
    }

    // Shows the first `rarity` star children and hides the rest.
    public static void SetupRarityStar(Transform stars, int rarity, bool show)
    {
        if (stars == null)
        {
            return;
        }
        for (int i = 0; i < stars.childCount; i++)
        {
            stars.GetChild(i).gameObject.SetActive(show && i < rarity);
        }
    }

    protected void LoadProfile()
    {
        new CUser().getUserProfile(this, profile =>
        {
            if (profile != null)
            {
                m_Profile = profile;
            }
        });
    }

    public int GetTotalStar()
    {
        return m_Profile.money;
    }

    public int GetTotalJewel()
    {
        return m_Profile.paid_stone + m_Profile.free_stone;
    }

    public int GetClothingBox()
    {
        return m_Profile.clothing_box;
    }

    public int GetFurnitureBox()
    {
        return m_Profile.furniture_box;
    }

    public void UpdateBoxCount()
    {
        LoadProfile();
    }

    protected List<T> Sorted<T>(List<T> list, Func<T, string> date, Func<T, int> rarity, Func<T, int> sense, Func<T, int> price)
    {
        List<T> sorted = new List<T>(list);
        switch (m_Sort)
        {
            case sort_type.rarity:
                sorted.Sort((a, b) => rarity(b).CompareTo(rarity(a)));
                break;
            case sort_type.sense:
                sorted.Sort((a, b) => sense(b).CompareTo(sense(a)));
                break;
            case sort_type.price:
                sorted.Sort((a, b) => price(b).CompareTo(price(a)));
                break;
            default:
                sorted.Sort((a, b) => string.CompareOrdinal(date(b), date(a)));
                break;
        }
        return sorted;
    }
}
