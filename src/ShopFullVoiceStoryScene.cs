/*
 * Scene definition for the full-voice story shop: it gives the scene name, turns off automatic
 * transition and starts the menu BGM in Wait_Action, while the other hooks do nothing but yield or
 * return.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core;
using Core.Base;

public class ShopFullVoiceStoryScene : SceneBase
{
    public override string mSceneName
    {
        get { return "08_ShopFullVoiceStory"; }
    }

    public override bool mAutomaticTransition
    {
        get { return false; }
    }

    /// <summary>
    /// Yields once after starting the menu BGM.
    /// </summary>
    public override System.Collections.IEnumerator Wait_Action()
    {
        MonoSingleton<Core.Sound.SoundManager>.instance.bgmPlay(BGMID.MENU, 1.0f, false, 0.8f, true);

        yield return 0;
    }

    private UIHeader uih;

    public override void UpdateStart_Action()
    {
    }

    public override void Update_Action()
    {

    }

    public override System.Collections.IEnumerator Removeing_Action()
    {
        yield return 0;
    }

    public override System.Collections.IEnumerator StackIn_Action()
    {
        yield return 0;
    }

    /// <summary>
    /// Both main size properties return 0.01f, the same values the interior shop scene uses.
    /// </summary>
    public override float GameMainSize_W
    {
        get { return 0.01f; }
    }

    public override float GameMainSize_H
    {
        get { return 0.01f; }
    }
}
