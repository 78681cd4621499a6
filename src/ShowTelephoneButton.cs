/*
 * Shows the telephone button and keeps the command open until the button is clicked.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShowTelephoneButton : ICommand, IPreCommand {
	
	bool isEnd = true;
	public string Tag{
		get{ return "ShowTelephoneButton"; }
	}
	public bool IsEnd{
		get{return isEnd;}
	}
	
	public void PreCommand(Dictionary<string, string> command)
	{
	}
	
	public void Command(Dictionary<string, string> command){
			isEnd = false;
			ScenarioManager.instance.UI.Telephone.ShowButton ();
			// act is declared before it is assigned so the listener can remove itself on the first
			// click, which leaves no listener behind for later clicks.
			UnityEngine.Events.UnityAction act = null;
			act = delegate {
				isEnd = true;
				ScenarioManager.instance.UI.Telephone.Button.onClick.RemoveListener(act);
			};

			ScenarioManager.instance.UI.Telephone.Button.onClick.AddListener(act);
	}
}
