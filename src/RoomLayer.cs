/*
 * Scrolls MoveRoomObject by dragging and adds inertia after release. x is clamped to ±_SCREEN_W
 * times the x scale. y is clamped between a canvas-derived bound and a mode-dependent top. A drag
 * starts only on this object or a collider tagged Interior, Floor, Wall or InteriorCollider. It
 * continues only while IsUIDown is set and no furniture is being moved. Nothing runs until the
 * current scene and its Canvas are available.
 */
using UnityEngine;

public class RoomLayer : Core.Base.CachedMonoBehaviour
{
    const float _FRICTION_MOVE_SPEED = 0.5f;
    const float _SCREEN_W = 4.2666664f;

    Vector3 m_StartDownPos;
    RectTransform CanvasRec;

    public GameObject MoveRoomObject;

    bool MoveEnable;

    float m_ScreenPer = 1f;

    const float Normal_Y = 5;
    const float Edit_Y = 9;

    Vector2 m_Speed = Vector2.zero;

    void Start()
    {
        // At 640 pixels wide this gives 0.1, and with the later 0.04 a drag moves 0.004 units per
        // pixel.
        float per = 640.0f / Screen.width * 0.1f;
        m_ScreenPer = per;
    }

    void Update()
    {
        SceneBase thisScene = Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene();

        if (thisScene == null)
        {
            return;
        }

        // The canvas is looked up once, then cached.
        if (CanvasRec == null)
        {
            CanvasRec = Core.Base.CachedMonoSingleton<SceneManager>.instance.
                    getNowScene().UI.
                    FindChild("Canvas").GetComponent<RectTransform>();
        }

        if (CanvasRec == null)
        {
            return;
        }

        Vector3 LoalPos = MoveRoomObject.transform.localPosition;


        if (Input.GetMouseButtonDown(0))
        {
            Collider2D cl_Col = GetCurrentHitCollider();
            if (cl_Col != null)
            {
                if (cl_Col.transform == this.transform ||
                    cl_Col.tag == "Interior" || cl_Col.tag == "Floor" ||
                    cl_Col.tag == "Wall" || cl_Col.tag == "InteriorCollider")
                {
                    m_StartDownPos = Input.mousePosition;
                    MoveEnable = true;
                }
            }
        }

        // Yields to RoomEditorCtrl while it drags furniture, and cancels when the UI press is
        // gone.
        if (!Core.Base.CachedMonoSingleton<RoomManager>.instance.IsUIDown ||
            Core.Base.CachedMonoSingleton<RoomManager>.instance.IsMoveInterior)
        {
            MoveEnable = false;
        }

        if (Input.GetMouseButton(0))
        {
            // Holding the button without a drag skips clamping and inertia for that frame.
            if (!MoveEnable)
            {
                return;
            }
            Vector3 MousePos = Input.mousePosition;
            Vector3 Sub = m_StartDownPos - MousePos;
            Sub.z = 0;
            Sub.y = Sub.y * (m_ScreenPer * 0.04f);
            Sub.x = Sub.x * (m_ScreenPer * 0.04f);

            // The last frame's delta becomes the inertia speed once released.
            m_Speed.x = Sub.x;
            m_Speed.y = Sub.y;

            LoalPos -= Sub;
            m_StartDownPos = MousePos;
        }
        else
        {
            MoveEnable = false;
        }

        // Snaps x onto the limit and stops inertia. Example: at scale 1 the limit is ±4.27.
        if (LoalPos.x < -_SCREEN_W * MoveRoomObject.transform.localScale.x)
        {
            Vector3 subpos = new Vector3(LoalPos.x - -_SCREEN_W * MoveRoomObject.transform.localScale.x,0,0 );
            LoalPos.x = LoalPos.x - subpos.x;
            m_Speed.x = 0;
        }

        if (LoalPos.x > _SCREEN_W * MoveRoomObject.transform.localScale.x)
        {
            Vector3 subpos = new Vector3(LoalPos.x - _SCREEN_W * MoveRoomObject.transform.localScale.x,0,0 );
            LoalPos.x = LoalPos.x - subpos.x;
            m_Speed.x = 0;
        }

        // Inertia keeps moving by speed * (1 - dt). The speed then shrinks to 0.5 * (1 - dt) of
        // itself, about 0.49 per frame at 60 fps.
        LoalPos.x = LoalPos.x - (m_Speed.x * (1.0f - Time.deltaTime ));
        m_Speed.x *= 0.5f * (1.0f - Time.deltaTime );


        // Example: a canvas 1136 high at y scale 2 gives (1136 - 568) * 0.01 = 5.68. At scale 1 it
        // gives 0.
        float mm = (CanvasRec.sizeDelta.y-CanvasRec.sizeDelta.y/MoveRoomObject.transform.localScale.y) * 0.01f;


        if (LoalPos.y < -mm )
        {
            Vector3 subpos = new Vector3(0,LoalPos.y - -mm,0 );
            LoalPos.y = LoalPos.y - subpos.y;
            m_Speed.y = 0;
        }


        // Example: mm 5.68, scale 2 and Normal_Y 5 give an upper limit of 16.36.
        mm = GetMaxY() + (mm * MoveRoomObject.transform.localScale.y);
        if (LoalPos.y > mm)
        {
            Vector3 subpos = new Vector3(0,LoalPos.y - mm,0);
            LoalPos.y = LoalPos.y - subpos.y;
            m_Speed.y = 0;
        }

        LoalPos.y = LoalPos.y - (m_Speed.y * (1.0f - Time.deltaTime ));
        m_Speed.y *= 0.5f * (1.0f - Time.deltaTime );

        MoveRoomObject.transform.localPosition = LoalPos;
    }


    /// <summary>
    /// Edit and Sale modes allow scrolling higher than other modes.
    /// </summary>
    float GetMaxY()
    {
        if (Core.Base.CachedMonoSingleton<RoomManager>.instance.RoomMode == RoomManager.eRoomMode.Edit ||
            Core.Base.CachedMonoSingleton<RoomManager>.instance.RoomMode == RoomManager.eRoomMode.Sale)
        {
            return Edit_Y;
        }

        return Normal_Y;
    }

    /// <summary>
    /// OverlapPoint gates the call, and the downward ray picks which collider is returned.
    /// </summary>
    Collider2D GetCurrentHitCollider()
    {
        Vector2 origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Collider2D collider = Physics2D.OverlapPoint(origin);
        if (collider == null)
        {
            return null;
        }

        RaycastHit2D hit = Physics2D.Raycast(origin, -Vector2.up);
        if (hit.collider != null)
        {
            return hit.collider;
        }

        return null;
    }
}
