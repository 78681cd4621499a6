/*
 * Scene wrapper for the prologue fitting screen. Wait_Action shows the connecting indicator, which
 * PrologFittingManager hides and whose screen effect it ends once the icons and avatar have
 * loaded. All the other phases do nothing.
 */
using UnityEngine;
using System.Collections;
using Core.Base;
using Core.Scene;

public class PrologFittingScene : SceneBase
{
	public override string mSceneName { get { return "18_PrologFitting"; } }

	//オートトランジションをOFF
	public override bool mAutomaticTransition { get { return false; } }

	public override IEnumerator Wait_Action()
	{
		CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();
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

	public override IEnumerator StackIn_Action()
	{
		yield return 0;
	}

	public override float GameMainSize_W { get { return 0.01f; } }

	public override float GameMainSize_H { get { return 0.01f; } }
}
