/*
 * Toggles StillManager's play state, then shows PlayImage on this object's Image while paused and
 * PauseImage while playing.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Scene;

public class ChangePauseState : MonoBehaviour
{
	public Sprite PlayImage;
	public Sprite PauseImage;

	private Image image;

	// Use this for initialization
	void Start ()
	{
		image = GetComponent<Image> ();
	}

	public void ChangeState() {
		// The state is flipped first, so the IsPause check below reads the new value.
		StillManager.instance.ChangePlayState ();
		if (StillManager.instance.IsPause) {
			image.sprite = PlayImage;
		} else {
			image.sprite = PauseImage;
		}
	}
}
