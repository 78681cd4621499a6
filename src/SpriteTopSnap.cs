/*
 * Each frame, moves the sprite vertically using its current localScale.y so that scaling does not
 * leave it centered. It shifts down by half the added height, scaled by 0.01. For a 1136-pixel
 * sprite at scale 1.2, this gives (568 − 681.6) × 0.01 = −1.136.
 */
using UnityEngine;
using Core.Base;

// この単体コンポーネントは使用厳禁。
// SpriteSizeToCamのupdateより更に下に送る。

public class SpriteTopSnap : MonoBehaviour {

	const float delta_w = 640;
	const float delta_h = 1136;
	RectTransform CanvasRec;

	SpriteRenderer sprite;

	Vector2 SpriteSize;

	// Use this for initialization
	void Start () {

		sprite = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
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

		// Reads the scale set elsewhere, so the result is only correct after that scale is updated
		// in the same frame.
		float ratio = gameObject.transform.localScale.y;

		float spriteHeight = sprite.sprite.rect.height * ratio;

		float topPos = (sprite.sprite.rect.height / 2) ;

		float pos_y = (topPos - (spriteHeight / 2)) * 0.01f;

		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, pos_y , gameObject.transform.localPosition.z);
	}
}
