using Core.Base;
using Core.Sound;
using System.Collections.Generic;

/// <summary>
/// 立ち絵・背景などの配置データ (Resources/text/user_resource).
/// </summary>
public class UserStandResource
{
  public static UserStandResourceData GetUserStandData()
  {
    var data = UnityEngine.Resources.Load<UnityEngine.TextAsset>("text/user_resource");
    return LitJson.JsonMapper.ToObject<UserStandResourceData>(data.text);
  }

  /// <summary>
  /// シーンに割り当てたBGMを鳴らす
  /// </summary>
  public static void PlayBGM(SceneList.eScene scene)
  {
    var scene_name = System.IO.Path.GetFileName(SceneList.GetScenePath(scene));
    var bgm = GetUserStandData().bgm.Find(a => a.scene_name == scene_name);
    if (bgm != null)
    {
      CachedMonoSingleton<LoadAssetBundle>.instance.LoadBGMInfo(bgm.name, (BgmInfo bgminfo) =>
      {
        MonoSingleton<SoundManager>.instance.bgmPlay(bgminfo);
      });
    }
  }

  public class UserStandResourceData
  {
    public List<DefaultClothing> default_clothing { get; set; }
    public List<DefaultFurniture> default_furniture { get; set; }
    public List<RemoveAvatarType> remove_avatar_type { get; set; }
    public List<CharacterSelect> character_select { get; set; }
    public List<NormalMypage> normal_mypage { get; set; }
    public List<EndingMypage> ending_mypage { get; set; }
    public List<MissionStand> avatar_mission { get; set; }
    public List<MissionStand> game_mission { get; set; }
    public List<MissionStand> talk_mission { get; set; }
    public List<CompleteSheet> complete_sheet { get; set; }
    public List<SideStory> sidestory { get; set; }
    public List<ChapterTitle> chapter_title { get; set; }
    public List<TalkTutorial> talk_tutorial { get; set; }
    public List<GuideEpisodeId> guide_episode_id { get; set; }
    public List<Bgm> bgm { get; set; }

    public enum DefaultType
    {
      BACKGROUBD_F = 2,
    }

    public class DefaultClothing
    {
      public int id { get; set; }
      public string sex { get; set; }
      public string type { get; set; }
    }

    public class DefaultFurniture
    {
      public int id { get; set; }
      public string type { get; set; }
    }

    public class RemoveAvatarType
    {
      public string type { get; set; }
    }

    public class CharacterSelect
    {
      public int id { get; set; }
      public string character { get; set; }
      public string voice1 { get; set; }
      public string voice2 { get; set; }
      public string param1 { get; set; }
      public string param2 { get; set; }
      public string param3 { get; set; }
      public string param4 { get; set; }
      public string param5 { get; set; }
      public string param6 { get; set; }
    }

    public class NormalMypage
    {
      public int id { get; set; }
      public string character { get; set; }
      public string face { get; set; }
      public string background { get; set; }
      public float posMaxLeftX { get; set; }
      public float posMaxLeftY { get; set; }
      public float posMinLeftX { get; set; }
      public float posMinLeftY { get; set; }
      public float posMaxRightX { get; set; }
      public float posMaxRightY { get; set; }
      public float posMinRightX { get; set; }
      public float posMinRightY { get; set; }
    }

    public class EndingMypage
    {
      public int id { get; set; }
      public string character1 { get; set; }
      public string background { get; set; }
      public float posMaxX { get; set; }
      public float posMaxY { get; set; }
      public float posMinX { get; set; }
      public float posMinY { get; set; }
    }

    // avatar_mission, game_mission, talk_mission: キャラクターID順
    public class MissionStand
    {
      public string character1 { get; set; }
      public string character2 { get; set; }
      public string face1 { get; set; }
      public string face2 { get; set; }
      public string background { get; set; }
      public float posX { get; set; }
      public float posY { get; set; }
      public float scale { get; set; }
    }

    public class CompleteSheet
    {
      public string character_id { get; set; }
      public string color { get; set; }
    }

    public class SideStory
    {
      public string character_id { get; set; }
      public string episode_id { get; set; }
      public string mode { get; set; }
      public string name { get; set; }
    }

    public class ChapterTitle
    {
      public int id { get; set; }
      public string chapter1 { get; set; }
      public string chapter2 { get; set; }
      public string chapter3 { get; set; }
      public string chapter4 { get; set; }
      public string chapter5 { get; set; }
      public string chapter6 { get; set; }
      public string chapter7 { get; set; }
      public string chapter8 { get; set; }
      public string chapter9 { get; set; }
      public string chapter10 { get; set; }
      public string chapter11 { get; set; }
      public string chapter12 { get; set; }
      public string chapter13 { get; set; }
      public string chapter14 { get; set; }
      public string chapter15 { get; set; }
    }

    public class TalkTutorial
    {
      public int id { get; set; }
      public string character_id { get; set; }
      public string message { get; set; }
      public string charaPosX { get; set; }
      public string charaPosY { get; set; }
      public string MessagePosx { get; set; }
      public string MessagePosY { get; set; }
      public string MessageDirection { get; set; }
    }

    public class GuideEpisodeId
    {
      public string guide_id { get; set; }
      public string episode_id { get; set; }
    }

    public class Bgm
    {
      public string scene_name { get; set; }
      public string name { get; set; }
    }
  }
}
