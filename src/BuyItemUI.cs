/*
 * Drives a purchase dialog for a recovery item, where the quantity is picked on a horizontal dial.
 * Set fills the labels for the item's effect type, picks the currency sprite, builds one dial
 * label per selectable quantity, and recomputes the after-use points and total price whenever the
 * dial moves. DialMaxCount and priceKakaku are written by Set and read by CalcPoint, OnClose and
 * DialAdd, so Set must run before those. OnClose reports the chosen quantity, clamped to the
 * dial's range, as the dialog's return value.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Sound;

/// <summary>
/// アイテム購入の確認ダイアログ
/// </summary>
public class BuyItemUI : PopupContentBase
{
	public Sprite Star;
	public Sprite Jewel;
	public GameObject DialText;

	private RectTransform LayoutSize;
	private DialRect dial;
	private int DialMaxCount;
	private int dialPrice;
    private int priceKakaku;
    /// <summary>
    /// Reports the height of the "Layout" child. It returns 0 until Set has run, because only Set
    /// looks up LayoutSize.
    /// </summary>
    public override float ContentHeight {
        get {
            if (LayoutSize == null) {
                return 0;
            }
            return LayoutSize.sizeDelta.y;
        }
    }

    /// <summary>
    /// データの設定とダイアルの設定をする
    /// </summary>
    /// <param name="name">品名</param>
    /// <param name="icon">アイコン</param>
    /// <param name="NowPoint">現在の親密度など</param>
    /// <param name="MissionPoint">ミッションに必要な親密度など</param>
    /// <param name="RecoveryItem">アイテム</param>
    /// <param name="RecoveryMaster">アイテムマスター</param>
    /// <param name="mainChara">親密度表示用の名前設定に使用</param>
    public void Set(string name, UnityEngine.Sprite icon, int NowPoint, int MissionPoint, CIUserItem RecoveryItem, CIMstItem RecoveryMaster, CIMstShop ShopItem, CIUserCharacter mainChara, int MaxCount)
	{
        // This looks up the Layout rect that ContentHeight measures, before any text is written.
        LayoutSize = cachedTransform.FindChild("Layout").GetComponent<RectTransform>();
        cachedTransform.FindChild("Layout/Name").GetComponent<Text>().text = name;
		cachedTransform.FindChild("Layout/icon").GetComponent<Image>().sprite = icon;
        cachedTransform.FindChild("Layout/NowPoint/money").GetComponent<Text>().text = NowPoint.ToString();
        cachedTransform.FindChild("Layout/MissionPoint/money").GetComponent<Text>().text = MissionPoint.ToString();
        cachedTransform.FindChild("Layout/BuyMessage").GetComponent<Text>().text = "よろしいですか？";

		// Each effect type sets its own row captions and message. The checks are separate ifs
		// rather than else-ifs, so an effect type that matches none of them leaves the captions
		// and message as they already were.
		if (RecoveryMaster.effect_type == ItemType.affinity_value)
		{//親密度回復アイテム
			cachedTransform.FindChild("Layout/NowPoint/name").GetComponent<Text>().text = string.Format("現在の{0}", "親密度");
			cachedTransform.FindChild("Layout/MissionPoint/name").GetComponent<Text>().text =  string.Format("Missionに必要な{0}", "親密度");
			cachedTransform.FindChild("Layout/AfterPoint/name").GetComponent<Text>().text =  string.Format("使用後の{0}", "親密度");
			cachedTransform.FindChild("Layout/PricePoint/name").GetComponent<Text>().text =  "価格";
			cachedTransform.FindChild("Layout/Message").GetComponent<Text>().text = string.Format("{0}{1}の親密度が上昇します。", mainChara.last_name, mainChara.first_name);
		}
        if (RecoveryMaster.effect_type == ItemType.score)
        {//スコア回復アイテム
            cachedTransform.FindChild("Layout/NowPoint/name").GetComponent<Text>().text = string.Format("現在の{0}", "スコア");
            cachedTransform.FindChild("Layout/MissionPoint/name").GetComponent<Text>().text = string.Format("Missionに必要な{0}", "スコア");
            cachedTransform.FindChild("Layout/AfterPoint/name").GetComponent<Text>().text = string.Format("使用後の{0}", "スコア");
            cachedTransform.FindChild("Layout/PricePoint/name").GetComponent<Text>().text = "価格";
            if (RecoveryMaster.effect_type == ItemType.score)
            {
                cachedTransform.FindChild("Layout/Message").GetComponent<Text>().text = string.Format("<color=yellow>1つ購入すると{0}pt増えます。\n{1}はMission中のみ\n購入可能です。</color>", RecoveryMaster.effect_value, RecoveryMaster.name);
            }
            else
            {
                cachedTransform.FindChild("Layout/Message").GetComponent<Text>().text = string.Format("<color=yellow>1つ購入すると{0}pt増えます。</color>", RecoveryMaster.effect_value);
            }
        }
        if (RecoveryMaster.effect_type == ItemType.total_score)
        {//累計スコア回復アイテム
            cachedTransform.FindChild("Layout/NowPoint/name").GetComponent<Text>().text = string.Format("現在の{0}", "Event累計スコア");
            cachedTransform.FindChild("Layout/MissionPoint/name").GetComponent<Text>().text = string.Format("Missionに必要な{0}", "スコア");
            cachedTransform.FindChild("Layout/AfterPoint/name").GetComponent<Text>().text = string.Format("使用後の{0}", "Event累計スコア");
            cachedTransform.FindChild("Layout/PricePoint/name").GetComponent<Text>().text = "価格";
            if (RecoveryMaster.effect_type == ItemType.score)
            {
                cachedTransform.FindChild("Layout/Message").GetComponent<Text>().text = string.Format("<color=yellow>1つ購入すると{0}pt増えます。\n{1}はMission中のみ\n購入可能です。</color>", RecoveryMaster.effect_value, RecoveryMaster.name);
            }
            else
            {
                cachedTransform.FindChild("Layout/Message").GetComponent<Text>().text = string.Format("<color=yellow>1つ購入すると{0}pt増えます。</color>", RecoveryMaster.effect_value);
            }
        }
        if (RecoveryMaster.effect_type == ItemType.happy_endingt_favorability)
        {//ラブ度
            cachedTransform.FindChild("Layout/NowPoint/name").GetComponent<Text>().text = string.Format("現在の{0}", "ラブ度");
            cachedTransform.FindChild("Layout/MissionPoint/name").GetComponent<Text>().text = "Happy Endに必要なラブ度";
            cachedTransform.FindChild("Layout/AfterPoint/name").GetComponent<Text>().text = string.Format("使用後の{0}", "ラブ度");
            cachedTransform.FindChild("Layout/PricePoint/name").GetComponent<Text>().text = "価格";
            cachedTransform.FindChild("Layout/Message").GetComponent<Text>().text = string.Format("<color=yellow>1つ購入すると{0}pt増えます。</color>", RecoveryMaster.effect_value);
        }
        // A money_type of 1 selects the Star sprite. Every other value, including unexpected ones,
        // falls through to Jewel.
        if (ShopItem.money_type == 1)
        {//★
            cachedTransform.FindChild("Layout/PricePoint/name/Icon").GetComponent<Image>().sprite = this.Star;
        }
        else
        {//☆
            cachedTransform.FindChild("Layout/PricePoint/name/Icon").GetComponent<Image>().sprite = this.Jewel;
        }

        // The unit price has to be stored before the first CalcPoint call, because CalcPoint
        // multiplies it by the count.
        this.priceKakaku = ShopItem.money;
        // This shows the values for a quantity of 1 straight away, since the dial starts at its
        // first position. CalcPoint's range check passes here, because DialMaxCount is still at
        // least 0.
        CalcPoint(NowPoint, RecoveryMaster.effect_value,1);

        dial = cachedTransform.GetComponentInChildren<DialRect>();
		// The handler captures NowPoint and the effect value. HorizontalId is zero-based, so
		// adding 1 turns it into a quantity. Each call to Set subscribes another handler.
		dial.OnHorizontalChange += () =>
			{
				SoundManager.instance.sePlay(SEID.touch_move);
				CalcPoint(NowPoint, RecoveryMaster.effect_value, dial.HorizontalId + 1);
			};

		// The quantity is clamped to 1..99 and then decremented, so MaxCount becomes the number of
		// extra labels to clone. For example, MaxCount 5 stays 5, becomes 4, and clones four
		// labels reading 2, 3, 4 and 5. The template label itself presumably shows 1.
		if (MaxCount > 99)
		{
			MaxCount = 99;
		}
		if (MaxCount < 1)
		{
			MaxCount = 1;
		}
		MaxCount--;

		// GameObject.Find searches the whole scene by name, not just this dialog. The clones are
		// parented next to the template, so they become further dial positions.
		var dialTxt = GameObject.Find ("Txt_Dial");
		var dialTxtP = dialTxt.transform.parent.gameObject;
		int Num = 2;
		for (var i = 0; i < MaxCount; i++) {
			var PlusDial = Instantiate (dialTxt) as GameObject;
			PlusDial.transform.SetParent(dialTxtP.transform);
			PlusDial.transform.GetComponent<Text>().text = Num.ToString();
			// SetParent keeps the world transform by default, so scale and local position are
			// reset after parenting so the clone sits in the dial's layout.
			PlusDial.transform.localScale = Vector2.one;
			PlusDial.transform.localPosition = Vector2.zero;
			Num++;
		}
		// DialMaxCount is the highest zero-based dial index, so valid quantities run from 1 to
		// DialMaxCount + 1.
		DialMaxCount = MaxCount;
    }

    /// <summary>
    /// Shows the points after using Count items and their total price. Counts outside
    /// 1..DialMaxCount+1 leave both labels unchanged. For example, NowPoint 100, AddPoint 20 and
    /// Count 3 give 160, and a unit price of 50 shows "150個".
    /// </summary>
    private void CalcPoint(int NowPoint, int AddPoint,int Count)
    {
        if (Count <= 0 || (DialMaxCount + 1) < Count)
        {//ダイアルの値が正しい範囲内ではなければ返す
            return;
        }
		var after = NowPoint + (AddPoint * Count);
		cachedTransform.FindChild("Layout/AfterPoint/money").GetComponent<Text>().text = after.ToString();
		cachedTransform.FindChild("Layout/PricePoint/money").GetComponent<Text>().text = ((this.priceKakaku * Count) + "個");
    }

    /// <summary>
    /// コンテンツが閉じたときに使用され戻り値を通す
    /// </summary>
    /// <returns>購入した個数</returns>
    public override object OnClose()
	{
		// If Set never ran, there is no dial, and the string "0" is returned instead of an int.
		if (dial == null)
		{
			return "0";
		}
		// The dial index is converted to a quantity and clamped to 1..DialMaxCount+1. For example,
		// with DialMaxCount 4, an index of 7 gives 8, which is clamped to 5.
		var count = dial.HorizontalId + 1;
		if (count <= 0)
		{
			count = 1;
		}else if ((DialMaxCount + 1) < count)
		{
			count = DialMaxCount + 1;
		}

        //購入処理これがトリガー
        return count;
    }

    /// <summary>
    /// ダイアルの値をマイナスする
    /// </summary>
    public void DialAdd()
	{
		// This stops at the last dial position, DialMaxCount, before stepping the dial.
		if (dial.HorizontalId >= DialMaxCount)
		{
			return;
		}
		dial.AddHorizontalId (-1);
	}

    /// <summary>
    /// ダイアルの値をプラスする
    /// </summary>
    public void DialDec()
	{
		// No bound is checked here; any limit is left to DialRect.
		dial.DecHorizontalId (-1);
	}
}
