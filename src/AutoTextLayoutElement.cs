/*
 * Each frame copies the RectTransform's sizeDelta into the LayoutElement's minimum width and
 * height, so the rect's current size is passed on to a parent layout group.
 */
using UnityEngine;
using Core.Base;
using UnityEngine.UI;

public class AutoTextLayoutElement : CachedMonoBehaviour 
{
	Text mText;
	LayoutElement mLayout;
	RectTransform mRect;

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

	void Update ()
	{
		// The Text only has to exist; its content is never read.
		if (layout == null || text == null ) 
			return;

		layout.minWidth = rectTransform.sizeDelta.x;
		layout.minHeight = rectTransform.sizeDelta.y;
	}
}
