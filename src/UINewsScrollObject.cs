/*
 * Popup content holding a scrollable list of objects under Scroll/Content. Adding an object only
 * raises a flag. The next Update compares the content height with the Scroll view's own height. If
 * the content is taller, it enables scrolling and the scrollbar; otherwise it disables them and
 * schedules a reset to the top. That reset, also requested through PositionReset, puts the content
 * at position zero and stops any motion.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewsScrollObject : PopupContentBase
{
    Scrollbar m_Scrollbar;
    RectTransform m_Content;
    ScrollRect m_Scroll;
    /// <summary>
    /// Deferred-work flags consumed by Update: a height check and a position reset.
    /// </summary>
    bool rectcheckFlag = false;
    bool positionresetFlag = false;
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
                m_Scrollbar = cachedTransform.FindChild("Scroll").GetComponent<ScrollRect>().verticalScrollbar;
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

    public void AddObject(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        obj.transform.SetParent(Content, false);

        CheckRect();
    }

    public void CheckRect()
    {
        rectcheckFlag = true;
    }

    /// <summary>
    /// Destroys every child, walking from the last index down to 0.
    /// </summary>
    public void Clear()
    {
        int childCount = Content.childCount;

        //子要素全削除
        for (int index = childCount - 1; index >= 0; index--)
        {
            Destroy(Content.GetChild(index).gameObject);
        }
    }


    void Update()
    {
        //画面更新後にCheckするようにしないと正常に取得できない
        if (rectcheckFlag)
        {
            rectcheckFlag = false;
            // The viewport height is taken from the Scroll object's RectTransform sizeDelta.
            if (ContentHeight > Scroll.GetComponent<RectTransform>().sizeDelta.y)
            {
                Scrollbar.gameObject.SetActive(true);
                Scroll.enabled = true;
            }
            else
            {
                Scrollbar.gameObject.SetActive(false);
                Scroll.enabled = false;

                positionresetFlag = true;

            }
        }
        // Also runs in the same frame when the check above has just disabled scrolling.
        if (positionresetFlag)
        {
            positionresetFlag = false;
            Scroll.content.anchoredPosition = new Vector2(0, 0);
            Scroll.velocity = Vector2.zero;
        }
    }

    public void PositionReset()
    {
        positionresetFlag = true;
        
    }

}
