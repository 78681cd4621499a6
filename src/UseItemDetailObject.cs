/*
 * Fills one title and number row, and can remove its border object permanently; UpdateText later
 * changes only the number.
 */
using UnityEngine;
using UnityEngine.UI;

public class UseItemDetailObject : MonoBehaviour {

    public Text _title;
    public Text _num;
    public Image _border;

    public void SetDetail(string title ,string num, bool border_show = true)
    {
        _title.text = title;
        _num.text = num;
        if (border_show == false)
        {
            Destroy(_border.gameObject);
        }
    }
    public void UpdateText(string num)
    {
        _num.text = num;
    }
}
