/*
 * Sweeps a filled parent Image from empty to full: each frame NowPosition grows by MoveSpeed per
 * second, sets the parent's fillAmount, and moves this RectTransform's anchors to the same
 * fraction, keeping the particle on until the sweep ends.
 */
using UnityEngine;

public class ImageFadeAnimation : MonoBehaviour {

	public float MoveSpeed = 1.0f;
	public float NowPosition = 0;

	public ParticleSetEndColor particle;

	RectTransform myRect;

	void Start()
	{
		myRect = this.GetComponent<RectTransform>();
	}

	private UnityEngine.UI.Image mParamentImage;
	private UnityEngine.UI.Image ParamentImage
	{
		get
		{
			if (mParamentImage == null)
			{
				mParamentImage = this.transform.parent.GetComponent<UnityEngine.UI.Image>();
			}
			return mParamentImage;
		}
	}


	public bool IsEnd
	{
		get
		{
			return NowPosition >= 1.0f;
		}
	}



	void Update () {
		// The component disables itself unless the parent Image is Filled with vertical or
		// horizontal fill.
		if   ( ParamentImage == null
			  || ParamentImage.type != UnityEngine.UI.Image.Type.Filled
			  || (ParamentImage.fillMethod != UnityEngine.UI.Image.FillMethod.Vertical
			  &&  ParamentImage.fillMethod != UnityEngine.UI.Image.FillMethod.Horizontal)){
			this.enabled = false;
			return;
		}
		// A floor of 0.01 per second caps the sweep at 100 seconds; a MoveSpeed of 0.5 takes 2
		// seconds.
		if (MoveSpeed < 0.01f)
		{
			MoveSpeed = 0.01f;
		}

		if (NowPosition < 1.0f){
			NowPosition += MoveSpeed * Time.deltaTime;

			ParamentImage.fillAmount = Mathf.Clamp01(NowPosition);
			myRect.anchorMin = new Vector2(NowPosition,0.0f);
			myRect.anchorMax = new Vector2(NowPosition,1.0f);
			myRect.anchoredPosition = new Vector2(0.0f,0.0f);

			particle.IsUse = true;
		}else{
			particle.IsUse = false;
		}
	}
}
