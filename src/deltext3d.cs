/*
 * Handles delText3D by destroying the child of Game.T3D named by name. Both error callbacks do
 * nothing and IsEnd is always true, so the null check is what keeps Destroy from running on a
 * missing object.
 */
using UnityEngine;
using Core.Base;
using Core;
using System.Collections.Generic;

public class DelText3D : ICommand , IPreCommand
{
	
	public string Tag {
		get {
			return "delText3D";
		}
	}

	public bool IsEnd {
		get {
			return true;
		}
	}
	
	public void PreCommand(Dictionary<string, string> command){
	}
	
	public void Command(Dictionary<string, string> command){
		// -- 指定値受け取り --
		string name = CommandController.GetCommand("name", command);			// エラー確認用の名前名

		// -- 指定値データ変換処理 --
		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck (
			!string.IsNullOrEmpty (name), "[Text3D] nameが指定されていません。",
			Condition => { return;
		}
		);
		
		Transform t3d = CachedMonoSingleton<ScenarioManager>.instance.Game.T3D.FindChild (name);
		CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck (
			t3d != null, "[Text3D] nameが存在していません。",
			Condition => { return;
		}
		);
		
		if (t3d == null) return;
		UnityEngine.Object.Destroy(t3d.gameObject);

	}
}
