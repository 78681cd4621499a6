/*
 * Defines the fortune scene. It names the scene and turns off automatic transition. On entry it
 * loads the UI header and starts the menu BGM, and it destroys the header in both Removeing_Action
 * and StackIn_Action; the per-frame hooks are empty.
 */
using UnityEngine;
using System.Collections;

public class TodayFortuneScene : SceneBase {
	public override string mSceneName {
		get {
			return "22_TodayFortune";
		}
	}

	public override bool mAutomaticTransition {
		get {
			return false;
		}
	}

    #region ヘッダー
    /// <summary>
    /// Set in Wait_Action; the removal paths destroy the header by its part type through
    /// UIPartsManager rather than through this reference.
    /// </summary>
    UIHeader uih;
    #endregion

    #region 各場面処理
    public override IEnumerator Wait_Action () {
        #region シーン移行, 初回呼び出し処理
        uih = (UIHeader)Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal, null);
        Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.bgmPlay (BGMID.MENU, 1f, false, 0.8f, true);

        // Setup completes, then the coroutine yields once.
        yield return 0;
        #endregion
    }

    /// <summary>
    /// animaitonCurveで変化するために、Wait_Action()での座標の決定と、
    /// animaitonCurveでの変化することで座標の変容が維持できない(別の座標に移動してしまう)
    /// 相のためこちらで座標の決定を行う
    /// この判定はanimaitonCurveの前に起動
    /// </summary>
    public override void UpdateStart_Action () {
    }

    /// <summary>
    /// animaitonCurveの変化を取得したいときはこちらを
    /// この判定はanimaitonCurveの後に起動
    /// </summary>
    public override void Update_Action () {
    }

    public override IEnumerator Removeing_Action () {
        #region UIパーツ削除
        Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        yield return 0;
        #endregion
    }

	public override IEnumerator StackIn_Action () {
        //シーンにスタックされたときに再描画を行う処理
        #region UIパーツ削除
        Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        yield return 0;
        #endregion
	}

	/// <summary>
	/// Both main sizes are a fixed 0.01.
	/// </summary>
	public override float GameMainSize_W {
		get {
			return 0.01f;
		}
	}
	public override float GameMainSize_H {
		get {
			return 0.01f;
		}
	}
	#endregion
}
