/*
 * Fills the interior shop labels with fixed Japanese text in Start; both item toggles get the same
 * label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopInteriorTextManager : MonoBehaviour
{

    public Text TxtHaveInterior;
    public Text TxtTotalSense;
    public Text TxtSetSense;
    public Text StarItemToggle;
    public Text JewelItemToggle;
    public Text TxtNoItem;
    // Use this for initialization
    void Start()
    {
        TxtHaveInterior.text = "インテリア所持数";
        TxtTotalSense.text = "総合インテリアセンス";
        TxtSetSense.text = "設置インテリアセンス";
        TxtNoItem.text = "表示アイテムがありません。";
        StarItemToggle.text = "商品";
        JewelItemToggle.text = "商品";
    }
}
