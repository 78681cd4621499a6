using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アルバム上部のコントールを行う
/// </summary>
public class AlbumTopManager : MonoBehaviour 
{
	// 本編/イベントの切り替え
	public enum MainType
	{
		Main = 0,
		Event,
	} 

	/// <summary>
	/// AlbumMainPrefab
	/// </summary>
	public GameObject AlbamMainPrefab;
	/// <summary>
	/// AlbumEventPrefab
	/// </summary>
	public GameObject AlbamEventPrefab;

	/// <summary>
	/// MainBase
	/// </summary>
	public GameObject MainBase;

	/// <summary>
	/// 赤色のボタン
	/// </summary>
	public Sprite ButtonRed;
	/// <summary>
	/// 青色のボタン
	/// </summary>
	public Sprite ButtonBlue;

	/// <summary>
	/// メインボタン
	/// </summary>
	public GameObject ButtonMain;
	/// <summary>
	/// イベントボタン
	/// </summary>
	public GameObject ButtonEvent;

	/// <summary>
	/// AlbumMainManager
	/// </summary>
	private AlbumMainManager AlbumManager;
	/// <summary>
	/// 選択したメインタブ
	/// </summary>
	public MainType SelectMain;
	/// <summary>
	/// 現在のメインタブ
	/// </summary>
	public MainType NowMain;

	private void Awake ()
	{
		AlbumManager = MainBase.GetComponent<AlbumMainManager>();

		int getAlb = 0;
		SceneManager.instance.GetChangeSceneParam ("GACHA_TO_ALBUM_VOICE", ref getAlb);

		if ( getAlb != 0 ) {
			OnClickEvent (true);
			NowMain = MainType.Event;	
		}else if ( MonoSingleton<EpisodeManager>.instance.AlbumType == MainType.Main )
		{
			OnClickMain(true);	
			NowMain = MainType.Main;	
		}else {
			OnClickEvent (true);	
			NowMain = MainType.Event;	
		}
	}

	private void Update ()
	{
	}

	/// <summary>
	/// 本編ボタン押下時の処理
	/// </summary>
	public void OnClickMain(bool FirstFlg = false)
	{
		// 切り替えできない状態なら何もしない
		if (! AlbumManager.CheckAlbumChange() && ! FirstFlg)
		{
			return;
		}
		// メインプレフアブをアクティブにする
		AlbamMainPrefab.SetActive(true);
		// イベントプレフアブを非アクティブにする
		AlbamEventPrefab.SetActive(false);

		// メインを赤色に変更する
		SetImageObj(ButtonMain, ButtonRed);
		// イベントを青色に変更する
		SetImageObj(ButtonEvent, ButtonBlue);

		SelectMain = MainType.Main;


		if (! FirstFlg)
		{
			AlbumManager.ChangeButtonColor(null);
			AlbumManager.AlbumEvent();
		}
		NowMain = SelectMain;
	}

	/// <summary>
	/// イベントボタン押下時の処理
	/// </summary>
	public void OnClickEvent(bool FirstFlg = false)
	{
		// 切り替えできない状態なら何もしない
		if (! AlbumManager.CheckAlbumChange() && ! FirstFlg)
		{
			return;
		}
		// メインプレフアブを非アクティブにする
		AlbamMainPrefab.SetActive(false);
		// イベントプレフアブをアクティブにする
		AlbamEventPrefab.SetActive(true);

		// メインを青色に変更する
		SetImageObj(ButtonMain, ButtonBlue);
		// イベントを赤色に変更する
		SetImageObj(ButtonEvent, ButtonRed);

		SelectMain = MainType.Event;


		if (! FirstFlg)
		{
			AlbumManager.ChangeButtonColor(null);
			AlbumManager.AlbumEvent();
		}
		NowMain = SelectMain;
	}

	/// <summary>
	/// オブジェクトのスプライトを変更する
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="spr">Spr.</param>
	private void SetImageObj(GameObject obj,Sprite spr)
	{
		obj.transform.GetComponent<Image> ().sprite = spr;
	}
}
