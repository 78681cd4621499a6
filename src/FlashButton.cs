/*
 * Adds an animated highlight to a UI button. Create instantiates the prefab for the chosen Type as
 * the button's first child, and Init configures it from the button's Image. For GLOSS, Init copies
 * the button's sprite, tilts a child "gloss" image and installs UpdateGLOSS, which Update runs
 * every frame as a 3.5-second loop of fade-in, sweep and fade-out. With Variable set, nothing
 * animates until ReSetGLOSSAct installs UpdateGLOSS_Variable with custom timings. OnDisable resets
 * the timer and hides the highlight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FlashButton : MonoBehaviour
{
	public const float TOTAL_TIME = 3.5f;
	public const float FADE_TIME = 0.2f;
	public const float GLOSS_TIME = 0.4f;


	#region MEMBER

	public enum Type { SHINE, KIRA, GLOSS, DEFAULT = GLOSS };
	Action mUpdateAction;
	Image mFlashImage;
	float mFlashMax;
	float mFlashTimer;
	float mFlashMoveW;

	public float m_TOTAL_TIME = 3.5f;
	public float m_FADE_TIME = 0.2f;
	public float m_GLOSS_TIME = 0.4f;
	
	#endregion


	/// <summary>
	/// 生成
	/// </summary>
	public static FlashButton Create(Transform button, Type type = Type.GLOSS, float flashMax = -1f,bool Variable = false )
	{
		// Without an Image on the button there is no sprite to copy, so Create returns null and
		// spawns nothing.
		var rend = button.GetComponent<Image>();
		if ( rend == null )
		{
			return null;
		}

		string path;
		switch ( type )
		{
		case Type.SHINE: path = "Prefab/CommonUI/FlashButton"; break;
		case Type.KIRA: path = "Prefab/CommonUI/FlashButtonKira"; break;
		case Type.GLOSS: path = "Prefab/CommonUI/FlashButtonGloss"; break;
		default: path = "Prefab/CommonUI/FlashButtonGloss"; break;
		}

		var obj = Instantiate( Resources.Load( path )) as GameObject;
		obj.transform.SetParent( button, false );
		// Sibling index 0 makes the highlight the first child, so it is drawn before the button's
		// other children.
		obj.transform.SetSiblingIndex( 0 );

		var anim = obj.GetComponent<FlashButton>();
		anim.Init( type, rend, flashMax ,Variable);
		return anim;
	}

	
	void Init(Type type, Image buttonImage, float flashMax = -1f,bool Variable = false )
	{
		switch ( type )
		{
		case Type.SHINE:
		case Type.KIRA:
			// SHINE and KIRA leave mUpdateAction null, so Update drives no animation for them.
			break;
		
		case Type.GLOSS:
			if(!Variable){
				mUpdateAction = UpdateGLOSS;
			}
			var img = GetComponent<Image>();
			img.sprite = buttonImage.sprite;
			img.type = buttonImage.type;

			var rect = buttonImage.rectTransform.rect;
			mFlashImage = transform.Find( "gloss" ).GetComponent<Image>();
			mFlashImage.transform.localRotation = Quaternion.Euler( 0f, 0f, -15f );
			mFlashImage.color = Color.clear;

			// The sweep distance is the width plus the horizontal shift that the 15-degree tilt
			// adds across the height: a 300x100 button gives 300 + 100 × 0.268 ≈ 326.8.
			mFlashMoveW = rect.width + rect.height * Mathf.Tan( 15f * Mathf.Deg2Rad );
			mFlashMax = 0.9f;
		
			var size = mFlashImage.rectTransform.sizeDelta;
			size.x = 200f + rect.height;
			size.y = rect.height * 30f;
			mFlashImage.rectTransform.sizeDelta = size;
			break;

		}

		// A negative flashMax keeps the default, which is 0.9 for GLOSS and 0 for the other types.
		if ( flashMax >= 0f )
		{
			mFlashMax = flashMax;
		}	
	}

	public void ReSetGLOSSAct(float m_TOTAL_TIME = 3.5f , float m_FADE_TIME = 0.2f ,float m_GLOSS_TIME = 0.4f)
	{
		// This replaces any action Init installed, and it needs a prior GLOSS Init because the
		// variable update moves the gloss image found there.
		mUpdateAction = UpdateGLOSS_Variable;
		this.m_TOTAL_TIME = m_TOTAL_TIME;
		this.m_FADE_TIME = m_FADE_TIME;
		this.m_GLOSS_TIME = m_GLOSS_TIME;
	}
	
	public void SetActive( bool active )
	{
		gameObject.SetActive( active );
	}

	

	void OnDisable()
	{
		// Resetting here makes each re-enable restart from the fade-in with the highlight
		// invisible.
		mFlashTimer = 0f;
		if ( mFlashImage ) mFlashImage.color = Color.clear;
	}

	void Update()
	{
		if ( mUpdateAction != null ) mUpdateAction();
	}

	void UpdateSHINE()
	{
		mFlashTimer += Time.deltaTime / 2.6f;
		if ( mFlashTimer >= 1f ) mFlashTimer = 0f;

		float sin = Mathf.Sin( 2f * Mathf.PI * mFlashTimer );
		if ( sin < 0f ) sin = 0f;

		mFlashImage.color = new Color( 0.7f, 1f, 1f, sin * mFlashMax );

	}
	void UpdateGLOSS()
	{
		mFlashTimer += Time.deltaTime;
		// With the constants, the timeline runs as follows: 0 to 0.2 fades in at x 0, 0.2 to 0.6
		// sweeps, 0.6 to 0.8 fades out at mFlashMoveW, and the highlight stays hidden until the
		// timer passes 3.5 and wraps.
		if ( mFlashTimer > TOTAL_TIME ) mFlashTimer = 0f;
		if ( mFlashTimer < 0.8f ) {
			mFlashImage.gameObject.SetActive( true );

			float alpha = 1f;
			var pos = mFlashImage.rectTransform.anchoredPosition;
			if ( mFlashTimer < FADE_TIME )//0.2
			{
				//フェード開始
				float p = mFlashTimer / FADE_TIME;
				alpha = p;
				pos.x = 0f;
			}
			else if ( mFlashTimer < FADE_TIME + GLOSS_TIME )
			{
				//流れてきて
				float p = ( mFlashTimer - FADE_TIME ) / GLOSS_TIME;
				alpha = 1f;
				// This is cosine easing: at p = 0.5 the factor is 0.5, so the stripe sits halfway
				// along mFlashMoveW and moves slowest at both ends.
				pos.x = ( Mathf.Cos( p * Mathf.PI ) * -0.5f + 0.5f ) * mFlashMoveW;
			}
			else if ( mFlashTimer < FADE_TIME + GLOSS_TIME + FADE_TIME )
			{
				//フェードアウト
				float p = ( mFlashTimer - ( FADE_TIME + GLOSS_TIME ) ) / FADE_TIME;
				alpha = 1f - p;
				pos.x = mFlashMoveW;
			}

			mFlashImage.rectTransform.anchoredPosition = pos;
			mFlashImage.color = new Color( 1f, 1f, 1f, alpha * mFlashMax );
		}
		else {
			mFlashImage.gameObject.SetActive( false );
		}

	}
	void UpdateGLOSS_Variable()
	{
		mFlashTimer += Time.deltaTime;
		if ( mFlashTimer > m_TOTAL_TIME ) mFlashTimer = 0f;
		// The visible span here is computed from the fields, and with the default values it equals
		// UpdateGLOSS's fixed 0.8.
		if ( mFlashTimer < m_FADE_TIME + m_GLOSS_TIME + m_FADE_TIME) {
			mFlashImage.gameObject.SetActive( true );

			float alpha = 1f;
			var pos = mFlashImage.rectTransform.anchoredPosition;
			if ( mFlashTimer < m_FADE_TIME )
			{
				//フェード開始
				float p = mFlashTimer / m_FADE_TIME;
				alpha = p;
				pos.x = 0f;
			}
			else if ( mFlashTimer < m_FADE_TIME + m_GLOSS_TIME )
			{
				//流れてきて
				float p = ( mFlashTimer - m_FADE_TIME ) / m_GLOSS_TIME;
				alpha = 1f;
				pos.x = ( Mathf.Cos( p * Mathf.PI ) * -0.5f + 0.5f ) * mFlashMoveW;
			}
			else if ( mFlashTimer < m_FADE_TIME + m_GLOSS_TIME + m_FADE_TIME )
			{
				//フェードアウト
				float p = ( mFlashTimer - ( m_FADE_TIME + m_GLOSS_TIME ) ) / m_FADE_TIME;
				alpha = 1f - p;
				pos.x = mFlashMoveW;
			}

			mFlashImage.rectTransform.anchoredPosition = pos;
			mFlashImage.color = new Color( 1f, 1f, 1f, alpha * mFlashMax );
		}
		else {
			mFlashImage.gameObject.SetActive( false );
		}		
	}
}
