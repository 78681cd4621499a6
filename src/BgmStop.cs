/*
 * Stops the background music as a script command: Command reads an optional fade time, stops the
 * BGM with it and clears the scenario's current BGM name; IsEnd is always true, so the command
 * completes immediately.
 */
using System.Collections.Generic;
using Core.Sound;
using Core.Base;
using System;

/// <summary>
/// BGM停止
/// </summary>
public class BgmStop : ICommand, IPreCommand
{
	public BgmStop()
	{ 
	}
	
	// ================================================
	
	public string Tag
	{
		get
		{
			return "bgmstop";
		}
	}
	
	// ================================================
	// IPreCommandの実装
	
	public void PreCommand(Dictionary<string, string> command)
	{
	}
	
	public void Command(Dictionary<string, string> command)
	{
		//フェードパラメーターの取得
		string str_fade = CommandController.GetCommand("fade", command, 0.8f.ToString());
		// The default is formatted and then parsed with the same current culture, so the 0.8
		// default round-trips.
		float fade = Convert.ToSingle(str_fade);
		
		//フェードアウト指定
		MonoSingleton<SoundManager>.instance.bgmStop(fade);
		CachedMonoSingleton<ScenarioManager>.instance.NOW_BGM_NAME = string.Empty;
	}

	public bool IsEnd
	{
		get { return true; }
	}
}
