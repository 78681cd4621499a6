/*
 * Each frame, scales a SpriteRenderer so that the sprite covers the current scene's canvas. It
 * computes again only when the canvas size has changed since the last fit.
 */
using UnityEngine;
using Core.Base;

public class SpriteSizeToCam : MonoBehaviour {
	
	/// <summary>
	/// Becomes true after the first completed fit and is never reset.
	/// </summary>
	public bool IsFitToScreen { get; private set; }
	
	const float delta_w = 640;
	const float delta_h = 1136;
	
	float last_w;
	float last_h;
	
	RectTransform CanvasRec;
	
	SpriteRenderer sprite;
	
	Vector2 SpriteSize;
	
	public bool uGUIFlg = false;
	
	/// <summary>
	/// Pixels taken off the sprite's width and height before fitting.
	/// </summary>
	public int SizeMargin = 0;

	// Use this for initialization
	void Start () 
	{
		sprite = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		SetImageSize();
	}
	
	public void SetImageSize()
	{

		SceneBase Scene = SceneManager.instance.getNowScene();
		
		if( Scene == null )
		{
			return;
		}
		
		if( CanvasRec == null )
		{
			CanvasRec = SceneManager.instance.getNowScene().UI.FindChild("Canvas").GetComponent<RectTransform>();
		}

		if( CanvasRec == null )
		{
			return;
		}
		
		if( sprite == null || sprite.sprite == null )
		{
			return;
		}
		
		// last_h holds the canvas width and last_w the height, each compared against the value it
		// was stored from.
		if( last_h == CanvasRec.sizeDelta.x && last_w == CanvasRec.sizeDelta.y )
		{
			return;
		}
		
		
		// Prevents division by zero in the ratios below.
		if( CanvasRec.sizeDelta.x == 0 || CanvasRec.sizeDelta.y == 0 )
		{
			return;
		}
		
		last_h = CanvasRec.sizeDelta.x;
		last_w = CanvasRec.sizeDelta.y;
		
		IsFitToScreen = true;
		
		Vector2 origWH = new Vector2(sprite.sprite.rect.width, sprite.sprite.rect.height);
		
		SpriteSize = new Vector2(0, 0);
		// Scale that would stretch the sprite, less the margin, to 640×1136; a 640×1136 sprite
		// with margin 0 gives (1, 1).
		SpriteSize.x = delta_w/((origWH.x - SizeMargin));
		SpriteSize.y = delta_h/((origWH.y - SizeMargin));

		Vector2 ratio = new Vector2(0, 0);
		ratio.x = delta_w / CanvasRec.sizeDelta.x;
		ratio.y = delta_h / CanvasRec.sizeDelta.y;

		float minRatio = Mathf.Min(ratio.x, ratio.y);
		float invRatio = 1f / minRatio;
		
		// The larger axis is used so the sprite covers the canvas. With the sprite above and a
		// 640×1280 canvas, the result is 1.127 on both axes.
		float max = Mathf.Max(invRatio * (float)SpriteSize.x, invRatio * (float)SpriteSize.y);
		
		// uGUIFlg multiplies the scale by 100.
		Vector3 scale = new Vector3(max * (uGUIFlg == false ? 1 : 100), max * (uGUIFlg == false ? 1 : 100), 1);
		
		gameObject.transform.localScale = scale;
	}
}
