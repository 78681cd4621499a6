/*
 * Handles wait by holding the scenario for a number of seconds with a UniRx timer, after fetching
 * user options. time_lq is used when given and still_high_quality is off; otherwise time is
 * required. isEnd turns true when the timer fires or when the time check fails.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;
using System;
using UniRx;

public class WaitTimer : ICommand ,IPreCommand
{
	public string Tag
	{
		get {
			return "wait";
		}
	}
	
	private bool isEnd = true;

	public bool IsEnd
	{
		get {
			return isEnd;
		}
	}
	
	public void PreCommand(Dictionary<string, string> command)
	{
		
	}
	
	public void Command(Dictionary<string, string> command)
	{
		isEnd = false;
		string time    = CommandController.GetCommand("time", command, string.Empty);
		string time_lq = CommandController.GetCommand("time_lq", command, string.Empty);
		CUser user = new CUser();
		user.GetUserOption (CachedMonoSingleton<ScenarioManager> .instance, (option) => {
			// For example, "@wait time=2 time_lq=1" waits 1 second when still_high_quality is off
			// and 2 seconds when it is on.
			if(string.IsNullOrEmpty(time_lq) == false && option.still_high_quality == false){
				float timeValue = Convert.ToSingle(time_lq);
				Observable.Timer(TimeSpan.FromSeconds(timeValue)).Take (1).Subscribe(_ => {
					isEnd = true;
				});
			}else{
				// An empty time fails this check and ends the wait at once instead of waiting.
				CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(
					! string.IsNullOrEmpty(time), "[wait] timeが指定されていません。",
					Condition => {
					if (Condition) {
						float timeValue = Convert.ToSingle(time);
						Observable.Timer(TimeSpan.FromSeconds(timeValue)).Take (1).Subscribe(_ => {
							isEnd = true;
						});
					} else {
						isEnd = true;
					}
				});
			}
		});
		
	}
}
