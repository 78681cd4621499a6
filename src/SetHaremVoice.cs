/*
 * Adds one harem voice entry, a resource name plus a voice ID range, to HaremManager.voiceParams.
 * The command finishes immediately.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;
public class SetHaremVoice : ICommand , IPreCommand{
	public string Tag {
		get {
			return "setHaremVoice";
		}
	}

	public bool IsEnd{
		get{ 
			return true;
		}
	}

	public void PreCommand(Dictionary<string, string> command)
	{
	
	}

	public void Command(Dictionary<string, string> command)
	{
		var tmp_voice = CommandController.GetCommand("resource", command, string.Empty);
		var tmp_voiceIDmin = CommandController.GetCommand("voiceID_range_min", command, "-1");
		var tmp_voiceIDmax = CommandController.GetCommand("voiceID_range_max", command, "-1");

		HaremManager.HaremVoicePram tmpHAP = new HaremManager.HaremVoicePram ();
		tmpHAP.ResName = tmp_voice;
		// Convert.ToInt32 on text rejects decimals, so "2.5" throws a FormatException. The
		// missing-value default is -1.
		tmpHAP.min = System.Convert.ToInt32(tmp_voiceIDmin);
		tmpHAP.max = System.Convert.ToInt32 (tmp_voiceIDmax);
		MonoSingleton<HaremManager>.instance.voiceParams.Add (tmpHAP);
	}
}
