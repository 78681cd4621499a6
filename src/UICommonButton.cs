/*
 * Wraps a UI Button on the same object with helpers for its label, sprite, size, font size and
 * click sound. Start finds the enclosing UIPopupWindow and adds a listener that plays PushSEID.
 * Each frame the button is made interactable only while that window is in its CONTROL state; with
 * no enclosing window, interactable is left as it is.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Core.Sound;
using Core.Base;

public class UICommonButton : CachedMonoBehaviour
{
    /// <summary>
    /// エラーが無いかのチェック
    /// </summary>
    public delegate bool ButtonAction();

    // 2ボタン(CANCEL_OK等)の並び順: キャンセル, OK
    public enum ButtonType { NATIVE, POSITIVE }

    // ボタン行の色(行index)
    public enum COLOR { RED }

    public Sprite Atlas;

    private Button m_button;

    private UIPopupWindow popUpWindow = null;

    /// <summary>
    /// Looked up once and cached; the assert flags a missing Button.
    /// </summary>
    Button button
    {
        get
        {
            if (m_button == null)
            {
                m_button = this.gameObject.GetComponent<Button>();
            }

            DebugCommon.ASSERT(m_button != null);

            return m_button;
        }
    }

    public void SetOnClickLisner(UnityAction action)
    {
        button.onClick.AddListener(action);
    }

    public void SetButtonText(string text)
    {
        // A missing Text child is silently skipped.
        Transform textObj = cachedTransform.FindChild("Text");
        if (textObj != null)
        {
            Text m_textComponent = textObj.GetComponent<Text>();
            m_textComponent.text = text;
        }
    }

    void Start()
    {
        //Popupを見つけられない場合検索
        if(popUpWindow == null){
            popUpWindow = transform.GetComponentInParent<UIPopupWindow>();
        }

        //クリック時にSEを流す
        button.onClick.AddListener(() =>
						           {
            // PushSEID is read at click time, so SetSE takes effect whether called before or after
            // Start.
            Core.Sound.SoundManager.instance.sePlay(PushSEID, false);
            return;
        });

    }

    void Update()
    {
        SetButtonState();
    }

    void SetButtonState()
    {
        if (popUpWindow != null)
        {
            //Open(開く動作)中・Close(閉じる動作)中はボタンを押せなくする
            if (popUpWindow.State == UIPopupWindow.eWindowState.CONTROL)
            {
                button.interactable = true;
            }
            else
            { 
                button.interactable = false;
            }
        }
    }

    public void SetButtunSprite(Sprite image)
    {
        button.image.sprite = image;
    }

    public void SetButtunSprite(string imageName, Core.Atlas.AtlasTable.eAtlasTable atlas)
    {
        // Loads the whole atlas and takes the first sprite with exactly that name; with no match
        // the sprite is left unchanged.
        var m_List = new System.Collections.Generic.List<Sprite>(Core.Atlas.AtlasTable.LoadAtlas(atlas));

        Sprite sprite = m_List.Find(x => x.name == imageName);
        if (sprite != null)
        {
            SetButtunSprite(sprite);
        }
    }

    public void SetButtunSprite(Core.Atlas.AtlasTable._Common.ecommon image)
    {
        // Resolves the enum to a sprite name and loads it from the common atlas.
        string imageName = Core.Atlas.AtlasTable._Common.GetAtlasTableName_common(image);
        SetButtunSprite(imageName, Core.Atlas.AtlasTable.eAtlasTable._Common_common);
    }

    public void SetWidth(float width)
    {
        // Sets the first LayoutElement found on this object or its children.
        GetComponentInChildren<LayoutElement>().minWidth = width;
    }

    public void SetHeight(float height)
    {
        GetComponentInChildren<LayoutElement>().minHeight = height;
    }

    SEID PushSEID = SEID.BUTTON_OK;
    public void SetSE(SEID seid)
    {
        PushSEID = seid;
    }

    /// <summary>
    /// Uses 28 when called with no argument and affects only the first Text found.
    /// </summary>
    public void SetFontSize(int size = 28)
    {
        GetComponentInChildren<Text>().fontSize = size;
    }
    
}
