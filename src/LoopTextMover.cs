/*
 * Scrolls text leftwards as a looping ticker: Start pins the element's left edge to the parent's
 * right-middle, and Update moves it left at Speed units per second, restarting once it has
 * travelled its own width plus the canvas width.
 */
using UnityEngine;
using Core.Base;
using UnityEngine.UI;

public class LoopTextMover : CachedMonoBehaviour 
{
	public float Speed = 10 *12;
	float pos;
	float max;
	RectTransform mainScene;

	// Use this for initialization
	void Start ()
	{
		cachedRectTransform.anchorMax = new Vector2( 1, 0.5f);
		cachedRectTransform.anchorMin = new Vector2( 1, 0.5f);
		cachedRectTransform.pivot = new Vector2( 0, 0.5f);
		cachedRectTransform.anchoredPosition = Vector2.zero;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The canvas lookup waits while the scene manager reports a change.
		if( mainScene== null)
		{
			if( SceneManager.instance.IsChange) return;
			mainScene = SceneManager.instance.getNowScene().UICanvas.GetComponent<RectTransform>();
		}

		max = cachedRectTransform.sizeDelta.x + mainScene.sizeDelta.x;

		pos += Speed * Time.deltaTime;
		
		if( pos > max)
		{
			pos = 0;
		}

		SetPos( -pos);
	}
	
	private void SetPos( float value)
	{
		cachedRectTransform.anchoredPosition = new Vector2( value, 0);
	}
	
	public void SetText( string text)
	{
		GetComponent<Text>().text = text;
	}
}
