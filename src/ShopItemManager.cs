// The avatar and interior shop's store: shop items by genre, sex and sort, the user's worn avatars and holdings, and buying.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum shop_type
{
    avator,
    interior,
}

public class ShopItemManager : ItemManagerBase
{
    public static class ItemType
    {
        public const shop_type Avatar = shop_type.avator;
        public const shop_type Clothing = shop_type.avator;
        public const shop_type Interior = shop_type.interior;
    }

    // money_type of a shop item.
    public enum Price
    {
        Star = 1,
        Jewel = 2,
    }

    public List<CIMstShop> AvatarStatusList = new List<CIMstShop>();
    public List<CIMstShop> ShopItemMasterAllAvatar = new List<CIMstShop>();
    public List<int> FAvatarItemList = new List<int>();
    public List<int> MAvatarItemList = new List<int>();
    public bool GetFemaleAllFlg;

    private shop_type m_Type;
    private CIMstShop m_BuyItem;
    // the holdings of the tried-on items before they are bought (the result adds what was bought to them)
    private Dictionary<int, int> m_HaveBefore = new Dictionary<int, int>();

    public static shop_btn_changeavatar.ShowAvatarType GET_AVATAR_TYPE
    {
        get
        {
            shop_btn_changeavatar button = FindObjectOfType<shop_btn_changeavatar>();
            return button != null ? button.NowAvatar : shop_btn_changeavatar.ShowAvatarType.Female;
        }
    }

    public void Initialize(shop_type type)
    {
        m_Type = type;
        GenreList = type == shop_type.avator ? AvatarGenres : InteriorGenres;
        GenreIndexList = type == shop_type.avator ? AvatarGenreTypes : InteriorGenreTypes;
        LoadProfile();
        if (type == shop_type.avator)
        {
            CCloset closet = new CCloset();
            closet.GetClothingList(this, 2, 0, 1, 0, list => FAvatarItemList = Ids(list));
            closet.GetClothingList(this, 2, 0, 2, 0, list => MAvatarItemList = Ids(list));
            new CShop().getGameShopItems(this, (int)OBJECT_TYPE.CLOTHING, 0, 2, list => ShopItemMasterAllAvatar = list);
            GetFemaleAllFlg = true;
        }
        InitEndFlg = true;
    }

    private static List<int> Ids(List<CIUserClothing> list)
    {
        return list == null ? new List<int>() : list.ConvertAll(a => a.id);
    }

    public shop_type GetNowType()
    {
        return m_Type;
    }

    public void SelectList(int genre)
    {
        GroupId = genre;
    }

    private int Sex()
    {
        return GET_AVATAR_TYPE == shop_btn_changeavatar.ShowAvatarType.Male ? 2 : 1;
    }

    public IEnumerator CheckItem()
    {
        yield return null;
        List<CIMstShop> items = new List<CIMstShop>();
        if (m_Type == shop_type.avator)
        {
            new CShop().getGameShopItems(this, (int)OBJECT_TYPE.CLOTHING, 0, 2, list => items = list, Sex());
            items = items.FindAll(a => GroupId == 0 || a.bonus_type == GroupId);
        }
        else
        {
            new CShop().getGameShopItems(this, (int)OBJECT_TYPE.FURNITURE, GroupId, 2, list => items = list);
        }
        AvatarStatusList = Sorted(items, a => a.arrival_date, a => a.rarity, a => a.sense, a => a.money);
    }

    // The shop lists follow the avatar shown, so there is nothing to swap here but the loaded thumbnails.
    public void ChangeAvatarGenre()
    {
        AvatarStatusList.ForEach(a => GetSetSpriteAvatar(a.id, a.group_id, null));
    }

    public int ReadMaleAvatar()
    {
        List<CIMstShop> male = ShopItemMasterAllAvatar.FindAll(a => a.group_id >= 51);
        male.ForEach(a => GetSetSpriteAvatar(a.id, a.group_id, null));
        return male.Count;
    }

    public int GetItemCount(int id)
    {
        int count = 0;
        if (m_HaveBefore.TryGetValue(id, out count))
        {
            return count;
        }
        if (m_Type == shop_type.avator)
        {
            new CCloset().GetClothingList(this, 0, 0, 0, 0, list =>
            {
                CIUserClothing own = list == null ? null : list.Find(a => a.id == id);
                count = own != null ? own.value : 0;
            });
        }
        else
        {
            new CRoom().getFunitures(this, 1, 1, 0, 0, list => count = list == null ? 0 : list.FindAll(f => f.furniture_id == id).Count);
        }
        return count;
    }

