/*
 * Builds a popup listing gacha bonus tiers. AddBonusText creates one GachaBonusText row per tier
 * under the item group and records it in a list, and AddItem then parents an item object under the
 * row picked by index. Awake must run first, since it creates that list and takes the popup height
 * from the RectTransform. AddItem turns on scrolling once more than four items exist, while
 * SetGachaBonus shows the scrollbar only for more than three rows and sets the information text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// ガチャの排出確率と排出物のウィンドウ
/// </summary>
public class GachaBonus : PopupContentBase
{
    // *****ガチャの情報
    public Text _bonus_infomation;

    // ****表示するもの
    public GameObject _item_group;
    public GameObject _scrollbar;
    public ScrollRect _scrollRect;
    public GachaBonusText _gacha_text;

    // ****アイテム群・・・アイテム群の子にGachaBonusTextを生成し、
    // **** 　その子にアイテムを生成する
    private List<GachaBonusText> m_BonusTextList; // アイテム群のリスト
    /// <summary>
    /// Counts the rows made by AddBonusText; the index checks in GetParentsTransform and AddItem
    /// compare against it.
    /// </summary>
    private int m_PrefabNum;            // プレハブの数
    private int m_ItemNum;              // アイテムの数
    #region C#Property
    /// <summary>
    /// Overwritten in Awake by the RectTransform's height, which ContentHeight then reports.
    /// </summary>
    private float Height = 800;//インスペクタから設定
    #endregion

    public override float ContentHeight { get { return this.Height; }}

    // ガチャボーナスの表示量を追加
	public void AddBonusText(int bonus_num)
	{
        // プレハブを適当に作って
        m_PrefabNum++;
        GachaBonusText clone = GameObject.Instantiate(_gacha_text) as GachaBonusText;
        clone.SetText(bonus_num.ToString());

        // ・表示位置の調整
        clone.transform.SetParent(this._item_group.transform);
        clone.transform.localPosition = Vector3.zero;
        clone.transform.localScale = Vector3.one;

        // Each call appends one row, so a row's index is the order in which it was added.
        m_BonusTextList.Add(clone);
	}

    public Transform GetParentsTransform(int array_num)
    {
        if(array_num >= this.m_PrefabNum)
        {
            Debug.LogError("配列外です。現在の配列数は" + m_PrefabNum.ToString());
        }
        return m_BonusTextList[array_num].transform;
    }

    void Awake()
    {
        this.m_BonusTextList = new List<GachaBonusText>();
        this.m_PrefabNum = 0;
        this.Height =  this.gameObject.transform.GetComponent<RectTransform>().sizeDelta.y;
    }

    public void AddItem(GameObject obj, int array_num)
    {
        if(array_num >= this.m_PrefabNum)
        {
            Debug.LogError("配列外です。現在の配列数は" + m_PrefabNum.ToString());
        }
        obj.transform.SetParent(m_BonusTextList[array_num].transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        m_ItemNum++;
        // Counts items across all rows, so the fifth item added to any row turns on the scrollbar
        // and the ScrollRect.
        if(m_ItemNum > 4)
        {
            this._scrollbar.gameObject.SetActive(true);
            this._scrollRect.enabled = true;
        }
    }

    //----------------------
    //--ガチャのボーナス記載
    //----------------------

    public void SetGachaBonus()
    {
        //テキスト設定
        if(this.m_BonusTextList.Count > 3)
        {
            this._scrollbar.gameObject.SetActive(true);
        }
        else
        {
            this._scrollbar.gameObject.SetActive(false);
        }
        this._bonus_infomation.text = ("ガチャを引いた回数に応じて特典が付与されます。");
    }

}
