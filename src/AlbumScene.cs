/*
 * Runs the album scene's lifecycle for the scene framework. On start it loads the shared header
 * and bottom UI parts, sets their album texts and starts the menu BGM. On removal it tears those
 * parts down, asks AlbumMain to save the voice volume, waits until that save reports completion,
 * and then clears every cached asset bundle. Automatic transition is turned off, so the framework
 * does not load and activate this scene by itself.
 */
using UnityEngine;
using System.Collections;
using UniRx;
using Core.Base;
using Core.Scene;
using Core.Sound;

public class AlbumScene : SceneBase
{
	// Albumのメイン機能
	public AlbumMainManager AlbumMain;

	/// <summary>
	/// シーン名
	/// </summary>
	public override string mSceneName { get { return "06_Album"; } }

	/// <summary>
	/// Sceneがロードとアクティブを自動的に制御
	/// falseで自動遷移を非アクティブ
	/// </summary>
	public override bool mAutomaticTransition { get { return false; } }

	/// <summary>
	/// Scene開始時の処理
	/// </summary>
	public override IEnumerator Wait_Action()
	{
		UIHeader uih = (UIHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader);
		UIBottom uib = (UIBottom)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom);
		uih.SetSubTitle(HeaderTitleList.eHeaderMesId.Album);
		uib.SetText(BottomTextList.eBottomMesId.AlbumText);

		MonoSingleton<SoundManager>.instance.bgmPlay (BGMID.MENU, 1.0f,false,0.8f);

		ChangeSceneManager.instance.SetLongWaitMode (); // 待ち時間長めにしておく
		yield return 0;
	}

	public override void UpdateStart_Action()
	{
	}

	/// <summary>
	/// Scene中の処理
	/// </summary>
	public override void Update_Action()
	{
	}

	/// <summary>
	/// Scene終了時の処理
	/// </summary>
	public override IEnumerator Removeing_Action()
	{
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader);
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true); // キャッシュ削除
		AlbumMain.SaveVolume();

		// Polls once per frame until SaveVolumeFlg turns true; if it never does, removal never
		// finishes and the cache below is never cleared.
		while(!AlbumMain.SaveVolumeFlg)
		{
			yield return null;
		}

		// UniRx wraps the cache-clearing coroutine so this coroutine resumes only after it ends,
		// on the main thread.
		yield return Observable.FromCoroutine(() => LoadAssetBundle.instance.ClearAllCacheAsCoroutine()).ObserveOnMainThread().StartAsCoroutine();
		yield return 0;
	}

	public override IEnumerator StackIn_Action()
	{
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader);
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
	}

	/// <summary>
	/// 画面サイズ
	/// </summary>
	public override float GameMainSize_W { get { return 0.01f;} }
	public override float GameMainSize_H { get { return 0.01f;} }
}
