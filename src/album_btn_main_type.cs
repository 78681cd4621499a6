using UnityEngine;
using UnityEngine.UI;

public class album_btn_main_type : MonoBehaviour 
{

	// Use this for initialization
	private void Start ()
	{
	}

	/// <summary>
	/// Called when [click].
	/// </summary>
	public void OnClick()
	{
	}

	/// <summary>
	/// Sets the image.
	/// </summary>
	/// <param name="image">Image.</param>
	public void SetImage (Sprite image)
	{
		Image thumbnail = transform.GetComponent<Image> ();
		thumbnail.sprite = image;
	}
}
