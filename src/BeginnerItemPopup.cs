/*
 * Shows a beginner shop popup with one buy button per offered item and a countdown. On Start it
 * requests the user's profile, finds the master event of type 35 for the current scene and fetches
 * that event's shop items. It then wires each button in BuyItemList to the item at the same index,
 * or marks the button as already bought. Pressing a wired button opens a BeginnerItemBuyPopup in
 * buy mode, whose OK either buys through the event or offers the jewel shop. The countdown runs
 * seven days from the account's creation time and is redrawn every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BeginnerItemPopup : DefaultPopupBase
{
	[Serializable]
	private class ItemClass
	{
		public Button BuyBtn;
	}

	/// <summary>
	/// The placeholders are the days, hours, minutes and seconds of the remaining time.
	/// </summary>
	private const string LimitText = "あと{0}日 {1}:{2}:{3}";

	public Text TopText;

	/// <summary>
	/// Buttons are paired with shop results and with TopImgList purely by list position, so all
	/// three lists must be in the same order.
	/// </summary>
	[SerializeField]
	private List<BeginnerItemPopup.ItemClass> BuyItemList;

	private SceneBase NowScene;

	public Sprite BtnAlreadyBuy;

	public BeginnerItemBuyPopup BuyPop;

	public List<Sprite> TopImgList;

	/// <summary>
	/// Holds the latest profile received; every jewel total here is free_stone plus paid_stone.
	/// </summary>
	private CIUserProfile UserProfile = new CIUserProfile();

	/// <summary>
	/// Deadline for the countdown, assigned in the SetLimit callback; until then it keeps the
	/// default DateTime value.
	/// </summary>
	private DateTime LimitDate = default(DateTime);

	private int EventId;

	private void Start()
	{
		this.UpdateUserProfile();
		this.GetShopData();
		this.SetLimit();
	}

	private void UpdateUserProfile()
	{
		CUser cUser = new CUser();
		cUser.getUserProfile(this, delegate(CIUserProfile result)
		{
			this.UserProfile = result;
		});
	}

	private void GetShopData()
	{
		// Selects master events of type 35, and only the first match is used.
		string cond = "type = " + 35;
		this.NowScene = Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene();
		List<CIMstEvent> masterEvent = DataControllerBase.GetMasterEvent(this.NowScene, cond);
		// With no matching event, the assertion reports the problem and the method returns,
		// leaving every button without a listener.
		if (masterEvent.Count == 0)
		{
			Debug.Assert(false, "Shop Data Not Found");
			return;
		}
		this.EventId = masterEvent[0].id;
		CShop cShop = new CShop();
		cShop.GetShopSetItem(this.NowScene, masterEvent[0].id, 0, 0, delegate(List<CIMstShop> result)
		{
			// Count walks BuyItemList, the shop results and TopImgList in step, so the third
			// button gets result[2] and TopImgList[2].
			int Count = 0;
			this.BuyItemList.ForEach(delegate(BeginnerItemPopup.ItemClass obj)
			{
				if (!this.CheckItemBought(result[Count].shop_id, this.EventId))
				{
					// Copying into locals gives each listener its own item and image; reading
					// Count inside the listener would see its final value after the loop.
					CIMstShop item = result[Count];
					Sprite TopImage = this.TopImgList[Count];
					this.BuyItemList[Count].BuyBtn.onClick.AddListener(delegate
					{
						this.OpenBuyPop(item, TopImage);
					});
				}
				else
				{
					// An item that is already bought gets the BtnAlreadyBuy sprite and a disabled
					// Button, and no listener is added.
					this.BuyItemList[Count].BuyBtn.GetComponent<Image>().sprite = this.BtnAlreadyBuy;
					this.BuyItemList[Count].BuyBtn.enabled = false;
				}
				Count++;
			});
		});
	}

	private void OpenBuyPop(CIMstShop ShopData, Sprite TopImage)
	{
		// Owned jewels for the second row, e.g. 30 free plus 20 paid shows 50.
		int ownedStone = this.UserProfile.free_stone + this.UserProfile.paid_stone;
		BeginnerItemBuyPopup beginnerItemBuyPopup = (BeginnerItemBuyPopup)Core.Base.CachedMonoSingleton<AppManager>.instance.OpenTemplateWindow(this.BuyPop, null, null, null);
		beginnerItemBuyPopup.SetTopImage(TopImage);
		beginnerItemBuyPopup.SetTopText1("必要ジュエル", string.Format("{0}個", ShopData.money.ToString()));
		beginnerItemBuyPopup.SetTopText2("所持ジュエル", string.Format("{0}個", ownedStone.ToString()));
		beginnerItemBuyPopup.SetBottomText(string.Format("{0}を\n購入しますか？", ShopData.name));
		beginnerItemBuyPopup.ChangeBtnMode(true);
        beginnerItemBuyPopup.SetOkAction(delegate
        {
            // The price check uses the stored profile, and a price equal to the total passes: a
            // price of 50 against 30 free plus 20 paid is allowed.
            if (this.CheckUserMoneyBuy(ShopData.money))
            {
                this.BuyItem(ShopData, TopImage);
            }
            else
            {
                this.OpenNoMoneyPopup(ShopData.shop_id);
            }
        });
	}

	private bool CheckUserMoneyBuy(int Price)
	{
		int num = this.UserProfile.free_stone + this.UserProfile.paid_stone;
		return Price <= num;
	}

	private void BuyItem(CIMstShop ShopData, Sprite TopImage)
	{
		new CShop();
		CEvent cEvent = new CEvent();
		cEvent.buyEventItems(this.NowScene, this.EventId, ShopData.shop_id, delegate(List<CIUserShopResultInfo> result)
		{
			// A null result opens nothing. Otherwise a second popup in result mode shows the
			// jewels spent, the jewels owned and a completion message.
			if (result != null)
			{
				this.UpdateUserProfile();
				int ownedStone = this.UserProfile.free_stone + this.UserProfile.paid_stone;
				BeginnerItemBuyPopup beginnerItemBuyPopup = (BeginnerItemBuyPopup)Core.Base.CachedMonoSingleton<AppManager>.instance.OpenTemplateWindow(this.BuyPop, null, null, null);
				beginnerItemBuyPopup.SetTopImage(TopImage);
				beginnerItemBuyPopup.SetTopText1("消費ジュエル", string.Format("{0}個", ShopData.money.ToString()));
				beginnerItemBuyPopup.SetTopText2("所持ジュエル", string.Format("{0}個", ownedStone.ToString()));
				beginnerItemBuyPopup.SetBottomText(string.Format("{0}の\n購入が完了しました。", ShopData.name));
				beginnerItemBuyPopup.ChangeBtnMode(false);
			}
		}, null);
	}

	/// <summary>
	/// Sets LimitDate to the profile's create_time plus seven days and writes the first countdown.
	/// For example, an account created on day 1 at 10:00 and checked on day 3 at 12:30 shows 4 days
	/// 21:30:0, because the fields are not zero-padded.
	/// </summary>
	private void SetLimit()
	{
		CUser cUser = new CUser();
		cUser.getUserProfile(this.NowScene, delegate(CIUserProfile result)
		{
			string create_time = result.create_time;
			// Convert.ToDateTime parses using the current culture and throws FormatException on
			// text it cannot read.
			DateTime createDate = Convert.ToDateTime(create_time);
			this.LimitDate = createDate.AddDays(7.0);
			DateTime nowDateTime = DataCommon.GetNowDateTime();
			TimeSpan timeSpan = this.LimitDate - nowDateTime;
			this.TopText.text = string.Format("あと{0}日 {1}:{2}:{3}", new object[]
			{
				timeSpan.Days,
				timeSpan.Hours,
				timeSpan.Minutes,
				timeSpan.Seconds
			});
		});
	}

	/// <summary>
	/// ReturnFlg becomes true only inside the callback, when it receives a non-null condition
	/// record; the method returns the flag as it stands when GetUserShopCondition returns.
	/// </summary>
	private bool CheckItemBought(int ShopId, int EventId)
	{
		bool ReturnFlg = false;
		CEvent cEvent = new CEvent();
		cEvent.GetUserShopCondition(this, ShopId, 1, delegate(CIUserShopCondition result)
		{
			if (result != null)
			{
				ReturnFlg = true;
			}
		});
		return ReturnFlg;
	}

	private void OpenNoMoneyPopup(int ShopId)
	{
		// The OK handler switches to the jewel shop scene with a fade using ChangeType.ALLDestory.
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "ショップ", "ジュエルが足りません。ジュエルショップで購入しますか？", null, delegate
		{
			Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ShopJewel, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
			return true;
		}, null);
	}

	/// <summary>
	/// Redraws the remaining time every frame. After the deadline the TimeSpan is negative and each
	/// part shows its own sign, so one hour past the deadline reads 0 days -1:0:0.
	/// </summary>
	private void Update()
	{
		DateTime nowDateTime = DataCommon.GetNowDateTime();
		TimeSpan timeSpan = this.LimitDate - nowDateTime;
		this.TopText.text = string.Format("あと{0}日 {1}:{2}:{3}", new object[]
		{
			timeSpan.Days,
			timeSpan.Hours,
			timeSpan.Minutes,
			timeSpan.Seconds
		});
	}
}
