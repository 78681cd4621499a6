using UnityEngine;


public class InitUI_Bar : MonoBehaviour {
	#region 定数
	
	//===================================
	// 定数
	//===================================
	
	// Barの最大値
	private const float Max = -400f;
	#endregion

	#region 変数
	
	//===================================
	// 変数
	//===================================
	
	// ゲージ
	private RectTransform rectPos;
	
	#endregion
	
	// Use this for initialization
	void Start () 
	{
		rectPos = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// ゲージ演算
		Vector2 a = rectPos.anchoredPosition;
		a.x = DataStorage.instance.InitPar * Max;		
		rectPos.anchoredPosition = a;
	}
}
