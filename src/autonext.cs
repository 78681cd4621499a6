/*
 * Handles next, which works in the pre-command phase. It waits time seconds and then calls
 * RequestNextLine(false), keeping isEnd false until then. Command only sets isEnd true.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;

public class autonext : ICommand , IPreCommand
{
	private bool isEnd = true;

	public string Tag {
		get {
			return "next";
		}
	}

	public bool IsEnd
	{
		get {
			return isEnd;
		}
	}

	public void PreCommand(Dictionary<string, string> command){

		isEnd = false;
		string time        = CommandController.GetCommand("time", command);				// 表示までの時間

		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(
			! string.IsNullOrEmpty(time), "[next] timeが指定されていません。",
			Condition => {
			if (!Condition) {
				isEnd = true;
			}
		});

		// Leaves before Convert.ToSingle, which would throw on an empty string.
		if (string.IsNullOrEmpty(time)) {
			return;
		}

		float timeValue = System.Convert.ToSingle(time);

		CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(timeValue, () => {
			isEnd = true;
			CachedMonoSingleton<ScenarioManager>.instance.RequestNextLine (false);
		}));
	}

	public void Command(Dictionary<string, string> command){
		isEnd = true;
	}
}
