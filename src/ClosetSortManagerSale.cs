/*
 * Drives the sale list's sort menu, where a toggle button opens a prefab of three sort buttons and
 * closes it again. Each choice runs through UserItemManager.MainAction, which stores its label,
 * closes the menu and passes the sort type to UserItemManager. NowSortStr keeps the chosen label
 * so the toggle text can be restored whenever the menu closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClosetSortManagerSale : MonoBehaviour {

    private GameObject SortPatternBase;         //ソートプレハブ作成会場
    private GameObject SortButtonList;          //生成したボタン保存用

    private UserItemManager UserItemManager;    //外部プレハブ

    public GameObject SortButtonPrefab;         //ソートボタンプレハブ

    /// <summary>
    /// Label of the current sort, starting at 新着; it is put back on the toggle each time the menu
    /// closes.
    /// </summary>
    private string NowSortStr;                  //現在のソート選択

    //ソートパターン取得
    private enum SortPatarn
    {
        New,
        Rare,
        Sense,
    }

	/// <summary>
    /// 外部プレハブ取得
    /// </summary>
    void Start()
    {
        UserItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
        SortPatternBase = transform.FindChild("SorPatternBase").gameObject;
        NowSortStr = "新着";
        SetSortText(NowSortStr);
    }


    /// <summary>
    /// ソートタブの切り替え
    /// </summary>
	public void OnClick_Sort()
    {
        // SortButtonList also marks the open state: null means closed, so one call builds the menu
        // and the next destroys it.
        if (SortButtonList == null)
        {
            //ソートタブを追加する
            SortButtonList = Instantiate(SortButtonPrefab) as GameObject;
            SortButtonList.transform.SetParent(SortPatternBase.transform);
            SortButtonList.transform.localPosition = new Vector3(0f, 0f, 0f);
            SortButtonList.transform.localScale = new Vector3(1f, 1f, 1f);
            //元のボタンをソートの文言にする
            SetSortText(string.Empty);

            //ボタン処理を登録
            SetAddListener();
        }
        else
        {
             //ソートタブを消す
            Destroy(SortButtonList);
            // Nulled at once so the next toggle takes the open path again.
            SortButtonList = null;

            //表示を初期化
            SetSortText(NowSortStr);
        }
    }

    private void SetAddListener()
    {
        UnityEngine.UI.Button NewButton = SortButtonList.transform.FindChild("Btn_New").GetComponent<UnityEngine.UI.Button>();
        NewButton.onClick.AddListener(OnClick_New);
        // Each option button also gets a ClosetPointChecker sharing this UserItemManager.
        NewButton.gameObject.AddComponent<ClosetPointChecker>().UserItemManager = this.UserItemManager;

        UnityEngine.UI.Button RareButton = SortButtonList.transform.FindChild("Btn_Rare").GetComponent<UnityEngine.UI.Button>();
        RareButton.onClick.AddListener(OnClick_Rare);
        RareButton.gameObject.AddComponent<ClosetPointChecker>().UserItemManager = this.UserItemManager;

        UnityEngine.UI.Button SenseButton = SortButtonList.transform.FindChild("Btn_Sense").GetComponent<UnityEngine.UI.Button>();
        SenseButton.onClick.AddListener(OnClick_Sense);
        SenseButton.gameObject.AddComponent<ClosetPointChecker>().UserItemManager = this.UserItemManager;
    }

    /// <summary>
    /// ソート表示切替
    /// </summary>
    /// <param name="SortType"></param>
    private void SetSortText(string SortType)
    {
        // An empty string blanks the label while the menu is open; any other value shows as
        // >value順, for example >レア度順.
        if (SortType == string.Empty)
        {
            transform.FindChild("Txt_Sort").GetComponent<Text>().text = SortType;
        }
        else
        {
            transform.FindChild("Txt_Sort").GetComponent<Text>().text = string.Format(">{0}順", SortType);
        }
    }

    /// <summary>
    /// ソートパターン分の処理
    /// </summary>
    public void OnClick_New()
    {
        UserItemManager.MainAction(() =>
        {
            NowSortStr = "新着";
            // The menu is open at this point, so OnClick_Sort takes its close path and shows the
            // new label before the sort type is set.
            OnClick_Sort();
            UserItemManager.SortTypeSet(sort_type.newly);
        });
    }
    public void OnClick_Rare()
    {
        UserItemManager.MainAction(() =>
        {
            NowSortStr = "レア度";
            OnClick_Sort();
            UserItemManager.SortTypeSet(sort_type.rarity);
        });
    }
    public void OnClick_Sense()
    {
        UserItemManager.MainAction(() =>
        {
            NowSortStr = "センス";
            OnClick_Sort();
            UserItemManager.SortTypeSet(sort_type.sense);
        });
    }

    /// <summary>
    /// ソートを解除してから再生成する
    /// </summary>
    public void SortReset()
    {
        // Closes an open menu without changing the chosen sort, and does nothing when the menu is
        // closed.
        if (SortButtonList != null)
        {
            Destroy(SortButtonList);
            SortButtonList = null;
            //表示を初期化
            SetSortText(NowSortStr);
        }
    }
}
