/*
 * Shakes a named 3D text object for time seconds. The command ends when the time is up or when
 * TapAction runs, whichever comes first, and TapAction also stops the shake and restores the saved
 * position.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Core.Extension;

public class Shake3dtext : ICommand , IPreCommand{
	private bool end = true;
	public string Tag
	{
		get{
			return "shake3dtext";
		}
	}
	
	public void PreCommand (Dictionary<string, string> command)
	{
	}
	
	public void Command (Dictionary<string, string> command)
	{
		end = false;
		string time = CommandController.GetCommand ("time", command, "1");
		string name = CommandController.GetCommand ("name", command, string.Empty);
		string x = CommandController.GetCommand ("x", command, "1");
		string y = CommandController.GetCommand ("y", command, "1");
		
		ScenarioManager.instance.ScriptErrorCheck (!string.IsNullOrEmpty(name), "[shake3dtext] nameが指定されていません。", delegate(bool Condition) {
			if(!Condition)
			{
				end = true;
			}
		});
		
		var t3dobj = ScenarioManager.instance.Game.T3D.FindChild(name);
		ScenarioManager.instance.ScriptErrorCheck (t3dobj != null, "[shake3dtext] " + name +"が存在しません。", delegate(bool Condition) {
			if(!Condition)
			{
				end = true;
			}
		});
		
		// Both the error callback and this check end the command when the object is missing, and
		// returning here keeps the code below from using a null transform.
		if (t3dobj == null)
		{
			end = true;
			return;
		}
		
		float ftime = System.Convert.ToSingle(time);
		float fx = System.Convert.ToSingle(x);
		float fy = System.Convert.ToSingle(y);
		Vector3 pos = t3dobj.gameObject.transform.localPosition;
		iTween.ShakePosition(t3dobj.gameObject, new Vector3(fx, fy, 0), ftime);
		
		// The handler is added with += so it runs alongside earlier handlers. For example, with
		// time 2, TapAction running at 0.5 s ends the command early; otherwise the coroutine ends
		// it at 2 s.
		ScenarioManager.instance.TapAction += delegate() {
			
			iTween.Stop(t3dobj.gameObject);
			t3dobj.gameObject.transform.localPosition = pos;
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
