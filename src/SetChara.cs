/*
 * Creates a character from an asset bundle, places it under Game.Chara, sets its face, fades it in
 * and scales it. Command parses the arguments first. It then handles an existing character with
 * the same name and refuses while a still is shown. Only after that does it start the asynchronous
 * load; IsEnd turns true when the fade ends. A negative size mirrors the character horizontally.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using Core.Base;

/// <summary>
/// キャラクター生成
/// </summary>
public class SetChara : ICommand, IPreCommand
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
            return "chara";
        }
    }


    public void PreCommand(Dictionary<string, string> command)
    {
   
    }
    /// <summary>
    /// キャラ画像生成
    /// resource　名前
    /// face　表情
    /// alpha アルファ値
    /// time フェードの時間 
    /// x x座標
    /// y y座標
    /// z z座標
    /// size キャラクターの倍率
    /// </summary>
    /// <param name="command"></param>
    public void Command(Dictionary<string, string> command)
    {
        this.isEnd = false;
        // The resource name doubles as the GameObject name, and it is the key FindChild uses for
        // duplicates.
        var tmp_charaName = CommandController.GetCommand("resource", command, string.Empty);

        //引数が入っていない場合
        CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(tmp_charaName), "[chara] resourceが指定されていません。",
        Condition =>
        {
            if (!Condition)
            {
                isEnd = true;
            }
        });

        // 以下に表情を入れた場合
        var tmp_face = CommandController.GetCommand("face", command, "0");
        // 透明度
        var tmp_charaalpha = CommandController.GetCommand("alpha", command, "1");
        // フェードの時間
        var tmp_time = CommandController.GetCommand("time", command, "1");
        // ポジション
        var tmp_x = CommandController.GetCommand("x", command, "0");
        var tmp_y = CommandController.GetCommand("y", command, "0");
        var tmp_z = CommandController.GetCommand("z", command, "0");
        var tmp_Mx = CommandController.GetCommand("size", command, "1");


        // 透明度を数値に変換
        float l_alpha = System.Convert.ToSingle(tmp_charaalpha);
        // フェードの時間
        float l_time = System.Convert.ToSingle(tmp_time);
        // キャラクターのポジション
        Vector3 pos = new Vector3(System.Convert.ToSingle(tmp_x), System.Convert.ToSingle(tmp_y), System.Convert.ToSingle(tmp_z));
        // キャラクターの倍率
        float l_size = System.Convert.ToSingle(tmp_Mx);

        // A character that already exists is reported as an error. The callback below destroys it
        // unless a still is active, so a new copy can replace it.
        Transform check = CachedMonoSingleton<ScenarioManager>.instance.Game.Chara.FindChild(tmp_charaName);

        // すでに同名の生成物がいる場合
        CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(check == null, "[chara] 同じキャラが既に存在します。",
        Condition =>
        {
            if (!Condition && !CachedMonoSingleton<ScenarioManager>.instance.mStillFlag)
            {
                //消去
                Object.Destroy(check.gameObject);
            }
        });

        // スチル再生中はfalse
        CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!CachedMonoSingleton<ScenarioManager>.instance.mStillFlag, "[chara] スチル再生中に設定できません。",
        Condition=>
        {
            if (!Condition)
            {
                isEnd = true;
            }
        });

        // Returns when a failed check's callback has reset isEnd, for example during a still.
        if (isEnd)
        {
            return;
        }
   
		// キャラクターを生性
		CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(tmp_charaName, (bgobj) =>
		{

			bgobj.name = tmp_charaName;
			Transform parent = bgobj.transform;
			// The scale is reset before parenting. The final scale is applied after the fade setup
			// below.
			parent.localScale = Vector3.one;
			parent.SetParent (CachedMonoSingleton<ScenarioManager>.instance.Game.Chara);

			parent.localPosition = pos;
			// プレファブのスクリプト設定 
			Character chara = bgobj.GetComponent<Character>();
			chara.ChangeFace (tmp_face);

			// ローディング処理
			if (l_time > 0)
			{
				float par = 0;
				float countTime = 0;
				// The fade runs from 0 to l_alpha: par = countTime / l_time, clamped to 1 once
				// time has passed.
				var fadeColor = Observable.EveryUpdate().Subscribe (_ => {
					// 表示の明るさを変更
					countTime += Time.deltaTime;
					par = countTime / l_time;
					if (countTime > l_time)
					{
						par = 1;
					}
					chara.SetAlpha (l_alpha * par);
				});
				// When the fade ends, this sets the exact target alpha, marks the command done and
				// disposes the per-frame fade stream.
				Observable.EveryUpdate().Where(_ => par >= 1).Take(1).Subscribe(__ =>
					{
						// アルファ値を変更
						chara.SetAlpha (l_alpha);
						isEnd = true;
						fadeColor.Dispose();
					});
			} else {

				// アルファ値を変更
				chara.SetAlpha (l_alpha);
				isEnd = true;
			}

			// 比率の変更
			if (l_size < 0) {
				l_size = Mathf.Abs (l_size);
				parent.localScale = new Vector3 (-l_size, l_size, l_size);
			} else {
				parent.localScale = Vector3.one * l_size;
			}
		}, true);
    }
    /// <summary>
    /// リソースからSpriteを取得する
    /// </summary>
    /// <param name="resourcesPath"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    private Sprite GetTexture2D(string resourcesPath, string fileName)
    {
        // Loads every sprite under the path and returns the first one whose name matches exactly.
        // Array.Find returns null when none does.
        Sprite[] sprites = Resources.LoadAll<Sprite>(resourcesPath);
        Sprite sprite = System.Array.Find(sprites, (sprite2) => sprite2.name.Equals(fileName));
        return sprite;
    }

}
