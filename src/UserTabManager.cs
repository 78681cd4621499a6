/*
 * Builds a horizontal row of genre tabs under Scroll/ScrollItem, keeps one of them highlighted,
 * and scrolls the row so the highlighted tab stays inside the canvas width. A tab click writes its
 * genre, sub-genre and transform into NewGenre, NewSubGenre and NewButtonName. Update sees that
 * NewGenre differs from OldGenre, swaps the white and black sprites and text colours, pushes the
 * ids into UserItemManager.GroupId and GroupSubId, and adjusts the scroll offset. Init must run
 * before Update, ResetPosition or DestroyTab, because it caches ScrollItem and UserItemManager.
 * DestroyTab followed by Init rebuilds the row, for example with the sale genre lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Core.Scene;

public class UserTabManager : MonoBehaviour {
    
	/// <summary>
	/// Horizontal pitch of one tab, which Update uses to turn a tab index into a scroll offset;
	/// Init raises it to TabSizeAvatar for the avatar item type, and nothing shown sets it back.
	/// </summary>
	private float TabSize = 115;
	private const float TabSizeAvatar = 145;

    /// <summary>
    /// Width of the visible tab strip; in the closet and room scenes SetScrollSize overwrites it
    /// with the scene's size, and in any other scene the serialized value is kept.
    /// </summary>
    public float CanvasSize;

    private UserItemManager UserItemManager;

    /// <summary>
    /// Holds the tabs in creation order, so a tab's list index is its slot in the row, which
    /// Update's scroll maths depends on.
    /// </summary>
    private List<btn_itemtab> TabList = new List<btn_itemtab>();

    //タグの数だけ変える必要
    public int NewGenre;
    public int NewSubGenre;
    /// <summary>
    /// OldGenre and OldButtonName are the highlighted genre and tab; Update compares them with the
    /// New* fields to detect a selection change.
    /// </summary>
    private int OldGenre;

    public GameObject TabPrefab;
    public Sprite ImageBlack;
    public Sprite ImageWhite;

    public Transform NewButtonName;
    private Transform OldButtonName;

    /// <summary>
    /// Set from outside to request ResetPosition(false) on the next Update, which clears it before
    /// the call.
    /// </summary>
    public bool ResetFlg;
    private GameObject ScrollItem;

    public GameObject ParentObject;

    void Start()
    {
        StartCoroutine(SetScrollSize());
    }
    /// <summary>
    /// Yields one frame at a time until the scene component's size is non-zero, then copies it into
    /// CanvasSize and gives Scroll and Border that width while keeping their heights.
    /// </summary>
    private IEnumerator SetScrollSize()
    {
        if (SceneManager.instance.getNowScene().name == "15_closet")
        {
            ClosetScene Scene = GameObject.Find("15_closet").GetComponent<ClosetScene>();
            while (Scene.size == 0)
            {
                yield return null;
            }
            CanvasSize = Scene.size;
        }
        else if (SceneManager.instance.getNowScene().name == "03_Room")
        {
            RoomScene Scene = GameObject.Find("03_Room").GetComponent<RoomScene>();
            while (Scene.size == 0)
            {
                yield return null;
            }
            CanvasSize = Scene.size;
        }

        GameObject Scroll = transform.FindChild("Scroll").gameObject;
        Vector2 pos = Scroll.transform.GetComponent<RectTransform>().sizeDelta;
        pos.x = CanvasSize;
        Scroll.transform.GetComponent<RectTransform>().sizeDelta = pos;

        GameObject Border = transform.FindChild("Border").gameObject;
        pos = Border.transform.GetComponent<RectTransform>().sizeDelta;
        pos.x = CanvasSize;
        Border.transform.GetComponent<RectTransform>().sizeDelta = pos;
    }

    /// <summary>
    /// Creates one tab per GenreList entry, in order. With SaleFlg the ids come from the sale genre
    /// and sub-genre lists; otherwise they come from GenreIndexList, with GroupSubId -1. The tab
    /// whose GroupId is 0 starts out selected, and if several tabs have 0 the last one wins.
    /// </summary>
    public void Init(bool SaleFlg = false)
    {
        UserItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();

        ScrollItem = transform.FindChild("Scroll/ScrollItem").gameObject;

        for (int i = 0; i < UserItemManager.GenreList.Length; i++)
        {
            GameObject Tab = Instantiate(TabPrefab) as GameObject;
            Tab.transform.SetParent(ScrollItem.transform);
            Tab.name = Tab.name + i;
            Tab.transform.FindChild("Txt_ItemTab").GetComponent<Text>().text = UserItemManager.GenreList[i];
            // Position, scale and anchor are reset after parenting so the prefab's stored
            // transform does not offset the tab inside ScrollItem.
            Tab.transform.localPosition = new Vector3(0, 0, 0);
            Tab.transform.localScale = new Vector3(1, 1, 1);
            Tab.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            btn_itemtab TabComponent = Tab.GetComponent<btn_itemtab>();
            TabComponent.ParentTabManager = GetComponent<UserTabManager>();            
            TabComponent.UserItemManager = UserItemManager;

            TabList.Add(TabComponent);

            Tab.AddComponent<ClosetPointChecker>().UserItemManager = UserItemManager;

            if (SaleFlg)
            {
                TabComponent.GroupId = UserItemManager.GenreIndexSaleList[i];
                TabComponent.GroupSubId = UserItemManager.GenreIndexSaleSubList[i];
            }
            else
            {
                TabComponent.GroupId = UserItemManager.GenreIndexList[i];
                TabComponent.GroupSubId = -1;
            }
            
            // Checked on every iteration but only ever assigns the same constant, so for the
            // avatar type every tab gets minWidth 145 and the scroll maths uses 145.
            if (UserItemManager.GetNowType() == UserItemManager.ItemType.Avatar)
            {
                TabSize = TabSizeAvatar;
                Tab.GetComponent<LayoutElement>().minWidth = TabSize;
            }

            //初期化
            if (TabComponent.GroupId == 0)
            {
                TabComponent.SetImage(ImageWhite);
                TabComponent.ChangeColor(btn_itemtab.TxtColor.black);
                OldGenre = TabComponent.GroupId;
                NewGenre = TabComponent.GroupId;
                UserItemManager.GroupId = TabComponent.GroupId;
                UserItemManager.GroupSubId = TabComponent.GroupSubId;
                OldButtonName = Tab.transform;
                NewButtonName = Tab.transform;
            }
        }

        // Start with the row scrolled to its left end.
        ScrollItem.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

	void Update () {
        // NewGenre is written by btn_itemtab.OnClick and ResetPosition; this block runs on the
        // first Update after such a write.
        if (OldGenre != NewGenre)
        {
            //新しい浮き出るやつ
            btn_itemtab ComponentTmp = NewButtonName.GetComponent<btn_itemtab>();
            ComponentTmp.SetImage(ImageWhite);
            ComponentTmp.ChangeColor(btn_itemtab.TxtColor.black);

            //元のタブ
            btn_itemtab OldComponent = OldButtonName.GetComponent<btn_itemtab>();
            OldComponent.SetImage(ImageBlack);
            OldComponent.ChangeColor(btn_itemtab.TxtColor.white);

            // Committed only after restyling, because OldButtonName must still point at the
            // previous tab when that tab is turned black.
            OldGenre = NewGenre;
            OldButtonName = NewButtonName;

            UserItemManager.GroupId = NewGenre;
            UserItemManager.GroupSubId = NewSubGenre;

            //移動制御
            for (int i = 0; i < TabList.Count; i++)
            {
                if (NewButtonName == TabList[i].transform)
                {
                    Vector3 TmpPos = ScrollItem.transform.GetComponent<RectTransform>().anchoredPosition;
                    // Tab i spans i*TabSize to (i+1)*TabSize, and the window shows -x to
                    // -x+CanvasSize. With TabSize 115 and CanvasSize 640: picking i=1 while x is
                    // -300 snaps x to -115, aligning the tab's left edge. Picking i=6 while x is 0
                    // hits the second check (640 < 805), so x becomes 640-690-115 = -165, aligning
                    // the tab's right edge with the canvas edge. A tab that is already fully
                    // visible leaves x unchanged.
                    if (TmpPos.x < i * -TabSize)
                    {
                        TmpPos.x = i * -TabSize;
                        ScrollItem.transform.GetComponent<RectTransform>().anchoredPosition = TmpPos;
                    }
                    else if (CanvasSize + -TmpPos.x < (i + 1) * TabSize)
                    {
                        TmpPos.x = CanvasSize - i * TabSize - TabSize;
                        ScrollItem.transform.GetComponent<RectTransform>().anchoredPosition = TmpPos;
                    }
                }
            }
            

        }
        if (ResetFlg)
        {
            ResetFlg = false;
            ResetPosition();
        }
	}

    /// <summary>
    /// Returns the selection to the first genre and scrolls the row to its start. The sale branch
    /// restyles both tabs itself and sets Old and New equal, so Update has nothing to do. The
    /// normal branch writes NewGenre and takes child 0 as the tab, which matches GenreIndexList[0]
    /// because Init adds tabs in list order; the restyle then happens on the next Update, and it
    /// does nothing if that genre was already selected.
    /// </summary>
    public void ResetPosition(bool SaleFlg = false)
    {
        if (SaleFlg)
        {
            UserItemManager.GroupId = UserItemManager.GenreIndexSaleList[0];
            UserItemManager.GroupSubId = UserItemManager.GenreIndexSaleSubList[0];
            // Finds the highlighted tab by its id so it can be turned back to black before the
            // first sale genre is highlighted.
            btn_itemtab TabComponent = TabList.Find(Tab => Tab.GroupId == OldGenre);
            TabComponent.SetImage(ImageBlack);
            TabComponent.ChangeColor(btn_itemtab.TxtColor.white);
            TabComponent = TabList.Find(Tab => Tab.GroupId == UserItemManager.GenreIndexSaleList[0]);
            TabComponent.SetImage(ImageWhite);
            TabComponent.ChangeColor(btn_itemtab.TxtColor.black);
            OldGenre = TabComponent.GroupId;
            NewGenre = TabComponent.GroupId;
            UserItemManager.GroupId = TabComponent.GroupId;
            UserItemManager.GroupSubId = TabComponent.GroupSubId;
            OldButtonName = TabComponent.transform;
            NewButtonName = TabComponent.transform;
        }
        else
        {
            //MainTab(ID = 0)初期値
            btn_itemtab TabComponent = TabList.Find(Tab => Tab.GroupId == UserItemManager.GenreIndexList[0]);
            UserItemManager.GroupId = UserItemManager.GenreIndexList[0];
            UserItemManager.GroupSubId = -1;
            NewGenre = UserItemManager.GenreIndexList[0];
            NewButtonName = ScrollItem.transform.GetChild(0);
        }

        ScrollItem.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// DestroyImmediate removes the children at once, so an Init in the same frame starts from an
    /// empty ScrollItem and GetChild(0) in ResetPosition points at a new tab.
    /// </summary>
    public void DestroyTab()
    {
        var comp = ScrollItem.GetComponentsInChildren<btn_itemtab>();
        foreach(btn_itemtab c in comp)
        {
            GameObject.DestroyImmediate(c.gameObject);
        }
        TabList.Clear();
    }
}
