/*
 * Turns network, loading and API error events into on-screen feedback. The five virtual handlers
 * at the top pass straight through to the scene accessory manager's connecting indicator and
 * loading bar. The OnAPI methods open template popups instead. OnAPIError picks by error code
 * between the data-clear popup, a title-return popup and the caller's next action. Each popup
 * handler subscribes an every-frame callback that resets the scene change manager's loading timer.
 * It disposes that subscription in the action that follows the user's choice, so the timer keeps
 * restarting only while the popup waits.
 */
using UnityEngine;
using UnityEngine.Events;
using Core.Base;
using System;
using UniRx;


public class UINetworkPopup
{
    /// <summary>
    /// Virtual, so a subclass can replace the feedback; the base version only shows the shared
    /// connecting indicator.
    /// </summary>
    public virtual void OnNetworkConnectionStart()
    {
        Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowConnecting();
        return;
    }

    public virtual void OnNetworkConnectionEnd()
    {
        Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideConnecting();
        return;
    }

    public virtual void OnLoadingStart()
    {
        Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowLoadingBar();
        return;
    }

    public virtual void OnLoadingEnd()
    {
        Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideLoadingBar();
        return;
    }

    public virtual void OnLoadingProgress(float percent)
    {
        Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.SetLoadingBarPar(percent);
        return;
    }

