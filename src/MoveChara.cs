/*
 * Script command that moves and scales a character together. It reads the target local position,
 * uniform size, duration and easing from the arguments, finds the named child under the game's
 * Chara transform, and starts iTween move and scale tweens with matching time and ease. IsEnd
 * stays false until a coroutine waits out the duration, or turns true at once when the character
 * or ease name is not found.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MoveChara : ICommand, IPreCommand {

	#region Field

	bool isEnd = true;

	#endregion

	#region ICommand implementation
	public string Tag {
		get {
			return "move";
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
		// Resets the flag so IsEnd reads true again before Command runs.
		isEnd = true;
	}
	#endregion


	#region IScriptCommand implementation
	public void Command(Dictionary<string, string> command)
	{
		isEnd = false;
		string charaName = CommandController.GetCommand("name", command, string.Empty);

		string x = CommandController.GetCommand("x", command, "0");
		string y = CommandController.GetCommand("y", command, "0");
		string z = CommandController.GetCommand("z", command, "0");
		// Defaults: position (0, 0, 0), size 1 and a one-second duration.
		string size = CommandController.GetCommand("size", command, "1");
		string time = CommandController.GetCommand("time", command, "1");

		string easetype = CommandController.GetCommand("EaseType", command, iTween.EaseType.easeInOutSine.ToString());
		List<string> behaviours = new List<string>(Core.Extension.EnumExtension.GetEnumNames<iTween.EaseType>());
		// The ease name must match an iTween.EaseType name exactly; its position in the name list
		// is cast back to the enum below, and -1 means no match.
		int easeIndex = behaviours.FindIndex((a) => a == easetype);

		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(charaName), "[move] nameが指定されていません。", (Condition) => {
			if(!Condition)
			{
				isEnd = true;
			}
		});

		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(easeIndex != -1, "[move] easeIndex Error.", (Condition) => {
			if(!Condition)
			{
				isEnd = true;
			}
		});

		// These conversions run before the character check, so a non-numeric argument throws here.
		float blinkTime = Convert.ToSingle(time);
		float posX = Convert.ToSingle(x);
		float posY = Convert.ToSingle(y);
		float posZ = Convert.ToSingle(z);
		float changeSize = Convert.ToSingle(size);

		Transform trs = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.Game.Chara.FindChild(charaName);
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(trs != null, "[move]Not Found CharaName:" + charaName, (Condition) => {
			// Tweens start only when the character exists and the ease was found; with EaseType
			// "linear" and time "2" the character moves and scales over two seconds and isEnd
			// turns true two seconds later.
			if(Condition && easeIndex != -1)
			{
				iTween.MoveTo(trs.gameObject,iTween.Hash("x", posX, "y", posY, "z",posZ,"LoopType", iTween.LoopType.none, "EaseType", (iTween.EaseType)easeIndex, "islocal", true,"time",blinkTime));
				iTween.ScaleTo(trs.gameObject,iTween.Hash("x", changeSize, "y", changeSize, "z",changeSize,"LoopType", iTween.LoopType.none, "EaseType", (iTween.EaseType)easeIndex, "islocal", true,"time",blinkTime));
				Core.Base.CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(blinkTime,() => {
					isEnd = true;
				}));
			}
			else
			{
				// Any failure ends the command immediately so the scenario continues without
				// waiting.
				isEnd = true;
			}
		});
	}
	#endregion


}
