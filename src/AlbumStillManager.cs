/*
 * Controls the full-screen still viewer canvas that album_btn_main.FullScreenMode creates. It
 * finds the viewer's header and footer by name, scrolls the title once it is as wide as the UI
 * canvas, and flips the header and footer in and out of view. On close it unloads the still's
 * asset bundle, destroys the still and itself, and re-enables album buttons. SetStatus must be
 * called before the close or my-page handlers, since both read the status id.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumStillManager : MonoBehaviour
{
	/// <summary>
	/// ヘッダーGame
	/// </summary>
	private GameObject Header;

	/// <summary>
	/// フッターGame
	/// </summary>
	private GameObject Footer;

	/// <summary>
	/// AlbumManager
	/// </summary>
	private AlbumMainManager AlbumMain;

	/// <summary>
	/// フルスクリーンかどうかのフラグ
	/// </summary>
	private bool FullScreen;

	/// <summary>
	/// ステータス
	/// </summary>
	private CIUserAlbum Status;

	/// <summary>
	/// TextRect
	/// </summary>
	private RectTransform TextRect;

	/// <summary>
	/// CanvasRect
	/// </summary>
	private RectTransform CanvasRect;

	private LoopTextMover LoopMove;

	// Use this for initialization
	void Start ()
	{
		Header = GameObject.Find("Header");
		Footer = GameObject.Find("Footer");
		AlbumMain = GameObject.Find("MainBase").GetComponent<AlbumMainManager>();
		// Starts true because FullScreenMode creates the viewer with the header and footer already
		// at Y scale -1.
		FullScreen = true;
		TextRect = Header.transform.FindChild("Title").GetComponent<RectTransform>();
		LoopMove = null;
		CanvasRect = Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene().UICanvas.GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// タイトルが画面幅を超えたらループ移動させる
		if (TextRect.sizeDelta.x != 0)
		{
			// Waits for a nonzero title width; once LoopMove is set, no further mover is added, so
			// the title gets at most one.
			if (LoopMove == null)
			{
				if (TextRect.sizeDelta.x >= CanvasRect.sizeDelta.x)
				{
					LoopMove = Header.transform.FindChild("Title").gameObject.AddComponent<LoopTextMover>();
				}
			}
		}
	}

	/// <summary>
	/// Fullscreenボタン押下処理
	/// </summary>
	public void ClickFullScreen()
	{
		// Toggles the bars between Y scale 1 and -1; FullScreen true always pairs with -1.
		if (FullScreen)
		{
			Header.transform.localScale = new Vector3(1,1,1);
			Footer.transform.localScale = new Vector3(1,1,1);
			FullScreen = false;
		}
		else
		{
			Header.transform.localScale = new Vector3(1,-1,1);
			Footer.transform.localScale = new Vector3(1,-1,1);
			FullScreen = true;
		}
	}


	/// <summary>
	/// Close押下処理
	/// </summary>
	public void ClickClose()
	{
		AlbumMain.UIShade.SetActive(false);

		UIHeader UIhead = GameObject.Find("UIHeader(Clone)").GetComponent<UIHeader>();
		UIBottom UIfoot = GameObject.Find("UIBottom(Clone)").GetComponent<UIBottom>();

		UIhead.MoveHeader();
		UIfoot.MoveBottom();

		// 再取得防止のためにキャッシュ削除
		GameObject Still = GameObject.Find("StillBase").transform.GetChild(0).gameObject;
		// The still is the first child of StillBase, where FullScreenMode parented it; the bundle
		// is unloaded under the same id string it was loaded with.
		LoadAssetBundle.instance.UnloadAssetBundle(Status.id.ToString(), true);

		DestroyImmediate(Still);
		// キャンバスゲームオブジェクト削除
		DestroyImmediate(this.gameObject);

		// ボタンアクション復活
		AlbumMain.ActionOk();
	}

	/// <summary>
	/// MypageSet押下処理
	/// </summary>
	public void ClickSetMyPage()
	{
		AlbumMain.SetStillMyPage( Status.id );
	}

	/// <summary>
	/// ステータスセット
	/// </summary>
	/// <param name="Status">Status.</param>
	public void SetStatus(CIUserAlbum Status)
	{
		this.Status = Status;
	}
}
