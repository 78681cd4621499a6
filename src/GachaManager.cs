// --------------------------------------------------------------------------------
/// <summary>
/// ガチャシーン管理クラス.
/// </summary>
// --------------------------------------------------------------------------------
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Drives the gacha screen in two passes. On a normal entry, Start checks whether the gacha is in
/// its period, then StartLoadSprite loads reward thumbnails and builds the collection sheet, the
/// bonus list and the draw buttons. StartGacha checks the player's currency, requests the draw, and
/// LoadSprite fills the shared GachaGlobalValue lists before switching to the effect scene with
/// GACHA_RESULT set. When the scene loads again with that flag, StartLoadSprite ends by showing the
/// result popup.
/// </summary>
public class GachaManager : MonoBehaviour {

	#region 変数の宣言.
	/// <summary>
	/// Passed through Drasavio.Mathematics.GetDecimal before it becomes the alpha of the result
	/// popup's mask colour.
	/// </summary>
	private const float m_mask_alpha = 60f;

	/// <summary>
	/// Only NONE is used; ShowSpecialReward compares its bonus id argument against it (0) to choose
	/// the detail popup height.
	/// </summary>
	private enum BONUS {NONE,HAVE,NUM}

	/// <summary>
	/// Sized to the reward count and set to false in StartLoadSprite.
	/// </summary>
	private bool[] m_UserItemFlag;
	/// <summary>
	/// Set while a draw or popup is in progress. StartGacha, ShowCollection, ShowBonus and
	/// PushGachaTopButton return early while it is true, and the matching close or cancel callbacks
	/// clear it again.
	/// </summary>
	private bool m_TouchFlag;							// タッチホールド用変数
	/// <summary>
	/// Number of this gacha's rewards the user already owns, from GetGachaInfo(0) in CheckUserItem.
	/// It feeds the ribbon, the COMPLETE check, the remaining-draw count and the first-draw cost
	/// rule.
	/// </summary>
	private int m_GetNum;
	
	#region インスペクタ.
	
	public CommonPopUp _pop_up;							// ポップアップ
	public GachaScene _gacha_scene;						// ガチャシーン
	public GachaUIManager _gacha_ui_manager;			// ガチャメインメニューUIマネージャー
	public GachaResult gachaResult;						// ガチャ結果スクロール
	public GachaCollection gachaCollection;				// ガチャアイテム一覧
	public GachaBonus gachaBonus;						// ガチャコンプリートボーナス

	public GachaBonusItem gachaBonusItem;				// ガチャコンプリートボーナス1つ

	public GachaCollectionItem collectionItem;			// ガチャアイテム1つ情報

	public RewardDetails _reward_details;				// 大詳細用
	public NoMoneyPopup _no_money_popup;				// 100円IAP用

	public GameObject _mask;							// 報酬マスク
	public GachaElement testPopUp;						// テスト用

	public Sprite[] _rearity_sprite;					// レアリティ使用スプライト
	public Sprite star;									// お星さま
	public Sprite jevel;								// 宝石

	#endregion インスペクタ.
	
	/// <summary>
	/// Indexed by rarity - 1, so master rarities must be 1 to 3. A rarity of 2, for example, gives
	/// 3 stars.
	/// </summary>
	private readonly int[] m_rearity_star_num = new int[3]{1,3,5};		// レアリティ対応空数値
	
	#region ガチャ結果用座標計算.
	/// <summary>
	/// Scale for result items, indexed by the result count minus one. Three results give index 2
	/// and a scale of 1.1.
	/// </summary>
	private readonly float[] m_prise_size = new float[5]{1.4f,1.3f,1.1f,1.0f,0.9f};
	/// <summary>
	/// Row = result count minus one, column = item index, so at most five results can be placed.
	/// Only the first count entries of a row are read; for example, two results sit at (130,-150)
	/// and (400,-150).
	/// </summary>
	private readonly Vector3[,] m_prise_pos = new Vector3[,] {
		{new Vector3(280, -190f,0),Vector3.zero,Vector3.zero,Vector3.zero,Vector3.zero},
		{new Vector3(130, -150f,0),new Vector3(400, -150f,0),Vector3.zero,Vector3.zero,Vector3.zero},
		{new Vector3(150, -82,0),new Vector3(390, -82,0),new Vector3(280, -360,0),Vector3.zero,Vector3.zero},
		{new Vector3(160, -70,0),new Vector3(380, -70,0),new Vector3(160, -310,0),new Vector3(380, -310,0),Vector3.zero},
		{new Vector3(95, -82,0),new Vector3(275, -82,0),new Vector3(455, -82,0),new Vector3(160, -340,0),new Vector3(380, -340,0)}
	};		
	#endregion ガチャ結果用座標計算.
	
	/// <summary>
	/// Items per row in each rarity section; SettingCollection uses it to count rows.
	/// </summary>
	private const int m_max_collection_width_num = 4;	// コレクションの表示マス目
	/// <summary>
	/// When the summed row count over all rarity sections reaches this value, the collection sheet
	/// scrolls.
	/// </summary>
	private const int m_show_scroll_num = 4;			// コレクションのスクロール開始
	/// <summary>
	/// Row width handed to gachaResult.SetGachaResult.
	/// </summary>
	private const int m_max_width_num = 3;				// 結果出力行
	/// <summary>
	/// Button slot used by the close buttons of the collection, detail, result and bonus popups.
	/// </summary>
	private const int m_pop_up_button_index = 3;		// ポップアップボタン数
	private const int m_pop_up_button_height = 200;		// ポップアップ基準高所

	/// <summary>
	/// Detail popup height when the item has a bonus id.
	/// </summary>
	private const float m_have_bonus_height = 550f;		// ボーナスあったとき.
	/// <summary>
	/// Detail popup height when there is no bonus. It is also passed as the button height argument
	/// of every addButton/addOKButton call here.
	/// </summary>
	private const float m_no_bonus_height = 200;		// ボーナスなかったとき.

	/// <summary>
	/// Indexed by GAHCA_RARITY - 1 in LoadSprite, where each component goes through GetDecimal
	/// before it is stored as gacha_daia_color.
	/// </summary>
	private readonly Color[] m_color_daia = new Color[3]{
		new Color(145,145,145,255),		//シルバー
		new Color(255,215,000,255),		//ゴールド
		new Color(255,255,255,255),		//虹
	};

	//コレクションアイテム
	#region コレクションアイテム用変数.
	
	private List<TblUserGacha> gUser;					// ガチャ履歴情報

	/// <summary>
	/// Supplies the ClothingBox and FurnitureBox capacities that CheckBoxFull compares counts
	/// against.
	/// </summary>
	private ModUserProfile modProfile;					// ユーザープロフィール情報
	/// <summary>
	/// Used by StartGacha to request the draw result from the server.
	/// </summary>
	private CGacha cGacha;								// ガチャ抽選用
	/// <summary>
	/// Counts owned clothing before a draw and looks up clothing group ids for the result.
	/// </summary>
	private CCloset cCloset;							// クローゼット所持数用
	private CUser cUser;								// ユーザー情報用
	/// <summary>
	/// Counts placed furniture before a draw; the count is stored in GachaGlobalValue.avater_num.
	/// </summary>
	private CRoom cRoom;								// ルーム情報用
	/// <summary>
	/// Reads this user's draw history for the current gacha into gUser.
	/// </summary>
	private ModUserGacha modGacha;						// ガチャ情報用
	
	// ポップアップページ用変数.
	private PopupContentBase content;					//汎用ポップアップ格納用
	private PopupContentBase gachaBonusPopUp;			//ガチャボーナスポップアップ格納用
	
	/// <summary>
	/// Network indicator started in Start. The draw callback in StartGacha starts it again, or ends
	/// it on failure.
	/// </summary>
	private UINetworkPopup UiPop;
	/// <summary>
	/// Kept so the story button in ShowSpecialReward can close the collection sheet under the
	/// detail popup.
	/// </summary>
	private UIPopupWindow CollectionPopup;				// 表示コレクションポップアップ格納用ポップアップ
	/// <summary>
	/// Item whose detail popup is open; that popup's close button resets its OPEN_DETAILS.
	/// </summary>
	private GachaCollectionItem m_CollectionItem;

	/// <summary>
	/// True when the gacha id is not in the master, or its GACHA event is outside its dates. When
	/// it is set, the result popup's close returns to the gacha top instead of staying on this
	/// screen.
	/// </summary>
	private bool m_DateFlag;

	#endregion コレクションアイテム用変数.
	#endregion 変数の宣言.	

