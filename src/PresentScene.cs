/*
 * Wait_Action fills the two bar fields from the shared UIPartsManager singleton, and every later
 * step reads them, so SetPresent, SetHeaderEnable and both teardown methods need Wait_Action to
 * have run first. Leaving the scene, whether it is removed or stacked under another scene, runs
 * the same teardown: hide the header subtitle, then destroy both bars.
 */
using UnityEngine;
using System.Collections;
using Core.Scene;

public class PresentScene : SceneBase
{
	private UIHeader	mUIHeader;
    private UIBottom	mUIBottom;

	public PresentScene ()
	{
	}

	public override bool mAutomaticTransition
	{
		get
		{
			return false;
		}
	}

	public override string mSceneName
	{
		get
		{
			return ("14_Present");
		}
	}

	public override IEnumerator Wait_Action ()
	{
		// Each loaded part is cast to its concrete type, and both must exist before the bottom
		// text and SetPresent below use them.
		this.mUIHeader = (UIHeader) Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal, null);
        this.mUIBottom = (UIBottom)Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal, null);

        this.mUIBottom.SetText(BottomTextList.eBottomMesId.PRESENT_TEXT_INFOMATION);

		this.SetPresent ();

		Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.bgmPlay(BGMID.MENU, 1f, false, 0.8f, true);

		yield return 0;
	}

	public override void UpdateStart_Action()
	{
		Core.Base.MonoSingleton<UseGuidManager>.instance.StartGuid(UseGuidManager.eGuidId.MessageBox, -1, string.Empty, true);
	}

	public override void Update_Action ()
	{
	}


	public override IEnumerator Removeing_Action ()
    {
        // The subtitle is hidden while the header still exists, because the destroy call comes
        // after it.
        this.mUIHeader .HideSubTitle();
        Core.Base.CachedMonoSingleton<UIPartsManager> .instance .DestroyUIParts (UIPartsList.eUIParts .UIHeader ,false );
        Core.Base.CachedMonoSingleton<UIPartsManager> .instance .DestroyUIParts (UIPartsList.eUIParts .UIBottom ,true );
		yield return 0;
	}

	public override IEnumerator StackIn_Action()
	{
        // This is the same teardown as Removeing_Action, in the same order.
        this.mUIHeader.HideSubTitle();
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		
		yield return 0;
	}

	public override float GameMainSize_W
	{
		get
		{
			return 0.01f;
		}
	}
	public override float GameMainSize_H
	{
		get
		{
			return 0.01f;
		}
	}

	public void SetHeaderEnable(bool flag )
	{
		// This reads mUIHeader, so it works only after Wait_Action has loaded the header.
		this.mUIHeader.SetIconState(flag);
	}

	//プレゼント表示
	private void SetPresent()
	{
		this.mUIHeader .SetSubTitle (HeaderTitleList .eHeaderMesId .Present );
		// The delegate runs on each press and changes to the my-page scene with a fade, using the
		// ALLDestory change type.
		this.mUIHeader .SetBackButton ("マイページに戻る" ,delegate {
			Core.Base.CachedMonoSingleton<SceneManager>.instance .ChangeScene (SceneList.eScene . _MyPage,Core.Scene.ChangeSceneManager.eChangeType.Fade ,SceneManager.ChangeType .ALLDestory, true, 0 );
		});
	}
}
