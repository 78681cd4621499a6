/*
 * Handles moveText3D, which tweens an existing 3D text under Game.T3D to a local position,
 * rotation and uniform scale over time seconds. It uses iTween with one ease type for all three
 * tweens. Omitted arguments fall back to fixed defaults, not to the object's current values: time
 * and size 1, position and rotation 0, ease easeInOutSine. isEnd becomes true after a coroutine
 * waits the same time, or immediately when the ease name or the object is not found.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;
using Core.Extension;
using System;
using UniRx;

public class MoveText3D : ICommand , IPreCommand
{
	public string Tag {
		get {
			return "moveText3D";
		}
	}

	private bool isEnd = true;
	public bool IsEnd {
		get {
			return isEnd;
		}
	}

	/// <summary>
	/// Resets the flag so a pre-pass never leaves the command marked as running.
	/// </summary>
	public void PreCommand(Dictionary<string, string> command){
		isEnd = true;
	}

	public void Command(Dictionary<string, string> command){
		isEnd = false;

		// -- 指定値受け取り --
		string name       = CommandController.GetCommand("name", command);					// 名前
		string time       = CommandController.GetCommand("time", command,                 "1");	// 移動時間
		string size       = CommandController.GetCommand("size", command,                 "1");	// 縮小率
		string rotatex    = CommandController.GetCommand("rotatex", command,              "0");	// 回転x
		string rotatey    = CommandController.GetCommand("rotatey", command,              "0");	// 回転y
		string rotatez    = CommandController.GetCommand("rotatez", command,              "0");	// 回転z
		string posx       = CommandController.GetCommand("posx", command,                  "0");	// 座標x
		string posy       = CommandController.GetCommand("posy", command,                  "0");	// 座標y
		string posz       = CommandController.GetCommand("posz", command,                  "0");	// 座標z
		string EaseType    = CommandController.GetCommand("EaseType", command, iTween.EaseType.easeInOutSine.ToString());

		// -- 指定値データ変換処理 --
		List<string> name_list = new List<string> (EnumExtension.GetEnumNames<iTween.EaseType>());
		// The match is exact and case-sensitive; "easeinoutsine" gives -1, which stops the command
		// below. The found index is later cast to iTween.EaseType.
		int easeType = name_list.FindIndex(str => str == EaseType);		// 最初に見つかったindex

		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck (
			! string.IsNullOrEmpty (name), "[moveText3D] nameが指定されていません。",
			Condition =>{
			if(!Condition){
				isEnd = true;
			}
		}
		);
		
		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck (
			easeType != -1, "[moveText3D] easeIndexが指定されていません。",
			Condition =>{
			if(!Condition){
				isEnd = true;
			}
		});

		// Returns before the numeric conversions, so a bad ease name never reaches
		// Convert.ToSingle.
		if (easeType == -1) {
			isEnd = true;
			return;
		}
		// Each conversion throws FormatException for a non-numeric argument.
		float timeVal       = Convert.ToSingle(time);
		float sizeVal       = Convert.ToSingle(size);
		float rotateXVal    = Convert.ToSingle(rotatex);
		float rotateYVal    = Convert.ToSingle(rotatey);
		float rotateZVal    = Convert.ToSingle(rotatez);
		float posXVal       = Convert.ToSingle(posx);
		float posYVal       = Convert.ToSingle(posy);
		float posZVal       = Convert.ToSingle(posz);

		// --- 処理開始 ---
		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck (
			! string.IsNullOrEmpty (name), "[Text3D] nameが指定されていません。",
			Condition =>{
			// A failed name check only sets isEnd; the lookup still runs, and only the t3d null
			// check below stops the tween.
			if(!Condition){
				isEnd = true;
			}
		}
		);
		
		Transform t3d = CachedMonoSingleton<ScenarioManager>.instance.Game.T3D.FindChild (name);
		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck (
			t3d != null, "[Text3D] nameが存在していません。",
			Condition =>{
			if(!Condition){
				isEnd = true;
			}
		}
		);
		
		if (t3d == null) {
			isEnd = true;
			return;
		}
		// islocal makes x/y/z apply to the local position, rotation and scale; rotation values are
		// Euler angles in degrees and are set absolutely, not added.
		iTween.MoveTo    (t3d.gameObject, iTween.Hash ("x", posXVal, "y", posYVal, "z", posZVal, "LoopType", iTween.LoopType.none, "EaseType", (iTween.EaseType)easeType, "islocal", true, "time", timeVal));
		iTween.RotateTo  (t3d.gameObject, iTween.Hash ("x", rotateXVal, "y", rotateYVal, "z", rotateZVal, "LoopType", iTween.LoopType.none, "EaseType", (iTween.EaseType)easeType, "islocal", true, "time", timeVal));
		iTween.ScaleTo   (t3d.gameObject, iTween.Hash ("x", sizeVal, "y", sizeVal, "z", sizeVal, "LoopType", iTween.LoopType.none, "EaseType", (iTween.EaseType)easeType, "islocal", true, "time", timeVal));
		
		// Completion is timed separately with the same duration rather than taken from the tweens,
		// so isEnd flips about when they finish.
		CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine (YieldFunction.WaitYieldFunction (timeVal, () => {
			isEnd = true;
		}));
	}
}
