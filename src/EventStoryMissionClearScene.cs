/*
 * Scene for the event story mission-clear screen. It plays the menu BGM during the wait phase. On
 * start it loads the clear prefab from the current event's asset bundle, places it on the UI
 * canvas and calls MissionClear, which drives the rest of the screen.
 */
using System.Collections;
using Core.Base;
using Core.Extension;
using Core.Scene;
using Core.Sound;
using UnityEngine;

public class EventStoryMissionClearScene : SceneBase
{
    public override string mSceneName
    {
        get
        {
            return "21_EventStoryMissionClear";
        }
    }

    public override IEnumerator Wait_Action()
    {
        MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU, 1f, false, 0.8f, true);
        yield return 0;
    }

    public override void UpdateStart_Action()
    {
        // The bundle name matches the one the mission scene builds from the event's resource_name,
        // but a different asset is loaded. SetParent with false keeps the prefab's local layout
        // rather than its world position.
        CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name + "EventStoryMissionPrefab", "EventStoryMissionClearPrefab", delegate(GameObject obj)
        {
            obj.transform.SetParent(UICanvas.transform, false);
            obj.gameObject.SetActive(true);
            obj.GetComponent<EventStoryMissionClearManager>().MissionClear();
            // The screen effect is ended only after MissionClear has been started on the placed
            // prefab.
            CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
        });
    }

    public override void Update_Action()
    {
    }

    public override IEnumerator Removeing_Action()
    {
        yield return 0;
    }

    public override IEnumerator StackIn_Action()
    {
        yield return 0;
    }

    public override float GameMainSize_W
    {
        get
        {
            return 0.01f;
        }
    }

    public override float GameMainSize_H
    {
        get
        {
            return 0.01f;
        }
    }

    public override bool mAutomaticTransition
    {
        get
        {
            return false;
        }
    }
}
