/*
 * Script command that ends a screen effect run by ChangeSceneManager. It applies only while that
 * manager's IsUse is true. It then watches State every frame, starting the fade-in once the state
 * becomes Loading and marking itself finished once the state becomes Wait.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core.Base;
using Core.Scene;
using UniRx;

public class ScreenOff : ICommand, IPreCommand {

	#region Field
	bool isEnd = true;
	#endregion

	#region ICommand implementation
	public string Tag {
		get {
			return "ScreenEffectOff";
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

		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(MonoSingleton<ChangeSceneManager>.instance.IsUse, "[ScreenEffectOff] 使用方法が間違っています。", (Condition) => {
			if(!Condition)
			{
				isEnd = true;
			}
		});

		// Without an active effect there is nothing to watch, so no subscriptions are made.
		if(!MonoSingleton<ChangeSceneManager>.instance.IsUse)
		{
			return;
		}

		// 何かしら処理してつながっている前提
		// 処理開始したらフォードインで元に戻す
		Observable.EveryUpdate()
			.Where(_ => MonoSingleton<ChangeSceneManager>.instance.State == ChangeSceneManager.eChangeState.Loading)
			.Take(1)
			.Subscribe(__ => MonoSingleton<ChangeSceneManager>.instance.StartFadeIn());
		
		// Take(1) makes each watcher fire once and complete; this second one holds IsEnd false
		// until State reads Wait.
		Observable.EveryUpdate()
			.Where(_ => MonoSingleton<ChangeSceneManager>.instance.State == ChangeSceneManager.eChangeState.Wait)
			.Take(1)
			.Subscribe(_ => isEnd = true);
	}
	#endregion


}
