using UnityEngine;
using UnityEngine.UI;


public class InitUI_Parcent : MonoBehaviour 
{
	private Text parcentText;
	// Use this for initialization
	void Start () 
	{
		parcentText = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		// ゲージ演算
		parcentText.text = string.Format("{0}%", (DataStorage.instance.InitPar * 100f).ToString ("0.00"));
	}
}
