/*
 * Draws a growing six-axis radar chart for one character from data fetched through
 * UserStandResource. A caller sets graphId and colorCode with SetGraphState, then sets graphFlag
 * to 1. Update then raises chartScale from 0 to 100 and redraws each frame through
 * SetGraphRadarChart. The hexagon is split into two quads: the upper half goes on this object's
 * mesh and the lower half on child Graph1, and each half reuses a cached Mesh.
 */
using System;
using UnityEngine;

public class CharaState : MonoBehaviour
{
	//変数の初期化

	//レーダーチャートのXYZ座標
	public float parX;
	public float parY;
	public float parZ;

	//グラフの表示制御
	public int graphFlag = 0;
	int[] character_select_id = new int[] { 3, 2, 0, 1, 4 };
	UserStandResource.UserStandResourceData resData;
	/// <summary>
	/// Animation phase read by Update: 0 idle, 1 growing, 2 finished at full scale.
	/// </summary>
	public int graphFlagBack = 0;
	float chartScale = 0.0f;

	int graphId;
	string colorCode;

	Mesh meshA;
	Mesh meshB;

	/// <summary>
	/// Triangles 0-1-2 and 0-2-3 fan from vertex 0, so callers pass corners in order around the
	/// quad. The mesh is created once and then overwritten each call instead of being reallocated
	/// per frame.
	/// </summary>
	void Quad_A (Vector3 origin, Vector3 width, Vector3 length, Vector3 height)
	{
		Vector3 normal = Vector3.Cross (length, width).normalized;

		if (meshA == null) {
			meshA = new Mesh ();
		}
		Mesh mesh = meshA;
		mesh.vertices = new Vector3[] { origin, width, length, height };
		mesh.normals = new Vector3[] { normal, normal, normal, normal };
		mesh.uv = new Vector2[] { new Vector2 (0, 0), new Vector2 (0, 1f), new Vector2 (1f, 1f), new Vector2 (1, 0) };
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };

		transform.gameObject.GetComponent<MeshFilter> ().mesh = mesh;
	}

	/// <summary>
	/// Same as Quad_A but fills meshB and shows it on the child Graph1, which must exist under this
	/// transform.
	/// </summary>
	void Quad_B (Vector3 origin, Vector3 width, Vector3 length, Vector3 height)
	{
		Vector3 normal = Vector3.Cross (length, width).normalized;

		if (meshB == null) {
			meshB = new Mesh ();
		}
		Mesh mesh = meshB;
		mesh.vertices = new Vector3[] { origin, width, length, height };
		mesh.normals = new Vector3[] { normal, normal, normal, normal };
		mesh.uv = new Vector2[] { new Vector2 (0, 0), new Vector2 (0, 1f), new Vector2 (1f, 1f), new Vector2 (1, 0) };
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };

		transform.gameObject.transform.FindChild ("Graph1").GetComponent<MeshFilter> ().mesh = mesh;
	}


	/// <summary>
	/// Each parameter is capped at scale / 20, divided by 5 and placed on a hexagon direction of
	/// length 2: param1 up, then param2 to param6 clockwise. With scale 40 the cap is 2, so param1
	/// = 3 gives (0, 0.8). Quad_A takes param1, param6, param3, param2 and Quad_B takes param4,
	/// param3, param6, param5, so the two halves meet on the param6–param3 edge.
	/// </summary>
	public void SetGraphRadarChart (int param1, int param2, int param3, int param4, int param5, int param6, float scale)
	{
		Quad_A (
			new Vector2 (0f * ((param1 < (scale / 20f)) ? param1 : (scale / 20f)) / 5f, 2f * ((param1 < (scale / 20f)) ? param1 : (scale / 20f)) / 5f),
			new Vector2 (-1.732f * ((param6 < (scale / 20f)) ? param6 : (scale / 20f)) / 5f, 1f * ((param6 < (scale / 20f)) ? param6 : (scale / 20f)) / 5f),
			new Vector2 (1.732f * ((param3 < (scale / 20f)) ? param3 : (scale / 20f)) / 5f, -1f * ((param3 < (scale / 20f)) ? param3 : (scale / 20f)) / 5f),
			new Vector2 (1.732f * ((param2 < (scale / 20f)) ? param2 : (scale / 20f)) / 5f, 1f * ((param2 < (scale / 20f)) ? param2 : (scale / 20f)) / 5f)
		);
		Quad_B (
			new Vector2 (0f * ((param4 < (scale / 20f)) ? param4 : (scale / 20f)) / 5f, -2f * ((param4 < (scale / 20f)) ? param4 : (scale / 20f)) / 5f),
			new Vector2 (1.732f * ((param3 < (scale / 20f)) ? param3 : (scale / 20f)) / 5f, -1f * ((param3 < (scale / 20f)) ? param3 : (scale / 20f)) / 5f),
			new Vector2 (-1.732f * ((param6 < (scale / 20f)) ? param6 : (scale / 20f)) / 5f, 1f * ((param6 < (scale / 20f)) ? param6 : (scale / 20f)) / 5f),
			new Vector2 (-1.732f * ((param5 < (scale / 20f)) ? param5 : (scale / 20f)) / 5f, -1f * ((param5 < (scale / 20f)) ? param5 : (scale / 20f)) / 5f)
		);
	}

	public void SetGraphState (int _graphId, string _colorCode)
	{
		graphId = _graphId;
		colorCode = _colorCode;
	}

// Use this for initialization
	void Start ()
	{
        resData = UserStandResource.GetUserStandData();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (resData == null) {
			resData = UserStandResource.GetUserStandData ();
		}

		// Moving graphFlagBack from 0 to 1 starts a fresh growth from zero. After the finished
		// phase 2, lowering graphFlag to 0 re-arms the chart for another run.
		if (graphFlag == 1 && graphFlagBack == 0) {
			graphFlagBack = 1;
			chartScale = 0;
		} else if (graphFlag == 0 && graphFlagBack == 2) {
			graphFlagBack = 0;
		}

		if (graphFlag == 1 && graphFlagBack == 1) {
			// Adds 50 per second and clamps at exactly 100, about two seconds in all, so the
			// equality test below is reached.
			chartScale = (chartScale + Time.deltaTime * 50f < 100f)?chartScale + Time.deltaTime * 50f: 100f;

			SetGraphRadarChart (
				System.Convert.ToInt32 (resData.character_select [graphId - 1].param1),
				System.Convert.ToInt32 (resData.character_select [graphId - 1].param2),
				System.Convert.ToInt32 (resData.character_select [graphId - 1].param3),
				System.Convert.ToInt32 (resData.character_select [graphId - 1].param4),
				System.Convert.ToInt32 (resData.character_select [graphId - 1].param5),
				System.Convert.ToInt32 (resData.character_select [graphId - 1].param6),
				chartScale
            );

			transform.gameObject.GetComponent<MeshRenderer> ().material.color = ColorTranslator.FromHtml ((string)colorCode);
			transform.gameObject.transform.FindChild ("Graph1").GetComponent<MeshRenderer> ().material.color = ColorTranslator.FromHtml ((string)colorCode);

			if (chartScale == 100) {
				graphFlagBack = 2;
			}

		}
	}
}
