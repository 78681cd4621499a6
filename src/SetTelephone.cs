/*
 * Starts the telephone UI with the given name under the StartTelephone tag and finishes within the
 * same call.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;

public class SetTelephone : ICommand, IPreCommand {

	bool isEnd = true;
	public string Tag{
		get{ return "StartTelephone"; }
	}
	public bool IsEnd{
		get{return isEnd;}
	}
	
	public void PreCommand(Dictionary<string, string> command)
	{
		Debug.Log ("PreCommand");	
	}
	
	public void Command(Dictionary<string, string> command){
			isEnd = false;
			string name = CommandController.GetCommand ("name", command, string.Empty);
			ScenarioManager.instance.ScriptErrorCheck (!string.IsNullOrEmpty(name), "[StartTelephone] nameが指定されていません。", delegate(bool Condition) {
				if(!Condition)
				{
					isEnd = true;
				}
			});

			ScenarioManager.instance.UI.Telephone.StartTell (name);
			// isEnd is set true as soon as StartTell returns, so IsEnd does not wait on anything
			// the telephone does afterwards.
			isEnd = true;
	}
}
