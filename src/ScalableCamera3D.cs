/*
 * Letterboxes or pillarboxes a camera so its viewport keeps the manualWidth:manualHeight aspect on
 * any screen, recomputing the normalized rect every frame so resolution or orientation changes are
 * picked up.
 */
using UnityEngine;

/// <summary>
/// Scalable camera3d.
/// 指定のアスペクト比に合わせてカメラの描画領域を調整する
/// </summary>
public class ScalableCamera3D : MonoBehaviour {
	private Camera ex_camera;                //カメラ
	public float manualWidth = 640f;         //画面領域（横幅）
	public float manualHeight = 1136f;       //画面領域（高さ）
	
	/// <summary>
	/// 開始
	/// </summary>
	void Awake()
	{
		ex_camera = GetComponent<Camera>();
		ex_camera.backgroundColor = Color.black;
	}
	
	/// <summary>
	/// 開始
	/// </summary>
	void Start () {
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update () {
		Rect rect = calcAspect(manualWidth, manualHeight);
		ex_camera.rect = rect;
	}
	
	/// <summary>
	/// アスペクト比取得
	/// </summary>
	/// <returns>The aspect.</returns>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	public Rect calcAspect(float width, float height)
	{
		float targetAspect = width/height;                     // 目的のアスペクト比
		float screenAspect = (float)Screen.width/(float)Screen.height;  // デバイスのアスペクト
		float differenceInAspect = screenAspect/targetAspect;
		
		Rect rect = new Rect(0f, 0f, 1f, 1f);
		// With the 640x1136 default, a 1125x2436 screen gives a ratio of about 0.82, so height
		// becomes 0.82 with y 0.09; a 768x1024 screen gives about 1.33, so width is about 0.75
		// with x about 0.12.
		if (1f > differenceInAspect ) {  
			// このデバイスの画面はターゲットの比率より縦長なので高さを縮める
			rect.x = 0f;
			rect.y = (1f - differenceInAspect) / 2f;
			rect.width = 1f;
			rect.height = differenceInAspect;
		} else {
			// このデバイスの画面はターゲットの比率より横長なので幅を縮める
			float val = 1f / differenceInAspect;     
			rect.x = (1f- val) / 2f;
			rect.y = 0f;
			rect.width = val;
			rect.height = 1f;
		}

		return rect;
	}
}
