/*
 * Builds a per-character sheet of side-story buttons, shows the unlocked share as a sprite
 * percentage, and plays an unlock effect for newly unlocked episodes. Awake reads the character,
 * its episodes and the pending-effect indices, fills the header images, builds the buttons, and
 * then starts the character image load, which ends by emptying several sprite lists. OpenWindow
 * and CloseWindow turn the sheet on its Y axis. Opening with pending indices runs GetEffectUpdate,
 * which scrolls to each button, animates it, reports the episode through CloseAlbumShow and
 * recomputes the percentage. OpenPopup shows the detail popup for one button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Sound;
using Drasavio;

public class SideStampManager : MonoBehaviour {

    //---------------------------------------------------------------------------
    // 定数宣言
    //---------------------------------------------------------------------------
    //ステッカー展開時間
    private const float m_scaling_frame = 0.3f;
    //ステッカー掘り出し時の最大の大きさ
    private const float m_max_size = 1.05f;
    //バー移動にかかる時間
    private const float m_move_bar_frame = 0.2f;
    //ボタンの横幅
    private const int m_button_width = 200;
    //アイコンの使用数
    private const int m_index_num = 3;
    //一度に表示できる列数
    private const int m_max_show_line = 5;

    //---------------------------------------------------------------------------
    // 外部参照するもの
    //---------------------------------------------------------------------------
    //完成度ポップアップ
    public CompleteSheetPopup _popup;
    //名前ステッカー
    public List<Sprite> _name_sprite;
    //アイコン
    public List<Sprite> _icon_sprite;

    //マーク赤
    public List<Sprite> _mark_red_sprite;
    //マーク青
    public List<Sprite> _mark_blue_sprite;
    //マーク灰色
    public List<Sprite> _mark_gray_sprite;
    //キャラのアイコン
    public List<Sprite> _chara_icon_sprite;
    //点線
    public List<Sprite> _daia_sprite;
    //数字
    public List<Sprite> _num_sprite;

    //配置する画像群
    public Image[] _sheet_image;
    //画像の種類
    private enum IMAGE
    {
        //トップ背景
        TOP_BG,
        //名前
        NAME,
        //キャラ
        CHARA,
        //値１
        VALUE1,
        //値２
        VALUE2,
        //値３
        VALUE3,
        /// <summary>
        /// NUM is not an image slot; _sheet_image is indexed only by the six values above it.
        /// </summary>
        NUM
    }

    //アイコンの色とマークの種類
    private enum ICON_TYPE
    {
        /// <summary>
        /// RED and BLUE match the alternating list position 0 and 1, so GetMarkSprite can cast a
        /// position straight to this type.
        /// </summary>
        RED,
        BLUE,
        GRAY,
        NUM
    }
    //マスク
    public Image _mask;
    //背景
    public Image _bg;
    //テキスト配置
    public Text[] _text;
    //テキストの種類
    private enum TEXT
    {
        //完成度
        COMPLETE,
        //何％か
        PERSENT,
        NUM
    }
    //縦に並ぶ物体
    public GameObject _list;
    //バー
    public GameObject _scroll_bar;
    //スクロールビュー
    public GameObject _scroll_view;
    //並ぶ物体
    public StoryButtonObject _list_object;
    //ユーザーデータ
    private UserStandResource.UserStandResourceData m_Data;

    //サイドストーリーの個数
    private List<CIMstEpisode> m_EpisodeList;
    //アルバムのリスト
    private List<CIUserAlbum> m_AlbumList;
    //オブジェクトのリスト
    private List<StoryButtonObject> m_ObjectList;


    //変更になるアイコンのリスト
    public List<int> m_ChangeIconNumberList;
    //それぞれのエピソードが開放されているか
    public bool[] m_HaveFlagList;
    //開いているかフラグ
    private bool m_OpenFlag;

    //拡大縮小途中
    private bool m_ScalingAnimationFlag;
    //エフェクトフラグ
    private bool m_EffectFlag;

    //API
    private CAlbum m_Album;
    //読み込みフラグ
    private bool m_LoadFlag;

    //列の総数
    private int m_TotalLineNum;
    //キャラのID
    private int m_CharacterID;

    /// <summary>
    /// LOAD stays true until LoadData has a character sprite. OPEN is true from OpenWindow until a
    /// closing turn ends. GET_ANIMATION is true from the start of an opening turn with pending
    /// effects until GetEffectUpdate finishes.
    /// </summary>
    public bool LOAD { get { return m_LoadFlag; } }
    public bool OPEN { get { return m_OpenFlag; } }
    public bool GET_ANIMATION { get { return m_EffectFlag; } }

    // Use this for initialization
    void Awake () 
    {
        m_LoadFlag = true;
        m_ScalingAnimationFlag = false;
        m_OpenFlag = false;
        m_EffectFlag = false;
        //オブジェクトのリスト
        m_ObjectList = new List<StoryButtonObject>(32);
        m_AlbumList = new List<CIUserAlbum>(32);
        m_Album = new CAlbum();
        m_EpisodeList = new List<CIMstEpisode>();
        m_ChangeIconNumberList = new List<int>();
        var chara = new CUser();
        chara.getUserProfile(this, (res) =>
        {
            // m_CharacterID, taken from this profile callback, selects the episodes below as well
            // as the sheet colour, name sprite, side stories, albums and icon sprite used later.
            m_CharacterID = res.main_character_id;
            return;
        });
        // CheckGetEffect must run after this query and before SettingUI. It turns episode
        // positions into pending indices, which CheckComplete then treats as not yet owned.
        m_EpisodeList = DataControllerBase.GetMasterEpisode("type =" + 6 + " AND character_id =" + m_CharacterID);
        //取得エフェクト開始処理
        CheckGetEffect();
        //初期設定
        SettinParam();
        //UI作成
        SettingUI();
        
        // Started only after SettingUI, because LoadData ends in ReleaseAtras, which empties the
        // name, icon, chara-icon and dotted-line sprite lists that SettinParam and
        // CreateListObject index. A coroutine runs up to its first yield at once, so if the sprite
        // is already present, the lists are emptied during this call.
        StartCoroutine(LoadData());

        // The mask is stretched to the Canvas size and placed over the background so that it
        // covers the screen during the unlock effect; it stays hidden until StartGetEffect shows
        // it.
        if (_mask != null && _bg != null)
        {
            GameObject buf = GameObject.Find("Canvas");
            _mask.rectTransform.sizeDelta = buf.GetComponent<RectTransform>().sizeDelta;
            _mask.rectTransform.localPosition = _bg.rectTransform.localPosition;
            _mask.gameObject.SetActive(false);
        }
        // With no pending unlock effects, the sheet starts inactive and appears only through
        // OpenWindow.
        if (m_ChangeIconNumberList.Count <= 0)
        {
            gameObject.SetActive(false);
        }
    }
    
    private void SettinParam()
    {
        //存在確認
        m_Data = UserStandResource.GetUserStandData();
        // Only the first complete_sheet entry for this character is used, for the top background
        // colour. The character ID minus one indexes the name sprites, so ID 1 takes
        // _name_sprite[0].
        List<UserStandResource.UserStandResourceData.CompleteSheet> complete_sheet_list = m_Data.complete_sheet.FindAll((a) => 
        {
            return a.character_id == m_CharacterID.ToString();
        });
        //色
        _sheet_image[(int)IMAGE.TOP_BG].color = ColorTranslator.FromHtml(complete_sheet_list[0].color);
        //名前
        _sheet_image[(int)IMAGE.NAME].sprite = _name_sprite[m_CharacterID-1];
    }

    private void SettingUI()
    {
        _text[(int)TEXT.COMPLETE].text = "コンプ率";
        _text[(int)TEXT.PERSENT].text = "%";
        // One flag per episode, in m_EpisodeList order. All start false until CheckComplete marks
        // the owned ones, and CreateListObject reads them, so CheckComplete must run first.
        m_HaveFlagList = new bool[m_EpisodeList.Count];
        for (int i = 0; i < m_HaveFlagList.Length; i++) 
        {
            m_HaveFlagList[i] = false;
        }
        //完成度の計算
        CheckComplete();
        //リストの作成
        CreateListObject();
    }

    private IEnumerator LoadData()
    {
        // Waits each frame until the CHARA image has a sprite, then clears the load flag and
        // empties the atlas lists. The mark lists and _num_sprite are kept, and CheckComplete
        // reruns after the unlock effect and reads _num_sprite.
        _sheet_image[(int)IMAGE.CHARA].sprite = LoadCharaImage.LoadCharaSprite(LoadCharaImage.TYPE.MiniChara, m_CharacterID);
        while (_sheet_image[(int)IMAGE.CHARA].sprite == null)
        {
            yield return null;
        }
        m_LoadFlag = false;
        ReleaseAtras();
    }
    //リストの作成
    private void CreateListObject()
    {
        // Side stories are indexed by the same i as m_EpisodeList, so they must come in the same
        // order and be at least as many.
        List<UserStandResource.UserStandResourceData.SideStory> side_story_list = m_Data.sidestory.FindAll((a) =>
        {
           return a.character_id == m_CharacterID.ToString();
        });

        string name = string.Empty;
        int list_number = 0;
        Sprite side_mark_sprite = null;
        Sprite back_icon_sprite = null;
        Sprite daia_sprite = null;
        Sprite none_have_mark_sprite = null;
        if (m_EpisodeList.Count > 0)
        {
            for (int i = 0; i < m_EpisodeList.Count; i++)
            {
                name = string.Empty;
                //アイテムを生成し配置する
                StoryButtonObject time = Instantiate(_list_object) as StoryButtonObject;
                // Each button is parented to the grid and reset to zero position and unit scale,
                // leaving placement to the layout group on _list.
                time.transform.SetParent(_list.transform);
                time.transform.localPosition = Vector3.zero;
                time.transform.localScale = Vector3.one;//サイズの初期設定
                if (side_story_list[i].name != string.Empty)
                {
                    name = side_story_list[i].name;
                }
                // Even positions use colour 0 (red) and odd positions colour 1 (blue) for marks,
                // backgrounds and dotted lines, so colours alternate down the list. The mode value
                // minus one picks the mark sprite.
                list_number = i % 2;
                //アイコン
                side_mark_sprite = GetMarkSprite(int.Parse(side_story_list[i].mode)-1, list_number, m_HaveFlagList[i]);
                //開放していない場合の履歴マーク
                none_have_mark_sprite = GetMarkSprite(int.Parse(side_story_list[i].mode)-1, list_number, false);
                //背景
                back_icon_sprite = _icon_sprite[list_number];
                //点線
                daia_sprite = _daia_sprite[list_number];
                //パラメータのセット
                time.SetParam(i + 1, back_icon_sprite, side_mark_sprite, daia_sprite, int.Parse(side_story_list[i].episode_id), name, m_HaveFlagList[i],this);
                //開放していない場合の履歴マークのセット
                time.SetNonHaveParam(none_have_mark_sprite);
                //リストに加える
                m_ObjectList.Add(time);
            }
        }
        //アイテムを生成し配置する
        StoryButtonObject evetime = Instantiate(_list_object) as StoryButtonObject;
        // A final panel with the character icon is always appended, even when there are no
        // episodes. It comes after the episode buttons, so m_ObjectList index i still matches
        // episode i, which GetEffectUpdate relies on.
        evetime.transform.SetParent(_list.transform);
        evetime.transform.localPosition = Vector3.zero;
        evetime.transform.localScale = Vector3.one;//サイズの初期設定
        //パラメータのセット
        evetime.CreateLastPanel(_chara_icon_sprite[m_CharacterID - 1]);
        //リストに加える
        m_ObjectList.Add(evetime);
        //列の数を出す
        m_TotalLineNum = GetLineNum(m_ObjectList.Count - 1);
        //縦ノコの判別
        if (m_TotalLineNum < m_max_show_line)
        {
            // Fewer than five lines fit without scrolling, so the bar is hidden and dragging is
            // disabled. For example, 7 buttons with a constraint count of 2 give GetLineNum(6) = 6
            // / 2 + 1 = 4 lines.
            _scroll_bar.SetActive(false);
            _scroll_view.GetComponent<ScrollRect>().enabled = false;
        }
    }

    //マークスプライトの取得
    private Sprite GetMarkSprite(int mark_number, int color_number,bool have)
    {
        // An owned episode takes its colour from its position, and one not owned is always gray.
        // For example, mode "2" at position 3 when owned gives mark index 1 and colour 1, so
        // _mark_blue_sprite[1].
        ICON_TYPE color_type = ICON_TYPE.BLUE;
        if (have)
        {
            color_type = (ICON_TYPE)color_number;
        }
        else
        {
            color_type = ICON_TYPE.GRAY;
        }
        Sprite sprite = null;
	    switch (color_type)
	    {
            case ICON_TYPE.RED:
                    sprite = _mark_red_sprite[mark_number];
                    break;
            case ICON_TYPE.BLUE:
                    sprite = _mark_blue_sprite[mark_number];
                    break;
            case ICON_TYPE.GRAY:
                    sprite = _mark_gray_sprite[mark_number];
                    break;
	    }
        return sprite;
    }
    //アトラスの解放
    private void ReleaseAtras()
    {
        // Removes entries from the front until each list is empty. Afterwards these lists can no
        // longer be indexed, so SettinParam and CreateListObject cannot run again.
        while (_name_sprite.Count > 0)
        {
            _name_sprite.Remove(_name_sprite[0]);
        }
        while (_icon_sprite.Count > 0)
        {
            _icon_sprite.Remove(_icon_sprite[0]);
        }
        while (_chara_icon_sprite.Count > 0)
        {
            _chara_icon_sprite.Remove(_chara_icon_sprite[0]);
        }
        while (_daia_sprite.Count > 0)
        {
            _daia_sprite.Remove(_daia_sprite[0]);
        }
    }

    //ウィンドウの表示
    public void OpenWindow(bool check= true)
    {
        // Ignored while already open or while a turn is running. The object is activated first
        // because Unity cannot start a coroutine on an inactive object.
        if(m_OpenFlag || m_ScalingAnimationFlag){return;}
        gameObject.SetActive(true);
        m_OpenFlag = true;
        Reset(check);
        StartCoroutine(OCWindow(true));
    }
    //ウィンドウの非表示
    public void CloseWindow()
    {
        // The button sound plays even when the guard below ignores the call.
        SoundManager.instance.sePlay(SEID.BUTTON_OK);
        if (!m_OpenFlag || m_ScalingAnimationFlag){return;}
        StartCoroutine(OCWindow(false));
    }
    /// <summary>
    /// ウィンドウのリセット
    /// </summary>
    private void Reset(bool check)
    {
       // The value 1.0 is also the position GetEffectUpdate computes for the first line, so a
       // reset shows the top of the list.
       _scroll_bar.GetComponent<Scrollbar>().value = 1.0f;
    }
    //開閉アニメーション
    private IEnumerator OCWindow(bool isOpen)
    {
        //エフェクトがあれば表示する
        if(m_ChangeIconNumberList.Count > 0)
        {
            // GET_ANIMATION turns true at the start of the opening turn when effects are pending,
            // before the effect itself starts.
            if(isOpen)
            {
                m_EffectFlag = true;
            }
        }
        float frame = 0.0f;
        float rate = 0.0f;
        // Turns from the current Y angle to 0 when opening, or to 90 when closing, over 0.3 s.
        // frame is clamped so the last step lands exactly on the target; with 0.1 s frames, for
        // example, the rates are 1/3, 2/3 and 1.
        float angle = transform.eulerAngles.y;//現在位置
        float start = angle;
        //アニメーション中フラグ
        m_ScalingAnimationFlag = true;
        while(frame < m_scaling_frame)
        {
            frame += Time.deltaTime;
            if(frame > m_scaling_frame)
            {
                frame = m_scaling_frame;
            }
            rate = frame / m_scaling_frame;
            if(isOpen)
            {
                angle = Mathf.Lerp(start, 0, rate);
            }
            else
            {
                angle = Mathf.Lerp(start, 90, rate);
            }
            transform.eulerAngles = new Vector3(0,angle, 0);
            yield return null;
        }
        //消失時は消す
        if (!isOpen)
        {
            //変更値があれば０にする
            if (m_ChangeIconNumberList.Count > 0)
            {
                // Closing drops all pending effects, so a later open plays none. The object is
                // deactivated only after the turn ends.
                while (m_ChangeIconNumberList.Count > 0)
                {
                    m_ChangeIconNumberList.Remove(m_ChangeIconNumberList[0]);
                }
            }
            m_OpenFlag = false;
            gameObject.SetActive(false);
        }
        //演出がある場合
        else
        {
            // Opening with pending effects hands over to StartGetEffect once the sheet faces the
            // front.
            if (m_ChangeIconNumberList.Count > 0)
            {
                //演出開始
                if(isOpen)
                {
                    StartGetEffect();
                }
            }
        }

        //アニメーション完了
        m_ScalingAnimationFlag = false;
    }

    //完成度の計算
    private void CheckComplete()
    {
        // The album callback keeps only this character's entries with event_id 0. Each kept entry
        // is matched by id to one episode, and that episode counts as owned unless it is still
        // waiting for its unlock effect.
        m_Album.getMainAlbums(this, m_CharacterID, 4, 0, (List<CIUserAlbum> res) => 
        {
            if(res != null && res.Count>0)
            {
                m_AlbumList = res.FindAll((episode) => 
                {
                    return (episode.character_id == m_CharacterID && episode.event_id == 0);
                });
            }
            return;
        });
        int time = 0;
        for (int i = 0; i < m_AlbumList.Count; i++) 
        {
            for (int j = 0; j < m_EpisodeList.Count; j++) 
            {
                if (m_AlbumList[i].id == m_EpisodeList[j].id) 
                {
                    //開放フラグのチェック
                    m_HaveFlagList[j] = CheckChangeList(j);
                    if (m_HaveFlagList[j])
                    {
                        time++;
                    }
                    break;
                }
            }
        }
        int persent = 0;
        int max = m_EpisodeList.Count;
        // The percentage is truncated and drawn right to left. For example, 3 of 8 gives 37, so
        // VALUE3 = 7, VALUE2 = 3 and VALUE1 is hidden, while 8 of 8 gives 100, shown as 1, 0, 0.
        // Zero shows a single 0 and hides the two left digits.
        persent = (int)(((float)time / (float)max)*100);
        //数字の設定
        if (persent > 0)
        {
            _sheet_image[(int)IMAGE.VALUE3].sprite = _num_sprite[persent % 10];
        }
        else
        {
            _sheet_image[(int)IMAGE.VALUE3].sprite = _num_sprite[0];
            _sheet_image[(int)IMAGE.VALUE2].enabled = false;
            _sheet_image[(int)IMAGE.VALUE1].enabled = false;
            return;
        }
        persent = persent / 10;
        if (persent > 0)
        {
            _sheet_image[(int)IMAGE.VALUE2].enabled = true;
            _sheet_image[(int)IMAGE.VALUE2].sprite = _num_sprite[persent % 10];
        }
        else
        {
            _sheet_image[(int)IMAGE.VALUE2].enabled = false;
            _sheet_image[(int)IMAGE.VALUE1].enabled = false;
            return;
        }
        persent = persent / 10;
        if (persent > 0)
        {
            _sheet_image[(int)IMAGE.VALUE1].enabled = true;
            _sheet_image[(int)IMAGE.VALUE1].sprite = _num_sprite[persent % 10];
        }
        else
        {
            _sheet_image[(int)IMAGE.VALUE1].enabled = false;
        }
    }

    //変更リストにあるかのチェック
    private bool CheckChangeList(int number)
    {
        // Returns false only for an index that is waiting for its unlock effect; with no pending
        // indices, every matched episode counts as owned.
        if (m_ChangeIconNumberList.Count <= 0)
        {
            return true;
        }
        bool isOwned = true;
        for (int i = 0; i < m_ChangeIconNumberList.Count; i++) 
        {
            if (m_ChangeIconNumberList[i] == number)
            {
                isOwned = false;
                break;
            }
        }
        return isOwned;
    }
    //追加してほしいモードの取得処理
    public void CheckGetEffect()
    {
        // Collects the positions in m_EpisodeList of episodes whose album entry has show_flag 1.
        // Each position is added at most once and in ascending order, so the effects later play
        // from the top of the list down. The results are appended to any existing entries.
        List<CIUserAlbum> album_list = new List<CIUserAlbum>();
        m_Album.getAllAlbums(this, (res) =>
        {
            if (res != null)
            {
                album_list = res;
                album_list = album_list.FindAll((a) =>
                {
                    return a.show_flag == 1;
                });
            }
        });
        //episodeのリストの数だけループ
        for (int i = 0; i < m_EpisodeList.Count; i++)
        {
            for (int j = 0; j < album_list.Count; j++)
            {
                if (m_EpisodeList[i].id == album_list[j].id)
                {
                    m_ChangeIconNumberList.Add(i);
                    break;
                }
            }
        }
    }
    //取得エフェクト処理
    public void StartGetEffect()
    {
        // Covers the screen and disables every button, the final panel included, for the whole
        // effect; GetEffectUpdate restores both at its end.
        _mask.gameObject.SetActive(true);
        foreach (var storyButton in m_ObjectList) 
        {
            storyButton.ChangeTouchState(false);
        }
        StartCoroutine(GetEffectUpdate());
    }
    //エフェクト更新
    private IEnumerator GetEffectUpdate()
    {
        // The header's global menu and back buttons stay disabled until the effects and the server
        // updates after them have finished.
        UIHeader header = (UIHeader)Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal, null);
        header.GlobalMenuButtonState(false);
        header.SetBackButtonState(false);
        float value = 0;
        float start = 0;
        float frame = 0.0f;
        List<int> buf_list = new List<int>();
        UINetworkPopup m_UIPop = new UINetworkPopup();
        var m_NetworkPop = new NetworkTemplate.NonBasePopUp();

        // Handles pending indices from the front: scroll to the button, animate it, then move its
        // index to buf_list for reporting.
        while (m_ChangeIconNumberList.Count>0)
        {
            value = _scroll_bar.GetComponent<Scrollbar>().value;
            start = value;
            frame = 0.0f;
            //演出を見せるスクロールバーの位置まで移動する
            //数字を列の総数から割り出し
            int line = GetLineNum(m_ChangeIconNumberList[0]);
            //位置を下から何列目かで比率を出す
            float end = (m_TotalLineNum > 1) ? 1.0f - ((float)(line - 1) / (float)(m_TotalLineNum - 1)) : 1.0f;
            //制限をかける
            end = Mathf.Clamp(end, 0, 1);
            while (frame < m_move_bar_frame)
            {
                frame += Time.deltaTime;
                if (frame > m_move_bar_frame)
                {
                    frame = m_move_bar_frame;
                }
                value = Mathf.Lerp(start, end, frame / m_move_bar_frame);
                _scroll_bar.GetComponent<Scrollbar>().value = value;
                yield return null;
            }

            //演出開始
            m_ObjectList[m_ChangeIconNumberList[0]].StartAnimation();
            // Waits each frame while the button reports its animation as running before moving on
            // to the next index.
            while (m_ObjectList[m_ChangeIconNumberList[0]].ANIMATION)
            {
                yield return null;
            }
            //掘り出しフィルター
            buf_list.Add(m_ChangeIconNumberList[0]);
            //消す
            m_ChangeIconNumberList.Remove(m_ChangeIconNumberList[0]);
        }
        // Each animated episode is reported with CloseAlbumShow one at a time, and the next
        // request starts only after the previous callback sets load. The network indicator spans
        // all of these requests.
        m_UIPop.OnNetworkConnectionStart();
        bool load = false;
        while (buf_list.Count > 0)
        {
            load = false;
            m_Album.CloseAlbumShow(this, m_ObjectList[buf_list[0]].EPISODE_ID, 4, (bool res) => 
            {
                load = true;
                return;
            },m_NetworkPop);
            while (!load)
            {
                yield return null;
            }
            buf_list.Remove(buf_list[0]);
        }
        // With the pending list empty, CheckComplete now counts every matched episode as owned, so
        // the percentage includes the newly unlocked ones.
        m_UIPop.OnNetworkConnectionEnd();
        //リスト解放
        ReleaseList();
        //完成度計算
        CheckComplete();
        //ボタンの押下を可能に
        foreach(var storyButton in m_ObjectList)
        {
            storyButton.ChangeTouchState(true);
        }
        //演出完了
        m_EffectFlag = false;
        header.GlobalMenuButtonState(true);
        header.SetBackButtonState(true);
        _mask.gameObject.SetActive(false);
    }

    //列の数を取得
    private int GetLineNum(int number)
    {
        //行数
        float num_f = (float)number / (float)_list.GetComponent<GridLayoutGroup>().constraintCount +1.0f;
        return (int)num_f;
    }

    /// <summary>
    /// リストの解放
    /// </summary>
    private void ReleaseList()
    {
        // Clearing the pending indices makes CheckChangeList return true for every matched
        // episode.
        if (m_ChangeIconNumberList.Count > 0)
        {
            while (m_ChangeIconNumberList.Count > 0)
            {
                m_ChangeIconNumberList.Remove(m_ChangeIconNumberList[0]);
            }
        }
    }

    //ボタンの押下状態変更　（タッチ判定制限時外）
    public void OpenPopup(bool have, int episode_id)
    {
        //ボタンの押下を不可に
        foreach (var storyButton in m_ObjectList)
        {
            // Buttons stay untouchable until a popup button restores them. Only the close buttons
            // do so; the read button starts the album instead.
            storyButton.ChangeTouchState(false);
        }
        //ポップアップを開く
        List<CIMstEpisode> masterEpisode = DataControllerBase.GetMasterEpisode("id =" + episode_id);
        if (masterEpisode.Count <= 0) { Debug.LogError("該当するエピソードがありません"); }
        List<CIMstCharacter> masterCharcter = DataControllerBase.GetMasterCharacter(this);
        string title = string.Format("「{0}」", masterEpisode[0].name);
        
        List<CIMstTalkDetail> talkDetail = DataControllerBase.GetMasterTalkDetail(this, "side_episode_id = "+episode_id);
        if (talkDetail.Count <= 0) { Debug.LogError("該当するストーリーがありません"); }
        List<CIMstTalk> kiitos = DataControllerBase.GetMasterTalk(this, "talk_id = " + talkDetail[0].talk_id);
        if (kiitos.Count <= 0) { Debug.LogError("該当するTALK情報がありません"); }

        // The chapter is episode_from divided by 5 in integer arithmetic, plus one; for example,
        // episode_from 12 gives 12 / 5 + 1 = 3. The character name comes from the master entry at
        // ID minus one.
        string chapter = ((kiitos[0].episode_from / 5) + 1).ToString();
        string detSt = string.Format("このストーリーは{0}\n本編「Chapter{1}」のカレ目線\nストーリーです。",
                       masterCharcter[m_CharacterID - 1].last_name + masterCharcter[m_CharacterID - 1].first_name, chapter);

        string caveat = string.Format("{0}※このストーリーは未開放です。\nストーリーを進め、新密度を上昇\nさせることで解放できます。",string.Empty);
        //解放済みなら注意書きは出さない
        if( have)
        {
            // An empty caveat makes CompleteSheetPopup report its shorter height of 230, so owned
            // episodes get the smaller popup.
            caveat = string.Empty;
        }

        //代入後ポップアップを開く
        _popup.SetText(title,detSt,caveat);
        // SetText runs first so that ContentHeight already reflects the caveat when the content is
        // passed to OpenTemplate.
        UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "Talk", string.Empty, _popup);
        //開放している時の処理
        if (have)
        {
            //閉じるボタンはいつもの青い奴
            popup.addButton("閉じる", Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_blue, m_button_width, 0, () => {
                //ボタンの押下を可能に
                foreach (var storyButton in m_ObjectList)
                {
                    storyButton.ChangeTouchState(true);
                }
                return true; }
            );
            //演出をみた後はこれができる
            popup.addButton("ストーリーを読む", Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red, m_button_width, 0, () =>
            {
                // Starts the album for this episode, passing _TalkTop as the scene to StartAlbum;
                // touches are not re-enabled on this path.
                EpisodeManager.instance.StartAlbum(episode_id, SceneList.eScene._TalkTop, 0);
                return true;
            }
            );
        }
        //解放していない時の表示
        else
        {
            //閉じるボタンはいつもの青い奴
            popup.addButton("閉じる", Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_blue, m_button_width, 0, () =>
            {
                //ボタンの押下を可能に
                foreach (var storyButton in m_ObjectList)
                {
                    storyButton.ChangeTouchState(true);
                }
                return true;
            }
            );
        }
    }
}
