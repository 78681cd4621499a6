/*
 * Shakes one UI or background element, chosen by the type argument, for time seconds, using x and
 * y as the shake amount. The four message-box targets save their local position first and append a
 * TapAction handler that stops the shake and puts the element back. The two background targets
 * instead stop any running shake and recentre x and y before starting. The end flag is only ever
 * set true, so IsEnd reads true throughout and the command does not hold up the script.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Core.Extension;

public class Shake : ICommand , IPreCommand{
	/// <summary>
	/// These are the names of the shake targets, and the type text is turned into one of them by
	/// StringToEnum.
	/// </summary>
	private enum eType
	{
		MSGBOX,
		BG,
		UIBG,
		MINIMSGBOX,
		MSG,
		NAME,
	}

	private bool end = true;
	public string Tag
	{
		get{
			return "shake";
		}
	}
	
	public void PreCommand (Dictionary<string, string> command)
	{
	}
	
	public void Command (Dictionary<string, string> command)
	{
			string time = CommandController.GetCommand ("time", command, "1");
			string type = CommandController.GetCommand ("type", command, string.Empty);
			string x = CommandController.GetCommand ("x", command, "1");
			string y = CommandController.GetCommand ("y", command, "1");
			
			ScenarioManager.instance.ScriptErrorCheck (!string.IsNullOrEmpty(type), "[shake] typeが指定されていません。", delegate(bool Condition) {
				if(!Condition)
				{
					end = true;
				}
			});
			
			// The defaults are 1 second and an amount of 1 on each axis; Convert.ToSingle throws
			// FormatException on text that is not a number.
			float ftime = System.Convert.ToSingle(time);
			float fx = System.Convert.ToSingle(x);
			float fy = System.Convert.ToSingle(y);

			eType etype = type.StringToEnum<eType>();
			if(etype == eType.MSGBOX)
			{
				Vector3 pos = ScenarioManager.instance.UI.textbox.transform.localPosition;
				// Using += keeps earlier TapAction handlers, so TapAction runs them and also
				// restores the box to the saved position.
				ScenarioManager.instance.TapAction += delegate() {
					
					iTween.Stop(ScenarioManager.instance.UI.textbox.gameObject);
					ScenarioManager.instance.UI.textbox.transform.localPosition = pos;

				};
				iTweenCommon.ShakePosition(ScenarioManager.instance.UI.textbox.GetComponent<RectTransform>(), new Vector3(fx, fy, 0), ftime);				
			}

			if(etype == eType.MSG)
			{
				// MSG and NAME shake the Text and Name children of the text box, which are looked
				// up by name again each time they are used.
				Vector3 pos = ScenarioManager.instance.UI.textbox.FindChild("Text").transform.localPosition;
				ScenarioManager.instance.TapAction += delegate() {
					
					iTween.Stop(ScenarioManager.instance.UI.textbox.FindChild("Text").gameObject);
					ScenarioManager.instance.UI.textbox.FindChild("Text").transform.localPosition = pos;

				};
				iTweenCommon.ShakePosition(ScenarioManager.instance.UI.textbox.FindChild("Text").GetComponent<RectTransform>(), new Vector3(fx, fy, 0), ftime);				
			}
			
			if(etype == eType.NAME)
			{
				Vector3 pos = ScenarioManager.instance.UI.textbox.FindChild("Name").transform.localPosition;
				ScenarioManager.instance.TapAction += delegate() {
					
					iTween.Stop(ScenarioManager.instance.UI.textbox.FindChild("Name").gameObject);
					ScenarioManager.instance.UI.textbox.FindChild("Name").transform.localPosition = pos;

				};
				iTweenCommon.ShakePosition(ScenarioManager.instance.UI.textbox.FindChild("Name").GetComponent<RectTransform>(), new Vector3(fx, fy, 0), ftime);				
			}

			if(etype == eType.BG)
			{
				iTween.Stop(ScenarioManager.instance.Game.BG.BG);
				// Putting the background at the origin while keeping its z means a shake that was
				// stopped part-way does not leave an offset under the new one.
				ScenarioManager.instance.Game.BG.BG.transform.localPosition = new Vector3(0, 0, ScenarioManager.instance.Game.BG.BG.transform.localPosition.z);
				iTween.ShakePosition(ScenarioManager.instance.Game.BG.BG, new Vector3(fx, fy, 0), ftime);
			}	

			if(etype == eType.UIBG)
			{
				iTween.Stop(ScenarioManager.instance.UI.bg.bg.gameObject);
				ScenarioManager.instance.UI.bg.bg.transform.localPosition = new Vector3(0, 0, ScenarioManager.instance.UI.bg.bg.transform.localPosition.z);
				iTweenCommon.ShakePosition(ScenarioManager.instance.UI.bg.bg.GetComponent<RectTransform>(), new Vector3(fx, fy, 0), ftime);				
			}

			if(etype == eType.MINIMSGBOX)
			{
				// MINIMSGBOX shakes the story message panel itself.
				Vector3 pos = ScenarioManager.instance.UI.StoryMessage.transform.localPosition;
				ScenarioManager.instance.TapAction += delegate() {

					iTween.Stop(ScenarioManager.instance.UI.StoryMessage.gameObject);
					ScenarioManager.instance.UI.StoryMessage.transform.localPosition = pos;

				};
				iTweenCommon.ShakePosition(ScenarioManager.instance.UI.StoryMessage.GetComponent<RectTransform>(), new Vector3(fx, fy, 0), ftime);				
			}
	}
	
	public bool IsEnd {
		get {
			return end;
		}
	}
}
