/*
 * Popup content showing one Text inside a scroll view, with setters for its message, color, line
 * spacing, size and alignment. ContentHeight is the height of Scroll/Content. Each frame, Update
 * shows the Scrollbar child and enables the ScrollRect only when that height exceeds 700. All
 * lookups are lazy and cached, so the children must exist under their fixed paths when first used.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollText : PopupContentBase
{
    Scrollbar m_Scrollbar;
    RectTransform m_Content;
    Text m_Text;
    ScrollRect m_Scroll;
    public override float ContentHeight
    {
        get { return Content.sizeDelta.y; }
    }

    public Scrollbar Scrollbar
    {
        get
        {
            if (m_Scrollbar == null)
            {
                // Found as a child named Scrollbar, not through the ScrollRect's
                // verticalScrollbar.
                m_Scrollbar = cachedTransform.FindChild("Scrollbar").GetComponent<Scrollbar>();
            }
            return m_Scrollbar;
        }
    }

    public RectTransform Content
    {
        get
        {
            if (m_Content == null)
            {
                m_Content = cachedTransform.FindChild("Scroll/Content").GetComponent<RectTransform>();
            }
            return m_Content;
        }
    }

    public Text TextContent
    {
        get
        {
            if (m_Text == null)
            {
                m_Text = Content.FindChild("Text").GetComponent<Text>();
            }
            return m_Text;
        }
    }

    public ScrollRect Scroll
    {
        get
        {
            if (m_Scroll == null)
            {
                m_Scroll = cachedTransform.FindChild("Scroll").GetComponent<ScrollRect>();
            }
            return m_Scroll;
        }
    }

    /// <summary>
    /// Color changes only when SetFlg is true; the channels default to 0, so passing only SetFlg
    /// gives opaque black.
    /// </summary>
    public void SetText(string message,bool SetFlg = false, float TextColor_R = 0f, float TextColor_G = 0f, float TextColor_B = 0f)
    {
        TextContent.text = message;
        if (SetFlg)
        {
            TextContent.color = new Color(TextColor_R, TextColor_G, TextColor_B);
        }
    }

    public void SetSpacing(float space)
    {
        TextContent.lineSpacing = space;
    }
    public void SetFontSize(int size)
    {
        TextContent.fontSize = size;
    }
    public void SetTextAnchor(TextAnchor anchor)
    {
        TextContent.alignment = anchor;
    }

    void Update()
    {
        if (ContentHeight > 700)
        {
            Scrollbar.gameObject.SetActive(true);
            Scroll.enabled = true;
        }
        else
        {
            Scrollbar.gameObject.SetActive(false);
            Scroll.enabled = false;
        }
    }
}
