/*
 * Scene controller for the screen that lists the mini-game ranking rewards, driven through the
 * SceneBase lifecycle. Wait_Action loads the shared header and sets the rank-reward subtitle.
 * Removal and return from the stack both hide the subtitle and destroy the header and the bottom
 * bar. Unlike the ranking scene, it leaves the asset-bundle cache limit and the header icon state
 * unchanged. The header reference is stored in Wait_Action, and the teardown methods depend on it
 * having been set.
 */
using UnityEngine;
using Core.Base;
using System.Collections;
using Drasavio;

/// <summary>
/// ミニゲームランキングアイテム 
/// </summary>
public class MiniGameRankingItemScene : SceneBase
{
    #region SceneBase functions

    // ---------------- 遷移待機中

    /// <summary>
    /// 自動遷移するか
    /// </summary>
    public override bool mAutomaticTransition { get { return false; } }

    /// <summary>
    /// シーン名
    /// </summary>
    public override string mSceneName { get { return "10_MiniGame_RankingItem"; } }

    /// <summary>
    /// 遷移開始
    /// </summary>
    /// <returns>待機ルーチン</returns>
    public override IEnumerator Wait_Action()
    {
        // ヘッダーを取得しサブタイトルをセット
        mUIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader);
        // Must follow the header load, because SetPresentItem uses mUIHeader without a null check.
        SetPresentItem();

        yield return 0;
    }

    /// <summary>
    /// 前更新スタート
    /// </summary>
    public override void UpdateStart_Action() { }

    /// <summary>
    /// 常時更新
    /// </summary>
    public override void Update_Action() { }

    /// <summary>
    /// 削除待機中
    /// </summary>
    /// <returns>待機ルーチン</returns>
    public override IEnumerator Removeing_Action()
    {
        // サブタイトルを隠してヘッダーとボトムを破棄
        mUIHeader.HideSubTitle();
        // The header and bottom bar are destroyed with different second arguments, matching the
        // ranking scene.
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

        yield return 0;
    }

    /// <summary>
    /// スタックされて消えるとき
    /// </summary>
    /// <returns>待機ルーチン</returns>
    public override IEnumerator StackOut_Action()
    {
        yield return 0;
    }

    /// <summary>
    /// スタックから復帰したとき
    /// </summary>
    /// <returns>待機ルーチン</returns>
    public override IEnumerator StackIn_Action()
    {
        // Returning from the stack tears the header down in the same way as removal.
        mUIHeader.HideSubTitle();
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
        yield return 0;
    }

    /// <summary>
    /// 画面サイズ(横幅)
    /// </summary>
    /// <returns></returns>
    public override float GameMainSize_W
    {
        get
        {
            return 0.01f;
        }
    }

    /// <summary>
    /// 画面サイズ(縦幅)
    /// </summary>
    /// <returns></returns>
    public override float GameMainSize_H
    {
        get
        {
            return 0.01f;
        }
    }

    #endregion

    #region original functions

    private void SetPresentItem()
    {
        // ヘッダー変更
        mUIHeader.SetSubTitle(HeaderTitleList.eHeaderMesId.GAME_TEXT_RANKING_BTN_RANK);
    }

    #endregion

    #region member variables

    // ヘッダーUI
    private UIHeader mUIHeader;

    #endregion
}
