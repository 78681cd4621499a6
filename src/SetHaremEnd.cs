/*
 * Ends harem mode: it clears ScenarioManager's flag and calls HaremManager.EndHarlemMode. After
 * WaitYieldFunction(0.5f) finishes, it re-enables colliders and reports completion.
 */
using UnityEngine;
using System.Collections.Generic;

using Core.Base;

/// <summary>
/// ハレム終了
/// </summary>
public class SetHaremEnd : ICommand, IPreCommand
{
	public string Tag
	{
		get {
			return "EndHarem";
		}
	}

	private bool isEnd = true;

	public bool IsEnd
	{
		get{ 
			return isEnd;
		}
	}

	public void PreCommand(Dictionary<string, string> command)
	{
	
	}

	public void Command(Dictionary<string, string> command)
	{	
		isEnd = false;

		CachedMonoSingleton<ScenarioManager>.instance.isHarlemMode = false;

        MonoSingleton<HaremManager>.instance.EndHarlemMode();

        // The coroutine runs on ScenarioManager because this command is not a MonoBehaviour, and
        // isEnd stays false until it finishes.
        CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(0.5f,()=>{
            CachedMonoSingleton<ScenarioManager>.instance.SetColliderActive(true);
			isEnd = true;
        }));
	}
}
