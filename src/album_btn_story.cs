/*
 * A story filter button: once CheckAlbumChange passes, it marks EPISODE as the selected item kind,
 * highlights its own Image through ChangeButtonColor and then calls AlbumEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class album_btn_story : MonoBehaviour 
{
	/// <summary>
	/// MainBase
	/// </summary>
	private GameObject MainBase;
	/// <summary>
	/// AlbumManager
	/// </summary>
	private AlbumMainManager AlbumManager;

	private Image ButtonImg;

	// Use this for initialization
	private void Start ()
	{
		MainBase = GameObject.Find("MainBase");
		AlbumManager = MainBase.transform.GetComponent<AlbumMainManager>();
		ButtonImg = this.transform.GetComponent<Image>();
	}
	
	/// <summary>
	/// 押下処理
	/// </summary>
	public void OnClick()
	{
		if (! AlbumManager.CheckAlbumChange())
		{
			return;
		}
		AlbumManager.SelectItem = OBJECT_TYPE.EPISODE;
		AlbumManager.ChangeButtonColor(ButtonImg);
		AlbumManager.AlbumEvent();
	}
}
