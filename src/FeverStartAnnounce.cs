/*
 * Popup content that shows a character image and two texts, and reports its height to the popup
 * base from the layout transform's size.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 
/// フィーバースタート告知
/// 
/// </summary>
public class FeverStartAnnounce : PopupContentBase
{
    public RectTransform m_LayoutTransform;

    /// <summary>
    /// キャラ画像
    /// </summary>
    public Image _chara_img;

    /// <summary>
    /// テキスト
    /// </summary>
    public Text _text1;

    /// <summary>
    /// テキスト
    /// </summary>
    public Text _text2;

    RectTransform m_Content;

    public override float ContentHeight
    {
        get { return Content.sizeDelta.y; }
    }

    public RectTransform Content
    {
        get {
            // m_Content is copied from m_LayoutTransform on first access and then cached; while
            // that is null, the copy is tried again on each access.
            if (m_Content == null)
            {
                m_Content = m_LayoutTransform;
            }

            return m_Content;
        }
    }

    private void Create(Sprite chara, string str1, string str2)
    {
        _chara_img.sprite = chara;
        _text1.text = str1;
        _text2.text = str2;
    }
}
