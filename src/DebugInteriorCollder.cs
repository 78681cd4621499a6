/*
 * Shows the placement area of one DebugInteriorObject child in the debug room editor. Its sprite
 * and collider are on only in Setup mode when the edit mode equals its Type, and walls also need
 * IsCheckWall on the parent. Trigger callbacks pass each contact to Set. Set marks the parent hit
 * on bad overlaps and returns true on the allowed surface, which restarts a 0.1-second timer. When
 * the timer expires without such contact, Update marks the parent hit every frame. The sprite
 * shows hit, no-hit or not-selected.
 */
using UnityEngine;
using Core.Base;

public class DebugInteriorCollder : MonoBehaviour {

	[HideInInspector]
	public DebugRoomManager.eEditMode Type;

	private DebugInteriorObject Interiorobj;

	private Timer mStayCheck = new Timer(0.1f);

	private bool NotStay;

	public Sprite HitSprite;
	public Sprite NoHitSprite;
	public Sprite NoTatch;

	private SpriteRenderer spriteRend;
	private PolygonCollider2D Pcollider;

	/// <summary>
	/// Starts hidden and non-colliding; Update turns both on only when its mode checks pass.
	/// </summary>
	void Awake()
	{
		spriteRend = GetComponent<SpriteRenderer>();
		Pcollider = GetComponent<PolygonCollider2D> ();
		this.spriteRend.enabled = false;
		this.Pcollider.enabled = false;
	}

	// Use this for initialization
	void Start () {
		Interiorobj = GetComponentInParent<DebugInteriorObject> ();
		this.tag = "InteriorCollider";
		// Type is copied from the parent's DebugInteriorObject, and Set uses it to choose which
		// surfaces count as allowed.
		Type = this.transform.parent.GetComponent<DebugInteriorObject> ().Type;
	}

	Vector3 setupPos;
	// Update is called once per frame
	void Update () {
		// Re-applies the local position stored by Setup every frame.
		transform.localPosition = setupPos;

		if(CachedMonoSingleton<DebugRoomManager>.instance.RoomMode != DebugRoomManager.eRoomMode.Setup)
		{
			this.spriteRend.enabled = false;
			this.Pcollider.enabled = false;
			return;
		}

		if (CachedMonoSingleton<DebugRoomManager>.instance.EditMode == Type)
		{
			if(Type == DebugRoomManager.eEditMode.Wall
			   && !CachedMonoSingleton<DebugRoomManager>.instance.IsCheckWall(this.transform.parent))
			{
				this.spriteRend.enabled = false;
				this.Pcollider.enabled = false;
			}
			else
			{
				this.spriteRend.enabled = true;
				this.Pcollider.enabled = true;
			}
		}
		else
		{
			this.spriteRend.enabled = false;
			this.Pcollider.enabled = false;
		}

		// NotStay false means an allowed-surface contact came within the last 0.1 s. After the
		// timer ends with no new contact, the parent is marked hit each frame until contact
		// returns.
		if (!NotStay)
		{
			mStayCheck.Update (Time.deltaTime);
			if (mStayCheck.IsEnd ())
			{
				NotStay = true;
				mStayCheck.Reset ();
			}
		}
		else
		{
			Interiorobj.SetHit();
		}
		if(CachedMonoSingleton<DebugRoomManager>.instance.InteriorEditor.target == this.transform.parent)
		{
			if(Interiorobj.IsHitObject)
			{
				spriteRend.sprite = HitSprite;
			}
			else
			{
				spriteRend.sprite = NoHitSprite;
			}
		}else{
			spriteRend.sprite = NoTatch;
		}
	}


	void OnTriggerEnter2D(Collider2D c)
	{
		if(CachedMonoSingleton<DebugRoomManager>.instance.RoomMode != DebugRoomManager.eRoomMode.Setup)
		{
			return;
		}
		if (Set (c))
		{
			NotStay = false;
			mStayCheck.Reset ();
		}
	}

	void OnTriggerStay2D(Collider2D c)
	{
		if(CachedMonoSingleton<DebugRoomManager>.instance.RoomMode != DebugRoomManager.eRoomMode.Setup)
		{
			return;
		}
		if (Set (c))
		{
			NotStay = false;
			mStayCheck.Reset ();
		}
	}

	/// <summary>
	/// WallInterior is allowed on a Wall not named "Ceiling", while Wall and Interior are allowed
	/// on Floor. Hits come from touching a same-Type collider of another object or the Ceiling. A
	/// Floor or Wall surface without a DebugInteriorObject also counts as a hit (Floor for
	/// WallInterior, Wall otherwise). Returns true only for the allowed surface.
	/// </summary>
	bool Set(Collider2D c)
	{
		if (Type == DebugRoomManager.eEditMode.WallInterior)
		{
			if (c.tag == "Floor" && c.GetComponent<DebugInteriorObject>() == null)
			{
				Interiorobj.SetHit ();
			}

			if (c.tag == "InteriorCollider")
			{
				DebugInteriorCollder col = c.transform.GetComponent<DebugInteriorCollder> ();
				if (col != null && col.Type == this.Type && c.transform.parent != transform.parent)
				{
					Interiorobj.SetHit();
				}
			}

			if (c.tag == "Wall")
			{
				if(c.tag == "Wall" && c.name == "Ceiling")
				{
					Interiorobj.SetHit ();
				}
				else
				{
					return true;
				}
			}
		}
		if (Type == DebugRoomManager.eEditMode.Wall)
		{
			if (c.tag == "Wall" && c.GetComponent<DebugInteriorObject>() == null)
			{
				Interiorobj.SetHit ();
			}

			if (c.tag == "InteriorCollider")
			{
				DebugInteriorCollder col = c.transform.GetComponent<DebugInteriorCollder> ();
				if (col != null && col.Type == this.Type && c.transform.parent != transform.parent)
				{
					Interiorobj.SetHit();
				}
			}

			if (c.tag == "Floor")
			{
				return true;
			}
		}

		if (Type == DebugRoomManager.eEditMode.Interior)
		{
			if (c.tag =="Wall" && c.GetComponent<DebugInteriorObject>() == null)
			{
				Interiorobj.SetHit ();
			}

			if (c.tag == "InteriorCollider")
			{
				DebugInteriorCollder col = c.transform.GetComponent<DebugInteriorCollder> ();
				if (col != null && col.Type == this.Type && c.transform.parent != transform.parent)
				{
					Interiorobj.SetHit();
				}
			}

			if (c.tag == "Floor")
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stores the local position that Update enforces each frame.
	/// </summary>
	public void Setup(Vector3 pos)
	{
		setupPos = pos;
	}
}
