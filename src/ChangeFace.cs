/*
 * Script command that swaps a character's facial expression. It finds the child named by resource
 * under the game's Chara transform, takes its Character component and calls ChangeFace with the
 * face argument. It completes immediately.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeFace : ICommand, IPreCommand {

	#region ICommand implementation
	public string Tag {
		get {
			return "changeface";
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
		string charaName = CommandController.GetCommand("resource", command, string.Empty);

		// The callbacks of this check and the face check do nothing, so an empty resource or face
		// is reported but execution still continues to the lookup below.
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(charaName), "[changeface] resourceが指定されていません。", (Condition) => {
			return;
		});

		string face = CommandController.GetCommand("face", command, string.Empty);

		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(face), "[changeface] faceが指定されていません。", (Condition) => {
			return;
		});

		Transform chara = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.Game.Chara.FindChild(charaName);
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(chara != null, "[changeface]Not Found CharaName:" + charaName, (Condition) => {
			return;
		});
		// Only the null checks on the transform and on its Character component stop the command;
		// each reports first and then returns without changing anything.
		if (chara == null) return;

		var c = chara.GetComponent<Character>();
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(c != null, "[changeface]Not Found CharaName:" + charaName, (Condition) => {
			return;
		});
		if (c == null) return;

		c.ChangeFace(face);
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
