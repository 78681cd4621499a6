/*
 * Popup content that shows a user ID and a transfer code by writing them into two child text
 * labels, with a fixed height of 560.
 */
using UnityEngine;
/// <summary>
/// 引き継ぎ　view
/// </summary>
public class ConvertCordView : PopupContentBase
{
	public override float ContentHeight { get { return 560f; } }

	private void Awake()
	{
		
	}
	public void Set(string userId,string code)
	{
		transform.FindChild("NameBase/Text").GetComponent<UnityEngine.UI.Text>().text = userId;
		transform.FindChild("CodeBase/Text").GetComponent<UnityEngine.UI.Text>().text = code;
	}
}
