/*
 * Tweens this object's local scale, position or alpha with iTween between start values (sx, sy,
 * sa) and end values (ex, ey, ea). Start snaps the object to the point stime/etime of the way
 * along. After offsettime seconds, when it is positive, init snaps there again with
 * completeHandler(true) as callback, which tweens to the end over the remaining time. With loop
 * set, completeHandler and end_itween call each other through oncomplete, snapping back to the
 * start and replaying the full etime.
 */
using System.Collections;
using UnityEngine;

public class EventCommonAnimator : MonoBehaviour
{
	/// <summary>
	/// Chooses the tween: ScaleTo, MoveTo or FadeTo. Any other value, RotateTo included, builds the
	/// table but starts no tween, and it must not be null since each tween-building method calls
	/// Equals on it.
	/// </summary>
	public string type;

	public float sx;

	public float sy;

	public float ex;

	public float ey;

	public string easeType = "linear";

	public float sa;

	public float ea;

	public float offsettime;

	public float stime;

	public float etime;

	public bool loop;

	private void Start()
	{
		Hashtable args = new Hashtable();
		args.Add("islocal", true);
		if (easeType != null)
		{
			args.Add("easeType", easeType);
		}
		if (type.Equals("ScaleTo"))
		{
			// Linear interpolation at the fraction stime/etime: sx 0, ex 10, stime 1, etime 4
			// gives x 2.5, applied at once by the time of 0.
			args.Add("x", sx + (ex - sx) * (stime / etime));
			args.Add("y", sy + (ey - sy) * (stime / etime));
			args.Add("time", 0f);
			iTween.ScaleTo(base.gameObject, args);
		}
		else if (type.Equals("MoveTo"))
		{
			args.Add("x", sx + (ex - sx) * (stime / etime));
			args.Add("y", sy + (ey - sy) * (stime / etime));
			args.Add("time", 0f);
			iTween.MoveTo(base.gameObject, args);
		}
		else if (!type.Equals("RotateTo") && type.Equals("FadeTo"))
		{
			args.Add("alpha", sa + (ea - sa) * (stime / etime));
			args.Add("time", 0f);
			iTween.FadeTo(base.gameObject, args);
		}
		if (0f < offsettime)
		{
			StartCoroutine(offsettimeCoroutine(offsettime));
		}
		else
		{
			init();
		}
	}

	private IEnumerator offsettimeCoroutine(float interval)
	{
		yield return new WaitForSeconds(interval);
		init();
	}

	private void init()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("islocal", true);
		if (easeType != null)
		{
			hashtable.Add("easeType", easeType);
		}
		hashtable.Add("time", 0f);
		// iTween sends completeHandler to oncompletetarget with oncompleteparams, so this first
		// run passes true.
		hashtable.Add("oncomplete", "completeHandler");
		hashtable.Add("oncompleteparams", true);
		hashtable.Add("oncompletetarget", base.gameObject);
		if (type.Equals("ScaleTo"))
		{
			hashtable.Add("x", sx + (ex - sx) * (stime / etime));
			hashtable.Add("y", sy + (ey - sy) * (stime / etime));
			iTween.ScaleTo(base.gameObject, hashtable);
		}
		else if (type.Equals("MoveTo"))
		{
			hashtable.Add("x", sx + (ex - sx) * (stime / etime));
			hashtable.Add("y", sy + (ey - sy) * (stime / etime));
			iTween.MoveTo(base.gameObject, hashtable);
		}
		else if (!type.Equals("RotateTo") && type.Equals("FadeTo"))
		{
			hashtable.Add("alpha", sa + (ea - sa) * (stime / etime));
			iTween.FadeTo(base.gameObject, hashtable);
		}
	}

	private void completeHandler(bool firstFlg)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("islocal", true);
		if (easeType != null)
		{
			hashtable.Add("easeType", easeType);
		}
		if (firstFlg)
		{
			// The first leg already covered stime of the span, e.g. stime 1, etime 4 leaves 3
			// seconds; later loop legs start from the beginning and take etime.
			hashtable.Add("time", etime - stime);
		}
		else
		{
			hashtable.Add("time", etime);
		}
		if (loop)
		{
			hashtable.Add("oncomplete", "end_itween");
			hashtable.Add("oncompleteparams", false);
			hashtable.Add("oncompletetarget", base.gameObject);
		}
		if (type.Equals("ScaleTo"))
		{
			hashtable.Add("x", ex);
			hashtable.Add("y", ey);
			iTween.ScaleTo(base.gameObject, hashtable);
		}
		else if (type.Equals("MoveTo"))
		{
			hashtable.Add("x", ex);
			hashtable.Add("y", ey);
			iTween.MoveTo(base.gameObject, hashtable);
		}
		else if (!type.Equals("RotateTo") && type.Equals("FadeTo"))
		{
			hashtable.Add("alpha", ea);
			iTween.FadeTo(base.gameObject, hashtable);
		}
	}

	private void end_itween()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("islocal", true);
		if (easeType != null)
		{
			hashtable.Add("easeType", easeType);
		}
		// Returns to the start values instantly, and with loop set hands back to completeHandler
		// with false so the next leg lasts the full etime.
		hashtable.Add("time", 0f);
		if (loop)
		{
			hashtable.Add("oncomplete", "completeHandler");
			hashtable.Add("oncompleteparams", false);
			hashtable.Add("oncompletetarget", base.gameObject);
		}
		if (type.Equals("ScaleTo"))
		{
			hashtable.Add("x", sx);
			hashtable.Add("y", sy);
			iTween.ScaleTo(base.gameObject, hashtable);
		}
		else if (type.Equals("MoveTo"))
		{
			hashtable.Add("x", sx);
			hashtable.Add("y", sy);
			iTween.MoveTo(base.gameObject, hashtable);
		}
		else if (!type.Equals("RotateTo") && type.Equals("FadeTo"))
		{
			hashtable.Add("alpha", sa);
			iTween.FadeTo(base.gameObject, hashtable);
		}
	}
}
