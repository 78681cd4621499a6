/*
 * Popup content that reads a user ID and a transfer code from two child text labels and returns
 * them as a ConvetDataInfo when the popup closes.
 */
using UnityEngine;
/// <summary>
/// 引き継ぎ　set
/// </summary>
public class ConvertCordSet : PopupContentBase
{
	public override float ContentHeight { get { return 465f; } }

	private void Awake()
	{
		
	}

	/// <summary>
	/// ポップアップで入力した引き継ぎコードを返す
	/// </summary>
	public override object OnClose()
	{
		ConvetDataInfo convertData = new ConvetDataInfo();
		// Each value comes from the label's Text component, so it is whatever that label shows at
		// close time.
		convertData.UserID = transform.FindChild("InputUserID/Text").GetComponent<UnityEngine.UI.Text>().text;
		convertData.ConvetCode = transform.FindChild("InputConvertCord/Text").GetComponent<UnityEngine.UI.Text>().text;
		return convertData;
	}
	public class ConvetDataInfo
	{
		public string UserID;
		public string ConvetCode;
	}
}
