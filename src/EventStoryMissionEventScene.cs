using System.Collections;
using Core.Base;

/// <summary>
/// イベントミッション発生シーン (21_EventStoryMissionEvent): the event story's mission is announced. The flag
/// MISSION_CLEAR_EVENT_(character) = 1 makes the next episode start show the mission clear once the mission is met;
/// a tap (Next) leads to the mission.
/// </summary>
public class EventStoryMissionEventScene : SceneBase
{
	public override string mSceneName { get { return "21_EventStoryMissionEvent"; } }

	public override IEnumerator Wait_Action()
	{
		new CEvent().GetEventMainCharacter(this, EventManager.instance.NowEntryEvent, mainChara =>
		{
			CHash.Add("MISSION_CLEAR_EVENT_" + mainChara.character_id, 1);
		});
		yield return 0;
	}

	public override void UpdateStart_Action()
	{
		CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
	}

	public override void Update_Action()
	{
	}

	public void Next()
	{
		if (CachedMonoSingleton<SceneManager>.instance.IsChange) return;
		EventManager.instance.ChangeSceneToEventMission();
	}

	public override IEnumerator Removeing_Action()
	{
		yield return 0;
	}

	public override float GameMainSize_W { get { return 0.01f; } }
	public override float GameMainSize_H { get { return 0.01f; } }
}
