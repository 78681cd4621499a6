/*
 * Each piece of placed furniture carries this component. It keeps a short-lived hit flag that
 * expires 0.1 s after the last SetHit. While the room editor is not targeting the object, it sets
 * the object's depth every frame from its children's local positions. ColZ builds a bounding
 * summary of those children for RoomManager. Update copies the flag into IsHitObject, which
 * RoomEditorCtrl reads before accepting a placement.
 */
using UnityEngine;

using Core.Base;
using Core.Extension.Private;

public class InteriorObject : MonoBehaviour
{
    public int uid = 0;
    public RoomManager.eEditMode Type;
    /// <summary>
    /// Set by SetHit and cleared in Update once mTimer runs out.
    /// </summary>
    private bool Hit;
    private bool SetZFlg;
    public float ColliderSizeX = 0;
    public float ColliderSizeY = 0;

    /// <summary>
    /// Sets how long a hit stays active after the most recent SetHit call.
    /// </summary>
    private Timer mTimer = new Timer(0.1f);
    /// <summary>
    /// Refreshed only at the start of Update, so a SetHit made later in a frame shows up on the
    /// next Update.
    /// </summary>
    public bool IsHitObject { get; private set; }

    [SerializeField]
    public CIUserFurniture InteriorStatus = new CIUserFurniture();

    private SpriteRenderer spr;
    /// <summary>
    /// Looked up lazily and cached; GetComponent is called again only while no SpriteRenderer has
    /// been found.
    /// </summary>
    private SpriteRenderer Renderer
    {
        get
        {
            if (spr == null)
            {
                spr = GetComponent<SpriteRenderer>();
            }
            return spr;
        }
    }
    void Update()
    {
        IsHitObject = Hit;

        if (Hit)
        {
            // The timer advances only while the flag is up, and it is reset on expiry so the next
            // hit starts a full 0.1 s.
            mTimer.Update(Time.deltaTime);
            if (mTimer.IsEnd())
            {
                Hit = false;
                mTimer.Reset();
            }
        }
        // Depth is left alone while the editor drags this object, so the z of -5 that
        // RoomEditorCtrl sets during a drag is not overwritten.
        if (Core.Base.CachedMonoSingleton<RoomManager>.instance.InteriorEditor.target != transform)
        {
            SetZ();
        }
    }

    public void SetHit()
    {
        Hit = true;
        // Restarting the timer on every call keeps the flag up during repeated hits. It drops 0.1
        // s after the last one.
        mTimer.Reset();
    }

    public void SetZ()
    {
        // Wall items take the child local x with the largest magnitude, where ties go to the later
        // child. They subtract the parent's absolute x and scale by 0.1. Example: children x 2 and
        // -3 with parent x 4 gives -3 - 4 = -7, so z = -0.7. With no children z = -|x| * 0.1.
        if (Type == RoomManager.eEditMode.WallInterior)
        {
            float cl_z_mm = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform Cl_Child = transform.GetChild(i);
                if (Mathf.Abs(cl_z_mm) <= Mathf.Abs(Cl_Child.localPosition.x))
                {
                    cl_z_mm = Cl_Child.localPosition.x;
                }
            }
            cl_z_mm -= Mathf.Abs(transform.localPosition.x);
            transform.SetLocalPositionZ(cl_z_mm * 0.1f);
        }
        else if (Type == RoomManager.eEditMode.Floor)
        {
            // Floor items use the midpoint of the children's y range plus the parent's y, times
            // 0.1. Example: children y 1 and 3 with parent y 2 gives 2 + 2 = 4, so z = 0.4. With
            // no children the sentinels cancel to 0, leaving z = parent y * 0.1.
            float cl_min = 999;
            float cl_max = -999;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform Cl_Child = transform.GetChild(i);
                if (cl_min >= Cl_Child.localPosition.y)
                {
                    cl_min = Cl_Child.localPosition.y;
                }
                if (cl_max <= Cl_Child.localPosition.y)
                {
                    cl_max = Cl_Child.localPosition.y;
                }
            }
            float cl_z_mm = (cl_min + cl_max) / 2;
            cl_z_mm += transform.localPosition.y;
            transform.SetLocalPositionZ(cl_z_mm * 0.1f);
        }
    }

    /// <summary>
    /// The comparisons below leave TopPoint at the child with the smallest y and UnderPoint at the
    /// largest y. RightPoint ends at the smallest x and LeftPoint at the largest x. Ties pick the
    /// later child.
    /// </summary>
    public RoomManager.InteriorPointClass ColZ()
    {
        RoomManager.InteriorPointClass cs = new RoomManager.InteriorPointClass();

        Vector3 TopPoint = new Vector3(999, 999, 0);    //x->y   /   y->x
        Vector3 UnderPoint = new Vector3(-999, -999, 0);    //x->y   /   y->x
        Vector3 RightPoint = new Vector3(999, 999, 0); //x->x   /   y->y
        Vector3 LeftPoint = new Vector3(-999, -999, 0); //x->x   /   y->y

        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform tf_child = this.transform.GetChild(i);
            if (TopPoint.y >= tf_child.localPosition.y)
            {
                TopPoint = tf_child.localPosition;
            }

            if (UnderPoint.y <= tf_child.localPosition.y)
            {
                UnderPoint = tf_child.localPosition;
            }

            if (RightPoint.x >= tf_child.localPosition.x)
            {
                RightPoint = tf_child.localPosition;
            }

            if (LeftPoint.x <= tf_child.localPosition.x)
            {
                LeftPoint = tf_child.localPosition;
            }
        }

        // These are fixed insets. LOffset is applied along x and ROffset along y.
        float LOffset = 0.59999996f;
        float ROffset = 0.29999998f;

        // Only each point's extreme coordinate is scaled; its other coordinate stays in unscaled
        // child space. Example: x extremes -1 and 3 at scale 1 give center_X = 1 +
        // localPosition.x.
        LeftPoint.x = LeftPoint.x * this.transform.localScale.x;
        RightPoint.x = RightPoint.x * this.transform.localScale.x;
        UnderPoint.y = UnderPoint.y * this.transform.localScale.y;
        TopPoint.y = TopPoint.y * this.transform.localScale.y;

        float center_X = (RightPoint.x + LeftPoint.x) / 2 + this.transform.localPosition.x;
        float center_Y = (TopPoint.y + UnderPoint.y) / 2 + this.transform.localPosition.y;

        cs.CenterPoint = new Vector2(center_X, center_Y);

        // Right.x is lowered and Left.x raised. With a positive scale this pushes the extremes
        // apart, and with a negative x scale it pulls them together.
        RightPoint.x = RightPoint.x - LOffset;
        LeftPoint.x = LeftPoint.x + LOffset;

        TopPoint.y = TopPoint.y - ROffset;
        UnderPoint.y = UnderPoint.y + ROffset;


        // The whole localPosition is added, so each point's z also takes on the parent's z.
        RightPoint = RightPoint + transform.localPosition;
        LeftPoint = LeftPoint + transform.localPosition;
        TopPoint = TopPoint + transform.localPosition;
        UnderPoint = UnderPoint + transform.localPosition;

        cs.PointP1 = RightPoint;
        cs.PointP2 = TopPoint;
        cs.PointP3 = LeftPoint;
        cs.PointP4 = UnderPoint;
        // The id comes from InteriorStatus, not from this component's uid field.
        cs.FurnitureId = InteriorStatus.uid;
        cs.ColliderCountX = ColliderSizeX;
        cs.ColliderCountY = ColliderSizeY;
        cs.InteriorMgnification = transform.localScale.y;

        return cs;
    }
}
