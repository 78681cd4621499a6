/*
 * Base class for room characters that idle, then walk to a chosen point. Update sends the walk
 * flag to the Animator and runs the idle timer. When the timer ends it calls the overridable
 * NextMove. SetNextPos sets the facing and starts an iTween local move. iTween calls MoveEnd on
 * arrival, which restarts the timer and runs any one-shot end actions.
 */
using UnityEngine;
public class MovePlayer : MonoBehaviour
{
    /// <summary>
    /// These corners bound the walk area used by subclasses.
    /// </summary>
    public readonly Vector2 _TOP_AREA_ = new Vector2(0.0f, -6.0f);
    public readonly Vector2 _LEFT_AREA_ = new Vector2(-35.0f, -28.0f);
    public readonly Vector2 _RIGHT_AREA_ = new Vector2(35.0f, -28.0f);

    public const float _BOTTOM_MAX_AREA_ = -48.0f;
    public const float _MIN_MOVE_POWER_ = 10.0f;
    public const float _MOVE_SPEED_ = 2.0f;
    public const float _MOVE_WAIT_TIME_MIN_ = 3.0f;
    public const float _MOVE_WAIT_TIME_MAX_ = 10.0f;

    public bool isWalk = false;
    /// <summary>
    /// Starting with a no-op handler lets MoveEnd invoke the event without a null check. Added
    /// handlers remove themselves, so the no-op remains.
    /// </summary>
    private event System.Action MoveEndAction = () => { };
    private Skeleton mSkeleton;
    private Animator mAnimatorp;

    /// <summary>
    /// Starts at the 3 s minimum, and subclasses set a new limit each move.
    /// </summary>
    public Timer time = new Timer(_MOVE_WAIT_TIME_MIN_);

    public float SetZet;
    public bool IsDateMode;

    public Skeleton skeleton
    {
        get
        {
            if (mSkeleton == null)
            {
                mSkeleton = mAnimator.transform.GetComponent<Skeleton>();
            }
            return mSkeleton;
        }
    }

    public Animator mAnimator
    {
        get
        {
            if (mAnimatorp == null)
            {
                mAnimatorp = GetComponent<Animator>();
            }
            return mAnimatorp;
        }
    }

    void Update()
    {
        if (mAnimator != null)
        {
            mAnimator.SetBool("IsWalk", isWalk);
        }

        // The timer is paused while walking, so no new move is chosen mid-walk.
        if (time.IsPause)
        {
            return;
        }

        time.Update(Time.deltaTime);
        if (time.IsEnd())
        {
            NextMove();
        }
    }

    /// <summary>
    /// Returns the slope from a to b. Example: top (0, -6) to left (-35, -28) gives -22 / -35 ≈
    /// 0.629.
    /// </summary>
    protected float RateOfChange(Vector2 area_a, Vector2 area_b)
    {
        float cl_y = area_b.y - area_a.y;
        float cl_x = area_b.x - area_a.x;
        //ZERO被らないようにする
        DebugCommon.ASSERT(cl_x != 0, "Divide by Zero.");
        float cl_rate = cl_y / cl_x;
        return cl_rate;
    }

    /// <summary>
    /// iTween calls this by name on completion, so it must stay public and keep its name. The timer
    /// is resumed before the end actions run.
    /// </summary>
    public void MoveEnd()
    {
        SetAnimation_Walk(false);
        time.Reset();
        time.TimerResume();
        MoveEndAction();
    }

    protected void SetAnimation_Walk(bool value)
    {
        isWalk = value;
    }

    /// <summary>
    /// Facing is set from the current position before the move starts. With "speed", iTween derives
    /// the duration from the distance at 2 units per second.
    /// </summary>
    public void SetNextPos(float x, float y)
    {
        SetReversible(x);
        iTween.MoveTo(this.gameObject,
            iTween.Hash("x", x, "y", y, "islocal", true, "speed", 2.0f, "EaseType", iTween.EaseType.linear,
                        "oncompletetarget", this.gameObject, "oncomplete", "MoveEnd"));
        SetAnimation_Walk(true);
    }

    /// <summary>
    /// The needed facing is -1 when x lies to the right and 1 otherwise. Example: scale 1 with a
    /// target to the right needs -1, so it returns true.
    /// </summary>
    public bool ReversibleCheck(float x)
    {
        float tempScaleX;
        float wkside;
        tempScaleX = this.transform.localScale.x;
        wkside = 0;
        if (this.transform.localPosition.x < x)
        {
            wkside = -1;
        }
        else
        {
            wkside = 1;
        }
        return (tempScaleX != wkside);
    }

    public void SetReversible(float x)
    {
        //randX以下だったら右向きに反転させる
        //以上だったら正面に戻す(左側に向かせる)
        if (this.transform.localPosition.x < x)
        {
            this.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            this.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public virtual void NextMove()
    {
    }


    /// <summary>
    /// The wrapper is assigned to addAction before it can run, so the closure can unsubscribe
    /// itself. Each action runs once, on the next MoveEnd.
    /// </summary>
    public void AddMoveEndAction(System.Action action)
    {
        System.Action addAction = null;
        addAction += new System.Action(
                () =>
                {
                    action();
                    MoveEndAction -= addAction;
                }
            );
        MoveEndAction += addAction;
    }
}
