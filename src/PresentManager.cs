/*
 * Drives the present screen: it fetches the user's presents, builds one row per present under an
 * unread or a read page, switches between the two tabs, and claims presents one at a time or in
 * bulk. Start runs the first load through PresentUpdate(bool), whose server callbacks create rows
 * and then run WaitLoading, which applies the tab view and sets m_StartLoad. On that first load it
 * also starts PresentLoadUpdate, a per-frame loop that loads row sprites for the visible tab;
 * CheckScroll pauses and repositions it during fast scrolling. Claims share m_PushFlag to block
 * repeat taps until a popup closes or an error is dismissed. Claimed rows are queued in m_UIDList
 * and m_ChangePresentItemList, and ResetPresentList then runs the parameterless PresentUpdate,
 * which trims read rows to the limit, moves claimed rows to the read page, recounts both tabs and
 * reruns WaitLoading.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Core;
using Core.Atlas;
using Core.Base;
using Core.Sound;

/// <summary>
/// プレゼントシーンの管理
/// </summary>
public class PresentManager : MonoBehaviour
{
	/// <summary>
	/// Scroll speed is read as ScrollRect.velocity magnitude, and m_wait_frame is compared with
	/// summed Time.deltaTime, so it is a span in seconds rather than a frame count. The row height
	/// is used both for each tab's total list height in WaitLoading and for finding the first
	/// visible row in CheckScroll.
	/// </summary>
	private const float
		m_check_scroll_min  = 30.0f,	// スクロールがこの値以上の速度だったら一括ロードを止める
		m_wait_frame        = 1.5f,		// m_check_scroll_minを超えていないかを調べる時間 
		m_present_element_height = 140f;// プレゼント要素ひとつ辺りの高さ

	/// <summary>
	/// m_max_item_num is the denominator in the item count text, for example 7/200, and also the
	/// read-row limit that CheckListCount enforces.
	/// </summary>
	private const int
		m_max_item_num = 200,	// プレゼントの最大数
		m_reload_start_num = 2;

	/// <summary>
	/// Optional: every use is null-checked before SetHeaderEnable is called, and Start only logs
	/// when it is missing.
	/// </summary>
	public PresentScene _present_scene = null;
	/// <summary>
	/// Instantiated when the user accepts the purchase offer after a claim fails because the box is
	/// full; its BuyItemOtherScene component runs the purchase.
	/// </summary>
	public GameObject ItemBuyBasePrefab = null;					// プレゼント獲得でボックスが満タンでBOXで受け取れなかったアイテムを購入した時の特別実装

	/// <summary>
	/// Parent for READ rows; SetScroll also makes its RectTransform the ScrollRect content, and
	/// claimed rows are moved under it.
	/// </summary>
	public GameObject	_read_page_object		= null;         // 既読用スクロール可能ページ
	public GameObject	_no_read_page_object	= null;         // 未読用スクロール可能ページ
	/// <summary>
	/// This array and the other per-tab arrays are indexed by (int)OBJECT, so each needs at least
	/// two entries, READ at 0 and NO_READ at 1.
	/// </summary>
	public GameObject[]	_scroll_bar				= null;         // スクロールバー
	public GameObject[]	_scroll_view			= null;         // スクロールビュー
	/// <summary>
	/// ChangeIcon hides the other tab's entry and shows the selected one.
	/// </summary>
	public GameObject[] _page_object			= null;         // 動く背景システム
	/// <summary>
	/// Shown while a single claim request is in flight; ResetUI, ResetPresentList, the error branch
	/// and WaitLoading hide it.
	/// </summary>
	public GameObject	_mask					= null;         // 入力管理用マスク
	public ScrollRect[]	_scroll_rect			= null;         // スクロールビューのrectコンポーネント
	public Button[]		_button					= null;         // ボタン
	public RectTransform	_canvas_rect		= null;         // キャンパスのRect
	public RectTransform[]	_button_rect		= null;         // ボタンのRect

	public Button _all_get_button				= null;         // 一括受け取りボタン
	public Text[] _button_text					= null;         // ボタンテキスト

	public Text _all_get_button_text			= null;         // 一括受け取りテキスト
	public Text _item_num_text					= null;         // アイテム数テキスト
	public Text _non_item_message				= null;         // アイテムが無い場合に出すメッセージ用テキスト

	public Sprite ActiveButton					= null;         // アクティブボタンのスプライト
	public Sprite NoActiveButton				= null;         // 非アクティブボタンのスプライト

	/// <summary>
	/// Template row: it is activated before rows are cloned and deactivated again at the end of
	/// WaitLoading, so the clones start active while the template stays hidden.
	/// </summary>
	public PresentListItem presentListItem		= null;         // プレゼントのプレハブ
	public PresentInfo _presentInfoPopUp		= null;         // プレゼント情報ポップアップ
	public AllGetPopUp _allGetPop				= null;         // 一括受け取りできなかった場合に出すポップアップ
	public AllGetItem _allGetItem				= null;         // 一括受け取りしたアイテム
	
	/// <summary>
	/// The values serve both as array indexes and as the present status numbers from the server,
	/// READ being 0 and NO_READ 1; NUM sizes the per-tab arrays.
	/// </summary>
	public enum OBJECT
	{
		READ		=0,				// 既読
		NO_READ		=1,				// 未読
		NUM			=2,
	}
	/// <summary>
	/// Set only by ChangeIcon; CheckScroll and PresentLoadUpdate read it to choose the ScrollRect
	/// and the rows that matter.
	/// </summary>
	private OBJECT m_State;											// 現在選択中の状態

	/// <summary>
	/// A tab shows its scroll bar and allows scrolling only when it holds at least this many rows;
	/// see SetScroll.
	/// </summary>
	private readonly int[] m_barActiveNum = { 5, 5 };		// スクロールバーが出る個数

	[HideInInspector]												//スクリプト内で設定される変数
	private bool m_StartLoad		= false;				// 一括ロード開始関数

	/// <summary>
	/// Set when a claim starts and cleared by ResetUI, ResetPresentList, the OK button of
	/// ShowErrorPopup or the OK button of the bulk result popup; while it is true, GetPresent and
	/// GetAllPresent return at once.
	/// </summary>
	private bool m_PushFlag;								// 連打防止管理

	/// <summary>
	/// True while CheckScroll runs, so PresentLoadUpdate does not start another CheckScroll on
	/// every fast frame.
	/// </summary>
	private bool m_ScrollFlag;										// 画像ロード中はスクロール速度チェックを引っかけないため
	/// <summary>
	/// Rebuilt by CreatePresentItem during a full reload, and by counting each row's STATUS in the
	/// parameterless PresentUpdate.
	/// </summary>
	private int[] m_ListCount;										// 各リストの個数（状態別）
	private int m_MaxPresentCount;									// プレゼントの最大個数（ステータス別にしない）
	/// <summary>
	/// Counts the LoadSprite calls made by PresentLoadUpdate, whose loop ends when this reaches
	/// m_MaxPresentCount; CheckListCount sets it back to zero after a trim.
	/// </summary>
	private int m_EndLoadCount;										// 読み込んだ画像の個数	
	/// <summary>
	/// An index into the whole m_PresentItemList, not into one tab; it wraps to 0 at
	/// m_MaxPresentCount and is moved by CheckScroll and reset by ChangeIcon.
	/// </summary>
	private int m_LoadNumber;										// 次に読み込む画像の番号
	private CPresent m_Present;										// プレゼント取得用通信
	/// <summary>
	/// Paired by position with m_UIDList: entry n here is the row whose ID is entry n there. Both
	/// are filled on a successful claim and emptied by the parameterless PresentUpdate.
	/// </summary>
	private List<PresentListItem> m_ChangePresentItemList;			// 既読に変更するアイテムUIリスト
	private List<int> m_UIDList;									// 変更に必要なuid取得用リスト
	/// <summary>
	/// For each tab, row count times the row height, computed in WaitLoading; CheckScroll uses it
	/// to turn a scrollbar value into a distance.
	/// </summary>
	private float[] m_ListTotalHeight;								// 各リストのスクロール最大値計算用配列
	/// <summary>
	/// Server list; its index is the number passed to CreatePresentItem and stored on each row.
	/// </summary>
	private List<CIUserPresent> m_Presents;							// プレゼントリスト
	private List<AllGetItem> m_GetPresentList;						// 獲得したプレゼントリスト
	/// <summary>
	/// Rows of both tabs in creation order; after a full reload that is m_Presents reversed, so
	/// element 0 is the last present.
	/// </summary>
	private List<PresentListItem> m_PresentItemList;				// プレゼントアイテムリスト

    /// <summary>
    /// Fills the fixed labels of the bulk-claim button and of both tab buttons.
    /// </summary>
    public void SetPresentText()
    {
        _all_get_button_text.text = "一括受け取り";

        _button_text[(int)(OBJECT.NO_READ)].text = "未読";

        _button_text[(int)(OBJECT.READ)].text = "既読";
    }

	/// <summary>
	/// Initialises every list and counter, sizes and labels the tab buttons, creates m_Present and
	/// then starts the first full load; m_Present must exist before PresentUpdate(true), because
	/// that call uses it at once.
	/// </summary>
	void Start ()
	{
        if (_present_scene == null)
            Debug.Log("ありません");

		m_ScrollFlag			= false;						// スクロールチェックフラグ初期化
		m_EndLoadCount 			= 0;							// 初期化
		m_LoadNumber			= 0;							// 初期化
		m_ListTotalHeight		= new float[(int)OBJECT.NUM];	// 要素列を足した際の値を一時的に保存
		m_UIDList				= new List<int>(); 				// 初期化
		m_ChangePresentItemList = new List<PresentListItem>();	// 初期化
		m_PushFlag 				= false;						// push flag 初期化
		m_PresentItemList 		= new List<PresentListItem>();	// プレゼントアイテムリスト初期化
		m_GetPresentList 		= new List<AllGetItem>(); 		// 獲得したプレゼント保管用初期化
		m_Presents 				= new List<CIUserPresent>(); 	// プレゼントリスト
		// The screen opens on the unread tab; ChangeIcon in WaitLoading applies this state to the
		// buttons and pages.
		m_State 				= OBJECT.NO_READ;				// ステータスを未読に初期化
		m_ListCount 			= new int[(int)OBJECT.NUM]; 	// 各リストの個数指定
        SettingButtonSize();
        SetPresentText();

		m_Present				= new CPresent();				// プレゼント取得用通信の生成
		m_StartLoad				= false;						// ロード管理用フラグ

		// プレゼント一覧を更新し、以下の処理を行う
		// プレゼントを全て取得
		// リストインスタンス生成
		// ボタン生成
		PresentUpdate(true);

		// 光るアニメーション
		FlashButton.Create(_all_get_button.transform, FlashButton.Type.GLOSS);

    }

    /// <summary>
    /// ボタンの場所の再設定
    /// </summary>
    private void SettingButtonSize()
    {
        // Splits the canvas width between the two tab buttons: each is half the width wide and is
        // centred a quarter of the width left or right of the middle. For a canvas 750 wide, each
        // button is 375 wide, NO_READ at x = -187.5 and READ at x = 187.5; y and z are kept.
        var canvas_size = _canvas_rect.sizeDelta;
        var button_size = new Vector2(canvas_size.x, _canvas_rect.sizeDelta.y);

        // 未読ボタン
        var rect_size = _button_rect[(int)OBJECT.NO_READ].sizeDelta;
        rect_size.x = button_size.x * 0.5f;
        _button_rect[(int)OBJECT.NO_READ].sizeDelta = rect_size;
        _button_rect[(int)OBJECT.NO_READ].localPosition = new Vector3(-(button_size.x * 0.5f * 0.5f), _button_rect[(int)OBJECT.NO_READ].localPosition.y, _button_rect[(int)OBJECT.NO_READ].localPosition.z);

        // 既読ボタン
        rect_size = _button_rect[(int)OBJECT.NO_READ].sizeDelta;
        rect_size.x = button_size.x * 0.5f;
        _button_rect[(int)OBJECT.READ].sizeDelta = rect_size;
        _button_rect[(int)OBJECT.READ].localPosition = new Vector3(button_size.x * 0.5f * 0.5f, _button_rect[(int)OBJECT.READ].localPosition.y, _button_rect[(int)OBJECT.READ].localPosition.z);
    }

	/// <summary>
	/// 解放
	/// </summary>
	private void ReleaseList()
	{
		// もし獲得したプレゼントリストが存在しているのなら削除する
		GameObject item = null;
		// Destroys every bulk-result item and every row, removing each from its list before
		// Destroy so neither list keeps a reference to a destroyed object, then zeroes the per-tab
		// counts that CreatePresentItem rebuilds.
		if( m_GetPresentList.Count > 0 ){
			while( m_GetPresentList.Count > 0 ){
				item = m_GetPresentList[0].gameObject;
				m_GetPresentList.Remove(m_GetPresentList[0]);
				Destroy(item);
			}
		}

		// 他のプレゼントアイテムリストが存在している場合でも削除する
		if( m_PresentItemList.Count > 0 ){
			while( m_PresentItemList.Count > 0 ){
				item = m_PresentItemList[0].gameObject;
				m_PresentItemList.Remove(m_PresentItemList[0]);
				Destroy(item);
			}
		}

		// リストの数をリセットする
		for( int i = 0 ; i < (int)OBJECT.NUM ; ++i )
		{
			m_ListCount[i] = 0;
		}
	}

	/// <summary>
	/// プレゼント一覧を更新し、以下の処理を行う
	/// プレゼントを全て取得
	/// リストインスタンス生成
	/// ボタン生成
	/// </summary>
	/// <param name="scene_change">If set to <c>true</c> scene_change.</param>
	private void PresentUpdate(bool scene_change)
	{
		// リストを解放する
		ReleaseList();

		// Two server calls in sequence: getNewPresentList first, then getPresentAllList only when
		// the first reports true. If the first call does not report true, nothing is rebuilt and
		// the released lists stay empty.
		m_Present.getNewPresentList(	this, 
										(result) => {
                                            if( result == true )
                                            {
                                                // UIのプレハブをアクティブにしておく
                                                presentListItem.gameObject.SetActive(true);

                                                m_Present.getPresentAllList(	this, 
																				(List<CIUserPresent> r) => {
																					m_Presents = r;
																					m_MaxPresentCount = m_Presents.Count;

																					// Rows are created from the last index down to 0,
																					// and each CreatePresentItem call also increments
																					// m_ListCount for that row's status.
																					for(int i = m_MaxPresentCount - 1 ; i >= 0 ; --i){
																						CreatePresentItem(m_Presents[i].status , i );
																					}
																					// 徐々に読み込みが始まる
																					StartCoroutine(WaitLoading(scene_change)	);

                                                                                }, false);
                                            }
                                        }, null);
    }
    
	/// <summary>
	/// UIの再構築
	/// </summary>
	/// <returns>The loading.</returns>
	private IEnumerator WaitLoading(bool	scene_change){

        // ローディングポップアップ表示
		UINetworkPopup	UiPop = new UINetworkPopup(); 
		// Opens and closes the network popup around hiding the mask, then waits for any asset
		// bundle load to finish before updating the screen.
		UiPop.OnNetworkConnectionStart();
		_mask.gameObject.SetActive(false);
		UiPop.OnNetworkConnectionEnd();
        
        
		while(CachedMonoSingleton<LoadAssetBundle>.instance.IsLoadingAssetBundle){
			yield return null;
		}

		// シーンチェンジは初回起動時のみ
		if( scene_change ){
			// Only the first load from Start ends the screen effect and starts the sprite loader;
			// reloads after a claim pass false and start no new loader.
			CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();

			StartCoroutine(PresentLoadUpdate()	);
		}

		// 現在のリスト状態をボタンに設定する
		ChangeIcon(m_State);

		// リストの高さを計算する
		for( int i = 0 ; i < (int)OBJECT.NUM ; ++i ){
			// For example, 12 unread rows give 12 * 140 = 1680 in the NO_READ slot.
			m_ListTotalHeight[i] = (float)m_ListCount[i] * m_present_element_height;
		}
		
		// Loading is not enabled until the scene's black overlay is inactive, so PresentLoadUpdate
		// stays idle during the transition.
		while( CachedMonoSingleton<SceneManager>.instance.SceneBlack.activeInHierarchy ){
			yield return null;
		}

		// 一括ロード始動フラグ発動
		m_StartLoad = true;

		// プレファブを非アクティブにしておく
		presentListItem.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// スクロールビューのスクロール速度を確認して、一括ロードを止める
	/// </summary>
	/// <returns>The load update.</returns>
	private IEnumerator PresentLoadUpdate(){
		
		// Runs once per frame until as many LoadSprite calls as presents have been made. Each
		// frame takes at most one step: it either starts a sprite load for the row at m_LoadNumber
		// or advances m_LoadNumber.
		while( m_EndLoadCount < m_MaxPresentCount ){

			yield return null;

            // Nothing happens while m_StartLoad is false or a scene change is running, so
            // ResetPresentList and the parameterless PresentUpdate pause loading by clearing the
            // flag. A fast scroll on the visible tab starts CheckScroll, which later moves
            // m_LoadNumber to the visible area.
            if (m_StartLoad == true && CachedMonoSingleton<SceneManager>.instance.IsChange == false)
            {
                // スクロール速度の確認
                if (_scroll_rect[(int)m_State].velocity.magnitude > m_check_scroll_min　&& m_ScrollFlag == false)
                {
                    // スクロール速度が超えていたら一括ロードを止めて、停止を確認
                    StartCoroutine(CheckScroll());
                }

                // アセットバンドルを読み込み中でない場合にロードする
                if (CachedMonoSingleton<LoadAssetBundle>.instance.IsLoadingAssetBundle == false)
                {
                    // 読込中のリストに入っているのであればロードする
                    if (m_PresentItemList[m_LoadNumber].STATUS == (int)m_State)
                    {
                        // A matching row that is not LOADING gets LoadSprite and counts toward
                        // m_EndLoadCount; the index does not advance here, and a later frame moves
                        // past the row once its LOADING is true.
                        if (m_PresentItemList[m_LoadNumber].LOADING == false)
                        {
                            m_PresentItemList[m_LoadNumber].LoadSprite();
                            ++m_EndLoadCount;
                        }
                        else
                        {
                            m_LoadNumber += 1;
                        }
                    }
                    else
                    {
                        // Rows of the hidden tab are skipped, so after a tab switch the loader
                        // walks past them from index 0.
                        m_LoadNumber += 1;
                    }
                }

                // Wraps so the loader keeps cycling over the whole list; for example, with 30
                // presents, index 30 becomes 0.
                if (m_LoadNumber >= m_MaxPresentCount)
                {
                    m_LoadNumber = 0;
                }
            }
		}

	}

	/// <summary>
	/// スクロールが止まるまで待つ処理
	/// </summary>
	/// <returns>The scroll.</returns>
	private IEnumerator CheckScroll()
	{
		// Works in three phases: wait until speed drops to the threshold, then require it to stay
		// there for m_wait_frame seconds, then point m_LoadNumber at the first row near the
		// visible position. A new fast scroll in the second phase clears m_ScrollFlag and exits,
		// so a fresh check can start.
		m_ScrollFlag = true;

		// スクロールが止まるまで待つ
		while(true){
			// スクロールの速度が止まっているのを確認する処理		
			var scroll = _scroll_rect[(int)m_State].velocity;				// スクロールの速度取得
			if( scroll.magnitude <= m_check_scroll_min ){
				break;
			}
			yield return null;		// 1フレーム待つ
		}

		// スクロールが止まった後、ある程度時間を持たせて再度チェックする
		// 待つ処理
		float frame = 0;
		while(frame < m_wait_frame){
			yield return null;		// 1フレーム待つ
			frame += Time.deltaTime;
			// スクロールの速度が止まっているのを確認する処理		
			var scroll = _scroll_rect[(int)m_State].velocity;				// スクロールの速度取得
			if( scroll.magnitude > m_check_scroll_min ){
				m_ScrollFlag = false;
				yield break;
			}
		}

		// ここまで来たら、一括ロードをできる見込みあり
		// 現在位置からロード開始番号を算出
		float total_height = 0;
		float now_height = 0;
		float show_height = _scroll_bar[(int)m_State].GetComponent<Scrollbar>().value;
		// Converts the scrollbar value into a distance into the tab's list, then moves it back by
		// 280, which is two row heights. Example: 10 unread rows give 1400, and a value of 0.5
		// gives 700 - 280 = 420. Walking the unread rows in list order, total_height reaches 140,
		// 280, 420 and then 560, the first value above 420, so loading resumes at the fourth
		// unread row.
		now_height = m_ListTotalHeight[(int)m_State] * (1 - show_height);
		now_height -= 280f;

		//　見やすい高さに変更する
		for( int i = 0 ; i < m_MaxPresentCount ; ++i ){


			// ステータスが一致したものだけイテレートで高さを求める
			if( m_PresentItemList[i].STATUS == (int)m_State )
			{
				// Only rows of the current tab add height, yet m_LoadNumber becomes an index into
				// the full list; if no row passes now_height, m_LoadNumber keeps its previous
				// value.
				total_height += m_present_element_height;
				if( now_height < total_height ){
					m_LoadNumber = i;
					break;
				}
			}
		}	

		// ロードを再会できるようにする
		m_ScrollFlag = false;
	}

    /// <summary>
    /// プレゼント一覧の生成
    /// </summary>
    /// <param name="status">プレゼントの状態（0：受け取り済、1：未受け取り）</param>
    /// <param name="number">プレゼントの一覧の個数</param>
    public void CreatePresentItem(int status, int number)
	{

		// Clones the template row, chooses the page, button art, label and time from status, fills
		// the row from m_Presents[number] and appends it to m_PresentItemList; number must be a
		// valid index into m_Presents.
		PresentListItem item = null;
		item = Instantiate(presentListItem) as PresentListItem;

		Transform target_object = null;
		int read_num = 0;
		Sprite target_atlas = null;
		int title_num = 0;
		Sprite title_atlas = null;
		string button_type = string.Empty;

		// 個数をカウント
		m_ListCount[status] += 1;

		// Read rows show the update time, and unread rows show the creation time.
		string time = string.Empty;
		switch( status ){
		case (int)OBJECT.READ:
			target_object = _read_page_object.transform;
			read_num = (int)COMMON_ATLAS.COMMON_ICON.R_ONE_BUTTON_PINK;
			title_num = (int)STORY_ATLAS.STORY_ICON.PRESET_READ_01;
			button_type = "受け取り済";
			time = m_Presents[number].update_time;
			break;

		case (int)OBJECT.NO_READ:
			target_object = _no_read_page_object.transform;
			read_num = (int)COMMON_ATLAS.COMMON_ICON.R_ONE_BUTTON;
			title_num = (int)STORY_ATLAS.STORY_ICON.PRESET_READ_07;
			button_type = "受け取る";
			time = m_Presents[number].create_time;
			break;

		default:
			break;
		}

		target_atlas = AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_common)[read_num];
		title_atlas	 = AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Story_story)[title_num];
        
        item.SetButton(target_atlas, title_atlas, button_type, m_Presents[number].type);
		item.transform.SetParent(target_object);
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = Vector3.zero;
		item.RECT.anchoredPosition   = new Vector3(item.transform.GetComponent<RectTransform>().anchoredPosition.x, item.transform.GetComponent<RectTransform>().sizeDelta.y);
		// The final argument stores the row's index into m_Presents.
		item.SetPresentListItem(m_Presents[number].id, m_Presents[number].type, m_Presents[number].title, 
			m_Presents[number].contents, time , m_Presents[number].status
			,m_Presents[number].uid , m_Presents[number].value, number);
		m_PresentItemList.Add(item);
	}

	/// <summary>
	/// 受け取り済みボタンを押した時のコールバック
	/// </summary>
	public void ReadButtonTap()
	{
		// Multi-touch taps are ignored. The click sound plays even when the read tab is already
		// selected, and only then does the method stop before ChangeIcon.
		if( Input.touchCount > 1 )
			return;

		// 効果音再生
		MonoSingleton <SoundManager>.instance.sePlay(SEID.BUTTON_OK, false);

		// もしこのボタンが選択されているのであれば、コールバックを受けない
		if( m_State == OBJECT.READ )
			return;

		// 画像を切り替える
		ChangeIcon(OBJECT.READ);
	}

	/// <summary>
	/// 未受け取りボタンを押した時のコールバック
	/// </summary>
	public void NoReadButtonTap()
	{
		// Mirror of ReadButtonTap for the unread tab.
		if( Input.touchCount > 1 )
			return;

		// 効果音再生
		MonoSingleton <SoundManager>.instance.sePlay(SEID.BUTTON_OK, false);

		// もしこのボタンが選択されているのであれば、コールバックを受けない
		if( m_State == OBJECT.NO_READ )
			return;

		// 画像を切り替える
		ChangeIcon(OBJECT.NO_READ);
	}

	/// <summary>
	/// ボタンを選択される度に背景の切り替えや文字の色などを変更する
	/// </summary>
	private void ChangeIcon(OBJECT id)
	{
		// ロード用インデックスを初期化する
		m_LoadNumber = 0;

		// 色を変更するのと、動く背景の変更をここで実装する
		ChangeColor(id);
		// m_LoadNumber was reset above, so the loader rescans from the start for rows of the new
		// tab. ChangeColor and SetScroll take id directly, because m_State is updated only further
		// down.
		SetScroll(id);

		if(	id == OBJECT.READ )	// 既読が表示対象なら、未読側の背景を非表示にする
			_page_object[(int)OBJECT.NO_READ].gameObject.SetActive(false);
		else 
			_page_object[(int)OBJECT.READ].gameObject.SetActive(false);
		
		// 見える側を表示させる
		_page_object[(int)id].gameObject.SetActive(true);

		// 現在の状態を保存する
		m_State = id;

		// アイテムの数を表示する
		SetItemNumtext(m_ListCount[(int)id]);

		// 文字が見えている状態だったのなら、文字を非表示にする
		if( _non_item_message.gameObject.activeInHierarchy )
			_non_item_message.gameObject.SetActive(false);

		// An empty tab shows the message at scale one and active; otherwise the text is cleared
		// and the scale set to zero, and the message has already been deactivated above.
		if( m_State == OBJECT.READ )
		{
			// もしプレゼント数が０個だったらメッセージを表示する
			if( m_ListCount[(int)m_State] <= 0 )
			{
                _non_item_message.text = "既読プレゼントはありません。";
				
				// スケールを広げて表示する
				_non_item_message.transform.localScale = Vector3.one;
				_non_item_message.gameObject.SetActive(true);
			}else{ // プレゼント数が0個以上であれば表示しない
				_non_item_message.text = string.Empty;
				_non_item_message.transform.localScale = Vector3.zero;
			}

		}else if( m_State == OBJECT.NO_READ)
		{
			// もしプレゼント数が０個だったらメッセージを表示する
			if( m_ListCount[(int)m_State] <= 0 )
			{
                _non_item_message.text = "未読プレゼントはありません。";

				// スケールを広げて表示する
				_non_item_message.transform.localScale = Vector3.one;
				_non_item_message.gameObject.SetActive(true);
			}else{ // プレゼント数が0個以上であれば表示しない
				_non_item_message.text = string.Empty;
				_non_item_message.transform.localScale = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// 色を変更するメソッド
	/// </summary>
	/// <param name="id">Identifier.</param>
	private void ChangeColor(OBJECT id)
	{
		
		// Whatever the local names say, the active values go to the READ button and the no-active
		// values to the NO_READ button. Both cases end with the selected tab on ActiveButton with
		// black text and the other tab on NoActiveButton with white text.
		Color button_text_active_color 		= new Color();	// アクティブボタン用テキストカラー
		Color button_text_no_active_color 	= new Color();	// 非アクティブ用テキストカラー

		Sprite button_active_image 		= new Sprite();	// アクティブボタンのイメージ
		Sprite button_no_active_image 	= new Sprite();	// 非アクティブボタンのイメージ

		switch ( id )
		{
		case OBJECT.READ:
			// テキストカラーの変更
			button_text_active_color 	= Color.black;
			button_text_no_active_color = Color.white;

			// ボタンイメージの変更
			button_active_image 		= ActiveButton;
			button_no_active_image 		= NoActiveButton;

			// ページを選択されているものに置き換える
			_read_page_object.SetActive(true);
			_no_read_page_object.SetActive(false);
			// Only the read case hides the bulk-claim button; for the unread tab, SetScroll
			// decides whether it shows.
			_all_get_button.gameObject.SetActive(false);
			break;

		case OBJECT.NO_READ:
			// テキストカラーの変更
			button_text_active_color 	= Color.white;
			button_text_no_active_color = Color.black;

			// ボタンイメージの変更
			button_active_image 		= NoActiveButton;
			button_no_active_image 		= ActiveButton;

			// ページを選択されているものに置き換える
			_read_page_object.SetActive(false);
			_no_read_page_object.SetActive(true);		
			break;

		default:
			break;
		}

		
		// テキストカラー変更
		_button_text[(int)OBJECT.NO_READ].color = button_text_no_active_color;
		_button_text[(int)OBJECT.READ].color = button_text_active_color;

		// ボタン画像変更
		_button[(int)OBJECT.NO_READ].GetComponent<Image>().sprite = button_no_active_image;
		_button[(int)OBJECT.READ].GetComponent<Image>().sprite = button_active_image;
	}

	/// <summary>
	/// スクロールを使えるようにするのと、スクロールバーを表示できるようにするのかをブロックする
	/// 
	/// 一括受け取りボタンの画像を非表示にするためにステータスを受けとることにした
	/// 
	/// 現在の設定状態に合わせて変化する
	/// </summary>
	private void SetScroll(OBJECT id)
	{
		bool view_bool = false;				// スクロールバーを表示するかどうかを決めるやつ
		bool scroll_bool = false;			// スクロールができるかどうかを決める物
		// With no rows the tab is locked: the bar is hidden, scrolling is disabled and the content
		// is left as it was, and the unread tab also hides the bulk button. Otherwise the
		// ScrollRect content is pointed at the tab's page.
		ScrollRect scroll = _scroll_view[(int)id].GetComponent<ScrollRect>();

		// プレゼントの数が０だったら強制ロックをかける
		if( m_ListCount[(int)id] <= 0 )
		{
			if( id == OBJECT.NO_READ )
				_all_get_button.gameObject.SetActive(false);
		}	
		else
		{
			switch ( id )
			{
			case OBJECT.NO_READ :
				_all_get_button.gameObject.gameObject.SetActive(true);
				scroll.content	= _no_read_page_object.GetComponent<RectTransform>();
				break;

			case OBJECT.READ:
				// 既読はボタンを表示しない
				scroll.content	= _read_page_object.GetComponent<RectTransform>();			
				break;

			default:
				break;
			}

			// もしボタンの数より、アイテムの数が上回っていたら表示を許可する
			if( m_ListCount[(int)id] >= m_barActiveNum[(int)id] )
			{
				// Example: 4 rows leave the bar and scrolling off, while 5 or more turn both on,
				// since m_barActiveNum is 5 for each tab.
				view_bool = true;
				scroll_bool = true;
			}
		}
		// スクロールバーを表示するかどうか
		_scroll_bar[(int)id].gameObject.SetActive(view_bool);
		// スクロールを動かせるかどうか
		scroll.enabled = scroll_bool;
	}

	/// <summary>
	/// アイテムの個数のテキストを更新する
	/// </summary>
	private void SetItemNumtext(int item_num)
	{
		string num_text = string.Empty;
		// With 12 rows the text reads 12/200.
		num_text = item_num.ToString() + "/" + m_max_item_num.ToString();
		_item_num_text.text = num_text;
	}

	//----------------------------
	// プレゼント受け取り
	//----------------------------
	
	/// <summary>
	/// プレゼントを受け取る(アイコンなし)
	/// </summary>
	/// <param name="status">プレゼントのステータス</param>
	/// <param name="name">プレゼントの名前</param>
	/// <param name="contents">プレゼントのコンテンツテキスト</param>
	/// <param name="idList">プレゼントのuid</param>
	/// <param name="date">プレゼントの獲得した日付</param>
	/// <param name="present_name">プレゼントのアイコン名称</param>
	/// <param name="element">プレゼント要素</param>
	public void GetPresent(int status, string name, string contents, List<int> idList, 
							string date, string present_name, PresentListItem element)
	{
		// Forwards with a null icon and zero size; the null icon makes the popup titles below
		// choose the message wording.
		GetPresent(status, name, contents, null, idList, date, Vector2.zero, present_name ,element );
	}

	/// <summary>
	/// プレゼントを受け取る(アイコンあり)
	/// </summary>
	/// <param name="status">プレゼントのステータス</param>
	/// <param name="name">プレゼントの名前</param>
	/// <param name="contents">プレゼントのコンテンツテキスト</param>
	/// <param name="icon">プレゼントのアイコン</param>
	/// <param name="idList">プレゼントのuid</param>
	/// <param name="date">プレゼントの獲得した日付</param>
	/// <param name="size">プレゼントのサイズ</param>
	/// <param name="present_name">プレゼントのアイコン名称</param>
	/// <param name="element">プレゼント要素</param>
	public void GetPresent (int status ,string name, string contents ,Sprite icon, List<int> idList, 
							string date, Vector2 size ,string present_name, PresentListItem element)
	{
		// 連打防止の処理
		if( m_PushFlag == true )
			return;

		// マルチタップ防止
		if( Input.touchCount > 1 )
			return;

		// ヘッダーを非活性にする
		if( _present_scene )
			_present_scene.SetHeaderEnable(false);

		// プレゼント情報ポップアップを表示する
		_presentInfoPopUp.gameObject.SetActive(true);

		// 効果音再生
		MonoSingleton <SoundManager>.instance.sePlay(SEID.BUTTON_OK, false);
		
		// 連打防止のフラグをtrueに設定
		m_PushFlag = true;
		
		// 続いているメッセージテキスト
		string message = string.Empty;

		// すでに受け取り済みの場合
        if (status == (int)OBJECT.READ)
        {
            // Past the guards above, the header is disabled, the info popup shown and m_PushFlag
            // set, so each branch below has to end in a path that clears the flag.
            message = "プレゼントは受け取り済みです。";
        }

		// ポップアップにプレゼントの情報を渡す
		PresentInfo popup = _presentInfoPopUp;
		popup.SetPresentItem( name , contents , icon , date , message , size ,present_name );

		string poptitle = string.Empty;
		// Only unread rows contact the server; read rows just show the info popup and close
		// through ResetUI.
		if(  status  == (int)OBJECT.NO_READ )
		{
			// このタイミングで連打防止が必要
			_mask.gameObject.SetActive(true);

			// プレゼント受け取り用通信
			m_Present.getPresent(this, idList, (List<CIUserPresent> result) =>
			{

				// A null result means the request failed, and an empty list means nothing was
				// received; otherwise only the first entry's status decides success, READ meaning
				// the present was claimed.
				if( result != null )
				{
					if(result.Count > 0 ) {

						// The row is queued for the move to the read page that ResetPresentList
						// carries out after the popup closes.
						if( result[0].status == (int)OBJECT.READ ){
							// ユーザリストに追加する
							m_UIDList.Add( element.ID );
							m_ChangePresentItemList.Add(element);

						    // 表示 (アイコン付きはプレゼント受け取り 他はメッセージに出すため)
						    if (icon != null){
                                poptitle = "プレゼントを受け取りました。";
						    }else{
                                poptitle = "メッセージ";
                            }

						    UIPopupWindow.OpenTemplate (	UIPopupWindow.Type.OK,
						    								poptitle,
						    								string.Empty,
						    								popup ,
						    								()=>{
																{
																	// ポップアップを閉じる
																	_presentInfoPopUp.gameObject.SetActive(false); 

	                                                                // The header is reloaded only if it is already
	                                                                // loaded; the present count is then refreshed and
	                                                                // the list rebuilt in its callback, while the header
	                                                                // is re-enabled at once.
	                                                                if( CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader) == true )
	                                                                {
	                                                                    var header = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts( UIPartsList.eUIParts.UIHeader , UIPartsManager.GrobalType.Normal );
	                                                                    header.Reload( null );
	                                                                }

                                                                    // ユーザー情報更新
                                                                    DataCommon.GetPresentCount(true, (int chk) => {

                                                                        // プレゼントリストの再読み込みを行う
                                                                        ResetPresentList();

                                                                    });

																	//　ヘッダーを再活性化する
																	if( _present_scene )
																		_present_scene.SetHeaderEnable(true);

																	_presentInfoPopUp.gameObject.SetActive(false);

																}
						    									return true;
																},
															null);

						}else{	// BOXが満タンで受け取れなかった場合
							
							// item_id picks the master item to offer: type 2 maps to 7, and types
							// 1, 13 and 14 map to 6. Any other type leaves 0, so no offer is made
							// and ResetNoGet runs directly.
							int item_id = 0;		// 購入を勧めるアイテム
							message = string.Empty;


							switch (element.TYPE) {
								case 2:
									item_id = 7;
									break;
								case 1:
								case 13:
								case 14:
									item_id = 6;
									break;
							}

							List<CIMstItem> item_list	= new List<CIMstItem>();
							// The master lookup uses a query such as id = 7; item_list[0].name is
							// read only in the offer branch.
							item_list 					= DataControllerBase.GetMasterItem(this, "id = " + item_id + "");

							message = "\n※BOXが一杯のため、プレゼントが\n\u3000受け取れませんでした。";
							if( item_id > 0 ){
								message += "\n\n" + string.Format("{0}を購入しますか？", item_list[0].name );
								UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "プレゼント受け取り",
															message, null, () => {
																// BOX購入
																var itembaseObj = Instantiate( ItemBuyBasePrefab ) as GameObject;
																var itembase = itembaseObj.GetComponent<BuyItemOtherScene>();
																// A completed purchase rebuilds the list through
																// ResetNoGet, and declining the offer in the popup
																// does the same through the cancel callback.
																itembase.BuyItem( item_id ,
																					() => { 
																						ResetNoGet();
																					},
																					() => { 
																						//cancel
																					}
																				);

																return true;
															}, 
															() => {
																ResetNoGet();
																return true;
															}
														);

							}else{
								// ResetNoGet rebuilds the list through ResetPresentList,
								// re-enables the header and closes the info popup.
								ResetNoGet();
							}
						}
					}else{
						// 受け取れたプレゼントが無かった場合
						var buttonAction = new UICommonButton.ButtonAction(() =>
                        {
	                        // ResetUI hides the mask, clears m_PushFlag, closes the info popup and
	                        // re-enables the header.
	                        ResetUI();
                            return true;
						});
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "プレゼント受け取り", "\n※BOXが一杯のため、プレゼントが\n\u3000受け取れませんでした。", null, buttonAction, null);		
					}
				}else{
					// 通信できなかった時のエラー
					ShowErrorPopup();
					// After a failed request, the mask, info popup and header are restored here,
					// while m_PushFlag is cleared only when the error popup's OK is pressed.
					_mask.gameObject.SetActive(false);
					_presentInfoPopUp.gameObject.SetActive(false);


					if( _present_scene )
						_present_scene.SetHeaderEnable(true);
				}
			});
            
		}else{  // 受け取りが不要な既読プレゼントを押した時

			// もし受け取ったものにアイコンが無かった場合、タイトルを変更する
			if( icon != null ){
				// The title differs for rows with and without an icon.
				poptitle = "プレゼントは受け取り済みです。";
			}else{
				poptitle = "メッセージは確認済みです。";
			}
			

			// メッセージのみの場合はここを通る	
			UIPopupWindow.OpenTemplate (UIPopupWindow.Type.OK,
										poptitle,
										string.Empty,
										popup ,
										()=>{ ResetUI(); return true;},
										null);
		}
	}

	/// <summary>
	/// プレゼントを受け取ることができなかった時のリセット
	/// </summary>
	private void ResetNoGet()
	{
		// プレゼントリストの再読み込みを行う
		ResetPresentList();

		//　ヘッダーを再活性化する
		if( _present_scene )
			_present_scene.SetHeaderEnable(true);

		// ポップアップを閉じる
		_presentInfoPopUp.gameObject.SetActive(false);
	}

	/// <summary>
	/// 獲得処理後、連打防止を下げる場合の処理
	/// </summary>
	private void ResetUI()
	{
		// ローディングポップアップの解除
		_mask.gameObject.SetActive(false);

		// 読み込みチェックを終える
		m_PushFlag = false;

		// ポップアップを閉じる
		_presentInfoPopUp.gameObject.SetActive(false);

		// サブ画面に行けるようにする
		if( _present_scene )
			_present_scene.SetHeaderEnable(true);
	}

	//----------------------------
	// 一括のプレゼント受け取り
	//----------------------------
	/// <summary>
	/// 一括受け取りボタンを押した時のコールバック
	/// </summary>
	public void GetAllPresent()
	{
		// 連打防止の処理
		if( m_PushFlag == true )
			return;

		// マルチタップ防止
		if( Input.touchCount > 1 )
			return;

		// 効果音再生
		MonoSingleton <SoundManager>.instance.sePlay(SEID.BUTTON_OK, false);

		// もし、受け取れるプレゼントが無ければ通信は無い
		if( m_PresentItemList.Count <= 0 )
			return;

		// ヘッダーを非活性にする
		if( _present_scene )
			_present_scene.SetHeaderEnable(false);

		// 連打防止のフラグをtrueに設定
		m_PushFlag = true;

		// uid取得配列リスト作成 
		List<int> id_list = new List<int>();

		// 変更に必要なuid取得用リストを作成する
		List<PresentListItem> item_list = new List<PresentListItem>();

		// メッセージの数も追加しておく
		int message_count = 0;

		// 一括受け取り用プレゼントIDリスト作成
		for( int i = 0 ; i < m_PresentItemList.Count ; ++i )
		{
			// 条件がかみ合ったプレゼントIDを引き渡す
			// 未受け取り状態であるなら受け取ることができる可能性がある
			if( m_PresentItemList[i].NO_ICON == false )
			{
				// 未読プレゼントだったらリストに追加する
				if( m_PresentItemList[i].STATUS == (int)OBJECT.NO_READ )
				{
					// Only unread rows with an icon are sent; icon-less rows from either tab are
					// counted in message_count so the result text can say that messages are not
					// claimed in bulk. id_list and item_list stay aligned by position, which
					// WaitAllGetSprite relies on.
					id_list.Add( m_PresentItemList[i].ID );
					item_list.Add(m_PresentItemList[i]);
				}
			}else{
				//　アイコンが無かった=メッセージ
				message_count += 1;
			}
		}

		// プレゼント受け取り用通信
		m_Present.getPresent(this, id_list, (List<CIUserPresent> result) =>
		{
			// On success, the result popup is built in a coroutine, since row icons may still be
			// loading; on failure, ShowErrorPopup clears m_PushFlag and re-enables the header once
			// dismissed.
			if( result != null )
			{
				// 受け取りポップアップを出す前に情報を作っておく
				StartCoroutine( WaitAllGetSprite( result ,item_list ,message_count) );
			}else{

				ShowErrorPopup();
			}
		});
	}

	/// <summary>
	/// スプライトが読み込まれるまで待ってから
	/// ポップアップを有効にする処理
	/// 複数あるので引数を増やす
	/// </summary>
	/// <returns>The create popup.</returns>
	private IEnumerator WaitAllGetSprite(	List<CIUserPresent> result ,
	                                      	List<PresentListItem> item_list ,
											int	message_num)
	{
		// アクティブ化する
		_allGetPop.gameObject.SetActive(true);
		// result[i] is paired with item_list[i], so the server result must follow the order of the
		// sent ids. For each claimed entry, a copy of _allGetItem is made, the row's sprite is
		// checked, and the loop waits for LOADING before copying the icon, name, type and icon
		// name.
		_allGetItem.gameObject.SetActive( true );

		// 獲得できたプレゼントが何個あったのか
		int get_count = 0;
       
		// 全受け取りかどうかを検証するフラグ
		bool all_flag = true;

		// アイテムの生成
		for( int i = 0 ; i < result.Count ; ++i )
		{	
			// 受け取りに成功したものだけ処理する
			if( result[i].status == (int)OBJECT.READ ){

				// プレゼントアイテムの生成
				AllGetItem item = Instantiate( _allGetItem ) as AllGetItem;

				// アイテムの情報を読み込む
				item_list[i].CheckSprite();

				// 読み込みが終わるまで待つ
				while(item_list[i].LOADING == false ){
					// Checks once per frame until the row reports LOADING.
					yield return null;
				}

				// アイテムの情報を渡す
				item.SetIconParam(	item_list[i].ICON_SPRITE,
									item_list[i]._name.text,
									result[i].type,
									item_list[i].PRESENT_NAME);

				// 親に設定
				item.transform.SetParent(_allGetPop.PARENTS_TRANSFORM);
				item.transform.localPosition = Vector3.zero;
				item.transform.localScale = Vector3.one;

				// 変更に必要なuidを取得する
				m_UIDList.Add(item_list[i].ID);
				// Queued in the same way as a single claim, for the move to the read page on the
				// next rebuild.
				m_ChangePresentItemList.Add(item_list[i]);

				// 取得リストの追加 
				m_GetPresentList.Add(item);

				// 獲得できているので一個追加
				get_count += 1;

			}else{
				// Any entry that is not READ marks the claim as partial. Example: with 3 sent and
				// 2 claimed, get_count is 2 and all_flag is false, so the text adds the partial
				// box-full line; with 0 claimed from a non-empty item_list, only the box-full line
				// is used; with nothing sent, the text is empty apart from the message note when
				// message_num is above 0.
				all_flag = false;
			}
		}

		// 獲得メッセージ
        string message = "プレゼントを受け取りました。";

		// 一つも獲得できなかった場合
		if( get_count <= 0 ){
			// アイテム分を拾い切れずにエラーが起こらないためにある条件
			if( item_list.Count > 0)
				message = "\n※BOXが一杯のため、プレゼントが\n\u3000受け取れませんでした。";
			else
				message = string.Empty;

			// メッセージの時のメッセージが入る
			// テキストの追加
			if( message_num > 0 )
                message += "\n※メッセージは一括で受け取れません。";
			
		}else{	// 獲得することはできている場合

			// 一部受け取れなかった場合はメッセージを追加する	
			if( all_flag == false )
				message += "\n※BOXが一杯のため、一部のプレゼントが\n\u3000受け取れませんでした。";

		
			// メッセージの時のメッセージが入る
			// テキストの追加
			if( message_num > 0 )
                message += "\n※メッセージは一括で受け取れません。";
		}

		// テキスト設定
		_allGetPop.SetPopUpUI(message , get_count);

		// 	プレゼントポップアップを出力する。 
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK_PINK,"プレゼント受け取り",
									message, _allGetPop, () => {

									// Closing hides the template and the popup, reloads the header
									// if it is loaded, rebuilds the list only if something was
									// claimed, and then clears m_PushFlag; the result items in
									// m_GetPresentList are destroyed on that rebuild.
									_allGetItem.gameObject.SetActive( false );
									_allGetPop.gameObject.SetActive(false);

                                    if( CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader) == true )
                                    {
                                        var header = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts( UIPartsList.eUIParts.UIHeader , UIPartsManager.GrobalType.Normal );
                                        header.Reload( null );
                                    }

									// プレゼント獲得できていたら更新をかける
									if( get_count > 0 ){

                                        // ユーザー情報更新
                                        DataCommon.GetPresentCount(true, (int chk) => {

                                            // プレゼントリストの再読み込みを行う
                                            ResetPresentList();

                                        });
									}

									//　ヘッダーを再活性化する
									if( _present_scene )
										_present_scene.SetHeaderEnable(true);
										
									// 連打防止
									m_PushFlag = false;

									return true;}, null);

	}

	/// <summary>
	/// 通信失敗時に表示するエラー
	/// </summary>
	private void ShowErrorPopup()
	{
		// Only this OK callback clears m_PushFlag and re-enables the header, so claims stay
		// blocked until the error is dismissed.
		var buttonAction = new UICommonButton.ButtonAction(() =>
		{
			m_PushFlag = false;
			if( _present_scene )
				_present_scene.SetHeaderEnable(true);
			return true;
		});
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "通信エラー", "通信に失敗しました。\nリトライしてください。", null, buttonAction, null);		
	}

	/// <summary>
	/// プレゼント受け取りした時のプレゼント一覧の再読み込み
	/// </summary>
	private void ResetPresentList()
	{
		// ロードを止める
		m_StartLoad = false;
		// Stops loading and returns the loader to index 0 before the rebuild; the mask is hidden
		// and m_PushFlag cleared as soon as PresentUpdate returns, without waiting for its server
		// callbacks.
		m_LoadNumber = 0;

		// 状態を更新する
		PresentUpdate();

		// 処理が終わったらマスクを解除しておく
		_mask.gameObject.SetActive(false);

		// 読み込みチェックを終える
		m_PushFlag = false;
	}
	

	/// <summary>
	/// 受け取ったプレゼントを既読リストに移し、
	/// リストの個数を更新して再構築する
	/// </summary>
	private void PresentUpdate()
	{
		// Trims surplus read rows first, while m_UIDList still holds the newly claimed ids, which
		// CheckListCount adds to the read count.
		CheckListCount();

		// もし獲得したプレゼントリストが存在しているのなら削除する
		GameObject item = null;
		// Bulk result items from the last popup are destroyed here, since this path keeps the rows
		// instead of calling ReleaseList.
		if( m_GetPresentList.Count > 0 ){
			while( m_GetPresentList.Count > 0 ){
				item = m_GetPresentList[0].gameObject;
				m_GetPresentList.Remove(m_GetPresentList[0]);
				Destroy(item);
			}
		}

		// ロードフラグをOFFにする
		m_StartLoad = false;

		// UIのプレハブが表示するとコンソールにエラーが出てしまうのでアクティブにしておく
		presentListItem.gameObject.SetActive(true);

		if( m_UIDList.Count > 0 ){
			for ( int i = m_UIDList.Count - 1 ; i >= 0 ; --i)
			{
				string button_text = string.Empty;
				// getPresentElement is requested for each claimed id; each callback moves a
				// changed row to the top of the read page, labels it by whether it has an icon,
				// and shows the update time from the reply.
				m_Present.getPresentElement(this, m_UIDList[i], (List<CIUserPresent> r) =>{
					m_ChangePresentItemList[i].transform.SetParent(_read_page_object.transform);
					m_ChangePresentItemList[i].transform.SetSiblingIndex(0);
				
					if( m_ChangePresentItemList[i].NO_ICON == false ){
                        button_text = "受け取り済";
					}else{
                        button_text = "確認する";
					}

					m_ChangePresentItemList[i].SetButton(	AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_common)[(int)COMMON_ATLAS.COMMON_ICON.R_ONE_BUTTON_PINK],
															AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Story_story)[(int)STORY_ATLAS.STORY_ICON.PRESET_READ_01],
															button_text ,r[0].update_time);

				});
			}
		}

		// 変更用リストを空にする
		while( m_UIDList.Count > 0 ){
			m_UIDList.Remove(m_UIDList[0]);
		}
		while( m_ChangePresentItemList.Count > 0 ){
			m_ChangePresentItemList.Remove(m_ChangePresentItemList[0]);
		}

		// リストの数をリセットする
		for( int i = 0 ; i < (int)OBJECT.NUM ; ++i )
		{
			m_ListCount[i] = 0;
		}
		// リストの数を現在の数に合わせて登録します
		for( int i = 0 ; i < m_PresentItemList.Count ; ++i ){
			// Counts are rebuilt from every remaining row's STATUS, and m_MaxPresentCount becomes
			// their total; for example, 150 read plus 8 unread gives 158.
			m_ListCount[m_PresentItemList[i].STATUS] += 1;
		}

		m_MaxPresentCount = m_ListCount[(int)OBJECT.READ] + m_ListCount[(int)OBJECT.NO_READ];


		// Passing false restores the tab view and list heights and re-enables loading without
		// starting another PresentLoadUpdate.
		StartCoroutine(WaitLoading(false));

	}


	/// <summary>
	/// 既読プレゼントが最大数を超える場合に
	/// 超えた分の既読プレゼントを削除する処理
	/// ！！注意：この後すぐにリロードが掛かるので
	/// リロードが掛かる前提の関数で使用する事
	/// </summary>
	private	void 	CheckListCount(){

		// もし確認済みのプレゼントが溢れていたら消しにかかる
		// 既読の分と、受け取った個数を合わせて数える
		int count = m_ListCount[(int)OBJECT.READ] + m_UIDList.Count;
		// Counts the read rows plus the ids about to become read; above the limit, the surplus
		// read rows are destroyed, walking m_PresentItemList from the end. Example: 199 read rows
		// and 3 claimed give 202, so goal_num is 2 and the last two READ rows in the list are
		// removed.
		if( count > m_max_item_num ){
			
			// 削除する個数
			int goal_num = count - m_max_item_num;

			// プレゼント数が最大個数いじょうだったら削除を始める
			for( int j = m_PresentItemList.Count -1 ; j >= 0  && goal_num > 0; -- j){
				// もし確認済みのプレゼントであるなら削除にかかる
				if ( m_PresentItemList[j].STATUS == (int)OBJECT.READ){
					GameObject tempObj = m_PresentItemList[j].gameObject;
					m_PresentItemList.Remove(m_PresentItemList[j]);
					DestroyObject(tempObj);
					// Unread rows are passed over, and the loop stops once goal_num reaches 0 or
					// the start of the list is reached; after any trim, m_EndLoadCount is set back
					// to 0, so the loader's finish count starts over.
					goal_num -= 1;
				}
			}

			// 読み込み数をリセットする
			m_EndLoadCount = 0;
		}
	}

}
