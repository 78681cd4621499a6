/*
 * Handles stopvoice by calling SoundManager.jingleStop with 0.8; IsEnd is always true, so the
 * scenario never waits on it.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;

public class StopVoice : ICommand , IPreCommand
{
	public string Tag {
		get {
			return "stopvoice";
		}
	}

	public void PreCommand(Dictionary<string, string> command){
	}

	public void Command(Dictionary<string, string> command){
		Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.jingleStop(0.8f);
	}

	public bool IsEnd {
		get {
			return true;
		}
	}
}
