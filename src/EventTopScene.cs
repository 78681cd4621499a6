/*
 * Scene controller for the event top screen. Wait_Action requests the event header UI part and
 * starts the menu BGM. UpdateStart_Action loads the event's top prefab into the canvas.
 * Removeing_Action and StackIn_Action both slide the header parts away and destroy the header and
 * bottom UI parts. The header reference is set only by the load callback, so teardown relies on
 * that callback having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Core.Sound;

public class EventTopScene : SceneBase
{
  private UIEventHeader uih;

  public override string mSceneName
  {
    get
    {
      // UIEventHeader compares the current scene's name against this same literal to choose menu
      // entries.
      return "21_EventTop";
    }
  }

  public override bool mAutomaticTransition
  {
    get
    {
      return false;
    }
  }

  public override IEnumerator Wait_Action()
  {
    CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.EventTypeA, (UIPartsBase result) => { uih = (UIEventHeader)result; });
    MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU);

    yield return 0;
  }

  public override void UpdateStart_Action()
  {
    // The bundle name is the event's resource_name prefix with "EventTopPrefab" appended, and the
    // screen effect ends only after the prefab has been parented.
    CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name + "EventTopPrefab", "EventTopPrefab", (GameObject obj) =>
    {
      // Passing false keeps the prefab's local layout rather than its world position.
      obj.transform.SetParent(UICanvas.transform, false);
      CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
            });
  }

  public override void Update_Action()
  {
    
  }

  public override IEnumerator Removeing_Action()
  {
    uih.HideSubTitle();
    uih.HideMenuButton();
    CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
    CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
    yield return 0;
  }

  public override IEnumerator StackIn_Action()
  {
    uih.HideSubTitle();
    uih.HideMenuButton();
    CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
    CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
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
}
