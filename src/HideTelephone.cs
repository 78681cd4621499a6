/*
 * Hides the telephone object, but only when the telephone has ended or is waiting.
 */
using UnityEngine;
using System.Collections.Generic;

public class HideTelephone : ICommand, IPreCommand {
	
	bool isEnd = true;
	public string Tag{
		get{ return "HideTelephone"; }
	}
	public bool IsEnd{
		get{return isEnd;}
	}
	
	public void PreCommand(Dictionary<string, string> command)
	{
	}
	
	public void Command(Dictionary<string, string> command){
			isEnd = false;
			if(ScenarioManager.instance.UI.Telephone.IsEndOrWait()){
				ScenarioManager.instance.UI.Telephone.gameObject.SetActive(false);
				isEnd = true;
			}else{
				// In this branch only an error is logged, and isEnd stays false because nothing in
				// this class sets it back.
				Debug.LogError("HideTelephone Command Error.");
			}
	}
}
