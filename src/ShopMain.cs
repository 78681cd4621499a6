/*
 * Runs the shop top screen: it loads the banner and the user profile, changes to the sub-shop
 * scenes, and buys the monthly fee course. The purchase path checks ownership, fetches the store
 * item, asks for a birth year and month if none is registered, confirms with minors and then buys.
 * UserProfile is filled asynchronously by SetProfile and read by BirthdayCheck and GetUserAge, so
 * purchasing expects that callback to have finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core.Atlas;
using System;
using Core.Scene;
using Core.Sound;
using Core.Base;
using Core;
using UnityEngine.UI;


public class ShopMain : MonoBehaviour {
	
	private const int StartYear  = 1900;
	private const int StartMonth = 1;
	private const int MinorsAge  = 20;	//仕様上20歳未満ならば保護者の同意を確認

	/***********************
	 * メンバー変数　宣言  *
	 ***********************/
	public UnityEngine.UI.Image Bana;
	public PopupContentBase	 UiDialPrefab;
	public PopupContentBase	 BuyResultJewel;
	CIUserProfile UserProfile;

	// Use this for initialization
	void Start () {
		StartCoroutine (WaitSprite ());

		SetProfile ();
	}

	/// <summary>
	/// Waits one frame, then asks the server for the banner asset name. A non-null name has
	/// ".unity3d" removed before it is loaded as a sprite, and the image is enabled only when that
	/// sprite arrives; null hides it. In both cases the screen effect ends and the shop guide
	/// starts.
	/// </summary>
	IEnumerator WaitSprite ()
	{
		CShop cs = new CShop (); 
		yield return null;

		cs.GetShopBanner(this, delegate(string result)
		{
			Debug.Log ("result : " + result );
			if(result != null)
			{
				CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(result.Replace(".unity3d",string.Empty),delegate(Sprite spr){
					Bana.sprite = spr;
					Bana.enabled = true;
				});
			}
			else
			{
				Bana.enabled = false;
			}

			CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
				
			MonoSingleton<UseGuidManager>.instance.StartGuid(UseGuidManager.eGuidId.Shop, -1, string.Empty, true);
		}
		);
	}

	/// <summary>
	/// All Click_ handlers fade to their scene with the same arguments, and only the target
	/// differs; Click_Jewel_Monthly_Fee starts the purchase flow instead.
	/// </summary>
	public void Click_Ticket()
	{
		CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._ShopStoryTicket, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory,true,0);
	}

	public void Click_Jewel()
	{
		CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._ShopJewel				, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory,true,0);
	}

	public void Click_Jewel_Monthly_Fee ()
	{
		GetMonthlyFeeDataAndCheck ();
	}

	public void Click_Item()
	{
		CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._ShopItem				,ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory,true,0);
	}

	public void Click_Interior()
	{
		CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._ShopInterior			,ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory,true,0);
	}

	public void Click_Avatar()
	{
		CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._ShopAvatar			,ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory,true,0);
	}
	public void Click_VoiceStory()
	{
		CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._ShopFullVoiceStory	,ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory,true,0);
	}

	/// <summary>
	/// Stores the fetched profile in UserProfile; BirthdayCheck and GetUserAge read it, so they
	/// need this callback to have completed.
	/// </summary>
	void SetProfile ()
	{
		CUser cu = new CUser();
		cu.getUserProfile(this, delegate(CIUserProfile result) {
			UserProfile = result;
			MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
		}
		);
	}

	/// <summary>
	/// Both branches first ask PurchaseManager whether the fee is already held. True shows the
	/// already-purchased popup. False loads store items and passes only the first one to
	/// BuyMonthlyFee; an empty list does nothing.
	/// </summary>
	public void GetMonthlyFeeDataAndCheck ()
	{
		List<CIMstStore> ShopItemList = null;
		// In debug mode the readiness check is skipped and items come from CShop.getAppStoreItems
		// instead of PurchaseManager master data.
		if(Utiles.debug)
		{
			//テスト用ローカル
			MonoSingleton<PurchaseManager>.instance.CheckMonthlyFee (store_type.MONTHLY_FEE_TICKET, delegate(bool CheckResult) {
				if(!CheckResult)
				{
					CShop cs = new CShop(); 
					cs.getAppStoreItems(this,3 ,2 ,delegate(List<CIMstStore> result){
						
						ShopItemList = result;
						
						if(ShopItemList != null && ShopItemList.Count != 0)
						{
							BuyMonthlyFee(ShopItemList[0]);
						}
					});
				}
				else
				{
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE,"本編ストーリーチケットFREEコース","『本編ストーリーチケットFREEコース』を既に購入しています。");
				}
			});
		}
		else
		{
			if (MonoSingleton<PurchaseManager>.instance.IsReady) {
				MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
			} else {
				UIPopupWindow template = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "通信エラー", "現在エラーの為、購入が出来ません。");
				return;
			}

			MonoSingleton<PurchaseManager>.instance.CheckMonthlyFee (store_type.MONTHLY_FEE_TICKET, delegate(bool CheckResult) {
				if(!CheckResult)
				{
					MonoSingleton<PurchaseManager>.instance.GetMasterData(delegate(List<CIMstStore> result) {
						
						MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
						
						// Keeps only master entries whose type is 3; ShopItemList is the captured
						// local, not a field.
						ShopItemList = result.FindAll(item => item.type == 3);
						
						if(ShopItemList != null && ShopItemList.Count != 0)
						{
							BuyMonthlyFee(ShopItemList[0]);
						}
					});
				}
				else
				{
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE,"本編ストーリーチケットFREEコース","『本編ストーリーチケットFREEコース』を既に購入しています。");
				}
			});
		}
	}

	/// <summary>
	/// A registered birthday goes straight to the age check. Otherwise a dial popup asks for year
	/// and month; on OK the dials are read, and year 1 means a future date and shows an error. A
	/// valid date is saved by SetAge before the age check runs.
	/// </summary>
	public void BuyMonthlyFee(CIMstStore ShopItemStatus)
	{
		if(BirthdayCheck())
		{
			CheckAage (ShopItemStatus);
		}
		else
		{
			Dial Content = UiDialPrefab.GetComponent<Dial>();
			Content.SetText("未成年者保護法のため、生年月が未登録のユーザー様に対し、「運命の恋をしたオトナたち」では生年月の確認させて頂いております。\n登録された情報は運営チーム以外に通知されることは有りませんので、正確な情報の登録をお願い致します。");
			UIPopupWindow Usr = UIPopupWindow.OpenTemplate ( UIPopupWindow.Type.CANCEL_OK, "生年月登録", string.Empty, UiDialPrefab, new UICommonButton.ButtonAction(()=>
			                                                                                                                                                                        {
					DateTime SetBirthday = GetBirthday(GameObject.Find("UIDial(Clone)"));

					if(SetBirthday.Year != 1)
					{
						SetAge (SetBirthday,()=>{CheckAage (ShopItemStatus);});
					}
					else
					{
						UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE,"生年月登録エラー","未来の生年月は登録することが出来ません。\n再度ご入力をよろしくお願いいたします。");
					}
					return true;
					
				}
			), null );
		}
	}


	/// <summary>
	/// Turns the dial scroll offsets into a date. Each content's anchoredPosition.y is divided by
	/// the 57-unit row height and rounded to nearest for non-negative values. A year offset of 5130
	/// gives 90, so 1990, and a month offset of 228 gives 4, so month 5. The day is always 1. A
	/// date later than now becomes DateTime(1,1,1), which callers test by its Year.
	/// </summary>
	private DateTime GetBirthday(GameObject Content)
	{
		Transform DialYear            	 				= Content.transform.FindChild ("Dial_Year");
		Transform DialYear_DialContent                 	= DialYear.FindChild ("Dial/Content");
		int            YearPercent  					= 0;

		const float SizeMonth = 57.0f;

		Vector2 size  = DialYear_DialContent.GetComponent<RectTransform>().anchoredPosition;
		float y       = size.y / SizeMonth;

		YearPercent = (int)(y + 0.5f) + StartYear;

		Transform DialMonth            	 				= Content.transform.FindChild ("Dial_Month");
		Transform DialMonth_DialContent               	= DialMonth.FindChild ("Dial/Content");
		int            MonthPercent  					= 0;

		size            = DialMonth_DialContent.GetComponent<RectTransform>().anchoredPosition;
		y               = size.y / SizeMonth;

		MonthPercent = (int)(y + 0.5f) + 1;
	
		
		Debug.Log(YearPercent + " 年 " + MonthPercent + " 月 " );
		
		DateTime SwitchBirthday = new DateTime(YearPercent,MonthPercent,1);

		if(SwitchBirthday.CompareTo(DateTime.Now) >= 1)
		{
			SwitchBirthday = new DateTime(1,1,1);
		}

		return SwitchBirthday;
	}

	//多目的に使用する生年月日登録の確認
	public bool BirthdayCheck()
	{
		bool GetBirthday = false;
		
		if(!string.IsNullOrEmpty(UserProfile.payment_birthday))
		{
			GetBirthday = true;
		}
		
		return GetBirthday;
	}

	/// <summary>
	/// Saves year and month, and on success reloads the profile so payment_birthday is present
	/// before EndAction runs; if the save fails, EndAction is never called and nothing is shown.
	/// </summary>
	public void SetAge(DateTime Birthday,Action EndAction)
	{
		CUser cu = new CUser();
		cu.setPaymentBirthday (this, Birthday.Year, Birthday.Month,delegate(bool result) {
			if(result)
			{
				cu = new CUser();
				cu.getUserProfile(this, delegate(CIUserProfile result2) {
					UserProfile = result2;
					EndAction();
				}
				);
			}
		}
		);
	}

	/// <summary>
	/// Reads payment_birthday as four year digits followed by two month digits, using day 1. The
	/// year difference drops by one when the birth date is not before now shifted back that many
	/// years. Born in month 5 of year Y and checked during month 4 of Y+20, the difference 20
	/// becomes 19.
	/// </summary>
	private int GetUserAge()
	{
		int Age = 0;
		int Year = int.Parse(UserProfile.payment_birthday.Substring(0,4));
		int Month = int.Parse(UserProfile.payment_birthday.Substring(4,2));

		DateTime Biethday = new DateTime(Year,Month,1);

		DateTime Now = DataCommon.GetNowDateTime();
		
		Age = Now.Year - Biethday.Year;
		
		if(Biethday >=  Now.AddYears(-Age)) 
		{ 
			Age--; 
		}

		return Age;
	}

	/// <summary>
	/// Under MinorsAge a cancel/OK confirmation appears; its OK buys and its cancel only closes.
	/// Otherwise the purchase starts at once; either way a successful buy ends in ResultBuy.
	/// </summary>
	private void CheckAage(CIMstStore ShopItemStatus)
	{
		Debug.Log ("CheckAage : " + ShopItemStatus.id);
		Debug.Log ("GetUserAge() : " + GetUserAge());

		if(GetUserAge() < MinorsAge)
		{

			UIPopupWindow FrameContent = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK,"未成年者様ご確認",String.Format("{0}を購入します。\n購入する際は、必ず保護者の方の同意を得てご購入下さい。\nこの画面は、お客様がご登録頂いた生年月で20歳をお迎えになる誕生月まで、ご購入の歳に毎回表示されます。\n保護者の同意を得て購入に進む場合は「ＯＫ」ボタンを、そうでない場合は「キャンセル」ボタンをタップして下さい。",ShopItemStatus.name),null,new UICommonButton.ButtonAction(()=>{BuyStoreItem(ShopItemStatus,()=>{ResultBuy(ShopItemStatus);});return true;}),new UICommonButton.ButtonAction(()=>{return true;}));
			FrameContent.OnOpenAction += delegate() {
				
			};
			
			// The template's two buttons are relabelled by child order, index 0 as cancel and
			// index 1 as OK, so this depends on that layout.
			GameObject toggleObj = FrameContent.transform.FindChild ("Button/Button").gameObject;
			toggleObj.transform.GetChild(0).FindChild("Text").GetComponent<Text>().text = "キャンセル";
			toggleObj.transform.GetChild(1).FindChild("Text").GetComponent<Text>().text = "OK";
		}
		else
		{
			BuyStoreItem(ShopItemStatus,()=>{ResultBuy(ShopItemStatus);});
		}
	}

	/// <summary>
	/// In debug mode nothing is bought: result runs at once and the profile is refreshed. Otherwise
	/// only ePurchaseResult.OK reloads the header, runs result and refreshes the profile. Cancel
	/// and every other result just show a popup.
	/// </summary>
	public void BuyStoreItem (CIMstStore ShopItemStatus,Action result)
	{
		if(Utiles.debug)
		{
			result();
			SetProfile ();
			
		}
		else
		{
			MonoSingleton<PurchaseManager>.instance.Purchase(ShopItemStatus, (type, str, result2)=>
			                                                 {
				if(type == PurchaseManager.ePurchaseResult.OK)
				{
					((UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader,UIPartsManager.GrobalType.Normal)).Reload();
					result();
					SetProfile ();
				}
				else if(type == PurchaseManager.ePurchaseResult.Cancel)
				{
					var mFrame = UIPopupWindow.OpenTemplate ( UIPopupWindow.Type.CLOSE, "購入キャンセル", "購入をキャンセルしました。");
					mFrame.OnOpenAction += delegate() {
						
					};
				}
				else
				{
					var mFrame = UIPopupWindow.OpenTemplate ( UIPopupWindow.Type.CLOSE, "購入エラー", "購入エラーが発生しました。");
					mFrame.OnOpenAction += delegate() {
						
					};
				}
			}
			                                                 );
		}
	}

	public void SetBtnActionDetail ()
	{
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE,"月額課金コースのご案内","『本編ストーリーチケットFREEコース(月額960円)』を購入いただくと、ストーリーチケットを使用することなく本編ストーリーを読み進めることができます。\n毎日のチケット回復を待たずにストーリーを読み進められます。");
	}

	void ResultBuy (CIMstStore ShopItemStatus)
	{
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE,"月額課金コース購入結果",String.Format("『{0}』の購入が完了いたしました。",ShopItemStatus.name));
		MonoSingleton<PurchaseManager>.instance.SetCheckMonthlyFee (true);
	}
}
