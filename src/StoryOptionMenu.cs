/*
 * Runs the story option popup and a live preview of the chosen text speed. Start asks
 * CUser.GetUserOption for the stored user option and wires every control inside that callback, so
 * no control reacts before the option arrives. Subtitle background alpha and story speed are
 * written straight into ScenarioManager's scenarioOption. BGM, SE, vibration and still quality are
 * written into systemOption. OnClose sends systemOption back and saves scenarioOption. Meanwhile
 * Update and NextMessage reveal the sample sentence one character per NowWaitTimer, hold it for a
 * second, then start over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Core.Sound;

public class StoryOptionMenu : PopupContentBase
{
	public override float ContentHeight { get { return 680; } }
	[SerializeField]
	private Objects Objs;
	/// <summary>
	/// Index 0, 1 and 2 hold the Slow, Nomal and High buttons, in the same order as
	/// eAutoTextSelectType; ChangeButton relies on this order to pick which sprite to swap.
	/// </summary>
	private UnityEngine.GameObject[] AutoTextButton = new UnityEngine.GameObject[3];
	private UnityEngine.UI.Text sampleText;
	/// <summary>
	/// Seconds between preview characters. ChangeButton replaces it with the matching
	/// TextController constant so the preview runs at story speed.
	/// </summary>
	private float NowWaitTimer = 0.05f;
	private float nowTime;
	/// <summary>
	/// Pause held after the whole sample is shown, counted only while mMeesageWait is true.
	/// </summary>
	private Timer mSleepTimer = new Timer(1.0f);
	private bool mMeesageWait = false;
	/// <summary>
	/// Number of leading characters of SampeTextMes currently shown, kept between 0 and the string
	/// length.
	/// </summary>
	private int SampleViewId;
	private string SampeTextMes = "メッセージの表示速度";

	/// <summary>
	/// Stays unset until the GetUserOption callback runs; the BGM, SE and toggle handlers change it
	/// in place and OnClose sends it back.
	/// </summary>
	private CIUserOption systemOption;
	private CUser cuser;

	private void Start()
	{
		cuser = new CUser();
		cuser.GetUserOption(this, (CIUserOption result) =>
		{
			systemOption = result;

			//背景スライダー
			{
				// The Naka image is faded to the slider value so the popup shows the same
				// background strength the story text box will use.
				var wakuImage = cachedTransform.FindChild("SubtitleBackground/Waku/Naka").GetComponent<Image>();
				var slider = cachedTransform.FindChild("SubtitleBackground/Slider").GetComponent<Slider>();

				cachedTransform.FindChild("SubtitleBackground/Title").GetComponent<Text>().text = "字幕背景";

				float val = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.BgAlpha;
				slider.value = val;
				// A duration of 0 applies the alpha at once; the slider value, 0 to 1, is used
				// directly as the alpha.
				wakuImage.CrossFadeAlpha(slider.value, 0f, false);
				slider.onValueChanged.AddListener((float val2) =>
				{
					wakuImage.CrossFadeAlpha(val2, 0f, false);
					// The new alpha goes into scenarioOption and is applied to the story text box
					// right away; it is only saved in OnClose.
					Core.Base.CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.BgAlpha = val2 ;
					Core.Base.CachedMonoSingleton<ScenarioManager>.instance.SetTextBoxAlpha();
				});
			}

			//オートテキスト
			cachedTransform.FindChild("SubtitleBackground/AutoText").GetComponent<Text>().text = "オートテキスト速度";
			AutoTextButton = new UnityEngine.GameObject[3];
			AutoTextButton[0] = cachedTransform.FindChild("SubtitleBackground/Slow").gameObject;
			AutoTextButton[1] = cachedTransform.FindChild("SubtitleBackground/Nomal").gameObject;
			AutoTextButton[2] = cachedTransform.FindChild("SubtitleBackground/High").gameObject;
			AutoTextButton[0].transform.FindChild("Text").GetComponent<Text>().text = "遅い";
			AutoTextButton[1].transform.FindChild("Text").GetComponent<Text>().text = "普通";
			AutoTextButton[2].transform.FindChild("Text").GetComponent<Text>().text = "早い";
			AutoTextButton[0].GetComponent<Button>().onClick.AddListener(() =>
			{
				ChangeButton(eAutoTextSelectType.Slow);
			});
			AutoTextButton[1].GetComponent<Button>().onClick.AddListener(() =>
			{
				ChangeButton(eAutoTextSelectType.Nomal);
			});
			AutoTextButton[2].GetComponent<Button>().onClick.AddListener(() =>
			{
				ChangeButton(eAutoTextSelectType.High);
			});
			sampleText = cachedTransform.FindChild("SubtitleBackground/SampleText/GameObject").GetComponent<Text>();

			// The saved StorySpeed picks the highlighted button. ChangeButton also writes the same
			// value back and resets the preview. A value outside the three cases leaves no button
			// highlighted and keeps the 0.05 default wait.
			ScenarioSaveData.eStorySpeed speed = (ScenarioSaveData.eStorySpeed)Core.Base.CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.StorySpeed;
			switch (speed)
			{
				case ScenarioSaveData.eStorySpeed.Slow:
					ChangeButton(eAutoTextSelectType.Slow);
					break;
				case ScenarioSaveData.eStorySpeed.Nomal:
					ChangeButton(eAutoTextSelectType.Nomal);
					break;
				case ScenarioSaveData.eStorySpeed.High:
					ChangeButton(eAutoTextSelectType.High);
					break;
			}

			//BGM
			{
				cachedTransform.FindChild("Sound/BGM/Text").GetComponent<Text>().text = "BGM";
				var valText = cachedTransform.FindChild("Sound/BGM/ValueText").GetComponent<Text>();

				var slider = cachedTransform.FindChild("Sound/BGM/Slider").GetComponent<Slider>();
				slider.value = systemOption.bgm_volume;
				// Shown as a rounded percentage, e.g. a volume of 0.456 becomes 45.6 and displays
				// as "46".
				valText.text = (slider.value * 100f).ToString("0");

				slider.onValueChanged.AddListener((float val) =>
				{
					systemOption.bgm_volume = val;
					// BGM master volume takes the slider value unscaled.
					Core.Base.MonoSingleton<SoundManager>.instance.bgmSetMasterVolume(val * 1.0f);
					valText.text = (val * 100f).ToString("0");
				});
			}

			//SE
			{
				cachedTransform.FindChild("Sound/SE/Text").GetComponent<Text>().text = "SE";
				var valText = cachedTransform.FindChild("Sound/SE/ValueText").GetComponent<Text>();

				var slider = cachedTransform.FindChild("Sound/SE/Slider").GetComponent<Slider>();
				slider.value = systemOption.se_volume;
				valText.text = (slider.value * 100f).ToString("0");

				slider.onValueChanged.AddListener((float val) =>
				{
					systemOption.se_volume = val;
					// SE master volume is scaled to 70%, so a full slider of 1.0 gives 0.7, while
					// se_volume stores the unscaled slider value.
					Core.Base.MonoSingleton<SoundManager>.instance.seSetMasterVolume(val * 0.7f);
					valText.text = (val * 100f).ToString("0");
				});
			}

			//バイブレーション
			SetupToggleSwitch(cachedTransform.FindChild("Sound/Vibration"), "バイブレーション",
				"ON", "OFF",
				systemOption.vibration, (bool current2) =>
				{
					systemOption.vibration = current2;
				});

			
			// OnClose reads this flag to choose between the reset asset-bundle cache limit and a
			// limit of 6 with a cache clear.
			SetupToggleSwitch(cachedTransform.FindChild("Sound/Still"), "スチルクオリティー",
				"高", "低",
				systemOption.still_high_quality, (bool current2) =>
				{
					systemOption.still_high_quality = current2;
				});

		});
	}

	/// <summary>
	/// Sets the caption, shows the starting state, then on each click flips a copy of current held
	/// by the closures. Each click plays the cursor SE, redraws the switch and passes the new value
	/// to clickAction. ON text sits on the right with ToggleOnSprite, OFF text on the left with
	/// ToggleOffSprite. Returns toggleSet unchanged.
	/// </summary>
	private Transform SetupToggleSwitch(Transform toggleSet, string caption, string onText, string offText, bool current, Action<bool> clickAction)
	{
		toggleSet.FindChild("Text").GetComponent<Text>().text = caption;
		var tBtn = toggleSet.FindChild("Switch").GetComponent<Button>();
		var toggleImage = tBtn.GetComponent<Image>();
		var toggleText = tBtn.GetComponentInChildren<Text>();

		UnityAction syncSwitch = (() =>
		{
			if (current == true)
			{
				toggleText.text = onText;
				toggleText.alignment = TextAnchor.MiddleRight;
				toggleImage.sprite = Objs.ToggleOnSprite;
			}
			else
			{
				toggleText.text = offText;
				toggleText.alignment = TextAnchor.MiddleLeft;
				toggleImage.sprite = Objs.ToggleOffSprite;
			}
		});
		// Runs once right away so the switch shows the stored value before any click.
		syncSwitch();

		tBtn.onClick.AddListener(() =>
		{
			current = !current;
			Core.Base.MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_CURSOR, false);
			syncSwitch();
			clickAction(current);
		});

		return toggleSet;
	}

	private enum eAutoTextSelectType
	{
		Slow,
		Nomal,
		High,
	}


	/// <summary>
	/// Restarts the preview from zero characters, cancels any pause and sets the preview wait from
	/// the TextController constant for that speed. It lights only the chosen button and stores the
	/// speed in scenarioOption, which is saved in OnClose.
	/// </summary>
	private void ChangeButton(eAutoTextSelectType type)
	{
		nowTime = 0;
		SampleViewId = 0;
		mMeesageWait = false;
		mSleepTimer.Reset();
		switch (type)
		{
			case eAutoTextSelectType.Slow:
				NowWaitTimer = TextController.SlowWaitTimer;
				AutoTextButton[0].GetComponent<Image>().sprite = Objs.AutoTextOnSprite;
				AutoTextButton[1].GetComponent<Image>().sprite = Objs.AutoTextOffSprite;
				AutoTextButton[2].GetComponent<Image>().sprite = Objs.AutoTextOffSprite;
				Core.Base.CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.StorySpeed = (int)ScenarioSaveData.eStorySpeed.Slow;
				break;
			case eAutoTextSelectType.Nomal:
				NowWaitTimer = TextController.NomalWaitTimer;
				AutoTextButton[0].GetComponent<Image>().sprite = Objs.AutoTextOffSprite;
				AutoTextButton[1].GetComponent<Image>().sprite = Objs.AutoTextOnSprite;
				AutoTextButton[2].GetComponent<Image>().sprite = Objs.AutoTextOffSprite;
				Core.Base.CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.StorySpeed = (int)ScenarioSaveData.eStorySpeed.Nomal;
				break;
			case eAutoTextSelectType.High:
				NowWaitTimer = TextController.HighWaitTimer;
				AutoTextButton[0].GetComponent<Image>().sprite = Objs.AutoTextOffSprite;
				AutoTextButton[1].GetComponent<Image>().sprite = Objs.AutoTextOffSprite;
				AutoTextButton[2].GetComponent<Image>().sprite = Objs.AutoTextOnSprite;
				Core.Base.CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.StorySpeed = (int)ScenarioSaveData.eStorySpeed.High;
				break;
		}
	}

	/// <summary>
	/// Sends systemOption through SetUserOption, then saves scenarioOption, passing -1 in prologue
	/// mode and 0 otherwise. It applies the text speed and box alpha to the scenario and adjusts
	/// the asset-bundle cache for still quality. Low quality caps the cache count at 6 and clears
	/// the cache. Returns null.
	/// </summary>
	public override object OnClose()
	{
		cuser.SetUserOption(this, systemOption, null, null);

		if(Core.Base.MonoSingleton<EpisodeManager>.instance.IsPrologueMode) Core.Base.CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.Save(-1);
		else Core.Base.CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.Save(0);
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.SetTextSpeed();
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.SetTextBoxAlpha();
		if (systemOption.still_high_quality) {
			Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.ResetMaxCacheCount();
		} else {
			Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.SetMaxCacheCount(6);
			Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.ClearCache(false);
		}
		return null;
	}

	/// <summary>
	/// During the pause only the sleep timer advances; when it ends the preview restarts from zero
	/// characters. Otherwise elapsed time becomes characters with the remainder carried over, e.g.
	/// a 0.1 wait and a 0.25 frame reveal two characters and keep 0.05.
	/// </summary>
	void Update()
	{
		if (mMeesageWait)
		{

			mSleepTimer.Update(Time.deltaTime);
			if (mSleepTimer.IsEnd())
			{
				SampleViewId = 0;
				mMeesageWait = false;
			}
			// The text is left untouched during the pause, so the full sentence stays on screen.
			return;
		}

		nowTime += Time.deltaTime;
		while (true)
		{
			if (NowWaitTimer <= 0)
			{
				NextMessage();
				break;
			}
			else if (nowTime >= NowWaitTimer)
			{
				nowTime -= NowWaitTimer;
				NextMessage();
			}
			else
			{
				break;
			}
		}

		sampleText.text = SampeTextMes.Substring(0, SampleViewId);
	}

	/// <summary>
	/// The count may pass the length by one for a single tick. That tick clamps it back and starts
	/// the pause, so for a 10-character sample the full text shows for one interval before the
	/// one-second hold.
	/// </summary>
	private void NextMessage()
	{
		SampleViewId++;
		if (SampleViewId > SampeTextMes.Length)
		{
			mSleepTimer.Reset();
			SampleViewId = SampeTextMes.Length;
			mMeesageWait = true;
		}
	}

	/// <summary>
	/// Sprites set in the inspector for selected and unselected speed buttons and for the on and
	/// off states of the toggle switches.
	/// </summary>
	[Serializable]
	private class Objects
	{
		public Sprite AutoTextOnSprite;
		public Sprite AutoTextOffSprite;
		public Sprite ToggleOnSprite;
		public Sprite ToggleOffSprite;
	}


}
