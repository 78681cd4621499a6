/*
 * Handles load by fetching the scenario text named by resource, from dataPath + resource + ".txt"
 * when Utiles.ScriptCheck is set or through AssetBundleManager.LoadScenario otherwise. It passes
 * the text to ScenarioManager.UpdateLines, where Addscene uses AddLines. mIsEnd stays false until
 * the text is delivered or the resource check fails.
 */
using UnityEngine;
using Core;
using Core.Base;
using System.Collections.Generic;
using System.IO;

public class loadscene : ICommand , IPreCommand{

	bool mIsEnd = true;

	public string Tag {
		get {
			return "load";
		}
	}

	public void PreCommand(Dictionary<string, string> command){
	}

	public void Command(Dictionary<string, string> command){
		// -- 初期化処理 -- 
		mIsEnd = false;

		// -- 指定値受け取り --
		string resource = CommandController.GetCommand("resource", command);

		// -- 指定値データ変換処理 --
		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck (
			! string.IsNullOrEmpty (resource),
			"[load] resourceが指定されていません。",
			Condition =>{
				if(Condition){
						if (Utiles.ScriptCheck) {
							StreamReader reader = new StreamReader (StartCore.main.dataPath + resource + ".txt");
							string text = reader.ReadToEnd ();
							reader.Close ();
							
							CachedMonoSingleton<ScenarioManager>.instance.UpdateLines (text);
							mIsEnd = true;
						} else {
							// Asynchronous: the controller keeps waiting on IsEnd until this
							// callback runs.
							CachedMonoSingleton<AssetBundleManager>.instance.LoadScenario (resource, (text) => {
								CachedMonoSingleton<ScenarioManager>.instance.UpdateLines (text);
								mIsEnd = true;
							});
						}
				} else {
						mIsEnd = true; 
				}
		});

	}

	// isEndは保留中かどうか。preで行われているときにtrueなら保留中となるのでisendはfalse
	public bool IsEnd {
		get {
			return mIsEnd;
		}
	}
}
