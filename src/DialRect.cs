/*
 * ScrollRect that snaps its content to fixed-size slots and tracks the selected slot index on each
 * axis. While the content moves fast, Update derives the index from the position and reports
 * changes through OnVerticalChange or OnHorizontalChange. Once it slows and no drag is in
 * progress, Update eases the content onto that slot and clears the scrolling flag. The Add and Dec
 * methods step the index by one, clamping or wrapping at the ends unless the content carries an
 * InfiniteScroll component. Vertical slots sit at id times VERTICAL_SIZE upward, horizontal ones
 * at id times HOEIZONTAL_SIZE to the left.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class DialRect : ScrollRect
{

	/// <summary>
	/// Set while a snap is pending on that axis; drags and non-jump id changes set them, and Update
	/// clears them once the content sits on its slot.
	/// </summary>
	bool isScroll_H;
	bool isScroll_V;
	bool isDrag;

    /// <summary>
    /// Selected slot indices, zero-based; exposed through VerticalId and HorizontalId.
    /// </summary>
    int LastID_V = 0;
    int LastID_H = 0;

    /// <summary>
    /// Counts horizontal easing frames; at 50 the snap finishes at once.
    /// </summary>
    int Limit = 0;

    [SerializeField]
    public float VERTICAL_SIZE = 80;
    [SerializeField]
    public float HOEIZONTAL_SIZE = 80;

    /// <summary>
    /// Set in Start from the content; when true the step methods do not clamp ids to the child
    /// range.
    /// </summary>
    [HideInInspector]
    public bool IsInfinityScrool = false;
    
	/// <summary>
	/// 横
	/// </summary>
	public System.Action OnHorizontalChange = () =>
	{
		return;
	};

	/// <summary>
	/// 縦
	/// </summary>
    public System.Action OnVerticalChange = () =>
    {
        return;
    };
    public bool SCROLL_H
    {
        get
        {
            return isScroll_H;
        }
    }
    public bool SCROLL_V
    {
        get
        {
            return isScroll_V;
        }
    }
    protected override void Start()
    {
        base.Start();
        // With no content there is nothing to inspect, and IsInfinityScrool keeps its current
        // value.
        if (content == null)
        {
            return;
        }

        if (content.GetComponent<InfiniteScroll>() != null)
        {
            IsInfinityScrool = true;
        }
        else
        {
            IsInfinityScrool = false;
        }
    }

	static Action cha;
	static Action chb;

    void Update()
    {
		if (content == null) {
			return;
		}

        if (vertical)
        {
            // Below 10 units per second the vertical scroll counts as settled and snapping may
            // begin.
            if (Mathf.Abs(velocity.y) < 10)
            {
                if (!isDrag && isScroll_V)
                {
                    Vector2 NextPos = content.anchoredPosition;
                    NextPos.y = (LastID_V) * VERTICAL_SIZE;
                    var sa = NextPos - content.anchoredPosition;
                    // Within 0.1 the content is placed exactly, velocity is cleared and the snap
                    // ends.
                    if (sa.magnitude < 0.1f)
                    {
                        isScroll_V = false;
                        velocity = new Vector2(0, 0);
                        SetContentAnchoredPosition(NextPos);
                    }
                    else
                    {
                        // Moves 15% of the remaining gap each frame, so the approach slows near
                        // the slot; for example, a 40-unit gap becomes 34 after one frame.
                        sa *= 0.15f;
                        SetContentAnchoredPosition(content.anchoredPosition + sa);
                    }
                }
            }
            else
            {
                var pos = content.anchoredPosition;
                // While moving fast, the nearest slot follows the position; for example, y = 130
                // with size 80 rounds 1.625 to slot 2 and fires OnVerticalChange.
                int setid = Mathf.RoundToInt((pos.y / VERTICAL_SIZE));
                SetVerticalId(setid);
            }
        }

        if (horizontal)
        {
            // Horizontal uses a looser settle threshold of 20.
            if (Mathf.Abs(velocity.x) < 20)
            {
                if (!isDrag && isScroll_H)
                {
                    Limit++;
                    var NextPos = content.anchoredPosition;
                    // Horizontal easing works in whole units: x is floored first, and s is the
                    // integer gap to the slot.
                    var pos = Mathf.FloorToInt(NextPos.x);
                    NextPos.x = pos;
                    SetContentAnchoredPosition(NextPos);
                    NextPos.x = LastID_H * HOEIZONTAL_SIZE * -1;
                    var NextS = (int)NextPos.x;
                    var sa = NextPos - content.anchoredPosition;
                    int s = NextS - pos;
                    // Ends when the gap is closed or after 50 frames.
                    if (sa.magnitude < 0.1f || Limit >= 50 || s == 0)
                    {
                        Limit = 0;
                        isScroll_H = false;
                        velocity = new Vector2(0, 0);
                        SetContentAnchoredPosition(NextPos);
                    }
                    else
                    {
                        // Velocity is zeroed each step so the ScrollRect's own inertia does not
                        // add to the stepping.
                        velocity = new Vector2(0, 0);

                        // The step is a quarter of the gap, at least 1, and raised to 2 when the
                        // quarter truncates to 1 but 2 or more units remain; for example, s = 10
                        // steps 2, s = 5 steps 2, s = 1 steps 1, and s = -3 steps -1.
                        int Move = (int)(s * 0.25);
                        if (Move == 0)
                        {
                            if (s > 0)
                            {
                                Move = 1;
                            }
                            else
                            {
                                Move = -1;
                            }
                        }
                        else if (Mathf.Abs(Move) == 1 && Mathf.Abs(s) >= 2)
                        {
                            if (s > 0)
                            {
                                Move = 2;
                            }
                            else
                            {
                                Move = -2;
                            }
                        }
                        var Nextsa = content.anchoredPosition;
                        int ssss = Mathf.FloorToInt(Nextsa.x);
                        ssss += Move;
                        Nextsa.x = ssss;
                        sa = Nextsa;
                        SetContentAnchoredPosition(sa);
                    }
                }
            }
            else
            {
                // Horizontal positions grow negative, so x is negated before rounding to a slot.
                int setid = Mathf.RoundToInt(-content.anchoredPosition.x / HOEIZONTAL_SIZE);
                SetHorizontalId(setid);
            }
        }

    }

    /// <summary>
    /// Does nothing when id is already selected. With Move false it fires OnVerticalChange and lets
    /// Update animate the snap; with Move true it places the content on the slot at once without
    /// the callback.
    /// </summary>
    public void SetVerticalId(int id, bool Move = false)
    {
        if (LastID_V == id)
        {
            return;
        }
        LastID_V = id;

        if (!Move)
        {
            OnVerticalChange();//ジャンプした時には呼ばれないように。
            isScroll_V = true;
        }
        else
        {
            Vector2 NextPos = content.anchoredPosition;
            NextPos.y = (LastID_V) * VERTICAL_SIZE;
            isScroll_V = false;
            velocity = new Vector2(0, 0);
            SetContentAnchoredPosition(NextPos);
        }

    }

    /// <summary>
    /// Steps to the previous slot. Below 0 it stays at 0 when IsMaxToMove is -1, otherwise it jumps
    /// to IsMaxToMove, so DecVerticalId(11) at 0 wraps to 11. Zeroing velocity lets Update start
    /// easing on the next frame.
    /// </summary>
    public void DecVerticalId(int IsMaxToMove = -1)
    {
        int id = LastID_V - 1;
        if (!IsInfinityScrool)
        {
            if (id < 0)
            {
                if (IsMaxToMove == -1)
                    id = 0;
                else
                    id = IsMaxToMove;
            }
        }
        SetVerticalId(id);
        velocity = Vector2.zero;
    }

    /// <summary>
    /// Mirrors DecVerticalId: past the last child it stays on the last index or moves to
    /// IsMaxToMove.
    /// </summary>
    public void AddVerticalId(int IsMaxToMove = -1)
    {
        int id = LastID_V + 1;
        if (!IsInfinityScrool)
        {
            if (id > content.childCount - 1)
            {
                if (IsMaxToMove == -1)
                    id = content.childCount - 1;
                else
                    id = IsMaxToMove;
            }
        }
        SetVerticalId(id);
        velocity = Vector2.zero;
    }

    /// <summary>
    /// Horizontal counterpart of SetVerticalId; the slot sits at -id times HOEIZONTAL_SIZE.
    /// </summary>
    public void SetHorizontalId(int id, bool Move = false)
    {
        if (LastID_H == id)
        {
            return;
        }
        LastID_H = id;

        if (!Move)
        {
            OnHorizontalChange();//ジャンプした時には呼ばれないように。
            isScroll_H = true;
        }
        else
        {
            Vector2 NextPos = content.anchoredPosition;
            NextPos.x = LastID_H * HOEIZONTAL_SIZE * -1;
            isScroll_H = false;
            velocity = new Vector2(0, 0);
            SetContentAnchoredPosition(NextPos);
        }
    }

    /// <summary>
    /// Same clamping and wrapping rules as DecVerticalId, applied to the horizontal index.
    /// </summary>
    public void DecHorizontalId(int IsMaxToMove = -1)
    {
        int id = LastID_H - 1;
        if (!IsInfinityScrool)
        {
            if (id < 0)
            {
                if (IsMaxToMove == -1)
                    id = 0;
                else
                    id = IsMaxToMove;
            }
        }
        SetHorizontalId(id);
        velocity = Vector2.zero;
    }

    public void AddHorizontalId(int IsMaxToMove = -1)
    {
        int id = LastID_H + 1;
        if (!IsInfinityScrool)
        {
            if (id > content.childCount - 1)
            {
                if (IsMaxToMove == -1)
                    id = content.childCount - 1;
                else
                    id = IsMaxToMove;
            }
        }
        SetHorizontalId(id);
        velocity = Vector2.zero;
    }

    /// <summary>
    /// True when the index is on or past the last child of content.
    /// </summary>
    public bool IsLastHorizontal()
    {
        return LastID_H >= (content.childCount - 1);
    }

    public bool IsLastVertical()
    {
        return LastID_V >= (content.childCount - 1);
    }

	/// <summary>
	/// Handling for when the content is begin being dragged.
	/// </summary>
	/// <param name="eventData">Event Data.</param>
	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		// Marks a pending snap on each enabled axis so one happens after release even if the index
		// never changes.
		isDrag = true;
		if(vertical)
		{
			isScroll_V = true;
		}
		if(horizontal)
		{
			isScroll_H = true;
		}
	}
	
	/// <summary>
	/// Handling for when the content is finish draging.
	/// </summary>
	/// <param name="eventData">Event Data.</param>
	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		// Clearing isDrag lets Update start easing once velocity falls below the threshold.
		isDrag = false;
	}

    public int HorizontalId
    {
        get
        {
            return LastID_H;
        }
    }

    public int VerticalId
    {
        get
        {
            return LastID_V;
        }
    }
}
