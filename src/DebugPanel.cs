/*
 * Builds a debug overlay whose buttons fire developer actions: granting currency and items through
 * CDebug server calls, editing story and event progress, toggling the FPS display, resetting local
 * data, and sending analytics test events. Start fills DebugButtons in SetUpButton, then clones
 * the BaseButton template once per entry and wires each clone's click to its lambda. Most actions
 * open a UIPopupWindow with inputs or pull-downs. Their OK callbacks call HidePanel before a
 * server request and ShowPanel in its result callback. A subscription made in Start destroys the
 * panel when the scene changes, and OnDestroy then shows the AppManager's debug button again
 * unless the "debug off" entry ran.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core.Base;
using UnityEngine.UI;
using Core.Sound;
using Core.Scene;
using Core.Extension;
using System;
using UniRx;

/// <summary>
/// The Image this requires is read in Start into NowImage, and HidePanel and ShowPanel switch it
/// off and on as the panel background.
/// </summary>
[RequireComponent(typeof(Image))]
public class DebugPanel : MonoBehaviour {
        /// <summary>
        /// Serializable holder so prefab references can be assigned in the Inspector through the
        /// private prefabs field; CreateCloset and CreateFurniture instantiate buyShopItemUI once
        /// per row shown.
        /// </summary>
        [System.Serializable]
        private class Prefabs 
        {			
		/// <summary>
		/// Row prefab for the clothing and furniture grant lists; its children must be named
		/// "ItemIcon" and "Toggle" because the list code finds them by those paths.
		/// </summary>
		public BuyShopItemUI buyShopItemUI;			
	}

	/// <summary>
	/// PrefabをDebugMenuPanelに登録してください
	/// </summary>	
	public GameObject BaseButton;
	/// <summary>
	/// Parent that the button clones are attached to; its own parent is what HidePanel and
	/// ShowPanel switch off and on.
	/// </summary>
	public RectTransform element;
	public GameObject CloseButton;

	// Prefab類
	[SerializeField]
	Prefabs prefabs;
	
	/// <summary>
	/// Found in SetUpButton under the AppManager at "UI/Core/FPS"; FpsHideShow flips its active
	/// state.
	/// </summary>
	GameObject FpsObject;

	/// <summary>
	/// Filled only by SetUpButton; Start walks it in order, so the array order is the on-screen
	/// button order.
	/// </summary>
	DebugButtonElement[] DebugButtons;
	/// <summary>
	/// Set only by the "debug off" entry just before it destroys the panel, so OnDestroy can skip
	/// re-showing the debug button.
	/// </summary>
	bool DebugOff;
	Image NowImage;

	/// <summary>
	/// One button definition: Text becomes the label of the cloned button and PushAction is added
	/// as its onClick listener.
	/// </summary>
	public class DebugButtonElement
	{	
		public string Text;
		public UnityEngine.Events.UnityAction PushAction;
		
		//コンストラクタ	
		public DebugButtonElement( string text , UnityEngine.Events.UnityAction act )
		{
			this.Text = text;
			this.PushAction = act;					
		}
	}

	/// <summary>
	/// Builds the button table and caches the FPS object; Start calls it after hiding the template
	/// and before cloning buttons.
	/// </summary>
	void SetUpButton()
	{
		// Each entry pairs a label with a lambda. Lambdas that need more than one call or a popup
		// are written inline, and the rest call methods of this class or singletons. Reordering
		// the entries only changes the button order.
		this.DebugButtons	= new DebugButtonElement[] {
			new DebugButtonElement( "ログ共有" , () =>{ DebugCommon.SendDebugLog(); } ),//ログ
			new DebugButtonElement( "FPS表示・非表示" , () => { FpsHideShow();}),//FPS
			new DebugButtonElement( "ジュエル付与（有料）" , () => {AddJewel(1);}),
			new DebugButtonElement( "ジュエル付与（配布）" , () => {AddJewel(2);}),
			new DebugButtonElement( "チケット付与（有料）" , () => {AddTicket(1);}),
			new DebugButtonElement( "チケット付与（配布）" , () => {AddTicket(2);}),
			new DebugButtonElement( "スター付与" 		, () => {AddStar();}),		
			new DebugButtonElement( "アイテム付与" 		, () => {AddPresent();}),
			new DebugButtonElement( "服飾付与"			, () => {PresentCloset();}),
			new DebugButtonElement( "家具付与"			, () => {PresentFurniture();}),
			new DebugButtonElement( "ストーリテスト" 	, () => {StoryTest();}),
			new DebugButtonElement( "ストーリ進行度設定", () => {SetStoryProgress();}),
			new DebugButtonElement( "現在のキャラクターリセット", () => {ResetCharacter();}),
			new DebugButtonElement( "ログイン日時設定", () => {SetLoginDay();}),
			new DebugButtonElement( "SendPartyTrack", () => {SendPartyTrack();}),
			new DebugButtonElement( "PartyTrack Payment", () => {SendPartyTrackPayment();}),
			new DebugButtonElement( "強制引き継ぎコード発行", () => {CachedMonoSingleton<AppManager>.instance.menu_btn_data();}),
			new DebugButtonElement( "シーンテスト", () => {CachedMonoSingleton<AppManager>.instance.SceneTest();}),
			new DebugButtonElement( "リソース修復", () => {CachedMonoSingleton<AppManager>.instance.ResourceCure();}),
			new DebugButtonElement( "操作説明フラグ全開放", () => {MonoSingleton<UseGuidManager>.instance.AllOpenFlag(); UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"操作説明フラグ全開放","全て既読状態にしました。\n(ガチャ以外)",null,null,null);}),
			new DebugButtonElement( "購入情報削除", () => {MonoSingleton<PurchaseManager>.instance.ClearBuyData(); UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"購入情報削除","購入情報を削除しました。",null,null,null);}),
			new DebugButtonElement( "エラーテスト", () => {Debug.LogError("TestData");}),
			new DebugButtonElement( "ローカル通知", () => {LocalPushTest();}),
			new DebugButtonElement( "端末情報", () => {DeviceInfo();}),
			new DebugButtonElement( "ユーザー削除", () => {DelUserData();}),
			new DebugButtonElement( "再起動", () => {Reboot();}),
			new DebugButtonElement( "レビュー情報削除", () => {ReviewReset();}),
			new DebugButtonElement( "デバッグOFF", () => {DebugOff=true;Destroy(this.gameObject);}),
			new DebugButtonElement( "ミニゲームレベル調整", () => {ChangeLineLevel();}),
			new DebugButtonElement( "イベントストーリー\n進行度設定", () => {SetEventStoryProgress();}),
			new DebugButtonElement( "AssetBundle→prefab切り替え", () => {}),
			new DebugButtonElement( "イベント切り替え(ハロウィンタイプ)", () => {SetEventId();}),
			new DebugButtonElement( "期間限定ムービー未視聴", () => {MovieEvent.ResetPlayFlag(); UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"期間限定ムービー","未視聴の状態に戻しました。",null,null,null);}),
			new DebugButtonElement( "読み放題コース入会変更", () => { 
				// A NOBUTTON template gets an input field plus the Cancel and OK buttons added
				// below, so the only ways out are those two buttons.
				var _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON ,"数値を入れてください","",null,null,null);
				_popup.SetContent(_popup.UIContentParts.UIInput);
				UIInput inputObject = _popup.GetContent() as UIInput;
				inputObject.SetInputType(InputField.ContentType.DecimalNumber);
				inputObject.SetMessage("1=入会,2=非入会");
				_popup.addCancelButton(null,0,0);
				// The OK handler reads the text when it runs, so the input object captured by the
				// closure is read at press time, not when the popup opens.
				_popup.addOKButton(null,0,0,()=>{
						bool _workingFlg = false;
						// Only the exact text "1" turns the fee flag on; an empty string, "2" or
						// any other number turns it off.
						if(inputObject.InputValue =="1"){
							_workingFlg = MonoSingleton<PurchaseManager>.instance.SetCheckMonthlyFee(true);
						}
						else{
							_workingFlg = MonoSingleton<PurchaseManager>.instance.SetCheckMonthlyFee(false);
						}

						// The message follows the bool that SetCheckMonthlyFee returns, not the
						// value typed, so it shows the state the manager reports back.
						if(_workingFlg){
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE ,"デバッグ","入会状態になりました。",null,null,null);
						}
						else{
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE ,"デバッグ","非入会状態になりました。",null,null,null);
						}
						
						return true;
				});
				}),
			new DebugButtonElement( "誕生日再設定&占いリセット", () => { 
				// Month and day use two input contents in one popup: SetContent is called twice
				// and GetContent is read after each call.
				var _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON ,"月と日を入れてください","",null,null,null);
				_popup.SetContent(_popup.UIContentParts.UIInput);
				UIInput inputObjectMonth = _popup.GetContent() as UIInput;
				inputObjectMonth.SetInputType(InputField.ContentType.DecimalNumber);
				inputObjectMonth.SetMessage("月");
				// The second SetContent call supplies the day field; GetContent right after it
				// returns that newer object, and the next lines move it lower.
				_popup.SetContent(_popup.UIContentParts.UIInput);
				UIInput inputObjectDay = _popup.GetContent() as UIInput;
				inputObjectDay.SetInputType(InputField.ContentType.DecimalNumber);
				inputObjectDay.SetMessage("日");
				// Moves the day field 300 units down so it does not sit on top of the month field.
				inputObjectDay.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-300);
				_popup.addCancelButton(null,0,0);
				// An empty month or day becomes 0 and skips int.Parse. Non-empty text is parsed as
				// it stands.
				_popup.addOKButton(null,0,0,()=>{
						// For example, entering 4 and 15 passes month 4 and day 15; leaving the
						// day blank passes day 0.
						int _month = 0;
						if(!string.IsNullOrEmpty(inputObjectMonth.InputValue)){
							_month = int.Parse(inputObjectMonth.InputValue);
						}
						int _day = 0;
						if(!string.IsNullOrEmpty(inputObjectDay.InputValue)){
							_day = int.Parse(inputObjectDay.InputValue);
						}
						// The first argument of setUserBirthday is passed as 0 and the month and
						// day follow it.
						CUser _cUser = new CUser();
						_cUser.setUserBirthday(this , 0, _month , _day , (_result) =>{
							if(_result){
								_cUser = new CUser();
								// On success a new CUser reads the profile back, so the completion
								// popup shows the birthday as the server stored it, not the text
								// typed.
								_cUser.getUserProfile(this , (_prof) =>{
									// Two popups open one after the other: a confirmation that
									// deletes the "TODAY_FORTUNE" hash entry on OK, and the
									// completion notice built from the profile.
									UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK ,"占い","占い取得の履歴を消しますか？",null,()=>{
										CHash.Del("TODAY_FORTUNE");
										return true;
									},null);
									UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE ,"設定完了", _prof.user_birthday +" で設定しました",null,null,null);
								});
							}
							else{
								UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE ,"登録失敗","失敗しました",null,null,null);
							}
						});
						return true;
				});
				}),
		};
			
		// FindChild is a path lookup under the AppManager transform; the ".gameObject" access
		// requires the "UI/Core/FPS" child to exist.
		FpsObject = CachedMonoSingleton<AppManager>.instance.transform.FindChild("UI/Core/FPS").gameObject;

	}

	/// <summary>
	/// Order matters here: the scene watcher is set up first, the template is hidden before it is
	/// cloned, and the button table must exist before the loop reads it.
	/// </summary>
	void Start () 
	{
		// The scene name at the moment the panel starts, or empty if no scene is current; the
		// watcher below compares against this value.
		string _nowSceneName = string.Empty;
		if(CachedMonoSingleton<SceneManager>.instance.getNowScene() != null){
			_nowSceneName = CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName;
		}

		// Polls every frame until a current scene exists with a different name, then closes the
		// panel once. Take(1) ends the subscription after that first match.
		Observable.EveryUpdate().Where(_ => CachedMonoSingleton<SceneManager>.instance.getNowScene()!=null && CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName != _nowSceneName).Take(1).Subscribe(_ =>{this.ClosePanel();});

		NowImage = GetComponent<Image>();
		// The template is deactivated so it never shows as a button itself; each clone is
		// activated separately below.
		BaseButton.SetActive(false);

		SetUpButton();
		
		// One clone per DebugButtonElement, in array order.
		foreach (var element in this.DebugButtons) {
			GameObject button = Instantiate(BaseButton) as GameObject;
			button.SetActive(true);
			// SetParent with false keeps the clone's local layout values, so the parent's layout
			// places it instead of the world position it was created at.
			button.transform.SetParent(this.element, false);
			button.GetComponentInChildren<Text>().text = element.Text;
			// The label goes to the first Text found in the clone's children, and the element's
			// lambda becomes the click handler.
			button.GetComponent<Button>().onClick.AddListener(element.PushAction);
		}
	}
	
	/// <summary>
	/// パネルを隠す
	/// </summary>
	void HidePanel()
	{
		// Turns off the background image, the parent of the button container, and the close
		// button. The GameObject stays alive, so pending server callbacks can still reach
		// ShowPanel.
		this.NowImage.enabled = false;
		this.element.transform.parent.gameObject.SetActive(false);
		CloseButton.SetActive(false);
	}
	/// <summary>
	/// パネルを表示
	/// </summary>
	void ShowPanel()
	{
		this.NowImage.enabled = true;
		this.element.transform.parent.gameObject.SetActive(true);
		CloseButton.SetActive(true);
	}
	
	/// <summary>
	/// パネルを消す
	/// </summary>
	public void ClosePanel() 
	{	
		// Unity's overloaded null check is false after the object is destroyed, so a late call,
		// such as from the scene-change watcher, does not destroy it a second time.
		if( this != null && this.gameObject != null ){
			Destroy(this.gameObject);
		}
	}
	
	//オブジェクトが破棄された時に呼ばれる	
	void OnDestroy()
	{
		//パネルが消えたらDebugOnButtonを表示する
		if(DebugOff)
			return;
		
		// Brings back the button that reopens this panel, found by path under the AppManager. This
		// runs on every destruction except the "debug off" path.
		CachedMonoSingleton<AppManager>.instance.transform.FindChild("UI/Core/DebugButton").gameObject.SetActive(true);
	}
	
	//デバイス情報をポップ表示　uuid確認
	void DeviceInfo()
	{
		string spec = DebugLogger.GetSpec();
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"端末情報",spec,null,null,null);
	}

	// FPSオブジェクトのON/OFF
	public void FpsHideShow(){
		// activeInHierarchy is false when a parent is inactive too, so in that case this branch
		// calls SetActive(true) even if the object's own flag is already on.
		if (FpsObject.activeInHierarchy) {
			FpsObject.SetActive(false);
		} else {
			FpsObject.SetActive(true);
		}
	}

	// 再起動
	void Reboot()
	{
		// The restart runs only from the OK callback of the confirmation; Cancel passes null and
		// does nothing.
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK ,"再起動","再起動させますか？",null,
		() =>{
			CachedMonoSingleton<AppManager>.instance.ResetApplication();
			return true;
		},null);
	}

	// レビュー表示情報のリセット
	void ReviewReset()
	{
		// Plays the OK sound first, then removes both stored review keys, with no confirmation
		// popup.
		MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK, false, 0, 1f);
		CHash.Del(chash_key.USER_REVIEW_VERSION);
		CHash.Del(chash_key.USER_REVIEW_INTERVAL);
	}

	// ジュエル付与
	// 1=有償、2=無償

	public void AddJewel(int paydeType){
		// paydeType passes straight to CDebug.addJewel. The button table uses 1 for the paid entry
		// and 2 for the free one.
		UIPopupWindow _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON ,"ジュエル付与",string.Empty,null,null,null);
		_popup.SetContent(_popup.UIContentParts.UIInput);
		UIInput inputObject = _popup.GetContent() as UIInput;
		inputObject.SetInputType(InputField.ContentType.DecimalNumber);
		inputObject.SetMessage("数値を入力して下さい。");
		
		_popup.addCancelButton(null,0,0);
		// Flow: read the number, hide the panel, request the grant, then in the callback show the
		// panel again and report. On success the header is reloaded if it is loaded, so the new
		// balance appears.
		_popup.addOKButton(null,0,0,()=>{
				// Convert.ToInt32 returns 0 for a null string and throws for text that is not a
				// number; this conversion runs before the panel is hidden.
				int inputInt = Convert.ToInt32(inputObject.InputValue);
				this.HidePanel();
				CDebug debug = new CDebug();
				debug.addJewel( this , paydeType , inputInt , ( result )=>{
					this.ShowPanel();
					if( result ){
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"ジュエル付与","付与しました！",null,null,null);
						// IsLoadUIParts is checked first so the header is only reloaded when it is
						// already loaded.
						if(CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader)){
							var _Header = CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader) as UIHeader;
							_Header.Reload(null);
						}
					}
					else{
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"ジュエル付与","エラーが発生しました。",null,null,null);
					}
				});
				return true;
		});
	}
	// チケット付与
	// 1=有償、2=無償
	public void AddTicket(int paydeType){
		// Same flow as AddJewel but through CDebug.addTicket; paydeType 1 and 2 match the paid and
		// free ticket entries.
		UIPopupWindow _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON ,"チケット付与",string.Empty,null,null,null);
		_popup.SetContent(_popup.UIContentParts.UIInput);
		UIInput inputObject = _popup.GetContent() as UIInput;
		inputObject.SetInputType(InputField.ContentType.DecimalNumber);
		inputObject.SetMessage("数値を入力して下さい。");
		
		_popup.addCancelButton(null,0,0);
		_popup.addOKButton(null,0,0,()=>{
				// The entered count is converted the same way as in AddJewel, before HidePanel
				// runs.
				int inputInt = Convert.ToInt32(inputObject.InputValue);
				this.HidePanel();
				CDebug debug = new CDebug();
				debug.addTicket( this , paydeType , inputInt , ( result )=>{
					this.ShowPanel();
					if( result ){
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"チケット付与","付与しました！",null,null,null);
						if(CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader)){
							var _Header = CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader) as UIHeader;
							_Header.Reload(null);
						}
					}
					else{
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"チケット付与","エラーが発生しました。",null,null,null);
					}
				});
				return true;
		});
	}
	//スター付与
	public void AddStar(){
		// Same input and reload flow as AddJewel, but addStar takes no paid or free type.
		UIPopupWindow _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON ,"スター付与",string.Empty,null,null,null);
		_popup.SetContent(_popup.UIContentParts.UIInput);
		UIInput inputObject = _popup.GetContent() as UIInput;
		inputObject.SetInputType(InputField.ContentType.DecimalNumber);
		inputObject.SetMessage("数値を入力して下さい。");
		
		_popup.addCancelButton(null,0,0);
		_popup.addOKButton(null,0,0,()=>{
				int inputInt = Convert.ToInt32(inputObject.InputValue);
				this.HidePanel();
				CDebug debug = new CDebug();
				debug.addStar( this , inputInt , ( result )=>{
					this.ShowPanel();
					if( result ){
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"スター付与","付与しました！",null,null,null);
						if(CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader)){
							var _Header = CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader) as UIHeader;
							_Header.Reload(null);
						}
					}
					else{
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"スター付与","エラーが発生しました。",null,null,null);
					}
				});
				return true;
		});
	}
	// アイテム付与
	public void AddPresent(){
		// Builds a form with three pull-downs: object type, ID (repopulated when the type changes)
		// and value. OK sends one present through CDebug.SendPresent.
		var _popup = UIPopupWindow.Open("アイテム付与",null);
		_popup.SetContent(_popup.UIContentParts.UIScrollObject);
		var _ScrollObj = _popup.GetContent() as ScrollObject;

		PullDown objType = null;
		PullDown objId = null;
		PullDown objValue = null;

		IDisposable selectRx = null;
		// Holds the currently selected type. selectRx writes it every frame and changeRx reacts
		// only when it changes, so the ID list is rebuilt once per change instead of every frame.
		ReactiveProperty<OBJECT_TYPE> selectValue = new ReactiveProperty<OBJECT_TYPE>();
	
		var _type = GameObject.Instantiate(_popup.UIScroolObjectParts.UIText) as GameObject;
		_ScrollObj.AddObject(_type.gameObject);
		_type.GetComponent<Text>().text = "オブジェクトタイプ";

		var _typePrefab = GameObject.Instantiate(_popup.UIScroolObjectParts.UIPullDown) as GameObject;
		_ScrollObj.AddObject(_typePrefab.gameObject);

		List<PullDown.PullDownContent> _PullDownDataType = new List<PullDown.PullDownContent>();
		
		_PullDownDataType.Add(new PullDown.PullDownContent("ボイス",((int)OBJECT_TYPE.VOICE).ToString()));
		_PullDownDataType.Add(new PullDown.PullDownContent("エピソード",((int)OBJECT_TYPE.EPISODE).ToString()));
		_PullDownDataType.Add(new PullDown.PullDownContent("スチル",((int)OBJECT_TYPE.STILL).ToString()));
		_PullDownDataType.Add(new PullDown.PullDownContent("アイテム",((int)OBJECT_TYPE.ITEM).ToString()));
		_PullDownDataType.Add(new PullDown.PullDownContent("スター",((int)OBJECT_TYPE.STAR).ToString()));
		_PullDownDataType.Add(new PullDown.PullDownContent("有償ジュエル",((int)OBJECT_TYPE.PAID_JEWEL).ToString()));
		_PullDownDataType.Add(new PullDown.PullDownContent("無償ジュエル",((int)OBJECT_TYPE.FREE_JEWEL).ToString()));
		_PullDownDataType.Add(new PullDown.PullDownContent("有償ストチケ",((int)OBJECT_TYPE.PAID_TICKET).ToString()));
		_PullDownDataType.Add(new PullDown.PullDownContent("無償ストチケ",((int)OBJECT_TYPE.FREE_TICKET).ToString()));
		_PullDownDataType.Add(new PullDown.PullDownContent("メッセージのみ",((int)OBJECT_TYPE.SYSTEM_MAIL).ToString()));
		
		objType = _typePrefab.GetComponent<PullDown>();
		objType.SetContent(_PullDownDataType.ToArray());

		 // Each pull-down value is the enum's integer as a string, converted back to OBJECT_TYPE
		 // here on every frame.
		 selectRx = Observable.EveryUpdate().Subscribe(_ => {
			selectValue.Value = Convert.ToInt32(objType.SelectContent.Value).IndexToEnum<OBJECT_TYPE>();
		});

		var idText = GameObject.Instantiate(_popup.UIScroolObjectParts.UIText) as GameObject;
		_ScrollObj.AddObject(idText.gameObject);
		idText.GetComponent<Text>().text = "ID";

		var _idPrefab = GameObject.Instantiate(_popup.UIScroolObjectParts.UIPullDown) as GameObject;
		_ScrollObj.AddObject(_idPrefab.gameObject);
		objId = _idPrefab.GetComponent<PullDown>();

		// Runs once for the initial value and again on each change, replacing the ID list to match
		// the chosen type.
		var changeRx = selectValue.ObserveEveryValueChanged(a => a.Value).Subscribe( a => {
			
			List<PullDown.PullDownContent> _PullDownData = new List<PullDown.PullDownContent>();
			bool no_id = false;
			// Only clothing, furniture, voice, episode, still and item have an ID list; every
			// other type takes the default branch and sets no_id.
			switch(a){
			// ID無し
			default:no_id = true;break;
			case OBJECT_TYPE.CLOTHING:
				_PullDownData = GetCLOTHING();
			break;
			case OBJECT_TYPE.FURNITURE:
				_PullDownData = GetFURNITURE();
			break;
			case OBJECT_TYPE.VOICE:
				_PullDownData = GetVOICE();
			break;
			case OBJECT_TYPE.EPISODE:
				_PullDownData = GetEPISODE();
			break;
			case OBJECT_TYPE.STILL:
				_PullDownData = GetSTILL();
			break;
			case OBJECT_TYPE.ITEM:
				_PullDownData = GetITEM();
			break;
			}
			// ID無し
			if(!no_id){
				// Types with IDs show the ID label and pull-down and load the master rows as
				// choices.
				idText.SetActive(true);
				objId.gameObject.SetActive(true);
				objId.SetContent(_PullDownData.ToArray());
			}
			else{
				// For types without IDs the row is hidden but still gets a single "0" choice, so
				// OK always reads a value and sends ID 0.
				idText.SetActive(false);
				objId.gameObject.SetActive(false);
				// This list is the empty one made above, so "0" is its only entry.
				_PullDownData.Add(new PullDown.PullDownContent("0","0"));
				objId.SetContent(_PullDownData.ToArray());
			}
		});

		var value = GameObject.Instantiate(_popup.UIScroolObjectParts.UIText) as GameObject;
		_ScrollObj.AddObject(value.gameObject);
		value.GetComponent<Text>().text = "Value";

		var _valPrefab = GameObject.Instantiate(_popup.UIScroolObjectParts.UIPullDown) as GameObject;
		_ScrollObj.AddObject(_valPrefab.gameObject);
		List<PullDown.PullDownContent> _ValData = new List<PullDown.PullDownContent>();
		// Values run from 1 to 99; i stops before 100.
		for(int i = 1;i<100;i++)
		{
			_ValData.Add(new PullDown.PullDownContent(i.ToString(),i.ToString()));
		}
		objValue = _valPrefab.GetComponent<PullDown>();
		objValue.SetContent(_ValData.ToArray());

		// Cancel disposes both subscriptions and returns true; OK below does the same before
		// sending.
		_popup.addCancelButton(null,0,0,()=>{
			// 明示的に棄却しないとImmortaと化す
			changeRx.Dispose();
			selectRx.Dispose();
			return true;
		});	
		// The type, ID and value are read as the pull-downs' string values and converted to ints.
		// The last argument of SendPresent is passed as null here, while SendItems passes a
		// NonBasePopUp.
		_popup.addOKButton(null,0,0,()=>{
				this.HidePanel();
				// 明示的に棄却しないとImmortaと化す
				changeRx.Dispose();
				selectRx.Dispose();
				
				// Both subscriptions are already disposed here, so the reads below take the
				// pull-downs as they are when OK is pressed.
				int _objType = Convert.ToInt32(objType.SelectContent.Value);
				int _id   = Convert.ToInt32(objId.SelectContent.Value);
				int _value= Convert.ToInt32(objValue.SelectContent.Value);
				CDebug debug = new CDebug();
				debug.SendPresent( this , _objType , _id , _value , ( result )=>{
					this.ShowPanel();
					// Refreshes the present count with true as the first argument; the callback is
					// empty, so nothing is done with the result.
					DataCommon.GetPresentCount(true , (chk) =>{});
					if( result ){
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"アイテム付与","付与しました！",null,null,null);
					}
					else{
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"アイテム付与","エラーが発生しました。",null,null,null);
					}
				}, null);
				return true;
		});

	}

	/// <summary>
	/// The label is "[id]name" and the value is the id as a string, which AddPresent converts back
	/// to an int.
	/// </summary>
	List<PullDown.PullDownContent>GetCLOTHING()
	{
		List<PullDown.PullDownContent>_PullDownData = new List<PullDown.PullDownContent>();
		List<CIMstClothing> _MasterCloth = DataControllerBase.GetMasterClothing(this , null);
		foreach(var a in _MasterCloth)
		{
			// For example, clothing id 12 named "Coat" becomes the label "[12]Coat" with value
			// "12".
			_PullDownData.Add(new PullDown.PullDownContent("["+a.id+"]"+a.name,a.id.ToString()));
		}
		return _PullDownData;
	}

	List<PullDown.PullDownContent>GetFURNITURE()
	{
		List<PullDown.PullDownContent>_PullDownData = new List<PullDown.PullDownContent>();
		List<CIMstFurniture> _MasterFurn = DataControllerBase.GetMasterFurniture(this , null);
		foreach(var a in _MasterFurn)
		{
			_PullDownData.Add(new PullDown.PullDownContent("["+a.id+"]"+a.name,a.id.ToString()));
		}
		return _PullDownData;
	}

	List<PullDown.PullDownContent>GetVOICE()
	{
		List<PullDown.PullDownContent>_PullDownData = new List<PullDown.PullDownContent>();
		// The filter string "show_catalog = 1" is passed through to the master query, so only rows
		// matching it are listed; clothing, furniture and items pass null instead.
		List<CIMstVoice> _MasterVoice = DataControllerBase.GetMasterVoice(this , "show_catalog = 1");
		foreach(var a in _MasterVoice)
		{
			_PullDownData.Add(new PullDown.PullDownContent("["+a.id+"]"+a.name,a.id.ToString()));
		}
		return _PullDownData;
	}

	List<PullDown.PullDownContent>GetEPISODE()
	{
		List<PullDown.PullDownContent>_PullDownData = new List<PullDown.PullDownContent>();
		List<CIMstEpisode> _MasterEpisode = DataControllerBase.GetMasterEpisode("show_catalog = 1");
		foreach(var a in _MasterEpisode)
		{
			_PullDownData.Add(new PullDown.PullDownContent("["+a.id+"]"+a.name,a.id.ToString()));
		}
		return _PullDownData;

	}

	List<PullDown.PullDownContent>GetSTILL()
	{
		List<PullDown.PullDownContent>_PullDownData = new List<PullDown.PullDownContent>();
		List<CIMstStill> _MasterStill = DataControllerBase.GetMasterStill(this , "show_catalog = 1");
		foreach(var a in _MasterStill)
		{
			_PullDownData.Add(new PullDown.PullDownContent("["+a.id+"]"+a.name,a.id.ToString()));
		}
		return _PullDownData;
	}

	List<PullDown.PullDownContent>GetITEM()
	{
		List<PullDown.PullDownContent>_PullDownData = new List<PullDown.PullDownContent>();
		List<CIMstItem> _MasterItem = DataControllerBase.GetMasterItem(this , null);
		foreach(var a in _MasterItem)
		{
			// Item labels are the name alone, without the "[id]" prefix used by the other lists.
			_PullDownData.Add(new PullDown.PullDownContent(a.name,a.id.ToString()));
		}
		return _PullDownData;
	}

	//洋服システムデバッグ	
	/// <summary>
	/// 洋服プレゼントポップアップ生成
	/// </summary>
	void PresentCloset( )
	{
		// A coroutine is needed because the popup waits for sprites and user data before it is
		// built.
		StartCoroutine( createClosetPopup() );
	}
		
	/// <summary>
	/// 洋服プレゼントボックス生成
	/// </summary>
	IEnumerator createClosetPopup( )
	{
		// Current page, shared by the page buttons, the CreateCount closure and the pageRx
		// watcher.
		int page = 0;
		List<CIMstClothing> _MasterClothingList = DataControllerBase.GetMasterClothing(this , null);

		CCloset _CCloset = new CCloset();
		List<CIMstShop> _MasterShopClothingList = null;
		
		// Shop master rows are filtered by this type value; CreateCloset looks up prices in the
		// filtered list.
		const int _MstShopType = 1;
		
		_MasterShopClothingList = new CShop().GetMasterShop(this, null).FindAll(a => a.type == _MstShopType);

		List<CIUserClothing> _userClosingList = null;
		// The user's clothing list arrives through the callback. The coroutine waits below until
		// it is non-null, so this works whether the callback comes at once or later.
		_CCloset.GetClothingList(this , 0, 0, 0, 0,   (result) =>{
			_userClosingList = result;
		});
		
		Dictionary<int,Sprite> _spriteDic = new Dictionary<int, Sprite>();
		bool _SpriteFlag = true;
		// Sprites load one at a time: each LoadSprite callback stores the sprite and clears the
		// flag, the loop yields until then, and the flag is reset for the next id.
		foreach( var closet in _MasterClothingList )
		{
			// The sprite name is built from the clothing id, so every master row needs a matching
			// sprite; otherwise the wait never ends.
			CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite( string.Format("lc_img_c_{0}",closet.id) , (_sprite)=>{
				_spriteDic.Add(closet.id , _sprite);
				_SpriteFlag = false;
			} );
			while( _SpriteFlag ) yield return null;
			_SpriteFlag = true;
		}
		while( _MasterShopClothingList == null || _userClosingList == null ) yield return null;

		// IDs ticked across all pages. The list lives outside CreateCount, so selections survive
		// page changes and the final OK sends all of them.
		List<int> _buyIds = new List<int>();
		// Rows per page, used by CreateCloset and by the page-button check.
		int maxCount = 5;
		// ここからポップアップを生成
		UIPopupWindow _popup = UIPopupWindow.Open("服飾付与",null);
		_popup.SetContent(_popup.UIContentParts.UIScrollObject);
		var _ScrollObj = _popup.GetContent() as ScrollObject;

		UICommonButton DownButton = null;
		UICommonButton UpButton = null;

		// Rebuilds the page: destroys every current row, then creates the rows for the current
		// page. DestroyImmediate removes them at once so the new rows are not added next to old
		// ones.
		Action CreateCount = () =>{
			// Iterates backwards because each destroy removes a child and shifts later indexes
			// down.
			for(int i = _ScrollObj.Content.childCount - 1; i >= 0; i--){
				DestroyImmediate(_ScrollObj.Content.GetChild(i).gameObject);
			}
			// The callback adds each new row, restores its toggle from _buyIds, and watches the
			// toggle to keep _buyIds in sync.
			StartCoroutine(CreateCloset(maxCount , page , _MasterClothingList ,_MasterShopClothingList, _userClosingList , _spriteDic , _buyIds , (createObjects) =>{
				createObjects.ForEach(( a ) =>{
					_ScrollObj.AddObject(a);

					var _toggleContent = a.transform.FindChild("Toggle").GetComponent<Toggle>();
					// The row holds no id, so it is recovered by finding the dictionary entry
					// whose sprite matches the row's icon; 0 stays if none matches.
					int key = 0;
					foreach(var _kvp in _spriteDic){
						if(_kvp.Value == a.transform.FindChild("ItemIcon").GetComponent<Image>().sprite){
							key = _kvp.Key;
							break;
						}
					}
					// Pre-ticks the row if its id was chosen on an earlier visit to this page.
					if(_buyIds.Exists((__) => __==key)){
						_toggleContent.isOn=true;
					}
					else{
						_toggleContent.isOn=false;
					}
					
					// Polls the toggle state: ticking adds the key once, unticking removes every
					// copy, so _buyIds holds each id at most once.
					a.ObserveEveryValueChanged(__ =>_toggleContent.isOn)
						.Subscribe(__ =>{
							if(__){
								if(!_buyIds.Exists((___) => ___==key)){
									_buyIds.Add(key);
								}
							}
							else{
								if(_buyIds.Exists((___) => ___==key)){
									_buyIds.RemoveAll((___) => ___==key);
								}
							}
						});
				});
				// Scrolls the list back to the top after a rebuild.
				var _objectRect = _ScrollObj.Content.GetComponent<RectTransform>();
				_objectRect.anchoredPosition = Vector2.zero;
			}));
		};

		// The first added cancel button is the previous-page button. The page is clamped at 0, the
		// page is rebuilt, and the handler returns false.
		DownButton = _popup.addCancelButton(null,0,0,()=>{
			page--;
			if(page < 0){
				page = 0;
			}
			CreateCount();
			return false;
		});	
		// Unticks every row on the current page only. The toggle watchers then remove those ids
		// from _buyIds.
		_popup.addCancelButton(null,0,0,()=>{
			for(int i = _ScrollObj.Content.childCount - 1; i >= 0; i--){
				_ScrollObj.Content.GetChild(i).gameObject.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = false;
			}
			return false;
		});
		// Ticks every row on the current page, which adds their ids through the watchers.
		_popup.addOKButton(null,0,0,()=>{
			for(int i = _ScrollObj.Content.childCount - 1; i >= 0; i--){
				_ScrollObj.Content.GetChild(i).gameObject.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = true;
			}
			return false;
		});
		// Next page; no upper clamp here, pageRx disables this button instead.
		UpButton = _popup.addOKButton(null,0,0,()=>{
			page++;
			CreateCount();
			return false;
		});

		// Watches page each frame and updates both page buttons whenever it changes, including the
		// first value 0.
		var pageRx = this.ObserveEveryValueChanged(_ => page).Subscribe(_ =>{
			if(page <= 0){
				DownButton.GetComponent<Button>().interactable = false;
			}
			else{
				DownButton.GetComponent<Button>().interactable = true;
			}
			// Next is disabled once the rows up to the end of this page reach past the list. With
			// 12 items and 5 per page: page 1 gives 10 > 12 false (enabled), page 2 gives 15 > 12
			// true (disabled).
			if(maxCount * (page+1) > _MasterClothingList.Count){
				UpButton.GetComponent<Button>().interactable = false;
			}
			else{
				UpButton.GetComponent<Button>().interactable = true;
			}
		});

		// These last two buttons stop the page watcher and re-enable both page-button components
		// before returning true; OK also starts sending the chosen ids.
		_popup.addCancelButton(null,0,0,()=>{
			pageRx.Dispose();
			UpButton.enabled = true;
			DownButton.enabled = true;
			return true;
		});
		// SendItems receives the live _buyIds list and sends one present per id.
		_popup.addOKButton(null,0,0,()=>{
			pageRx.Dispose();
			UpButton.enabled = true;
			DownButton.enabled = true;
			StartCoroutine(SendItems(OBJECT_TYPE.CLOTHING , _buyIds));
			return true;
		});

		// ボタンアクション追加
		CreateCount();

	}

	/// <summary>
	/// Builds up to maxCount rows for one page and hands them to the callback in one call. The
	/// yield only makes this a coroutine; the rows are complete before the callback runs.
	/// </summary>
	IEnumerator CreateCloset(int maxCount , int pageCount , List<CIMstClothing> closings , List<CIMstShop> shops , List<CIUserClothing> closets, Dictionary<int,Sprite>sprites ,List<int> buyIds, Action<List<GameObject>> action)
	{
		List<GameObject>createObjects = new List<GameObject>();
		for( int count = 0 ; count < maxCount ; count++ )
		{
			// Page index to list index: with maxCount 5 and page 2, count 0 through 4 gives
			// indexes 10 through 14; the loop stops early at the end of the list.
			int index = count + pageCount * maxCount;
			if( closings.Count <= index )
			{
				break;
			}
			var closing = closings[index];
			int _buyMoney = 0;
			int _buyCoin = 0;
			// Price comes from the shop row whose id equals the clothing id; it stays 0 when none
			// matches.
			CIMstShop _shop = shops.Find((CIMstShop a) => {return a.id == closing.id;});
			if(_shop != null){
				_buyMoney = _shop.money;
			}
			// The second figure comes from the user's clothing entry with the same id, or 0 if the
			// user has none.
			CIUserClothing _closet = closets.Find((CIUserClothing a) => {return a.id == closing.id;});
			if(_closet != null){
				_buyCoin = _closet.value;
			}

			var shopItem = Instantiate(prefabs.buyShopItemUI) as BuyShopItemUI;
			shopItem.SetBuyAvatarList( closing.name , closing.sense , _buyMoney , _buyCoin , null);					

			// The sprite dictionary must hold every clothing id; this indexer throws if one is
			// missing. The popup code also reads this sprite later to recover the row's id.
			shopItem.transform.FindChild("ItemIcon").GetComponent<Image>().sprite = sprites[closing.id];					
			createObjects.Add(shopItem.gameObject);
		}
		// Runs synchronously before the first yield, so CreateCount adds the rows in the same
		// frame it started this coroutine.
		action(createObjects);
		
		yield return 0;
	}
	
	/// <summary>
	/// Sends one present per id, one at a time, with value 1 each, counts failures, and reports
	/// once at the end.
	/// </summary>
	IEnumerator SendItems(OBJECT_TYPE type , List<int> ids)
	{
		// The panel stays hidden behind the loading bar until all sends finish.
		HidePanel();

		var debugs = new CDebug();

		CachedMonoSingleton<SceneAccessoryManager>.instance.ShowLongLoadingBar();
		int failed = 0;
		for (var i = 0; i < ids.Count; ++i)
		{
			// Each send waits on its own flag, which the result callback clears, so requests never
			// overlap.
			bool loop = true;
			int tag = ids[i];
			// NonBasePopUp is passed here, unlike the null passed from AddPresent, and a failed
			// send only increases the failure count.
			debugs.SendPresent(this , (int)type , tag , 1, (bool result)=>
			{
				if(!result) failed++;
				loop = false;
			}, new NetworkTemplate.NonBasePopUp());
			while(loop) yield return 0;

			// Progress uses the index before it is incremented. With 4 ids the bar reads 0, 0.25,
			// 0.5 and 0.75 after each send, then 1.0 below.
			var prog = (float)i / ids.Count;
			CachedMonoSingleton<SceneAccessoryManager>.instance.SetLongLoadingBarPar(prog);
		}

		// With an empty list the loop never runs; the bar goes straight to 1.0 and the success
		// message shows, because failed is still 0.
		CachedMonoSingleton<SceneAccessoryManager>.instance.SetLongLoadingBarPar(1.0f);
		CachedMonoSingleton<SceneAccessoryManager>.instance.HideLongLoadingBar();
		// One failure out of any number turns the whole message into the error text.
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"アイテム付与",failed == 0 ? "付与しました！" : "エラーが発生しました。",null,null,null);
		DataCommon.GetPresentCount(true , (chk) =>{});
		ShowPanel();

		yield return 0;
	}
	
	//家具システムデバッグ	
	/// <summary>
	/// 家具プレゼントポップアップ生成
	/// </summary>
	void PresentFurniture( )
	{
		// Same coroutine pattern as PresentCloset, for furniture.
		StartCoroutine( createFurniturePopup() );
	}
		
	/// <summary>
	/// 家具プレゼントボックス生成
	/// </summary>
	IEnumerator createFurniturePopup( )
	{
		int page = 0;
		List<CIMstFurniture> _MasterFurnitureList = DataControllerBase.GetMasterFurniture(this , null);

		CRoom _cRoom = new CRoom();
		List<CIMstShop> _MasterShopFurnitureList = null;
		
		// Filters shop rows by the furniture object type value, where the clothing popup uses the
		// constant 1.
		const int _MstShopType = (int)OBJECT_TYPE.FURNITURE;
		
		_MasterShopFurnitureList = new CShop().GetMasterShop(this, null).FindAll(a => a.type == _MstShopType);

		List<CIUserFurniture> _userFurnitureList = null;
		// User furniture arrives through this callback; the wait loop below holds until it is set.
		_cRoom.getFunitures(this , 0, 0, 0, 0,   (result) =>{
			_userFurnitureList = result;
		});
		
		Dictionary<int,Sprite> _spriteDic = new Dictionary<int, Sprite>();
		bool _SpriteFlag = true;
		// Furniture sprites use their own name prefix with the id, and load one at a time as in
		// the clothing popup.
		foreach( var closet in _MasterFurnitureList )
		{
			CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite( string.Format("lc_img_r_{0}",closet.id) , (_sprite) => {
				_spriteDic.Add(closet.id , _sprite);
				_SpriteFlag = false;
			} );
			while( _SpriteFlag ) yield return null;
			_SpriteFlag = true;
		}
		while( _MasterShopFurnitureList == null || _userFurnitureList == null ) yield return null;
		
		// Selections are kept across pages exactly as in the clothing popup, and the final OK
		// passes them to SendItems as furniture.
		List<int> _buyIds = new List<int>();
		int maxCount = 5;
		// ここからポップアップを生成
		UIPopupWindow _popup = null;
		_popup = UIPopupWindow.Open("家具付与",null);
		_popup.SetContent(_popup.UIContentParts.UIScrollObject);
		var _ScrollObj = _popup.GetContent() as ScrollObject;

		UICommonButton DownButton = null;
		UICommonButton UpButton = null;

		// Same rebuild as the clothing CreateCount: destroy the rows, build the current page, sync
		// toggles with _buyIds by matching the sprite.
		Action CreateCount = () =>{
			for(int i = _ScrollObj.Content.childCount - 1; i >= 0; i--){
				DestroyImmediate(_ScrollObj.Content.GetChild(i).gameObject);
			}
			StartCoroutine(CreateFurniture(maxCount , page , _MasterFurnitureList ,_MasterShopFurnitureList, _userFurnitureList , _spriteDic , _buyIds , (createObjects) =>{
				createObjects.ForEach(( a ) =>{
					_ScrollObj.AddObject(a);

					var _toggleContent = a.transform.FindChild("Toggle").GetComponent<Toggle>();
					int key = 0;
					foreach(var _kvp in _spriteDic){
						if(_kvp.Value == a.transform.FindChild("ItemIcon").GetComponent<Image>().sprite){
							key = _kvp.Key;
							break;
						}
					}
					if(_buyIds.Exists((__) => __==key)){
						_toggleContent.isOn=true;
					}
					else{
						_toggleContent.isOn=false;
					}
					
					a.ObserveEveryValueChanged(__ =>_toggleContent.isOn)
						.Subscribe(__ =>{
							if(__){
								if(!_buyIds.Exists((___) => ___==key)){
									_buyIds.Add(key);
								}
							}
							else{
								if(_buyIds.Exists((___) => ___==key)){
									_buyIds.RemoveAll((___) => ___==key);
								}
							}
						});
				});
				var _objectRect = _ScrollObj.Content.GetComponent<RectTransform>();
				_objectRect.anchoredPosition = Vector2.zero;
			}));
		};

		// Button order and behaviour match the clothing popup: previous, untick all, tick all,
		// next, then close and send.
		DownButton = _popup.addCancelButton(null,0,0,()=>{
			page--;
			if(page < 0){
				page = 0;
			}
			CreateCount();
			return false;
		});	
		_popup.addCancelButton(null,0,0,()=>{
			for(int i = _ScrollObj.Content.childCount - 1; i >= 0; i--){
				_ScrollObj.Content.GetChild(i).gameObject.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = false;
			}
			return false;
		});
		_popup.addOKButton(null,0,0,()=>{
			for(int i = _ScrollObj.Content.childCount - 1; i >= 0; i--){
				_ScrollObj.Content.GetChild(i).gameObject.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = true;
			}
			return false;
		});
		UpButton = _popup.addOKButton(null,0,0,()=>{
			page++;
			CreateCount();
			return false;
		});

		// Same enable rules for the page buttons as the clothing popup, counted against the
		// furniture list.
		var pageRx = this.ObserveEveryValueChanged(_ => page).Subscribe(_ =>{
			if(page <= 0){
				DownButton.GetComponent<Button>().interactable = false;
			}
			else{
				DownButton.GetComponent<Button>().interactable = true;
			}
			if(maxCount * (page+1) > _MasterFurnitureList.Count){
				UpButton.GetComponent<Button>().interactable = false;
			}
			else{
				UpButton.GetComponent<Button>().interactable = true;
			}
		});

		_popup.addCancelButton(null,0,0,()=>{
			pageRx.Dispose();
			UpButton.enabled = true;
			DownButton.enabled = true;
			return true;
		});
		// Sends the chosen furniture ids one by one through SendItems.
		_popup.addOKButton(null,0,0,()=>{
			pageRx.Dispose();
			UpButton.enabled = true;
			DownButton.enabled = true;
			StartCoroutine(SendItems(OBJECT_TYPE.FURNITURE , _buyIds));
			return true;
		});

		// ボタンアクション追加
		CreateCount();
	}

	/// <summary>
	/// Same paging as CreateCloset, but the user's entry is matched by furniture_id, not id.
	/// </summary>
	IEnumerator CreateFurniture(int maxCount , int pageCount , List<CIMstFurniture> closings , List<CIMstShop> shops , List<CIUserFurniture> closets, Dictionary<int,Sprite>sprites ,List<int> buyIds, Action<List<GameObject>> action)
	{
		List<GameObject>createObjects = new List<GameObject>();
		for( int count = 0 ; count < maxCount ; count++ )
		{
			int index = count + pageCount * maxCount;
			if( closings.Count <= index )
			{
				break;
			}
			var closing = closings[index];
			int _buyMoney = 0;
			int _buyCoin = 0;
			CIMstShop _shop = shops.Find((CIMstShop a) => {return a.id == closing.id;});
			if(_shop != null){
				_buyMoney = _shop.money;
			}
			// User furniture rows link to master rows through furniture_id, so this lookup uses
			// that field.
			CIUserFurniture _closet = closets.Find((CIUserFurniture a) => {return a.furniture_id == closing.id;});
			if(_closet != null){
				_buyCoin = _closet.value;
			}
			var shopItem = Instantiate(prefabs.buyShopItemUI) as BuyShopItemUI;
			shopItem.SetBuyAvatarList( closing.name , closing.sense , _buyMoney , _buyCoin , null);					
			shopItem.transform.FindChild("ItemIcon").GetComponent<Image>().sprite = sprites[closing.id];					
			createObjects.Add(shopItem.gameObject);
		}
		
		action(createObjects);
		
		yield return 0;
	}

	// AvatarSysのリセット
	public void ResetCharacter()
	{
		// Fetches the main character first so the confirmation can show its name from the
		// character master.
		CUser user = new CUser();
		user.getMainCharacter( this, ( CIUserCharacter mainChara )=>{
			List<CIMstCharacter>_MasterCharacter= DataControllerBase.GetMasterCharacter(this , null);
			// Find returns null when no master row matches the main character's id; the format
			// below reads its name fields.
			var _MasterCharacterSelect = _MasterCharacter.Find ((CIMstCharacter a) => {return a.id == mainChara.id;});
			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK ,"キャラクターリセット"
				,string.Format("{0}{1}のキャラクターをリセットしますか？", _MasterCharacterSelect.last_name , _MasterCharacterSelect.first_name),null,() =>{
				this.HidePanel();
				// The reset runs under a hidden panel. Its callback shows the panel, reloads the
				// header if it is loaded, and reloads the scene with a fade.
				CachedMonoSingleton<AppManager>.instance.ResetCharacter( mainChara.id, () => {
					this.ShowPanel();
					if(CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader)){
						var _Header = CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader) as UIHeader;
						_Header.Reload(null);
					}
					// ReLoadScene changes the scene, and the watcher from Start then closes this
					// panel.
					CachedMonoSingleton<SceneManager>.instance.ReLoadScene(ChangeSceneManager.eChangeType.Fade,SceneManager.ChangeType.ALLDestory);
				} );
				return true;
			} ,null );
			} );
	}

	// ストーリ進行度設定
	public void SetStoryProgress()
	{
		// Same character lookup as ResetCharacter, used here only for the name in the prompt.
		CUser user = new CUser();
		user.getMainCharacter( this, ( CIUserCharacter mainChara )=>{
			List<CIMstCharacter>_MasterCharacter= DataControllerBase.GetMasterCharacter(this , null);
			var _MasterCharacterSelect = _MasterCharacter.Find ((CIMstCharacter a) => {return a.id == mainChara.id;});

			var _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON ,"ストーリ進行度設定",string.Empty,null,null,null);
			_popup.SetContent(_popup.UIContentParts.UIInput);
			UIInput inputObject = _popup.GetContent() as UIInput;
			inputObject.SetInputType(InputField.ContentType.DecimalNumber);
			inputObject.SetMessage(string.Format("{0}{1}のキャラクター進行度を入力して下さい。", _MasterCharacterSelect.last_name , _MasterCharacterSelect.first_name));
			
			_popup.addCancelButton(null,0,0);
			_popup.addOKButton(null,0,0,()=>{
					int inputInt = Convert.ToInt32(inputObject.InputValue);
					this.HidePanel();
					CDebug debug = new CDebug();
					debug.SetStoryProgress(this ,inputInt , ( result )=>{
						this.ShowPanel();
						if( result ){
							// The scene is reset only after the success popup is confirmed. Its OK
							// callback reloads the header, clears the saved scenario data, and
							// reloads the scene.
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"ストーリ進行度設定",string.Format("{0}に設定しました！", inputInt), null, ()=>{
									if(CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UIHeader)){
										var _Header = CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader) as UIHeader;
										_Header.Reload(null);
									}
									{
										// stay処理の切り替え
										var _saveData = new ScenarioSaveData();
										// Load, Clear and Save in this order: the character's
										// saved data is read, emptied, and written back under the
										// same character id.
										_saveData.Load(mainChara.id);
										_saveData.Clear();
										_saveData.Save(mainChara.id);
									}
									// Runs after the save, so the reloaded scene sees the cleared
									// scenario data.
									CachedMonoSingleton<SceneManager>.instance.ReLoadScene(ChangeSceneManager.eChangeType.Fade,SceneManager.ChangeType.ALLDestory);
									return true;
								},null);
						}
						else{
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"ストーリ進行度設定","エラーが発生しました。", null,null,null);
						}
					});
					return true;
			});
				
		});
	}

	// 配信テストデータ送信
	void SendPartyTrack()
	{
		// Builds pull-downs for event type and custom tag, plus a free-text value, and sends one
		// analytics event on OK.
		var _popup = UIPopupWindow.Open("PartyTreck",null);
		_popup.SetContent(_popup.UIContentParts.UIScrollObject);
		var _ScrollObj = _popup.GetContent() as ScrollObject;

		PullDown EventType = null;
			
		var _type = GameObject.Instantiate(_popup.UIScroolObjectParts.UIText) as GameObject;
		_ScrollObj.AddObject(_type.gameObject);
		_type.GetComponent<Text>().text = "EventType";

		var _typePrefab = GameObject.Instantiate(_popup.UIScroolObjectParts.UIPullDown) as GameObject;
		_ScrollObj.AddObject(_typePrefab.gameObject);

		List<PullDown.PullDownContent> _PullDownDataType = new List<PullDown.PullDownContent>();

		// Options are made from the enum ordinals 0 up to the count that GetEnumNum returns,
		// labelled with the enum name; the OK handler casts selectIndex back, so list order must
		// match ordinal order.
		for(int counter = 0;counter < EnumExtension.GetEnumNum<PartyTrackData.eSendEvent>() ;counter++)
		{
			_PullDownDataType.Add(new PullDown.PullDownContent(((PartyTrackData.eSendEvent)counter).ToString(),counter.ToString()));
		}
		
		EventType = _typePrefab.GetComponent<PullDown>();
		EventType.SetContent(_PullDownDataType.ToArray());


		var _customname = GameObject.Instantiate(_popup.UIScroolObjectParts.UIText) as GameObject;
		_ScrollObj.AddObject(_customname.gameObject);
		_customname.GetComponent<Text>().text = "CustumTag";

		var _customnamePrefab = GameObject.Instantiate(_popup.UIScroolObjectParts.UIPullDown) as GameObject;
		_ScrollObj.AddObject(_customnamePrefab.gameObject);
		List<PullDown.PullDownContent> _PullDownDataCustomName = new List<PullDown.PullDownContent>();

		for(int counter = 0;counter < EnumExtension.GetEnumNum<PartyTrackData.eCustumTagName>();counter++)
		{
			_PullDownDataCustomName.Add(new PullDown.PullDownContent(((PartyTrackData.eCustumTagName)counter).ToString(),counter.ToString()));
		}
		
		var CustumTag = _customnamePrefab.GetComponent<PullDown>();
		CustumTag.SetContent(_PullDownDataCustomName.ToArray());

		// The input is instantiated from the input content prefab and added to the scroll list, so
		// the value field sits under the pull-downs.
		var _customvalue = GameObject.Instantiate(_popup.UIContentParts.UIInput) as UIInput;
		_ScrollObj.AddObject(_customvalue.gameObject);
		_customvalue.SetInputType(InputField.ContentType.Standard);
		_customvalue.SetMessage("CustomValue");

		_popup.addCancelButton(null,0,0,()=>{
				return true;
		});	
		_popup.addOKButton(null,0,0,()=>{
				// Uses selectIndex, not the string value, and casts it straight to each enum type.
				int _eEvent = EventType.selectIndex;
				int _eCustomName = CustumTag.selectIndex;
				string _customValue = _customvalue.InputValue;
				PartyTrackData.SendEvent((PartyTrackData.eSendEvent)_eEvent , (PartyTrackData.eCustumTagName)_eCustomName , _customValue);
				return true;
		});
	}
	
	// PartyTrack Payment送信テスト
	void SendPartyTrackPayment()
	{
		var _popup = UIPopupWindow.Open("SendPartyTrackPayment",null);
		_popup.SetContent(_popup.UIContentParts.UIScrollObject);
		var _ScrollObj = _popup.GetContent() as ScrollObject;

		PullDown EventType = null;
			
		var _type = GameObject.Instantiate(_popup.UIScroolObjectParts.UIText) as GameObject;
		_ScrollObj.AddObject(_type.gameObject);
		_type.GetComponent<Text>().text = "EventType";

		var _typePrefab = GameObject.Instantiate(_popup.UIScroolObjectParts.UIPullDown) as GameObject;
		_ScrollObj.AddObject(_typePrefab.gameObject);

		// Only store rows matching the filter "platform = 2" are offered; the pull-down value is
		// each store id as a string.
		List<CIMstStore> _Stores = DataControllerBase.GetMasterStore(this , "platform = " + 2);
		List<PullDown.PullDownContent> _PullDownDataType = new List<PullDown.PullDownContent>();
		for(int counter = 0;counter < _Stores.Count;counter++)
		{
			var _store = _Stores[counter];
			_PullDownDataType.Add(new PullDown.PullDownContent(_store.name,_store.id.ToString()));
		}
		
		EventType = _typePrefab.GetComponent<PullDown>();
		EventType.SetContent(_PullDownDataType.ToArray());

		_popup.addCancelButton(null,0,0,()=>{
				return true;
		});	
		_popup.addOKButton(null,0,0,()=>{
				// Does nothing if nothing is selected; otherwise the id is looked up again in the
				// full, unfiltered store list before sending.
				var _select = EventType.SelectContent;
				if( _select != null ){
					int _id = Convert.ToInt32(_select.Value);
					// Only a found row is sent.
					CIMstStore _mst = DataControllerBase.GetMasterStore(this , null).Find( (a) => a.id == _id);
					if(_mst != null){
						PartyTrackData.SendPayment(_mst);
					}
				}

				return true;
		});
	}
	
	//登録日を本日から指定日数ずらす
	private void SetLoginDay()
	{
		// The title string is reused for the result popups in the callback.
		var str_title = "ログイン日時設定";

		var _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON ,str_title,string.Empty,null,null,null);
		_popup.SetContent(_popup.UIContentParts.UIScrollObject);
		var _ScrollObj = _popup.GetContent() as ScrollObject;

		UIInput valueInput = GameObject.Instantiate(_popup.UIContentParts.UIInput) as UIInput;
		_ScrollObj.AddObject(valueInput.gameObject);
		valueInput.SetInputType(InputField.ContentType.DecimalNumber);
		valueInput.SetMessage("Value");

		_popup.addCancelButton(null,0,0);
		_popup.addOKButton(null,0,0,()=>{
			// Converted before the panel is hidden; the number goes unchanged to
			// CDebug.SetLoginDay.
			int _value = Convert.ToInt32(valueInput.InputValue);			
			this.HidePanel();
			CDebug debug = new CDebug();
			debug.SetLoginDay( this ,_value , ( result )=>{
				this.ShowPanel();
				if( result ){
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,str_title,"設定しました！",null,null,null);
				}
				else{
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,str_title,"エラーが発生しました。",null,null,null);
				}
			});
			return true;
	});
	}
	
	// ユーザー削除
	void DelUserData()
	{
		// Everything runs from the OK callback of the confirmation; Cancel does nothing.
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK ,"ユーザー削除","ユーザーを削除しますか？",null,() =>
		{
			HidePanel();
            // Deletes one stored key per enum count, passing i + 1 through IndexToEnum for each
            // index.
            int Max = EnumExtension.GetEnumNum<chash_key>();
            for( var i = 0; i < Max; i++)
            {
                // For example, with 3 members this deletes the keys for indexes 1, 2 and 3.
                CHash.Del((i+1).IndexToEnum<chash_key>());
            }
			
			// After the keyed entries, the guide flags and the rest of the data are cleared. The
			// app is reset only when the final popup is confirmed.
			MonoSingleton<UseGuidManager>.instance.AllDeleteFlag();
			Utiles.dataAllClear();
            // ShowPanel runs just before ResetApplication inside the confirmation callback.
            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"ユーザー削除","削除完了",null,() => { ShowPanel();  CachedMonoSingleton<AppManager>.instance.ResetApplication(); return true; },null);
			return true;
		},null);
	}
	// ローカルプッシュ通知
	private void LocalPushTest()
	{
		var str_title = "ローカル通知テスト";
        var _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON ,str_title,string.Empty,null,null,null);
		_popup.SetContent(_popup.UIContentParts.UIScrollObject);
		var _ScrollObj = _popup.GetContent() as ScrollObject;

		UIInput valueInput = GameObject.Instantiate(_popup.UIContentParts.UIInput) as UIInput;
		_ScrollObj.AddObject(valueInput.gameObject);
		valueInput.SetInputType(InputField.ContentType.DecimalNumber);
		valueInput.SetMessage("通知するまでの秒数(s)");

		_popup.addCancelButton(null,0,0);

		_popup.addOKButton(null,0,0,()=>{
			// The number typed is the delay in seconds, passed as the first argument of Show.
			int time = Convert.ToInt32(valueInput.InputValue);
			// The last argument takes bundleIdentifier from the object that Utiles.findEnv(-1)
			// returns.
			MonoSingleton<MobileLocalNotification>.instance.Show(time, "TEST_PUSH","テスト","本文タイトル","本文内容","small_icon","large_icon", Utiles.findEnv(-1).bundleIdentifier);
            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,str_title,"完了",null,null,null);
            return true;
		});
	}
	// ストーリテスト
	void StoryTest()
	{
		var str_title = "ストーリテスト";
		var _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON ,str_title,string.Empty,null,null,null);
		_popup.SetContent(_popup.UIContentParts.UIScrollObject);
		var _ScrollObj = _popup.GetContent() as ScrollObject;

		IDisposable selectRx = null;
		// Holds the selected character id as a string; selectRx copies the pull-down value into it
		// every frame, and changeRx rebuilds the episode list when it changes.
		ReactiveProperty<string> selectValue = new ReactiveProperty<string>();

		PullDown CharaType = null;
		PullDown Storys = null;

		var _chara = GameObject.Instantiate(_popup.UIScroolObjectParts.UIText) as GameObject;
		_ScrollObj.AddObject(_chara.gameObject);
		_chara.GetComponent<Text>().text = "キャラクター";

		var _charaPrefab = GameObject.Instantiate(_popup.UIScroolObjectParts.UIPullDown) as GameObject;
		_ScrollObj.AddObject(_charaPrefab.gameObject);

		List<PullDown.PullDownContent> _CharaPullDownData = new List<PullDown.PullDownContent>();
		// キャラクターからストーリを引っ張る
		List<CIMstCharacter> _MasterCchars  = DataControllerBase.GetMasterCharacter(this , null);
		foreach(var chara in _MasterCchars)
		{
			string name = chara.last_name + chara.first_name;
			string id = chara.id.ToString();
			_CharaPullDownData.Add(new PullDown.PullDownContent(name,id));
		}
		// An extra "0" entry follows the real characters, so episodes stored with character id 0
		// can also be listed.
		_CharaPullDownData.Add(new PullDown.PullDownContent("その他","0"));
		
		CharaType = _charaPrefab.GetComponent<PullDown>();
		CharaType.SetContent(_CharaPullDownData.ToArray());

		 // Like AddPresent, this polls each frame and must be disposed when the popup closes.
		 selectRx = Observable.EveryUpdate().Subscribe(_ => {
			selectValue.Value = CharaType.SelectContent.Value;
		});

		var _episode = GameObject.Instantiate(_popup.UIScroolObjectParts.UIText) as GameObject;
		_ScrollObj.AddObject(_episode.gameObject);
		_episode.GetComponent<Text>().text = "ストーリ";

		var _episodePrefab = GameObject.Instantiate(_popup.UIScroolObjectParts.UIPullDown) as GameObject;
		_ScrollObj.AddObject(_episodePrefab.gameObject);
		Storys = _episodePrefab.GetComponent<PullDown>();


		// The id string is converted to int, and episodes are queried with the filter
		// "character_id = " followed by that number.
		var changeRx = selectValue.ObserveEveryValueChanged(a => a.Value)
						.Select(a => Convert.ToInt32(a))
						.Subscribe( a => {
			// For example, choosing the entry with value "3" queries with "character_id = 3".
			List<CIMstEpisode>_Episodes = DataControllerBase.GetMasterEpisode("character_id = " + a);
			List<PullDown.PullDownContent> _EpisodePullDownData = new List<PullDown.PullDownContent>();
			foreach(var chara in _Episodes)
			{
				_EpisodePullDownData.Add(new PullDown.PullDownContent(chara.name,chara.id.ToString()));
			}
			Storys.SetContent(_EpisodePullDownData.ToArray());
		});

		_popup.addCancelButton(null,0,0,()=>{
			// 明示的に棄却しないとImmortaと化す
			changeRx.Dispose();
			selectRx.Dispose();
			return true;
		});	
		_popup.addOKButton(null,0,0,()=>{
				this.HidePanel();
				// 明示的に棄却しないとImmortaと化す
				changeRx.Dispose();
				selectRx.Dispose();
				
				// The selected episode's value is its id; it is read after both subscriptions are
				// disposed.
				int EpisodeId = Convert.ToInt32(Storys.SelectContent.Value);
				// The panel has already been hidden, and StartAlbum takes over from here.
				MonoSingleton<EpisodeManager>.instance.StartAlbum(EpisodeId, SceneList.eScene._MyPage , 0 , true);//エピソードをアルバムに設定したのち閲覧する
				return true;
		});
	}

	// ラインのLevelを変える
	public void ChangeLineLevel(){
		UIPopupWindow _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON ,"レベル変更",string.Empty,null,null,null);
		_popup.SetContent(_popup.UIContentParts.UIInput);
		UIInput inputObject = _popup.GetContent() as UIInput;
		inputObject.SetInputType(InputField.ContentType.DecimalNumber);
		inputObject.SetMessage("数値を入力して下さい。");
		_popup.addCancelButton(null,0,0);
		_popup.addOKButton(null,0,0,()=>{
				// Convert.ToSingle parses with the current culture, and the result is written
				// straight into the shared mini-game static.
				float _value = Convert.ToSingle(inputObject.InputValue);
				MiniGameGlobalValue.LINE_DIST = _value;
				UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"レベル変更","ﾂﾑ同士の繋がる距離を"+_value.ToString()+"にしました",null,null,null);
				return true;
		});
	}

	// イベントストーリ進行度設定
	public void SetEventStoryProgress()
	{
		// 現在イベントが進行中ではない
		if(!CachedMonoSingleton<EventManager>.instance.EventFlg){
			// The guards run in order: an active event, then an entry, then a selected character;
			// the first failing check shows its error and returns.
			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE ,"エラー","現在イベントは発生していません",null,null,null);
			return ;
		}
		// エントリーしていない
		if(!CachedMonoSingleton<EventManager>.instance.CheckEventEntry()){
			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE ,"エラー","イベントのエントリーがされていません。エントリーしてから実行して下さい。",null,null,null);
			return ;
		}
		// キャラクターが選ばれていない
		if(!CachedMonoSingleton<EventManager>.instance.CheckEventCharacterSelect()){
			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE ,"エラー","キャラクターが選択されていません。クリア状態なら、再度選択しなおしてください。",null,null,null);
			return ;
		}

		// The id of the event being entered is read once and used both for the character lookup
		// and for the progress request.
		int NowEntryId = CachedMonoSingleton<EventManager>.instance.NowEntryEvent;

		CEvent _cEvent = new CEvent();
		// Same prompt and hide-request-show flow as SetStoryProgress, but keyed by the current
		// event entry.
		_cEvent.GetEventMainCharacter(this , NowEntryId , ( CIUserCharacterEvent mainChara )=>{
			List<CIMstCharacter>_MasterCharacter= DataControllerBase.GetMasterCharacter(this , null);
			var _MasterCharacterSelect = _MasterCharacter.Find ((CIMstCharacter a) => {return a.id == mainChara.character_id;});
			var _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON ,"イベントストーリ進行度設定",string.Empty,null,null,null);
			_popup.SetContent(_popup.UIContentParts.UIInput);
			UIInput inputObject = _popup.GetContent() as UIInput;
			inputObject.SetInputType(InputField.ContentType.DecimalNumber);
			inputObject.SetMessage(string.Format("{0}{1}のキャラクター進行度を入力して下さい。", _MasterCharacterSelect.last_name , _MasterCharacterSelect.first_name));
			
			_popup.addCancelButton(null,0,0);
			_popup.addOKButton(null,0,0,()=>{
					int inputInt = Convert.ToInt32(inputObject.InputValue);
					this.HidePanel();
					CDebug debug = new CDebug();
					debug.SetEventStoryProgress(this , NowEntryId , inputInt, ( result )=>{
						this.ShowPanel();
						if( result ){
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "イベントストーリ進行度設定",string.Format("{0}に設定しました！\nいったんマイページに戻ります。" , inputInt) , null, ()=>{
									// On confirming success, EventManager.Init runs before the
									// change to the event page, so that page starts from fresh
									// event state.
									CachedMonoSingleton<EventManager>.instance.Init();
									CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMyPage();
									return true;
								},null);
						}
						else{
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"ストーリ進行度設定","エラーが発生しました。", null,null,null);
						}
					});
					return true;
			});
				
		});
	}

	// イベントIDセット
	public void SetEventId()
	{
		// A single input whose raw text goes to DebugSetEventId.
		var _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON ,"イベントIDセット",string.Empty,null,null,null);
		_popup.SetContent(_popup.UIContentParts.UIInput);
		UIInput inputObject = _popup.GetContent() as UIInput;
		inputObject.SetInputType(InputField.ContentType.DecimalNumber);
		inputObject.SetMessage("セットするイベントIDを入れて下さい。\n通常はIDが最大のもののみが採択されます。それを違うものに変えるレベルです。\n連続厳禁！");
		
		_popup.addCancelButton(null,0,0);
		_popup.addOKButton(null,0,0,()=>{
			// The text is passed as typed, without conversion, together with true.
			CachedMonoSingleton<EventManager>.instance.DebugSetEventId( inputObject.InputValue, true);
			return true;
		});
	}

}
