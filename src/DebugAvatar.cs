/*
 * Declares the debug avatar scene for SceneBase under the name 95_DebugAvatar: each coroutine hook
 * yields once and ends, the per-frame hooks do nothing, and GameMain is sized to 0.01 of the width
 * and 0.01 of the height.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Sound;
using Core.Extension;

public class DebugAvatar : SceneBase {
	public override string mSceneName { get {return "95_DebugAvatar";}}

	// SceneBaseを使用する際にOverrideは必須ではないです
	// 必要なものだけをOverrideして下さい
	// Scene読み込みの挙動とか変えたいもの
	public override IEnumerator Wait_Action() {
		yield return 0;
	}

	// Scene 開始直後に通るメソッド
	public override void UpdateStart_Action() {
	}

	// Scene が始まった後通るメソッド
	public override void Update_Action() {
	}

	// Scene が終了した後通るメソッド
	public override IEnumerator Removeing_Action() {
		yield return 0;
	}

	// Sceneのスタッキングから戻ってきた時のメソッド
	public override IEnumerator StackIn_Action() {
		yield return 0;
	}

	// GameMainの相対サイズ 0.0〜1.0 同士で表記します
	public override float GameMainSize_W { get {return 0.01f;}}
	public override float GameMainSize_H { get {return 0.01f;}}
}
