/*
 * Rocks the attached UI element. Each time the 0.1 second timer ends, it steps through Z tilts of
 * 10, 0, -10 and 0 degrees and wraps around.
 */
using UnityEngine;


public class InitUI_Hino : MonoBehaviour {
	#region 変数
	
	//===================================
	// 変数
	//===================================
	
	// 回転アニメ用テーブル
	private float[] ZRotaTable = new float[]{10.0f, 0.0f, -10.0f, 0.0f};
	private Timer AnimeTimer = new Timer(0.1f);

	// アニメ番号
	private int ZanimeId;

	private RectTransform recttrans;
	
	#endregion

	
	// Use this for initialization
	void Start () 
	{
		recttrans = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		AnimeTimer.Update(Time.deltaTime);
		if( AnimeTimer.IsEnd() )
		{
			AnimeTimer.Reset();
			
			// The index is increased before use, so the first tilt applied is table entry 1, which
			// is 0 degrees.
			ZanimeId++;
			if(ZanimeId >= ZRotaTable.Length)
			{
				ZanimeId = 0;
			}
			recttrans.localRotation = Quaternion.Euler(0, 0, ZRotaTable[ZanimeId]);
		}
	}
}
