/*
 * Handles tapwait. On the current scene "04_Story" it installs a TapAction that sets isEnd,
 * holding the scenario until that action runs. With no current scene or any other scene it ends at
 * once. PreCommand resets isEnd.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;

public class TapWait : ICommand , IPreCommand
{
	public string Tag {
		get {
			return "tapwait";
		}
	}

	private bool isEnd = true;
	public bool IsEnd {
		get {
			return isEnd;
		}
	}

	public void PreCommand(Dictionary<string, string> command){
		isEnd = true;
	}

	public void Command(Dictionary<string, string> command){
		isEnd = false;

		// ストーリー画面の時しかタップ待ちは発生しない
		if (CachedMonoSingleton<SceneManager>.instance.getNowScene ()!=null
		    && CachedMonoSingleton<SceneManager>.instance.getNowScene ().mSceneName=="04_Story") {
			// Assigning replaces any TapAction set earlier.
			CachedMonoSingleton<ScenarioManager>.instance.TapAction = () => {
				isEnd = true;
			};
		} else {
			isEnd = true;
		}
	}
}
