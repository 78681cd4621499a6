/*
 * Each frame, sets this object's LayoutElement minimum height and/or width to the first child's
 * size plus a fixed extra. For example, a 100-tall child with RegulationHEIGHT 20 gives minHeight
 * 120.
 */
using UnityEngine;
using UnityEngine.UI;

public class FitChildSize : MonoBehaviour {
	
	
	public float RegulationHEIGHT;
	public float RegulationWIDTH;

	public bool IsHeight;
	public bool IsWidth;

	private LayoutElement mLayout;
	LayoutElement layout
	{
		get
		{
			if( mLayout == null )
			{
				mLayout = GetComponent<LayoutElement>();
			}
			return mLayout;
		}
	}

	RectTransform mChildRect;
	RectTransform ChildRect
	{
		get
		{
			// Nothing is cached while there are no children, so a child added later is still
			// picked up.
			if( mChildRect == null && transform.childCount > 0)
			{
				mChildRect = transform.GetChild(0).GetComponent<RectTransform>();
			}
			return mChildRect;
		}
	}

	
	// Update is called once per frame
	void Update () {
		
		if( ChildRect == null || layout == null ) return;
		
		if( IsHeight )
		{
			layout.minHeight = ChildRect.sizeDelta.y + RegulationHEIGHT;
		}
		
		if( IsWidth )
		{
			layout.minWidth = ChildRect.sizeDelta.x + RegulationWIDTH;
		}
	}
}
