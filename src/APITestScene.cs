/*
 * Runs as a scene named "93_APITest" whose lifecycle hooks do nothing. Each coroutine yields once
 * and ends, the per-frame hooks are empty, and the main size is reported as 0.01 by 0.01.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class APITestScene : SceneBase {

	public override string mSceneName {
		get { return "93_APITest"; }
	}

	public override IEnumerator Wait_Action () {
		yield return 0;
	}

	public override void UpdateStart_Action () {
	}

	public override void Update_Action () {
	}

	public override IEnumerator Removeing_Action () {
		yield return 0;
	}

	public override IEnumerator StackIn_Action () {
		yield return 0;
	}
	
	public override float GameMainSize_W {
		get { return 0.01f; }
	}
	 
	public override float GameMainSize_H {
		get { return 0.01f; }
	}
}
