/*
 * Script command that removes a shown image. It finds the child named by name under UI.obj, fades
 * its Image to transparent over time seconds (default 1), then destroys the GameObject. IsEnd is
 * held false until that is done.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class DelImg : ICommand, IPreCommand {

	#region Field

	bool isEnd = true;

	#endregion

	#region ICommand implementation
	public string Tag {
		get {
			return "del";
		}
	}
	#endregion

	#region IScriptCommand implementation
	public bool IsEnd
	{
		get
		{
			return isEnd;
		}
	}
	#endregion

	#region IPreCommand implementation

	public void PreCommand(Dictionary<string, string> command)
	{
		return;
	}
	#endregion

	#region IScriptCommand implementation
	public void Command(Dictionary<string, string> command)
	{
		isEnd = false;

		string name = CommandController.GetCommand("name", command, string.Empty);
		// On a failed check the callback only ends the command; the code goes on, and the null
		// test below is what actually stops it when nothing is found.
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(name), "[del] nameが指定されていません。", (Condition) => {
			if(!Condition)
			{
				isEnd = true;
			}
		});

		string time = CommandController.GetCommand("time", command, "1");

		float fadeTime = Convert.ToSingle(time);

		Transform selimg = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI.obj.FindChild(name);

		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(selimg != null, "[del] Not Show Image. " + name, (Condition) => {
			if(!Condition)
			{
				isEnd = true;
			}
		});

		// Sets isEnd before returning so the scenario is not left waiting on a missing image.
		if (selimg == null) {
			isEnd = true;
			return;
		}

		var img = selimg.GetComponent<Image>();

		if (fadeTime > 0f) {
			
			img.CrossFadeAlpha(0f, fadeTime, true);
			Core.Base.CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(fadeTime, () => {
				// Unity's overloaded null test is false once the object has been destroyed
				// elsewhere during the fade, which skips a second Destroy.
				if(selimg != null)
				{
					GameObject.Destroy(selimg.gameObject);
				}
				isEnd = true;
			}));
		}
		else
		{
			// A time of 0 or less removes the image at once with no fade.
			GameObject.Destroy(selimg.gameObject);
			isEnd = true;
		}
	}
	#endregion
}
