/*
 * Reads a per-event resource table from the bundled JSON asset "text/event_resource" and uses its
 * bgm entries to pick music for the current event and scene. PlayEventBGM takes the first entry
 * matching both ids, falls back to defaultBgm, then loads and plays the music asynchronously and
 * reports through loadEndAct whether anything played.
 */
using Core.Base;
using Core.Sound;
using System;
using System.Collections.Generic;

public class EventUserStandResource
{
  public static EventUserStandResourceData GetUserStandData()
  {
    // The asset is loaded and parsed again on every call.
    var data = UnityEngine.Resources.Load<UnityEngine.TextAsset>("text/event_resource");
    return LitJson.JsonMapper.ToObject<EventUserStandResourceData>(data.text);
  }

  /// <summary>
  /// 引数から該当するBGMを割り当てる
  /// </summary>
  /// <param name="loadEndAct">Load終了時に変更が起きたか通知</param>
  public static void PlayEventBGM(CIMstEvent nowEvent, string defaultBgm = null, Action<bool> loadEndAct = null)
  {
    if (nowEvent != null)
    {
      var data = GetUserStandData();
      // event_id is a string in the JSON, so the numeric id is converted before comparing.
      var event_id = nowEvent.id.ToString();
      var scene_name = CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName;

      // For example, with no matching entry and a null defaultBgm, PlayBgm stays null and the
      // callback receives false.
      var PlayBgm = defaultBgm;
      foreach (var bgm in data.bgm)
      {
        if (bgm.event_id == event_id && bgm.scene_name == scene_name)
        {
          PlayBgm = bgm.name;
          break;
        }
      }

      if (PlayBgm != null)
      {
        CachedMonoSingleton<LoadAssetBundle>.instance.LoadBGMInfo(PlayBgm, (BgmInfo bgminfo) =>
        {
          MonoSingleton<SoundManager>.instance.bgmPlay(bgminfo);
          if (loadEndAct != null) loadEndAct(true);
        });
        // The return stops the false notification below from also firing.
        return;
      }
    }

    // Reached when nowEvent is null or no BGM name was found.
    if (loadEndAct != null) loadEndAct(false);
  }

  public class EventUserStandResourceData
  {
    public List<SceneText> scene_text { get; set; }
    public List<PopupType> popup_type { get; set; }
    public List<Bgm> bgm { get; set; }

    public class SceneText
    {
      public string event_id { get; set; }
      public string scene_name { get; set; }
      public string text_id { get; set; }
      public string text { get; set; }
    }

    public class PopupType
    {
      public string event_id { get; set; }
      public string scene_name { get; set; }
      public string popup_id { get; set; }
      public string index { get; set; }
    }

    public class Bgm
    {
      public string event_id { get; set; }
      public string scene_name { get; set; }
      public string name { get; set; }
    }
  }
}
