/*
 * Passes a text's rect size to its LayoutElement as minimum width and height, capped at MaxX and
 * MaxY. Once a side reaches its cap, the ContentSizeFitter on that axis switches to MinSize and
 * the minimum is pinned to the cap.
 */
using UnityEngine;
using Core.Base;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(LayoutElement))]
[RequireComponent(typeof(Text))]
[RequireComponent(typeof(ContentSizeFitter))]
public class AutoTextLayoutElementMax : CachedMonoBehaviour 
{
	Text mText;
	LayoutElement mLayout;
	RectTransform mRect;
	ContentSizeFitter mContentSizeFitter;

	public float MaxX =500;
	public float MaxY =41;


	Text text
	{
		get
		{
			if (mText == null)
				mText = GetComponent<Text>(); 

			return mText;
		}
	}

	LayoutElement layout
	{
		get
		{
			if (mLayout == null)
				mLayout = this.GetComponent<LayoutElement>();

			return mLayout;
		}
	}
	RectTransform rectTransform
	{
		get
		{
			if (mRect == null) 
				mRect = GetComponent<RectTransform>();
			
			return mRect;
		}
	}
	ContentSizeFitter csf
	{
		get
		{
			if (mContentSizeFitter == null) 
				mContentSizeFitter = GetComponent<ContentSizeFitter>();
			
			return mContentSizeFitter;
		}
	}

	void Update ()
	{
		if (layout == null || text == null ) 
			return;
		
		// With MaxX 500, a rect 320 wide gives minWidth 320. One 620 wide gives minWidth 500 and
		// switches the horizontal fit mode, and no code here sets that mode back when the text
		// shrinks.
		if ( rectTransform.sizeDelta.x >= MaxX)
		{
			csf.horizontalFit = ContentSizeFitter.FitMode.MinSize;
			layout.minWidth = MaxX;
		}
		else
		{
			layout.minWidth = rectTransform.sizeDelta.x;
		}

		if ( rectTransform.sizeDelta.y >= MaxY)
		{
			csf.verticalFit = ContentSizeFitter.FitMode.MinSize;
			layout.minHeight = MaxY;
		}
		else
		{
			layout.minHeight = rectTransform.sizeDelta.y;
		}
	}
}
