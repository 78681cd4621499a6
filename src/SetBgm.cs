/*
 * Plays background music, either from an asset-bundle resource or from a BGMID enum entry chosen
 * by name. IsEnd is always true, so the runner does not wait for loading or playback.
 * ScenarioManager.NOW_BGM_NAME records the resource name on the asset-bundle path and is cleared
 * on the enum path.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;
using Core.Sound;
using Core.Extension;

/// <summary>
/// 音楽再生
/// </summary>
public class SetBgm : ICommand, IPreCommand
{
    public string Tag
    {
        get
        {
            return "bgm";
        }
    }


    public bool IsEnd
    {
        get
        {
            return true;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
  
    }

    /// <summary>
    /// 音楽再生 enumのBGMIDからファイル名を参照し再生する
    /// resource　リソース名
    /// name　ファイル名
    /// </summary>
    /// <param name="command"></param>
    public void Command(Dictionary<string, string> command)
    {

        // When resource is given, name is ignored entirely.
        var tmp_bgmfileName = CommandController.GetCommand("resource", command, string.Empty);


        if (string.IsNullOrEmpty(tmp_bgmfileName))
        {
            // 音楽のファイル名
            var tmp_bgmName = CommandController.GetCommand("name", command, string.Empty);

            //引数が入っていない場合
            CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(tmp_bgmName), "[bgm] nameが指定されていません。",
            Condition =>
            {
                if (Condition)
                {
                    // Stays at -1 when no enum name matches, and that makes the next error check
                    // fail.
                    int idex = -1;

                    // Enumのファイル名一覧を取得する
                    var names = EnumExtension.GetEnumNames<BGMID>();

                    //Enumの数だけ回す
                    for (var i = 0; i < names.Length; i++)
                    {

                        // 一致した際
                        if (names[i] == tmp_bgmName)
                        {
                            // The match is exact and case-sensitive, and the first match wins.
                            idex = i;
                            break;
                        }
                    }

                    // BGMがEnumに登録されていない場合
                    CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck((idex != -1), "[bgm] BGM Not Found.",
                    bgmCond =>
                    {
                        if (bgmCond)
                        {
                            //途中に他の音楽リソースを再生していた場合、一旦クリアする
                            CachedMonoSingleton<ScenarioManager>.instance.NOW_BGM_NAME = string.Empty;
                            // The position i in the name list is cast straight to BGMID. The
                            // position is therefore used as the enum value.
                            SoundManager.instance.bgmPlay((BGMID)idex);
                        }
                    });
                }
            });
        }

        else
        {
            // BGMを再生
            CachedMonoSingleton<LoadAssetBundle>.instance.LoadBGMInfo(tmp_bgmfileName, (audioclip) =>
            {
                // Set only once the clip has loaded. If the load never calls back, the previous
                // name remains.
                CachedMonoSingleton<ScenarioManager>.instance.NOW_BGM_NAME = tmp_bgmfileName;
                SoundManager.instance.bgmPlay(audioclip);
            });
        }

    }



}
