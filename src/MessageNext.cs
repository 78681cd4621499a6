/*
 * Advances the story message either right away or through TapAction, depending on the auto
 * argument, and ends when Next calls back.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageNext : ICommand, IPreCommand {
	
	bool isEnd = true;
	public string Tag{
		get{ return "messagenext"; }
	}
	public bool IsEnd{
		get{return isEnd;}
	}
	
	public void PreCommand(Dictionary<string, string> command)
	{
	}
	
	public void Command(Dictionary<string, string> command){
		isEnd = false;
		ScenarioManager.instance.ScriptErrorCheck (ScenarioManager.instance.UI.StoryMessage.isShow(), "[messagenext] メッセージが表示されていません。", delegate(bool Condition) {
			if(!Condition)
			{
				isEnd = true;
			}
		});
		string auto = CommandController.GetCommand ("auto", command, "false");
		// Convert.ToBoolean accepts "true" or "false" in any letter case, and any other text
		// throws FormatException.
		bool autoflag = System.Convert.ToBoolean (auto);
		if(!autoflag)
		{
			// Assigning with = rather than += replaces any earlier TapAction handler.
			ScenarioManager.instance.TapAction = delegate {
				ScenarioManager.instance.UI.StoryMessage.Next(delegate{
					isEnd = true;
				});						
			};
		}
		else
		{
			ScenarioManager.instance.UI.StoryMessage.Next(delegate{
				isEnd = true;
			});	
		}
	}
}
