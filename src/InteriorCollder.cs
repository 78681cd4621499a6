/*
 * Edit-mode placement collider for one interior object: it shows its sprite and collider only in
 * Setup mode while the edit mode matches its type, and tracks whether the parent sits on a valid
 * surface. Each trigger contact with a valid surface restarts a 0.1-second timer; once that timer
 * runs out with no such contact, the parent is marked hit every frame. Overlaps with unsuitable
 * surfaces or with same-type colliders of other objects also mark the parent hit, and the sprite
 * shows hit or no-hit only for the object the editor is currently targeting.
 */
using UnityEngine;

using Core.Base;

public class InteriorCollder : MonoBehaviour 
{


	[HideInInspector]
	public RoomManager.eEditMode Type;


	/// <summary>
	/// Parent InteriorObject that receives SetHit calls and whose IsHitObject picks the sprite.
	/// </summary>
	InteriorObject Interiorobj;

	/// <summary>
	/// True once no valid-surface contact has been seen for 0.1 seconds; while true, Update marks
	/// the parent hit every frame.
	/// </summary>
	bool NotStay = false;


	///---SetUpエディット機能

	//エディット用のスプライト
	public Sprite HitSprite;
	public Sprite NoHitSprite;
	public Sprite NoTatch;
	SpriteRenderer spriteRend;

	//エディット用のスクリプト
	PolygonCollider2D Pcollider;

	Vector3 setupPos;

	Timer mStayCheck = new Timer(0.1f) ;

	void Awake()
	{
		spriteRend = GetComponent<SpriteRenderer> ();
		Pcollider = GetComponent<PolygonCollider2D>();
		spriteRend.enabled = false;
		Pcollider.enabled = false;
	}

	void Start()
	{
		Interiorobj = GetComponentInParent<InteriorObject>();
		// Other colliders recognize this one by this tag in Set.
		this.tag = ("InteriorCollider");
		Type = transform.parent.GetComponent<InteriorObject>().Type;
        
    }

	void Update()
	{
		// Pins the collider to the offset given by Setup every frame, so moving it elsewhere has
		// no lasting effect.
		transform.localPosition = setupPos;
		if(RoomManager.instance.RoomMode != RoomManager.eRoomMode.Setup)
		{
            spriteRend.enabled = false;
            Pcollider.enabled = false;
            return;
		}
		else
		{
			if(RoomManager.instance.EditMode == Type)
			{
				// Wall-type colliders also stay hidden when RoomManager's IsCheckWall rejects the
				// parent.
				if(Type == RoomManager.eEditMode.Wall && !RoomManager.instance.IsCheckWall (transform.parent))
				{
					spriteRend.enabled = false;
					Pcollider.enabled = false;
				}
				else
				{
					spriteRend.enabled = true;
					Pcollider.enabled = true;
				}
			}
			else
			{
				spriteRend.enabled = false;
				Pcollider.enabled = false;
			}
		}
		
		// Counts down while valid contacts keep arriving; each contact resets it, so it only
		// expires after 0.1 seconds with none.
		if(NotStay == false)
		{
			mStayCheck.Update (Time.deltaTime);
			if(mStayCheck.IsEnd ())
			{
				NotStay = true;
				mStayCheck.Reset ();
			}
		}
		else
		{
			Interiorobj.SetHit ();
		}

		if(RoomManager.instance.InteriorEditor.target == transform.parent )
		{
			//今対象だけ
			if(Interiorobj.IsHitObject == true)
			{
				spriteRend.sprite = HitSprite;
			}
			else
			{
				spriteRend.sprite = NoHitSprite;
			}
		}
		else
		{
			spriteRend.sprite = NoTatch;
		}
	}

	void OnTriggerEnter2D(Collider2D c)
	{
		if(RoomManager.instance.RoomMode != RoomManager.eRoomMode.Setup)
		{
            return;
		}

        if (Set(c))
        {
            NotStay = false;
            mStayCheck.Reset();
        }
    }

    void OnTriggerStay2D(Collider2D c)
    {
        if (RoomManager.instance.RoomMode != RoomManager.eRoomMode.Setup)
        {
            return;
        }

        if (Set(c))
        {
            NotStay = false;
            mStayCheck.Reset();
        }
    }
    /// <summary>
    /// Returns true only when c is a valid resting surface for this type: a Wall other than the one
    /// named Ceiling for WallInterior, or a Floor for Floor and Interior. Along the way it marks
    /// the parent hit for a Floor without InteriorObject (WallInterior), a Wall without
    /// InteriorObject (the other two types), the Ceiling, and a same-type collider under a
    /// different parent.
    /// </summary>
    bool Set(Collider2D c)
    {
        if (Type == RoomManager.eEditMode.WallInterior)
        {
            if (c.tag == ("Floor") && c.GetComponent<InteriorObject>() == null)
            {
                Interiorobj.SetHit();
            }

            if (c.tag == ("InteriorCollider"))
            {
                InteriorCollder col = c.transform.GetComponent<InteriorCollder>();
                if (col != null)
                {
                    if (col.Type == Type)
                    {
                        if (c.transform.parent != transform.parent)
                        {
                            Interiorobj.SetHit();
                        }
                    }
                }
            }

            if (c.tag == ("Wall"))
            {
                //天井には置けなくした・・
                if (c.tag == ("Wall") && c.name == "Ceiling")
                {
                    Interiorobj.SetHit();
                }
                else
                {
                    return true;
                }
            }
        }

        if (Type == RoomManager.eEditMode.Floor)
        {
            if (c.tag == ("Wall") && c.GetComponent<InteriorObject>() == null)
            {
                Interiorobj.SetHit();
            }

            if (c.tag == ("InteriorCollider"))
            {
                InteriorCollder col = c.transform.GetComponent<InteriorCollder>();
                if (col != null)
                {
                    if (col.Type == Type)
                    {
                        if (c.transform.parent != transform.parent)
                        {
                            Interiorobj.SetHit();
                        }
                    }
                }
            }

            if (c.tag == ("Floor"))
            {
                return true;
            }
        }

        if (Type == RoomManager.eEditMode.Interior)
        {
            if (c.tag == ("Wall") && c.GetComponent<InteriorObject>() == null)
            {
                Interiorobj.SetHit();
            }

            if (c.tag == ("InteriorCollider"))
            {
                InteriorCollder col = c.transform.GetComponent<InteriorCollder>();
                if (col != null)
                {
                    if (col.Type == Type)
                    {
                        if (c.transform.parent != transform.parent)
                        {
                            Interiorobj.SetHit();
                        }
                    }
                }
            }

            if (c.tag == ("Floor"))
            {
                return true;
            }
        }
        return false;
    }

    public void Setup(Vector3 pos)
    {
        setupPos = pos;
    }

}
