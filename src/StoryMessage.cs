/*
 * Displays one story message row; Awake caches the face, name and message elements by child path
 * for Set to fill.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StoryMessage : MonoBehaviour
{
	private Image faceImage;
	private Text NameText;
	private Text MessageText;

	private void Awake()
	{
		faceImage = transform.FindChild("Face/Mask/Image").GetComponent<Image>();
		NameText = transform.FindChild("Name").GetComponent<Text>();
		MessageText = transform.FindChild("Message").GetComponent<Text>();
	}

	/// <summary>
	/// Relies on the references cached in Awake.
	/// </summary>
	public void Set(Sprite face, string name, string message)
	{
		faceImage.sprite = face;
		NameText.text = name;
		MessageText.text = message;
	}
}
