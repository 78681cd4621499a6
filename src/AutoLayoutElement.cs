/*
 * Each frame sets the LayoutElement's minimum width and height to the pixel size of the Image's
 * sprite, so layout groups reserve the sprite's native size; a missing component or sprite skips
 * the update.
 */
using UnityEngine;
using Core.Base;
using UnityEngine.UI;

public class AutoLayoutElement : CachedMonoBehaviour 
{
	Image mImage;
	LayoutElement mLayout;

	Image image
	{
		get
		{
			if (mImage == null)
				mImage = GetComponent<Image>();

			return mImage;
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

	void Update ()
	{
		if (layout == null || image == null || image.sprite == null) 
			return;

		layout.minWidth = image.sprite.rect.width;
		layout.minHeight = image.sprite.rect.height;
	}
}
