/*
 * Popup content with a message, a text input field and its placeholder, each found lazily under
 * fixed child names. It reports a fixed height of 100, and OnClose hands back the field's current
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInput : PopupContentBase
{
    Text mMessageText;
    InputField mInputField;
    Text mDefaultText;
    
    public UIInput()
    {
    }

    Text MessageText
    {
        get
        {
            if (mMessageText == null)
            {
                mMessageText = transform.FindChild("Text").GetComponent<Text>();
            }
            return mMessageText;
        }
    }

    InputField InputField
    {
        get
        {
            if (mInputField == null)
            {
                mInputField = transform.FindChild("InputField").GetComponent<InputField>();
            }
            return mInputField;
        }
    }

    Text DefaultText
    {
        get
        {
            if (mDefaultText == null)
            {
                mDefaultText = transform.FindChild("InputField/Placeholder").GetComponent<Text>();
            }
            return mDefaultText;
        }
    }

    // Use this for initialization
    void Start()
    {

    }
    
    public override float ContentHeight
    {
        get { return 100; }
    }

    public void SetMessage(string message)
    {
        MessageText.text = message;
    }

    /// <summary>
    /// The InputField content type governs which characters it accepts and how it displays them.
    /// </summary>
    public void SetInputType(InputField.ContentType type)
    {
        InputField.contentType = type;
    }

    public void SetDefaultText(string message)
    {
        // Sets the placeholder text shown while the field is empty.
        DefaultText.text = message;
    }

    /// <summary>
    /// 選択ダイアログが閉じられた時に呼ばれる
    /// </summary>
    public override object OnClose()
    {
        // Returns the raw field text, which is empty if nothing was typed.
        return InputValue;
    }

    public string InputValue
    {
        get
        {
            return InputField.text;
        }
    }

}
