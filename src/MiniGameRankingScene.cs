/*
 * Scene controller for the weekly mini-game ranking screen, driven through the SceneBase
 * lifecycle. On entry it raises the asset-bundle cache limit, loads the shared header with its
 * icons hidden and shows the this-week subtitle. On removal it restores the cache limit and
 * destroys the header and the bottom bar. SetThisWeekRanking and SetLastWeekRanking switch the
 * header subtitle, and SetHeaderEnable toggles the header icons. The header reference is kept in
 * mUIHeader, so Wait_Action must run before the removal, stack and header methods use it.
 */
using UnityEngine;
using Core.Base;
using System.Collections;

/// <summary>
/// MiniGameRankingScene 
/// </summary>
public class MiniGameRankingScene : SceneBase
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
    public override string mSceneName { get { return "10_MiniGame_Ranking"; } }

    /// <summary>
    /// 遷移開始
    /// </summary>
    /// <returns>待機ルーチン</returns>
    public override IEnumerator Wait_Action()
    {  
        LoadAssetBundle assetBundleInstance = CachedMonoSingleton<LoadAssetBundle>.instance;

        // Raises the cache limit to 10 while this screen is open; Removeing_Action restores it
        // with ResetMaxCacheCount, and no other exit path in this class does.
        assetBundleInstance.SetMaxCacheCount(10);

        // The cast assumes the part loaded for UIHeader carries a UIHeader; the stored reference
        // is then used by every later header call.
        mUIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader);
        mUIHeader.SetIconState(false);

        SetThisWeekRanking();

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
        LoadAssetBundle assetBundleInstance = CachedMonoSingleton<LoadAssetBundle>.instance;

        // Pairs with SetMaxCacheCount in Wait_Action.
        assetBundleInstance.ResetMaxCacheCount();

        mUIHeader.HideSubTitle();

        // The header and bottom bar are destroyed with different second arguments.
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
        // Returning from the stack runs the same header teardown as removal but leaves the cache
        // limit untouched.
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

    /// <summary>
    /// ヘッダーの表示、非表示のセット
    /// </summary>
    /// <param name="flag"></param>
    public void SetHeaderEnable(bool flag)
    {
        mUIHeader.SetIconState(flag);
    }

    #endregion

    #region original functions

    public void SetThisWeekRanking()
    {
        // Uses Unity's null check, so calling this before Wait_Action has loaded the header does
        // nothing.
        if (mUIHeader)
        {
            mUIHeader.SetSubTitle(HeaderTitleList.eHeaderMesId.GAME_RANKING);
        }
    }

    public void SetLastWeekRanking()
    {
        if (mUIHeader)
        {
            mUIHeader.SetSubTitle(HeaderTitleList.eHeaderMesId.GAME_LAST_WEEK_RANKING);
        }
    }

    #endregion

    #region member variables

    // ヘッダーUI
    private UIHeader mUIHeader;

    #endregion
}
