/*
 * Script command that stops sound effects using the id saved by PlaySE in
 * ScenarioManager.LastPlaySeId; it completes immediately.
 */
using UnityEngine;
using System.Collections.Generic;

public class StopSE : ICommand, IPreCommand {


	#region ICommand implementation
	public string Tag {
		get {
			return "stopse";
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

		int lastPlayId = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.LastPlaySeId;
		// -1 means no tracked sound, so all effects stop; otherwise only that id stops, passing
		// 0.8f, and the id is reset to -1 so a second stopse stops everything.
		if(lastPlayId == -1)
		{
			Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.seStopAll();
		}
		else
		{
			Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.seStop(lastPlayId, 0.8f);
			Core.Base.CachedMonoSingleton<ScenarioManager>.instance.LastPlaySeId = -1;
		}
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
