/*
 * Edits the furniture piece chosen with SetTarget and keeps this object, which follows the camera,
 * centred near that piece. SetTarget records the original scale and position for BtnCancel. In
 * Setup mode, a click on the target or a direct child starts a drag. The drag then moves the
 * target by the mouse delta while the button and IsUIDown hold. Button handlers confirm, revert,
 * flip or remove the piece.
 */
using UnityEngine;
using Core.Base;
using Core.Extension.Private;

public class RoomEditorCtrl : MonoBehaviour
{
    /// <summary>
    /// The horizontal offset moves the view toward x = 0.
    /// </summary>
    const float SHOWPOS = 2f;


    public Transform target { get; private set; }

    Vector3 OldPos;
    Vector3 OldScale;

    Vector3 m_StartDownPos;
    bool MoveEnable;

    float m_ScreenPer = 1f;

    void Start()
    {
        // Example: a 640-pixel-wide screen gives 0.1, and 1280 gives 0.05. Times the later 0.1, a
        // drag moves 0.01 units per pixel at 640.
        float per = 640.0f/Screen.width * 0.1f;
        m_ScreenPer = per;
    }
    void Update()
    {
        if (target != null)
        {
            if (Core.Base.CachedMonoSingleton<RoomManager>.instance.RoomMode == RoomManager.eRoomMode.Setup && Input.GetMouseButtonDown(0))
            {
                Collider2D cl_Col = GetCurrentHitCollider();
                if (cl_Col != null)
                {
                    if (IsChildren(cl_Col.transform, target))
                    {
                        m_StartDownPos = Input.mousePosition;
                        MoveEnable = true;
                        // While set, RoomLayer stops scrolling the room.
                        Core.Base.CachedMonoSingleton<RoomManager>.instance.IsMoveInterior = true;
                    }
                }
            }

            if (Input.GetMouseButton(0) && Core.Base.CachedMonoSingleton<RoomManager>.instance.IsUIDown && MoveEnable)
            {
                Vector3 LoalPos = target.localPosition;
                Vector3 MousePos = Input.mousePosition;
                // The start point is reset every frame, so each frame applies only the new mouse
                // movement.
                Vector3 Sub = m_StartDownPos - MousePos;
                Sub.z = 0;
                Sub.y = Sub.y * (m_ScreenPer*0.1f);
                Sub.x = Sub.x * (m_ScreenPer*0.1f);

                LoalPos -= Sub;
                m_StartDownPos = MousePos;
                // Snaps to hundredths. Example: 1.234 becomes 123.4, rounds to 123, then gives
                // 1.23.
                float xzu = Mathf.Round(LoalPos.x*100);
                float yzu = Mathf.Round(LoalPos.y*100);
                LoalPos = new Vector3(xzu*0.01f, yzu*0.01f, LoalPos.z);
                target.transform.localPosition = LoalPos;
                // The world z is forced after the local move. InteriorObject skips its own depth
                // update for the target, so this value holds during the drag.
                target.transform.SetPositionZ(-5);
            }
            else
            {
                // Releasing the button or losing IsUIDown ends the drag and frees room scrolling.
                Core.Base.CachedMonoSingleton<RoomManager>.instance.IsMoveInterior = false;
                MoveEnable = false;
            }
            //camera
            Vector3 pos = target.transform.position;
            if (pos.x < 0)
            {
                pos.x += SHOWPOS;
            }
            else
            {
                pos.x -= SHOWPOS;
            }
            pos.z = transform.position.z;
            transform.position = pos;
        }
    }

    public void SetTarget(Transform toTarget)
    {
        target = toTarget;
        OldScale = toTarget.localScale;
        OldPos = toTarget.localPosition;
    }

    public void RemoveTarget()
    {
        target = null;
        OldScale = Vector3.zero;
        OldPos = Vector3.zero;
    }

    public bool ChkTarget()
    {
        // Needs a target with an InteriorObject. Placement is refused while its hit flag is up.
        InteriorObject cl_IO = target.GetComponent<InteriorObject>();


        if (cl_IO.IsHitObject)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// With EndFlg false, this only checks the placement and plays the NG sound on failure.
    /// </summary>
    public bool BtnOk(bool EndFlg = true)
    {
        if (ChkTarget() == false)
        {
            Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_NG, false, 0, 1f);
            return false;
        }
        if (EndFlg)
        {
            Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK, false, 0, 1f);
            Core.Base.CachedMonoSingleton<RoomManager>.instance.SetupComplete(false);
        }

        return true;
    }

    public void BtnBack()
    {
        Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK, false, 0, 1f);
        // The manager forgets the object before Destroy, which takes effect at the end of the
        // frame. The target field still refers to it.
        Core.Base.CachedMonoSingleton<RoomManager>.instance.RemoveInterior(target.gameObject);
        Destroy(target.gameObject);
        Core.Base.CachedMonoSingleton<RoomManager>.instance.SetupExit();
    }

    public void BtnCancel()
    {
        Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK, false, 0, 1f);
        // Restores the values captured in SetTarget. Setup stays active.
        target.localScale = OldScale;
        target.localPosition = OldPos;
    }

    public void BtnTurn()
    {
        Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK, false, 0, 1f);
        if (target != null)
        {
            Vector3 scale = target.transform.localScale;
            // Mirrors the piece horizontally and then lets RoomManager recheck its wall side.
            scale.x = scale.x * -1;
            target.transform.localScale = scale;

            Core.Base.CachedMonoSingleton<RoomManager>.instance.CheckWallRL(target);
        }
    }

    /// <summary>
    /// OverlapPoint only gates the call. The result is the first collider hit by a downward ray
    /// from the same point, which may be a different collider.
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

    /// <summary>
    /// Checks only the transform itself and its direct children.
    /// </summary>
    bool IsChildren(Transform child, Transform parament)
    {
        if (child == parament)
        {
            return true;
        }

        for (int i = 0; i < parament.childCount; i++)
        {
            if (child == parament.GetChild(i))
            {
                return true;
            }
        }

        return false;
    }
}
