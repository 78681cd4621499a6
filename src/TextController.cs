/*
 * Reveals scenario text on a UI Text one step at a time, a step being one character or a whole
 * rich-text tag. SetNextLine loads a line; Update turns elapsed time into steps at NowWaitTimer
 * seconds each and shows showText plus EndText. ShowNext keeps EndText set to the pending closing
 * tag so the partial text stays balanced. SetWaitTime picks the interval from skip mode or the
 * saved story speed.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using System;

/// <summary>
/// 文章表示コントローラー
/// </summary>
public class TextController : Core.Base.CachedMonoSingleton<TextController>
{
	// （高）0.025
	// （中）0.05
	// （低）0.1
	
	public const float SlowWaitTimer = 0.1f;
	public const float NomalWaitTimer = 0.05f;
	public const float HighWaitTimer = 0.025f;
	/// <summary>
	/// Interval used only when SetWaitTime is called with isSkip true.
	/// </summary>
	public const float SkipWaitTimer = 0.01f;


	#region Variable
	/// <summary>
	/// 時間
	/// </summary>
	private float nowTime;
	/// <summary>
	/// テキストのComponent
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Text _uiText;
	[SerializeField]
	private UnityEngine.UI.Text _uiName;
	/// <summary>
	/// 現在のテキスト
	/// </summary>
	private string currentText = string.Empty;
	/// <summary>
	/// 現在の待機時間
	/// </summary>
	private float NowWaitTimer = NomalWaitTimer;
	#endregion

	#region Property
	/// <summary>
	/// 現在のテキストが表示しきっているか
	/// </summary>
	public bool IsCompleteDisplayText { get { return currentText == string.Empty; } }
	#endregion

	#region Function

	/// <summary>
	/// テキストの表示を一度に表示させる
	/// </summary>
	public void ForceCompleteDisplayText()
	{
		// The rest, including any closing tags, is appended at once, so the pending EndText is no
		// longer needed.
		showText += currentText;
		currentText = string.Empty;
		EndText = string.Empty;
		this.nowTime = 0;
	}

	/// <summary>
	/// 次の行のをセット
	/// </summary>
	/// <param name="text"></param>
	public void SetNextLine(string text)
	{
		currentText = text;
		showText = string.Empty;
		EndText = string.Empty;
		// The first step is shown at once and the timer restarts from zero, so the next step waits
		// a full interval.
		ShowNext();
		nowTime = 0;
	}

	/// <summary>
	/// テキストのクリア
	/// </summary>
	public void ClearLine()
	{
		currentText = string.Empty;
		showText = string.Empty;
		EndText = string.Empty;
	}

	public void SetFontData(Font font)
	{
		_uiText.font = font;
	}

	public void SetFontSize(int fontsize)
	{
		_uiText.fontSize = fontsize;
	}
	#endregion

	void Update()
	{
		// A non-positive interval shows one step per frame. Otherwise every whole interval elapsed
		// shows one step and the remainder carries over, e.g. 0.06 seconds at 0.025 gives two
		// steps with 0.01 left.
		nowTime += Time.deltaTime;
		while (true)
		{
			if (NowWaitTimer <= 0)
			{
				ShowNext();
				break;
			}
			else if (nowTime >= NowWaitTimer)
			{
				nowTime -= NowWaitTimer;
				ShowNext();
			}
			else
			{
				break;
			}
		}
		_uiText.text = showText + EndText;
	}

	private string showText = string.Empty;
	private string EndText = string.Empty;

	/// <summary>
	/// テキストパースした文字列を一文字追加
	/// </summary>
	private void ShowNext()
	{
		if (currentText.Length <= 0)
		{
			return;
		}
		string nextText = currentText.Substring(0, 1);
		// A tag is moved as one step. For "<color=red>Hi</color>" the first step adds
		// "<color=red>" with EndText "</color>", giving "<color=red></color>". Then "H" and "i"
		// follow, and finally "</color>" fails the opening-tag pattern, so the else branch appends
		// it whole and clears EndText.
		if (nextText == "<" && currentText.IndexOf(">") >= 0)
		{
			int endTagPoint = currentText.IndexOf(">");
			string tag = currentText.Substring(0, endTagPoint + 1);
			Regex TagEX = new System.Text.RegularExpressions.Regex("<[^/].*?>");
			Match tagMacth = TagEX.Match(tag);

			if (tagMacth.Success)
			{
				currentText = currentText.Substring(tagMacth.Length);
				nextText = tagMacth.Value;
				TagEX = new System.Text.RegularExpressions.Regex("</.*?>");
				// Line breaks are removed only for this search, so a closing tag split by a
				// newline is still found.
				tagMacth = TagEX.Match(currentText.Replace("\n", string.Empty).Replace("\r", string.Empty));
				if (tagMacth.Success)
				{
					EndText = tagMacth.Value;
				}
				else
				{
					EndText = string.Empty;
				}
			}
			else
			{
				currentText = currentText.Substring(tag.Length);
				nextText = tag;
				EndText = string.Empty;
			}
		}
		else
		{
			currentText = currentText.Substring(1);
		}
		showText += nextText;
	}

	public void SetNameLine(string text)
	{
		_uiName.text = text;
	}

	public string GetNowName()
	{
		return _uiName.text;
	}

	//スキップのモードに合わせて描画速度を変更
	public void SetWaitTime(bool isSkip = false)
	{
		if (isSkip == true)
		{
			NowWaitTimer = SkipWaitTimer;
		}
		else
		{
			// A StorySpeed outside the three cases leaves the current interval unchanged.
			switch ((ScenarioSaveData.eStorySpeed)ScenarioManager.instance.scenarioOption.StorySpeed)
			{
				case ScenarioSaveData.eStorySpeed.Slow:
					NowWaitTimer = SlowWaitTimer;
					break;
				case ScenarioSaveData.eStorySpeed.Nomal:
					NowWaitTimer = NomalWaitTimer;
					break;
				case ScenarioSaveData.eStorySpeed.High:
					NowWaitTimer = HighWaitTimer;
					break;
				default:
					break;
			}
		}
	}
}
