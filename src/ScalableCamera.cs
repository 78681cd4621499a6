using UnityEngine;

/// <summary>
/// メインカメラ. ScalableCamera3Dの描画領域をシーンのゲームメインの大きさに縮める.
/// </summary>
public class ScalableCamera : ScalableCamera3D
{
	private float mScaleW = 1f;
	private float mScaleH = 1f;

	/// <summary>
	/// シーン切り替え後に呼ばれ、止めていたカメラを再開する.
	/// </summary>
	public void SetMainCameraScale(float w, float h)
	{
		mScaleW = w;
		mScaleH = h;
		GetComponent<Camera>().enabled = true;
	}

	void LateUpdate()
	{
		Rect rect = calcAspect(manualWidth, manualHeight);
		rect.x += rect.width * (1f - mScaleW) / 2f;
		rect.y += rect.height * (1f - mScaleH) / 2f;
		rect.width *= mScaleW;
		rect.height *= mScaleH;
		GetComponent<Camera>().rect = rect;
	}
}
