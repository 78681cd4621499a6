/*
 * Script command that jumps the running scenario to the tag given in name by calling
 * ScenarioManager.JumpToTag, only when the name is non-empty; it reports completion immediately.
 */
using UnityEngine;
using System.Collections.Generic;

public class JumpScenario : ICommand, IPreCommand {

	#region ICommand implementation
	public string Tag {
		get {
			return "jump";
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

		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(name), "[jump] nameが指定されていません。", (Condition) => {
			// An empty name is reported by the check and no jump is made.
			if(Condition)
			{
				Core.Base.CachedMonoSingleton<ScenarioManager>.instance.JumpToTag(name);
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
