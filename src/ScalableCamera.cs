using UnityEngine;

/// <summary>
/// メインカメラ. ScalableCamera3Dの描画領域に、シーンのゲームメインの大きさ (画面1ピクセルあたりのワールドの大きさ) で写す.
/// </summary>
public class ScalableCamera : ScalableCamera3D
{
	/// <summary>
	/// シーン切り替え後に呼ばれ、止めていたカメラを再開する. w, h: 640x1136 の画面の1ピクセルが写すワールドの幅と高さ.
	/// </summary>
	public void SetMainCameraScale(float w, float h)
	{
		Camera cam = GetComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = manualHeight * h / 2f;
		cam.enabled = true;
	}
}
