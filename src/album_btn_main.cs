/*
 * Handles a press on an album item button. Unobtained items only show a popup naming the still.
 * Obtained items branch on the top tab and the selected item kind: stills load through
 * AlbumMainManager.OpenAlbum and open a full-screen viewer, stories hand off to EpisodeManager,
 * and event voices only log the id. SetStatus must run before a press, because each of these paths
 * reads Status.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using System;
using Core.Scene;

public class album_btn_main : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public GameObject FullScreenPrefab;
	public Sprite Still;

	/// <summary>
	/// TopManager
	/// </summary>
	private AlbumTopManager TopBase;
	/// <summary>
	/// TabManager
	/// </summary>
	private AlbumTabManager TabBase;
	/// <summary>
	/// AlbumManager
	/// </summary>
	private AlbumMainManager MainBase;
	/// <summary>
	/// ステータス
	/// </summary>
	private CIUserAlbum Status;
	/// <summary>
	/// 取得フラグ
	/// </summary>
	private bool GetFlg;

	// Use this for initialization
	private void Start ()
	{
		TopBase = GameObject.Find("TopBase").transform.GetComponent<AlbumTopManager>();
		TabBase = GameObject.Find("TabBase").transform.GetComponent<AlbumTabManager>();
		MainBase = GameObject.Find("MainBase").transform.GetComponent<AlbumMainManager>();
	}
	
	/// <summary>
	/// 押下時の処理
	/// </summary>
	public void OnClick()
	{
		// Both branches first pass CheckAlbumChange, and a failed check ignores the press.
		if (! GetFlg)
		{
			// ボタンアクションストップ
			if (! MainBase.CheckAlbumChange())
			{
				return;
			}

			// Each <br> in the name becomes a real newline in the popup body.
			string st = this.Status.name.Replace("<br>", "\n");
			UIPopupWindow window = UIPopupWindow.OpenTemplate (UIPopupWindow.Type.CLOSE, "未入手のスチル",
				                    string.Format("まだ未入手のスチルです。\n\n{0}",st));
			// Album buttons are re-enabled through ActionOk as soon as the popup opens, not when
			// it closes.
			window.OnOpenAction += () => {
				// ボタンアクション復活
				MainBase.ActionOk();
			};
		}else
		{
			// ボタンアクションストップ
			if (! MainBase.CheckAlbumChange())
			{
				return;
			}
			AlbumStart();
		}
	}

	public void AlbumStart()
	{
		// Under Main, any item kind other than STILL, VOICE included, takes the story path; under
		// Event, each kind has its own case.
		switch(TopBase.SelectMain)
		{
		case AlbumTopManager.MainType.Main:
			// スチルだったら
			if (MainBase.SelectItem == OBJECT_TYPE.STILL)
			{
				// ローディング画面を出して
				MainBase.OpenAlbum(Status, () =>
					{
						// ロードが終わったら作成する
						FullScreenMode(Status);
					});
			}
			else// ストーリーだったら
			{
				// CharaIdをセット
				MonoSingleton<EpisodeManager>.instance.AlbumCharaId = TabBase.SelectTab;
				// AlbumTopManager.Awake reads this AlbumType back to reopen the same Main or Event
				// tab.
				MonoSingleton<EpisodeManager>.instance.AlbumType = TopBase.SelectMain;

				MonoSingleton<EpisodeManager>.instance.StartAlbum(Status.id, SceneList.eScene._Album,0,true);
			}
			break;
		case AlbumTopManager.MainType.Event:
			switch(MainBase.SelectItem)
			{
			case OBJECT_TYPE.STILL:
				// スチルだったら
				// ローディング画面を出して
				MainBase.OpenAlbum(Status, () =>
					{
						// ロードが終わったら作成する
						FullScreenMode(Status);
					});
				break;
			case OBJECT_TYPE.EPISODE:
				// ストーリーだったら
				// CharaIdをセット
				MonoSingleton<EpisodeManager>.instance.AlbumCharaId = TabBase.SelectTab;
				MonoSingleton<EpisodeManager>.instance.AlbumType = TopBase.SelectMain;
				
				MonoSingleton<EpisodeManager>.instance.StartAlbum(Status.id, SceneList.eScene._Album,0,true);
				break;
			// Event voices are not opened here; only the id is logged.
			case OBJECT_TYPE.VOICE:
				Debug.Log(Status.id);
				break;
			}

			break;
		}
	}

	/// <summary>
	/// FullScreen
	/// </summary>
	/// <param name="Status">Status.</param>
	private void FullScreenMode (CIUserAlbum Status)
	{
		// Shows the connecting indicator and loads the still by its id; the viewer is built only
		// inside the load callback, so nothing appears until the load returns.
		int id = Status.id;
		Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowConnecting();
		Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadStill(id.ToString(), (GameObject obj) =>
		{
			UIHeader UIhead = GameObject.Find ("UIHeader(Clone)").GetComponent<UIHeader> ();
			UIBottom UIfoot = GameObject.Find ("UIBottom(Clone)").GetComponent<UIBottom> ();

			UIhead.MoveHeader ();
			UIfoot.MoveBottom ();

			GameObject AlbumSprite = GameObject.Instantiate (FullScreenPrefab) as GameObject;
			StillCanvas stillCanvas = AlbumSprite.transform.FindChild ("StillLayer").GetComponent<StillCanvas>();
			GameObject parent = GameObject.Find ("StillBase");

			AlbumSprite.transform.SetParent (MainBase.transform, false);
			AlbumSprite.transform.localScale = new Vector3 (1, 1, 1);
			AlbumSprite.transform.localPosition = new Vector3 (0, 0, 0);
			AlbumSprite.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
			// AlbumStillManager needs this status later to unload the still's bundle and to set it
			// on my page.
			AlbumSprite.GetComponent<AlbumStillManager> ().SetStatus (Status);

			Transform Header = AlbumSprite.transform.FindChild ("Header");
			Transform Footer = AlbumSprite.transform.FindChild ("Footer");
			Transform FullScreen = AlbumSprite.transform.FindChild ("Btn_FullScreen");

			// Y scale -1 matches AlbumStillManager, which starts with FullScreen true and flips
			// these bars back on its first toggle.
			Header.localScale = new Vector3 (1, -1, 1);
			Footer.localScale = new Vector3 (1, -1, 1);

			// The full-screen button takes the canvas's position and size, so a tap anywhere on
			// the still reaches it.
			FullScreen.GetComponent<RectTransform> ().anchoredPosition = AlbumSprite.transform.GetComponent<RectTransform> ().anchoredPosition;
			FullScreen.GetComponent<RectTransform>().sizeDelta = AlbumSprite.transform.GetComponent<RectTransform>().sizeDelta;

			GameObject Title = Header.FindChild ("Title").gameObject;
			Title.GetComponent<Text> ().text = Status.name.Replace("<br>",string.Empty);

			// AlbumStillManager.ClickClose later takes child 0 of StillBase to destroy this
			// object.
			obj.transform.SetParent (parent.transform);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;

			stillCanvas.SetStill (obj);

			Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideConnecting();
			stillCanvas.gameObject.SetActive (true);
			// AlbumStillManager.ClickClose turns this shade off again.
			MainBase.UIShade.SetActive (true);
		});
	}

	/// <summary>
	/// ステータスをセット
	/// </summary>
	/// <param name="Status">Status.</param>
	/// <param name="GetFlg">If set to <c>true</c> 本編の取得フラグ</param>
	public void SetStatus(CIUserAlbum Status, bool GetFlg = true)
	{
		// GetFlg defaults to true; passing false makes presses show the not-obtained popup.
		this.Status = Status;
		this.GetFlg = GetFlg;
	}

	/// <summary>
	/// Raises the pointer down event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerDown(PointerEventData eventData)
	{
	}

	/// <summary>
	/// Raises the pointer up event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerUp(PointerEventData eventData)
	{
	}
}
