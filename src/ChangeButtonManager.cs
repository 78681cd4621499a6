/*
 * Drives the closet screen's action buttons: finishing the outfit, switching to bulk-sale mode,
 * and leaving for the gacha or shop scenes. Start finds the canvases and managers by scene name,
 * so those objects must already exist when it runs. Each click handler acts only inside the
 * callback it passes to UserItemManager.MainAction. Finishing saves through ChangeSceneSave and
 * then either returns to the stored scene or restarts a scenario, depending on the mission flags.
 * Bulk-sale mode runs a coroutine that waits for sprites, avatar data and the sale view to be
 * ready before it moves the canvases.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Scene;

public class ChangeButtonManager : MonoBehaviour
{
	public GameObject AvatarBase; 
	GameObject TabBase;
	GameObject CanvasAvatar;
	GameObject CanvasSaleAll;
    UserTabManager UserTabManager;
	UserItemManager UserItemManager;
    CItemManager CItemManager;
	ClosetSaleItemManager CSaleItemManager;
    private FlashButton BtnSetOkFlash;	// 着せるボタンエフェクト

	public bool AvatarMissionFlg = false;

	public bool EventMissionFlg = false;

	public GameObject BtnSetOk;

	public GameObject BtnSaleAll;

	public GameObject BtnGacha;		//ガチャボタン
	public GameObject BtnShop;      //ショップボタン

	/// <summary>
	/// A value of -1 means no return scene is set; SetReturnScene stores the enum as an int, and
	/// ClickSetOk changes scene only when the value is 0 or above.
	/// </summary>
	int ReturnScene = -1;

	// Use this for initialization
	void Start ()
	{
		CanvasAvatar = GameObject.Find("CanvasAvatar");
		CanvasSaleAll = GameObject.Find("CanvasSaleAll");
        // Needs the sale tab prefab instance to be under CanvasSaleAll by the time Start runs.
        TabBase =  CanvasSaleAll.transform.Find("TabBase/TabBaseSale(Clone)").gameObject;
        UserItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
		UserTabManager = TabBase.transform.GetComponent<UserTabManager>();
        CItemManager = CanvasAvatar.transform.GetComponentInChildren<CItemManager>();
        CSaleItemManager = CanvasSaleAll.transform.GetComponentInChildren<ClosetSaleItemManager>();

		//アイコンにPointChecker追加
		BtnSetOk.AddComponent<ClosetPointChecker>().UserItemManager = UserItemManager;
		BtnSaleAll.AddComponent<ClosetPointChecker>().UserItemManager = UserItemManager;
		BtnGacha.AddComponent<ClosetPointChecker>().UserItemManager = UserItemManager;
		BtnShop.AddComponent<ClosetPointChecker>().UserItemManager = UserItemManager;

		if( BtnSetOk != null )
		{
			// 着せるボタン点滅エフェクト
			BtnSetOkFlash = FlashButton.Create( BtnSetOk.transform, FlashButton.Type.GLOSS );
			BtnSetOkFlash.SetActive( false );
		}
	}

	public void ClickSetOk()
	{
		UserItemManager.MainAction(() =>
			{

				CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();
				// The connecting indicator is shown before the save starts and hidden at the end
				// of the save callback, so it stays up through the whole save and scene choice.
				StartCoroutine(UserItemManager.ChangeSceneSave(() =>
					{
						UserItemManager.ActionOk();
						// フラッシュ削除
						ActiveSetOkButton( false );
						// アバターシーン
						if( AvatarMissionFlg == false )
						{
							// While ReturnScene is still -1, finishing saves but stays in this
							// scene.
							if ( ReturnScene >= 0 )
                            {
                                SceneManager.instance.ChangeScene( (SceneList.eScene)ReturnScene, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0 );
							}
						}
						// クエストミッションシーン
						else
						{
							// Both mission branches start a scenario with the same arguments;
							// EventMissionFlg only picks the event scenario over the regular one.
							if(EventMissionFlg)
							{
								// シナリオ戻ることでクエストミッションシーンへ遷移
								EpisodeManager.instance.StartEventScenario( false, null, true );
							}
							else
							{
								// シナリオ戻ることでクエストミッションシーンへ遷移
								EpisodeManager.instance.StartScenario( false, null, true );
							}
						}
						CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
					}));
			});
    }

	/// <summary>
	/// Has no effect when Start created no flash.
	/// </summary>
	public void ActiveSetOkButton(bool active)
	{
		// 着せるボタンのフラッシュの有無
		if( BtnSetOkFlash != null ) BtnSetOkFlash.SetActive( active );
	}

	/// <summary>
	/// まとめて売却モードへ移行
	/// </summary>
	public void ClickSaleAll()
	{
		UserItemManager.MainAction(() =>
			{
			CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();
			// Clearing InitEndFlg here makes the second wait loop in WaitChangeScene block until
			// the item manager sets it again.
			UserItemManager.InitEndFlg = false;
			// Sale mode is toggled here and again in WaitChangeScene after the save and the avatar
			// re-init.
			UserItemManager.ChangeSaleMode();
			StartCoroutine(WaitChangeScene());
			});
	}

	IEnumerator WaitChangeScene()
	{
		// Waits one frame at a time until every male and female item has its sprite; for example,
		// 40 male and 60 female items mean waiting until SetSpriteCount reaches 100.
		while(UserItemManager.SetSpriteCount < CItemManager.MaleAllCount + CItemManager.FemaleAllCount)
		{
			yield return null;
		}

		yield return StartCoroutine(UserItemManager.ChangeSceneSave());

		yield return StartCoroutine(UserItemManager.InitAvatar(false));

		UserItemManager.ChangeSaleMode();

		UserTabManager.ResetPosition(true);

		CItemManager.SkipFlg = true;

		CSaleItemManager.SkipFlg = false;
		// These sale-manager flags ask it to build its view; SceneMakeFlg stays false until that
		// build finishes.
		CSaleItemManager.ChangeSceneFlg = true;
		CSaleItemManager.SceneMakeFlg = false;

		// Both the item manager's init and the sale view build must be done before the layout
		// changes.
		while (!UserItemManager.InitEndFlg || !CSaleItemManager.SceneMakeFlg)
		{
			yield return null;
		}

		// The avatars and their canvas are moved 2000 units down, out of view, while the sale
		// canvas is centred.
		AvatarBase.transform.localPosition = new Vector3(0,-2000,0);


        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts( UIPartsList.eUIParts.UIBottom, true );

        //ボトムUI作成
        UIBottom UiBottom = ( UIBottom )CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts( UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal, null );
        UiBottom.SetText( BottomTextList.eBottomMesId.ClosetSaleMode );

		//売却アイテムを右画面に移動
		CanvasSaleAll.transform.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
		CanvasSaleAll.transform.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
		CanvasSaleAll.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

		CanvasAvatar.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -2000);

		UserItemManager.ActionOk();

		// The indicator shown in ClickSaleAll is hidden only here, after all the steps above.
		CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
	}

	public void SetReturnScene( SceneList.eScene scene )
	{
		ReturnScene = (int)scene;
	}

	public void SetFinishButtonText( string text )
	{
		// BtnSetOk must have a Text component among its children.
		BtnSetOk.GetComponentInChildren<Text>().text = text;
	}

	public void ClickSGacha()
	{
		UserItemManager.MainAction(() =>
			{
				UserItemManager.ActionOk();
				SceneManager.instance.ChangeScene(SceneList.eScene._Gacha_Top, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0);
			});
    }

    public void ClickShop()
    {
		UserItemManager.MainAction(() =>
			{
				UserItemManager.ActionOk();
				SceneManager.instance.ChangeScene(SceneList.eScene._Shop, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0);
			});
    }
}
