/*
 * On click, calls MoveHeader and MoveBottom on the shared header and bottom UI, then places a copy
 * of FullScreenPrefab under MainBase at the origin showing the Still sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class album_btn_fullscreen : MonoBehaviour
{
	public GameObject FullScreenPrefab;
	public Sprite Still;


	// Use this for initialization
	private void Start ()
	{
	
	}

	public void OnClick()
	{
		UIHeader UIhead = GameObject.Find("UIHeader(Clone)").GetComponent<UIHeader>();
		UIBottom UIfoot = GameObject.Find("UIBottom(Clone)").GetComponent<UIBottom>();
		
		UIhead.MoveHeader();
		UIfoot.MoveBottom();

		GameObject MainBase = GameObject.Find("MainBase").gameObject;
		GameObject AlbumSprite = GameObject.Instantiate(FullScreenPrefab) as GameObject;

		// SetParent keeps the world position here, so scale and local position are reset right
		// after.
		AlbumSprite.transform.SetParent(MainBase.transform);
		AlbumSprite.transform.localScale = new Vector3(1,1,1);
		AlbumSprite.transform.localPosition = new Vector3(0,0,0);
		AlbumSprite.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
		AlbumSprite.transform.GetComponent<Image>().sprite = Still;
	}
}
