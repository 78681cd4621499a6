/*
 * Script command that slides the message window in or out. active decides the direction, and the
 * parent RectTransform of UI.textbox is tweened over time seconds (default 0.1). IsEnd stays false
 * until a coroutine with the same delay finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MessageWindow : ICommand, IPreCommand {

	#region Field

	bool isEnd = true;

	#endregion

	#region ICommand implementation
	public string Tag {
		get {
			return "window";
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
		isEnd = false;

		string active = CommandController.GetCommand("active", command, string.Empty);
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(active), "[window] activeが指定されていません。", (Condition) => {
			if(!Condition)
			{
				isEnd = true;
			}
		});
		// Needed because Convert.ToBoolean throws on an empty string; the check callback has
		// already set isEnd for this case.
		if(string.IsNullOrEmpty(active)) return;


		string time = CommandController.GetCommand("time", command, "0.1");

		float fadeTime = Convert.ToSingle(time);

		// Accepts "true" or "false" in any letter case; anything else throws.
		bool show = Convert.ToBoolean(active);

		RectTransform rect = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI.textbox.parent.GetComponent<RectTransform>();

		if(show)
		{
			iTweenCommon.MoveTo(rect, new Vector2(0f, 0f), fadeTime, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
		}
		else
		{
			// Hiding moves the window down by its own height, so with a sizeDelta.y of 200 the
			// target is (0, -200), 200 units below the shown position at (0, 0).
			iTweenCommon.MoveTo(rect, new Vector2(0f, -rect.sizeDelta.y), fadeTime, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
		}
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(fadeTime, () => {
			isEnd = true;
		}));
	}
	#endregion
}
