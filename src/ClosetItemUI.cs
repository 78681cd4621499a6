/*
 * Fills the text labels of the closet popups. Each setter finds children by relative path under
 * cachedTransform and writes plain or formatted values. The paths differ between setters, so each
 * setter must be used with the popup layout that has those children. ContentHeight reports Height,
 * which is 700 by default.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

public class ClosetItemUI : PopupContentBase
{
    public float Height = 700;

    public override float ContentHeight
    {
        get { return Height; }
    }

    /// <summary>
    /// 選択時に変更された場所のテキストを返す
    /// </summary>
    /// <param name="childName">取得する場所</param>
    /// <param name="setText">セットしたいテキスト</param>
    /// <returns></returns>
	public Text SetText( string childName, string setText )
    {
        // The child name may be a slash-separated path; the Text is returned so the caller can
        // change it further, as SaleCheck does.
        var text = cachedTransform.FindChild(childName).GetComponent<Text>();
        text.text = setText;
		return text;
    }

    public void SetItemList(int SaleSnse, int AllSnse , int GetStar, int AllStar,string Message)
    {
        cachedTransform.FindChild("TxtBase/SaleSenseNum").GetComponent<Text>().text = SaleSnse.ToString();
        cachedTransform.FindChild("TxtBase/AllSenseNum").GetComponent<Text>().text = AllSnse.ToString();
        // Star counts get the 個 counter suffix; for example, 5 becomes "5個".
        cachedTransform.FindChild("TxtBase/GetStarNum").GetComponent<Text>().text = string.Format("{0}個", GetStar);
        cachedTransform.FindChild("TxtBase/AllStarNum").GetComponent<Text>().text = string.Format("{0}個", AllStar);
        cachedTransform.FindChild("TxtBase/Massage").GetComponent<Text>().text = Message;
    }

    public void SetResult(int GetStar, int AllStar)
    {
        cachedTransform.FindChild("GetStarNum").GetComponent<Text>().text = string.Format("{0}個", GetStar);
        cachedTransform.FindChild("AllStarNum").GetComponent<Text>().text = string.Format("{0}個", AllStar);
    }

    public void SetOne(string Title, int SaleSnse, int GetStar, int TotalSense=0)
    {
        cachedTransform.FindChild("Title").GetComponent<Text>().text = Title;
        cachedTransform.FindChild("TxtBase/SaleSenseNum").GetComponent<Text>().text = SaleSnse.ToString();
        cachedTransform.FindChild("TxtBase/GetStarNum").GetComponent<Text>().text = string.Format("{0}個", GetStar);
        cachedTransform.FindChild("TxtBase/Txt_SaleSense").GetComponent<Text>().text = "センス";
        cachedTransform.FindChild("TxtBase/Txt_GetStar").GetComponent<Text>().text = "受け取りスター";
		cachedTransform.FindChild ("TxtBase/Message").GetComponent<Text> ().text = "いくつ売却しますか？\n※着用中のアバターは除外されています。";
    }

    public void SetCheck(string BonusTitle, int Sense)
    {
        cachedTransform.FindChild("BonusTitle").GetComponent<Text>().text = BonusTitle;
        cachedTransform.FindChild("StatusBase/Txt_SaleSense").GetComponent<Text>().text = "センス";
        cachedTransform.FindChild("StatusBase/SaleSenseNum").GetComponent<Text>().text = Sense.ToString();
    }

	public void SaleCheck(string Title, int Count, int Sense, int Star,int TotalSense,int Totalstar, bool AllFlg)
	{
		SetText ("Title", Title);
		SetText ("TxtBase/CountBase/SaleSenseNum", Count.ToString());
		// Shows the sense total before and after the sale; TotalSense 120 and Sense 30 give
		// "120→90".
		SetText ("TxtBase/SenseBase/SaleSenseNum", TotalSense + "→" + (TotalSense - Sense));
		SetText ("TxtBase/StarBase/GetStarNum", Star.ToString());

		// The warning text is always written, but it is shown only when AllFlg is true; Message2
		// is always shown.
		var Message = SetText ("TxtBase/Message", "残り所持数が0になってしまいます。");
		SetText ("TxtBase/Message2", "売却してもよろしいですか？");
		if (AllFlg) {
			Message.gameObject.SetActive (true);
		}else{
			Message.gameObject.SetActive (false);
		}

	}
}
