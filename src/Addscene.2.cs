/*
 * Implements the addload command, which appends another scenario file to the running one. It reads
 * the resource name and loads the text from disk or from an asset bundle, depending on
 * Utiles.ScriptCheck. It then appends the text through ScenarioManager.AddLines. mIsEnd is false
 * from the start of Command until the text has been added or the resource check fails, so the
 * controller waits until then.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using Core.Base;
using System.IO;

public class Addscene : ICommand, IPreCommand
{
	bool mIsEnd = true;

	public string Tag
	{
		get {
			return "addload";
		}
	}

	public void PreCommand(Dictionary<string, string> command)
	{
	}

	public void Command(Dictionary<string, string> command)
	{
		// -- 初期化処理 -- 
		mIsEnd = false;

		// -- 指定値受け取り --
		string resource = CommandController.GetCommand("resource", command);

		// -- 指定値データ変換処理 --
		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(
			! string.IsNullOrEmpty (resource),
			"[addload] resourceが指定されていません。",
			Condition =>{
				if (Condition) {
					if (Utiles.ScriptCheck) {
						// The file path is plain concatenation, so resource "ch01" reads dataPath
						// + "ch01.txt", and any separator must already be part of dataPath or
						// resource.
						StreamReader reader = new StreamReader (StartCore.main.dataPath + resource + ".txt");
						string text = reader.ReadToEnd ();
						reader.Close ();
						
						CachedMonoSingleton<ScenarioManager>.instance.AddLines (text);
						mIsEnd = true;
					} else {
						// The bundle load is asynchronous, so mIsEnd stays false until this
						// callback has appended the text.
						CachedMonoSingleton<AssetBundleManager>.instance.LoadScenario (resource, (text) => {
							CachedMonoSingleton<ScenarioManager>.instance.AddLines (text);
							mIsEnd = true;
						});
					}
				} else {
					mIsEnd = true; 
				}
		});
	}

	// isEndは保留中かどうか。preで行われているときにtrueなら保留中となるのでisendはfalse
	public bool IsEnd
	{
		get {
			return mIsEnd;
		}
	}
}