    public int GetTotalItemCount()
    {
        int count = 0;
        new CCloset().countCloset(this, 0, 0, c => count = c);
        return count;
    }

    public int GetHaveCount()
    {
        if (m_Type == shop_type.avator)
        {
            return GetTotalItemCount();
        }
        int count = 0;
        new CRoom().getFunitures(this, 1, 1, 0, 0, list => count = list == null ? 0 : list.Count);
        return count;
    }

    public int GetTotalClothingBox()
    {
        return GetClothingBox();
    }

    public int GetTotalFurniture()
    {
        return GetFurnitureBox();
    }

    public int GetTotalSense()
    {
        int sense = 0;
        if (m_Type == shop_type.avator)
        {
            new CCloset().countCloset(this, 1, 0, s => sense = s);
        }
        else
        {
            new CRoom().getTotalSense(this, s => sense = s);
        }
        return sense;
    }

    public int GetWearSense()
    {
        int sense = 0;
        if (m_Type == shop_type.avator)
        {
            new CCloset().countCloset(this, 2, 0, s => sense = s);
        }
        else
        {
            new CRoom().getSettingSense(this, s => sense = s);
        }
        return sense;
    }

    // Takes a price off the money held, to show what is left after buying.
    public void PlusJewel(int price)
    {
        int free = Math.Min(price, m_Profile.free_stone);
        m_Profile.free_stone -= free;
        m_Profile.paid_stone -= price - free;
    }

    public void PlusStar(int price)
    {
        m_Profile.money -= price;
    }

    public void SetBuyInterior(CIMstShop item)
    {
        m_BuyItem = item;
    }

    public void ResultBuying(CIMstShop item, Action endAction)
    {
        if (item == null)
        {
            item = m_BuyItem;
        }
        DataSet buy = new DataSet();
        buy.id = item.shop_id;
        buy.value = 1;
        Buy(new List<DataSet> { buy }, result => endAction());
    }

    // Buys everything being tried on.
    public void ResultBuyingTryItem(Action<List<CIUserShopResultInfo>> endAction)
    {
        m_HaveBefore.Clear();
        List<DataSet> buy = FindObjectOfType<ShopAvatarTryonManager>().GetTryList().ConvertAll(a =>
        {
            m_HaveBefore[a.id] = GetItemCount(a.id);
            DataSet d = new DataSet();
            d.id = a.shop_id;
            d.value = 1;
            return d;
        });
        Buy(buy, result =>
        {
            endAction(result);
            m_HaveBefore.Clear();
        });
    }

    private void Buy(List<DataSet> items, Action<List<CIUserShopResultInfo>> endAction)
    {
        new CShop().buyGameShopItem(this, items, result =>
        {
            LoadProfile();
            if (result != null)
            {
                // the header shows the stars and jewels left
                if (EventManager.instance.CheckEventSceneNow())
                    ((UIEventHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.Normal)).Reload(null);
                else
                    ((UIHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal)).Reload();
                endAction(result);
            }
        });
    }

    // Puts the bought clothing on in place of what was worn of the same type, and saves the worn set.
    public void WaitChangeSceneSave(List<int> ids, Action endAction)
    {
        StartCoroutine(SaveWorn(ids, endAction));
    }

    private IEnumerator SaveWorn(List<int> ids, Action endAction)
    {
        SaveEndFlg = false;
        List<CIUserClothing> worn = new List<CIUserClothing>();
        new CCloset().GetClothingList(this, 2, 0, 0, 0, list => worn = list ?? worn);
        List<CIUserClothing> put = new List<CIUserClothing>();
        CCloset closet = new CCloset();
        ids.ForEach(id => closet.FindById(this, id, c =>
        {
            if (c != null)
            {
                put.Add(c);
            }
        }));
        worn.RemoveAll(w => put.Exists(p => p.type == w.type && (p.group_id >= 51) == (w.group_id >= 51)));
        worn.AddRange(put);
        worn.ForEach(w => w.value = 1);
        bool done = false;
        closet.setClothings(this, worn, result => done = true);
        while (!done)
        {
            yield return null;
        }
        SaveEndFlg = true;
        endAction();
    }
}
