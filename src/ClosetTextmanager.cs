/*
 * Fills the closet screen's fixed labels on Start, for both the dressing view and the sell view,
 * using strings held in this code.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClosetTextmanager : MonoBehaviour {

    public Text ToSellMode;
    public Text BtnComplete;
    public Text TxtHaveAvatar;
    public Text TxtTotalSense;
    public Text TxtSetSense;
    public Text TxtNoItem;

    public Text TxtHaveAvatarSell;
    public Text TxtTotalSenseSell;
    public Text TxtNoItemSell;

    /// <summary>
    /// Every Text field must be assigned before Start runs.
    /// </summary>
    private void Start()
    {
        ToSellMode.text = "一括売却";
        BtnComplete.text = "着替え完了";
        TxtHaveAvatar.text = "アバター所持数";
        TxtTotalSense.text = "総合アバターセンス";
        TxtSetSense.text = "着用アバターセンス";
        TxtNoItem.text = "表示アイテムがありません。";

        TxtHaveAvatarSell.text = "アバター所持数";
        TxtTotalSenseSell.text = "総合アバターセンス";
        TxtNoItemSell.text = "表示アイテムがありません。";
    }

}
