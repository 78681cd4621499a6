/*
 * Drives an in-story phone call panel through the states None, Calling, Messageing, EndCall and
 * End. StartTell shows the caller name and waits for a tap. ButtunClickAction moves the scenario
 * on, and StartTell's one-shot listener starts the call clock that Update shows as mm:ss. EndTell
 * swaps in the hang-up button. The next tap moves to End and, once a delayed callback runs, back
 * to None, which IsEndOrWait reports.
 */
using UnityEngine;
using Core.Base;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Core.Atlas;
using Core.Sound;



public class TelephoneManager : Core.Base.CachedMonoBehaviour
{
	UnityEngine.UI.Text mName;
	/// <summary>
	/// The child components are looked up on first access and then cached.
	/// </summary>
	public UnityEngine.UI.Text Name
	{
		get
		{
			if (mName == null)
			{
				mName = cachedTransform.FindChild("Hed/Name").GetComponent<Text>();
			}
			return mName;
		}
	}

	UnityEngine.UI.Text mTime;
	public UnityEngine.UI.Text HedTime
	{
		get
		{
			if (mTime == null)
			{
				mTime = cachedTransform.FindChild("Hed/Time").GetComponent<Text>();
			}
			return mTime;
		}
	}


	UnityEngine.UI.Button mButton;
	public UnityEngine.UI.Button Button
	{
		get
		{
			if( mButton == null)
			{
				mButton = cachedTransform.FindChild("Button").GetComponent<Button>();
			}
			return mButton;
		}
	}


	UnityEngine.UI.Button mnextCollider;
	public UnityEngine.UI.Button nextCollider
	{
		get
		{
			if( mnextCollider == null)
			{
				mnextCollider = cachedTransform.FindChild("nextCollider").GetComponent<Button>();
			}
			return mnextCollider;
		}
	}


	/// <summary>
	/// 電話の状態
	/// </summary>
	private enum eCallState
	{
		None,
		Calling,
		Messageing,
		EndCall,
		End,
	}


	private eCallState CallState = eCallState.None;
	private DateTime stTms = new DateTime();
	private List<Sprite> sprites;

	#region プロフィール関連

	/// <summary>
	/// Returns true only in None, which a call reaches only through the delayed callback after the
	/// end tap, or before any call starts.
	/// </summary>
	public bool IsEndOrWait()
	{
		return CallState == eCallState.None;
	}

	/// <summary>
	/// 電話開始処理
	/// </summary>
	public void StartTell(string name)
	{
		Name.text = name;
		HedTime.text = "00:00";
		Button.image.sprite = GetSprite(AtlasTable._Story.estory.story_btn_tel_on);
		Button.gameObject.SetActive(false);
		nextCollider.gameObject.SetActive(false);
		HedTime.gameObject.SetActive(false);
		gameObject.SetActive(true);
		CallState = eCallState.Calling;

		// Declared before assignment so the lambda can remove itself; it runs on the first tap
		// only. When Start has already run, ButtunClickAction was added earlier and handles that
		// tap first.
		UnityEngine.Events.UnityAction callPushAction = null;
		callPushAction = () =>
		{
			Button.onClick.RemoveListener(callPushAction);
			HedTime.gameObject.SetActive(true);
			stTms = System.DateTime.UtcNow;
			CallState = eCallState.Messageing;
		};
		Button.onClick.AddListener(callPushAction);
	}


	public void ShowButton()
	{
		Button.gameObject.SetActive(true);
	}

	


	void Start()
	{
		Button.onClick.AddListener(ButtunClickAction);
		// Loads the story atlas once; GetSprite searches this list by name and returns null when
		// no sprite matches.
		sprites = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Story_story));
		// Starts hidden; StartTell shows the panel again.
		this.gameObject.SetActive(false);
	}


	Sprite GetSprite(AtlasTable._Story.estory spriteId)
	{
		return sprites.Find(a => a.name == AtlasTable._Story.GetAtlasTableName_story(spriteId));
	}

	void Update()
	{
		if (CallState == eCallState.Messageing || CallState == eCallState.EndCall)
		{
			// Minutes and seconds come from the TimeSpan parts, e.g. 75 seconds shows "01:15".
			// Once an hour has passed the start time is reset, so the clock starts again from
			// zero.
			TimeSpan ts = DateTime.UtcNow - stTms;
			if(ts.Hours >= 1)
			{
				stTms = DateTime.UtcNow;
			}
			HedTime.text = string.Format("{0}:{1}", ts.Minutes.ToString("00"), ts.Seconds.ToString("00"));
		}
	}

	/// <summary>
	/// プッシュで終了
	/// </summary>
	public void EndTell()
	{
		Button.image.sprite = GetSprite(AtlasTable._Story.estory.story_btn_tel_off);
		Button.gameObject.SetActive(true);
		nextCollider.gameObject.SetActive(false);
		CallState = eCallState.EndCall;
	}

	private void ButtunClickAction()
	{

		// Answering clears WaitScenario and requests the next scenario line. It then hides the
		// call button and shows nextCollider for advancing lines.
		if (CallState == eCallState.Calling)
		{
			MonoSingleton<SoundManager>.instance.sePlay(SEID.touch_move);
			ScenarioManager.instance.WaitScenario = false;
			ScenarioManager.instance.RequestNextLine(false);
			Button.gameObject.SetActive(false);
			nextCollider.gameObject.SetActive(true);
			CallState = eCallState.Messageing;
		}
		else if (CallState == eCallState.EndCall)
		{
			MonoSingleton<SoundManager>.instance.sePlay(SEID.touch_move);
			Button.gameObject.SetActive(false);
			nextCollider.gameObject.SetActive(false);
			CallState = eCallState.End;
			// End blocks the panel until the callback passed to WaitYieldFunction with 1.0f sets
			// the state back to None.
			StartCoroutine(YieldFunction.WaitYieldFunction(1.0f, () =>
			{
				CallState = eCallState.None;
			}));
		}
	}

	#endregion
}
