/*
 * Fills a popup for using a mission item. It shows effect-specific labels, the current and needed
 * points, and a dial for how many items to use. Both Set overloads do the same work and differ
 * only in the character record that gives the name. Dial moves recompute the after-use point
 * through CalcPoint. OnClose returns the chosen count, clamped to the range Set built. Set must
 * run first, because it assigns dial and DialMaxCount.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Sound;

public class UseMissionItemUI : PopupContentBase
{
    public GameObject DialText;
    /// <summary>
    /// Null until Set runs; in that case OnClose returns "0".
    /// </summary>
    DialRect dial = null;
    /// <summary>
    /// Number of dial entries cloned in Set, so the top selectable count is DialMaxCount + 1.
    /// </summary>
    int DialMaxCount = 0;

    public UseMissionItemUI() : base()
    {
    }

    /// <summary>
    /// Fixed popup content height of 580.
    /// </summary>
    public override float ContentHeight
    {
        get
        {
            return 580;
        }
    }

    /// <summary>
    /// Labels depend on effect_type: 4 uses affection wording, 5 uses score wording and 3 uses love
    /// wording. Any other type leaves the name labels unchanged.
    /// </summary>
    public void Set(string name, Sprite icon, int NowPoint, int MissionPoint, CIUserItem RecoveryItem, CIMstItem RecoveryMaster, CIUserCharacter mainChara, int MaxCount)
    {
        this.cachedTransform.FindChild("Name").GetComponent<Text>().text = name;
        this.cachedTransform.FindChild("icon").GetComponent<Image>().sprite = icon;
        this.cachedTransform.FindChild("NowPoint/money").GetComponent<Text>().text = NowPoint.ToString();
        this.cachedTransform.FindChild("MissionPoint/money").GetComponent<Text>().text = MissionPoint.ToString();
        this.cachedTransform.FindChild("BuyMessage").GetComponent<Text>().text = "よろしいですか？";

        if (RecoveryMaster.effect_type == 4)
        {
            this.cachedTransform.FindChild("NowPoint/name").GetComponent<Text>().text = string.Format("現在の{0}", "親密度");
            this.cachedTransform.FindChild("MissionPoint/name").GetComponent<Text>().text = string.Format("Missionに必要な{0}", "親密度");
            this.cachedTransform.FindChild("AfterPoint/name").GetComponent<Text>().text = string.Format("使用後の{0}", "親密度");

            this.cachedTransform.FindChild("Message").GetComponent<Text>().text = string.Format("{0}{1}の親密度が上昇します。", mainChara.last_name, mainChara.first_name);
        }
        if (RecoveryMaster.effect_type == 5)
        {
            this.cachedTransform.FindChild("NowPoint/name").GetComponent<Text>().text = string.Format("現在の{0}", "スコア");
            this.cachedTransform.FindChild("MissionPoint/name").GetComponent<Text>().text = string.Format("Missionに必要な{0}", "スコア");
            this.cachedTransform.FindChild("AfterPoint/name").GetComponent<Text>().text = string.Format("使用後の{0}", "スコア");

            this.cachedTransform.FindChild("Message").GetComponent<Text>().text = "GameのScoreが上昇します。";
        }
        if (RecoveryMaster.effect_type == 3)
        {
            this.cachedTransform.FindChild("NowPoint/name").GetComponent<Text>().text = string.Format("現在の{0}", "ラブ度");
            this.cachedTransform.FindChild("MissionPoint/name").GetComponent<Text>().text = "Happy Endに必要なラブ度";
            this.cachedTransform.FindChild("AfterPoint/name").GetComponent<Text>().text = string.Format("使用後の{0}", "ラブ度");

            this.cachedTransform.FindChild("Message").GetComponent<Text>().text = string.Format("{0}{1}のラブ度が上昇します。", mainChara.last_name, mainChara.first_name);
        }
        // The first value shown is for one item. DialMaxCount may still be 0 here, which still
        // allows a count of 1.
        CalcPoint(NowPoint, RecoveryMaster.effect_value, 1);

        dial = this.cachedTransform.GetComponentInChildren<DialRect>();
        // Each dial move plays a sound and recomputes the value for HorizontalId + 1 items, so
        // dial index 0 means one item.
        dial.OnHorizontalChange += () =>
        {
            SoundManager.instance.sePlay(SEID.touch_move);
            CalcPoint(NowPoint, RecoveryMaster.effect_value, dial.HorizontalId + 1);
        };

        // Clamped to 1..99, then reduced by one because the existing Txt_Dial entry already stands
        // for 1. MaxCount 5 gives 4 clones labeled 2 to 5, and 150 gives 98 clones labeled 2 to
        // 99.
        if (MaxCount > 99)
            MaxCount = 99;
        if (MaxCount < 1)
            MaxCount = 1;

        MaxCount--;
        // Txt_Dial is found by name in the whole scene, and its parent receives the clones.
        var obj = GameObject.Find("Txt_Dial");

        var parent = obj.transform.parent.gameObject;

        int count = 2;
        for (int i = 0; i < MaxCount; i++)
        {
            var numObj = Instantiate(obj) as GameObject;
            numObj.transform.SetParent(parent.transform);
            numObj.transform.GetComponent<Text>().text = count.ToString();
            // Scale and position are reset after SetParent, so each clone keeps unit scale at the
            // parent's origin.
            numObj.transform.localScale = Vector2.one;
            numObj.transform.localPosition = Vector2.zero;
            count++;
        }
        // The top dial index therefore equals DialMaxCount.
        DialMaxCount = MaxCount;
    }

    /// <summary>
    /// Same steps as the other overload, but the name comes from a master character record.
    /// </summary>
    public void Set(string name, Sprite icon, int NowPoint, int MissionPoint, CIUserItem RecoveryItem, CIMstItem RecoveryMaster, CIMstCharacter mainChara, int MaxCount)
    {
        this.cachedTransform.FindChild("Name").GetComponent<Text>().text = name;
        this.cachedTransform.FindChild("icon").GetComponent<Image>().sprite = icon;
        this.cachedTransform.FindChild("NowPoint/money").GetComponent<Text>().text = NowPoint.ToString();
        this.cachedTransform.FindChild("MissionPoint/money").GetComponent<Text>().text = MissionPoint.ToString();
        this.cachedTransform.FindChild("BuyMessage").GetComponent<Text>().text = "よろしいですか？";

        if (RecoveryMaster.effect_type == 4)
        {
            this.cachedTransform.FindChild("NowPoint/name").GetComponent<Text>().text = string.Format("現在の{0}", "親密度");
            this.cachedTransform.FindChild("MissionPoint/name").GetComponent<Text>().text = string.Format("Missionに必要な{0}", "親密度");
            this.cachedTransform.FindChild("AfterPoint/name").GetComponent<Text>().text = string.Format("使用後の{0}", "親密度");

            this.cachedTransform.FindChild("Message").GetComponent<Text>().text = string.Format("{0}{1}の親密度が上昇します。", mainChara.last_name, mainChara.first_name);
        }
        if (RecoveryMaster.effect_type == 5)
        {
            this.cachedTransform.FindChild("NowPoint/name").GetComponent<Text>().text = string.Format("現在の{0}", "スコア");
            this.cachedTransform.FindChild("MissionPoint/name").GetComponent<Text>().text = string.Format("Missionに必要な{0}", "スコア");
            this.cachedTransform.FindChild("AfterPoint/name").GetComponent<Text>().text = string.Format("使用後の{0}", "スコア");

            this.cachedTransform.FindChild("Message").GetComponent<Text>().text = "GameのScoreが上昇します。";
        }
        if (RecoveryMaster.effect_type == 3)
        {
            this.cachedTransform.FindChild("NowPoint/name").GetComponent<Text>().text = string.Format("現在の{0}", "ラブ度");
            this.cachedTransform.FindChild("MissionPoint/name").GetComponent<Text>().text = "Happy Endに必要なラブ度";
            this.cachedTransform.FindChild("AfterPoint/name").GetComponent<Text>().text = string.Format("使用後の{0}", "ラブ度");

            this.cachedTransform.FindChild("Message").GetComponent<Text>().text = string.Format("{0}{1}のラブ度が上昇します。", mainChara.last_name, mainChara.first_name);
        }
        CalcPoint(NowPoint, RecoveryMaster.effect_value, 1);

        dial = this.cachedTransform.GetComponentInChildren<DialRect>();
        dial.OnHorizontalChange += () =>
        {
            SoundManager.instance.sePlay(SEID.touch_move);
            CalcPoint(NowPoint, RecoveryMaster.effect_value, dial.HorizontalId + 1);
        };

        if (MaxCount > 99)
            MaxCount = 99;
        if (MaxCount < 1)
            MaxCount = 1;

        MaxCount--;
        var obj = GameObject.Find("Txt_Dial");

        var parent = obj.transform.parent.gameObject;

        int count = 2;
        for (int i = 0; i < MaxCount; i++)
        {
            var numObj = Instantiate(obj) as GameObject;
            numObj.transform.SetParent(parent.transform);
            numObj.transform.GetComponent<Text>().text = count.ToString();
            numObj.transform.localScale = Vector2.one;
            numObj.transform.localPosition = Vector2.zero;
            count++;
        }
        DialMaxCount = MaxCount;
    }

    /// <summary>
    /// Writes NowPoint + AddPoint × Count to the after-use label and ignores counts outside
    /// 1..DialMaxCount+1. For example, 120 now and 10 per item with 3 items gives 150.
    /// </summary>
    void CalcPoint(int NowPoint, int AddPoint, int Count)
    {
        if (Count <= 0 || DialMaxCount + 1 < Count)
            return;

        var point = NowPoint + AddPoint * Count;
        this.cachedTransform.FindChild("AfterPoint/money").GetComponent<Text>().text = point.ToString();
    }

    /// <summary>
    /// Returns the string "0" if Set never ran. Otherwise it returns the count as an int clamped to
    /// 1..DialMaxCount+1, so callers get either a string or an int.
    /// </summary>
    public override object OnClose()
    {
        if (dial == null)
            return "0";


        int count = dial.HorizontalId + 1;
        if (count <= 0)
            count = 1;
        else if (DialMaxCount + 1 < count)
            count = DialMaxCount + 1;

        return count;
    }

    public void DialAdd()
    {
        // Does nothing when the dial is already at its top index, DialMaxCount.
        if (dial.HorizontalId + 1 > DialMaxCount)
            return;

        dial.AddHorizontalId(-1);
    }

    public void DialDec()
    {
        // Unlike DialAdd, checks no bound before calling DecHorizontalId.
        dial.DecHorizontalId(-1);
    }
}