	//--------------------------------------------------------
	// start processing.
	//--------------------------------------------------------
	private void Start () {
		// Created before the checks because CheckBoxFull reads it even when Start later replaces
		// it.
		modProfile = new ModUserProfile();
		m_TouchFlag = false;

		// Unity's overloaded bool test: false when the reference is unassigned or destroyed.
		if(_gacha_scene)
		{
			_gacha_scene.SetHeaderEnable(true);
		}


		// Starts as out of period; the loop below clears it only if GACHA_ID appears in the full
		// gacha master list.
		m_DateFlag = true;
		// 日にちチェック
		List<CIMstGacha> Info = DataControllerBase.GetMasterGacha(this);
		for(int cnt=0; cnt<Info.Count; cnt++)
		{
			if(Gacha.GachaGlobalValue.GACHA_ID == Info[cnt].id)
			{	// ガチャID含まれていたら
				m_DateFlag = false;
			}
		}

		// Second query narrows the master to the current gacha id, so Info[0] is that gacha's row.
		Info = DataControllerBase.GetMasterGacha(this, "id = " + Gacha.GachaGlobalValue.GACHA_ID.ToString());
		if (Info.Count > 0) 
		{
			// ガチャ情報取得
			Gacha.GachaGlobalValue.GACHA_INFO = Info[0];
			// The period is checked only when the id was found. It can only set the flag back to
			// true, and only when the linked event exists, has type GACHA and CheckDate rejects
			// its date range.
			if(m_DateFlag == false)
			{	// 期間内かチェック
				List<CIMstEvent> masterEvent = DataControllerBase.GetMasterEvent(this, "id = " + Gacha.GachaGlobalValue.GACHA_INFO.event_id.ToString());

				if(masterEvent.Count > 0 && masterEvent[0].type == (int)event_type.GACHA)
				{
					if(!Drasavio.Mathematics.CheckDate(masterEvent[0].date_from, masterEvent[0].date_to))
					{	
						m_DateFlag = true;
					}
				}
			}
		} 
		else 
		{				
			// An id missing from the master is treated the same as an expired one.
			m_DateFlag = true;
		}	

		// The reward sprite list is shared across scenes. It is created if missing and emptied
		// here, so StartLoadSprite loads it fresh in reward order.
		if(Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT == null)
		{
			Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT = new List<Sprite>();
		}

		while(Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT.Count > 0)
		{
			Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT.Remove(Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT[0]);
		}
		Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT.Clear();
		
		// ガチャIDが期間外だった場合
		if(m_DateFlag && !Gacha.GachaGlobalValue.GACHA_RESULT)
		{
			// ガチャ関連リセット
			ReleaseGachaItemList();
			// Out-of-period path: no data is loaded. The screen effect is ended, the mask covers
			// the screen and ReturnScene(true) leaves for the gacha top. A pending result
			// (GACHA_RESULT) skips this path so the result is still shown.
			SceneManager.instance.EndScreenEffect();
			_mask.gameObject.SetActive(true);
			StartCoroutine( ReturnScene() );
		}
		else
		{
			// Network indicator stays on until StartLoadSprite finishes building the screen.
			UiPop = new UINetworkPopup();
			UiPop.OnNetworkConnectionStart();
			
			// Re-enables scene changes and resets the shared lists before the new load.
			Gacha.GachaGlobalValue.SCENE_CHANGE = false;		// シーン移動可能
			Gacha.GachaGlobalValue.NewGlovalList();
			// ガチャユーザーチェック用リスト
			Gacha.GachaGlobalValue.ReleaseCheckList();
			
			// ガチャ用クラス初期化
			modProfile = new ModUserProfile();
			cGacha = new CGacha();
			cUser = new CUser();
			cCloset = new CCloset();
			cRoom = new CRoom();
			modGacha = new ModUserGacha();
			gUser = new List<TblUserGacha>();

			// Uses Info[0].gacha_reward_id to load the reward master that every later step
			// indexes.
			InitRewardInfo(Info);
			
			// All screen building continues in this coroutine because the thumbnails load through
			// callbacks.
			StartCoroutine( StartLoadSprite());
		}
	}
	
	/// <summary>
	/// シーン移動コルーチン
	/// </summary>
	/// <returns>The scene.</returns>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	private IEnumerator ReturnScene(bool flag = true)
	{
		// Waits one frame so the scene change started from Start is not triggered in the same
		// frame.
		yield return null;
		// A false flag comes from the result popup's close when the period has ended; the OK
		// button of this popup leads to the gacha top.
		if(!flag)
		{
			_pop_up.Reset(); 
			_pop_up.SetText ("ガチャの開催期間が過ぎました");
			_pop_up.SetTextAnchor (TextAnchor.MiddleCenter);
			_pop_up.SetHeight (100f);
			
			UIPopupWindow.OpenTemplate (
				UIPopupWindow.Type.OK, "Gacha",
				string.Format ("{0}がありません。\nアイテムを使用して回復しますか？", "Game体力"),
				_pop_up,
				() => {
					AppManager.instance.menu_btn_gacha_top ();
					return true;
				});
		}
		else
		{
			// シーン遷移中は待つ
			while(SceneManager.instance.IsChange)
			{
				yield return null;
			}
			AppManager.instance.menu_btn_gacha_top ();
		}
	}
	
	/// <summary>
	/// ガチャ情報(レアリティごとの出現率等)Load
	/// </summary>
	private void InitRewardInfo(List<CIMstGacha> gacha){
		// Reward rows define the order used by the sprite list, the owned flags and the collection
		// items.
		Gacha.GachaGlobalValue.GACHA_REWARD = DataControllerBase.GetMasterGachaReward(this,"reward_id = " + gacha[0].gacha_reward_id.ToString());
		// One owned flag per reward, all false at first.
		bool[] work = new bool[Gacha.GachaGlobalValue.GACHA_REWARD.Count];
		for(int i = 0; i < Gacha.GachaGlobalValue.GACHA_REWARD.Count;i++)
		{
			work[i] = false;
		}
		// The collection and LoadSprite read GET_GACHA_REWARD[0], so the first array added to the
		// list is the one they use.
		Gacha.GachaGlobalValue.GET_GACHA_REWARD.Add (work);
	}
	
	/// <summary>
	/// スプライト取得タスク
	/// </summary>
	/// <returns>The load sprite.</returns>
	private IEnumerator StartLoadSprite(){
		
		// Local indicator that shadows the UiPop field; it is ended twice at the end of this
		// coroutine.
		UINetworkPopup UiPop = new UINetworkPopup();
		UiPop.OnNetworkConnectionStart();

		if(Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT.Count <= 0)
		{
			int load_num = 0;
			bool load = false;
			
			// Loads one thumbnail at a time: load blocks the next request until the callback
			// clears it and advances load_num.
			while(load_num < Gacha.GachaGlobalValue.GACHA_REWARD.Count){
				
				yield return null;
				if(!load){
					if(load_num < Gacha.GachaGlobalValue.GACHA_REWARD.Count){
						load = true;
						
						string ThumbURL;
						ThumbURL = AssetBundleManager.instance.MakeThumbUrl(Gacha.GachaGlobalValue.GACHA_REWARD[load_num].id, Gacha.GachaGlobalValue.GACHA_REWARD[load_num].type);
						
						LoadAssetBundle.instance.LoadSprite(ThumbURL,(Sprite spr)=>{
							if(spr != null)
							{
								Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT.Add(spr);
							}
							else
							{
								Debug.Log(load_num.ToString() + "番目の画像がありません");
								// A null sprite is still added so list index i keeps matching
								// reward i, which SettingCollection relies on.
								Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT.Add(spr);
							}

							load = false;
							load_num++;
						});
					}
				}
			}
			// Extra wait until every callback has counted in before the list is used.
			while(load_num < Gacha.GachaGlobalValue.GACHA_REWARD.Count)
			{
				yield return null;
			}
		}

		// ユーザー所持状況の取得
		gUser = modGacha.FindAll ("gacha_id = " + Gacha.GachaGlobalValue.GACHA_ID, null, "ASC");
		
		// One entry per reward, all false.
		m_UserItemFlag = new bool[Gacha.GachaGlobalValue.GACHA_REWARD.Count];
		for(int cnt=0; cnt < Gacha.GachaGlobalValue.GACHA_REWARD.Count; cnt++)
		{ 
			m_UserItemFlag[cnt] = false;
		}
		
		// ユーザー所持状況のチェック
		CheckUserItem();

		// コンプリートキャンペーン関連
		if(Gacha.GachaGlobalValue.GACHA_INFO.gacha_bonus_id > 0)
		{
			SettingBonus(Gacha.GachaGlobalValue.GACHA_INFO.gacha_bonus_id);
		}

		// CheckUserItem must run first: SettingCollection and SettingGachaUI both read m_GetNum.
		SettingCollection();

		SettingGachaUI();
		
		UiPop.OnNetworkConnectionEnd();

		// Set by LoadSprite before the effect scene; on return the header is hidden, the flag is
		// cleared so later loads build the normal screen, the menu BGM starts and the result popup
		// opens.
		if(Gacha.GachaGlobalValue.GACHA_RESULT)
		{
			if(_gacha_scene)
			{
				_gacha_scene.SetHeaderEnable(false);
			}
			Gacha.GachaGlobalValue.GACHA_RESULT = false;
			MonoSingleton<Core.Sound.SoundManager>.instance.bgmPlay(BGMID.MENU, 1.0f,false,0.8f);
			ShowGachaResult();
		}
		
		UiPop.OnNetworkConnectionEnd();
	}
	
