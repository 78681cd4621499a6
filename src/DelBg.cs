/*
 * Deletes the background by fading both background renderers, current and next, from full opacity
 * down to zero. Command resizes both sprites to the camera, then drives the fade from per-frame
 * UniRx streams. IsEnd stays false until the fade has finished. When time is zero or negative,
 * both are cleared at once.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using Core.Base;
using System;

/// <summary>
/// 画像削除
/// </summary>
public class DelBg : ICommand, IPreCommand
{

    /// <summary>
    /// Becomes false when Command starts and true once both backgrounds are fully transparent.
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
            return "delbg";
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    /// <summary>
    /// time フェードの時間 
    /// </summary>
    /// <param name="command"></param>
    public void Command(Dictionary<string, string> command)
    {
        this.isEnd = false;

        // フェードの時間
        var tmp_time = CommandController.GetCommand("time", command, "1");

        // フェードの時間
        float l_time = Convert.ToSingle(tmp_time);

        SpriteRenderer NowImage = CachedMonoSingleton<ScenarioManager>.instance.Game.BG.NowBG;
        SpriteRenderer NextImage = CachedMonoSingleton<ScenarioManager>.instance.Game.BG.NextBG;

        // 大きさを設定
        NowImage.transform.GetComponent<SpriteSizeToCam>().SetImageSize();
        NextImage.transform.GetComponent<SpriteSizeToCam>().SetImageSize();

        // ローディング処理
        if (l_time > 0)
        {
            float par = 0;
            float countTime = 0;

            // Alpha is always written as 1 - par, so the fade starts at full opacity whatever
            // alpha the renderers had before. Example: with time=2, after 0.5 s par is 0.25 and
            // alpha is 0.75.
            var fadeColor = Observable.EveryUpdate().Subscribe(_ =>
            {
                // 表示の明るさを変更
                countTime += Time.deltaTime;

                par = countTime / l_time;
                // Clamps the ratio so the last frame cannot push alpha below zero.
                if (countTime > l_time)
                {
                    par = 1;
                }

                // アルファ値を変更
                NowImage.color = new Color(1f, 1f, 1f, 1f - par);
                NextImage.color = new Color(1f, 1f, 1f, 1f - par);
            });

            // A second stream polls par each frame and fires only once it reaches 1. It then
            // writes the final zero alpha, marks the command finished and disposes the fade
            // subscription so it stops updating.
            Observable.EveryUpdate().Where(_ => par >= 1).Take(1).Subscribe(__ =>
            {
                // アルファ値を変更
                NowImage.color = new Color(1f, 1f, 1f, 1f - par);
                NextImage.color = new Color(1f, 1f, 1f, 1f - par);

                isEnd = true;

                fadeColor.Dispose();
            });
        }
        else
        {
            NowImage.color = new Color(1f, 1f, 1f, 0);
            NextImage.color = new Color(1f, 1f, 1f, 0);
            isEnd = true;
        }
    }
}
