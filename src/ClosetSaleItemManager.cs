/*
 * Builds and runs the closet's bulk-sale list. Items from UserItemManager.AvatarStatusSaleList are
 * shown sixteen to a page prefab, and the pages sit side by side in ItemList at 560 units each.
 * Update watches the tab genre and ChangeSceneFlg, and on a change it starts SetButton. SetButton
 * clears the selection and sort and reloads the items, then MakeButton and Instant create the
 * pages and SetStatus fills them. With five or more pages only five prefabs exist, and
 * InfinitSRight and InfinitSLeft recycle them through OnUpdateItem as the list scrolls.
 * CoroutineFlg blocks a second rebuild until SetButton finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Core.Scene;
using Core.Sound;
using Core.Base;

public class ClosetSaleItemManager : MonoBehaviour
{
    //アイテムの表示上限
    private const int MaxIcon = 16;
    //アイテム選択上限
    private const int SelectMax = 8;
    //ポップアップ出る秒数
    private const float PushTimerLimit = 0.5f;

    public GameObject ItemsPrefab;                  //アイテムプレハブ
    private GameObject ItemListBase;                //アイテムバー
    private GameObject ItemList;                    //アイテムリスト
    private GameObject StatusBase;                  //所持ステータス
    private GameObject ButtonRight;                 //リストスライド（右）
    private GameObject ButtonLeft;                  //リストスライド（左）
    private GameObject SelectCount;                 //選択アイテム数
    private GameObject GetStarCount;                //獲得スター数
    private GameObject NoItemBase;                  //アイテムがない場合のポップアップ

    private UserItemManager UserItemManager;        //所持アイテムマネージャ
    private UserTabManager UserTabManager;          //所持タブマネージャ
    private DialRect Dial;                          //リスト移動用
    private ClosetSortManagerSale SortBase;         //ソート処理
    public List<CIUserClothing> SelectList = new List<CIUserClothing>();//インベントリ用に商品情報

    private int MaxPage;                            //最大ページ数
    /// <summary>
    /// True from the start of a rebuild until SetButton finishes; while set, Update neither starts
    /// another rebuild nor recycles pages.
    /// </summary>
    private bool CoroutineFlg;                      //処理中フラグ
    public bool ChangeSceneFlg;                     //ジャンル変更フラグ
    /// <summary>
    /// Starts true, so Update does nothing until this is cleared from outside.
    /// </summary>
    public bool SkipFlg = true;                     //スキップフラグ
    private int NowGenre;                           //選択中ジャンル
    private bool InfinitFlag;                       //無限スクロール

    //アイテムリスト1枠の幅
    private float ItemScale = 560f;

    /// <summary>
    /// Set from outside while an item is held; Update turns it into a long press after
    /// PushTimerLimit.
    /// </summary>
    public bool ButtonDown;                         //ボタンが押されているフラグ
    public Transform DownObject;                    //押されているボタンのTransform
    public GameObject ParentObject;                 //抜け先保存会場
    public bool SceneMakeFlg;                       //シーン完成確認
    private bool ListMakeFlg;                       //アイテム一覧作成完了

    #region 無限スクロール用要素
    /// <summary>
    /// Held page prefabs in left-to-right order; recycling rotates this list so its first entry is
    /// the page at m_currentItemNo.
    /// </summary>
    private readonly List<GameObject> m_itemList = new List<GameObject>();   // 表示用アイテムリスト

    /// <summary>
    /// Total page widths the held prefabs have been shifted by; the scroll checks subtract it from
    /// the content position to compare against the held range.
    /// </summary>
    private float m_diffPreFramePosiiton;        // スクロールの差分
    private int m_instantateItemCount;           // 表示するアイテム数
    /// <summary>
    /// Page index of the leftmost held prefab.
    /// </summary>
    private int m_currentItemNo;                 // 先頭に表示しているアイテム番号

    /// <summary>
    /// Total page count set by MakeButton; OnUpdateItem hides any prefab given a page outside 0 to
    /// Max-1.
    /// </summary>
    private int Max;                             //アイテムの最大数
    #endregion

    /// <summary>
    /// テキストの成形テスト用
    /// </summary>
    private void SetText()
    {
        GetComponent<Transform>().FindChild("BottomBase/SelectBase/Txt_SelectCount").GetComponent<Text>().text = "選択個数";
        GetComponent<Transform>().FindChild("BottomBase/GetBase/Txt_Get").GetComponent<Text>().text = "受け取りスター";
        GetComponent<Transform>().FindChild("BottomBase/Btn_Cancel/Txt_Cancel").GetComponent<Text>().text = "キャンセル";
        GetComponent<Transform>().FindChild("BottomBase/Btn_Sale/Txt_Sale").GetComponent<Text>().text = "売却する";
    }

    /// <summary>
    /// 初期設定
    /// </summary>
    void Start()
    {
        SetText();                                  //テキスト成形

        //プレハブ取得
        GameObject GameMain = gameObject.transform.parent.parent.gameObject;

        //背景サイズ調整
        Vector2 CanvasSize = GameObject.Find("Canvas").transform.GetComponent<RectTransform>().sizeDelta;
        // Both backgrounds are widened to the canvas width plus 10 so they span the screen.
        Transform ItemBG2 = GameMain.transform.FindChild("ItemBG2");        //ゴースト装備(背景)
        Vector2 ItemBG2Size = ItemBG2.GetComponent<RectTransform>().sizeDelta;
        ItemBG2Size.x = CanvasSize.x + 10;
        ItemBG2.GetComponent<RectTransform>().sizeDelta = ItemBG2Size;
        Transform ItemBG3 = GameMain.transform.FindChild("ItemBG3");        //公開装備(背景)
        Vector2 ItemBG3Size = ItemBG3.GetComponent<RectTransform>().sizeDelta;
        ItemBG3Size.x = CanvasSize.x + 10;
        ItemBG3.GetComponent<RectTransform>().sizeDelta = ItemBG3Size;

        //プレハブ取得
        UserItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
        ItemsPrefab = UserItemManager.ItemsSalePrefab;
        UserTabManager = GameMain.transform.FindChild("TabBase/TabBaseSale(Clone)").transform.GetComponent<UserTabManager>();
        ItemListBase = transform.FindChild("ItemListBase").gameObject;
        ItemList = ItemListBase.transform.FindChild("ItemList").gameObject;
        Dial = ItemListBase.transform.GetComponent<DialRect>();
        ButtonRight = transform.FindChild("Btn_Right").gameObject;
        ButtonLeft = transform.FindChild("Btn_Left").gameObject;
        // The arrow buttons only run the recycling pass, and only while the list is in infinite
        // mode.
        ButtonRight.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (InfinitFlag)
            {
                InfinitSRight();
            }
        });
        ButtonLeft.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (InfinitFlag)
            {
                InfinitSLeft();
            }
        });
        StatusBase = GameMain.transform.FindChild("StatusBase").gameObject;
        SelectCount = GameObject.Find("SelectCountNum");
        GetStarCount = GameObject.Find("GetStarCountNum");
        // Recording the genre here means the first rebuild waits for a tab change or
        // ChangeSceneFlg.
        NowGenre = UserTabManager.NewGenre;
        NoItemBase  = GameMain.transform.FindChild("NoItemBase").gameObject;
        NoItemBase.SetActive(false);
        SortBase = transform.FindChild("BottomBase/SortBase").GetComponent<ClosetSortManagerSale>();

        CoroutineFlg = false;
        ChangeSceneFlg = false;
    }

    /// <summary>
    /// ジャンル切替処理
    /// </summary>
    void Update()
    {
        //シーン確認
        if (SkipFlg) { return; }

        //スキップ
        if (!SceneMakeFlg && ListMakeFlg && UserItemManager.SetSpriteEndFlg && UserItemManager.InitEndFlg)
        {
            // Set once the list is built and UserItemManager reports both its sprite and init
            // stages done; nothing here clears it again.
            SceneMakeFlg = true;
        }

        // Arrow visibility is refreshed every frame from the scroll position.
        PageEdit();

        //ジャンル変更
        if (NowGenre != UserTabManager.NewGenre || ChangeSceneFlg)
        {
            //コルーチン終了確認
            if (!CoroutineFlg)
            {
                //フラグ設定
                ListMakeFlg = false;
                // A genre change that arrives while a rebuild runs keeps the outer condition true
                // and is handled once CoroutineFlg clears.
                ChangeSceneFlg = false;
                CoroutineFlg = true;

                //アイテム配置用コルーチン起動
                StartCoroutine("SetButton");

                //ページ数確認用処理
                PageEdit();

                //商品数表示
                ItemCounter();

                //現在表示中ジャンルを更新
                NowGenre = UserTabManager.NewGenre;
            }
        }

        #region アイテムタッチ処理
        // DownTimer adds up while the item is held; past 0.5 s the press is consumed so the popup
        // opens once, and a release zeroes the timer so each press starts from zero.
        if (ButtonDown)
        {
            //プレスタイマー起動
            UserItemManager.DownTimer += Time.deltaTime;

            //一定時間後呼び出し処理
            if (UserItemManager.DownTimer > PushTimerLimit)
            {
                ButtonDown = false;

                UserItemManager.DownTimer = 0f;

                MakePopup();
            }
        }
        else
        {
            UserItemManager.DownTimer = 0f;
        }
        #endregion

        #region 無限スクロール用コルーチン
        // Recycling waits while a rebuild runs, because SetButton replaces m_itemList.
        if (!CoroutineFlg && InfinitFlag)
        {
            Dial.IsInfinityScrool = true;
            InfnitScroll();
        }
        #endregion
    }

    #region 無限スクロール用処理
    /// <summary>
    /// Velocity picks the direction: negative x means content moving left, so pages are recycled to
    /// the right end; positive x does the reverse, and at rest neither runs.
    /// </summary>
    private void InfnitScroll()
    {
        Vector2 velocity = Dial.velocity;

        if (velocity.x < 0f && velocity.x < 0f) // スクロール中
        {
            InfinitSRight();
        }

        if (Dial.velocity.x > 0f) // スクロール中
        {
            InfinitSLeft();
        }
    }

    /// <summary>
    /// リストをドラッグした際の右スクロール処理
    /// </summary>
    private void InfinitSRight()
    {
        // Each pass moves one page: once the content is more than two page widths left of the held
        // range, the leftmost prefab moves to the right end. With 5 held pages at page 0 and x =
        // -1200, -1200 - 0 < -1120, so the offset becomes -560, the prefab goes to x = 2800
        // showing page 5, and m_currentItemNo becomes 1; the next check, -640 < -1120, fails.
        while (ItemList.transform.GetComponent<RectTransform>().anchoredPosition.x - m_diffPreFramePosiiton < -ItemScale * 2)
        {
            m_diffPreFramePosiiton -= ItemScale;

            GameObject item = m_itemList[0];
            m_itemList.RemoveAt(0);
            m_itemList.Add(item);

            int lastItemCount = m_instantateItemCount + m_currentItemNo;
            var lastItemPosX = ItemScale * lastItemCount;

            item.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(lastItemPosX, 0);
            OnUpdateItem(m_currentItemNo + m_instantateItemCount, item);
            m_currentItemNo++;
        }
    }

    private void InfinitSLeft()
    {
        // This is the mirror of the right pass and stops at page 0. Continuing the example at x =
        // -500, -500 - (-560) = 60 > 0, so the offset returns to 0, m_currentItemNo to 0, and the
        // last prefab is placed at x = 0 showing page 0.
        while (ItemList.transform.GetComponent<RectTransform>().anchoredPosition.x - m_diffPreFramePosiiton > 0 && m_currentItemNo > 0)   //左方向にスクロールしているとき
        {
            m_diffPreFramePosiiton += ItemScale;

            // 画面外に出てしまった部分のリストを最初に持ってくる
            int lastItemCount = m_instantateItemCount - 1;

            GameObject item = m_itemList[lastItemCount];
            m_itemList.RemoveAt(lastItemCount);
            m_itemList.Insert(0, item);

            m_currentItemNo--;

            // 2つ前の要素を取得
            var lastItemPosX = ItemScale * m_currentItemNo;

            // 一番後ろにもう一つ前をいれる
            item.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(lastItemPosX, 0);

            //アイテム追加用処理
            OnUpdateItem(m_currentItemNo, item.gameObject);
        }
    }

    /// <summary>
    /// 無限スクロールを行うイベントです。
    /// </summary>
    private void OnUpdateItem(int itemCount, GameObject obj)
    {
        //リストの最大数を超えたらそのオブジェクトを消す。
        if (itemCount < 0 || itemCount >= Max)
        {
            // A page past the end, such as page 5 of a 5-page list, keeps its prefab but hides it.
            obj.SetActive(false);
        }
        else
        {
            int StartIndex = itemCount * MaxIcon;

            //残りリスト数を考慮して最大数を決めます。
            int DisplayMax = MaxIcon;
            // Only the remaining items fill the last page, since DisplayMax works out to Count -
            // StartIndex. With 40 items on page 2, StartIndex is 32 and DisplayMax is 40 - 32 = 8.
            if (StartIndex + MaxIcon >= UserItemManager.AvatarStatusSaleList.Count)
            {
                DisplayMax = StartIndex - UserItemManager.AvatarStatusSaleList.Count + MaxIcon;
                DisplayMax = MaxIcon - DisplayMax;
            }

            obj.SetActive(true);
            closet_btn_item_sale[] ButtonList = obj.GetComponentsInChildren<closet_btn_item_sale>(true);
            // Every slot is reset first so slots past DisplayMax drop the data of the page the
            // prefab showed before.
            for (int i = 0; i < ButtonList.Length; i++)
            {
                ButtonList[i].Init();
            }

            for (int i = 0; i < DisplayMax; i++)
            {
                ButtonList[i].SetStatus(UserItemManager.AvatarStatusSaleList[StartIndex], StartIndex);
                UserItemManager.GetSetSpriteAvatar(UserItemManager.AvatarStatusSaleList[StartIndex].id, UserItemManager.AvatarStatusSaleList[StartIndex].group_id, ButtonList[i].transform);

                // Selection is stored by list index, so a recycled button shows as selected when
                // its StartIndex is among UserItemManager's selected indices.
                var List = UserItemManager.SelectItemIndexGet();
                var Index = List.FindIndex(item => item == StartIndex);
                if (Index != -1)
                {
                    ButtonList[i].SetActive();
                }
                else
                {
                    ButtonList[i].SetNonActive();
                }

                // Unselected items are masked only while the selection stands at the eight-item
                // limit.
                if (Index == -1 && List.Count == SelectMax)
                {
                    ButtonList[i].transform.FindChild("Mask").gameObject.SetActive(true);
                }
                else
                {
                    ButtonList[i].transform.FindChild("Mask").gameObject.SetActive(false);
                }

                StartIndex++;
            }
        }
    }
    #endregion

    /// <summary>
    /// ページ編編
    /// </summary>
    private void PageEdit()
    {
        //現在ページ取得
        int NowPage = Mathf.RoundToInt(ItemList.transform.GetComponent<RectTransform>().anchoredPosition.x / ItemScale);
        // The content x is divided by the page width, rounded, made positive and counted from 1,
        // so x = -1120 gives -2 and then page 3.
        NowPage = System.Math.Abs(NowPage) + 1;
        //矢印切替処理
        if (NowPage >= MaxPage)
        {
            // The right arrow hides from the last page on; before the first build MaxPage is 0, so
            // it hides then too.
            ButtonRight.GetComponent<Image>().enabled = false;
        }
        else
        {
            ButtonRight.GetComponent<Image>().enabled = true;
        }
        if (NowPage == 1 || NowPage == 0)
        {
            ButtonLeft.GetComponent<Image>().enabled = false;
        }
        else
        {
            ButtonLeft.GetComponent<Image>().enabled = true;
        }
    }

    /// <summary>
    /// 商品ステータス処理
    /// </summary>
    public void ItemCounter()
    {
        //ステータス入力
        SelectCount.transform.GetComponent<Text>().text = UserItemManager.SelectTotalValue().ToString();
        // The star total gets a 個 suffix, and owned items show as
        // GetTotalItemCount/GetClothingBox.
        GetStarCount.transform.GetComponent<Text>().text = string.Format("{0}個", UserItemManager.SelectTotalPrice());
        StatusBase.transform.FindChild("HaveAvatar/HaveAvatarNum").GetComponent<Text>().text = UserItemManager.GetTotalItemCount() + "/" + UserItemManager.GetClothingBox();
        StatusBase.transform.FindChild("AllStatus/AllStatusNum").GetComponent<Text>().text = UserItemManager.GetTotalSense().ToString();

    }

    /// <summary>
    /// ボタン設置コルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetButton()
    {
        //一時スクロール解除
        ItemListBase.GetComponent<DialRect>().SetHorizontalId(0, true);
        // Everything before the first yield runs at once inside Update. It returns the scroll to
        // page 0, turns off infinite mode and clears both selection lists, the held prefabs and
        // the sort menu.
        InfinitFlag = false;
        m_diffPreFramePosiiton = 0f;
        m_currentItemNo = 0;
        m_instantateItemCount = 0;
        Dial.IsInfinityScrool = false;
        SelectList.Clear();
        UserItemManager.SelectClear();
        m_itemList.Clear();

        //ソートリセット
        SortBase.SortReset();

        //アイテム一覧取得
        yield return StartCoroutine(UserItemManager.CheckItemAll());

        //アイテムがない場合は表示処理
        if (UserItemManager.AvatarStatusSaleList.Count == 0)
        {
            // The empty-list popup shows when the reloaded list has no items; the build below
            // still runs and creates no pages.
            NoItemBase.SetActive(true);
        }
        else
        {
            NoItemBase.SetActive(false);
        }

        //ボタン生成コルーチン
        yield return StartCoroutine("MakeButton", UserItemManager.AvatarStatusSaleList.Count);

        //ページ数確認
        MaxPage = UserItemManager.AvatarStatusSaleList.Count / MaxIcon;
        // MaxPage is the item count divided by 16, rounded up, so 33 items give 2 + 1 = 3.
        if (UserItemManager.AvatarStatusSaleList.Count % MaxIcon != 0)
        {
            MaxPage++;
        }

        //スプライト設定用コルーチンセット
        if (InfinitFlag)
        {
            // In infinite mode SetStatus only filled the five held pages, 80 items, so sprites for
            // every later item are requested here with no target transform. The local Max hides
            // the page-count field within this block.
            int Max = (m_instantateItemCount * MaxIcon);
            for (int i = Max; i < UserItemManager.AvatarStatusSaleList.Count; i++)
            {
                //スプライト設定用処理
                UserItemManager.GetSetSpriteAvatar(UserItemManager.AvatarStatusSaleList[i].id, UserItemManager.AvatarStatusSaleList[i].group_id, null);
            }

        }

        // Clearing CoroutineFlg lets Update start the next rebuild and resume recycling.
        ListMakeFlg = true;
        CoroutineFlg = false;
        UserItemManager.ActionOk();
    }

    /// <summary>
    /// ボタン生成コルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator MakeButton(int DisplayMax)
    {
        // Page count is items over 16, rounded up. With 70 items that is 4 + 1 = 5 pages, which
        // hits the cap, so five prefabs are made and infinite mode turns on.
        int ButtonCount = DisplayMax / MaxIcon;
        if (DisplayMax % MaxIcon != 0)
        {
            ButtonCount++;
        }

        int ButtonMax = ButtonCount;
        // Max keeps the full page count for OnUpdateItem, while ButtonMax limits how many prefabs
        // are made.
        Max = ButtonCount;
        if (ButtonMax >= 5)
        {
            ButtonMax = 5;
            InfinitFlag = true;
        }
        m_instantateItemCount = ButtonMax;

        //アイテム数のカウント
        int DeleteCount = ItemList.transform.childCount;
        //デリートカウント分処理を繰り返す
        for (int i = 0; i < DeleteCount; i++)
        {
            // DestroyImmediate detaches the child at once, so index 0 names the next one on each
            // pass.
            DestroyImmediate(ItemList.transform.GetChild(0).gameObject);
        }

        //アイテム生成用プレハブ
        yield return StartCoroutine("Instant", ButtonMax);

        #region コンテンツ枠調整

        //アイテムレイアウトの大きさを確定する
        float pos = ItemScale * ButtonCount;

        //0以下の値になるとスクロールが動かなくなるので調整
        if (pos < 0)
        {
            pos = 0;
        }
        // The content width covers every page, not only the held prefabs, so the scroll range
        // reaches the last page; the height is fixed at 527.
        ItemList.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(pos, 527);

        #endregion
    }

    /// <summary>
    /// リスト生成コルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator Instant(int ButtonMax)
    {
        int ObjectCount = 0;
        for (int i = 0; i < ButtonMax; i++)
        {
            // ObjectCount is the 1-based page number that SetStatus uses to find its first list
            // index.
            ObjectCount++;

            GameObject Items = Instantiate(ItemsPrefab) as GameObject;
            m_itemList.Add(Items);
            Items.transform.SetParent(ItemList.transform);
            Items.transform.localScale = new Vector3(1f, 1f, 1f);
            Items.transform.localPosition = Vector3.zero;

            // Pages sit side by side at the prefab's own width times i, one per frame; each page
            // is filled in its own coroutine.
            Items.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(Items.transform.GetComponent<RectTransform>().sizeDelta.x * i, 0) ;
            StartCoroutine(SetStatus(Items, ObjectCount));
            yield return null;
        }
    }

    /// <summary>
    /// ステータス設定用コルーチン
    /// </summary>
    private IEnumerator SetStatus(GameObject ButtonSet, int ObjectCount)
    {
        //ボタンリスト取得
        closet_btn_item_sale[] ButtonList = ButtonSet.GetComponentsInChildren<closet_btn_item_sale>(true);

        int LimitCount = 0;
        LimitCount = ButtonList.Length;

        //アイテムが端数の場合の処理
        if (UserItemManager.AvatarStatusSaleList.Count < MaxIcon * ObjectCount)
        {
            // Only the last page can be short: with 20 items, page 2 gets 20 - 16 = 4 filled
            // slots.
            LimitCount = UserItemManager.AvatarStatusSaleList.Count - (MaxIcon * (ObjectCount - 1));
        }

        // All 16 slots are reset, so the prefab must hold at least 16 buttons; slots from
        // LimitCount on stay empty.
        for (int i = 0; i < MaxIcon; i++)
        {
            int index = i + (ObjectCount - 1) * MaxIcon;    //リスト番号設定

            ButtonList[i].Init();       //ボタンを初期化しておく
            if (i < LimitCount)
            {
                ButtonList[i].SetStatus(UserItemManager.AvatarStatusSaleList[index], index);
                UserItemManager.GetSetSpriteAvatar(UserItemManager.AvatarStatusSaleList[index].id, UserItemManager.AvatarStatusSaleList[index].group_id, ButtonList[i].transform);
            }
        }

        yield return null;
    }

    /// <summary>
    /// 商品選択処理
    /// </summary>
    /// <param name="Status"></param>
    /// <param name="ListIndex"></param>
    public bool SelectItem(CIUserClothing Status, int ListIndex)
    {
        //選択数の確認
        if (UserItemManager.SelectCount() < SelectMax)
        {
            //選択中アイテムリストに貯金する
            UserItemManager.SelectItemSet(Status, ListIndex);

            //売却数の上限に達したら他のボタンのマスクを表示する
            if (UserItemManager.SelectCount() == SelectMax)
            {
                // The eighth pick masks every active button whose list index is not selected;
                // inactive buttons are left out by GetComponentsInChildren(false).
                var List = UserItemManager.SelectItemIndexGet();
                UnityEngine.UI.Button[] ButtonList = ItemList.transform.GetComponentsInChildren<UnityEngine.UI.Button>(false);
                for (int i = 0; i < ButtonList.Length; i++)
                {
                    int Index = ButtonList[i].GetComponent<closet_btn_item_sale>().GetIndex();
                    int FindIndex = List.FindIndex(item => item == Index);
                    if (FindIndex == -1)
                    {
                        ButtonList[i].transform.FindChild("Mask").gameObject.SetActive(true);
                    }
                }
            }
            // Totals are refreshed before success is reported to the caller.
            ItemCounter();
            return true;
        }
        // At the limit nothing is stored, and the caller gets false.
        return false;
    }

    /// <summary>
    /// 商品の解除
    /// </summary>
    /// <param name="Status"></param>
    public void CancelItem(CIUserClothing Status)
    {
        //マスクを全て解除する
        if (UserItemManager.SelectCount() == SelectMax)
        {
            // The count is checked before CanselItem removes the item, so leaving the eight-item
            // limit lifts every mask.
            Button[] ButtonList = ItemList.transform.GetComponentsInChildren<Button>();
            for (int i = 0; i < ButtonList.Length; i++)
            {
                ButtonList[i].transform.FindChild("Mask").gameObject.SetActive(false);
            }
        }

        //リストからも解除する
        UserItemManager.CanselItem(Status);

        ItemCounter();
    }

    /// <summary>
    /// ポップアップ作成用処理
    /// </summary>
    private void MakePopup()
    {
        // A press with no recorded button is logged and opens no popup.
        if (DownObject == null)
        {
            Debug.Log("DownObject Not Found!!!!");
            return;
        }

        // The popup builder is passed to UserItemManager.MainAction instead of being called
        // directly.
        UserItemManager.MainAction(MakePopUp);
    }

    /// <summary>
    /// ポップアップ作成用処理
    /// </summary>
    private void MakePopUp()
    {
        // Details come from the pressed button's item: the name as title, sense and bonus in the
        // content, and the icon and rarity stars under ItemIcon.
        CIUserClothing Status = DownObject.GetComponent<closet_btn_item_sale>().GetStatus();

        //ポップアップ表示
        //テキスト成型
        UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, Status.name, string.Empty, UserItemManager.ItemDetailPrefab);
        BuyShopItemUI ui = popup.GetContent().GetComponent<BuyShopItemUI>();
        ui.SetItemDetail(Status.sense, Status.bonus_id);//ポップ上のテキスト
        //プレファブのセット
        Transform ItemIconParent = ui.cachedTransform.Find("ItemIcon");
        UserItemManager.GetSetSpriteInterior(Status.id, ItemIconParent);
        UserItemManager.SetupRarityStar(ItemIconParent.Find("RarityStar"), Status.rarity, true);
        //ポップアップが開いた際に解除処理を実行
        popup.OnOpenAction += () =>
        {
            // ActionOk runs once the popup has opened, the same call SetButton makes at the end of
            // a rebuild.
            UserItemManager.ActionOk();
        };
    }

    //売却時にカラーをもとに戻す
    public void ResetSelect()
    {
        // Tints the list background, then resets the image colour of every active item button.
        ItemList.transform.GetComponent<Image>().color = new Color(255, 255, 255, 0.4f);
        Button[] ButtonList = ItemList.transform.GetComponentsInChildren<Button>();
        for (int i = 0; i < ButtonList.Length; i++)
        {
            ButtonList[i].transform.GetComponent<Image>().color = new Color(255, 255, 255, 255);
        }
    }
}
