using UnityEngine;
using Core.Base;
using System.Collections;

/// <summary>
/// ガチャ シーン. 画面はGachaManagerが作り、暗転の解除もGachaManagerが行う.
/// </summary>
public class GachaScene : SceneBase
{
	override public bool mAutomaticTransition { get { return false; } }

	override public string mSceneName
	{
		get
		{
			return "09_Gacha";
		}
	}

	override public IEnumerator Wait_Action()
	{
		mUIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
		mUIHeader.SetSubTitle(HeaderTitleList.eHeaderMesId.GachaTop);
		yield return 0;
	}

	/// <summary>
	/// ガチャ演出中などにヘッダーのボタンを押せなくする.
	/// </summary>
	public void SetHeaderEnable(bool flag)
	{
		mUIHeader.SetIconState(flag);
	}

	override public void UpdateStart_Action()
	{
	}

	override public void Update_Action()
	{
	}

	override public IEnumerator Removeing_Action()
	{
		return StackIn_Action();
	}

	override public IEnumerator StackIn_Action()
	{
		mUIHeader.HideSubTitle();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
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

	private UIHeader mUIHeader;
}
