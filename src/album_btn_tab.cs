using UnityEngine;
using UnityEngine.UI;

public class album_btn_tab : MonoBehaviour
{
	public enum TxtColor
	{
		white,
		black,
	}

	/// <summary>
	/// TabBase
	/// </summary>
	private GameObject TabBase;
	/// <summary>
	/// AlbumTabManager
	/// </summary>
	private AlbumTabManager m_Tab;

	/// <summary>
	/// AlbumMainManager
	/// </summary>
	public AlbumMainManager AlbumManager;

	/// <summary>
	/// CharacterId
	/// </summary>
	public int CharacterId;

	// Use this for initialization
	private void Start ()
	{
		TabBase = GameObject.Find("TabBase");
		m_Tab = TabBase.GetComponent<AlbumTabManager>();
	}
	
	/// <summary>
	/// 押下時の処理
	/// </summary>
	public void OnClick()
	{
		if (m_Tab.NowTab != CharacterId)
		{
			// キャラ切り替えのタブ処理
			if (! AlbumManager.CheckAlbumChange())
			{
				return;
			}

			m_Tab.TabEvent(CharacterId, transform);
		}
	}

	/// <summary>
	/// Sets the image.
	/// </summary>
	/// <param name="image">Image.</param>
	public void SetImage (Sprite image)
	{
		Image thumbnail = transform.GetComponent<Image> ();
		thumbnail.sprite = image;
	}

	/// <summary>
	/// フォントの色を変更する
	/// </summary>
	/// <param name="color">Color.</param>
	public void ChangeColor (TxtColor color)
	{
		Text text = transform.FindChild ("Text").GetComponent<Text> ();
		if (color == TxtColor.white)
		{
			text.color = new Color(0,0,0);
		}
		else 
		{
			text.color = new Color (255, 255, 255);
		}
	}
}
