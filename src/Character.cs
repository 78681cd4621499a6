/*
 * Drives a layered character sprite. Awake copies the sprite list from the SpriteContainer on the
 * same object. The body renderer lives on this object and the face renderer on a child named
 * "face"; both are fetched on first use and cached. The alpha setters recolor to white with the
 * given alpha, and ChangeFace swaps the face sprite by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : MonoBehaviour
{
	private List<Sprite> mSprites;
	
	private SpriteRenderer mBodySpr;
	private SpriteRenderer BodySpr
	{
		get
		{
			if (mBodySpr == null)
			{
				mBodySpr =  GetComponent<SpriteRenderer>();
			}
			return mBodySpr;
		}
	}
	
	private SpriteRenderer mFaceSpr;
	private SpriteRenderer FaceSpr
	{
		get
		{
			if (mFaceSpr == null)
			{
				mFaceSpr = transform.FindChild("face").GetComponent<SpriteRenderer>();
			}
			return mFaceSpr;
		}
	}
	
	/// <summary>
	/// スプライト一覧を取得する
	/// </summary>
	private void Awake()
	{
		SpriteContainer container = GetComponent<SpriteContainer>();
		mSprites = new List<Sprite>(container.Sprites);
	}
	
	/// <summary>
	/// 全体の透明度を設定する
	/// </summary>
	/// <param name="alpha"></param>
	public void SetAlpha(float alpha)
	{
		SetBodyAlpha(alpha);
		SetFaceAlpha(alpha);
	}
	
	/// <summary>
	/// 顔の透明度を設定する
	/// </summary>
	/// <param name="alpha"></param>
	public void SetFaceAlpha(float alpha)
	{
		FaceSpr.color = new Color(1, 1, 1, alpha);
	}
	
	/// <summary>
	/// 本体の透明度を設定する
	/// </summary>
	/// <param name="alpha"></param>
	public void SetBodyAlpha(float alpha)
	{
		BodySpr.color = new Color(1, 1, 1, alpha);
	}
	
	/// <summary>
	/// 顔を変更する
	/// </summary>
	/// <param name="faceID"></param>
	public void ChangeFace(string faceID)
	{
		// Covers a call that arrives before Awake has filled the list.
		if (mSprites == null)
		{
			Awake();
		}
		Sprite sprite = mSprites.Find(a => a.name == "face_" + faceID);
		if (sprite == null)
		{
			// A missing face hides the whole character instead of keeping the old face; for
			// example, faceID "3" looks for a sprite named face_3.
			gameObject.SetActive(false);
			DebugCommon.ASSERT(false, "[顔の変更] その顔は存在しません。\nface_" + faceID);
			return;
		}
		FaceSpr.sprite = sprite;
	}
}
