/*
 * Once, at Start, scales this Image evenly by the canvas width over 640, but only when the canvas
 * is wider than 640. For example, a 720-wide canvas gives scale 1.125. If there is no scene,
 * sprite or canvas at Start, nothing is scaled later.
 */
using UnityEngine;
using UnityEngine.UI;

public class FitUIToCanvas : MonoBehaviour
{
	const float DefSizeX = 640;
	const float DefSizeY = 1136;

	const float delta_w = 640;
	const float delta_h = 1136;

	private Image img;
	private RectTransform recTR;
	private RectTransform CanvasRec;

	void Start()
	{
		recTR = this.gameObject.GetComponent<RectTransform>();
		img = this.gameObject.GetComponent<Image>();
		// Runs only here, so later canvas resizes are not followed.
		Fit();
	}

	//Canvasサイズに合わせて scaleを調整 .
	private void Fit () {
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


			float scale = 1;
			if( CanvasRec.sizeDelta.x > DefSizeX )
			{
				scale = CanvasRec.sizeDelta.x / DefSizeX;
			}

			recTR.localScale = new Vector2(scale, scale);
		}
	}
}
