// The closet's and the room's store of the user's own items: the lists by genre and sort, worn or placed items, selection and sale, and the item screens it creates.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserItemManager : ItemManagerBase
{
    public enum ItemType
    {
        Avatar,
        Interior,
        AVATAR = Avatar,
    }

    public UserTabManager TabBase;
    public UserTabManager TabBaseSale;
    public CItemManager ClosetItemBase;
    public ClosetSaleItemManager ClosetSaleItemBase;
    public RItemManager RoomItemBase;
    public RoomSaleItemManager RoomSaleItemBase;
    public GameObject ItemsPrefab;
    public GameObject ItemsSalePrefab;
    public ClosetItemUI SaleOnAvatarPrefab;
    public ClosetItemUI SaleItemCheckPrefab;
    public ClosetItemUI SaleCheckAvatarPrefab;
    public ClosetItemUI SaleResualtPrefab;
    public BuyShopItemUI ItemDetailPrefab;
    public BuyItemOtherScene BuyItemPrefab;

    public int GroupSubId = -1;
    public int[] GenreIndexSaleList = new int[0];
    public int[] GenreIndexSaleSubList = new int[0];
    public float DownTimer;
    public bool ChangeFlg;
    public bool StartMaleFlg;

    public List<CIUserClothing> AvatarAllList = new List<CIUserClothing>();
    public List<CIUserClothing> AvatarStatusList = new List<CIUserClothing>();
    public List<CIUserClothing> AvatarStatusSaleList = new List<CIUserClothing>();
    public List<CIUserFurniture> InteriorStatusList = new List<CIUserFurniture>();
    public List<CIUserFurniture> InteriorStatusSaleList = new List<CIUserFurniture>();
    // Ids of the clothing being worn (both avatars and the background).
    public List<int> SetIdList = new List<int>();

    public CItemManager CItemManager { get; private set; }
    public RItemManager RItemManager { get; private set; }

    private ItemType m_Type;
    private ClosetSaleItemManager m_ClosetSale;
    private RoomSaleItemManager m_RoomSale;
    private bool m_Male;
    private GameObject m_ParentAvatar;
    private GameObject m_ParentSale;
    private List<CIUserFurniture> m_Furnitures = new List<CIUserFurniture>();
    private readonly List<CIUserClothing> m_SelectAvatar = new List<CIUserClothing>();
    private readonly List<int> m_SelectIndex = new List<int>();
    private readonly List<CIUserFurniture> m_SelectInterior = new List<CIUserFurniture>();

    public void Initialize(ItemType type)
    {
        m_Type = type;
        StartMaleFlg = type == ItemType.Avatar && CHash.isExistKey(chash_key.CLOSET_START_MALE_AVATAR)
            && CHash.Get<int>(chash_key.CLOSET_START_MALE_AVATAR) == 1;
        m_Male = StartMaleFlg;
        GenreList = type == ItemType.Avatar ? AvatarGenres : InteriorGenres;
        GenreIndexList = type == ItemType.Avatar ? AvatarGenreTypes : InteriorGenreTypes;
        GenreIndexSaleList = GenreIndexList;
        GenreIndexSaleSubList = new int[GenreIndexList.Length];
        for (int i = 0; i < GenreIndexSaleSubList.Length; i++)
        {
            GenreIndexSaleSubList[i] = -1;
        }
        LoadProfile();
        StartCoroutine(type == ItemType.Avatar ? InitAvatar(true) : InitInterior());
    }

    public ItemType GetNowType()
    {
        return m_Type;
    }

    public GameObject GetParentAvatar()
    {
        return m_ParentAvatar;
    }

    public GameObject GetParentSale()
    {
        return m_ParentSale;
    }

    // Puts the tab bar and the item list under the canvas's "TabBase" and "ItemBase" children.
    public void MakeInstance(ItemType type, GameObject parent)
    {
        m_ParentAvatar = parent;
        Place(TabBase, parent, "TabBase").Init(false);
        if (type == ItemType.Avatar)
        {
            CItemManager = Place(ClosetItemBase, parent, "ItemBase");
            CItemManager.Initialize(parent);
        }
        else
        {
            RItemManager = Place(RoomItemBase, parent, "ItemBase");
            RItemManager.Initialize(parent);
        }
    }

    public void MakeInstanceSale(ItemType type, GameObject parent)
    {
        m_ParentSale = parent;
        Place(TabBaseSale, parent, "TabBase").Init(true);
        if (type == ItemType.Avatar)
        {
            m_ClosetSale = Place(ClosetSaleItemBase, parent, "ItemBase");
        }
        else
        {
            m_RoomSale = Place(RoomSaleItemBase, parent, "ItemBase");
        }
    }

    private static T Place<T>(T prefab, GameObject parent, string holder) where T : Component
    {
        T obj = Instantiate(prefab);
        Transform at = parent.transform.Find(holder);
        obj.transform.SetParent(at != null ? at : parent.transform, false);
        return obj;
    }

    public BuyItemOtherScene GetBuyItem()
    {
        return Instantiate(BuyItemPrefab);
    }

    public void ChangeSaleMode()
    {
        m_SelectAvatar.Clear();
        m_SelectIndex.Clear();
        m_SelectInterior.Clear();
    }

    // A new sort order lists the items again; the list ends the running action.
    public new void SortTypeSet(sort_type type)
    {
        base.SortTypeSet(type);
        Relist();
    }

    // The list on show (the sale list unless it skips its updates) lists the items again.
    private void Relist()
    {
        if (m_Type == ItemType.Avatar)
        {
            if (m_ClosetSale != null && !m_ClosetSale.SkipFlg) m_ClosetSale.ChangeSceneFlg = true;
            else CItemManager.ChangeSceneFlg = true;
        }
        else if (m_RoomSale != null && !m_RoomSale.SkipFlg) m_RoomSale.ChangeSceneFlg = true;
        else RItemManager.ChangeSceneFlg = true;
    }

    public void RoomAction(Action action)
    {
        MainAction(action);
    }

    // ---- avatars ----

    public IEnumerator InitAvatar(bool first)
    {
        new CCloset().GetClothingList(this, 0, 0, 0, 1, list => AvatarAllList = list ?? new List<CIUserClothing>());
        if (first)
        {
            SetIdList = AvatarAllList.FindAll(a => a.status > 0).ConvertAll(a => a.id);
        }
        LoadProfile();
        InitEndFlg = true;
        yield break;
    }

    private bool IsShownSex(int groupId)
    {
        return groupId == 2 || (groupId >= 51) == m_Male;
    }

    private bool InGenre(int type)
    {
        return GroupId == 0 || type == GroupId;
    }

    public void ChangeAvatarGenre()
    {
        m_Male = !m_Male;
    }

    public int ReadMaleAvatar()
    {
        List<CIUserClothing> male = AvatarAllList.FindAll(a => a.group_id >= 51);
        male.ForEach(a => GetSetSpriteAvatar(a.id, a.group_id, null));
        return male.Count;
    }

    public IEnumerator CheckItem()
    {
        yield return null;
        if (m_Type == ItemType.Avatar)
        {
            AvatarStatusList = Sorted(AvatarAllList.FindAll(a => IsShownSex(a.group_id) && InGenre(a.type)),
                a => a.create_time, a => a.rarity, a => a.sense, a => a.price);
        }
        else
        {
            InteriorStatusList = Sorted(GroupFurniture(m_Furnitures.FindAll(f => InGenre(f.type))),
                f => f.create_time, f => f.rarity, f => f.sense, f => f.price);
        }
    }

    // Sale lists hold one entry per unit that may be sold: worn clothing and placed furniture stay out.
    public IEnumerator CheckItemAll()
    {
        yield return null;
        if (m_Type == ItemType.Avatar)
        {
            List<CIUserClothing> sale = new List<CIUserClothing>();
            foreach (CIUserClothing item in AvatarAllList)
            {
                if (!InGenre(item.type) || (GroupSubId > 0 && item.group_id != GroupSubId))
                {
                    continue;
                }
                int count = item.value - (CheckAvatar(item.id) ? 1 : 0);
                for (int i = 0; i < count; i++)
                {
                    sale.Add(item);
                }
            }
            AvatarStatusSaleList = Sorted(sale, a => a.create_time, a => a.rarity, a => a.sense, a => a.price);
        }
        else
        {
            InteriorStatusSaleList = Sorted(m_Furnitures.FindAll(f => f.status == 0 && InGenre(f.type)),
                f => f.create_time, f => f.rarity, f => f.sense, f => f.price);
        }
    }

    public bool CheckAvatar(int id)
    {
        return SetIdList.Contains(id);
    }

    // Waits for the avatars to finish changing, then takes the worn set from them.
    public IEnumerator SetAvatar(int sense, Action endAction, bool bg = false, int avatarType = 0)
    {
        ChangeFlg = true;
        ClosetAvatarFeildManager field = FindObjectOfType<ClosetAvatarFeildManager>();
        if (field != null)
        {
            AvatarInfo[] avatars = { field.FemaleAvatar.GetComponent<AvatarInfo>(), field.MaleAvatar.GetComponent<AvatarInfo>() };
            foreach (AvatarInfo avatar in avatars)
            {
                while (!avatar.GetChangeFlg())
                {
                    yield return null;
                }
            }
            List<int> worn = new List<int>();
            foreach (AvatarInfo avatar in avatars)
            {
                avatar.GetId().ForEach(id => AddId(worn, id));
            }
            AddId(worn, field.NowBG);
            SetIdList = worn.FindAll(id => AvatarAllList.Exists(a => a.id == id));
        }
        ChangeFlg = false;
        if (endAction != null)
        {
            endAction();
        }
    }

    private static void AddId(List<int> ids, string id)
    {
        int value;
        if (int.TryParse(id, out value) && !ids.Contains(value))
        {
            ids.Add(value);
        }
    }

    public int GetWearingSense()
    {
        int sense = 0;
        AvatarAllList.FindAll(a => SetIdList.Contains(a.id)).ForEach(a => sense += a.sense);
        return sense;
    }

    // Sends the worn set (each worn clothing with value 1) to the server.
    public IEnumerator ChangeSceneSave(Action endAction = null)
    {
        SaveEndFlg = false;
        List<CIUserClothing> worn = AvatarAllList.FindAll(a => SetIdList.Contains(a.id)).ConvertAll(a =>
        {
            CIUserClothing c = new CIUserClothing();
            c.id = a.id;
            c.value = 1;
            return c;
        });
        bool done = false;
        new CCloset().setClothings(this, worn, result => done = true);
        while (!done)
        {
            yield return null;
        }
        SaveEndFlg = true;
        if (endAction != null)
        {
            endAction();
        }
    }

    // ---- interiors ----

    public IEnumerator InitInterior()
    {
        new CRoom().getFunitures(this, 1, 1, 0, 0, list => m_Furnitures = list ?? new List<CIUserFurniture>());
        LoadProfile();
        InitEndFlg = true;
        yield break;
    }

    // One entry per furniture kind: value = owned, status = placed, uid = an unplaced one if any.
    private static List<CIUserFurniture> GroupFurniture(List<CIUserFurniture> furnitures)
    {
        List<CIUserFurniture> grouped = new List<CIUserFurniture>();
        foreach (CIUserFurniture f in furnitures)
        {
            CIUserFurniture g = grouped.Find(a => a.furniture_id == f.furniture_id);
            if (g == null)
            {
                g = new CIUserFurniture();
                g.SetValues(f);
                g.value = 0;
                g.status = 0;
                grouped.Add(g);
            }
            g.value++;
            if (f.status > 0)
            {
                g.status++;
            }
            else if (furnitures.Find(a => a.uid == g.uid).status > 0)
            {
                g.uid = f.uid;
            }
        }
        return grouped;
    }

    public CIUserFurniture GetInteriorByUid(int uid)
    {
        return m_Furnitures.Find(f => f.uid == uid);
    }

    // Placed in the room.
    public void DecItem(CIUserFurniture furniture)
    {
        SetPlaced(furniture, 1);
    }

    // Taken back out of the room.
    public void BackItem(CIUserFurniture furniture)
    {
        SetPlaced(furniture, 0);
    }

    private void SetPlaced(CIUserFurniture furniture, int status)
    {
        CIUserFurniture own = GetInteriorByUid(furniture.uid);
        if (own != null)
        {
            own.status = status;
        }
    }

    public bool CheckInterior(CIUserFurniture furniture)
    {
        return m_Furnitures.Exists(f => f.furniture_id == furniture.furniture_id && f.status > 0);
    }

    public int GetSettingSense()
    {
        int sense = 0;
        new CRoom().getSettingSense(this, s => sense = s);
        return sense;
    }

    // ---- totals ----

    public int GetTotalItemCount()
    {
        int count = 0;
        if (m_Type == ItemType.Avatar)
        {
            new CCloset().countCloset(this, 0, 0, c => count = c);
        }
        else
        {
            count = m_Furnitures.Count;
        }
        return count;
    }

    public int GetTotalSense()
    {
        int sense = 0;
        if (m_Type == ItemType.Avatar)
        {
            new CCloset().countCloset(this, 1, 0, s => sense = s);
        }
        else
        {
            new CRoom().getTotalSense(this, s => sense = s);
        }
        return sense;
    }

    // ---- selection ----

    public void SelectClear()
    {
        m_SelectAvatar.Clear();
        m_SelectIndex.Clear();
    }

    public void SelectInteriorClear()
    {
        m_SelectInterior.Clear();
    }

    public void SelectItemSet(CIUserClothing item, int listIndex)
    {
        m_SelectAvatar.Add(item);
        m_SelectIndex.Add(listIndex);
    }

    public void SelectItemSet(CIUserFurniture item)
    {
        m_SelectInterior.Add(item);
    }

    public void CanselItem(CIUserClothing item)
    {
        int index = m_SelectAvatar.IndexOf(item);
        if (index >= 0)
        {
            m_SelectAvatar.RemoveAt(index);
            m_SelectIndex.RemoveAt(index);
        }
    }

    public void CanselItem(CIUserFurniture item)
    {
        m_SelectInterior.RemoveAll(f => f.uid == item.uid);
    }

    public List<CIUserClothing> SelectItemGet()
    {
        return new List<CIUserClothing>(m_SelectAvatar);
    }

    public List<int> SelectItemIndexGet()
    {
        return new List<int>(m_SelectIndex);
    }

    public List<CIUserFurniture> SelectInteriorGet()
    {
        return new List<CIUserFurniture>(m_SelectInterior);
    }

    public int SelectCount()
    {
        return m_Type == ItemType.Avatar ? m_SelectAvatar.Count : m_SelectInterior.Count;
    }

    public int SelectTotalValue()
    {
        return SelectCount();
    }

    public int SelectTotalPrice()
    {
        int price = 0;
        if (m_Type == ItemType.Avatar)
        {
            m_SelectAvatar.ForEach(a => price += a.price);
        }
        else
        {
            m_SelectInterior.ForEach(f => price += f.price);
        }
        return price;
    }

    // True if the selection sells the last one of some item.
    public bool CheckAllSale()
    {
        if (m_Type == ItemType.Avatar)
        {
            return m_SelectAvatar.Exists(a => m_SelectAvatar.FindAll(b => b.id == a.id).Count >= a.value);
        }
        return m_SelectInterior.Exists(f => m_SelectInterior.FindAll(b => b.furniture_id == f.furniture_id).Count
            >= m_Furnitures.FindAll(b => b.furniture_id == f.furniture_id).Count);
    }

    public List<CIUserClothing> CheckSelectBonus()
    {
        List<CIUserClothing> bonus = new List<CIUserClothing>();
        m_SelectAvatar.ForEach(a =>
        {
            if (a.bonus_id != 0 && !bonus.Exists(b => b.id == a.id))
            {
                bonus.Add(a);
            }
        });
        return bonus;
    }

    public List<CIUserFurniture> CheckSelectInteriorBonus()
    {
        return m_SelectInterior.FindAll(f => f.bonus_id != 0);
    }

    // ---- sale ----

    // Sells `count` of the one selected item.
    public void SaleItem(int count, Action endAction)
    {
        if (m_Type == ItemType.Avatar)
        {
            CIUserClothing item = m_SelectAvatar[0];
            SellAvatars(new Dictionary<int, int> { { item.id, count } }, endAction);
        }
        else
        {
            int furnitureId = m_SelectInterior[0].furniture_id;
            SellInteriors(m_Furnitures.FindAll(f => f.furniture_id == furnitureId && f.status == 0).GetRange(0, count), endAction);
        }
    }

    public void SaleItems(Action endAction)
    {
        if (m_Type == ItemType.Avatar)
        {
            Dictionary<int, int> counts = new Dictionary<int, int>();
            m_SelectAvatar.ForEach(a => counts[a.id] = (counts.ContainsKey(a.id) ? counts[a.id] : 0) + 1);
            SellAvatars(counts, endAction);
        }
        else
        {
            SellInteriors(new List<CIUserFurniture>(m_SelectInterior), endAction);
        }
    }

    private void SellAvatars(Dictionary<int, int> counts, Action endAction)
    {
        List<CIUserClothing> sell = new List<CIUserClothing>();
        foreach (KeyValuePair<int, int> pair in counts)
        {
            CIUserClothing c = new CIUserClothing();
            c.id = pair.Key;
            c.value = pair.Value;
            sell.Add(c);
        }
        new CCloset().sellClothings(this, sell, result => AfterSale(result, endAction));
    }

    private void SellInteriors(List<CIUserFurniture> furnitures, Action endAction)
    {
        List<CIUserFurniture> sell = furnitures.ConvertAll(f =>
        {
            CIUserFurniture s = new CIUserFurniture();
            s.uid = f.uid;
            s.value = 1;
            return s;
        });
        new CRoom().sellFurnitures(this, sell, result => AfterSale(result, endAction));
    }

    private void AfterSale(bool result, Action endAction)
    {
        SelectClear();
        SelectInteriorClear();
        if (!result)
        {
            return;
        }
        StartCoroutine(Reload(endAction));
    }

    private IEnumerator Reload(Action endAction)
    {
        yield return StartCoroutine(m_Type == ItemType.Avatar ? InitAvatar(false) : InitInterior());
        Relist();
        if (endAction != null)
        {
            endAction();
        }
    }

    // ---- bonus ----

    // The bonus is the episode, voice or still the item goes with; any other type names a character.
    public int GetBonusCharacterId(int bonusType, int bonusId)
    {
        switch ((OBJECT_TYPE)bonusType)
        {
            case OBJECT_TYPE.EPISODE:
                List<CIMstEpisode> episodes = DataControllerBase.GetMasterEpisode("id = " + bonusId);
                return episodes.Count > 0 ? episodes[0].character_id : 0;
            case OBJECT_TYPE.VOICE:
                List<CIMstVoice> voices = DataControllerBase.GetMasterVoice(this, "id = " + bonusId);
                return voices.Count > 0 ? voices[0].character_id : 0;
            case OBJECT_TYPE.STILL:
                MstStill still = new ModMasterStill().FindByPK(bonusId);
                return still != null ? still.character_id : 0;
            default:
                return bonusId;
        }
    }

    public string GetBonusName(int bonusType, int bonusId, string defaultName = null)
    {
        string name = AssetBundleManager.instance.GetItemName(bonusId, bonusType, false);
        if (string.IsNullOrEmpty(name))
        {
            int characterId = GetBonusCharacterId(bonusType, bonusId);
            name = characterId > 0 ? AssetBundleManager.instance.GetCharacterName(characterId) : defaultName;
        }
        return name;
    }

    // Shows the head icon of the bonus character.
    public void GetBonusSprite(Transform target, int characterId, int bonusType, int bonusId)
    {
        if (target == null || characterId <= 0)
        {
            return;
        }
        Core.Atlas.AtlasTable._Common.ecommon head = Core.Atlas.AtlasTable._Common.ecommon.common_img_charahead01 + (characterId - 1);
        UnityEngine.UI.Image image = target.GetComponent<UnityEngine.UI.Image>();
        Sprite[] atlas = Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_common);
        if (image != null && (int)head < atlas.Length)
        {
            image.sprite = atlas[(int)head];
        }
    }
}
