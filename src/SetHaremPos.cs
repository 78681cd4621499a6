/*
 * Creates one harem hit area. A new "Collider" object under Game.Collider gets a quad mesh, a
 * BoxCollider2D and a HaremCollider that holds a voice ID range and an aspect ratio. The command
 * finishes immediately. In debug mode the area is also drawn as a translucent red quad.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using System;
using Core.Base;
using Core.Scene;

/// <summary>
/// コライダー設置
/// </summary>
public class SetHaremPos : ICommand, IPreCommand{
	public string Tag {
		get {
			return "setHaremPos";
		}
	}

	public bool IsEnd{
		get{ 
			return true;
		}
	}

	public void PreCommand(Dictionary<string, string> command)
	{

	}

	/// <summary>
	/// コライダーを設定し、当たり判定を生み出す
	/// x y z X,Y,Z座標　
	/// radius　幅
	/// aspect_ratio　アスペクト比
	/// voiceID_range_min　最小ボイスID
	/// voiceID_range_max　最大ボイスID　
	/// </summary>
	/// <param name="command"></param>
	public void Command(Dictionary<string, string> command)
	{
		var tmp_Cx = CommandController.GetCommand("x", command, "0");
		var tmp_Cy = CommandController.GetCommand("y", command, "0");
		var tmp_Cz = CommandController.GetCommand("z", command, "0");
		var tmp_radius = CommandController.GetCommand("radius", command, "1");
		var tmp_ratio = CommandController.GetCommand("aspect_ratio", command, "1.0");
		var tmp_voiceIDrmn = CommandController.GetCommand("voiceID_range_min", command, "-1");
		var tmp_voiceIDrmx = CommandController.GetCommand("voiceID_range_max", command, "-1");
		float l_Cx = Convert.ToSingle(tmp_Cx);
		float l_Cy = Convert.ToSingle(tmp_Cy);
		float l_Cz = Convert.ToSingle(tmp_Cz);
		float l_radius = Convert.ToSingle(tmp_radius);
		float l_ratio = Convert.ToSingle(tmp_ratio);
		// The values are parsed as floats and then truncated toward zero, so "2.7" becomes 2.
		int l_voiceIDrmn = (int)Convert.ToSingle(tmp_voiceIDrmn);
		int l_voiceIDrmx = (int)Convert.ToSingle(tmp_voiceIDrmx);


		Vector3 pos = new Vector3(l_Cx, l_Cy, l_Cz);

		GameObject tmpCollider = new GameObject("Collider");
		tmpCollider.transform.SetParent(CachedMonoSingleton<ScenarioManager>.instance.Game.Collider);
		// A quad is 1 unit wide, so scaling by radius / 0.5 makes the full width twice the radius.
		// Example: radius=1 and aspect_ratio=1.5 give a scale of (2, 3, 2).
		tmpCollider.transform.localScale = new Vector3(l_radius/0.5f,l_ratio*l_radius/0.5f,l_radius/0.5f);
		tmpCollider.transform.localPosition = pos;
		tmpCollider.AddComponent<MeshFilter>();
		// The temporary primitive only supplies its quad mesh and is destroyed right after.
		GameObject tmpObj = GameObject.CreatePrimitive(PrimitiveType.Quad);
		MeshFilter primMesh = tmpObj.GetComponent<MeshFilter>();
		tmpCollider.GetComponent<MeshFilter>().mesh = primMesh.mesh;
		GameObject.Destroy(tmpObj);

		if (Utiles.debug) {
			tmpCollider.AddComponent<MeshRenderer> ();
			var tmpMT = new Material(Shader.Find("UI/Default"));
			tmpMT.color = new Color(1,0,0,0.4f);
			Material[] materials = { tmpMT };
			tmpCollider.GetComponent<MeshRenderer> ().materials = materials;
		}

		// BoxCollider2D is added after the mesh and scale have been set.
		BoxCollider2D tmpBC2 = tmpCollider.AddComponent<BoxCollider2D>();

		tmpCollider.AddComponent<HaremCollider> ();
		tmpCollider.GetComponent<HaremCollider> ().min = l_voiceIDrmn;
		tmpCollider.GetComponent<HaremCollider> ().max = l_voiceIDrmx;
		tmpCollider.GetComponent<HaremCollider> ().aspect_ratio = l_ratio;
	}
}
