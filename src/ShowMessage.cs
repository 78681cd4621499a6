/*
 * Shows the story message panel and holds the script until Show calls back; PreCommand resets the
 * flag to true beforehand.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowMessage : ICommand, IPreCommand {
	
	bool isEnd = true;
	public string Tag{
		get{ return "showmessage"; }
	}
	public bool IsEnd{
		get{return isEnd;}
	}
	
	public void PreCommand(Dictionary<string, string> command)
	{
		isEnd = true;
	}
	
	public void Command(Dictionary<string, string> command){
		isEnd = false;
		ScenarioManager.instance.UI.StoryMessage.Show (delegate{
				isEnd = true;
			});
	}
	
}
