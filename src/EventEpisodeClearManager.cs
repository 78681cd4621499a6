/*
 * Shows the episode clear screen for the event's main character. Start reads the clear type, then
 * SceneInit wires the button, picks the background and waits for the scene change to finish. A
 * happy clear then plays the two effect animations; a normal one destroys them. TouchFlg blocks
 * the button until that is done, and the first tap after it plays a sound, relocks, records the
 * clear and returns to the event top.
 */
using System;
using System.Collections;
using Core.Base;
using Core.Sound;
using UnityEngine;
using UnityEngine.UI;

public class EventEpisodeClearManager : MonoBehaviour
{
	private enum EPISODE_BUTTON
	{
		TAP,
		NUM
	}

	private enum EFFECT
	{
		OVER,
		UNDER,
		NUM
	}

	private const float m_wait_frame = 0.3f;

	private bool TouchFlg = true;

	public Button[] _ui_button;

	public Sprite[] _normal_clear_image;

	public Sprite[] _happy_clear_image;

	public Image _clear_bg;

	public GameObject _happy_clear_string;

	public EventImageFadeAnimation[] _effect;

	public GameObject _normal_clear_string;

	private int ClearType;

	private bool m_HEFlag;

	private void Start()
	{
		ClearType = CachedMonoSingleton<EventManager>.instance.GetEpisodeClearType();
		StartCoroutine(SceneInit());
	}

	private IEnumerator SceneInit()
	{
		TouchFlg = true;
		SettingButtonAction();
		LoadBG();
		while (CachedMonoSingleton<SceneManager>.instance.IsChange)
		{
			yield return null;
		}
		CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
		if (m_HEFlag)
		{
			StartCoroutine(StartClearAnimation());
			UnityEngine.Object.Destroy(_normal_clear_string);
			yield break;
		}
		for (int i = 0; i < _effect.Length; i++)
		{
			UnityEngine.Object.Destroy(_effect[i].gameObject);
		}
		UnityEngine.Object.Destroy(_happy_clear_string);
		TouchFlg = false;
	}

	private void LoadBG()
	{
		Sprite sprite = null;
		// Character IDs start at 1, so ID 1 selects index 0 of both sprite arrays.
		int mainCharacterID = CachedMonoSingleton<EventManager>.instance.GetMainCharacterID() - 1;
		m_HEFlag = false;
		// Type 1 is a normal clear, 2 a happy one that sets m_HEFlag; 0 or any other value leaves
		// the sprite null.
		switch (ClearType)
		{
		case 1:
			sprite = _normal_clear_image[mainCharacterID];
			_normal_clear_string.SetActive(value: true);
			break;
		case 2:
			sprite = _happy_clear_image[mainCharacterID];
			_happy_clear_string.SetActive(value: true);
			m_HEFlag = true;
			break;
		case 0:
			Debug.Assert(condition: false, "エピソードがクリアされていません。");
			break;
		}
		_clear_bg.sprite = sprite;
		_clear_bg.gameObject.AddComponent<StillTopTex>();
		_clear_bg.gameObject.SetActive(value: true);
	}

	private void SettingButtonAction()
	{
		_ui_button[0].onClick.AddListener(delegate
		{
			if (!TouchFlg)
			{
				MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);
				TouchFlg = true;
				CachedMonoSingleton<EventManager>.instance.EpisodeClear();
				CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventTop();
			}
		});
	}

	private IEnumerator StartClearAnimation()
	{
		yield return new WaitForSeconds(0.3f);
		_effect[0].gameObject.SetActive(value: true);
		_effect[0].SetUse(true);
		// SetUse(true) makes IsEnd true and the effect's Update clears it when its fill completes,
		// so effect 1 starts only after effect 0 finishes.
		while (_effect[0].IsEnd)
		{
			yield return null;
		}
		_effect[1].gameObject.SetActive(value: true);
		_effect[1].SetUse(true);
		while (_effect[1].IsEnd)
		{
			yield return null;
		}
		TouchFlg = false;
	}
}
