/*
 * Drives the talk scene. Wait_Action loads the header and bottom UI parts, sets the header
 * subtitle and bottom text, and starts the scene BGM. UpdateStart_Action then starts the message
 * manager. Removing the scene, or stacking another over it, hides the subtitle and destroys both
 * parts, so both paths rely on mUIHeader having been set by Wait_Action. GoBack fades to MyPage,
 * and SendMessage queues a message ID with the message manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TalkScene : SceneBase
{
    UIHeader mUIHeader;
    UIBottom mUIBottom;

    public override bool mAutomaticTransition { get { return false; } }
    public override string mSceneName { get { return "05_Talk"; } }
    
    public override IEnumerator Wait_Action()
    {

        // Both parts must be loaded before SetTalk and SetText, which use these returned
        // references; each cast assumes the manager returns that component type.
        mUIHeader = (UIHeader)Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal, null);
        mUIBottom = (UIBottom)Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal, null);
        SetTalk();
        mUIBottom.SetText(BottomTextList.eBottomMesId.TalkText);
		UserStandResource.PlayBGM(SceneList.eScene._Talk);

        yield return 0;
    }

    public override void UpdateStart_Action()
    {

        Core.Base.CachedMonoSingleton<MessageManager>.instance.StartInit();

    }
    

    public override void Update_Action()
    {
        
    }
    
    public override IEnumerator Removeing_Action()
    {

        // Removeing_Action and StackIn_Action run the same teardown, so a change to one should be
        // mirrored in the other.
        mUIHeader.HideSubTitle();
        Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom);
        yield return 0;

    }

    public override IEnumerator StackIn_Action()
    {
        
        mUIHeader.HideSubTitle();
        Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom);
        yield return 0;
              
    }

    public void GoBack()
    {
        Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);        
    }

    public void SendMessage(int messageID)
    {
        Core.Base.CachedMonoSingleton<MessageManager>.instance.AddSendMessage(messageID);
    }

    //--------------------------------------
    //	ゲームメインのサイズを設定
    //--------------------------------------
    public override float GameMainSize_W { get { return 1f; } }
    //--------------------------------------
    //	ゲームメインのサイズを設定
    //--------------------------------------
    public override float GameMainSize_H { get { return 1f; } }

    private void SetTalk()
    {
        // Fills the header subtitle from TalkGlobalValue.TALK_TITLE; it is called only from
        // Wait_Action, after the header has loaded.
        mUIHeader.SetSubTitleAsText(TalkGlobalValue.TALK_TITLE);
    }
}
