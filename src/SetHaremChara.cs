/*
 * Loads a character for harem mode and registers it with HaremManager together with a voice ID
 * range. The object is kept inactive, named "Harem_" plus the resource, parented under Game.Chara,
 * positioned, given a face and scaled. IsEnd turns true only inside the load callback, once the
 * entry has been added to charaParams.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;
using UniRx;


public class SetHaremChara : ICommand , IPreCommand{
	public string Tag {
		get {
			return "setHaremChara";
		}
	}

	/// <summary>
	/// False from the start of Command until the character has been loaded and registered.
	/// </summary>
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
		this.isEnd = false;
		var tmp_charaName = CommandController.GetCommand("resource", command, string.Empty);
		// -1 is the default for both ends of the range when they are not given.
		var tmp_voiceIDrmn = CommandController.GetCommand("voiceID_range_min", command, "-1");
		var tmp_voiceIDrmx = CommandController.GetCommand("voiceID_range_max", command, "-1");
		var tmp_face = CommandController.GetCommand("face", command, "0");

		var tmp_Cx = CommandController.GetCommand("x", command, "0");
		var tmp_Cy = CommandController.GetCommand("y", command, "0");
		var tmp_Cz = CommandController.GetCommand("z", command, "0");
		var tmp_Mx = CommandController.GetCommand("size", command, "1");

		Vector3 pos = new Vector3(System.Convert.ToSingle(tmp_Cx), System.Convert.ToSingle(tmp_Cy), System.Convert.ToSingle(tmp_Cz));
		float l_size = System.Convert.ToSingle(tmp_Mx);
		// キャラクターを生性
		CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(tmp_charaName, (bgobj) =>
			{
				// The object is left inactive here, so it stays hidden until something else
				// activates it.
				bgobj.gameObject.SetActive(false);
				bgobj.name = "Harem_"+tmp_charaName;
				Transform parent = bgobj.transform;
				parent.localScale = Vector3.one;
				parent.SetParent (CachedMonoSingleton<ScenarioManager>.instance.Game.Chara);

				parent.localPosition = pos;
				// プレファブのスクリプト設定 
				Character chara = bgobj.GetComponent<Character>();
				chara.ChangeFace (tmp_face);
				
				// 比率の変更
				if (l_size < 0) {
					l_size = Mathf.Abs (l_size);
					parent.localScale = new Vector3 (-l_size, l_size, l_size);
				} else {
					parent.localScale = Vector3.one * l_size;
				}

				HaremManager.HaremCharaPram tmpHCP = new HaremManager.HaremCharaPram();
				tmpHCP.CharaObj = bgobj.gameObject;
				tmpHCP.min = System.Convert.ToInt32(tmp_voiceIDrmn);
				tmpHCP.max = System.Convert.ToInt32(tmp_voiceIDrmx);
				MonoSingleton<HaremManager>.instance.charaParams.Add(tmpHCP);
				isEnd = true;
			},false);	
	}
}
