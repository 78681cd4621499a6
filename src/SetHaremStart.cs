/*
 * Starts harem mode. It stores a HarlemData for ScenarioManager and moves GameMain/Collider to the
 * given offset. It then drives a scene round trip with UniRx streams: once in 04_Story it switches
 * to _StoryHarlem, waits for 04_StoryHarlem, then waits for 04_Story again. IsEnd turns true only
 * when play is back in 04_Story.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using System;
using Core.Base;
using Core.Scene;

/// <summary>
/// ハレム開始
/// </summary>
public class SetHaremStart : ICommand, IPreCommand{
	public string Tag {
		get {
			return "StartHarem";
		}
	}
	
	private bool isEnd = true;
	public bool IsEnd{
		get{ 
			return isEnd;
		}
	}

	public void PreCommand(Dictionary<string, string> command)
	{
     
	}

	public void Command(Dictionary<string, string> command)
	{
		isEnd = false;
		var tmp_charaMap = CommandController.GetCommand("resource", command, string.Empty);
		// The defaults are 1 for charaId, x, y and scale, 0 for face and for both offsets.
		var tmp_charaId = CommandController.GetCommand("charaId", command, "1");

		var tmp_Cx = CommandController.GetCommand("x", command, "1");
		var tmp_Cy = CommandController.GetCommand("y", command, "1");
		var tmp_scale = CommandController.GetCommand("scale", command, "1");
		var tmp_face = CommandController.GetCommand("face", command, "0");

		var tmp_offset_x = CommandController.GetCommand("offset_x", command, "0");
		var tmp_offset_y = CommandController.GetCommand("offset_y", command, "0");


		//引数が入っていない場合
		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(tmp_charaMap), "[StartHarem]resource未定義",
			Condition =>
			{
			});
		// The error-check callback does nothing, so this explicit test is what ends the command on
		// a missing resource.
		if (string.IsNullOrEmpty(tmp_charaMap))
		{
			isEnd = true;
			return;
		}
		float l_Cx = Convert.ToSingle(tmp_Cx);
		float l_Cy = Convert.ToSingle(tmp_Cy);
		float l_scale = Convert.ToSingle(tmp_scale);
		float l_offsetX = Convert.ToSingle(tmp_offset_x);
		float l_offsetY = Convert.ToSingle(tmp_offset_y);



		CachedMonoSingleton<ScenarioManager>.instance.UseHarlemData = new ScenarioManager.HarlemData (System.Convert.ToInt32(tmp_charaId), tmp_charaMap, new Vector3 (l_Cx, l_Cy,0), l_scale, tmp_face, l_offsetX, l_offsetY);
		// The offset is applied to the collider root by its path, so hit areas created later are
		// shifted by the same amount.
		GameObject.Find ("GameMain/Collider").transform.localPosition = new Vector3 (l_offsetX, l_offsetY, 0);

		//ハレムの場合にのみ通るストリーム
		var onHaremAsObservable = Observable.EveryUpdate()                                        //毎フレーム実行
			.Where(_ => CachedMonoSingleton<SceneManager>.instance.getNowScene() != null)     //シーンがnullではない
			.Select(_ => CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName) //シーン名を取得
			.Where(a => a == "04_Story")                                                      //シーン名が04_Storyの場合
			.Skip(1);                                                                    //最初の呼び出しをスキップで受け取る

		// Despite the variable's name, it matches the 04_StoryHarlem scene.
		var onStoryAsObservable = Observable.EveryUpdate()                                        //毎フレーム実行
			.Where(_ => CachedMonoSingleton<SceneManager>.instance.getNowScene() != null)     //シーンがnullではない
			.Select(_ => CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName) //シーン名を取得
			.Where(a => a == "04_StoryHarlem")//シーン名が04_StoryHarlemの場合
			.Skip(1);

		// Both streams also ignore frames while ChangeSceneManager.IsUse is true, which is during
		// a scene change.
		var StoryAsObservable = onHaremAsObservable.Where(_ => ChangeSceneManager.instance.IsUse == false);   //同じフレームでシーン切り替え途中でないとき
		var HearmAsObservable = onStoryAsObservable.Where(_ => ChangeSceneManager.instance.IsUse == false);   //同じフレームでシーン切り替え途中でないとき

		// The nesting fixes the order: change to the harem scene, wait to arrive, then wait to
		// come back to 04_Story. Each Take(1) subscription starts with its own Skip(1).
		StoryAsObservable.Take(1).Subscribe(_ => 
			{
				//シーン遷移処理
				CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._StoryHarlem, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentStack, true, 0);

				//ハレムシーンへの遷移を待つ
				HearmAsObservable.Take(1).Subscribe(__ =>
					{
						StoryAsObservable.Take(1).Subscribe(___ =>
							{
								isEnd = true;
							});
					});
			});


	}
}
