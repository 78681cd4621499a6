/*
 * Builds and runs modal popup windows on the UI system layer. Static factory methods create a
 * dimming mask and a window, attach buttons for a chosen preset, and fill the content area from a
 * prefab, a plain message string or a structured TextMessageData list. Each window is then driven
 * by a per-frame state machine: it waits for its event background image, swings open by rotating
 * about the Y axis, trades control with the other popups under the same parent, and swings shut
 * before destroying itself and its mask. Buttons close the window when their action returns true.
 * The static PopupTextOption text colour is shared by all windows and is reset by every
 * SettingPopup call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// ポップアップウィンドウ.
/// </summary>
public class UIPopupWindow : Core.Base.CachedMonoBehaviour
{
    [SerializeField]
    public UIPopupParts UIContentParts;
    [SerializeField]
    public UIScroolObjParts UIScroolObjectParts;

    // 作成するボタンの間隔
    private const float BUTTON_SPACING = 0f;
    /// <summary>
    /// Upper bound for the content area's minimum height, applied each frame by ResetContentSize;
    /// taller content is clamped to this value.
    /// </summary>
    public const float _CONTENT_HEIGHT_MAX = 700f;

    /// <summary>
    /// Background sprites kept in step with _popup_bg_id: entry i here belongs to the id at index i
    /// there, and AddPopupImage and DelPopupImage change both lists at the same index.
    /// </summary>
    public List<Sprite> _popup_bg;
    public List<int> _popup_bg_id;
    /// <summary>
    /// Objects deactivated by SettingPopup whenever the scene manager reports a nonzero last event
    /// id; with id 0 they keep their prefab state.
    /// </summary>
    public GameObject[] _kira;
    /// <summary>
    /// Minimum width for a button row. p_addButtonLayer uses it only after the tutorial has ended
    /// and when the current entry event matches the last event id; otherwise rows use 500.
    /// </summary>
    public float _button_width = 400f;
    /// <summary>
    /// Set to true by the popup image callback in SettingPopup. Update keeps the window in
    /// OPEN_INIT, still edge-on, until this flag is true.
    /// </summary>
    public bool _wait_popimage_set_flg;
    /// <summary>
    /// Text colour shared across every popup instance. SettingPopup clears it and its image
    /// callback fills it. Content set up before that callback runs sees null and keeps default
    /// colours, while content set afterwards is recoloured.
    /// </summary>
    public static OptionPopUpImage PopupTextOption;

    ////////////////////////////////////////////////////////////
    // type
    ////////////////////////////////////////////////////////////
    /// <summary>
    /// ボタン付きタイプ.
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// No switch in this class has a case for this value, so the popup gets no preset buttons.
        /// </summary>
        NOBUTTON,               // なし
        OK,                     // OK
        CANCEL_OK,              // OK,キャンセル
        CANCEL_OK_CLOSE,        // OK、キャンセル、閉じる
        DECIDE,                 // 決定
        CANCEL_DECIDE,          // 決定、キャンセル
        CANCEL_DECIDE_CLOSE,    // 決定、キャンセル、閉じる
        NO_YES,                 // Yes/No
        /// <summary>
        /// Shows a single OK-style button with this caption, widened to 250.
        /// </summary>
        TITLE,                  // タイトルに戻る(ボタン変更) ※シーン移動はしません
        TITLE_RETRY,            // タイトルに戻る(ボタン変更) リトライ(ボタン変更) ※シーン移動はしません
        UPDATE,                 // 更新ボタン
        CANCEL,                 // キャンセルのみ
        CLOSE,                  // 閉じるのみ
        OK_PINK                 // OK
    }

    private const float OPEN_SEC = 0.3f;

    /// <summary>
    /// Starts as an empty delegate so Update can invoke it without a null check even when no
    /// handler has subscribed. It receives the content's OnClose result, or null when there is no
    /// content.
    /// </summary>
    private Action<object> closeAction = delegate (object a) { };
    public event Action<object> OnCloseAction
    {
        add { closeAction += value; }
        remove { closeAction -= value; }
    }

    /// <summary>
    /// Same pattern as closeAction; invoked once, when the opening swing finishes and the window
    /// enters CONTROL.
    /// </summary>
    private Action openAction = delegate () { };
    public event Action OnOpenAction
    {
        add { openAction += value; }
        remove { openAction -= value; }
    }

    #region static method
    /// <summary>
    /// テンプレートタイプ指定のポップアップを開く. コールバックが不要な場合はnullを指定.
    /// </summary>
    public static UIPopupWindow OpenTemplate(Type type, string title, string message = null, PopupContentBase content = null,
                                                UICommonButton.ButtonAction buttonOKAction = null, UICommonButton.ButtonAction buttonCancelAction = null)
    {
        // Order matters here. setup creates the window, then SettingPopup starts the background
        // image request and resets PopupTextOption, and only after that are buttons and content
        // added.
        UIPopupWindow popup = setup(title);
        popup.SettingPopup();
        switch (type)
        {
            // OK
            case Type.OK:
                popup.addOKButton(pushAction: buttonOKAction);
                break;

            // OK、キャンセル
            case Type.CANCEL_OK:
                // Cancel is added before OK, so on the shared row 0 the cancel button sits to the
                // left of OK.
                popup.addCancelButton(pushAction: buttonCancelAction);
                popup.addOKButton(pushAction: buttonOKAction);
                break;

            // OK、キャンセル、閉じる
            case Type.CANCEL_OK_CLOSE:
                popup.addCancelButton(pushAction: buttonCancelAction);
                popup.addOKButton(pushAction: buttonOKAction);
                // Index 1 places the close button on a second button row below cancel and OK;
                // GetButtonLayer creates that row on demand.
                popup.addCloseButton(index: 1);
                break;

            // 決定
            case Type.DECIDE:
                popup.addOKButton("決定", pushAction: buttonOKAction);
                break;

            // 決定、キャンセル
            case Type.CANCEL_DECIDE:
                popup.addCancelButton(pushAction: buttonCancelAction);
                popup.addOKButton("決定", pushAction: buttonOKAction);
                break;

            // 決定、キャンセル、閉じる
            case Type.CANCEL_DECIDE_CLOSE:
                popup.addCancelButton(pushAction: buttonCancelAction);
                popup.addOKButton("決定", pushAction: buttonOKAction);
                popup.addCloseButton(index: 1);
                break;

            // Yes/No
            case Type.NO_YES:
                popup.addCancelButton("いいえ", pushAction: buttonCancelAction);
                popup.addOKButton("はい", pushAction: buttonOKAction);
                break;

            case Type.TITLE:
                // The 250 width overrides the prefab width for the longer caption; a width of 0
                // leaves the prefab size.
                popup.addOKButton("タイトルに戻る", 250, pushAction: buttonOKAction);
                break;

            case Type.TITLE_RETRY:
                popup.addCancelButton("タイトルに戻る", 250, pushAction: buttonCancelAction);
                popup.addOKButton("リトライ", pushAction: buttonOKAction);
                break;

            case Type.UPDATE:
                popup.addOKButton("更新する", pushAction: buttonOKAction);
                break;

            case Type.CANCEL:
                popup.addCancelButton(pushAction: buttonCancelAction);
                break;

            case Type.CLOSE:
                popup.addCloseButton(pushAction: buttonCancelAction);
                break;

            case Type.OK_PINK:
                popup.addOKPinkButton(pushAction: buttonOKAction);
                break;
        }

        // The explicit bool conversion uses UnityEngine.Object's check, so a null or destroyed
        // content prefab counts as absent. A content prefab wins over the message. With neither,
        // the content area stays empty and ResetContentSize gives it height 0.
        if ((bool)content)
        {
            popup.SetContent(content);
        }
        else if (!string.IsNullOrEmpty(message))
        {
            // A plain string message is shown in a ScrollText instance. GetContent returns that
            // new instance, so the cast below holds because of this prefab choice.
            popup.SetContent(Core.Base.CachedMonoSingleton<UIManager>.instance.contentPrefab.ContentScrollText);
            var scrollTextContent = (ScrollText)popup.GetContent();

            // With no event text option the text is set with the flag false and zero colour parts;
            // otherwise the option's RGB is passed with the flag true.
            if (PopupTextOption == null)
            {
                scrollTextContent.SetText(message, false, 0f, 0f, 0f);
            }
            else
            {
                scrollTextContent.SetText(message, true, PopupTextOption.TextColor_R, PopupTextOption.TextColor_G, PopupTextOption.TextColor_B);
            }


        }

        return popup;
    }

    /// <summary>
    /// Overload for structured messages. The button mapping matches the string overload, but
    /// content is always the scroll-object prefab filled item by item from message.data. A null
    /// message leaves the content empty.
    /// </summary>
    public static UIPopupWindow OpenTemplate(Type type, string title, TextMessageData message, UICommonButton.ButtonAction buttonOKAction = null, UICommonButton.ButtonAction buttonCancelAction = null)
    {
        UIPopupWindow popup = setup(title);
        popup.SettingPopup();
        switch (type)
        {
            // OK
            case Type.OK:
                popup.addOKButton(pushAction: buttonOKAction);
                break;

            // OK、キャンセル
            case Type.CANCEL_OK:
                popup.addCancelButton(pushAction: buttonCancelAction);
                popup.addOKButton(pushAction: buttonOKAction);
                break;

            // OK、キャンセル、閉じる
            case Type.CANCEL_OK_CLOSE:
                popup.addCancelButton(pushAction: buttonCancelAction);
                popup.addOKButton(pushAction: buttonOKAction);
                popup.addCloseButton(index: 1);
                break;

            // 決定
            case Type.DECIDE:
                popup.addOKButton("決定", pushAction: buttonOKAction);
                break;

            // 決定、キャンセル
            case Type.CANCEL_DECIDE:
                popup.addCancelButton(pushAction: buttonCancelAction);
                popup.addOKButton("決定", pushAction: buttonOKAction);
                break;

            // 決定、キャンセル、閉じる
            case Type.CANCEL_DECIDE_CLOSE:
                popup.addCancelButton(pushAction: buttonCancelAction);
                popup.addOKButton("決定", pushAction: buttonOKAction);
                popup.addCloseButton(index: 1);
                break;

            // Yes/No
            case Type.NO_YES:
                popup.addCancelButton("いいえ", pushAction: buttonCancelAction);
                popup.addOKButton("はい", pushAction: buttonOKAction);
                break;

            case Type.TITLE:
                popup.addOKButton("タイトルに戻る", 250, pushAction: buttonOKAction);
                break;

            case Type.UPDATE:
                popup.addOKButton("更新する", pushAction: buttonOKAction);
                break;

            case Type.CANCEL:
                popup.addCancelButton(pushAction: buttonCancelAction);
                break;

            case Type.CLOSE:
                popup.addCloseButton(pushAction: buttonCancelAction);
                break;

            case Type.OK_PINK:
                popup.addOKPinkButton(pushAction: buttonOKAction);
                break;

            case Type.TITLE_RETRY:
                popup.addCancelButton("タイトルに戻る", 250, pushAction: buttonCancelAction);
                popup.addOKButton("リトライ", pushAction: buttonOKAction);
                break;
        }


        if (message != null)
        {
            popup.SetContent(Core.Base.CachedMonoSingleton<UIManager>.instance.contentPrefab.ScroolContent);
            var ScrollObject = (ScrollObject)popup.GetContent();

            // Applies the message's own spacing to the vertical layout that stacks the items
            // before any are added. For example, spacing 10 puts 10 units between each generated
            // text, image, box and button.
            ScrollObject.transform.FindChild("Scroll/Content").GetComponent<VerticalLayoutGroup>().spacing = message.spacing;
            SetupMessageContent(message, ScrollObject);
        }

        return popup;
    }

    /// <summary>
    /// Event variant of the structured overload. It passes event_bg_flag to SettingPopup and uses
    /// AddPopUpButton for the same preset-to-button mapping.
    /// </summary>
    public static UIPopupWindow EventOpenTemplate(Type type, string title, TextMessageData message, bool event_bg_flag, UICommonButton.ButtonAction buttonOKAction = null, UICommonButton.ButtonAction buttonCancelAction = null)
    {
        UIPopupWindow popup = setup(title);
        popup.SettingPopup(event_bg_flag);
        AddPopUpButton(type, popup, buttonOKAction, buttonCancelAction);  
        if (message != null)
        {
            popup.SetContent(Core.Base.CachedMonoSingleton<UIManager>.instance.contentPrefab.ScroolContent);
            var ScrollObject = (ScrollObject)popup.GetContent();

            ScrollObject.transform.FindChild("Scroll/Content").GetComponent<VerticalLayoutGroup>().spacing = message.spacing;
            SetupMessageContent(message, ScrollObject);
        }
        return popup;
    }

    /// <summary>
    /// Event variant of the string overload, with the same content precedence: a content prefab
    /// first, then a non-empty message as ScrollText.
    /// </summary>
    public static UIPopupWindow EventOpenTemplate(Type type, string title, string message, bool event_bg_flag, PopupContentBase content = null,
                                                 UICommonButton.ButtonAction buttonOKAction = null, UICommonButton.ButtonAction buttonCancelAction = null)
    {
        UIPopupWindow popup = setup(title);
        popup.SettingPopup(event_bg_flag);
        AddPopUpButton(type, popup, buttonOKAction, buttonCancelAction);

        if ((bool)content)
        {
            popup.SetContent(content);
        }
        else if (!string.IsNullOrEmpty(message))
        {
            popup.SetContent(Core.Base.CachedMonoSingleton<UIManager>.instance.contentPrefab.ContentScrollText);
            var scrollTextContent = (ScrollText)popup.GetContent();

            if (PopupTextOption == null)
            {
                scrollTextContent.SetText(message, false, 0f, 0f, 0f);
            }
            else
            {
                scrollTextContent.SetText(message, true, PopupTextOption.TextColor_R, PopupTextOption.TextColor_G, PopupTextOption.TextColor_B);
            }
        }

        return popup;
    }

    /// <summary>
    /// Shared preset-to-button mapping for the event openers; NOBUTTON adds nothing.
    /// </summary>
    private static void AddPopUpButton(Type type, UIPopupWindow popup, UICommonButton.ButtonAction buttonOKAction = null, UICommonButton.ButtonAction buttonCancelAction = null)
    {
        switch (type)
        {
            case Type.OK:
                popup.addOKButton(pushAction: buttonOKAction);
                break;

            // OK、キャンセル
            case Type.CANCEL_OK:
                popup.addCancelButton(pushAction: buttonCancelAction);
                popup.addOKButton(pushAction: buttonOKAction);
                break;

            // OK、キャンセル、閉じる
            case Type.CANCEL_OK_CLOSE:
                popup.addCancelButton(pushAction: buttonCancelAction);
                popup.addOKButton(pushAction: buttonOKAction);
                popup.addCloseButton(index: 1);
                break;

            // 決定
            case Type.DECIDE:
                popup.addOKButton("決定", pushAction: buttonOKAction);
                break;

            // 決定、キャンセル
            case Type.CANCEL_DECIDE:
                popup.addCancelButton(pushAction: buttonCancelAction);
                popup.addOKButton("決定", pushAction: buttonOKAction);
                break;

            // 決定、キャンセル、閉じる
            case Type.CANCEL_DECIDE_CLOSE:
                popup.addCancelButton(pushAction: buttonCancelAction);
                popup.addOKButton("決定", pushAction: buttonOKAction);
                popup.addCloseButton(index: 1);
                break;

            // Yes/No
            case Type.NO_YES:
                popup.addCancelButton("いいえ", pushAction: buttonCancelAction);
                popup.addOKButton("はい", pushAction: buttonOKAction);
                break;

            case Type.TITLE:
                popup.addOKButton("タイトルに戻る", 250, pushAction: buttonOKAction);
                break;

            case Type.UPDATE:
                popup.addOKButton("更新する", pushAction: buttonOKAction);
                break;

            case Type.CANCEL:
                popup.addCancelButton(pushAction: buttonCancelAction);
                break;

            case Type.CLOSE:
                popup.addCloseButton(pushAction: buttonCancelAction);
                break;

            case Type.OK_PINK:
                popup.addOKPinkButton(pushAction: buttonOKAction);
                break;

            case Type.TITLE_RETRY:
                popup.addCancelButton("タイトルに戻る", 250, pushAction: buttonCancelAction);
                popup.addOKButton("リトライ", pushAction: buttonOKAction);
                break;
        }
    }

    /// <summary>
    /// These three setters assume the current content is a ScrollText, as created by the
    /// string-message openers. With other content the cast throws, and with no content the method
    /// call on null throws.
    /// </summary>
    public void SettingSpacing(float space)
    {
        var scrollTextContent = (ScrollText)GetContent();
        scrollTextContent.SetSpacing(space);
    }

    public void SettingFontSize(int size)
    {
        var scrollTextContent = (ScrollText)GetContent();
        scrollTextContent.SetFontSize(size);
    }

    public void SettingAnchor(TextAnchor anchor)
    {
        var scrollTextContent = (ScrollText)GetContent();
        scrollTextContent.SetTextAnchor(anchor);
    }

    /// <summary>
    /// Applies the shared event text colour to any Text; when PopupTextOption is null the text
    /// keeps its current colour.
    /// </summary>
    public static void SetTextColor(Text text)
    {
        if(PopupTextOption != null)
        {
            text.color = new Color(PopupTextOption.TextColor_R, PopupTextOption.TextColor_G, PopupTextOption.TextColor_B);
        }
    }

    /// <summary>
    /// Requests the background for the scene manager's last event id and receives it through a
    /// callback. The window cannot start opening until that callback sets _wait_popimage_set_flg.
    /// </summary>
    public void SettingPopup(bool event_bg = false)
    {
        Image bg = this.GetComponent<Image>();

        string scene_name = "";
        if (Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene() != null)
            scene_name = Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene().name;

        int EventId = Core.Base.CachedMonoSingleton<SceneManager>.instance.LastEventId;

        if (EventId != 0)
        {
            for (int i = 0; i < _kira.Length; i++)
            {
                if (_kira[i] != null) _kira[i].SetActive(false);
            }
        }

        // Cleared before the request so a colour left by an earlier popup does not carry over; the
        // callback below sets it again only when an option is returned.
        PopupTextOption = null;
        Core.Base.CachedMonoSingleton<UIPartsManager>.instance.GetPopupImage(EventId, (result, option) =>
        {
            // A null sprite leaves the prefab background, and a null option leaves the title
            // colour and PopupTextOption untouched. Either way the flag is set, so opening
            // proceeds.
            if (result != null)
            {
                bg.sprite = result;
            }

            if (option != null)
            {
                var text = (cachedTransform.FindChild("Title/Text").GetComponent<Text>());
                text.color = new Color(option.TextColor_R, option.TextColor_G, option.TextColor_B);

                PopupTextOption = option;
            }

            _wait_popimage_set_flg = true;
            Debug.Log(EventId + " : " + result + " : " + _wait_popimage_set_flg);
        });
    }

    /// <summary>
    /// Registers a background sprite under an id. A repeated id is ignored, keeping the first
    /// sprite, and both lists grow together so their indices stay paired.
    /// </summary>
    public void AddPopupImage(int Id,Sprite Img)
    {
        int index = _popup_bg_id.FindIndex(id => id == Id);
        if (index != -1)
        {
            return;
        }

        _popup_bg.Add(Img);
        _popup_bg_id.Add(Id);

    }

    /// <summary>
    /// Removes the sprite and id at the same index; an unknown id does nothing.
    /// </summary>
    public void DelPopupImage(int Id)
    {
        int index = _popup_bg_id.FindIndex(id => id == Id);
        if (index == -1)
        {
            return;
        }

        _popup_bg.RemoveAt(index);
        _popup_bg_id.RemoveAt(index);

    }

    /// <summary>
    /// 汎用ポップアップを開く.
    /// </summary>
    public static UIPopupWindow Open(string title, PopupContentBase content = null)
    {
        // Opens a popup with no buttons. The caller adds them with the add methods, which create
        // button rows as needed.
        UIPopupWindow popup = setup(title);
        popup.SettingPopup();
        if ((bool)content)
        {
            popup.SetContent(content);
        }
        return popup;
    }

    /// <summary>
    /// Red OK-style button with the OK sound. A null action becomes one that returns true, so a
    /// click closes the popup; an action that returns false keeps it open. An empty caption becomes
    /// "OK".
    /// </summary>
    public UICommonButton addOKButton(string caption = null, float width = 0, int index = 0, UICommonButton.ButtonAction pushAction = null)
    {
        if (pushAction == null)
        {
            pushAction = delegate ()
            {
                return true;
            };
        }

        if (string.IsNullOrEmpty(caption))
        {
            caption = "OK";
        }

        // Looks up the sprite by name in the common atlas. If no sprite has that name, Find
        // returns null and p_addButton keeps the prefab's sprite.
        var sprite = new List<Sprite>(Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_common)).Find(x => x.name == Core.Atlas.AtlasTable._Common.GetAtlasTableName_common(Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red));
        UICommonButton button = p_addButton(caption, sprite, width, index, pushAction);
        button.SetSE(SEID.BUTTON_OK);

        if (caption != null)
            button.SetButtonText(caption);

        return button;
    }

    /// <summary>
    /// Same as addOKButton, but with the pink sprite.
    /// </summary>
    public UICommonButton addOKPinkButton(string caption = null, float width = 0, int index = 0, UICommonButton.ButtonAction pushAction = null)
    {
        if (pushAction == null)
        {
            pushAction = delegate ()
            {
                return true;
            };
        }

        if (string.IsNullOrEmpty(caption))
        {
            caption = "OK";
        }

        var sprite = new List<Sprite>(Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_common)).Find(x => x.name == Core.Atlas.AtlasTable._Common.GetAtlasTableName_common(Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_pink));
        UICommonButton button = p_addButton(caption, sprite, width, index, pushAction);
        button.SetSE(SEID.BUTTON_OK);

        if (caption != null)
            button.SetButtonText(caption);

        return button;
    }

    /// <summary>
    /// Blue button with the cancel sound. Its defaults mirror addOKButton, with a cancel caption.
    /// </summary>
    public UICommonButton addCancelButton(string caption = null, float width = 0, int index = 0, UICommonButton.ButtonAction pushAction = null)
    {
        if (pushAction == null)
        {
            pushAction = delegate ()
            {
                return true;
            };
        }

        if (string.IsNullOrEmpty(caption))
        {
            caption = "キャンセル";
        }

        var sprite = new List<Sprite>(Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_common)).Find(x => x.name == Core.Atlas.AtlasTable._Common.GetAtlasTableName_common(Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_blue));
        UICommonButton button = p_addButton(caption, sprite, width, index, pushAction);
        button.SetSE(SEID.BUTTON_CANCEL);

        if (caption != null)
            button.SetButtonText(caption);

        return button;
    }

    /// <summary>
    /// Black button with the cancel sound; the CLOSE-style presets put it on row 1.
    /// </summary>
    public UICommonButton addCloseButton(string caption = null, float width = 0, int index = 0, UICommonButton.ButtonAction pushAction = null)
    {
        if (pushAction == null)
        {
            pushAction = delegate ()
            {
                return true;
            };
        }

        if (string.IsNullOrEmpty(caption))
        {
            caption = "閉じる";
        }

        var sprite = new List<Sprite>(Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_common)).Find(x => x.name == Core.Atlas.AtlasTable._Common.GetAtlasTableName_common(Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_black));
        UICommonButton button = p_addButton(caption, sprite, width, index, pushAction);
        button.SetSE(SEID.BUTTON_CANCEL);

        if (caption != null)
            button.SetButtonText(caption);

        return button;
    }

    /// <summary>
    /// Unlike the other add methods, this passes pushAction through unchanged and sets no sound. A
    /// null action falls to p_addButton's default, which logs a warning and then lets the popup
    /// close.
    /// </summary>
    public UICommonButton addHomeButton(float width = 0, int index = 0, UICommonButton.ButtonAction pushAction = null)
    {
        var sprite = new List<Sprite>(Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_common)).Find(x => x.name == Core.Atlas.AtlasTable._Common.GetAtlasTableName_common(Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red));
        return p_addButton("タイトルに戻る", sprite, width, index, pushAction);
    }

    /// <summary>
    /// Generic button whose sprite is chosen by the ecommon value. With a null action the click
    /// logs a warning and closes, as in addHomeButton, and no sound is set.
    /// </summary>
    public UICommonButton addButton(string caption = null, Core.Atlas.AtlasTable._Common.ecommon sprite = Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red, float width = 0, int index = 0, UICommonButton.ButtonAction pushAction = null)
    {
        if (string.IsNullOrEmpty(caption))
        {
            caption = "Button";
        }

        var ImageSprite = new List<Sprite>(Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_common)).Find(x => x.name == Core.Atlas.AtlasTable._Common.GetAtlasTableName_common(sprite));

        return p_addButton(caption, ImageSprite, width, index, pushAction);
    }

    /// <summary>
    /// Common builder behind every add method. It instantiates the text button prefab into the
    /// requested row and wires the click so the popup closes whenever the action returns true. It
    /// then applies caption, sprite and width only when they are given.
    /// </summary>
    private UICommonButton p_addButton(string caption = "", Sprite image = null, float width = 0, int index = 0, UICommonButton.ButtonAction pushAction = null)
    {
        UICommonButton button = (UICommonButton)Instantiate(Core.Base.CachedMonoSingleton<UIManager>.instance.prefab.UITextButton);
        // GetButtonLayer creates missing rows, so index 2 on a popup with no rows builds rows 0, 1
        // and 2 first.
        button.cachedRectTransform.SetParent(GetButtonLayer(index));
        button.cachedRectTransform.anchoredPosition3D = Vector3.zero;
        if (pushAction == null)
        {
            pushAction = delegate ()
            {
                Debug.LogWarning("Not Button Action.");
                return true;
            };
        }
        // The action runs on every click. Close ignores calls unless the window is in CONTROL or
        // NOTCONTROL, so clicks during opening or closing do not restart the close.
        button.SetOnClickLisner(delegate ()
        {
            if (pushAction())
            {
                Close();
            }
        });

        if (caption != null)
            button.SetButtonText(caption);

        if (image != null)
        {
            button.SetButtunSprite(image);
        }

        // A width of 0 or less keeps the prefab width.
        if (width > 0)
        {
            button.SetWidth(width);
        }

        return button;
    }

    /// <summary>
    /// Creates the mask first and then the window under the same UI.System parent. The window is
    /// therefore a later sibling and draws above its own mask; that sibling order also decides
    /// which popup takes control in Update.
    /// </summary>
    private static UIPopupWindow setup(string title)
    {
        GameObject mask = (GameObject)Instantiate(Core.Base.CachedMonoSingleton<UIManager>.instance.prefab.UIMask);
        var maskRectTrans = mask.GetComponent<RectTransform>();
        maskRectTrans.SetParent(Core.Base.CachedMonoSingleton<AppManager>.instance.UI.System);
        maskRectTrans.localScale = Vector3.one;
        // A zero size delta makes the rect span exactly its anchors.
        maskRectTrans.sizeDelta = new Vector2(0f, 0f);
        maskRectTrans.anchoredPosition3D = Vector3.zero;

        var maskImage = mask.GetComponent<Image>();
        // The first call drops alpha to 0 at once and the second fades it to MAX_ALPHA over
        // OPEN_SEC, so the dimming rises alongside the opening swing.
        maskImage.CrossFadeAlpha(0, 0, false);
        maskImage.CrossFadeAlpha(MAX_ALPHA, OPEN_SEC, false);

        // Create.
        UIPopupWindow popup = (UIPopupWindow)Instantiate(Core.Base.CachedMonoSingleton<UIManager>.instance.prefab.PopupWindow);
        // The title is set before the parent change, while the popup is still a fresh instance.
        popup.SetTitle(title);
        // Stored so Update and Close can show, hide, fade and finally destroy this popup's mask.
        popup.Mask = maskImage;
        popup.transform.SetParent(Core.Base.CachedMonoSingleton<AppManager>.instance.UI.System);
        return popup;
    }
    #endregion

    /// <summary>
    /// Builds one centred horizontal row under the window's "Button" child and appends it to
    /// ButtonLayer, so rows are indexed in creation order.
    /// </summary>
    public Transform p_addButtonLayer()
    {
        var layerGameObject = new GameObject("Button", typeof(RectTransform), typeof(CanvasRenderer), typeof(HorizontalLayoutGroup), typeof(ContentSizeFitter), typeof(LayoutElement));
        layerGameObject.GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
        layerGameObject.GetComponent<HorizontalLayoutGroup>().spacing = 0;
        layerGameObject.GetComponent<HorizontalLayoutGroup>().childForceExpandWidth = true;
        layerGameObject.GetComponent<HorizontalLayoutGroup>().childForceExpandHeight = false;
        layerGameObject.GetComponent<ContentSizeFitter>().horizontalFit = UnityEngine.UI.ContentSizeFitter.FitMode.MinSize;
        layerGameObject.GetComponent<ContentSizeFitter>().verticalFit = UnityEngine.UI.ContentSizeFitter.FitMode.Unconstrained;
        layerGameObject.transform.SetParent(this.gameObject.transform.FindChild("Button"));

        string scene_name = "";
        if (Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene() != null)
            scene_name = Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene().name;
        int EventId = Core.Base.CachedMonoSingleton<SceneManager>.instance.LastEventId;

        // During the tutorial the row is at least 500 wide. After it, _button_width applies only
        // when the current entry event equals the last event id; otherwise the row is 500 wide.
        if (Core.Base.MonoSingleton<TutorialManager>.instance.NowState() < TutorialManager.eTutorialSate.End)
        {
            layerGameObject.GetComponent<LayoutElement>().minWidth = 500;
        }
        else
        {
            if (Core.Base.CachedMonoSingleton<EventManager>.instance.NowEntryEvent == EventId)
            {
                layerGameObject.GetComponent<LayoutElement>().minWidth = _button_width;
            }
            else
            {
                layerGameObject.GetComponent<LayoutElement>().minWidth = 500;
            }
        }

        ButtonLayer.Add(layerGameObject.transform);

        return layerGameObject.transform;
    }

    /// <summary>
    /// Returns the row at index, creating rows one at a time until it exists. For example, with 0
    /// rows and index 1, the first call adds row 0, the recursive call adds row 1, and the third
    /// call returns it. A negative index returns null.
    /// </summary>
    public Transform GetButtonLayer(int index)
    {
        if (index < 0)
            return null;

        if (ButtonLayer.Count <= index)
        {
            // 足りなければ追加する
            p_addButtonLayer();

            return GetButtonLayer(index);
        }

        return ButtonLayer[index];
    }

    /// <summary>
    /// Life cycle driven by Start and Update. Start moves CLOSED to OPEN_INIT; OPEN_INIT becomes
    /// OPEN once the image callback fires, and OPEN becomes CONTROL after the swing. CONTROL and
    /// NOTCONTROL then swap with other popups, Close sets CLOSE, and CLOSED is set again just
    /// before destruction.
    /// </summary>
    public enum eWindowState
    {
        CLOSED,
        OPEN_INIT,
        OPEN,
        NOTCONTROL,
        CONTROL,
        CLOSE
    }

    [HideInInspector]
    public Image Mask;
    private State<eWindowState> m_State = new State<eWindowState>();

    /// <summary>
    /// Target alpha for the mask fade in setup, and the alpha restored in Update when a window
    /// regains or loses control.
    /// </summary>
    private const float MAX_ALPHA = 1.5f;

    private RectTransform m_ContentRoot;
    /// <summary>
    /// The instance created by SetContent, not the prefab. Its height feeds ResetContentSize and
    /// its OnClose result goes to the close handlers.
    /// </summary>
    private PopupContentBase Content;

    /// <summary>
    /// Open progress from 0 (rotated 90 degrees, edge-on) to 1 (facing front); syncOpenRate turns
    /// it into the Y rotation.
    /// </summary>
    private float mOpenRate;

    /// <summary>
    /// Button rows in creation order; index 0 is the first row built.
    /// </summary>
    private List<Transform> ButtonLayer = new List<Transform>();

    /// <summary>
    /// Anchored position set through SetAnchoredPosition and applied in Start, when opening
    /// finishes, and on every control change.
    /// </summary>
    private Vector3 mPos = Vector3.zero;
    #region accessor

    public eWindowState State
    {
        get { return m_State.NowState; }
        set { m_State.SetState(value); }
    }

    public bool IsControl()
    {
        return State == eWindowState.CONTROL;
    }

    /// <summary>
    /// Looked up by child name on first use and cached after that; ResetContentSize reads it every
    /// frame.
    /// </summary>
    public RectTransform ContentRoot
    {
        get
        {
            if (m_ContentRoot == null)
            {
                m_ContentRoot = cachedTransform.FindChild("ContentRoot").GetComponent<RectTransform>();
            }
            return m_ContentRoot;
        }
    }
    #endregion

    #region UnityMethod
    /// <summary>
    /// Starts edge-on: with the rate at 0, syncOpenRate turns the window 90 degrees before it
    /// enters OPEN_INIT.
    /// </summary>
    private void Start()
    {
        m_State.SetState(eWindowState.CLOSED);
        cachedTransform.localScale = Vector3.one;
        cachedRectTransform.anchoredPosition3D = mPos;
        syncOpenRate();

        mOpenRate = 0;
        m_State.SetState(eWindowState.OPEN_INIT);
    }

    private void Update()
    {
        switch (m_State.NowState)
        {
            case eWindowState.CLOSED:
                break;

            // A window that lost control takes it back when it is again the highest sibling among
            // popups in NOTCONTROL or CONTROL; popups still opening or closing are not counted.
            case eWindowState.NOTCONTROL:
                int LastHierarchy = 0;
                int HierarchyIndex = 0;
                for (int i = 0; i < Core.Base.CachedMonoSingleton<AppManager>.instance.UI.System.childCount; i++)
                {
                    UIPopupWindow Popup = Core.Base.CachedMonoSingleton<AppManager>.instance.UI.System.GetChild(i).GetComponent<UIPopupWindow>();

                    if (Popup == null)
                        continue;

                    // Records the last matching sibling index, so after the loop LastHierarchy is
                    // the topmost controlling popup. For example, active popups at siblings 1 and
                    // 3 give 3, and only the window at 3 holds control.
                    if (Popup.State == eWindowState.NOTCONTROL || Popup.State == eWindowState.CONTROL)
                    {
                        LastHierarchy = i;
                    }

                    if (Popup == this)
                    {
                        HierarchyIndex = i;
                    }
                }

                if (LastHierarchy == HierarchyIndex)
                {
                    m_State.SetState(eWindowState.CONTROL);
                    // Restores the mask at MAX_ALPHA with no fade and shows it again, since losing
                    // control hid it.
                    Mask.CrossFadeAlpha(MAX_ALPHA, 0, false);
                    Mask.gameObject.SetActive(true);

                    cachedRectTransform.anchoredPosition3D = mPos;
                }
                break;


            // Mirror of the NOTCONTROL check. Once a newer popup under UI.System reaches CONTROL,
            // this window steps down and hides its mask, so only the top controlling window's mask
            // stays visible.
            case eWindowState.CONTROL:
                int LastHierarchy2 = 0;
                int HierarchyIndex2 = 0;
                for (int i = 0; i < Core.Base.CachedMonoSingleton<AppManager>.instance.UI.System.childCount; i++)
                {
                    UIPopupWindow Popup = Core.Base.CachedMonoSingleton<AppManager>.instance.UI.System.GetChild(i).GetComponent<UIPopupWindow>();

                    if (Popup == null)
                        continue;

                    if (Popup.State == eWindowState.NOTCONTROL || Popup.State == eWindowState.CONTROL)
                    {
                        LastHierarchy2 = i;
                    }

                    if (Popup == this)
                    {
                        HierarchyIndex2 = i;
                    }
                }

                if (LastHierarchy2 != HierarchyIndex2)
                {
                    m_State.SetState(eWindowState.NOTCONTROL);
                    Mask.CrossFadeAlpha(MAX_ALPHA, 0, false);
                    Mask.gameObject.SetActive(false);

                    cachedRectTransform.anchoredPosition3D = mPos;
                }

                break;

            case eWindowState.OPEN_INIT:
                // Stays here until SettingPopup's image callback has run. Until then the window is
                // edge-on, and Close has no effect because it acts only in CONTROL or NOTCONTROL.
                if (_wait_popimage_set_flg == true)
                {
                    m_State.SetState(eWindowState.OPEN);
                }
                break;

            case eWindowState.OPEN:
                // The rate rises by deltaTime / 0.3 each frame, so opening takes about 0.3 seconds
                // at any frame rate. At 60 frames per second that is about 0.056 per frame, near
                // 18 frames.
                mOpenRate += Time.deltaTime * (1f / OPEN_SEC);
                if (mOpenRate >= 1f)
                {
                    // Clamped so the final rotation is exactly 0. openAction runs once here
                    // because the state leaves OPEN on this frame.
                    mOpenRate = 1;
                    m_State.SetState(eWindowState.CONTROL);
                    cachedRectTransform.anchoredPosition3D = mPos;

                    openAction();
                }
                syncOpenRate();
                break;

            case eWindowState.CLOSE:
                // Runs the swing backwards at the same speed; the close handlers run once, on the
                // frame the rate reaches 0.
                mOpenRate -= Time.deltaTime * (1f / OPEN_SEC);

                if (mOpenRate <= 0f)
                {
                    if (Content != null)
                    {
                        // The result of Content.OnClose is passed to every close handler.
                        closeAction(Content.OnClose());
                    }
                    else
                    {
                        closeAction(null);
                    }

                    // Clears the content and sets CLOSED before destroying, so a later Close or
                    // Update on this frame finds nothing left to close; Destroy removes the mask
                    // and window at the end of the frame.
                    Content = null;
                    mOpenRate = 0;
                    m_State.SetState(eWindowState.CLOSED);

                    if (Mask != null)
                    {
                        Destroy(Mask.gameObject);
                    }

                    Destroy(gameObject);
                }
                syncOpenRate();
                break;
        }

        // Runs in every state, so content whose height changes after being added resizes the
        // content area on the next frame.
        ResetContentSize();
    }

    public void SetAnchoredPosition(Vector3 pos)
    {
        mPos = pos;
    }

    /// <summary>
    /// Sets the content area's minimum height from the content, clamped to _CONTENT_HEIGHT_MAX. For
    /// example, content 900 high gives 700, 300 gives 300, and no content gives 0.
    /// </summary>
    private void ResetContentSize()
    {
        LayoutElement le = ContentRoot.GetComponent<LayoutElement>();

        float height = 0;

        if (Content != null)
        {
            height = Content.ContentHeight;
            if (height > _CONTENT_HEIGHT_MAX)
                height = _CONTENT_HEIGHT_MAX;
        }

        le.minHeight = height;
    }

    private void syncOpenRate()
    {
        // The rotation about Y is 90 × (1 − rate): rate 0 gives 90 degrees (edge-on), 0.5 gives
        // 45, and 1 gives 0.
        cachedRectTransform.localRotation = Quaternion.AngleAxis(90 * (1 - mOpenRate), new Vector3(0, 1, 0));
    }
    #endregion

    /// <summary>
    /// Sets the "Title/Text" label; SettingPopup's callback may later recolour this same label.
    /// </summary>
    public void SetTitle(string title)
    {
        Text text = cachedTransform.FindChild("Title/Text").GetComponent<Text>();
        text.text = title;
    }


    /// <summary>
    /// Instantiates the prefab under ContentRoot, keeping local values, resets its position and
    /// scale, and keeps the instance as Content. When an event text option is already set, every
    /// Text listed by a PopupTextColorChange component on it takes that colour.
    /// </summary>
    public void SetContent(PopupContentBase prefab)
    {
        Content = (PopupContentBase)Instantiate(prefab);
        Content.transform.SetParent(ContentRoot, false);
        Content.cachedRectTransform.anchoredPosition3D = Vector3.zero;
        Content.cachedRectTransform.localScale = Vector3.one;

        if (PopupTextOption != null)
        {
            var PopUpTextList = Content.GetComponent<PopupTextColorChange>();

            if (PopUpTextList != null)
            {
                PopUpTextList.TextList.ForEach(delegate (Text obj)
                {
                    obj.color = new Color(PopupTextOption.TextColor_R, PopupTextOption.TextColor_G, PopupTextOption.TextColor_B);
                });
            }
        }

    }

    public PopupContentBase GetContent()
    {
        return Content;
    }

    /// <summary>
    /// Only a window in CONTROL or NOTCONTROL starts closing; in other states the call is ignored.
    /// The teardown itself happens in Update's CLOSE case.
    /// </summary>
    public void Close()
    {
        if (State == eWindowState.CONTROL || State == eWindowState.NOTCONTROL)
        {
            State = eWindowState.CLOSE;
            if (Mask != null)
            {
                // When no other popup is active, the mask fades out over OPEN_SEC with the closing
                // swing; otherwise it drops to 0 at once.
                if (IsLastPopUp())
                {
                    Mask.CrossFadeAlpha(0, OPEN_SEC, true);
                }
                else
                {
                    Mask.CrossFadeAlpha(0, 0, false);
                }
            }
        }
    }

    /// <summary>
    /// True when there is no UI, or when no other popup under UI.System is in NOTCONTROL or
    /// CONTROL; popups that are opening or closing are ignored.
    /// </summary>
    private bool IsLastPopUp()
    {
        if (Core.Base.CachedMonoSingleton<AppManager>.instance.UI == null)
            return true;

        for (int i = 0; i < Core.Base.CachedMonoSingleton<AppManager>.instance.UI.System.childCount; i++)
        {
            UIPopupWindow Popup = Core.Base.CachedMonoSingleton<AppManager>.instance.UI.System.GetChild(i).GetComponent<UIPopupWindow>();

            if (Popup == null)
                continue;

            if (Popup == this)
                continue;

            if (Popup.State == eWindowState.NOTCONTROL || Popup.State == eWindowState.CONTROL)
            {
                return false;
            }
        }

        return true;
    }

    [Serializable]
    public class UIPopupParts
    {
        public ScrollObject UIScrollObject;
        public ScrollText UIScrollText;
        public Dial UIDial;
        public UIInput UIInput;
        public UIPopupImage UIPopImage;
    }

    [Serializable]
    public class UIScroolObjParts
    {
        public GameObject UIBoxText;
        public GameObject UIImage;
        public GameObject UIText;
        public GameObject UITextButton;
        public GameObject UIPullDown;
    }

    /// <summary>
    /// Turns each datum into a UI object by its type string and appends it to the scroll object in
    /// list order; a parsed type without a case here adds nothing.
    /// </summary>
    static void SetupMessageContent(TextMessageData messageData, ScrollObject scroolObject)
    {
        foreach (TextMessageData.Datum item in messageData.data)
        {

            TextMessageData.eType eMessageType = Core.Extension.EnumExtension.StringToEnum<TextMessageData.eType>(item.type);
            switch (eMessageType)
            {
                case TextMessageData.eType.text:
                    scroolObject.AddObject(TextMessageAddText(item));
                    continue;

                case TextMessageData.eType.img:
                    scroolObject.AddObject(TextMessageAddImg(item));
                    continue;

                case TextMessageData.eType.box:
                    scroolObject.AddObject(TextMessageAddBox(item));
                    continue;

                case TextMessageData.eType.button:
                    scroolObject.AddObject(TextMessagep_addButton(item));
                    continue;
            }
        }
    }


    /// <summary>
    /// Creates a text item. The value passes through CUser's TextReplace before display, the font
    /// size comes from the datum, and center, left and right map to the upper anchors; an empty
    /// alignment keeps the prefab's.
    /// </summary>
    static GameObject TextMessageAddText(TextMessageData.Datum data)
    {
        GameObject textBoxObject = Instantiate(Core.Base.CachedMonoSingleton<UIManager>.instance.contentPrefab.UIText) as GameObject;

        // テキストボックス生成.
        Text textbox = textBoxObject.GetComponent<Text>();
        textbox.text = new CUser().TextReplace(data.value);
        textbox.fontSize = data.textsize;
        

        if (!string.IsNullOrEmpty(data.alignment))
        {
            TextMessageData.eAlignment eAlignment = Core.Extension.EnumExtension.StringToEnum<TextMessageData.eAlignment>(data.alignment);

            switch (eAlignment)
            {
                case TextMessageData.eAlignment.center:
                    textbox.alignment = TextAnchor.UpperCenter;
                    break;
                case TextMessageData.eAlignment.left:
                    textbox.alignment = TextAnchor.UpperLeft;
                    break;
                case TextMessageData.eAlignment.right:
                    textbox.alignment = TextAnchor.UpperRight;
                    break;
            }
        }

        return textBoxObject;
    }

    /// <summary>
    /// Sizes the image through its LayoutElement at once, but the sprite arrives later from
    /// LoadSprite by name, so the image can show without a sprite until the callback runs.
    /// </summary>
    static GameObject TextMessageAddImg(TextMessageData.Datum data)
    {
        GameObject uiImage = Instantiate(Core.Base.CachedMonoSingleton<UIManager>.instance.contentPrefab.UIImage) as GameObject;

        var le = uiImage.GetComponent<LayoutElement>();
        le.minWidth = data.width;
        le.minHeight = data.height;

        Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(data.value, (spr) =>
            {
                uiImage.GetComponent<Image>().sprite = spr;
            });

        return uiImage;
    }

    /// <summary>
    /// Box item: the image colour comes from data.color through ColorTranslator.FromHtml, and text
    /// and alignment are handled as in TextMessageAddText.
    /// </summary>
    static GameObject TextMessageAddBox(TextMessageData.Datum data)
    {
        // テキストボックス生成.
        GameObject textBoxObject = Instantiate(Core.Base.CachedMonoSingleton<UIManager>.instance.contentPrefab.UIBoxText) as GameObject;
        Image image = textBoxObject.GetComponent<Image>();
        Text textbox = textBoxObject.GetComponentInChildren<Text>();

        // カラー.
        image.color = ColorTranslator.FromHtml(data.color);

        // テキスト.
        textbox.text = new CUser().TextReplace(data.value);
        textbox.fontSize = data.textsize;

        // テキストの位置.
        if (!string.IsNullOrEmpty(data.alignment))
        {
            TextMessageData.eAlignment eAlignment = Core.Extension.EnumExtension.StringToEnum<TextMessageData.eAlignment>(data.alignment);

            switch (eAlignment)
            {
                case TextMessageData.eAlignment.center:
                    textbox.alignment = TextAnchor.UpperCenter;
                    break;
                case TextMessageData.eAlignment.left:
                    textbox.alignment = TextAnchor.UpperLeft;
                    break;
                case TextMessageData.eAlignment.right:
                    textbox.alignment = TextAnchor.UpperRight;
                    break;
            }
        }

        return textBoxObject;
    }

    /// <summary>
    /// Builds a button from the datum: size and replaced text first, then a click action chosen by
    /// data.action.action_type. Only the news, scene and support actions close the popup; the other
    /// actions leave it open.
    /// </summary>
    static GameObject TextMessagep_addButton(TextMessageData.Datum data)
    {
        UICommonButton button = Instantiate(Core.Base.CachedMonoSingleton<UIManager>.instance.contentPrefab.UIButton) as UICommonButton;

        button.SetWidth(data.width);
        button.SetHeight(data.height);
        button.SetButtonText(new CUser().TextReplace(data.value));

        OPEN_TYPE eOpenType = Core.Extension.EnumExtension.StringToEnum<OPEN_TYPE>(data.action.action_type);
        switch (eOpenType)
        {
            case OPEN_TYPE.OPEN_NEWS:
                // The popup is found from the button at click time with GetComponentInParent,
                // because this static method holds no popup reference. By then the button sits
                // under the window's scroll content.
                button.SetOnClickLisner(
                    delegate ()
                    {
                        // ポップアップを閉じる.
                        button.GetComponentInParent<UIPopupWindow>().Close();

                        //　ニュースを開く.
                        Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(
                            UIPartsList.eUIParts.UINews,
                            UIPartsManager.GrobalType.Normal,
                            null);
                    }
                );
                break;

            case OPEN_TYPE.OPEN_URL:
                // value1 is opened as given, and the popup stays open.
                button.SetOnClickLisner(
                    delegate ()
                    {
                        // URL開く.
                        Application.OpenURL(data.action.value1);
                    }
                );
                break;

            case OPEN_TYPE.OPEN_SCENE:
                // Closes first, then changes to the scene named by value1 with a fade.
                button.SetOnClickLisner(
                    delegate ()
                    {
                        // ポップアップを閉じる.
                        button.GetComponentInParent<UIPopupWindow>().Close();

                        // 指定シーンに移動する.
                        Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(data.action.value1, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                    }
                );
                break;

            case OPEN_TYPE.OPEN_STORE:
                button.SetOnClickLisner(
                    delegate()
                    {
                        Utiles.OpenPlatformStore();
                    }
                );
                break;

            case OPEN_TYPE.OPEN_SHOP_TOP:
                button.SetOnClickLisner(
                    delegate ()
                    {
                        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_shop();
                    }
                );
                break;
            case OPEN_TYPE.OPEN_SHOP_STORY_TICKET:
                button.SetOnClickLisner(
                    delegate ()
                    {
                        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_shop_story_ticket();
                    }
                );
                break;
            case OPEN_TYPE.OPEN_SHOP_JEVEL:
                button.SetOnClickLisner(
                    delegate ()
                    {
                        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_shop_jevel();
                    }
                );
                break;
            case OPEN_TYPE.OPEN_SHOP_INTERIOR:
                button.SetOnClickLisner(
                    delegate ()
                    {
                        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_shop_interior();
                    }
                );
                break;
            case OPEN_TYPE.OPEN_SHOP_AVATAR:
                button.SetOnClickLisner(
                    delegate ()
                    {
                        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_shop_avatar();
                    }
                );
                break;
            case OPEN_TYPE.OPEN_SHOP_ITEM:
                button.SetOnClickLisner(
                    delegate ()
                    {
                        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_shop_item();
                    }
                );
                break;
            case OPEN_TYPE.OPEN_GACHA_TOP:
                button.SetOnClickLisner(
                    delegate ()
                    {
                        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_gacha_top();
                    }
                );
                break;
            case OPEN_TYPE.OPEN_GACHA:
                button.SetOnClickLisner(
                    delegate ()
                    {
                        // The datum's gacha id is written to the shared value before
                        // menu_btn_gacha runs.
                        Gacha.GachaGlobalValue.GACHA_ID = data.gachaid;
                        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_gacha();
                    }
                );
                break;
            case OPEN_TYPE.OPEN_GAME_TOP:
                button.SetOnClickLisner(
                    delegate ()
                    {
                        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_game();
                    }
                );
                break;
            case OPEN_TYPE.OPEN_TALK_TOP:
                button.SetOnClickLisner(
                    delegate ()
                    {
                        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_talk();
                    }
                );
                break;
            case OPEN_TYPE.OPEN_ROOM_TOP:
                button.SetOnClickLisner(
                    delegate ()
                    {
                        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_room();
                    }
                );
                break;
            case OPEN_TYPE.OPEN_CLOSET_TOP:
                button.SetOnClickLisner(
                    delegate ()
                    {
                        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_closet();
                    }
                );
                break;
            case OPEN_TYPE.OPEN_SUPPORT_TOP:
                // The Support component takes over the click setup, receiving value1 and a
                // callback that closes the enclosing popup.
                Support support = button.gameObject.AddComponent<Support>();
                support.SetSupportButtonAction(button, data.action.value1,
                () =>
                {
                    //　ポップアップを閉じる.
                    button.GetComponentInParent<UIPopupWindow>().Close();
                });
                break;
        }

        // Returns the GameObject so SetupMessageContent can add it like the other items.
        return button.gameObject;
    }
}
