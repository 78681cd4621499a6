/*
 * Script command that hides both background images, NowBG and NextBG, by fading their alpha to
 * zero, either instantly or over time seconds; IsEnd stays false while a timed fade runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ClearBG : ICommand, IPreCommand {

	#region Field

	bool isEnd = true;

	#endregion

	#region ICommand implementation
	public string Tag
	{
		get
		{
			return "clearbg";
		}
	}
	#endregion

	#region IScriptCommand implementation
	public bool IsEnd
	{
		get
		{
			return isEnd;
		}
	}
	#endregion

	#region IPreCommand implementation

	public void PreCommand(Dictionary<string, string> command)
	{
		return;
	}
	#endregion

	#region IScriptCommand implementation
	public void Command(Dictionary<string, string> command)
	{
		// Marked unfinished first so the scenario waits; each branch below sets it back to true.
		isEnd = false;

		string time = CommandController.GetCommand("time", command, "0");

		float fadeTime = Convert.ToSingle(time);

		Image now = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI.bg.NowBG;
		Image next = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI.bg.NextBG;

		// With time "0.5" both images fade over 0.5 seconds and a coroutine flips isEnd after the
		// same delay; the default "0" takes the else branch and clears them instantly.
		if(fadeTime > 0f)
		{
			now.CrossFadeAlpha(0f,fadeTime,true);
			next.CrossFadeAlpha(0f, fadeTime, true);
			Core.Base.CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(fadeTime,() => {
				isEnd = true;
			}));
		}
		else
		{
			now.CrossFadeAlpha(0f, 0f, false);
			next.CrossFadeAlpha(0f, 0f, false);
			isEnd = true;
		}
	}
	#endregion
}
