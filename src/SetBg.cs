/*
 * Sets a new background by loading a sprite and cross-fading it in over the previous one. Two
 * renderers are used: the picture in NextBG is first copied into NowBG, then NextBG receives the
 * new sprite and fades from 0 to the requested alpha. Command rejects a missing resource or an
 * active still, and in either case ends early. Otherwise IsEnd stays false until the asynchronous
 * load has finished and the fade completes.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using Core.Base;
using System;

/// <summary>
/// BG
/// </summary>
public class SetBg : ICommand, IPreCommand
{

    /// <summary>
    /// Doubles as the early-exit signal: the error-check callbacks set it back to true on failure.
    /// </summary>
    private bool isEnd = true;
    public bool IsEnd
    {
        get
        {
            return this.isEnd;
        }
    }


    public string Tag
    {
        get
        {
            return "bg";
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
   
    }
    /// <summary>
    /// 背景
    /// resource　リソース名
    /// alpha アルファ値
    /// time フェードの時間 
    /// </summary>
    /// <param name="command"></param>
    public void Command(Dictionary<string, string> command)
    {
        this.isEnd = false;
        // Required. An empty value fails the first check below.
        var tmp_bgfileName = CommandController.GetCommand("resource", command, string.Empty);

        // 背景ファイルパスが入っていなければfalse
        CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(tmp_bgfileName), "[bg] resourceが指定されていません。",
        Condition =>
        {
            if (!Condition)
            {
                isEnd = true;
            }
        });

        // スチル再生中はfalse
        CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!CachedMonoSingleton<ScenarioManager>.instance.mStillFlag, "[bg] スチル再生中に設定できません。",
        Condition =>
        {
            if (!Condition)
            {
                isEnd = true;
            }
        });

        // Returns if a failed check's callback has already set isEnd to true, so no load or fade
        // starts.
        if (isEnd)
        {
            return;
        }

        // 透明度
        var tmp_bgcolor = CommandController.GetCommand("alpha", command, "1");
        // フェードの時間
        var tmp_time = CommandController.GetCommand("time", command, "1");


        // 透明度を数値に変換
        float l_alpha = Convert.ToSingle(tmp_bgcolor);
        // フェードの時間
        float l_time = Convert.ToSingle(tmp_time);

        // 読み込んだ画像を設定する
        CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(tmp_bgfileName, (sprite) =>
        {
            SpriteRenderer nowimage = CachedMonoSingleton<ScenarioManager>.instance.Game.BG.NowBG;
            SpriteRenderer nextimage = CachedMonoSingleton<ScenarioManager>.instance.Game.BG.NextBG;

            // Copies the previous background into NowBG so it stays visible underneath while
            // NextBG fades in the new sprite.
            nowimage.sprite = nextimage.sprite;
            nowimage.color = nextimage.color;

            // This is the same renderer as nextimage. The fade below targets it.
            SpriteRenderer img = CachedMonoSingleton<ScenarioManager>.instance.Game.BG.NextBG;

            // 画像を設定
            img.sprite = sprite;

            // 大きさを設定
            nowimage.transform.GetComponent<SpriteSizeToCam>().SetImageSize();
            nextimage.transform.GetComponent<SpriteSizeToCam>().SetImageSize();

            // ローディング処理
            if (l_time > 0)
            {
                float par = 0;
                float countTime = 0;

                // Alpha rises as l_alpha * par. Example: alpha=0.8 and time=2 give 0.4 after 1 s
                // and 0.8 at 2 s.
                var fadeColor = Observable.EveryUpdate().Subscribe(_ =>
                {
                    // 表示の明るさを変更
                    countTime += Time.deltaTime;

                    par = countTime / l_time;
                    if (countTime > l_time)
                    {
                        par = 1;
                    }

                    // アルファ値を変更
                    img.color = new Color(1f, 1f, 1f, l_alpha * par);
                });

                // When par reaches 1 this sets the exact target alpha, ends the command and
                // disposes the fade stream.
                Observable.EveryUpdate().Where(_ => par >= 1).Take(1).Subscribe(__ =>
                {
                    // アルファ値を変更
                    img.color = new Color(1f, 1f, 1f, l_alpha);

                    isEnd = true;

                    fadeColor.Dispose();
                });
            }
            else
            {
                // A zero or negative time shows the new background at its target alpha
                // immediately.
                img.color = new Color(1f, 1f, 1f, l_alpha);
                isEnd = true;
            }
        });

    }
}
