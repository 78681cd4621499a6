/*
 * Extends ScrollRect so the vertical scrollbar handle stays hidden except while the user scrolls.
 * The handle fades to half alpha when a drag starts. It fades back out once the drag has ended and
 * vertical velocity falls below 10.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FadeScrollRect : ScrollRect
{
	Image mScrollHandleImage;
	/// <summary>
	/// Set by a drag and cleared after the fade-out, so the fade-out starts only once per scroll.
	/// </summary>
	bool isScrollFlag = false;
	bool isDragFlag   = false;

	protected override void Start(){
		base.Start();
		mScrollHandleImage = verticalScrollbar.gameObject.GetComponentInChildren<Image>();
		// Zero duration hides the handle at once.
		mScrollHandleImage.CrossFadeAlpha(0f, 0f, true);
	}

	// Update is called once per frame
	void Update () {
		 // 値が少ないってことはほぼスクロールし終わってる状態
		if (Mathf.Abs(velocity.y) < 10 && !isDragFlag && isScrollFlag) {
			mScrollHandleImage.CrossFadeAlpha(0f, 0.25f, true);
			isScrollFlag = false;
		}
	}

	public override void OnBeginDrag(PointerEventData eventData) {
		base.OnBeginDrag(eventData);
		isDragFlag = true;
		isScrollFlag = true;
		mScrollHandleImage.CrossFadeAlpha(0.5f, 0.25f, true);
	}

	public override void OnEndDrag(PointerEventData eventData) {
		base.OnEndDrag(eventData);
		isDragFlag = false;
	}
}
