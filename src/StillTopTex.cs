/*
 * Each frame, sizes its RectTransform to a 640×1136 area scaled to cover the parent canvas, pinned
 * at top centre.
 */
using UnityEngine;

public class StillTopTex : MonoBehaviour {

	RectTransform trs;

	// Use this for initialization
	void Start () {

		trs = GetComponent<RectTransform>();
	
	}
	
	// Update is called once per frame
	void Update () {

		Canvas canvas = GetComponentInParent<Canvas>();
		RectTransform canvasRectTransform = canvas.GetComponent<RectTransform>();
		
		float baseWidth 	= 640;
		float baseHeight	= 1136;
		
		Vector2 adjustSize 	= new Vector2();
		
		// The scale is the larger canvas-to-base ratio. A 1000×1136 canvas gives base ratios 0.64
		// and 1, so the minimum is 0.64 and the scale is 1.5625. The rect becomes 1000×1775 and
		// overflows downward.
		adjustSize.x 		= baseWidth / (float)canvasRectTransform.sizeDelta.x;
		adjustSize.y 		= baseHeight / (float)canvasRectTransform.sizeDelta.y;
		
		float adjustBaseSize	= Mathf.Min(adjustSize.x, adjustSize.y);
		float adjustSizeScale	= 1 / adjustBaseSize;
		
		Vector3 targetSize = new Vector3(adjustSizeScale * baseWidth, adjustSizeScale * baseHeight, 1);
		
		trs.anchorMin 			= new Vector2(0.5f,1f);
		trs.anchorMax 			= new Vector2(0.5f,1f);
		trs.pivot	 			= new Vector2(0.5f,1f);
		trs.sizeDelta 			= new Vector2(targetSize.x,targetSize.y);
		trs.anchoredPosition	= Vector3.zero;
	
	}
}
