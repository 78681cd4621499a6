/*
 * Popup content that hosts arbitrary objects inside a vertical scroll view under Scroll/Content
 * and reports that content's height as its own. Each frame, Update enables scrolling and shows the
 * scrollbar only when the content is taller than 700, so short content stays fixed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollObject : PopupContentBase
{
    Scrollbar m_Scrollbar;
    RectTransform m_Content;
    ScrollRect m_Scroll;
    public override float ContentHeight
    {
        get { return Content.sizeDelta.y; }
    }

    public Scrollbar Scrollbar { get {
        if (m_Scrollbar == null) {
            m_Scrollbar = cachedTransform.FindChild("Scroll").GetComponent<ScrollRect>().verticalScrollbar;
        }
        return m_Scrollbar;
    }}
    
    public RectTransform Content { get {
        if (m_Content == null) {
            m_Content = cachedTransform.FindChild("Scroll/Content").GetComponent<RectTransform>();
        }
        return m_Content;
    }}
    
    public ScrollRect Scroll { get {
        if (m_Scroll == null) {
            m_Scroll = cachedTransform.FindChild("Scroll").GetComponent<ScrollRect>();
        }
        return m_Scroll;
    }}

    /// <summary>
    /// Null is ignored; reparented objects keep their local layout because worldPositionStays is
    /// false.
    /// </summary>
    public void AddObject(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        obj.transform.SetParent(Content, false);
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
