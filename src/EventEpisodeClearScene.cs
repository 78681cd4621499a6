/*
 * Scene definition for the event episode clear screen, with no automatic transition and empty
 * wait, update, removal and stack-in steps.
 */
using Core.Base;
using UnityEngine;

public class EventEpisodeClearScene : SceneBase
{
	private UIHeader uih;

	public override string mSceneName => "21_EventEpisodeClear";

	public override bool mAutomaticTransition => false;

	public override float GameMainSize_W => 0.01f;

	public override float GameMainSize_H => 0.01f;

	public override System.Collections.IEnumerator Wait_Action()
	{
		yield return 0;
	}

	public override void UpdateStart_Action()
	{
		// The prefab path is the event's resource_name prefix plus the prefab name; once loaded it
		// goes under the UI canvas without keeping world position, so it takes the canvas layout.
		CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name + "EventEpisodeClearPrefab", "EventEpisodeClearPrefab", delegate(GameObject obj)
		{
			obj.transform.SetParent(UICanvas.transform, worldPositionStays: false);
			CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
		});
	}

	public override void Update_Action()
	{
	}

	public override System.Collections.IEnumerator Removeing_Action()
	{
		yield return 0;
	}

	public override System.Collections.IEnumerator StackIn_Action()
	{
		yield return 0;
	}
}
