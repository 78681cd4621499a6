/*
 * Adds a click listener in Start that plays the configured effect once, without looping and at
 * full volume, through the sound manager singleton.
 */
using Core.Base;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// SEを鳴らすボタンをつくるComponent.
/// </summary>
[RequireComponent(typeof(Button))]
public class SoundButton : MonoBehaviour
{

	/// <summary>
	/// 再生するSE.
	/// </summary>
	public SEID PlaySe = SEID.BUTTON_OK;

	/// <summary>
	/// スタート.
	/// </summary>
	private void Start()
	{
		// ボタンが押下された時のイベント.
		UnityAction clickAction = () =>
		{
			MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(PlaySe, false, 0, 1f);
		};

		Button btn = GetComponent<Button>();
		btn.onClick.AddListener(clickAction);
	}

}
