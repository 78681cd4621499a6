/*
 * Deletes a named still image from the game's still layer and then clears the asset-bundle caches.
 * IsEnd is false from the start of Command until one of the callbacks sets it true, and on success
 * that happens only when the cache clear reports back.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Extension;

public class DelStill : ICommand, IPreCommand {

	bool isEnd = true;
	public string Tag{
		get{ return "delstill"; }
	}
	public bool IsEnd{
		get{return isEnd;}
	}

	public void PreCommand(Dictionary<string, string> command)
	{
		
	}

	public void Command(Dictionary<string, string> command){
			isEnd = false;
			string name = CommandController.GetCommand ("name", command, string.Empty);
			ScenarioManager.instance.ScriptErrorCheck (!string.IsNullOrEmpty(name), "[delstill] nameが指定されていません。", delegate(bool Condition) {
				if(!Condition)
				{
					isEnd = true;
				}
			});
			Transform stillobj = ScenarioManager.instance.Game.Still.FindChild (name);
			ScenarioManager.instance.ScriptErrorCheck (stillobj != null, "[dellstill] スチルが存在しません。", delegate(bool Condition) {
				if(Condition)
				{
					GameObject.Destroy(stillobj.gameObject);
					ScenarioManager.instance.DelStillContent();
						// The one-item list carries the name of the current BGM, and isEnd turns
						// true only in this completion callback.
						LoadAssetBundle.instance.ClearAllCache(
							() => {
								isEnd = true;
							},
							new List<string>{ ScenarioManager.instance.NOW_BGM_NAME }
						);
				}
				else
				{
					isEnd = true;
				}
			});
	}
}
