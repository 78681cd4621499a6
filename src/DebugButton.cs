/*
 * A draggable debug button that remembers its position through CHash and, when clicked, opens a
 * panel under the system UI and hides itself. Start restores the saved position or a default and
 * wires the click. OnDrag sets the drag flag and moves the button. OnEndDrag saves the position
 * and clears the flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Core.Base;

public class DebugButton : MonoBehaviour, IDragHandler, IEndDragHandler
{
    private const string DEBUG_POS_X = "DEBUG_POS_X";
    private const string DEBUG_POS_Y = "DEBUG_POS_Y";

	// Use this for initialization
	void Start () 
    {
        Canvas canvas = GetComponentInParent<Canvas>();
        m_DraggingPlane = canvas.transform as RectTransform;
        nowRect = this.GetComponent<RectTransform>();

        //保存位置
        float x, y;
        x = -2.6f;
        y = 3.847209f;
        if(CHash.isExistKey(DEBUG_POS_X) && CHash.isExistKey(DEBUG_POS_Y))
        {
            // Both keys must exist, and the values were stored as strings by OnEndDrag.
            x = System.Convert.ToSingle(CHash.Get<string>(DEBUG_POS_X));
            y = System.Convert.ToSingle(CHash.Get<string>(DEBUG_POS_Y));
        }

        nowRect.position = new Vector3(x, y, 0.0f);

        this.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Moving the button should not also open the panel, so the click does nothing while a
            // drag is flagged.
            if(isDrag)
            {
                return;
            }

            GameObject panel = Instantiate(PanelPrefab) as GameObject;
            panel.transform.SetParent(AppManager.instance.UI.System, false);

            this.gameObject.SetActive(false);
        });
	}

    private RectTransform m_DraggingPlane;
    private RectTransform nowRect;
    private bool isDrag;

    public GameObject PanelPrefab;

    public void OnDrag(PointerEventData eventData)
    {
        isDrag = true;

        // The delta move is a fallback, replaced by the pointer projected onto the canvas plane
        // whenever that projection succeeds.
        nowRect.position += new Vector3(eventData.delta.x, eventData.delta.y, 0.0f);

        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            nowRect.position = globalMousePos;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // These are world-space coordinates saved as text under the keys Start reads back.
        CHash.Add(DEBUG_POS_X, nowRect.position.x.ToString());
        CHash.Add(DEBUG_POS_Y, nowRect.position.y.ToString());
        isDrag = false;
    }
}
