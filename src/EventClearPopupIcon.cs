/*
 * Fills three UI images, in slot order icon, HE and NE, with the three sprites passed to SetImage.
 */
using UnityEngine;

public class EventClearPopupIcon : MonoBehaviour {

    public UnityEngine.UI.Image[] _image;

    enum IMAGE
    {
        ICON,
        HE,
        NE,
        NUM,
    };

    public void SetImage(Sprite icon_spr, Sprite he_dpr, Sprite ne_spr)
    {
        _image[(int)IMAGE.ICON].sprite = icon_spr;

        _image[(int)IMAGE.HE].sprite = he_dpr;

        _image[(int)IMAGE.NE].sprite = ne_spr;
    }
}
