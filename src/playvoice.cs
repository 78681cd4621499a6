/*
 * Handles voice by loading the sound info for resource through LoadAssetBundle and playing it as a
 * jingle on SoundManager with volume (default 1) and fadevolume (default 0.1). isEnd stays false
 * only until the load callback runs, so the scenario waits for loading but not for playback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core.Sound;
using Core.Base;
using Core;

public class PlayVoice : ICommand , IPreCommand
{
	public string Tag {
		get {
			return "voice";
		}
	}

	private bool isEnd = true;

	public void PreCommand(Dictionary<string, string> command){
	}

	public void Command(Dictionary<string, string> command){
		isEnd = false;

		// -- 指定値受け取り --
		string resource     = CommandController.GetCommand("resource", command);						// リソース名
		string volume       = CommandController.GetCommand("volume", command, "1");					// 音量
		string fadevolume   = CommandController.GetCommand("fadevolume", command, "0.1");			// フェードボリューム

		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck (
			! string.IsNullOrEmpty (resource), "voice resourceが指定されていません。",
			Condition =>{
				// A failed resource check only sets isEnd; the load below is still requested.
				if(!Condition){
					isEnd = true;
				}
		}
		);
		
		float l_volume  = Convert.ToSingle(volume);
		float l_fadevolume = Convert.ToSingle(fadevolume);

		CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo (resource, (seinfo) => {
			isEnd = true;
			// isEnd is set before playback starts, so the next line can run while the voice plays.
			Core.Base.MonoSingleton<SoundManager>.instance.jinglePlay(seinfo, l_volume, l_fadevolume);
		});
	}

	public bool IsEnd {
		get {
			return isEnd;
		}
	}
}
