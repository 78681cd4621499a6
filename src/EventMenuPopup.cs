/*
 * Swaps the background sprite of an event menu popup using a serialized sprite list. The menu's
 * buttons and close text are kept as inspector references.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Core.Base;

/// <summary>
/// イベントメニューポップアップ
/// </summary>
public class EventMenuPopup : EventPopupUI
{
    [SerializeField] public Sprite[] MenuBGList;
    [SerializeField] public Button BtnMypage;
    [SerializeField] public Button BtnLetter;
    [SerializeField] public Button BtnStory;
    [SerializeField] public Button BtnClose;
    [SerializeField] public Text TxtClose;
    [SerializeField] public Image PopupBG;

    /// <summary>
    /// ポップアップ背景設定
    /// </summary>
    public bool SetPopupBG(int Index)
    {
        // An index at or past the list length returns false and keeps the current sprite. For
        // example, index 3 with three sprites does this.
        if (MenuBGList.Length <= Index)
        {
            return false;
        }

        PopupBG.sprite = MenuBGList[Index];

        return true;
    }
}
