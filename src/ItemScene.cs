/*
 * Scene definition for "07_Item", the scene name that ItemListManager checks before building or
 * destroying rows. On entry it loads the header and bottom bar, sets their item texts and starts
 * the menu BGM, and it never transitions automatically. Removing the scene or stacking another
 * over it destroys both UI parts.
 */
using UnityEngine;
using System.Collections;
using Core.Base;
using Core.Sound;

public class ItemScene : SceneBase {

    public override string mSceneName
    {
        get
        {
            return "07_Item";
        }
    }

	public override bool mAutomaticTransition
	{
		get
		{
			return false;
		}
	}

    public override IEnumerator Wait_Action()
    {
        var uih = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
        var uib = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal);

        uih.SetSubTitle(HeaderTitleList.eHeaderMesId.Item);
        uib.SetText(BottomTextList.eBottomMesId.ItemText);

        //BGMのマスターPlayerクラス呼び出し
        SoundManager.instance.bgmPlay(BGMID.MENU, 1.0f, false, 0.8f, true);

        yield return 0;
    }

    public override void UpdateStart_Action()
    {

    }

    public override void Update_Action()
    {

    }

    public override IEnumerator Removeing_Action()
    {
        // Header and bottom are torn down with different flags, and the same pair is used in
        // StackIn_Action.
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
        yield return 0;
    }

    public override IEnumerator StackIn_Action()
    {
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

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
}
