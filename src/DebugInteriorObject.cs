/*
 * Tracks whether any child collider of one piece of debug-room furniture reported a bad overlap
 * recently, and keeps its depth in step with its layout. SetHit raises a flag that lasts 0.1 s
 * unless renewed. Update publishes the flag as IsHitObject and recomputes local Z while the object
 * is not the editor's target.
 */
using UnityEngine;
using Core.Base;
using Core.Extension.Private;

public class DebugInteriorObject : MonoBehaviour {

	public int uid;

	public DebugRoomManager.eEditMode Type;

	[SerializeField]
	public CIUserFurniture InteriorStatus = new CIUserFurniture();

	private bool Hit;

	private Timer mTimer = new Timer(0.1f);


	private SpriteRenderer spr;

	public bool IsHitObject{get;private set;}

	private SpriteRenderer Renderer
	{
		get 
		{
			if (spr == null)
			{
				spr = GetComponent<SpriteRenderer> ();
			}
			return spr;
		}
	}

	// Update is called once per frame
	void Update () {
		IsHitObject = Hit;
		if(Hit)
		{
			mTimer.Update (Time.deltaTime);
			if (mTimer.IsEnd ())
			{
				Hit = false;
				mTimer.Reset ();
			}
		}
		if (CachedMonoSingleton<DebugRoomManager>.instance.InteriorEditor.target != this.transform)
		{
			SetZ ();
		}
	}

	public void SetHit()
	{	
		Hit = true;
		mTimer.Reset ();
	}

	/// <summary>
	/// Wall items take the child local x of largest magnitude minus the object's absolute x. Others
	/// take the lowest child local y plus the object's y. Z is that value times 0.1, e.g. children
	/// at y -2 and 1 with object y 3 give (-2 + 3) × 0.1 = 0.1.
	/// </summary>
	private void SetZ()
	{
		if (Type == DebugRoomManager.eEditMode.WallInterior)
		{
			float most = 0;

			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild (i);
				if (Mathf.Abs(most) <= Mathf.Abs (child.localPosition.x))
				{
					most = child.localPosition.x;
				}
			}
			most -= Mathf.Abs (transform.localPosition.x);
			this.transform.SetLocalPositionZ (most * 0.1f);
		}
		else
		{
			float most = 999;

			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild (i);
				if ( most >= child.localPosition.y)
				{
					most = child.localPosition.y;
				}
			}
			most += transform.localPosition.y;
			this.transform.SetLocalPositionZ (most * 0.1f);
		}
	}

}
