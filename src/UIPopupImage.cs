/*
 * Popup content showing a single sprite in an Image on this object; its height is the minHeight of
 * the LayoutElement on the same object, found lazily and cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupImage : PopupContentBase
{
    Image m_image;
    LayoutElement m_layoutElement;

    public UIPopupImage()
    {
    }
    public override float ContentHeight
    {
        get
        {
            return layoutElement.minHeight;
        }
    }

    public Image Img
    {
        get
        {
            if (m_image == null)
            {
                m_image = GetComponent<Image>();
            }
            return m_image;
        }
    }

    public LayoutElement layoutElement
    {
        get
        {
            if (m_layoutElement == null)
            {
                m_layoutElement = GetComponent<LayoutElement>();
            }
            return m_layoutElement;
        }
    }

    /// <summary>
    /// Replaces the sprite without changing the reported height.
    /// </summary>
    public void SetImage(Sprite image)
    {
        Img.sprite = image;
    }
}
