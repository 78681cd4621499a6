/*
 * Shows one present as a row in a list, and hands its data to PresentManager when the row is
 * opened. SetButton sets the background, the button sprite and the label. SetPresentListItem fills
 * the truncated texts and stores the full title, contents, name, date, status, id, sprite id, type
 * and count in fields. LoadSprite, CheckSprite and TapButton read m_SprID and m_Type, so
 * SetPresentListItem must run first. They set the icon from a local atlas or a downloaded
 * thumbnail and set m_Loading. CheckSprite's callback and TapButton pass the stored fields to
 * PresentManager.GetPresent. Event result rewards, and rows with no thumbnail URL, switch to the
 * no-icon layout through ChangeNoIcon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PresentListItem : MonoBehaviour
{
    /// <summary>
    /// The first two values are indexes into the two-element layout arrays below: IS_ICON (0) picks
    /// the entry with an icon and NO_ICON (1) the entry without one.
    /// </summary>
    private enum ICON_STATE
    {
        IS_ICON,
        NO_ICON,
        NUM,
    }
    
    // 画像の横幅
    private const float m_still_x = 113f;
    // 文字数が変更されるときに何文字分加算するか
    private const int m_space_num = 3;
    // タイトルの最大文字数
    private const int m_max_line_name_num = 12;
    // 本文の最大文字数
    private const int m_max_line_title_num = 14;
    // 本文の最大行数
    private const int m_max_line = 2;
    // タイトルの最大行数
    private const int m_max_name_line = 1;

    // プレゼントマネージャーのGameObject
    public PresentManager _present_manager;
    
    public UnityEngine.UI.Image _panel;
    
    public UnityEngine.UI.Image _button_image;
    
    // アイコンのSprite
    public UnityEngine.UI.Image _icon;
    
    // ボタンのテキスト
    public UnityEngine.UI.Text _button_text;
    
    // プレゼントの名前(小)
    public UnityEngine.UI.Text _present_name;
    
    // プレゼントのタイトル
    public UnityEngine.UI.Text _name;
    
    // プレゼントの内容
    public UnityEngine.UI.Text _contents;
    
    // 区切り線
    public UnityEngine.UI.Image _line;
    
    // ボタンのポジション(アイコンありとアイコンなしの場合)
    private readonly UnityEngine.Vector3[] m_button_position = new Vector3[]
    {
        new UnityEngine.Vector3(205f, 35f, 0f),
        new UnityEngine.Vector3(205f, 30f, 0f),
    };
    
    // タイトルのポジション(アイコンありとアイコンなしの場合)
    private readonly UnityEngine.Vector3[] m_name_position = new Vector3[]
    {
        new UnityEngine.Vector3(-5f, 40f, 0f),
        new UnityEngine.Vector3(-20f, 25f, 0f),
    };
    
    // contentsのサイズ(アイコンありとアイコンなしの場合のサイズ)
    private readonly UnityEngine.Vector2[] m_contents_size = new UnityEngine.Vector2[]
    {
        new UnityEngine.Vector3(400f, 80f, 0f),
        new UnityEngine.Vector3(500f, 80f, 0f),
    };
    
    // アイコンありとアイコンなしの場合の一行の最大表示文字数
    private readonly int[] m_max_line_font_num = new int[]
    {
        25,
        30,
    };
    
    // プレゼントの内容
    private string m_Cotnents;
    
    // プレゼントの名前
    private string m_PresentName;
    
    // プレゼントのタイトル
    private string m_Title;
    
    // プレゼントの受取期限
    private string m_Date;
    
    // アイコンのSpriteID
    private int m_SprID;
    
    // アイコンの種類
    private int m_Type;
    
    /// <summary>
    /// Set by SetPresentListItem and passed to MakeThumbUrl only in TapButton; LoadSprite and
    /// CheckSprite pass 0 there instead.
    /// </summary>
    private int m_Count;
    
    // ステータス
    private int m_Status;
    
    // ユニークID
    private int m_ID;
    
    // 画像を読み込んだかどうか
    private bool m_Loading;
    
    // アイコンなしのプレゼントの時はtrue
    private bool m_NoIconPresent;
    
    /// <summary>
    /// Awake fills this with the row's own RectTransform, and the RECT setter can replace it.
    /// </summary>
    private RectTransform m_Rect;
    
    public RectTransform RECT
    {
        get
        {
            return m_Rect;
        }
        set
        {
            m_Rect = value;
        }
    }
    
    public Sprite ICON_SPRITE
    {
        get
        {
            return _icon.sprite;
        }
    }

    public int TYPE
    {
        get
        {
            return m_Type;
        }
    }

    public int ID
    {
        get
        {
            return m_ID;
        }
        set
        {
            m_ID = value;
        }
    }

    public string PRESENT_NAME
    {
        get
        {
            return m_PresentName;
        }
    }

    public int STATUS
    {
        get
        {
            return m_Status;
        }
    }

    public bool LOADING
    {
        get
        {
            return m_Loading;
        }
    }

    /// <summary>
    /// Awake sets this to false, and ChangeNoIcon sets it to true.
    /// </summary>
    public bool NO_ICON
    {
        get
        {
            return m_NoIconPresent;
        }
    }
    
    /// <summary>
    /// ボタンテキスト設定
    /// </summary>
    /// <param name='panel_spr'>
    /// アイテム背景画像
    /// </param>
    /// <param name='button_spr'>
    /// ボタン画像
    /// </param>
    /// <param name='text'>
    /// ボタンテキスト
    /// </param>
    public void SetButton(
        Sprite panel_spr, 
        Sprite button_spr, 
        string text, 
        int type)
    {
        // Each target is null-checked, so a prefab without a panel, a button image or a label
        // still works.
        if (_panel != null) {
            _panel.sprite = panel_spr;
        }
        if (_button_image != null) {
            _button_image.sprite = button_spr;
        }
        if (_button_text != null) {
            // Event result reward rows ignore the text argument and always show the fixed confirm
            // label.
            if (type == (int)MasterItemTable.EFFECT_TYPE.EVENT_RESULT_REWARD) {
                _button_text.text = "確認する";
            } else {
                _button_text.text = text;
            }
        }
    }
    
    /// <summary>
    /// ボタン,テキスト設定
    /// </summary>
    /// <param name='panel_spr'>
    /// アイテム背景画像
    /// </param>
    /// <param name='button_spr'>
    /// ボタン画像
    /// </param>
    /// <param name='text'>
    /// ボタンテキスト
    /// </param>
    public void SetButton(
        Sprite panel_spr, 
        Sprite button_spr, 
        string text,
        string date)
    {
        // Unlike the type overload, this one also stores the date and resets the status to 0.
        if (_panel != null) {
            _panel.sprite = panel_spr;
        }
        if (_button_image != null) {
            _button_image.sprite = button_spr;
        }
        if (_button_text != null) {
            _button_text.text = text;
        }
        // Every '-' becomes '/'. The date must not be null, because Replace is called on it.
        m_Date = date.Replace("-","/");
        m_Status = 0;
    }
    
    /// <summary>
    /// プレゼントリスト作成する
    /// </summary>
    /// <param name='spr_id'>
    /// スプライト
    /// </param>
    /// <param name='type'>
    /// スプライトタイプ
    /// </param>
    /// <param name='name'>
    /// タイトル
    /// </param>
    /// <param name='contents'>
    /// 本文
    /// </param>
    /// <param name='date'>
    /// 日時
    /// </param>
    /// <param name='itemStatus'>
    /// アイテムの取得状態
    /// </param>
    /// <param name='itemId'>
    /// ユニークItemID
    /// </param>
    /// <param name='present_number'>
    /// 配置番号(ボタンのインスタンス名に入る回数)
    /// </param>
    public void SetPresentListItem(
        int spr_id, 
        int type, 
        string name, 
        string contents, 
        string date,
        int itemStatus, 
        int itemId, 
        int count, 
        int present_number)
    {
        // アイテム名を取得する
        string itemName = Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.GetItemName(spr_id, type, false);
        
        // An empty name for a battle recovery item at or above EX_EFFECT falls back to the master
        // item table. The first record whose effect_type matches is used, and a fixed placeholder
        // name with a warning is used when no record exists.
        if (type == (int)MasterItemTable.EFFECT_TYPE.BTL_RECOVERY && 
            spr_id >= (int)SERVER_CONST.EFFECT_ID_TYPE.EX_EFFECT)
        {
            if (itemName == string.Empty)
            {
                // tableからitem名を取得してくる
                List<CIMstItem> item_list = DataControllerBase.GetMasterItem(this, "effect_type = " + type);

                // Only the first matching record is read, however many match.
                if (item_list.Count > 0)
                {
                    itemName = item_list[0].name;
                }
                else
                {
                    Debug.LogWarning("レコードがありませんでした");
                    itemName = "EventGame体力回復";
                }
            }
        }
        
        // Event result rewards switch to the no-icon layout before any text is set, so the text
        // goes into the moved elements.
        if (type == (int)MasterItemTable.EFFECT_TYPE.EVENT_RESULT_REWARD)
        {
            ChangeNoIcon();
        }
        
        // 透明化する
        _icon.color = Color.clear;
        
        // タイトルをテキストにセットする
        m_Title = name.Replace("<br>", "\n");
        // The label gets the title cut to 25 characters a line over 2 lines, the width for a row
        // with an icon. m_Title keeps the full text, with <br> turned into newlines, for
        // GetPresent.
        _name.text = CheckFontNum(m_Title, this.m_max_line_font_num[(int)ICON_STATE.IS_ICON], m_max_line);

        // プレゼント名をテキストにセットする
        m_PresentName = itemName;
        // The label shows at most 12 characters on one line, and m_PresentName keeps the full item
        // name.
        _present_name.text = CheckFontNum(itemName, m_max_line_name_num, m_max_name_line);
        
        // For every type except these five, the count is appended. With count 3, m_PresentName
        // becomes name + "\n×3", while the label gets "×3" on the same line, after any " …".
        if (type != (int)MasterItemTable.EFFECT_TYPE.GOLD && 
            type != (int)MasterItemTable.EFFECT_TYPE.STONE &&
            type != (int)MasterItemTable.EFFECT_TYPE.FRIEND_MAX && 
            type != (int)MasterItemTable.EFFECT_TYPE.CHAR_STAMINA_MAX_BONUS &&
            type != (int)MasterItemTable.EFFECT_TYPE.ACC_COMPLETE_TICKET) {
            m_PresentName = m_PresentName + "\n×" + count.ToString();
            // An empty label stays empty, so an item without a name shows no bare count.
            if (_present_name.text != string.Empty) {
                _present_name.text += "×" + count.ToString();
            }
        }

        // itemName is reused for the contents, since the item name is already stored in
        // m_PresentName.
        itemName = contents;
        
        // プレゼントの内容をテキストにセットする
        m_Cotnents = itemName.Replace("<br>", "\n");

        // Event reward rows have no icon, so the contents box widens to 500x80 and allows 30
        // characters a line instead of 25.
        if (type == (int)MasterItemTable.EFFECT_TYPE.EVENT_RESULT_REWARD)
        {
            _contents.rectTransform.sizeDelta = m_contents_size[(int)ICON_STATE.NO_ICON];
            itemName = CheckFontNum(m_Cotnents, m_max_line_font_num[(int)ICON_STATE.NO_ICON], m_max_line);
        }
        else
        {
            itemName = CheckFontNum(m_Cotnents, m_max_line_font_num[(int)ICON_STATE.IS_ICON], m_max_line);
        }
        
        _contents.text = itemName;


        // プレゼントの受取期限をテキストにセットする
        m_Date = date.Replace("-","/");

        // プレゼントの状態をセットする
        m_Status = itemStatus;
        
        // プレゼントのIDをセットする
        m_ID = itemId;

        // スプライトIDをセットする
        m_SprID = spr_id;

        // プレゼントのタイプをセットする
        m_Type = type;

        // プレゼントの数量セットする
        m_Count = count;
        
        // インスタンス名をセットする
        gameObject.name = "Present" + present_number.ToString();
    }

    /// <summary>
    /// ItemActiveされた時
    /// </summary>
    public void LoadSprite()
    {
        // ボイス・シチュエーション判定
        if (CheckVoiceEpisode()) {
            // Voice or episode items tied to the NEW_AVATAR event take a character icon from a
            // local atlas instead of a download, so they count as loaded at once.
            SetVoiceIcon();
            // 画像は読み込んだことにする
            this.m_Loading = true;
        } else {

            // The count argument is 0 here, while TapButton passes m_Count.
            string url = Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(m_SprID, m_Type, 0, false);
            // アイコン用のSpriteを読み込む
            if (m_Type == 5) {
                // Type 5 icons get a width of 113, and their height is kept.
                _icon.GetComponent<RectTransform>().sizeDelta = new Vector2(m_still_x, _icon.GetComponent<RectTransform>().sizeDelta.y);
            }
            // With a URL, m_Loading turns true only inside the callback. Until the callback runs,
            // CheckSprite and TapButton still see the row as not loaded and request the sprite
            // again.
            if (url != string.Empty) {
                Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(url, (sprite) => 
                                                                                   {
                    _icon.sprite = sprite;
                    _icon.color = Color.white;
                    this.m_Loading = true;

                    return;
                });
            }
            else {
                // 画像がないときは画像は読み込んだことにする
                this.m_Loading = true;
                // No thumbnail means the row drops its icon and uses the no-icon layout.
                ChangeNoIcon();
            }
        }
    }

    /// <summary>
    /// 文字数チェック
    /// </summary>
    /// <param name="message">チェックする文字列</param>
    /// <param name="max_num">一行の最大文字数</param>
    /// <param name="line">最大行数</param>
    private string CheckFontNum(string message, int max_num, int line)
    {
        // An empty message returns empty; a null message would throw on Length.
        if (message.Length <= 0)
        {
            return string.Empty;
        }

        string setText = message;

        // 文字列を改行単位で区切る
        char[] split = new char["\n".Length];
        // Builds a one-element separator array holding only '\n'.
        for (int i = 0; i < "\n".Length; i++ )
        {
            split[i] = "\n"[i];
        }
        // Split always returns at least one element, so setTo[0] exists even without a newline.
        string[] setTo = message.Split( split );
        
        string add_message = " …";

        // One source line may wrap over two display lines, so a single line is allowed twice
        // max_num; for 25 that is 50 characters.
        int max_line_check = max_num * 2;

        // Title mode: a single line longer than max_num is cut to max_num characters plus " …"
        // (with 12, a 15-character name shows 12 plus " …"). With several lines, only the first
        // line plus " …" is kept, whatever its length.
        if (line <= 1)
        {
            // タイトル処理 
            if (setTo.Length <= 1)
            {
                if (setTo[0].Length > max_num)
                {
                    setText = setTo[0].Substring(0, max_num);
                    setText += add_message;
                }
            }
            else
            {
                // セットされた文字列が複数行の場合は最初の文字列をチェック後セットする
                setText = setTo[0];
                setText += add_message;
            }
        }
        else
        {
            // With fewer source lines than allowed, only a line longer than twice max_num is cut.
            // With 25, a 60-character line keeps 47 characters (50 minus m_space_num) plus " …",
            // and a 50-character line is unchanged.
            if (setTo.Length < line)
            {
                if (setTo[0].Length > max_line_check)
                {
                    setText = setTo[0].Substring(0, max_line_check - m_space_num);
                    setText += add_message;
                }
            }
            else if (setTo[0].Length > max_num)
            {
                // 文字数がやばい場合
                // 一行目の文字数が最大文字数の2倍を超えている場合は
                // スペース分引いた文字数で止める
                if (setTo[0].Length > max_line_check)
                {
                    // A first line over twice max_num fills both display lines, so it is cut to 47
                    // characters (for 25) and every later line is dropped.
                    setText = setTo[0].Substring(0, max_line_check - m_space_num) + add_message;
                }
                else
                {
                    // A first line between max_num+1 and twice max_num already wraps onto the
                    // second display line, so the second source line is dropped and only " …" is
                    // added.
                    setText = setTo[0] + add_message;
                }
            }
            else if (setTo[1].Length > max_num)
            {
                // 文字数がやばい場合
                // 二行目の場合は単純にスペース分引いた文字数で止める

                setText = setTo[0] + "\n";
                if (setTo[1].Length > max_num)
                {
                    // The first line fits, so it is kept whole. The second line is cut to max_num
                    // minus 3 characters (22 for 25) plus " …", and any third or later line is
                    // dropped.
                    setText += setTo[1].Substring(0, max_num - m_space_num) + add_message;
                }
                else
                {
                    setText += setTo[1] + add_message;
                }
            }
            else
            {
                // 一行目と二行目がボタンからはみ出ない場合は続きをくっつける
                setText = setTo[0] + "\n" + setTo[1] + add_message;
            }
        }
        // Returns the message unchanged when no branch shortened it.
        return setText;
    }
    
    /// <summary>
    /// Loads the icon lazily for a row not yet loaded, and returns at once once m_Loading is true.
    /// Unlike LoadSprite, its download callback also calls GetPresent. With an empty URL, the row
    /// is marked loaded without the no-icon layout and without GetPresent.
    /// </summary>
    public void CheckSprite()
    {
        if (this.m_Loading)
        {
            // 読み込んでいる場合は何もしない
            return;
        }

        // ボイス・シチュエーション判定
        if (CheckVoiceEpisode()) {
            SetVoiceIcon();
            // 画像は読み込んだことにする
            this.m_Loading = true;
        } else {
            string url = Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(m_SprID, m_Type, 0, false);        
            // アイコン用のSpriteを読み込む
            if (m_Type == 5)
            {
                // 紋章は横長なのでリサイズする
                _icon.GetComponent<RectTransform>().sizeDelta = new Vector2(m_still_x, _icon.GetComponent<RectTransform>().sizeDelta.y);
            }
            
            if (url != string.Empty)
            {
                Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(url, (sprite) =>
                {
                    _icon.sprite = sprite;
                    _icon.color = Color.white;
                    this.m_Loading = true;
                    
                    List<Int32> item_list = new List<int>();
                    item_list.Add(this.m_ID);
                    // GetPresent gets the full title, contents and name, not the truncated labels,
                    // plus a list holding just this row's id, the icon's current size and this
                    // row.
                    _present_manager.GetPresent(this.m_Status,
                        this.m_Title, 
                        this.m_Cotnents,
                        this._icon.sprite,
                        item_list,
                        this.m_Date, 
                        this._icon.GetComponent<RectTransform>().sizeDelta,
                        this.m_PresentName, 
                        this);
                    return;
                });
            }
            else {
                // 画像がないときは画像は読み込んだことにする
                this.m_Loading = true;
            }
        }
    }
    
    /// <summary>
    /// ボタンを押したときの挙動
    /// </summary>
    public void TapButton()
    {
        // 押したボタンのIDを保存しておく
        // PresentManagerのGetPresentでいらなくなったオブジェクトを破棄するときに使う
        if (!this.m_Loading)
        {
            // A voice or episode row not loaded yet gets its atlas icon and opens the present at
            // once, since there is nothing to download.
            if (CheckVoiceEpisode()) {
                SetVoiceIcon();
                // 画像は読み込んだことにする
                this.m_Loading = true;

                List<Int32> item_list = new List<int>();
                item_list.Add(this.m_ID);
                _present_manager.GetPresent(this.m_Status,
                    this.m_Title, 
                    this.m_Cotnents,
                    this._icon.sprite,
                    item_list,
                    this.m_Date, 
                    this._icon.GetComponent<RectTransform>().sizeDelta,
                    this.m_PresentName, 
                    this);
            }
            else {
            
                // Only this call passes m_Count to MakeThumbUrl, so the thumbnail requested on tap
                // can differ from the one LoadSprite and CheckSprite request.
                string url = Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(m_SprID, m_Type, this.m_Count, false);        
                // アイコン用のSpriteを読み込む
                if (m_Type == 5)
                {
                    // 紋章は横長なのでリサイズする
                    _icon.GetComponent<RectTransform>().sizeDelta = new Vector2(m_still_x, _icon.GetComponent<RectTransform>().sizeDelta.y);
                }
                
                if (url != string.Empty)
                {
                    // The present opens only when the download callback runs; a tap whose load
                    // never completes opens nothing.
                    Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(url, (sprite) =>
                    {
                        _icon.sprite = sprite;
                        _icon.color = Color.white;
                        this.m_Loading = true;

                        List<Int32> item_list = new List<int>();
                        item_list.Add(this.m_ID);
                        _present_manager.GetPresent(this.m_Status,
                                                    this.m_Title, 
                                                    this.m_Cotnents,
                                                    this._icon.sprite,
                                                    item_list,
                                                    this.m_Date, 
                                                    this._icon.GetComponent<RectTransform>().sizeDelta,
                                                    this.m_PresentName, 
                                                    this);
                        return;
                    });
                }
                else {
                    // 画像がないときは画像は読み込んだことにする
                    this.m_Loading = true;
                    // Switching to the no-icon layout destroys _icon, so this call uses the
                    // GetPresent overload that takes no sprite and no icon size.
                    ChangeNoIcon();

                    List<Int32> item_list = new List<int>();
                    item_list.Add(this.m_ID);
                    _present_manager.GetPresent(this.m_Status,
                        this.m_Title,
                        this.m_Cotnents,
                        item_list,
                        this.m_Date,
                        this.m_PresentName,
                        this);
                }
            }
        }
        else
        {
            // The row is loaded already, so the stored data goes to GetPresent with no download.
            List<Int32> item_list = new List<int>();

            item_list.Add(this.m_ID);

            // 読み込み済みの場合はダウンロードなしに動作する
            if(_icon != null) {
                _present_manager.GetPresent(this.m_Status,
                    this.m_Title, 
                    this.m_Cotnents,
                    this._icon.sprite,
                    item_list,
                    this.m_Date, 
                    this._icon.GetComponent<RectTransform>().sizeDelta,
                    this.m_PresentName, 
                    this);
            }
            else {
                _present_manager.GetPresent(this.m_Status,
                    this.m_Title,
                    this.m_Cotnents,
                    item_list,
                    this.m_Date,
                    this.m_PresentName,
                    this);
            }
        }
    }

    /// <summary>
    /// Returns true only when the type is EPISODE or VOICE, the master row with id m_SprID exists,
    /// and its event_id equals the id of the first NEW_AVATAR event record. Other types, missing
    /// rows and any other event all give false.
    /// </summary>
    private bool CheckVoiceEpisode()
    {
        if (m_Type == (int)MasterItemTable.ITEM_TBL_ITEM_TYPE.EPISODE) {
            // ボイス
            List<CIMstEpisode> episode_data = DataControllerBase.GetMasterEpisode("id =" + m_SprID);
            if (episode_data.Count > 0) {
                List<CIMstEvent> event_data = DataControllerBase.GetMasterEvent(this, "type = " + (int)EventDefine.TYPE.NEW_AVATAR);
                if (event_data.Count > 0) {
                    // Only the first episode row and the first NEW_AVATAR event are compared.
                    if (episode_data[0].event_id == event_data[0].id) {
                        return true;
                    }
                }
            }
        }else if (m_Type == (int)MasterItemTable.ITEM_TBL_ITEM_TYPE.VOICE){
            // シチュエーション
            List<CIMstVoice> voice_data = DataControllerBase.GetMasterVoice(this, "id =" + m_SprID);
            if (voice_data.Count > 0) {
                List<CIMstEvent> event_data = DataControllerBase.GetMasterEvent(this, "type = " + (int)EventDefine.TYPE.NEW_AVATAR);
                if (event_data.Count > 0) {
                    if (voice_data[0].event_id == event_data[0].id) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// ボイス・シチュエーションこの場合はキャラクター頭絵をアイコンに設定する
    /// </summary>
    private void SetVoiceIcon()
    {
        // Looks up the same master row as CheckVoiceEpisode and picks a sprite from the LoginGrade
        // atlas. A character_id of 0 or less gives the full voice icon, and character 7, for
        // example, gives "grade_story_voice_7".
        if (m_Type == (int)MasterItemTable.ITEM_TBL_ITEM_TYPE.EPISODE) {
            // ボイス
            List<CIMstEpisode> episode_data = DataControllerBase.GetMasterEpisode("id =" + m_SprID);
            if (episode_data.Count > 0) {
                if (episode_data[0].character_id <= 0) {
                    // キャラクターIDが0以下の場合はフルボイスアイコンをセットする
                    List<Sprite> spr_list = new List<Sprite>(Resources.LoadAll<Sprite>("Atlas/26_LoginGrade/LoginGrade"));
                    // Find returns null when no sprite has that name, and the icon is still made
                    // white.
                    this._icon.sprite = spr_list.Find((spr) => spr.name == "grade_full_voice_icon");
                    _icon.color = Color.white;
                }else {
                    List<Sprite> spr_list = new List<Sprite>(Resources.LoadAll<Sprite>("Atlas/26_LoginGrade/LoginGrade"));
                    string iconname = "grade_story_voice_" + episode_data[0].character_id.ToString();
                    this._icon.sprite = spr_list.Find((spr) => spr.name == iconname);
                    _icon.color = Color.white;
                }
            }
        }else if (m_Type == (int)MasterItemTable.ITEM_TBL_ITEM_TYPE.VOICE) {
            // シチュエーション
            List<CIMstVoice> voice_data = DataControllerBase.GetMasterVoice(this, "id =" + m_SprID);
            if (voice_data.Count > 0) {
                if (voice_data[0].character_id <= 0) {
                    // キャラクターIDが0以下の場合はフルボイスアイコンをセットする
                    List<Sprite> spr_list = new List<Sprite>(Resources.LoadAll<Sprite>("Atlas/26_LoginGrade/LoginGrade"));
                    this._icon.sprite = spr_list.Find((spr) => spr.name == "grade_full_voice_icon");
                    _icon.color = Color.white;
                }else {
                    List<Sprite> spr_list = new List<Sprite>(Resources.LoadAll<Sprite>("Atlas/26_LoginGrade/LoginGrade"));
                    string iconname = "grade_story_voice_" + voice_data[0].character_id.ToString();
                    this._icon.sprite = spr_list.Find((spr) => spr.name == iconname);
                    _icon.color = Color.white;
                }
            }
        }
    }
    
    /// <summary>
    /// アイコンがないものに変換する
    /// </summary>
    private void ChangeNoIcon()
    {
        // アイコンなしのプレゼントにする
        
        // アイコンなしかどうか
        m_NoIconPresent = true;
        
        // アイコンを削除
        if (_icon != null) {
            // Removes only the Image component; the icon's GameObject stays.
            DestroyObject(_icon);
        }
        else {
            // The flag is already true here, so with no icon the row reports NO_ICON without
            // moving its layout.
            return;
        }
        
        // Fixed coordinates for the no-icon layout: a wider divider line, and new positions for
        // the title, button, item name and contents.
        _line.rectTransform.sizeDelta= new UnityEngine.Vector2(500f, 26f);
        _line.rectTransform.localPosition = new Vector3(5f, -7f, 0f);
        _name.rectTransform.localPosition = this.m_name_position[(int)ICON_STATE.NO_ICON];
        _button_image.rectTransform.localPosition = this.m_button_position[(int)ICON_STATE.NO_ICON];
        _present_name.rectTransform.localPosition = new UnityEngine.Vector3(-60f, 4.2f, 0f);
        _contents.rectTransform.localPosition = new UnityEngine.Vector3(13f, -60f, 0f);
    }

    /// <summary>
    /// Resets both flags so a fresh row counts as unloaded and with icon, and caches the
    /// RectTransform for RECT.
    /// </summary>
    void Awake()
    {
        this.m_Loading = false;
        this.m_NoIconPresent = false;
        
        m_Rect = GetComponent<RectTransform>();
    }
}
