/*
 * Declares the user registration scene under the fixed name "16_userregister". Its lifecycle hooks
 * only yield one frame or do nothing, and it reports a main size of 0.01 by 0.01.
 */
using Core.Base;
using System.Collections;
using UniRx;
using UnityEngine;

public class UserRegisterScene : SceneBase
{
    public override string mSceneName
    {
        get
        {
            return "16_userregister";
        }
    }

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


    public override float GameMainSize_W
    {
        get { return 0.01f; }
    }

    public override float GameMainSize_H
    {
        get { return 0.01f; }
    }
}
