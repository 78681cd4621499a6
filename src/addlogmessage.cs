/*
 * Handles addlogmessage by adding a ScenarioLogData entry with name (empty by default) and text to
 * the scenario log, only when text is non-empty. IsEnd is always true, so it never holds the
 * scenario.
 */
using UnityEngine;
using Core.Base;
using System.Collections.Generic;

public class addlogmessage : ICommand , IPreCommand{
	
	public string Tag {
		get {
			return "addlogmessage";
		}
	}

	// コマンド実行
	public void PreCommand(Dictionary<string, string> command){
	}

	public void Command(Dictionary<string, string> command){
		string name = CommandController.GetCommand("name", command, string.Empty);
		string text = CommandController.GetCommand("text", command);		// テキスト
		
		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(
			! string.IsNullOrEmpty(text), "[addlogmessage] textがありません。",
			cond => {
			if(cond){
				CachedMonoSingleton<ScenarioManager> .instance.AddScenarioLog(new ScenarioLogData(name, text));
			}
		}
		);
	}

	public bool IsEnd {
		get {
			return true;
		}
	}
}
