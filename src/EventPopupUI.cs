using UnityEngine;
using UnityEngine.UI;
using System;
using Core.Base;

/// <summary>
/// イベントポップアップ基底クラス
/// </summary>
public class EventPopupUI : PopupContentBase
{
    /// <summary>
    /// 閉じるボタン
    /// </summary>
    [SerializeField] public Button[] CloseBtnList;
    /// <summary>
    /// OKボタン
    /// </summary>
    [SerializeField] public Button[] OKBtnList;

    /// <summary>
    /// ポップアップの終了時のアクション
    /// </summary>
    public System.Action PopupCloseAction;

    /// <summary>
    /// フィットのサイズ調整用の高さ取得
    /// シーン側で高さを取得
    /// </summary>
    public override float ContentHeight
    {
        get { return 0f; }
    }

    /// <summary>
    /// ポップアップの終了処理
    /// </summary>
    /// <returns>null固定</returns>
    public override object OnClose()
    {
        PopupCloseAction();
		return null;
    }
}