	/// <summary>
	/// ユーザー所持状況チェック処理
	/// </summary>
	private void CheckUserItem(){
		// Updates the shared owned flags at list index 0 from gUser and the reward list, then
		// reads back the owned count.
		Gacha.GachaGlobalValue.CheckUserItemList(0, gUser, Gacha.GachaGlobalValue.GACHA_REWARD);
		m_GetNum = Gacha.GachaGlobalValue.GetGachaInfo(0);
	}
	
	/// <summary>
	/// コレクション表示処理
	/// </summary>
	private void SettingCollection(){
		
		// The templates are activated first so the copies made by Instantiate start active; both
		// are hidden again at the end.
		testPopUp.gameObject.SetActive(true);
		collectionItem.gameObject.SetActive(true);
		// One section per rarity; index 0 to 2 is cast to RARITY to fetch each section's parent.
		int SCROLL_NUM = 3;
		Transform[] trans = new Transform[SCROLL_NUM];
		for(int rearity_num = 0; rearity_num < SCROLL_NUM; rearity_num++)
		{
			trans[rearity_num] = gachaCollection.GetParentsTransform((RARITY)rearity_num);
		}
		List<CIMstGachaReward> Info = Gacha.GachaGlobalValue.GACHA_REWARD;

		gachaCollection.SettingUI(m_GetNum, Info.Count);
		string List_Name = string.Empty;
		int List_Sence = 0;
		bool get_flg = false;
		bool set_flg = false;
		bool gacha_bonus_flg = false;
		int bonus_id = 0;
		int bonus_type = 0;
		int[] rarity_count = new int[SCROLL_NUM];
		int rearity = 0;
		int reward_type = 0;
		GachaCollectionItem item = null;
		for(int cnt=0; cnt<Info.Count; cnt++)
		{	// アイテム情報取得
			get_flg = false;
			item = Instantiate(collectionItem) as GachaCollectionItem;
			// Converts the 1-based master rarity to a section index. Values other than 1 to 3 fall
			// outside trans and rarity_count.
			rearity = Info[cnt].rarity - 1;
			item.transform.SetParent(trans[rearity]);
			rarity_count[rearity]++;
			// シートセット
			gachaCollection.SetGachaItemList(rearity);
			
			// Any item with a bonus id turns on gacha_bonus_flg for the whole sheet.
			set_flg = CheckBonus(Info[cnt].id, Info[cnt].type, ref bonus_type,ref bonus_id);
			
			if(set_flg)
			{
				gacha_bonus_flg = true;
			}
			
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
			// List_Name and List_Sence are reused across items, so a type GetNameAndSence does not
			// handle keeps the previous item's values.
			GetNameAndSence (Info[cnt].type,Info[cnt].id,ref List_Name,ref List_Sence);

			reward_type = Info[cnt].type;
			// Owned flag and sprite are both read by reward index cnt, matching the order built in
			// InitRewardInfo and StartLoadSprite.
			get_flg = Gacha.GachaGlobalValue.GET_GACHA_REWARD[0][cnt];
			item.SetBonusInfo(bonus_type, bonus_id, List_Name, List_Sence, reward_type, m_rearity_star_num[rearity], get_flg, Info[cnt].id);
			item.ICON_ID = Info[cnt].id.ToString();
			item.SetGachaCollection(Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT[cnt], get_flg, set_flg);
		}
		
		// スクロールさせるかどうか関連
		int list_num = 0;
		// Row count per section rounds up through the +0.99 and the int cast. For example, 5 items
		// give 1.25 + 0.99 = 2.24, so 2 rows; 4 items give 1.99, so 1 row; 0 items give 0.
		float NumCheck = 0;
		for(int i_num = 0; i_num < SCROLL_NUM; i_num++)
		{
			NumCheck = 0;
			NumCheck += (float)rarity_count[i_num] / m_max_collection_width_num + 0.99f;
			list_num += (int)NumCheck;
		}
		for(int cnt=0; cnt < rarity_count.Length; cnt++)
		{	// コレクションで使用していない属性をdeleteする
			// Sections with no items are hidden so they take no space.
			if(rarity_count[cnt] <= 0)
			{	//マスが0
				gachaCollection.NonActiveRarity(cnt);
			}
		}
		
		// For example, sections of 5, 4 and 0 items give 2 + 1 + 0 = 3 rows, which does not
		// scroll.
		if(list_num >= m_show_scroll_num)
		{	// 行が規定値以上だったら
			gachaCollection.SetScroll(true);
		}
		else
		{
			gachaCollection.SetScroll(false);
		}
		
		collectionItem.gameObject.SetActive(false);
		
		// コンプリートボーナスアニメーションのための、ボーナスが存在しているかどうかのチェック関連
		gachaCollection.SetGachaCollection(gacha_bonus_flg);			// ボーナス有無関係なしに必ずコンプリートボーナスリストはセットする
		
		testPopUp.gameObject.SetActive(false);

		// Awake時処理なので、インスペクタ情報反映後、前処理追加
		gachaCollection.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// ボーナス及びボーナス内容情報取得
	/// </summary>
	/// <returns><c>true</c>, if bonus was checked, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="type">Type.</param>
	/// <param name="bonus_id">Bonus_id.</param>
	/// <param name="bonus_type">Bonus_type.</param>
	private bool CheckBonus(int id, int type, ref int bonus_id, ref int bonus_type)
	{
		// Only clothing (1) and furniture (2) are looked up; any other type keeps 0 and returns
		// false. The first ref argument receives the master bonus_id and the second its
		// bonus_type; the lookup expects at least one master row.
		bool has_bonus = false;
		int b_id = 0;
		int b_type = 0;
		List<CIMstClothing> clothInfo;
		List<CIMstFurniture> furInfo;
		switch(type)
		{
		case 1: //clothing
			clothInfo = DataControllerBase.GetMasterClothing(testPopUp, "id = " + id);
			b_id = clothInfo[0].bonus_id;
			b_type = clothInfo[0].bonus_type;
			break;
		case 2: //furniture
			furInfo = DataControllerBase.GetMasterFurniture(testPopUp, "id = " + id);
			b_id = furInfo[0].bonus_id;
			b_type = furInfo[0].bonus_type;
			break;
		}
		bonus_id = b_id;
		bonus_type = b_type;
		// The return value depends only on whether the value written to the first ref argument is
		// non-zero.
		if(bonus_id != 0)
		{	// ボーナスがあるとき
			has_bonus = true;
		}
		return has_bonus;
	}
	
	/// <summary>
	/// ガチャ排出一覧ポップアップ表示処理
	/// </summary>
	public void ShowCollection(){
		// Ignored while a draw or another popup holds the lock, or during multi-touch.
		if(m_TouchFlag)
		{
			return;
		}
		
		if(Input.touchCount > 1)
		{
			return;
		}

		if(_gacha_scene)
		{
			_gacha_scene.SetHeaderEnable(false);
		}
		
		MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);
		// The sheet is activated around OpenTemplate and hidden again at the end. Closing restores
		// the header and clears the lock.
		gachaCollection.gameObject.SetActive (true);
		var nut = UIPopupWindow.OpenTemplate (
			UIPopupWindow.Type.NOBUTTON, "コレクションシート",
			string.Empty,
			gachaCollection,
			() => {
				return true;
			});
		nut.addButton ("閉じる",
		               Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_black,
		               m_no_bonus_height,
		               m_pop_up_button_index,
		               () => {
			m_TouchFlag = false;
			if(_gacha_scene)
			{
				_gacha_scene.SetHeaderEnable(true);
			}
			
			return true;
		});

		// Stored so the story button in the detail popup can close this sheet.
		CollectionPopup = nut;

		gachaCollection.gameObject.SetActive(false);

	}
	
