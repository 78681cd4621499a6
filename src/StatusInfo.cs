/*
 * Writes a title and before and after values into three text slots, indexed TITLE, BEFORE and
 * AFTER, skipping any slot left null.
 */
using UnityEngine;

public class StatusInfo : MonoBehaviour
{
    public UnityEngine.UI.Text[] _text;

    enum TEXT
    {
        TITLE,
        BEFORE,
        AFTER,
        NUM
    }

    public void SetText(string title, string before, string after)
    {
        if (_text[(int)TEXT.TITLE] != null)
        {
            _text[(int)TEXT.TITLE].text = title;
        }
        if (_text[(int)TEXT.BEFORE] != null)
        {
            _text[(int)TEXT.BEFORE].text = before;
        }
        if (_text[(int)TEXT.AFTER] != null)
        {
            _text[(int)TEXT.AFTER].text = after;
        }
    }
}
