/*
 * Each frame, resizes this Image to keep the 640×1136 aspect while covering the current scene's
 * canvas. For a 640×1280 canvas the ratios are 1 and 0.8875. The smaller one gives a factor of
 * 1/0.8875 ≈ 1.127, so the size becomes about 721×1280.
 */
using UnityEngine;
using UnityEngine.UI;

public class FitUIBG : MonoBehaviour {
	
	const float delta_w = 640;
	const float delta_h = 1136;

	private Image img;
	private RectTransform recTR;
	
	private RectTransform CanvasRec;

	// Use this for initialization
	void Start () {
		recTR = this.gameObject.GetComponent<RectTransform>();
		img = this.gameObject.GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
		// Waits for a current scene, since the canvas is found through it.
		if( SceneManager.instance.getNowScene() == null )
		{
			return;
		}
		
		if( img != null && img.sprite != null)
		{
			if( CanvasRec == null )
			{
				CanvasRec = SceneManager.instance.getNowScene().UI.FindChild("Canvas").GetComponent<RectTransform>();
			}

			if( CanvasRec == null )
			{
				return;
			}
			Vector2 ratio = new Vector2(0, 0);
			ratio.x = delta_w / CanvasRec.sizeDelta.x;
			ratio.y = delta_h / CanvasRec.sizeDelta.y;
			
			float minRatio = Mathf.Min(ratio.x, ratio.y);
			float invRatio = 1f / minRatio;
			
			recTR.sizeDelta = new Vector2(delta_w*invRatio, delta_h*invRatio);
		}
	}
}