    /// <summary>
    /// Does nothing in the base class; only an override gives it behavior.
    /// </summary>
    public virtual void ChangeProgress(float value)
    {
        return;
    }
    // APIリクエスト時に2回通信失敗したらここまでくる
    public void OnAPIRequestRetryError(System.Action Action = null)
    {
        // リトライループポップアップ
        int tdb_flag = 0;
        // Saves the current DL_TDB_FLAG (0 if absent) and forces it to 0 while the popup is open.
        // Only the reconnect callback below restores it. Example: a saved 1 becomes 0 now and is 1
        // again after a retry reconnects. Choosing the other button leaves it at 0 and resets the
        // app.
        if (CHash.isExistKey(chash_key.DL_TDB_FLAG))
        {
            tdb_flag = CHash.Get<int>(chash_key.DL_TDB_FLAG);
        }
        CHash.Add(chash_key.DL_TDB_FLAG, 0);
        // Resets the loading timer every frame until one of the close paths disposes this
        // subscription.
        var resetLoading = Observable.EveryUpdate().Subscribe(_ =>
        {
            Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
        });
        // Set by the two button callbacks and read by OnCloseAction. Both callbacks return true,
        // which closes the popup. If the popup closes without either button running, this stays
        // false and the reset path runs.
        bool Retry = false;
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.TITLE_RETRY, "通信エラー", "通信に失敗しました。\nリトライしてください。"
            , null, () =>
            {
                Retry = true;
                return true;
            },
            () =>
            {
                Retry = false;
                return true;
            }).OnCloseAction += val =>
            {
                if (Retry)
                {
                    // 強制的に再接続
                    Core.Base.MonoSingleton<NetworkReachabilityChecker>.instance.OnNetConnecting(true, () =>
                    {
                        // The timer subscription is disposed only inside this reconnect callback,
                        // so it keeps running for as long as the reconnect takes.
                        resetLoading.Dispose();
                        // シーンリセット中にアセットブンドルが走るとダウンロードが最初からなってしまう
                        CHash.Add(chash_key.DL_TDB_FLAG, tdb_flag);
                        // Action is optional; with null the reconnect only restores the flag.
                        if (Action != null)
                        {
                            Action();
                        }
                    });
                }
                else
                {
                    // Declining a retry drops the current state by resetting the whole
                    // application.
                    resetLoading.Dispose();
                    Core.Base.CachedMonoSingleton<AppManager>.instance.ResetApplication();
                }
            };


    }

    /// <summary>
    /// Only one way forward exists: closing the popup disposes the timer subscription and resets
    /// the application.
    /// </summary>
    public void OnAPIRequestErrorGoTitle()
    {
        string message = "通信エラーが発生しました。\nタイトルに戻ります。";
        var resetLoading = Observable.EveryUpdate().Subscribe(_ =>
        {
            Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
        });
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.TITLE, "通信エラー", message, null, null, null).OnCloseAction += val =>
        {
            resetLoading.Dispose();
            Core.Base.CachedMonoSingleton<AppManager>.instance.ResetApplication();
        };
    }

    /// <summary>
    ///  引き継ぎエラー
    /// </summary>
    public void OnAPIRequestErrorDataClear()
    {
        string message = string.Format("引き継ぎが正常終了に完了しました。\nこの端末のデータは初期化されます。引き継ぎに覚えがない場合は問い合わせをお願いします。\n{0}", string.Empty);
        // Uses the NOBUTTON template with null actions; its two choices are added by addButton
        // below.
        var popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "引き継ぎ完了", message, null, null, null);
        var resetLoading = Observable.EveryUpdate().Subscribe(_ =>
        {
            Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
        });
        // Delete stops the timer resets, wipes local data through Utiles.dataAllClear and restarts
        // the app. Returning true lets the popup close.
        popup.addButton("削除", Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_blue, 0.0f, 0, new UICommonButton.ButtonAction(() =>
        {

            resetLoading.Dispose();
            Utiles.dataAllClear();
            Core.Base.CachedMonoSingleton<AppManager>.instance.ResetApplication();
            return true;
        }));

        // Contact stops the timer resets and opens a mail through MakeMail. It returns false,
        // which the shop handler below notes keeps the popup up, so delete can still be chosen.
        popup.addButton("お問い合わせ", Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red, 0.0f, 0, new UICommonButton.ButtonAction(() =>
        {
            resetLoading.Dispose();
            Core.Base.CachedMonoSingleton<AppManager>.instance.MakeMail();
            return false;

        }));
    }

    public void OnAPIRequestErrorGoPlatformShop(DataControllerBase.ErrorInfo errorInfo)
    {
        // The server message goes through CUser.TextReplace before display, as in the maintenance,
        // end-service and blocked-user popups.
        CUser _cUser = new CUser();
        string message = _cUser.TextReplace(errorInfo.errorMsg);
        var resetLoading = Observable.EveryUpdate().Subscribe(_ =>
        {
            Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
        });
        /// ストアUPDATE
        var action = new UICommonButton.ButtonAction(() =>
        {

            resetLoading.Dispose();
            Utiles.OpenPlatformStore();
            /// ポップアップを消さないようにfalseを返す
            return false;
        });
        // There is no cancel action, so the only way forward is the store button, and that button
        // leaves the popup open.
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.UPDATE, "新しいバージョンがあります", message, null, action, null);
    }

    /// <summary>
    /// 新情報通知
    /// </summary>
    public void OnAPINewInformation()
    {
        string message = "新しいお知らせがあります。";
        var resetLoading = Observable.EveryUpdate().Subscribe(_ =>
        {
            Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
        });
        var action = new UICommonButton.ButtonAction(() =>
        {
            resetLoading.Dispose();
            // Fades to My Page and destroys all scenes. OnAPINewLogin does the same, while
            // OnAPINewResource goes to the init scene instead.
            CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
            return true;

        });
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "お知らせ", message, null, action, null);
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void OnAPINewResource()
    {
        string message = "更新があります。";
        var resetLoading = Observable.EveryUpdate().Subscribe(_ =>
        {
            Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
        });
        var action = new UICommonButton.ButtonAction(() =>
        {
            resetLoading.Dispose();
            // Unlike the two notice handlers beside it, a resource update restarts from the _Init
            // scene.
            CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Init, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
            return true;

        });
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "お知らせ", message, null, action, null);
    }

    /// <summary>
    /// ログインボーナス
    /// </summary>
    public void OnAPINewLogin()
    {
        string message = "ログインボーナスがあります。";
        var resetLoading = Observable.EveryUpdate().Subscribe(_ =>
        {
            Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
        });

        var action = new UICommonButton.ButtonAction(() =>
        {
            resetLoading.Dispose();
            CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
            return true;

        });
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "お知らせ", message, null, action, null);
    }

    /// <summary>
    /// メンテナンス
    /// </summary>
    /// <param name="errorInfo"></param>
    public void OnAPIMaintenance(DataControllerBase.ErrorInfo errorInfo)
    {
        // Maintenance, end-service and blocked-user share one flow: show the server text after
        // TextReplace, then reset the application when OK is pressed. Only the title differs.
        CUser _cUser = new CUser();
        string message = _cUser.TextReplace(errorInfo.errorMsg);
        var resetLoading = Observable.EveryUpdate().Subscribe(_ =>
        {
            Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
        });
        var action = new UICommonButton.ButtonAction(() =>
        {
            resetLoading.Dispose();
            CachedMonoSingleton<AppManager>.instance.ResetApplication();
            return true;

        });
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "只今メンテナンス中です", message, null, action, null);
    }

    /// <summary>
    /// サービス終了
    /// </summary>
    /// <param name="errorInfo"></param>
    public void OnAPIEndService(DataControllerBase.ErrorInfo errorInfo)
    {
        CUser _cUser = new CUser();
        string message = _cUser.TextReplace(errorInfo.errorMsg);

        var resetLoading = Observable.EveryUpdate().Subscribe(_ =>
        {
            Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
        });
        var action = new UICommonButton.ButtonAction(() =>
        {
            resetLoading.Dispose();
            CachedMonoSingleton<AppManager>.instance.ResetApplication();
            return true;

        });
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "お知らせ", message, null, action, null);
    }

    /// <summary>
    /// ブロックされたユーザー
    /// </summary>
    /// <param name="errorInfo"></param>
    public void OnAPIBlockedUser(DataControllerBase.ErrorInfo errorInfo)
    {
        CUser _cUser = new CUser();
        string message = _cUser.TextReplace(errorInfo.errorMsg);

        var resetLoading = Observable.EveryUpdate().Subscribe(_ =>
        {
            Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
        });

        var action = new UICommonButton.ButtonAction(() =>
        {
            resetLoading.Dispose();
            CachedMonoSingleton<AppManager>.instance.ResetApplication();
            return true;

        });
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "お知らせ", message, null, action, null);
    }


    //エラーメッセージ
    public void OnAPIError(DataControllerBase.ErrorInfo errorInfo, System.Action RetryAction, System.Action NextAction)
    {
        // Logs the code and message first; from here on only the code selects what happens.
        Debug.LogWarning(errorInfo.errorCode + ":" + errorInfo.errorMsg);
        // Codes 10000 to 29999 are treated as non-retryable. Example: 10010 opens the data-clear
        // popup, and 20500 shows the server-error popup with ErrorCode:20500. Codes 0, 9999 or
        // 30000 fall through to NextAction.
        if (10000 <= errorInfo.errorCode && errorInfo.errorCode < 30000)
        {    // リトライ不可能エラー
            if (errorInfo.errorCode == 10010)
            {
                // That popup creates and disposes its own timer subscription, so none is made
                // here.
                OnAPIRequestErrorDataClear();
            }
            else
            {
                var resetLoading = Observable.EveryUpdate().Subscribe(_ =>
                {
                    Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
                });
                string message = string.Format("サーバーエラーが発生しました。\nタイトルに戻ります。\n\nErrorCode:{0}", errorInfo.errorCode);
                var action = new UICommonButton.ButtonAction(() =>
                {
                    resetLoading.Dispose();
                    CachedMonoSingleton<AppManager>.instance.ResetApplication();
                    return true;

                });
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "お知らせ", message, null, action, null);
                // Nothing else runs after the popup opens; the reset happens only when OK is
                // pressed.
                return;
            }
        }
        else if (errorInfo.errorCode == 0)
        {    // ユーザー認証エラー
            // Code 0 and every code outside 10000 to 29999 call NextAction, so callers must pass a
            // non-null one.
            NextAction();
        }
        else
        {
            NextAction();
        }
    }
}
