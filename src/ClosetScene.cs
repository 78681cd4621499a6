/*
 * Scene controller for the closet, registered as 15_closet, which never transitions on its own.
 * Entering loads the header and bottom UI parts, sets their texts, plays the menu BGM and turns on
 * long-wait mode. Leaving by removal or by stacking waits on asynchronous work and then destroys
 * both parts.
 */
using UnityEngine;
using System.Collections;
using Core.Scene;
using Core.Sound;
using Core.Base;

public class ClosetScene : SceneBase
{
	public override string mSceneName
	{
		get { return "15_closet"; }
	}

    public ClosetAvatarFeildManager _avatar_manager = null;
    UIHeader uih;
    public float size;


    public GameObject AvatarBG;

    public override bool mAutomaticTransition
    {
        get { return false; }
    }

    public override IEnumerator Wait_Action()
    {
        uih = (UIHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
        UIBottom uib = (UIBottom)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal);
        uih.SetSubTitle(HeaderTitleList.eHeaderMesId.Closet);
        uih.Reload();

        uib.SetText(BottomTextList.eBottomMesId.ClosetPutonMode);

        SoundManager.instance.bgmPlay(BGMID.MENU, 1.0f, false, 0.8f);
        ChangeSceneManager.instance.SetLongWaitMode();

        yield return 0;
    }

    public override void UpdateStart_Action()
    {
        // Canvas width is recorded once updating starts.
        size = UICanvas.sizeDelta.x;
    }

    public override void Update_Action()
    {

    }

    public override IEnumerator Removeing_Action()
    {
        ClosetAvatarFeildManager AvatarFeildManager = GameObject.Find("AvatarFieldBase").GetComponent<ClosetAvatarFeildManager>();

        bool FaceMakeEndFlg = false;
        // Each callback sets FaceMakeEndFlg, and the loop yields a frame at a time until it does,
        // so the header reload finishes before the face icon load, and both finish before the UI
        // parts are destroyed.
        uih.Reload(() =>
        {
            FaceMakeEndFlg = true;
        });

        while (!FaceMakeEndFlg)
        {
            yield return null;
        }

        FaceMakeEndFlg = false;
        AvatarManager.instance.LoadMyFaceAvatarIcon(AvatarManager.eBaseType.male, (Sprite spr) =>
        {
            FaceMakeEndFlg = true;
        });
        while (!FaceMakeEndFlg)
        {
            yield return null;
        }

        uih.HideSubTitle();
        
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader);
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

        // 1 is stored when the male avatar is showing and 0 otherwise, under
        // CLOSET_START_MALE_AVATAR.
        if (_avatar_manager.NOW_AVATAR_TYPE == closet_btn_changeavatar.ShowAvatarType.Male)
        {
            CHash.Add(chash_key.CLOSET_START_MALE_AVATAR, 1);
        }
        else
        {
            CHash.Add(chash_key.CLOSET_START_MALE_AVATAR, 0);
        }

        yield return 0;
    }

	public override IEnumerator StackIn_Action()
    {
        UserItemManager UserItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
        // The save runs as a separate coroutine; this loop checks SaveEndFlg every frame and tears
        // the header down only after the save ends.
        StartCoroutine(UserItemManager.ChangeSceneSave());
        while (!UserItemManager.SaveEndFlg)
        {
            yield return null;
        }

        ClosetAvatarFeildManager AvatarFeildManager = GameObject.Find("AvatarFieldBase").GetComponent<ClosetAvatarFeildManager>();
        uih.Reload();
        uih.HideSubTitle();
        
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader);
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

        yield return 0;
        
    }

    public override float GameMainSize_W { get { return 0.01f; } }
    
    public override float GameMainSize_H { get { return 0.01f; } }

}
