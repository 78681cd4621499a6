using UnityEngine;

/// <summary>
/// 所持金不足のポップアップを出している間だけ表示する飾り (GachaManagerが表示を切り替える).
/// </summary>
public class NoMoneyPopup : MonoBehaviour
{
}
