/*
 * Shakes a character found by name under the character layer. The x and y arguments set the amount
 * and time sets the length in seconds, each defaulting to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Core.Extension;

public class ShakeChara : ICommand , IPreCommand{
	private bool end = true;
	public string Tag{
		get{
			return "shakechara";
		}
	}
	
	public void PreCommand (Dictionary<string, string> command)
	{

	}

	public void Command(Dictionary<string, string> command){
		end = false;
		string time = CommandController.GetCommand ("time", command, "1");
		string name = CommandController.GetCommand ("name", command, string.Empty);
		string x = CommandController.GetCommand ("x", command, "1");
		string y = CommandController.GetCommand ("y", command, "1");
		
		ScenarioManager.instance.ScriptErrorCheck (!string.IsNullOrEmpty(name), "[shakechara] nameが指定されていません。", delegate(bool Condition) {
			if(!Condition)
			{
				end = true;
			}
		});

		var charaobj = ScenarioManager.instance.Game.Chara.FindChild(name);
		ScenarioManager.instance.ScriptErrorCheck (charaobj != null, "[shakechara] " + name +"が存在しません。", delegate(bool Condition) {
			if(!Condition)
			{
				end = true;
			}
		});

		// When the character is missing, the command ends at once and nothing is shaken or hooked
		// to TapAction.
		if (charaobj == null)
		{
			end = true;
			return;
		}

		float ftime = System.Convert.ToSingle(time);
		float fx = System.Convert.ToSingle(x);
		float fy = System.Convert.ToSingle(y);
		Vector3 pos = charaobj.gameObject.transform.localPosition;
		iTween.ShakePosition(charaobj.gameObject, new Vector3(fx, fy, 0), ftime);

		// pos is captured before the shake starts, so TapAction stops the tween and snaps the
		// character back to where it stood. The wait coroutine below ends the command after ftime
		// seconds if TapAction has not ended it first.
		ScenarioManager.instance.TapAction += delegate() {
			
			iTween.Stop(charaobj.gameObject);
			charaobj.gameObject.transform.localPosition = pos;
			end = true;
		};
		ScenarioManager.instance.StartCoroutine(YieldFunction.WaitYieldFunction(ftime, delegate {
			end = true;
		}));
	}
	
	public bool IsEnd {
		get {
			return end;
		}
	}
	
}
