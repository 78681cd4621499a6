using System;
using System.Collections.Generic;

/// <summary>
/// ストーリー画面のシステムボタン(オート・スキップ・メニュー)の表示切り替え.
/// </summary>
public class SystemButton : ICommand
{
	public string Tag
	{
		get { return "SystemButton"; }
	}

	public bool IsEnd
	{
		get { return true; }
	}

	public void Command(Dictionary<string, string> command)
	{
		string active = CommandController.GetCommand("active", command, string.Empty);
		Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(active), "[SystemButton] activeが指定されていません。", (Condition) => {
			if (Condition)
			{
				bool show = Convert.ToBoolean(active);
				ScenarioManager.UIClass ui = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI;
				ui.Other.FindChild("auto").gameObject.SetActive(show);
				ui.Other.FindChild("skip").gameObject.SetActive(show);
				ui.canvas.FindChild("option").gameObject.SetActive(show);
			}
		});
	}
}
