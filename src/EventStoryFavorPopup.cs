using UnityEngine;
using UnityEngine.UI;
using Core.Base;

/// <summary>
/// 導入編メインシーン 好感度ストーリー登録のやつ
/// </summary>
public class EventStoryFavorPopup : EventPopupUI
{
    /// <summary>
    /// 表示を遷移させるポップアップ
    /// </summary>
    public EventPopupUI _popup;

    /// <summary>
    /// ボタンタップ
    /// </summary>
    public void TapButton()
    {
        if (_popup == null)
        {
            return;
        }
        CachedMonoSingleton<EventManagerTypeB>.instance.OpenTemplate(_popup, Vector3.zero, null, null);
    }
}
