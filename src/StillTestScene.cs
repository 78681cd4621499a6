/*
 * Test scene named "97_StillTest" whose lifecycle hooks do nothing beyond single-frame yields,
 * with game main size factors of 0.01.
 */
using UnityEngine;
using Core.Atlas;
using System.Collections;
using System.Collections.Generic;

public class StillTestScene : SceneBase
{
    public override string mSceneName { get { return "97_StillTest"; } }
    public override float GameMainSize_W { get { return 0.01f; } }
    public override float GameMainSize_H { get { return 0.01f; } }

    /// <summary>
    /// Wait_Action and Removeing_Action each yield one frame and then finish.
    /// </summary>
    public override IEnumerator Wait_Action()
    {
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
        yield return 0;
    }
}
