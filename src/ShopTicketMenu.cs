/*
 * Drives the story ticket purchase menu. Start requests the store items and the user profile,
 * whose callbacks raise DataFlg and UserFlg; MakeList waits for both, builds one button per item
 * and ends the screen fade. A button press reaches BuyTicket, which locks input and asks for a
 * birth year and month when none is registered; CheckAage then works out the age and shows a
 * guardian warning under 20 before BuyJewel makes the purchase. ActionFlg is the shared lock,
 * cleared by ActionOk from opened popups and from a successful release purchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Core.Base;
using Core.Atlas;
using Core.Scene;


/// <summary>
/// ショップ右メニュー表示
/// </summary>
public class ShopTicketMenu : MonoBehaviour
{
	public GameObject button_obj;
	public GameObject NoItemBase;
	/// <summary>
	/// More items than this keeps the scrollbar in MakeList; six or fewer hide it and clamp the
	/// scroll view.
	/// </summary>
	private const int max_button = 6;
	private List<CIMstStore> ShopItemList;
	private CShop cUserShop;

	/// <summary>
	/// CheckAage shows the guardian warning when the computed age is below this.
	/// </summary>
	const int MinorsAge = 20;
	/// <summary>
	/// GetBirthday adds the year dial's index to this.
	/// </summary>
	const int StartYear = 1900;
	const int StartMonth = 1;

	/// <summary>
	/// DataFlg is raised by the item callbacks and UserFlg by the profile callback; MakeList waits
	/// until both are true.
	/// </summary>
	private bool DataFlg = false;
	private bool UserFlg = false;

	string LastScene;

	CUser cUser;
	private CIUserProfile UserProfile = new CIUserProfile();
	/// <summary>
	/// SetUserAge sets -1 when no birthday is registered.
	/// </summary>
	private int UserAge = 0;
	/// <summary>
	/// False while a birthday registration is in flight; SetUserAge waits on it so the age comes
	/// from the refreshed profile.
	/// </summary>
	private bool SetAgeFlg = true;

	/// <summary>
	/// Purchase lock checked by BuyTicket and by the scenes' back buttons; ActionOk clears it.
	/// </summary>
	public bool ActionFlg = false;

	public PopupContentBase UiDialPrefab;
	public PopupContentBase BuyResultJewel;

	//=========================================================================

	/// <summary>
	/// ヘッダーUI
	/// </summary>
	private UIHeader m_UIHeader;
	private UIHeader mUIHeader {
		get {
			// Loaded on first use and cached after that.
			if (m_UIHeader == null)	m_UIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader);
			return m_UIHeader;
		}
	}

	//=========================================================================

	/// <summary>
	/// Start処理.
	/// </summary>
	private void Start()
	{
		//戻るボタンタップ後に購入画面を開いた時の
		//戻るボタンの変更に使用
		LastScene = CHash.Get<string>(chash_key.PREV_SCENE);

		// デバッグ時にはUnity接続で処理するための状態遷移
		if (Utiles.debug)
		{
			// The debug path fetches items through CShop instead of the purchase manager.
			Init(true);
			StartCoroutine(this.MakeList());
		}
		// UnityIAP使用版
		else
		{
			PurchaseManager pm = MonoSingleton<PurchaseManager>.instance;

			// 課金処理の準備が完了
			if (pm.IsReady)
			{
				Init(false);
				
				// ローディングを継続し続ける為に継続する時間をリセットする
				MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
				StartCoroutine(this.MakeList());
			}
			// 課金処理が利用できない
			else
			{
				// フェード中の可能性もあるので、フェード完了
				CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
				// Without a ready purchase manager, no list is built and only the empty-shop panel
				// is shown.
				this.NoItemBase.SetActive(true);
			}
		}
	}

	//=========================================================================

	/// <summary>
	/// リスト作成.
	/// </summary>
	private System.Collections.IEnumerator MakeList()
	{
		// データ取得待ち
		while (!this.DataFlg || !this.UserFlg)
		{
			// Polls once a frame until both the item and the profile callbacks have run.
			yield return null;
		}

		GameObject ScrollButtonList = transform.Find("ScrollButtonList").gameObject;
		GameObject Scrollbar = transform.Find("Scrollbar").gameObject;

		int count = 0;
		for(int i = 0; i < ShopItemList.Count; i++)
		{
			GameObject button  = GameObject.Instantiate(button_obj) as GameObject;
			button.transform.SetParent(ScrollButtonList.transform);
			button.transform.localScale = new Vector3(1, 1, 1);
			button.transform.localPosition = new Vector3(button.transform.localPosition.x,button.transform.localPosition.y,0);
			button.AddComponent<ShopJewelTicketPointChecker>().ShopTicketMenu = this.GetComponent<ShopTicketMenu>();

			//ボタン名の名前標記
			GameObject button_text_obj = button.transform.Find("Button_Text").gameObject;
			Text button_text = button_text_obj.GetComponent<Text>();
			// Example: name N, paid 10, free 2 and price 1000 give N, then 12枚1000円, and the extra
			// line below adds (10枚＋おまけ2枚).
			button_text.text = ShopItemList[count].name + "\n" + String.Format("{0}枚", (ShopItemList[count].free_value + ShopItemList[count].paid_value)) + String.Format("{0}円", ShopItemList[count].price);

			if(0 < ShopItemList[count].free_value)
			{
				button_text.text += "\n" + String.Format("({0}枚＋おまけ{1}枚)", ShopItemList[count].paid_value, ShopItemList[count].free_value);
			}

			GameObject ribbon_text_obj = button.transform.Find("Ribbon_Text").gameObject;
			// Items with an empty comment lose both ribbon objects; the others show the comment on
			// the ribbon.
			if(ShopItemList[count].comment == String.Empty)
			{
				GameObject Ribbon = button.transform.Find("Ribbon").gameObject;
				GameObject.DestroyImmediate(Ribbon);
				GameObject.DestroyImmediate(ribbon_text_obj);
			}
			else
			{
				//リボン部分のテキスト
				Text ribbon_text = ribbon_text_obj.GetComponent<Text>();
				ribbon_text.text = ShopItemList[count].comment;
			}

			shop_btn_buyticket BuyJewel = button.GetComponent<shop_btn_buyticket>();
			// Each button keeps its item and this menu, so a click reaches BuyTicket with that
			// item.
			BuyJewel.SetStatus(ShopItemList[count], this.gameObject.GetComponent<ShopTicketMenu>());
			count++;
		}

		if(ShopItemList.Count > max_button)
			Scrollbar.GetComponent<Scrollbar>().value = 1;
		else
		{
			Scrollbar.SetActive(false);
			transform.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
		}

		// An empty list still goes through the scroll setup above before the empty panel is shown.
		if(ShopItemList.Count == 0)
		{
			NoItemBase.SetActive(true);
		}

		//ローディング待ち処理時にはフェード出現開始、状態のためフェード完了
		CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();

	}

	//=========================================================================
	//課金処理
	//=========================================================================

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Init(bool EditerFlg)
	{
		//データ取得フラグ
		this.DataFlg = false;
		// Both flags are cleared before the requests start, so MakeList waits for fresh results.
		UserFlg = false;
		if(EditerFlg)
		{
			cUserShop = new CShop();
			// Debug data goes straight into ShopItemList without the type filter that
			// GetPurchaseData applies.
			cUserShop.getAppStoreItems(this, 2, 1, (List<CIMstStore> result) => 
				{
					this.ShopItemList = result;
					this.DataFlg = true;
					// ローディングを継続し続ける為に継続する時間をリセットする
					MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
				}
			);			
		}
		else
		{
			//ゲームサーバーから課金アイテムを取ってくる.
			StartCoroutine(GetPurchaseData());
		}

		// The profile request runs in both branches; its callback is what raises UserFlg.
		SetProfile();
	}

	private void SetProfile()
	{
		cUser = new CUser();
		// Also called after a purchase to refresh ticket counts; the new CUser replaces the one
		// SetAge uses.
		cUser.getUserProfile(this, (CIUserProfile result) =>
			{
				this.UserProfile = result;
				UserFlg = true;
				// ローディングを継続し続ける為に継続する時間をリセットする
				MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
			});
	}

	private IEnumerator GetPurchaseData()
	{
		// フレームをひとつ空けないと正常に動かない
		yield return null;

		// unity iap のマスタデータを取得
		MonoSingleton<PurchaseManager>.instance.GetMasterData(
			(List<CIMstStore> result) =>
			{
				// ショップID２(ストーリーチケット)のデータのみ使用
				ShopItemList = result.FindAll(item => item.type == 2);
				DataFlg = true;
				// ローディングを継続し続ける為に継続する時間をリセットする
				MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
			}
		);
	}
	
	public bool BirthdayCheck()
	{
		bool flag = false;
	
		if(!String.IsNullOrEmpty(UserProfile.payment_birthday))
		{
			flag = true;
		}

		return flag;
	}

	public void SetAge(DateTime Birthday)
	{
		SetAgeFlg = false;
		// Only year and month are sent. On success the profile is fetched again, and SetAgeFlg is
		// raised only once it arrives, so SetUserAge reads the new birthday.
		cUser.setPaymentBirthday(this, Birthday.Year, Birthday.Month,
			(bool result) => 
			{
				if(result)
				{
					cUser = new CUser();
					cUser.getUserProfile(this, (CIUserProfile result2) =>
						{
							this.UserProfile = result2;
							SetAgeFlg = true;
						}
					);
				}
				else
				{
					SetAgeFlg = true;
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "生年月登録エラー", "生年月の登録に失敗しました。\n再度お試しください。", null);
				}
			}
		);
	}

	public IEnumerator SetUserAge()
	{
		while(!SetAgeFlg)
		{
			yield return null;
		}

		if(String.IsNullOrEmpty(UserProfile.payment_birthday))
		{
			UserAge = -1;
			yield break;
		}

		// payment_birthday is read as four year digits followed by two month digits; the day is
		// taken as the first.
		int UserYear = int.Parse(UserProfile.payment_birthday.Substring(0,4));
		int UserMonth = int.Parse(UserProfile.payment_birthday.Substring(4,2));

		DateTime UserBirthday = new DateTime(UserYear, UserMonth, 1);
		DateTime Today = DataCommon.GetNowDateTime();
		
		UserAge = Today.Year - UserBirthday.Year;
		// Subtracts a year when the birth month's first day is on or after today moved back by the
		// difference. On that first day itself the age is still one lower, and from the next day
		// on it reaches the new age.
		if (UserBirthday >= Today.AddYears (-UserAge)) 
			UserAge--;

		SetAgeFlg = true;
	}

	public int GetUserAge()
	{
		return UserAge;
	}

	public int GetUserjewel()
	{
		// Sum of paid and free tickets in the last fetched profile.
		return UserProfile.paid_ticket + UserProfile.free_ticket;
	}

	/// <summary>
	/// 購入.
	/// </summary>
	public void BuyJewel(CIMstStore ShopItemStatus, Action result)
	{
		Debug.Log("BuyJewel : " + ShopItemStatus.paid_value + " : " + ShopItemStatus.free_value);

		// The debug path adds paid tickets, then free tickets, through CDebug; the success
		// callback runs only when both additions succeed.
		if (Utiles.debug)
		{	
			CDebug cDebug = new CDebug();
			cDebug.addTicket(this, 1, ShopItemStatus.paid_value,
				(bool result2) =>
				{
					if(result2){
						cDebug.addTicket(this, 2, ShopItemStatus.free_value,
							(bool result3) =>
							{
								if(result3){
									result();
									SetProfile();
								}
								else{
									Debug.Log("error");
								}
							}
						);
					}
					else{
						Debug.Log("error");
					}
				}
			);

		}
		else
		{
			// UnityIAP での課金
			MonoSingleton<PurchaseManager>.instance.Purchase(
				ShopItemStatus
				, (PurchaseManager.ePurchaseResult type, string str, CIMstStore res) =>
				{
					if (type == PurchaseManager.ePurchaseResult.OK)
					{
						// result runs before SetProfile starts the refresh, so ResultBuy reads the
						// pre-purchase ticket total as its before value.
						result();
	
						SetProfile();
						ActionOk();
					}
					else if (type == PurchaseManager.ePurchaseResult.Cancel)
					{
						var content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "購入キャンセル", "購入をキャンセルしました。", null);
						// The cancel and error popups clear the lock once they open.
						content.OnOpenAction += () => { ActionOk(); };
					}
					else
					{
						var content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "購入エラー", "購入エラーが発生しました。", null);
						content.OnOpenAction += () => { ActionOk(); };
					}
				}
			);
		}
	}

	public string GetLastScene()
	{
		return LastScene;
	}

	public void ActionOk()
	{
		ActionFlg = false;

		//ヘッダーのアイコンを操作可能に変更する
		mUIHeader.SetIconState(true);
	}

	/// <summary>
	/// 購入.
	/// </summary>
	public void BuyTicket(CIMstStore ShopItemStatus)
	{
		//アクション中は何も行わない
		if(!ActionFlg && !CachedMonoSingleton<SceneManager>.instance.IsChange)
		{
			// Locks further purchases and the header icons until ActionOk runs.
			ActionFlg = true;
			mUIHeader.SetIconState(false);

			Dial Dial = UiDialPrefab.GetComponent<Dial>();
			Dial.SetText("未成年者保護法のため、生年月が未登録のユーザー様に対し、「運命の恋をしたオトナたち」では生年月の確認させて頂いております。\n登録された情報は運営チーム以外に通知されることは有りませんので、正確な情報の登録をお願い致します。");

			if(!BirthdayCheck())
			{
				var content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "生年月登録", "", UiDialPrefab,() =>
					{
						//Dialから生年月を取ってくる

						GameObject DialObj = GameObject.Find ("UIDial(Clone)");

						// The dial popup is found by its clone name so the chosen year and month
						// can be read from it.
						DateTime BirthDay = GetBirthday(DialObj);

						// A year of 1 takes the error branch; any other year registers the
						// birthday and starts the age check.
						if(BirthDay.Year != 1)
						{
							SetAge(BirthDay);

							// CheckAage waits on SetAgeFlg through SetUserAge, so it does not read
							// the age until the registration finishes.
							StartCoroutine(CheckAage(ShopItemStatus));

						}
						else{
							//未来の生年月でエラー
							var content2 = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "生年月登録エラー", "未来の生年月は登録することが出来ません。\n再度ご入力をよろしくお願いいたします。", null);				
						}

						return true;
					});
				content.OnOpenAction += () => { ActionOk(); };

				
				//キャンセルと登録ボタン
				GameObject button = content.transform.FindChild("Button/Button").gameObject;
				// Child 0 of the button row is labelled cancel and child 1 is labelled register.
				button.transform.GetChild(0).FindChild("Text").GetComponent<Text>().text = "キャンセル";
				button.transform.GetChild(1).FindChild("Text").GetComponent<Text>().text = "登録";
			}
			else
			{
				//誕生月の年齢確認
				StartCoroutine(CheckAage(ShopItemStatus));
			}
		}
	}

	//20才未満の場合の年齢確認
	IEnumerator CheckAage(CIMstStore ShopItemStatus)
	{
		// Waits for any birthday registration to finish and for the age to be computed.
		yield return StartCoroutine(SetUserAge());

		// No registered birthday, which includes a failed registration, ends the flow without
		// buying.
		if(GetUserAge() == -1)
			yield break;

		if(GetUserAge() < MinorsAge)
		{
			//警告
			var content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "未成年者様ご確認", String.Format("{0}を購入します。\n購入する際は、必ず保護者の方の同意を得てご購入下さい。\nこの画面は、お客様がご登録頂いた生年月で20歳をお迎えになる誕生月まで、ご購入の歳に毎回表示されます。\n保護者の同意を得て購入に進む場合は「ＯＫ」ボタンを、そうでない場合は「キャンセル」ボタンをタップして下さい。", "ストーリーチケット"), null,() =>
				{
					BuyJewel(ShopItemStatus, () => {ResultBuy(ShopItemStatus);});
				return true;});
			content.OnOpenAction += () => { ActionOk(); };
			
			//キャンセルと登録ボタン
			GameObject button = content.transform.FindChild("Button/Button").gameObject;
			button.transform.GetChild(0).FindChild("Text").GetComponent<Text>().text = "キャンセル";
			button.transform.GetChild(1).FindChild("Text").GetComponent<Text>().text = "OK";
		}
		else
		{
			// Users aged 20 and over buy directly, without the warning.
			BuyJewel(ShopItemStatus, () => {ResultBuy(ShopItemStatus);});
		}
	}

	//購入結果
	void ResultBuy(CIMstStore ShopItemStatus)
	{
		// Example: with 5 tickets held and an item of 10 paid plus 2 free, the popup shows 5→17.
		BuyResultJewel.GetComponent<ShopJewelTicketUI>().SetResult("ストーリーチケット", GetUserjewel(), GetUserjewel() + ShopItemStatus.paid_value + ShopItemStatus.free_value );
		var content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "購入完了", "", BuyResultJewel);
		content.OnOpenAction += () => { ActionOk(); };

		string LastScene = GetLastScene();
		// When the menu was entered from the shop scene, three buttons are offered: back to shop,
		// use now and keep buying; otherwise there are two.
		if(LastScene == "_Shop")
		{
			content.addButton("Shopに\n戻る", AtlasTable._Common.ecommon.common_btn_m_red, 0, 0, () => {CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Shop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true); return true;});
			content.addButton("さっそく\n使用する",AtlasTable._Common.ecommon.common_btn_m_red, 0, 0, () => {Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_story();return true;});
			content.addCancelButton("続けて\n購入する", 0f, 1, null);
		}
		else
		{
			content.addCancelButton("Shopに\n戻る", 0f, 0, null);
			content.addButton("さっそく\n使用する",AtlasTable._Common.ecommon.common_btn_m_red, 0, 0, () => {Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_story();return true;});
		}
	}

	DateTime GetBirthday(GameObject Content)
	{
		int Year = 0;
		Transform trs_year;
		Transform btn_year;


		trs_year = Content.transform.FindChild ("Dial_Year");
		btn_year = trs_year.transform.FindChild("Dial/Content");
		
		Vector2 p = btn_year.GetComponent<RectTransform> ().anchoredPosition; 
		float temp;
		// Dividing the content's y offset by 57 and adding 0.5 before truncating rounds to the
		// nearest dial index for non-negative offsets.
		temp = p.y / 57;
		
		
		Year = (int)(temp + 0.5f) + StartYear;
		
		Transform trs_month;
		Transform btn_month;
		
		int Month = 0;

		trs_month = Content.transform.FindChild ("Dial_Month");
		
		btn_month= trs_month.FindChild("Dial/Content");
		
		p = btn_month.GetComponent<RectTransform> ().anchoredPosition; 
		temp = p.y / 57;
		
		
		// Example: a y of 171 gives index 3, so the month is 4.
		Month = (int)(temp + 0.5f) + 1;
		
		Debug.Log(Year.ToString () + " 年 " + Month.ToString () + " 月 ");
		
		// The day is fixed to the first, matching how SetUserAge builds the birthday.
		DateTime tempTime = new DateTime(Year, Month, 1);
		
		return tempTime;
	}
}
