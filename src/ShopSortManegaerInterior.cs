/*
 * Controls the sort menu of the interior shop list. OnClick_Sort toggles a panel of four sort
 * buttons, created from SortButtonPrefab each time it opens and wired by SetAddListener. Each
 * option runs through ShopItemManager.MainAction, stores its label, closes the panel and passes
 * its sort_type to the list manager, which rebuilds the list. The label is shown in the Txt_Sort
 * text whenever the panel is closed.
 */
using UnityEngine;

public class ShopSortManegaerInterior : MonoBehaviour
{
    private GameObject ItemListBase;            //アイテムリストを管理するオブジェクト
    private GameObject SortPatternBase;         //ソートボタンの表示に使うオブジェクト
    private GameObject SortButtonList;          //ソートボタンのリスト
    /// <summary>
    /// Label of the active sort, written back into Txt_Sort each time the panel closes.
    /// </summary>
    private string NowSortStr;                  //現在のソートタイプ
    public GameObject SortButtonPrefab;         //ソートボタンのプレハブ
    public ShopItemManager ShopItemManager;     //データベース
    private ShopItemListManagerInterior m_List;

	// Use this for initialization
	void Start () {
        ShopItemManager = GameObject.Find("ItemManager").GetComponent<ShopItemManager>();
        ItemListBase = GameObject.Find("ItemListBase");                     //アイテムリストベース取得
        m_List = ItemListBase.GetComponent<ShopItemListManagerInterior>();  //アイテムリスト管理取得
        SortPatternBase = GameObject.Find("SorPatternBase");                //ソートパターンベース取得
        NowSortStr = "新着";                                                //現在のタイプはデフォルトで新着
        SetSortText(NowSortStr);                                            //ソートのテキストを変える
	}

    /// <summary>
    /// ソートボタンを押す事で、ソートタイプを可視化できる。
    /// もう一度押せば、ソートタイプを隠す事が可能
    /// </summary>
    public void OnClick_Sort()
    {
        // While the panel is open the label text is blanked; closing destroys the panel and
        // restores the stored label.
        if (SortButtonList == null)
        {
            SortButtonList = Instantiate(SortButtonPrefab) as GameObject;
            SortButtonList.transform.SetParent(SortPatternBase.transform, false);
            SortButtonList.transform.localPosition = new Vector3(0f, 0f, 0f);
            SortButtonList.transform.localScale = new Vector3(1f, 1f, 1f);
            SetSortText(string.Empty);
            // A new panel instance has no listeners, so they are added on every open.
            SetAddListener();
        }
        else
        {
            Destroy(SortButtonList);
            SortButtonList = null;
            SetSortText(NowSortStr);
        }

    }

    /// <summary>
    /// 各ボタンにイベントを追加
    /// </summary>
    void SetAddListener()
    {
        //新着順
        UnityEngine.UI.Button btnNew = SortButtonList.transform.FindChild("Btn_New").GetComponent<UnityEngine.UI.Button>();
        btnNew.onClick.AddListener(OnClick_New);
        //レア順
        UnityEngine.UI.Button btnRare = SortButtonList.transform.FindChild("Btn_Rare").GetComponent<UnityEngine.UI.Button>();
        btnRare.onClick.AddListener(OnClick_Rare);
        //センス順
        UnityEngine.UI.Button btnSense = SortButtonList.transform.FindChild("Btn_Sense").GetComponent<UnityEngine.UI.Button>();
        btnSense.onClick.AddListener(OnClick_Sense);
        //価格順
        UnityEngine.UI.Button btnPrice = SortButtonList.transform.FindChild("Btn_Price").GetComponent<UnityEngine.UI.Button>();
        btnPrice.onClick.AddListener(OnClick_Price);
    }

    /// <summary>
    /// ソートテキストを変える
    /// </summary>
    /// <param name="SortType"></param>
    private void SetSortText(string SortType)
    {
        // An empty string blanks the text; any other label is wrapped in the ">{0}順" format.
        if (SortType == string.Empty)
        {
            GameObject.Find("Txt_Sort").GetComponent<UnityEngine.UI.Text>().text = SortType;
        }
        else
        {
            GameObject.Find("Txt_Sort").GetComponent<UnityEngine.UI.Text>().text = string.Format(">{0}順", SortType);
        }
    }

    /// <summary>
    /// Sort新着ボタンを押した後の動作
    /// </summary>
    public void OnClick_New()
    {
        ShopItemManager.MainAction(() =>
        {
            NowSortStr = "新着";
            // Called while the panel is open, so this closes it and shows the new label; the same
            // order is used by the three other options.
            OnClick_Sort();
            m_List.SortTypeSet(sort_type.newly);
        }
        );
    }

    /// <summary>
    /// Sortレア度順ボタンを押した後の動作
    /// </summary>
    public void OnClick_Rare()
    {
        ShopItemManager.MainAction(() =>
        {
            NowSortStr = "レア度";
            OnClick_Sort();
            m_List.SortTypeSet(sort_type.rarity);
        }
        );
    }

    /// <summary>
    /// Sortセンス順ボタンを押した後の動作
    /// </summary>
    public void OnClick_Sense()
    {
        ShopItemManager.MainAction(() =>
        {
            NowSortStr = "センス";
            OnClick_Sort();
            m_List.SortTypeSet(sort_type.sense);
        }
        );
    }

    /// <summary>
    /// Sort価格順ボタンを押した後の動作
    /// </summary>
    public void OnClick_Price()
    {
        ShopItemManager.MainAction(() =>
        {
            NowSortStr = "価格";
            OnClick_Sort();
            m_List.SortTypeSet(sort_type.price);
        }
        );
    }

    /// <summary>
    /// ソート後の位置取りをリセット
    /// </summary>
    public void SortReset()
    {
        // Called from the list's SetButton on each rebuild, so an open panel is closed whenever
        // the list is rebuilt.
        if (SortButtonList != null)
        {
            Destroy(SortButtonList);
            SortButtonList = null;
            SetSortText(NowSortStr);
        }
    }
}
