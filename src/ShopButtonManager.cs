/*
 * Drives the item shop: it fetches the shop catalogue and groups entries by effect type, then
 * fetches the user's profile and owned counts and builds one button per group. When a group is
 * chosen, MakePopUp fills a side panel with that group's entries. A coroutine opens the panel in a
 * popup only after every counted icon request has finished, tracked by shared load counters.
 * Purchases go through ResultBuyItem, which refreshes counts, profile and header, and ItemUse
 * hands an item to a separate item list to use it. MainAction and ActionOk act as a lock that
 * disables header icons while an action runs and re-enables them afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using Core.Scene;

using System;

using UnityEngine.UI;
using Core.Base;

public class ShopButtonManager : MonoBehaviour
{
    private const float size_plus = 400;
    private const float item_height =125;
    private const float list_top = 60;
    private const float bottom_height = -40;

    public BuyShopItemUI BuyUIPrefab;
    public CIMstShop BuyItemStatus = new CIMstShop();

    public BuyShopItemUI ItemListBase;
    public GameObject BtnItemPrefab;

    public GameObject SideSpace;

    public ItemListManager DummyItemList;
    public item_btn_select BtnSelect;

    public GameObject NoItemBase;

    public GameObject DummyBase;

    public Sprite SpriteTalk, SpriteGame, SpriteLove, SpriteFriendly, SpriteCloset, SpriteInterior;

    private GameObject SelectItem;
    private GameObject ItemList, list, HaveItemBase, HaveJewelBase, Scrollbar;

    private GameObject TopTxt;

    private CShop cUserShop;
    /// <summary>
    /// Icon cache entry looked up by both Id and Count, so the same id with different counts is
    /// cached separately.
    /// </summary>
    public class ItemSpriteClass
    {
        public int Id
        {
            set;
            get;
        }
        public int Count
        {
            set;
            get;
        }
        public Sprite Icon
        {
            set;
            get;
        }
    }
    /// <summary>
    /// Starts with the six default icons from SetDefaultIcon, all with Count 0, and grows as
    /// GetSprite loads thumbnails.
    /// </summary>
    private List<ItemSpriteClass> ItemIconList = new List<ItemSpriteClass>();
    public string SelectItemStr;
    /// <summary>
    /// Owned quantity keyed by effect type, not by item id; filled by InitHaveList.
    /// </summary>
    private Dictionary<int, int> HaveDic = new Dictionary<int, int>();
    private List<CIMstShop> ShopItemTalk, ShopItemGame, ShopItemLove, ShopItemFavorability, ShopItemScore, ShopItemCloset, ShopItemInterior;
    /// <summary>
    /// Shop entries grouped by effect_type; each list is created with one entry, so code reads
    /// Value[0] as the group's representative.
    /// </summary>
    private Dictionary<int, List<CIMstShop>> ShopItemList = new Dictionary<int, List<CIMstShop>>();

    /// <summary>
    /// Sum of paid and free stones from the profile.
    /// </summary>
    public int HaveJewel;
    public int HaveStar;
    int MainCharacterId;

    /// <summary>
    /// PlusCount is how many icon loads ReadItemIcon requested and PlusLoadCount how many have
    /// finished; PlusLoadFlg turns true once the second reaches the first, which releases Make.
    /// </summary>
    int PlusCount;
    int PlusLoadCount;
    bool PlusLoadFlg;
    UIPopupWindow UIContent;

    public bool ActionOtherSceneFlg;
    public System.Action EndAction;
    public System.Action UpdateAction;

    /// <summary>
    /// Set by ItemUse so the next MakePopUp re-fetches owned counts before showing them.
    /// </summary>
    bool UseFlg;

    // Use this for initialization
    void Start()
    {
        SelectItemStr = string.Empty;
        UIContent = null;

        // Builds the menu only when the current scene is the item shop; otherwise the component
        // waits to be called from elsewhere.
        if (SceneManager.instance.getNowScene().name == "08_ShopItem")
        {
            InitUserData();

            InstantListBase();
            SetDefaultIcon();
            // No groups means nothing to sell, so the empty-state panel is shown instead of
            // buttons.
            if (ShopItemList.Count == 0)
            {
                NoItemBase.SetActive(true);
                SceneManager.instance.EndScreenEffect();
            }
            else
            {
                //新メニューを自動生成（アイコンに仮画像を生成。実際はサーバーから取得して表示）
                foreach (KeyValuePair<int, List<CIMstShop>> i in ShopItemList)
                {
                    GameObject obj = Instantiate(BtnItemPrefab) as GameObject;
                    obj.transform.SetParent(this.transform);
                    obj.transform.localScale = Vector2.one;
                    obj.transform.localPosition = Vector3.zero;
                    obj.GetComponent<shop_btn_item_select>().SetStatus(i.Value);
                    GetSprite(obj.transform.FindChild("Image").GetComponent<Image>(), obj.GetComponent<shop_btn_item_select>().Status[0].id);
                }
                SceneManager.instance.EndScreenEffect();
            }
        }
    }

    /// <summary>
    /// Order matters: a fresh CShop must exist before the catalogue and count requests use it, and
    /// ReadItemIcon comes last because it walks the grouped catalogue. ItemType 0 means all types.
    /// </summary>
    public void InitUserData(int ItemType = 0)
    {
        cUserShop = new CShop();
        SetProfile();
        InitItemStatus(ItemType);
        InitHaveList();
        StartCoroutine(ReadItemIcon(ItemType));
    }

    //アイテムリスト（右側に表示されるアレ）作成
    public void InstantListBase()
    {
        ItemListBase = (BuyShopItemUI)Instantiate(ItemListBase);
        ItemListBase.transform.SetParent(SideSpace.transform, false);

        ItemList = ItemListBase.transform.FindChild("ItemList").gameObject;
        list = ItemList.transform.FindChild("List").gameObject;
        HaveItemBase = ItemListBase.transform.FindChild("HaveItemBase").gameObject;
        HaveJewelBase = ItemListBase.transform.FindChild("HaveJewelBase").gameObject;
        Scrollbar = ItemList.transform.FindChild("Scrollbar").gameObject;
        TopTxt = ItemListBase.transform.FindChild("TopText").gameObject;
    }

    /// <summary>
    /// Returns null when the type has no group, because TryGetValue overwrites the preallocated
    /// list with null on a miss.
    /// </summary>
    public List<CIMstShop> GetShopItemList(int ItemType)
    {
        List<CIMstShop> ShopItemList_ = new List<CIMstShop>();
        ShopItemList.TryGetValue(ItemType, out ShopItemList_);
        return ShopItemList_;
    }

    public List<CIMstShop> GetEventShopItemList(int ItemType)
    {
        List<CIMstShop> ShopItemList_ = new List<CIMstShop>();
        ShopItemList.TryGetValue(ItemType, out ShopItemList_);
        return ShopItemList_;
    }

    /// <summary>
    /// Registers built-in icons for ids 1, 2, 3, 4, 6 and 7 with Count 0, so GetSprite serves those
    /// ids from the cache without a download.
    /// </summary>
    private void SetDefaultIcon()
    {
        SetIconList(1, SpriteTalk);
        SetIconList(2, SpriteGame);
        SetIconList(3, SpriteLove);
        SetIconList(4, SpriteFriendly);
        SetIconList(6, SpriteCloset);
        SetIconList(7, SpriteInterior);
    }

    private void SetIconList(int Id, Sprite spr)
    {
        ItemSpriteClass item = new ItemSpriteClass();
        item.Id = Id;
        item.Count = 0;
        item.Icon = spr;
        ItemIconList.Add(item);
    }

    //ユーザーの最新情報を保持するために、毎回Componentからプロフィール情報を取得している
    private void SetProfile()
    {
        CUser cUser = new CUser();

        // The values arrive in the callback; HaveJewel, HaveStar and MainCharacterId keep their
        // previous values until it runs.
        cUser.getUserProfile(null, delegate(CIUserProfile mProfile)
        {
            MainCharacterId = mProfile.main_character_id;
            HaveJewel = mProfile.paid_stone + mProfile.free_stone;
            HaveStar = mProfile.money;
        });


    }

    /// <summary>
    /// Resets the load counters. For each group of the requested type, or for every group when
    /// ItemType is 0, it adds the group size to PlusCount and requests each entry's icon with no
    /// image target, so icons are cached before Make draws rows. It yields one frame per group.
    /// </summary>
    IEnumerator ReadItemIcon(int ItemType = 0)
    {
        PlusCount = 0;
        PlusLoadCount = 0;
        PlusLoadFlg = false;

        foreach (KeyValuePair<int, List<CIMstShop>> item in ShopItemList)
        {
            if (ItemType == 0 || item.Value[0].effect_type == ItemType)
            {
                PlusCount += item.Value.Count;
                item.Value.ForEach(delegate(CIMstShop obj)
                {
                    GetSprite(null, obj.id, obj.value);
                });
            }
            yield return null;
        }
    }

    /// <summary>
    /// Looks in the cache for an entry with the same Id and Count. On a hit it assigns the icon at
    /// once; on a miss it builds a thumbnail URL, loads the sprite, then assigns and caches it.
    /// Either way the completion is counted towards PlusLoadFlg, so calls from Start and Make also
    /// advance the counter.
    /// </summary>
    public void GetSprite(Image img, int Id, int Count = 0)
    {
        int Index = ItemIconList.FindIndex(
            delegate (ItemSpriteClass item)
            {
                return item.Id == Id && item.Count == Count;
            }
        );

        if (Index != -1) {
            if (img != null)
            {
                img.sprite = ItemIconList[Index].Icon;
            }
            PlusLoadCount++;
            if (PlusLoadCount >= PlusCount)
            {
                PlusLoadFlg = true;
            }
            return;
        }

        // Cache miss: the sprite arrives later in the callback, so img stays unchanged until then.
        string ImgUrl = AssetBundleManager.instance.MakeThumbUrl(Id, 6, Count);

        LoadAssetBundle.instance.LoadSprite(ImgUrl, delegate (Sprite icon)
        {
            if (img != null)
            {
                img.sprite = icon;
            }
            ItemSpriteClass item = new ItemSpriteClass();
            item.Id = Id;
            item.Count = Count;
            item.Icon = icon;
            ItemIconList.Add(item);
            PlusLoadCount++;
            if (PlusLoadCount >= PlusCount)
            {
                PlusLoadFlg = true;
            }
        });
    }

    //ショップのアイテム一覧を取得
    private void InitItemStatus(int ItemType = 0)
    {
        // Entries with id 100 or less are kept regardless of type; entries above 100 only when
        // their effect_type equals ItemType. With ItemType 3, id 150 with effect_type 3 is kept,
        // id 150 with effect_type 2 is dropped, and id 40 with any type is kept.
        cUserShop.getGameShopItems(this, 6, 0, 2, delegate (List<CIMstShop> result)
        {
            result.ForEach(delegate (CIMstShop obj) {
                if (obj.id > 100 && obj.effect_type != ItemType)
                {
                    return;
                }
                if (ShopItemList.ContainsKey(obj.effect_type))
                {
                    ShopItemList[obj.effect_type].Add(obj);
                }
                else
                {
                    List<CIMstShop> list = new List<CIMstShop>();
                    list.Add(obj);
                    ShopItemList[obj.effect_type] = list;
                }
            });
            Debug.Log("get status end");
        }, 0);
    }

    //ユーザーの現在の所持品の数量を取得
    private void InitHaveList()
    {
        // One request per group, using the group's first item id and its effect type; each answer
        // overwrites that type's count in HaveDic.
        foreach (KeyValuePair<int, List<CIMstShop>> item in ShopItemList){
            cUserShop.getItemCount(this, item.Value[0].id, item.Key, delegate (int result2)
           {
               HaveDic[item.Key] = result2;
           });
        }

    }

    /// <summary>
    /// Fills the side panel for one group and then opens it through Make. Status must be non-empty
    /// and HaveDic must already hold a count for its effect type, otherwise the lookup below
    /// throws.
    /// </summary>
    public void MakePopUp(List<CIMstShop> Status)
    {

        // Shows the connecting indicator; Make hides it once the rows are built.
        SceneAccessoryManager.instance.ShowConnecting(-1);
        if (UseFlg)
        {
            InitHaveList();
            UseFlg = false;
        }

        // Row area height is 125 per entry, so 3 entries give 375, and the panel is set to 100
        // more, 475.
        float ItemHeight = Status.Count * item_height;

        // Removes rows left from the previously opened group before new ones are added.
        DeleteList();
        GameObject txtHaveJewelNum = HaveJewelBase.transform.FindChild("HaveJewelNum").gameObject;
        txtHaveJewelNum.GetComponent<Text>().text = string.Format("{0}個", HaveJewel);

        int Have = HaveDic[Status[0].effect_type];
        string HaveTitle = "所持" + Status[0].name;
        // Effect types 6 and 7 raise a capacity, so their heading names the limit instead of "所持"
        // plus the item name.
        if (Status[0].effect_type == 6)
        {
            HaveTitle = "クローゼットの上限";
        }
        else if (Status[0].effect_type == 7)
        {
            HaveTitle = "インテリアBOX上限";
        }

        HaveJewelBase.transform.FindChild("Txt_HaveJewel").GetComponent<Text>().text = "所持ジュエル";
        SetItemTopText(Status[0].effect_type, Status[0].effect_value);//各アイテムに応じて説明文（※1個につき～）を変更
        HaveItemBase.transform.FindChild("Txt_HaveItem").GetComponent<Text>().text = HaveTitle;
        HaveItemBase.transform.FindChild("HaveItemNum").GetComponent<Text>().text = string.Format("{0}個", Have);

        // Five or more rows get the scrollbar and elastic scrolling; fewer rows hide the scrollbar
        // and are clamped.
        if (Status.Count >= 5)
        {
            Scrollbar.SetActive(true);
            ItemList.transform.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;
        }
        else
        {
            Scrollbar.SetActive(false);
            ItemList.transform.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
        }

        ItemListBase.GetComponent<BuyShopItemUI>().Height = ItemHeight + 100;

        StartCoroutine(Make(Status, Have));
    }



    /// <summary>
    /// Waits until every icon request counted by ReadItemIcon has finished, then adds one row per
    /// entry. Status must contain an entry whose money is 1; its value is the base quantity per
    /// unit of price used to work out each row's bonus.
    /// </summary>
    public IEnumerator Make(List<CIMstShop> Status, int Have)
    {
        while (!PlusLoadFlg) yield return null;
        int ShopItemBaseCount = Status.Find(item => item.money == 1).value;
        for (int i = 0; i < Status.Count; i++)
        {
            PopupContentBase Content = (PopupContentBase)Instantiate(BuyUIPrefab);
            Content.transform.SetParent(list.transform);

            BuyShopItemUI ReSetContent = Content.GetComponent<BuyShopItemUI>();
            shop_btn_Select BtnSelect = Content.transform.FindChild("Btn_Buying").GetComponent<shop_btn_Select>();
            BtnSelect.SetStatus(Status[i], this.GetComponent<ShopButtonManager>());
            GetSprite(Content.transform.FindChild("ItemIcon").GetComponent<Image>(), Status[i].id, Status[i].value);
            // Bonus is the quantity beyond the base rate: with a base of 1, an entry of value 12
            // costing 10 gives 12 - 1*10 = 2.
            int Bonus = Status[i].value - ShopItemBaseCount * Status[i].money;
            ReSetContent.SetItemList(Status[i].value, Status[i].money, Have, Bonus);

            Content.cachedRectTransform.anchoredPosition = Vector2.zero;
            Content.cachedRectTransform.localScale = Vector3.one;
            Content.cachedRectTransform.localPosition = new Vector3(Content.cachedRectTransform.localPosition.x, Content.cachedRectTransform.localPosition.y, 0);
        }

        SceneAccessoryManager.instance.HideConnecting();

        // The close callback runs EndAction when one is set and returns true.
        UIContent = UIPopupWindow.OpenTemplate(
            UIPopupWindow.Type.CLOSE,
            Status[0].name, string.Empty,
            ItemListBase,
            null,
            delegate () {
                if (EndAction != null) {
                    EndAction();
                }
                return true;
            }
        );
        // Re-enables header icons once the popup has opened, releasing the lock taken by
        // MainAction.
        UIContent.OnOpenAction += delegate() {
            ActionOk();
        };
    }

    /// <summary>
    /// Builds the per-unit description. Type 6 with value 5 gives "※1個につき5個拡張"; types 1 and 2
    /// append the effect name, value and "回復"; types 3 and 4 append "UP"; any other type hides the
    /// text.
    /// </summary>
    void SetItemTopText(int EffectType, int EffectValue)
    {
        Text txt = TopTxt.GetComponent<Text>();
        txt.text = "※1個につき";

        if (EffectType == 6 ||
            EffectType == 7)
        {
            txt.text = txt.text + string.Format("{0}個", EffectValue) + "拡張";
            TopTxt.gameObject.SetActive(true);
        }
        else if (EffectType == 1 ||
            EffectType == 2)
        {
            txt.text = txt.text + AssetBundleManager.instance.GetItemEffectName(EffectType) + EffectValue + "回復";
            TopTxt.gameObject.SetActive(true);
        }
        else if (EffectType == 3 ||
            EffectType == 4)
        {
            txt.text = txt.text + AssetBundleManager.instance.GetItemEffectName(EffectType) + EffectValue + "UP";
            TopTxt.gameObject.SetActive(true);
        }
        else
        {
            txt.text = string.Empty;
            TopTxt.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits until the popup reaches CONTROL or NOTCONTROL state before closing it; UIContent must
    /// already have been set by Make.
    /// </summary>
    public IEnumerator PopClose()
    {
        while (UIContent.State != UIPopupWindow.eWindowState.CONTROL
            && UIContent.State != UIPopupWindow.eWindowState.NOTCONTROL)
            yield return null;

        UIContent.Close();
    }

    /// <summary>
    /// DestroyImmediate removes the rows within this call, so rows added right after are not mixed
    /// with old ones.
    /// </summary>
    private void DeleteList()
    {
        foreach (BuyShopItemUI item in list.GetComponentsInChildren<BuyShopItemUI>())
        {
            DestroyImmediate(item.gameObject);
        }
    }

    /// <summary>
    /// Sends a purchase of one shop entry. Only on a non-null result does it refresh owned counts,
    /// profile, the item list and the header before calling Result; a null result skips Result.
    /// </summary>
    public void ResultBuyItem(int ShopId, int Value, Action Result)
    {
        Debug.Log(ShopId + " を　" + Value + "個　買ったよ！");

        List<DataSet> data = new List<DataSet>();
        DataSet d = new DataSet();

        d.id = ShopId;
        d.value = Value;

        data.Add(d);

        cUserShop.buyGameShopItem(this, data, delegate (List<CIUserShopResultInfo> result)
        {
            if (result != null)
            {
                cUserShop = new CShop();

                InitHaveList();

                SetProfile();
                if (DummyItemList != null)
                {
                    DummyItemList.ResetItemList();
                }
                // Reloads whichever header the current scene uses, event or normal.
                if (EventManager.instance.CheckEventSceneNow())
                {
                    UIEventHeader uie = (UIEventHeader)UIPartsManager.instance.LoadUIParts(
                        UIPartsList.eUIParts.UIEventHeader,
                        UIPartsManager.GrobalType.Normal
                        );
                    uie.Reload();
                }
                else
                {
                    UIHeader uih = (UIHeader)UIPartsManager.instance.LoadUIParts(
                       UIPartsList.eUIParts.UIHeader,
                       UIPartsManager.GrobalType.Normal
                       );
                    uih.Reload();
                }
                Result();
            }
        });
    }

    /// <summary>
    /// The key is an effect type, matching HaveDic; a type not yet fetched throws.
    /// </summary>
    public int GetCount(int id)
    {
        return HaveDic[id];
    }

    public int GetToClearPoint()
    {
        return DummyItemList.GetPointToClear();
    }

    /// <summary>
    /// Hands the item to DummyItemList: copies the callbacks and the flag, places a clone of
    /// BtnSelect under it, sets it up for the item id and triggers its click.
    /// </summary>
    public void ItemUse(int id)
    {
        if (EndAction != null)
        {
            DummyItemList.EndAction = EndAction;
        }
        if (UpdateAction != null)
        {
            DummyItemList.UpdateAction = UpdateAction;
        }
        DummyItemList.ActionOtherSceneFlg = ActionOtherSceneFlg;
        item_btn_select ButtonStatus = (item_btn_select)Instantiate(BtnSelect);
        ButtonStatus.transform.SetParent(DummyItemList.transform);
        item_btn_select BuyItemStatus = DummyItemList.SetStatusToBuy(ButtonStatus, id, DummyBase);
        ButtonStatus.OnClick(DummyItemList);

        // Owned counts change after use, so the next MakePopUp re-fetches them.
        UseFlg = true;
    }


    /// <summary>
    /// Loaded on first access and kept for reuse; loaded again if the cached reference becomes
    /// null.
    /// </summary>
    UIHeader m_UIHeader;
    UIHeader mUIHeader
    {
        get
        {
            if (m_UIHeader == null)
            {
                m_UIHeader = (UIHeader)UIPartsManager.instance.LoadUIParts(
                    UIPartsList.eUIParts.UIHeader,
                    UIPartsManager.GrobalType.Normal
                    );
            }
            return m_UIHeader;
        }
    }

    UIEventHeader m_UIEventHeader;
    UIEventHeader mUIEventHeader
    {
        get
        {
            if (m_UIEventHeader == null)
            {
                m_UIEventHeader = (UIEventHeader)UIPartsManager.instance.LoadUIParts(
                    UIPartsList.eUIParts.UIEventHeader,
                    UIPartsManager.GrobalType.Normal
                    );
            }
            return m_UIEventHeader;
        }
    }

    bool ActionFlg;
    /// <summary>
    /// Runs act only when no other action is in progress and no scene change is under way. The
    /// header icons are disabled first and stay disabled until ActionOk, and a second call before
    /// then is ignored.
    /// </summary>
    public void MainAction(Action act)
    {
        if (!ActionFlg && !SceneManager.instance.IsChange)
        {
            ActionFlg = true;
            if (EventManager.instance.CheckEventSceneNow())
            {
                mUIEventHeader.SetIconState(false);
            }
            else
            {
                mUIHeader.SetIconState(false);
            }
            act();
        }
    }

    /// <summary>
    /// Releases the MainAction lock and re-enables the icons on the header for the current scene
    /// type.
    /// </summary>
    public void ActionOk()
    {
        ActionFlg = false;
        if (EventManager.instance.CheckEventSceneNow())
        {
            mUIEventHeader.SetIconState(true);
        }
        else
        {
            mUIHeader.SetIconState(true);
        }
    }
}
