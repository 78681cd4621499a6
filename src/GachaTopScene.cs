/*
 * Scene for the draw list. On entry it loads the normal header, sets its subtitle and starts the
 * menu music. When the scene is removed or stacked it destroys the header and bottom parts. The
 * list manager calls SetHeaderTouch to lock the header's global menu buttons while banners leave.
 */
using UnityEngine;
using Core.Base;
using Core.Sound;
using System.Collections;

/// <summary>
/// ガチャトップ シーン
/// </summary>
public class GachaTopScene : SceneBase
{
	/// <summary>
	/// The scene does not advance to another scene on its own.
	/// </summary>
	override public bool mAutomaticTransition { get { return false; } }
	
	override public string mSceneName
	{ 
		get
		{
			return "09_Gacha_Top";
		}
	}
	
	override public IEnumerator Wait_Action()
	{
		// mUIHeader is only assigned here, so SetHeaderTouch and the teardown methods rely on
		// Wait_Action having run first.
		mUIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
 
		SetGachaTop();
        	
		MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU,1.0f,false,0.8f,true);
		//待機時間　遷移する場合はそのまま返していただいて構いません.
        yield return 0;
    }
    
	public void SetHeaderTouch(bool flag)
	{
		mUIHeader.GlobalMenuButtonState(flag);
	}
	
	void Update()
	{

	}
	
	override public void UpdateStart_Action()
	{
	}
	
	override public void Update_Action()
	{
	}
	
	/// <summary>
	/// Both removal and stacking tear down the same header and bottom parts.
	/// </summary>
	override public IEnumerator Removeing_Action()
	{
		mUIHeader.HideSubTitle();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		
		//メニューの消去演出など、シーンが終了するまで開放したくない場合
		yield return 0;
	}
	
	override public IEnumerator StackOut_Action()
	{
		yield return 0;
	}
	
	override public IEnumerator StackIn_Action()
	{
		mUIHeader.HideSubTitle();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		
		yield return 0;
	}
	
	override public float GameMainSize_W
	{
		get { return 0.01f; }
	}
	
	override public float GameMainSize_H
	{
		get { return 0.01f; }
	}
	
	private void SetGachaTop()
	{
		mUIHeader.SetSubTitle(HeaderTitleList.eHeaderMesId.GachaTop);
	}
	
	private UIHeader mUIHeader;
}
