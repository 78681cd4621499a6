/*
 * Handles vibrate, which shakes the device for time seconds (default 1). It first fetches user
 * options asynchronously and ends at once if vibration is disabled. On Android it calls the system
 * vibrator service through JNI for time×1000 ms. Elsewhere it calls Handheld.Vibrate every frame
 * until a timer of that length fires. With wait=true, isEnd becomes true only after time seconds;
 * otherwise it becomes true right after the vibration starts.
 */
using UnityEngine;
using System.Collections;
using Core.Base;
using System;
using System.Collections.Generic;
using UniRx;

public class Vibrate : ICommand , IPreCommand{

	private const float iOSVibrateTime = 0.04f;

	public string Tag {
		get {
			return "vibrate";
		}
	}

	private bool isEnd = true;

	public void PreCommand(Dictionary<string, string> command){ 
	}

	public void Command(Dictionary<string, string> command){
		isEnd = false;

		string time = CommandController.GetCommand("time", command, "1");
		// CommandController reads this same key with default "true", so it tracks this command
		// even without a wait argument. Here the default is false, so isEnd turns true immediately
		// in that case.
		string wait = CommandController.GetCommand("wait", command, "false");

		float l_time = Convert.ToSingle (time);
		bool l_wait = Convert.ToBoolean (wait);

		CUser user = new CUser ();
		user.GetUserOption (CachedMonoSingleton<ScenarioManager> .instance, result => {
			if (result.vibration == false){
				isEnd = true;
				return;
			}

			// The check only reports times of 0.05 or less; vibration is still attempted below.
			CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck (
				l_time > 0.05f, "[vibrate]Androidでは0.05秒以下の場合は振動しません。",
				Condition =>{
				if(!Condition){
				isEnd = true;
				}
				});
		
			if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject vibrator= currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");
			// Seconds become whole milliseconds, rounded down: time 1.25 gives 1250, 0.0405 gives
			// 40.
			long milliseconds = (long)Mathf.Floor(l_time * 1000);
			vibrator.Call("vibrate", milliseconds);
		
			// Releases the JNI references created above.
			vibrator.Dispose();
			currentActivity.Dispose();
			unityPlayer.Dispose();
			} else {
				CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(TakeVibrate(l_time));
			}

			if (l_wait) {
				CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(l_time, () =>{
					isEnd = true;
				}));
			} else {
				isEnd = true;
			}
		});
	}

	IEnumerator TakeVibrate(float time){
		bool loop = true;
		Observable.Timer(TimeSpan.FromSeconds(time)).Subscribe(_ => {
			loop = false;
		});

		// The timer subscription clears loop, which stops the per-frame Handheld.Vibrate calls.
		while (loop) {
			Handheld.Vibrate ();
			yield return 0;
		}

		yield return 0;

	}

	public bool IsEnd {
		get {
			return isEnd;
		}
	}
}