	/// <summary>
	/// ガチャアイテムリスト表示大詳細ポップアップ
	/// </summary>
	public void ShowSpecialReward(GachaCollectionItem item, Sprite spr, int reward_type,string name,int point, int id, int type, int rearity, bool GetFlg, int GachaId){
		if(Input.touchCount > 1)
		{
			return;
		}
		// Remembered so the close button can reset OPEN_DETAILS on this item.
		m_CollectionItem = item;
		MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);
		_reward_details.gameObject.SetActive(true);
		// ポップアップに情報設定
		_reward_details.SetImage(spr, null, rearity);
		_reward_details.SetText(name,point,string.Empty);
		string title = string.Empty;
		float height;
		// Title by reward type: 1 avatar, 2 interior, anything else the generic item title.
		if(reward_type == 1)
		{
			title = "アバター詳細";
		}
		else if(reward_type == 2)
		{
			title = "インテリア詳細";
		}
		else
		{
			title = "アイテム詳細";
		}
		
		// id is the bonus id: 0 gives the 200 height, anything else 550.
		if(id == (int ) BONUS.NONE)
		{
			height = m_no_bonus_height;
		}
		else
		{
			height = m_have_bonus_height;
		}
		_reward_details.SetHeight(height, id);
		
		var nut = UIPopupWindow.OpenTemplate (
			UIPopupWindow.Type.NOBUTTON, title,
			string.Empty,
			_reward_details,
			() => {
				return true;
			});
		
		nut.addButton ("閉じる",
		               Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_black,
		               m_no_bonus_height,
		               m_pop_up_button_index,
		               () => {
			
			m_CollectionItem.OPEN_DETAILS = false;
			return true;
		}
		);

		// Episode source: a present (22) is mapped through CheckSetEpisode; an episode reward (4)
		// uses its own id. Any other type gets no story button.
		int EpisodeId = 0;
		if(reward_type == 22)
		{	// プレゼントかどうか判定
			EpisodeId = CheckSetEpisode(GachaId);
		}
		if(reward_type == 4)
		{
			EpisodeId = GachaId;
		}
		if(EpisodeId != 0)
		{
			// The story button appears only for owned items.
			if(GetFlg)
			{
				nut.addOKButton("ストーリーを\n読む", m_no_bonus_height, m_pop_up_button_index,
		               () => {
						// Starts the episode with the gacha scene as its return.
						// OPEN_COLLECTION_SHEET makes SettingGachaUI reopen the collection on
						// return through WaitEndSceneEffect.
						MonoSingleton<EpisodeManager>.instance.StartAlbum(EpisodeId, SceneList.eScene._Gacha,0,true);
						nut.Close();
						Gacha.GachaGlobalValue.OPEN_COLLECTION_SHEET = true;
						if(CollectionPopup != null)
						{
							CollectionPopup.Close();
						}
						
						return true;
					}
				);
			}
		}
		
		_reward_details.gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps a present id to its episode id; callers treat 0 as no episode.
	/// </summary>
	private int CheckSetEpisode(int PresentId)
	{
		CGacha eda = new CGacha();
		
		var EpisodeId = eda.CheckGetEpisodeIdFromPresent(PresentId);
		Debug.Log("PresentId : "+PresentId);
		Debug.Log("CheckSetEpisode : "+EpisodeId);
		return EpisodeId;
	}

