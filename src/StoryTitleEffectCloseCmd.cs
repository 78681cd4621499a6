/*
 * Handles titleclose by destroying the TITLE_EFFECT object that the title command created under
 * the UI title root, and reports a script error if it is missing. end is never set false, so this
 * command never holds the scenario.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;
using UniRx;

public class StoryTitleEffectCloseCmd : ICommand ,IPreCommand
{
	public string Tag
	{
		get {
			return "titleclose";
		}
	}
	
	public void PreCommand(Dictionary<string, string> command)
	{
		
	}

	bool end = true;

	public void Command(Dictionary<string, string> command)
	{
		Transform title = CachedMonoSingleton<ScenarioManager>.instance.UI.Title.FindChild("TITLE_EFFECT");

		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(
			title != null,
			"@title not Found.",
			Condition => {
			if (!Condition) {
				end = true;
			}
		});
		
		if (title == null) {
			return;
		}
		UnityEngine.Object.Destroy(title.gameObject);
	}
	
	public bool IsEnd
	{
		get {
			return end;
		}
	}
}
