/*
 * Popup content for confirming a play-data transfer. Start fills the fixed warning and label
 * texts, and the caller supplies the heroine name and jewel count through Set.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// データ引き継ぎ用シリアルコード
/// </summary>
public class DataConvert : PopupContentBase
{
	public override float ContentHeight { get { return 465f; } }

	private void Awake()
	{
		
	}

	/// <summary>
	/// Start writes only the static texts and Set writes only the CharaName and HaveMoneyNum
	/// labels, so the two never overwrite each other.
	/// </summary>
	private void Start()
	{
		//文字列設定
		transform.FindChild("Txt_Message1").GetComponent<Text>().text = "下記プレイデータをこの端末に引き継ぎ（上書き）します。間違いありませんか？";
		transform.FindChild("Txt_Name").GetComponent<Text>().text = "ヒロイン名";
		transform.FindChild("Txt_Have").GetComponent<Text>().text = "所持ジュエル";
		transform.FindChild("Txt_Money").GetComponent<Text>().text = "ジュエル";
		transform.FindChild("Txt_Message2").GetComponent<Text>().text = "※引き継ぎを行うと現在、この端末にあるプレイデータは利用できなくなります。\n※引き継ぎが完了すると、引き継ぎコードを発行した端末側のプレイデータは利用できなくなります。";
		transform.FindChild("Txt_Message4").GetComponent<Text>().text = "本当に引き継ぎを行ってよろしいですか？";
	}

	/// <summary>
	/// 呼び出し元でセットする
	/// </summary>
	public void Set(string UserName,string jewelCount)
	{
		transform.FindChild("CharaName").GetComponent<Text>().text = UserName;
		transform.FindChild("HaveMoneyNum").GetComponent<Text>().text = jewelCount;
	}
}
