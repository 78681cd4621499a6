/*
 * Script command that plays a sound effect. The clip comes either from an asset bundle entry named
 * by resource or, when resource is empty, from the SEID entry named by name. Both paths store the
 * id returned by SoundManager.sePlay in ScenarioManager.LastPlaySeId, which StopSE later uses to
 * stop that sound. The command never waits for playback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core.Sound;

public class PlaySE : ICommand, IPreCommand {


	#region ICommand implementation
	public string Tag {
		get {
			return "se";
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
		string resource = CommandController.GetCommand("resource", command, string.Empty);
		if(String.IsNullOrEmpty(resource))
		{
			string name = CommandController.GetCommand("name", command, string.Empty);
			
			Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(name), "[se] nameが指定されていません。", (Condition) => {
				if(Condition)
				{	
					// Linear search of the SEID names; the index of the first exact match is cast
					// to SEID, and -1 means the name is unknown and nothing plays.
					int idex = -1;
					string[] names = Core.Extension.EnumExtension.GetEnumNames<SEID>();
					for(int i = 0; i < names.Length; ++i)
					{
						if(names[i] == name)
						{
							idex = i;
							break;
						}
					}

					Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(idex != -1, "[se] SE Not Found.", (seCond) => {
						if(seCond)
						{
							int seResult = Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay((SEID)idex);
							Core.Base.CachedMonoSingleton<ScenarioManager>.instance.LastPlaySeId = seResult;
						}
					});

				}
			});
		}
		else
		{
			// The clip arrives through a callback, so LastPlaySeId is updated only when that
			// callback runs.
			Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo(resource,(audioclip) => {
				int seResult = Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(audioclip);
				Core.Base.CachedMonoSingleton<ScenarioManager>.instance.LastPlaySeId = seResult;
			});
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
