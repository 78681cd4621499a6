/*
 * Handles Text3D by creating a TextMesh from the prefab under Game.T3D. It names the object and
 * sets position, rotation, scale, message, font size and color from arguments with defaults. Name,
 * message and name uniqueness are checked through ScriptErrorCheck, whose callbacks set isEnd on
 * failure, and the isEnd test before instantiation skips creation. Otherwise all work is
 * synchronous and isEnd is true again when Command returns. moveText3D and delText3D find the
 * object by the name given here.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;
using System;
using UniRx;

public class ShowText3D : ICommand , IPreCommand
{
	public string Tag {
		get {
			return "Text3D";
		}
	}

	private bool isEnd = true;
	public bool IsEnd {
		get {
			return isEnd;
		}
	}

	public void PreCommand(Dictionary<string, string> command){
	}

	public void Command(Dictionary<string, string> command){
		isEnd = false;

		// -- 指定値受け取り --
		string name       = CommandController.GetCommand("name", command);			// 名前
		string message    = CommandController.GetCommand("message", command);		// メッセージ
		string size       = CommandController.GetCommand("size", command, "1");		// 縮小率
		// Converted with Convert.ToInt32, so a fractional value such as "26.5" throws
		// FormatException.
		string fontsize   = CommandController.GetCommand("fontsize", command, "26");	// 文字サイズ
		string rotatex    = CommandController.GetCommand("rotatex", command, "0");	// 回転x
		string rotatey    = CommandController.GetCommand("rotatey", command, "0");	// 回転y
		string rotatez    = CommandController.GetCommand("rotatez", command, "0");	// 回転z
		string posx       = CommandController.GetCommand("posx", command, "0");		// 座標x
		string posy       = CommandController.GetCommand("posy", command, "0");		// 座標y
		string posz       = CommandController.GetCommand("posz", command, "0");		// 座標z
		// Color components are 0–1 floats; the defaults give opaque white.
		string r          = CommandController.GetCommand("r", command, "1");			// 色 r
		string g          = CommandController.GetCommand("g", command, "1");			// 色 g
		string b          = CommandController.GetCommand("b", command, "1");			// 色 b
		string a          = CommandController.GetCommand("a", command, "1");			// 色 a

		// -- 指定値データ変換処理 --
		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck (
			! string.IsNullOrEmpty (name), "[Text3D] nameが指定されていません。",
			Condition => {
			if (!Condition) {
				isEnd = true;
			}
		}
		);

		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck (
			! string.IsNullOrEmpty (message), "[Text3D] messageが指定されていません。",
			Condition => {
			if (!Condition) {
				isEnd = true;
			}
		}
		);

		float sizeVal       = Convert.ToSingle(size);
		int fontsizeVal     = Convert.ToInt32(fontsize);
		float rotateXVal    = Convert.ToSingle(rotatex);
		float rotateYVal    = Convert.ToSingle(rotatey);
		float rotateZVal    = Convert.ToSingle(rotatez);
		float posXVal       = Convert.ToSingle(posx);
		float posYVal       = Convert.ToSingle(posy);
		float posZVal       = Convert.ToSingle(posz);
		float alphaVal      = Convert.ToSingle(a);
		float rVal          = Convert.ToSingle(r);
		float gVal          = Convert.ToSingle(g);
		float bVal          = Convert.ToSingle(b);

		// -- エラー検知 --

		// 名前被りは不可.
		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(
			CachedMonoSingleton<ScenarioManager>.instance.Game.T3D.FindChild (name) == null,
			"[Text3D] nameが重複しています。",
			Condition => {
			if (!Condition) {
				isEnd = true;
			}
		});
		
		// isEnd was cleared at the start, so it is true here only if a check callback above
		// reported a failure.
		if (isEnd) return;

		// -- 処理開始 --

		GameObject obj;

		obj = UnityEngine.Object.Instantiate (CachedMonoSingleton<ScenarioManager>.instance.prefab.TextMesh3D) as GameObject;
		// SetParent keeps the world position, but localPosition is overwritten right after.
		obj.transform.SetParent (CachedMonoSingleton<ScenarioManager>.instance.Game.T3D);
		
		// 座標再調整
		obj.transform.localPosition = new Vector3 (posXVal, posYVal, posZVal);
		// Rotate adds these angles to the instance's current rotation in its own space, unlike
		// moveText3D, which sets rotation absolutely.
		obj.transform.Rotate (rotateXVal, rotateYVal, rotateZVal);
		// Uniform scale: size 0.5 gives (0.5, 0.5, 0.5).
		obj.transform.localScale = Vector3.one * sizeVal;
		obj.name = name;
		
		// -- テキスト情報 --
		obj.GetComponent<TextMesh> ().text     = message;
		obj.GetComponent<TextMesh> ().fontSize = fontsizeVal;
		obj.GetComponent<TextMesh> ().color    = new Color (rVal, gVal, bVal, alphaVal);

		isEnd = true;
	}
}
