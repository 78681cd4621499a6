/*
 * Removes a named character, optionally fading it toward a target alpha before destroying its
 * GameObject. The character is looked up as a child of Game.Chara, and both the missing-name case
 * and the missing-character case go through ScenarioManager.ScriptErrorCheck. IsEnd is false from
 * the start of Command until the character is destroyed or a check fails. The fade lowers alpha by
 * a fixed rate each second rather than over a fixed duration.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using Core.Base;
using System;

/// <summary>
/// キャラクターの削除
/// </summary>
public class DelChara : ICommand, IPreCommand
{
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
            return "delchara";
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
     
    }
    /// <summary>
    /// キャラ画像削除
    ///  name　名前
    ///alpha アルファ値
    ///fade 削除の速度 
    /// </summary>
    /// <param name="command"></param>
    public void Command(Dictionary<string, string> command)
    {
        this.isEnd = false;
        // An empty default means a missing name fails the check below, and that check's callback
        // sets isEnd back to true.
        var tmp_charaName = CommandController.GetCommand("name", command, string.Empty);

        //引数が入っていない場合
        CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(tmp_charaName), "[delchara] nameが指定されていません。",
        Condition =>
        {
            if (!Condition)
            {
                isEnd = true;
            }
        });


		// 透明度
		var tmp_charaalpha = CommandController.GetCommand("alpha", command, "1");
		// フェードの時間
		var tmp_fade = CommandController.GetCommand("fade", command, "1");

		// 透明度を数値に変換
		float l_alpha = Convert.ToSingle(tmp_charaalpha);

		// fade is a rate in alpha per second, not a duration.
		float l_fade = Convert.ToSingle(tmp_fade);

		
		Transform check = CachedMonoSingleton<ScenarioManager>.instance.Game.Chara.FindChild(tmp_charaName);

		// 指定したキャラクターが存在する場合
		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(check != null, "[delchara] キャラクターが存在しません。",
			Condition=>
			{
				if(Condition)
				{	
					//指定したキャラクターのスクリプト設定 
					Character chara = check.GetComponent<Character>();

					// Example: with fade=2 and alpha=0, addColor falls by 2 per second and reaches
					// 0 after about 0.5 s.
					if (l_fade != 0) {
						float addColor = 1;
						var fadeColor = Observable.EveryUpdate().Subscribe (_ => {
							// 表示の明るさを変更
							addColor -= l_fade * Time.deltaTime;
							chara.SetAlpha(addColor);

						});
						// Fires once addColor has dropped to or below the target alpha. It snaps
						// to that alpha, ends the command, stops the fade stream and then destroys
						// the character.
						Observable.EveryUpdate ().Where (_ => addColor <= l_alpha).Take (1).Subscribe (__ => {
							// アルファ値を変更
							chara.SetAlpha(l_alpha);

							isEnd = true;

							fadeColor.Dispose();

							UnityEngine.Object.Destroy(check.gameObject);

						});

					} else {
						// With a zero fade rate the character is destroyed at once, and no alpha
						// change is applied.
						UnityEngine.Object.Destroy(check.gameObject);
						isEnd = true;
					}
				} else {
					// The character was not found, so the command ends without destroying
					// anything.
					isEnd = true;
				}
			});
	}
}
