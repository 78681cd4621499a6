/*
 * Waits frame by frame until the story message is no longer shown. On each frame while it is
 * shown, TapAction is set again so that it advances the message.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UniRx;
public class MessageWait : ICommand, IPreCommand {
	
	bool isEnd = true;
	public string Tag{
		get{ return "messagewait"; }
	}
	public bool IsEnd{
		get{return isEnd;}
	}
	
	public void PreCommand(Dictionary<string, string> command)
	{
		// Resetting the flag here means IsEnd reads true before Command runs.
		isEnd = true;
	}
	
	public void Command(Dictionary<string, string> command){
		isEnd = false;
		Observable
			.EveryUpdate()
			.Where (_ => {
				bool isMessageShown = ScenarioManager.instance.UI.StoryMessage.isShow();
				if(isMessageShown)
				{
					ScenarioManager.instance.TapAction = delegate{
						ScenarioManager.instance.UI.StoryMessage.Next (null); 
					};
				}
				return !isMessageShown;
			})
			.Take(1)
			.Subscribe (__ =>{
				isEnd = true;
			});
	}
	
}
