/*
 * Sets up a UI canvas on its object, then removes itself. It adds any missing RectTransform,
 * Canvas, CanvasScaler and GraphicRaycaster. The canvas renders through the camera tagged
 * UICamera, and the scaler expands from a 640×1136 reference. Then it puts the object and all its
 * descendants on layer 5, skipping objects that have a ParticleSystem.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UICommon : MonoBehaviour {

	public RectTransform rectTransform { get; private set; }
	public Canvas canvas { get; private set; }
	public CanvasScaler canvasScaler { get; private set; }
	public GraphicRaycaster graphicRaycaster { get; private set; }

	// Use this for initialization
	void Start () {
	
		rectTransform = this.gameObject.GetComponent<RectTransform>();
		if( rectTransform == null )
		{
			rectTransform = this.gameObject.AddComponent<RectTransform>();
		}

		canvas = this.gameObject.GetComponent<Canvas>();
		if( canvas == null )
		{
			canvas = this.gameObject.AddComponent<Canvas>();
		}
		
		//--------
		GameObject GuiCam = GameObject.FindGameObjectWithTag("UICamera");
		// Requires an object tagged UICamera; without one, GuiCam is null and this call fails.
		Camera cam = GuiCam.GetComponent<Camera>();

		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = cam;
		
		//--------
		canvasScaler = this.gameObject.GetComponent<UnityEngine.UI.CanvasScaler>();
		if( canvasScaler == null )
		{
			canvasScaler = this.gameObject.AddComponent<UnityEngine.UI.CanvasScaler>();
		}

		canvasScaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize;
		canvasScaler.referenceResolution = new Vector2( 640, 1136 );
		// Expand scales down until both reference dimensions fit, so extra screen space shows up
		// as a larger canvas on one axis.
		canvasScaler.screenMatchMode = UnityEngine.UI.CanvasScaler.ScreenMatchMode.Expand;
		
		//--------
		graphicRaycaster = this.gameObject.GetComponent<UnityEngine.UI.GraphicRaycaster>();
		if( graphicRaycaster == null )
		{
			graphicRaycaster = this.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
		}

		SetChildLayer(this.gameObject.transform);

		// After setup the component destroys itself, so its properties cannot be read later.
		Destroy ( this);
	}

	void SetChildLayer(Transform root)
	{
		//エフェクトは除外
		ParticleSystem p = root.gameObject.transform.GetComponent<ParticleSystem>();
		// Only the particle object itself keeps its layer; its children are still visited and
		// changed.
		if( p == null )
		{
			root.gameObject.layer = 5;//UI
		}
		
		for( var i = root.childCount - 1; i >= 0; --i ) 
		{
			SetChildLayer( root.GetChild(i) );
		}
	}
}
