/*
 * Script command that changes scene while passing SceneManager.ChangeType.CurrentStack, which is
 * its only difference from the JumpScene command. It reads name and effect from the parsed
 * arguments and requests the change only when name is non-empty. It reports completion at once, so
 * the scenario never waits on it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core.Scene;

/// <summary>
/// ScenarioSceneの追加
/// </summary>
public class AddScene : ICommand, IPreCommand {

	#region ICommand implementation
	public string Tag {
		get {
			return "AddScene";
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
		string name = CommandController.GetCommand("name", command, string.Empty);
		string effect = CommandController.GetCommand("effect", command, 1.ToString());
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!String.IsNullOrEmpty(name), "[JumpScene] nameが指定されていません。", (Condition) => {
			if(Condition)
			{
				// effect defaults to "1"; Convert.ToInt16 throws on a non-numeric value, and the
				// number is cast straight to the enum, so "2" selects the eChangeType member whose
				// value is 2.
				Int16 effectIndex = Convert.ToInt16(effect);
				var changeType = ((ChangeSceneManager.eChangeType)effectIndex);
				// シーン遷移
				Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(name,changeType,SceneManager.ChangeType.CurrentStack);
			}
		});
	}

	public bool IsEnd
	{
		get
		{
			return true;
		}
	}
	#endregion

}