	#region ガチャ結果出力処理
	/// <summary>
	/// ガチャ結果表示のポップアップ処理
	/// </summary>
	private void ShowGachaResult(){
		
		// ガチャ結果表示
		if(Gacha.GachaGlobalValue.GACHA_ITEMS.Count <= 0)
		{
			// Nothing to show without draw results.
			return;
		}
		// Keeps the lock until the close button, so the screen buttons stay inert while the result
		// is open.
		m_TouchFlag = true;
		gachaResult.gameObject.SetActive(true);
		testPopUp.gameObject.SetActive(true);
		// 結果表示用
		Transform trans = gachaResult.ITEM_TRANSFORM;
		
		// Result count chooses the row in m_prise_size and m_prise_pos, so it must be 1 to 5.
		int get_max = Gacha.GachaGlobalValue.GACHA_ITEMS.Count;
		int num_max = 0;
		int[] full_count = new int[2];
		int[] full_count_max = new int[2];
		int layout_idx = get_max - 1;
		bool flag_avater = false;
		bool flag_interia = false;
		
		if(layout_idx < 0)
		{
			layout_idx = 0;
		}
		string Name = string.Empty;
		int sence = 0;
		
		// 座標計算
		float size = m_prise_size[layout_idx];
		
		// Starts null; C# string concatenation treats null as empty, so ids 10 and 12 become
		// ",10,12", which is handed to the closet.
		string Cloth = null;
		int num_max1 = 0;
		// Avatar results whose clothing group_id is 51 or more are counted from the FindById
		// callback.
		int MaleCount = 0;
		// m = clothing, w = furniture, d = episode (or a present with an episode), v = voice. Each
		// first occurrence adds one to AlbumCount, so it counts distinct kinds.
		bool mFire = false;
		bool wFire = false;
		bool dFire = false;
		bool vFire = false;
		int EpisodeId = 0;
		int VoiceId = 0;
		int AlbumCount = 0;
		int missionCount = 0;
		// 結果出力スクロール生成
		for(int cnt=0; cnt<get_max; cnt++)
		{	// ガチャ結果分繰り返し
			num_max = 0;
			GetNameAndSence (Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].type,Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].id,ref Name,ref sence);
			// Updates capacity warnings and the shared box counts per result, in result order.
			CheckBoxFull(Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].type ,ref flag_avater,ref flag_interia ,ref full_count,ref full_count_max);
			GachaElement item = Instantiate(testPopUp) as GachaElement;
			item.transform.SetParent(trans );
			// Scales x and y by the layout size; z scale is 0.
			item.transform.localScale = new Vector3(size,size,0);
			item.transform.localPosition = m_prise_pos[layout_idx, cnt];
			// Details come from GACHA_RESULT_ITEM, filled by LoadSprite in the same order as
			// GACHA_ITEMS.
			if(Name != string.Empty && cnt < Gacha.GachaGlobalValue.GACHA_RESULT_ITEM.Count)
			{
				item.SetInfo(Gacha.GachaGlobalValue.GACHA_RESULT_ITEM[cnt].sprite, Name, sence);
			}
			// フレームのレアリティ処理
			for(; num_max<Gacha.GachaGlobalValue.GACHA_RESULT_ITEM[cnt].rarity; num_max++)	// 金をだす
			{	// 排出状況
				// The first rarity frames get sprite 0 and the rest, up to the element's frame
				// count, get sprite 1. For example, a star count of 3 with 5 frames gives frames
				// 0-2 sprite 0 and frames 3-4 sprite 1.
				item.SetRearity(num_max, _rearity_sprite[0]);
			}
			for(; num_max<item.GetRearityNum(); num_max++)	// 銀をだす
			{	// 後半はすべて銀にする
				item.SetRearity(num_max, _rearity_sprite[1]);
			}
			if(Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].type == 1)		// アバターの数を調べる
			{
				Cloth += "," + Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].id.ToString();
				num_max1++;
				
				cCloset.FindById(this, Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].id,(CIUserClothing result) => 
				                 {
					if(result.group_id >= 51)
					{
						MaleCount++;
					}
				});
			}
			
			// A single result with a negative sence (no sense value, see GetNameAndSence) is moved
			// down 20 units.
			if(get_max == 1 && sence < 0)
			{	// 説を下げて表示する必要がなかったので
				item.transform.localPosition = item.transform.localPosition - new Vector3(0,20,0);
			}

			if(Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].type == 2)
			{
				if(wFire == false)
				{
					AlbumCount++;
				}
				wFire = true;
			}
			if(Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].type == 1)
			{
				if(mFire == false)
				{
					AlbumCount++;
				}
				mFire = true;
			}

			if(Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].type == 4)
			{
				if(dFire == false)
				{
					AlbumCount++;
				}
				dFire = true;
				// With several episodes, the last one in result order is kept.
				EpisodeId = Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].id;
				missionCount++;
			}
			if(Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].type == 22)	// プレゼントかどうか判定
			{
				// A present counts as an episode only when it maps to a non-zero episode id.
				int presentEpisodeId = CheckSetEpisode(Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].id);
				if(presentEpisodeId != 0)
				{
					EpisodeId = presentEpisodeId;
					if(dFire == false)
					{
						AlbumCount++;
					}
					dFire = true;
					missionCount++;
				}
			}
			
			if(Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].type == 3)
			{
				if(vFire == false)
				{
					AlbumCount++;
				}
				vFire = true;
				VoiceId = Gacha.GachaGlobalValue.GACHA_ITEMS[cnt].id;
			}
		}
		bool MaleFlg = false;
		// Male mode only when every avatar result was counted male.
		if(MaleCount > 0 && num_max1 == MaleCount)
		{	// すべてがmaleな時
			MaleFlg = true;
		}
		
		bool space = false;
		// Either box over capacity switches the result layout to leave space for the warning text.
		if(flag_avater || flag_interia)
		{	// 制限ありだったとき
			space = true;
		}
		
		gachaResult.SetGachaResult( get_max, m_max_width_num, space, missionCount);
		// 結果画面に数制限ワーニング処理用のテキスト入れる
		gachaResult.AddBoxFullText(flag_avater, flag_interia, full_count, full_count_max, missionCount);
		
		var nut = UIPopupWindow.OpenTemplate(
			UIPopupWindow.Type.NOBUTTON, "ガチャ結果",
			string.Empty,
			gachaResult,
			() => {
				return true;
			});

		// Dims the screen behind the result popup.
		nut.Mask.color = new Color(0f, 0f, 0f, Drasavio.Mathematics.GetDecimal(m_mask_alpha));

		nut.addButton ("閉じる",
		               Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_black,
		               m_no_bonus_height,
		               m_pop_up_button_index,
		               () => {
			
			// In period: unlock, restore the header and clear the draw lists. Out of period: leave
			// through ReturnScene(false).
			if(!m_DateFlag)
			{
				m_TouchFlag = false;
				if(_gacha_scene)
				{
					_gacha_scene.SetHeaderEnable(true);
				}
				// ガチャユーザーチェック用リスト
				ReleaseGachaItemList();
			}
			else
			{
				StartCoroutine(ReturnScene(false));
			}

			return true;
		}
		);

		// The wear/place button and the story or album button share this slot index, which is 3
		// for one kind of item and 2 when there is more than one.
		int ButtonIndex = 3;
		if(AlbumCount > 1)
		{
			ButtonIndex--;
		}
		// Clothing takes priority: with both clothing and furniture, only the wear button is
		// added.
		if(mFire)
		{ 
			nut.addButton ("さっそく\n着る",
		               Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red,
		               m_no_bonus_height,
		               ButtonIndex,
		               () => {
					// The comma-joined avatar ids and the male flag (1 or 0) are stored in CHash
					// before the closet opens.
					if(Cloth != null)
					{
				        CHash.Add(chash_key.CLOSET_HASH_KEY_SET_AVATAR, Cloth);
						
						if(MaleFlg)
						{	// 着るものは男の子
							CHash.Add(chash_key.CLOSET_START_MALE_AVATAR, 1);
						}
						else
						{
							CHash.Add(chash_key.CLOSET_START_MALE_AVATAR, 0);
						}
					}
						
			        AppManager.instance.menu_btn_closet();
					ReleaseGachaItemList();
					return true;
				}
			);
		}
		else if (wFire)
		{
			nut.addButton ("さっそく\n置く",
		               Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red,
		               m_no_bonus_height,
		               ButtonIndex,
		               () => {
						AppManager.instance.menu_btn_room();
						ReleaseGachaItemList();
						return true;
				}
	        );
		}

		// One episode opens its story directly; two or more reopen the collection sheet so the
		// player can pick one. A voice album button is added only when no story button applies.
		if(dFire && EpisodeId != 0)
		{
			if(missionCount == 1)
			{
				nut.addOKButton("ストーリーを\n読む", m_no_bonus_height, ButtonIndex,
		               () => {
						ReleaseGachaItemList();
						MonoSingleton<EpisodeManager>.instance.StartAlbum(EpisodeId, SceneList.eScene._Gacha,0,true);
						nut.Close();
						Gacha.GachaGlobalValue.OPEN_COLLECTION_SHEET = true;
						
						return true;
					}
				);
			}
			else if(missionCount >= 2)
			{
				nut.addOKButton("ストーリーを\n読む", m_no_bonus_height, ButtonIndex,
		              () => {
						ReleaseGachaItemList();
						
						nut.Close();
						m_TouchFlag = false;
						ShowCollection();
						
						return true;
					}
				);
			}

		}
		else if(vFire)
		{

			nut.addOKButton("アルバムへ", m_no_bonus_height, ButtonIndex,
		              () => {
						ReleaseGachaItemList();


						nut.Close();


						AppManager.instance.menu_btn_album();
						
						// Any previous GACHA_TO_ALBUM_VOICE parameter is removed before the
						// voice's character id is added for the album scene.
						List<CIMstVoice> voiceMaster = DataControllerBase.GetMasterVoice(this,"id = "+(VoiceId).ToString());
						if(voiceMaster.Count != 0 )
						{
							SceneManager.instance.PopChangeSceneParam("GACHA_TO_ALBUM_VOICE");
							SceneManager.instance.AddChangeSceneParam("GACHA_TO_ALBUM_VOICE", voiceMaster[0].character_id);
						}
						
						return true;
					}
				);
		}
		
		// ガチャ結果表示のためデイリーミッション確認表示まで待つ→ミッションの内容から、ミッションタイプを決定する
		StartCoroutine(DailyMissionManager.instance.WaitOpenClearPopup(DailyMissionManager.instance.DefaultWaitTime,()=>
		{
					// The mission type follows the result count: one result is a single draw, more
					// is a multi draw.
					DailyMissionManager.instance.CheckUserMissionComplete(GetMissionType(get_max), 
					                                                      (bool res)=> 
					                                                      {
				if(res)
				{
					UIPopupWindow.OpenTemplate (
								UIPopupWindow.Type.OK, "デイリーミッションクリア!","報酬はメッセージボックスで、お受け取りください。");
				}
			});
		}));
		
		// Templates are hidden after cloning so only the copies show in the popup.
		this.testPopUp.gameObject.SetActive (false);
		gachaResult.gameObject.SetActive (false);
	}

	/// <summary>
	/// Index 0 tracks clothing and 1 furniture. full_count_max counts results of that kind;
	/// full_count counts those that arrived when the box was already at capacity. For example, with
	/// capacity 100 and closet_num 99, two clothing results give full_count[0] = 1 and
	/// full_count_max[0] = 2, and closet_num ends at 101.
	/// </summary>
	private void CheckBoxFull(int type, ref bool avater,ref bool interia, ref int[] full_count, ref int[] full_count_max)
	{
		switch(type)
		{
		case 1:
			full_count_max[0]++;
			if(Gacha.GachaGlobalValue.closet_num >= modProfile.ClothingBox)
			{
				avater = true;
				full_count[0]++;
			}
			Gacha.GachaGlobalValue.closet_num++;
			break;
		case 2:
			full_count_max[1]++;
			if(Gacha.GachaGlobalValue.avater_num >= modProfile.FurnitureBox)
			{
				interia = true;
				full_count[1]++;
			}
			// avater_num holds the furniture count set from countAllFurnitures in StartGacha.
			Gacha.GachaGlobalValue.avater_num++;
			break;
		}
	}
	
	/// <summary>
	/// Fills name and sense by reward type. Types without a sense value set sence to -1, and
	/// unhandled types leave both ref values unchanged. Each lookup expects at least one master
	/// row.
	/// </summary>
	private void GetNameAndSence(int type, int id, ref string name, ref int sence)
	{
		switch(type)
		{
		case 1:
			List<CIMstClothing> clothInfo = DataControllerBase.GetMasterClothing(testPopUp, "id = " + id);
			name = clothInfo[0].name;
			sence = clothInfo[0].sense;
			
			break;
		case 2:
			List<CIMstFurniture> furInfo = DataControllerBase.GetMasterFurniture(testPopUp, "id = " + id);
			name = furInfo[0].name;
			sence = furInfo[0].sense;
			break;
		case 22:
			
			List<CIMstPresent> Info = DataControllerBase.GetMasterPresent(testPopUp, "present_id = " + id);
			
			name = Info[0].present_name;
			sence = -1;
			break;
		case 3:
			List<CIMstVoice> voiceMaster = DataControllerBase.GetMasterVoice(this,"id = "+(id).ToString());
			name = voiceMaster[0].name;
			sence = -1;
			break;
		case 4:
			List<CIMstEpisode> EpisodeMaster = DataControllerBase.GetMasterEpisode("id = "+(id).ToString());
			name = EpisodeMaster[0].name;
			sence = -1;
			break;
		case 6:
			name = AssetBundleManager.instance.GetItemName(id,(int)REWARD_TYPE.JEVEL);
			sence = -1;
			break;
		}
	}


	
	#endregion ガチャ結果出力処理
	
	#region ガチャメインUI関連
	/// <summary>
	/// ガチャメインUI設定
	/// </summary>
	private void SettingGachaUI(){
		
		// 情報取得
		CIMstGacha info = Gacha.GachaGlobalValue.GACHA_INFO;
		// ガチャ関係表示
		LoadAssetBundle.instance.LoadSprite(info.main_image_name,
		                                    (Sprite sprite) =>{
			// The panel is set only when the image loaded, but the screen effect is ended either
			// way.
			if(sprite != null){
				_gacha_ui_manager.SetPanel(sprite,info.background_color,info.pattern_color);
			}
			SceneManager.instance.EndScreenEffect();
			// Set by a story button before the episode started; the collection sheet reopens once
			// the black screen is gone.
			if(Gacha.GachaGlobalValue.OPEN_COLLECTION_SHEET)
			{
				StartCoroutine(WaitEndSceneEffect());
			}
		});
		
		int count = 0;
		// count is filled only in the NORMAL branch of CheckGachaState; otherwise it stays 0.
		GachaUIManager.BUTTON_STATE state = CheckGachaState(info, ref count);
		
		// コンプリートリストの押せる状態取得
		bool CompState = false;
		if(info.gacha_bonus_id > 0)
		{
			CompState = true;
		}
		
		// リボン表示更新
		_gacha_ui_manager.SetRibbon(m_GetNum, Gacha.GachaGlobalValue.GACHA_REWARD.Count);
		
		// 状態セット
		_gacha_ui_manager.SetGachaButton(state, CompState);
		
		// スプライト設定
		Sprite sprite_money = null;
		// Currency 1 uses the star icon and 2 the jewel icon; any other value leaves the sprite
		// null.
		if(info.money_type == 1)
		{
			sprite_money = Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_common)[(int)Core.Atlas.AtlasTable._Common.ecommon.common_icon_star];
		}
		else if(info.money_type == 2)
		{
			sprite_money = Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_common)[(int)Core.Atlas.AtlasTable._Common.ecommon.common_icon_jewel];
		}
		
		switch(state)
		{
		case GachaUIManager.BUTTON_STATE.FIRST:	// 初回
			// Sets both buttons, indexes 0 and 1 cast to BUTTON.
			for(int i = 0; i < 2; i++)
			{            
				_gacha_ui_manager.SetButtonInfo(state, (GachaUIManager.BUTTON)i, sprite_money, info.cost, count, info.first_cost);
			}
			break;
		case GachaUIManager.BUTTON_STATE.NORMAL: // 通常
			
			// With duplicate 0, count is the number of unowned rewards capped at count_max. For
			// example, 10 rewards with 7 owned and count_max 10 give a plural button for 3 draws;
			// one left shows only the single button.
			if(info.duplicate == 0)
			{	// 重複ガチャが可能な場合(カウントマックスまでガチャってことになっている可能性大。最後一つだけとれないかも)
				if(count <= 1)
				{
					_gacha_ui_manager.SetOneButtonInfo(sprite_money, info.cost);
				}
				else
				{
					_gacha_ui_manager.SetButtonInfo(state, GachaUIManager.BUTTON.ONE_BUTTON,  sprite_money, info.cost,1, info.first_cost);
					_gacha_ui_manager.SetButtonInfo(state,  GachaUIManager.BUTTON.PRUAL_BUTTON, sprite_money, info.cost,count, info.first_cost);
				}
			}
			else
			{
				// With duplicate non-zero, the plural button uses count_max directly.
				if(info.count_max == 1)
				{
					_gacha_ui_manager.SetOneButtonInfo(sprite_money, info.cost);
				}
				else
				{	// 複数抽選可能かチェック
					_gacha_ui_manager.SetButtonInfo(state, GachaUIManager.BUTTON.ONE_BUTTON,  sprite_money, info.cost,1, info.first_cost);
					_gacha_ui_manager.SetButtonInfo(state,  GachaUIManager.BUTTON.PRUAL_BUTTON, sprite_money, info.cost,info.count_max, info.first_cost);
				}
			}
			break;
		case GachaUIManager.BUTTON_STATE.COMPLETE:	// コンプリート
			for(int i = 0; i < 2; i++)
			{            
				_gacha_ui_manager.SetButtonInfo(state, (GachaUIManager.BUTTON)i, sprite_money, info.cost, count, info.first_cost);
			}
			break;
		}
		
		
	}
	
	/// <summary>
	/// Waits until the scene black overlay is gone, then clears the flag and opens the collection
	/// sheet.
	/// </summary>
	private IEnumerator WaitEndSceneEffect()
	{
		while(SceneManager.instance.SceneBlack.activeSelf)
		{
			yield return null;
		}
		Gacha.GachaGlobalValue.OPEN_COLLECTION_SHEET = false;
		ShowCollection();
	}
	
	/// <summary>
	/// ガチャ状態チェック処理
	/// </summary>
	/// <returns>The gacha state.</returns>
	/// <param name="info">Info.</param>
	private GachaUIManager.BUTTON_STATE CheckGachaState(CIMstGacha info, ref int count){
		
		// FIRST only for a one-time gacha (first_flag 1) with no history row for this id. COMPLETE
		// when all rewards are owned and duplicate is 0. Everything else is NORMAL with a draw
		// count.
		GachaUIManager.BUTTON_STATE state = GachaUIManager.BUTTON_STATE.NORMAL;
		
		bool first_flag = true;
		
		if(info.first_flag == 1)
		{	// 1回だけ引けるガチャ
			for(int cnt = 0; cnt < gUser.Count; cnt++)
			{
				if( gUser[cnt].gacha_id == Gacha.GachaGlobalValue.GACHA_ID)
				{
					first_flag = false;		// 既に引いていた時
					break;
				}
			}
		}
		else
		{	// 通常ガチャのとき
			first_flag = false;
		}
		// ガチャの状態を判定する
		if(first_flag)
		{	// 初回ガチャ
			state = GachaUIManager.BUTTON_STATE.FIRST;
		}
		else
		{
			if(m_GetNum >= Gacha.GachaGlobalValue.GACHA_REWARD.Count && info.duplicate == 0)
			{	// 100%とった
				state = GachaUIManager.BUTTON_STATE.COMPLETE;
			}
			else
			{
				// Remaining unowned rewards, capped at count_max.
				count = Gacha.GachaGlobalValue.GACHA_REWARD.Count - m_GetNum;
				if(count > info.count_max)
				{
					count = info.count_max;
				}
				
				state = GachaUIManager.BUTTON_STATE.NORMAL;		// 通常ガチャ
			}
		}
		
		
		return state;
	}
	
	/// <summary>
	/// ガチャ開始ボタンボタン
	/// </summary>
	/// <param name="num">Number.</param>
	public void StartGacha(int num){
		// Same guards as the other buttons. The lock stays set until a cancel, an error scene
		// change or the result close.
		if(m_TouchFlag)
		{
			return;
		}

		if(Input.touchCount > 1)
		{
			return;
		}
		
		if(_gacha_scene)
		{
			_gacha_scene.SetHeaderEnable(false);
		}

		m_TouchFlag = true;
		MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);
		// 所持数チェック用
		cUser.getUserProfile(this,(CIUserProfile prof)=>{
			int total = 0;
			int cost = 0;
			// Currency 1 compares against money, currency 2 against free plus paid stones; any
			// other type leaves total 0.
			if(Gacha.GachaGlobalValue.GACHA_INFO.money_type == 1)
			{
				total = prof.money;
			}
			else if(Gacha.GachaGlobalValue.GACHA_INFO.money_type == 2)
			{
				total = prof.free_stone + prof.paid_stone;
			}
			
			// first_cost applies only to a one-time gacha while no reward is owned. Otherwise the
			// cost is per draw, so a cost of 300 for 10 draws gives 3000.
			if(Gacha.GachaGlobalValue.GACHA_INFO.first_flag == 1)
			{
				if(m_GetNum <= 0)
				{	// 初回ガチャ
					cost = Gacha.GachaGlobalValue.GACHA_INFO.first_cost;
				}
				else
				{
					cost = Gacha.GachaGlobalValue.GACHA_INFO.cost * num;
				}
			}
			else
			{	// 初重複ガチャ
				cost = Gacha.GachaGlobalValue.GACHA_INFO.cost * num;
			}
			
			// 算出結果チェック
			if(cost <= total)
			{	// 引ける場合
				// Box counts are refreshed into GachaGlobalValue for CheckBoxFull when the result
				// is shown.
				cCloset.countCloset(this, 0, 0,(int closet) =>
				                    {
					Gacha.GachaGlobalValue.closet_num = closet;
	
				});
				
				cRoom.countAllFurnitures(this,(int room)=>
				                         {
					Gacha.GachaGlobalValue.avater_num = room;
				});
				
				// The draw request is sent only from inside this callback, after the mission count
				// for the matching mission type is recorded.
				DailyMissionManager.instance.SetPrevUserMissionCount(GetMissionType(num), ()=> {
					cGacha.getGachaResult(this, Gacha.GachaGlobalValue.GACHA_ID, num,(List<CIUserGacha> result)=>
					                    {
						
						UiPop.OnNetworkConnectionStart();
						
						if(result != null)
						{
							m_TouchFlag = true;
							Gacha.GachaGlobalValue.GACHA_ITEM = num;
							// 結果格納
							for(int cnt=0; cnt < result.Count; cnt++)
							{
								// Results are appended to GACHA_ITEMS, which ReleaseGachaItemList
								// empties after each result or exit.
								Gacha.GachaGlobalValue.GACHA_ITEMS.Add(result[cnt]);
							}
							
							// スプライト格納
							if(Gacha.GachaGlobalValue.GACHA_ITEMS.Count != 0)
							{
								StartCoroutine(LoadSprite());
							}
						}
						else
						{
							// A null result is treated as a communication error and the OK button
							// sends the player back to the title scene.
							UiPop.OnNetworkConnectionEnd();
							// 通信エラーポップアップ表示
							UICommonButton.ButtonAction ok_act = () => {
								SceneManager.instance.ChangeScene(
									SceneList.eScene._Title,
									Core.Scene.ChangeSceneManager.eChangeType.Fade,
									SceneManager.ChangeType.ALLDestory, true, 0);
								return true;
							};
							
							UIPopupWindow.OpenTemplate (
								UIPopupWindow.Type.OK, "通信エラー",
								"通信エラーが発生しました。\nタイトルに戻ります。",
								null,
								ok_act);						
						}
						
					});
				});
			}
			else
			{
				// The no-money object is active only while the popup is opened.
				_no_money_popup.gameObject.SetActive(true);
				if(Gacha.GachaGlobalValue.GACHA_INFO.money_type == 1)
				{
					var nut = UIPopupWindow.OpenTemplate (
						UIPopupWindow.Type.NOBUTTON, "ガチャ",
						"所持スターが足りません。",
						null,
						() => {
							return true;
						});

					nut.addButton ("キャンセル",
					               Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_blue,
					               m_no_bonus_height,
					               1,
					               () => {
						// Cancel unlocks the screen; the star button leaves for the game instead.
						m_TouchFlag = false;
						if(_gacha_scene)
						{
							_gacha_scene.SetHeaderEnable(true);
						}

						return true;
					});
					nut.addButton ("スターを\nあつめる",
					               Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red,
					               m_no_bonus_height,
					               1,
					               () => {
						AppManager.instance.menu_btn_game();
						return true;
					});
				}
				else if(Gacha.GachaGlobalValue.GACHA_INFO.money_type == 2)
				{
					UIPopupWindow.OpenTemplate (
						UIPopupWindow.Type.CANCEL_OK, "ガチャ",
						"ジュエルが不足しています。\nショップでジュエルを購入しますか？",
						null,
						() => {
							// OK leaves for the jewel shop; cancel unlocks and restores the
							// header.
							AppManager.instance.menu_btn_shop_jevel();
							return true;
						},
						() => {
							m_TouchFlag = false;
							if(_gacha_scene)
							{
								_gacha_scene.SetHeaderEnable(true);
							}
							
							return true;
						});
				}

				_no_money_popup.gameObject.SetActive(false);
			}
		});
	}
	
	/// <summary>
	/// Currency type and draw count pick the mission type: count 1 or less is a single draw. Any
	/// other currency returns NONE.
	/// </summary>
	private MISSION_TYPE GetMissionType(int gacha_count)
	{
		MISSION_TYPE missionType = MISSION_TYPE.NONE;
		
		if(Gacha.GachaGlobalValue.GACHA_INFO.money_type == 1)
		{
			if(gacha_count <= 1)
			{	// 星ガチャ一回
				missionType = MISSION_TYPE.GACHA_MISSION_ONCE_STAR;
			}
			else
			{
				missionType = MISSION_TYPE.GACHA_MISSION_COUNT_MAX_STAR;
			}
		}
		else if(Gacha.GachaGlobalValue.GACHA_INFO.money_type == 2)
		{
			if(gacha_count <= 1)
			{	// 宝石ガチャ一回
				missionType = MISSION_TYPE.GACHA_MISSION_ONCE_JEWEL;
			}
			else
			{
				missionType = MISSION_TYPE.GACHA_MISSION_COUNT_MAX_JEWEL;
			}
		}
		
		return missionType;
	}

	/// <summary>
	/// スプライトを読み込んで、開始処理
	/// </summary>
	/// <returns>The sprite.</returns>
	private IEnumerator LoadSprite(){
		// Loads result thumbnails one at a time, like StartLoadSprite, so each callback's load_num
		// matches its item.
		int load_num = 0;
		int max_load_num = Gacha.GachaGlobalValue.GACHA_ITEMS.Count;
		bool load = false;
		// Starts at 1 and rises to the highest rarity drawn; it picks the effect colour below.
		Gacha.GachaGlobalValue.GAHCA_RARITY = 1;
		while(load_num < max_load_num){
			
			yield return null;
			if(!load){
				if(load_num < max_load_num){
					load = true;
					
					string ThumbURL;
					ThumbURL = AssetBundleManager.instance.MakeThumbUrl(Gacha.GachaGlobalValue.GACHA_ITEMS[load_num].id, Gacha.GachaGlobalValue.GACHA_ITEMS[load_num].type);
					
					
					LoadAssetBundle.instance.LoadSprite(ThumbURL,
					                                    (Sprite sprite) =>{

						// The owned flag is taken from the first reward with the same id and stays
						// false if no reward matches.
						bool setFlg = false;
						int ResultMaster = 0;
						for(ResultMaster = 0; ResultMaster< Gacha.GachaGlobalValue.GACHA_REWARD.Count; ResultMaster++)
						{	// 結果が既読かどうか判定するループ
							if( Gacha.GachaGlobalValue.GACHA_ITEMS[load_num].id == Gacha.GachaGlobalValue.GACHA_REWARD[ResultMaster].id)
							{	// 既存IDが入っていたら
								setFlg = Gacha.GachaGlobalValue.GET_GACHA_REWARD[0][ResultMaster];
								break;
							}
						}
						
						Gacha.GachaGlobalValue.GachaResultItem result = new Gacha.GachaGlobalValue.GachaResultItem(
							sprite,
							setFlg,
							m_rearity_star_num[Gacha.GachaGlobalValue.GACHA_ITEMS[load_num].rarity - 1]);
						
						Gacha.GachaGlobalValue.GACHA_RESULT_ITEM.Add(result);
						
						if(Gacha.GachaGlobalValue.GAHCA_RARITY < Gacha.GachaGlobalValue.GACHA_ITEMS[load_num].rarity)
						{
							Gacha.GachaGlobalValue.GAHCA_RARITY = Gacha.GachaGlobalValue.GACHA_ITEMS[load_num].rarity;
						}
						load_num++;	// 素材読み込んだ数
						load = false;
					});
				}
			}
		}
		// 排出レアリティから該当色を割り出す
		Color c = m_color_daia[Gacha.GachaGlobalValue.GAHCA_RARITY-1];
		// Alpha is fixed at 1; the colour components pass through GetDecimal.
		Gacha.GachaGlobalValue.gacha_daia_color = new Color(Drasavio.Mathematics.GetDecimal(c.r),Drasavio.Mathematics.GetDecimal(c.g),Drasavio.Mathematics.GetDecimal(c.b),1f);

		// ガチャエフェクト描画用スプライト決定.
		int count = 0;
		// Five effect sprites are chosen from reward indexes.
		int max = 5;
		int sprite_number = 0;
		int[] number = new int[max];
		max_load_num = Gacha.GachaGlobalValue.GACHA_REWARD.Count;
		for(int cnt = 0; cnt < max; cnt++)
		{
			number[cnt] = -1;	// 規定値
		}
		bool reload = false;
		bool decided = false;
		// Random.Range with int bounds excludes the upper bound, giving 0 to reward count - 1. A
		// repeat is rejected only while count is below the reward count, so with 3 rewards the
		// first three picks differ and picks four and five may repeat.
		while(count < max)
		{
			decided = false;
			while(!decided)
			{
				reload = false;
				sprite_number = UnityEngine.Random.Range(0, max_load_num);
				for(int cnt = 0; cnt < max; cnt++)
				{
					if(sprite_number == number[cnt] && count < max_load_num)
					{	// 同値が含まれていた場合は作り直し
						reload = true;
						break;
					}
				}
				if(reload == false)
				{
					number[count] = sprite_number;
					// GACHA_EFFECT_SPRITE_NUMBER needs at least five slots.
					Gacha.GachaGlobalValue.GACHA_EFFECT_SPRITE_NUMBER[count] = sprite_number;
					decided = true;
					count++;
				}
			}			
		}
		
		// 値設定完了に伴い、画面遷移処理
		SceneManager.instance.ChangeScene(
			SceneList.eScene._Gacha_Effect,
			Core.Scene.ChangeSceneManager.eChangeType.Fade,
			SceneManager.ChangeType.ALLDestory, true, 0);
		
		// The global menu is destroyed for the effect scene, then GACHA_RESULT is set so the next
		// Start on this scene shows the results.
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
		
		// エフェクト演出用フラグ
		Gacha.GachaGlobalValue.GACHA_RESULT = true;
		
	}
	
	#endregion ガチャメインUI関連
	
	#region コンプリートキャンペーン処理
	/// <summary>
	/// ボーナス報酬表示処理
	/// </summary>
	private void SettingBonus(int bonus_id)
	{
		// Both objects are active while the bonus items are built; SetBonusTexture hides them when
		// its loads finish.
		gachaBonus.gameObject.SetActive(true);
		gachaBonusItem.gameObject.SetActive(true);
		// The history row count for this gacha is compared with each bonus's required count.
		int user_count = gUser.Count;
		List<CIMstGachaBonus> gachaBonusInfo = DataControllerBase.GetMasterGachaBonus(this, "bonus_id = " + bonus_id.ToString());
		for(int cnt=0; cnt < gachaBonusInfo.Count; cnt++)
		{
			// The loop index becomes the bonus group id passed to gachaBonus.AddItem.
			AddBonusItem(gachaBonusInfo[cnt], cnt, user_count);
		}
		gachaBonus.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// ガチャコンプリートのアイテム取得
	/// </summary>
	private void AddBonusItem(CIMstGachaBonus bonus, int id, int user_count)
	{
		gachaBonus.AddBonusText(bonus.count);
		// One slot per required count; every slot gets the same present via GetReward. Earned when
		// user_count ≥ count, so 6 rows against a count of 5 marks it earned.
		int need_count = bonus.count;	// 必要回数
		string[] sprite = new string[need_count];
		string[] info = new string[need_count];
		
		bool get_flag = false;
		if(user_count >= bonus.count)
		{
			get_flag = true;
		}
		
		for(int cnt=0; cnt< bonus.count; cnt++)
		{
			sprite[cnt] = string.Empty;
			info[cnt] = string.Empty;
			GetReward(bonus.present_id, ref sprite[cnt], ref info[cnt]);
		}
		StartCoroutine(SetBonusTexture(need_count, sprite, info, get_flag, id));
	}
	
	/// <summary>
	/// ボーナス報酬テクスチャセット
	/// </summary>
	/// <returns>The bonus texture.</returns>
	/// <param name="spr_id">Spr identifier.</param>
	/// <param name="Info">Info.</param>
	/// <param name="get_flag">If set to <c>true</c> get_flag.</param>
	private IEnumerator SetBonusTexture(int list_num, string[] spr_id, string[] info, bool get_flag, int id)
	{
		// 事前一覧作成
		int load_count = 0;
		// One item copy is made and filled for each loaded sprite that has text.
		GachaBonusItem item = Instantiate(gachaBonusItem) as GachaBonusItem;
		for(int i = 0; i <list_num; i++)
		{
			LoadAssetBundle.instance.LoadSprite(spr_id[load_count],
			                                    (Sprite sprite) =>{
				if(sprite != null && info[load_count] != string.Empty)
				{
				 	item.SetGachaBonus(sprite, get_flag, info[load_count]);
					
					gachaBonus.AddItem(item.gameObject, id);
				}
				load_count++;
			});
		}
		// Waits until every load callback has counted in before finishing the list.
		while(load_count < list_num)
		{
			yield return null;
		}
		
		gachaBonusItem.gameObject.SetActive(false);
		
		gachaBonus.SetGachaBonus();
		
		gachaBonus.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// ガチャボーナスの報酬取得
	/// </summary>
	/// <param name="present_id">Present identifier.</param>
	/// <param name="spr">Thumbnail URL.</param>
	/// <param name="info">Item name and count.</param>
	private void GetReward(int present_id, ref string spr, ref string info)
	{
		
		// A null master result leaves spr and info empty, and SetBonusTexture skips entries with
		// empty info.
		List<CIMstPresent> presentInfo = DataControllerBase.GetMasterPresent(this,"present_id = " + present_id);
		if(presentInfo == null)
		{
			return;
		}
		
		List<CIMstReward> rewardInfo = DataControllerBase.GetMasterReward(this,"reward_id = " + presentInfo[0].reward_id);
		if(rewardInfo == null)
		{
			return;
		}
		int rarity = 0;
		
		// Item name followed by the amount with the 個 suffix; for a value of 3 the suffix part is
		// 3個.
		info = AssetBundleManager.instance.GetItemName(present_id, rewardInfo[0].type);
		info = info + string.Empty +  string.Format("{0}個", rewardInfo[0].value.ToString());

		// Thumbnail URL with rarity 0.
		spr = AssetBundleManager.instance.MakeThumbUrl(present_id, rewardInfo[0].type, rarity);
	}
	#endregion コンプリートキャンペーン処理
	
	/// <summary>
	/// ガチャボーナス表示ボタンクリック
	/// </summary>
	public void ShowBonus()
	{
		if(m_TouchFlag)
		{
			return;
		}
		
		if(Input.touchCount > 1)
		{
			return;
		}

		// Does nothing for a gacha without a complete bonus.
		if(Gacha.GachaGlobalValue.GACHA_INFO.gacha_bonus_id == 0)
		{	// ボーナスがないので何もしない
			return;
		}
		
		if(_gacha_scene)
		{
			_gacha_scene.SetHeaderEnable(false);
		}

		// The popup's own callback and its close button both clear the lock and restore the
		// header.
		m_TouchFlag = true;
		MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);
		gachaBonus.gameObject.SetActive(true);
		var nut = UIPopupWindow.OpenTemplate(
			UIPopupWindow.Type.NOBUTTON, "コレクションシート",
			string.Empty,
			gachaBonus,
			() => {
				m_TouchFlag = false;
				if(_gacha_scene)
				{
					_gacha_scene.SetHeaderEnable(true);
				}

				return true;
			});
		nut.addButton ("閉じる",
		               Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_black,
		               m_no_bonus_height,
		               m_pop_up_button_index,
		               () => {
			m_TouchFlag = false;
			
			if(_gacha_scene)
			{
				_gacha_scene.SetHeaderEnable(true);
			}

			return true;
		});
		
		
		gachaBonus.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// ガチャ一覧画面で閉じるボタンが押された場合
	/// </summary>
	public void PushGachaTopButton()
	{
		if(m_TouchFlag)
		{
			return;
		}
		
		if(Input.touchCount > 1)
		{
			return;
		}
	
		// The lock is not cleared here because the screen leaves for the gacha top.
		m_TouchFlag = true;

		if(_gacha_scene)
		{
			_gacha_scene.SetHeaderEnable(false);
		}
		// Spriteのクリア処理
		while(Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT.Count > 0)
		{
			Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT.Remove(Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT[0]);
		}
		Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT.Clear();

		ReleaseGachaItemList();
		
		MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);
		AppManager.instance.menu_btn_gacha_top();
	}
	/// <summary>
	/// ガチャ関連情報ReleaseList
	/// </summary>
	private void ReleaseGachaItemList()
	{
		// Both shared result lists are emptied when they exist; a null list is skipped.
		if(Gacha.GachaGlobalValue.GACHA_ITEMS != null)
		{
			while(Gacha.GachaGlobalValue.GACHA_ITEMS.Count > 0)
			{
				Gacha.GachaGlobalValue.GACHA_ITEMS.Remove(Gacha.GachaGlobalValue.GACHA_ITEMS[0]);
			}
			Gacha.GachaGlobalValue.GACHA_ITEMS.Clear();
		}
		
		if(Gacha.GachaGlobalValue.GACHA_RESULT_ITEM != null)
		{
			while(Gacha.GachaGlobalValue.GACHA_RESULT_ITEM.Count > 0)
			{
				Gacha.GachaGlobalValue.GACHA_RESULT_ITEM.Remove(Gacha.GachaGlobalValue.GACHA_RESULT_ITEM[0]);
			}
			Gacha.GachaGlobalValue.GACHA_RESULT_ITEM.Clear();
		}
	}
}
