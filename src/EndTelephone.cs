/*
 * Ends the telephone UI, then polls each frame until the telephone reports that it has ended or is
 * waiting, and marks the command done on the first such frame; Take(1) completes the poll after
 * that match.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;

public class EndTelephone : ICommand, IPreCommand {
	
	bool isEnd = true;
	public string Tag{
		get{ return "EndTelephone"; }
	}
	public bool IsEnd{
		get{return isEnd;}
	}
	public void PreCommand(Dictionary<string, string> command)
	{
	}
	
	public void Command(Dictionary<string, string> command){
			isEnd = false;

			ScenarioManager.instance.UI.Telephone.EndTell ();
				Observable
					.EveryUpdate()
					.Where(__ => ScenarioManager.instance.UI.Telephone.IsEndOrWait())
					.Take(1)
			    	.Subscribe (_ =>{
						isEnd = true;
					});
	}
}
