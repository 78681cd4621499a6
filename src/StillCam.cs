/*
 * Makes its camera render into a RenderTexture sized 640×1136 times RenderTextureScale, replacing
 * the texture whenever the scale changes and releasing it when destroyed. Start also sets an
 * orthographic projection and fixed clip planes.
 */
using UnityEngine;


[RequireComponent(typeof(Camera))]
public class StillCam : MonoBehaviour {

	Camera thisCamera;
	[HideInInspector]
	public RenderTexture rt;
	public float RenderTextureScale = 1f;	

	void Awake ()
	{
		thisCamera = GetComponent<Camera>();
	}
	// Use this for initialization
	void Start () {

		gameObject.transform.localScale = new Vector3 (1f,1f,1f);
		thisCamera.orthographic = true;
		thisCamera.nearClipPlane = 0.3f;
		thisCamera.farClipPlane = 5000f;

	}
	
	void OnDestroy () {
		if(null != rt){
			if(thisCamera != null && thisCamera.targetTexture == rt){
				thisCamera.targetTexture = null;
			}
			rt.Release();
			Destroy(rt);
			rt = null;
		}
	}

	// Update is called once per frame
	void Update () {
		// The target size is checked every frame; RenderTextureScale 0.5 gives 320×568. Any
		// mismatch destroys the current texture and assigns a new one with a 24-bit depth buffer.
		int x = (int)(640 * RenderTextureScale);
		int y = (int)(1136 * RenderTextureScale);
		
		if(rt == null || rt.width!=x || rt.height!=y){
			if(null != rt){
				Destroy(rt);
				rt = null;
			}
			rt = new RenderTexture((int)(640 * RenderTextureScale), (int)(1136 * RenderTextureScale), 24);
			thisCamera.targetTexture = rt;
		}
		
	}
}
