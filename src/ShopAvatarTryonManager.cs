/*
 * Lets the player try shop items on a male and a female avatar preview and then buy everything
 * they tried from one confirmation popup. TryOnList holds the tried items, and TotalJewel and
 * TotalStar hold their summed prices. Items with money_type 2 count toward jewels and type 1
 * toward stars. The public click handlers run their work through ShopItemManager.MainAction, and
 * each path ends with ActionOk. TryNowFlg blocks a new try-on while an asynchronous avatar change
 * is still running. A reset reverts both avatars by counting change callbacks in ChangeCounts,
 * which WaitChangeOn polls. BuyAll rebuilds the totals and fills the popup, and CheckNoItem then
 * updates the messages and buttons whenever a row toggle changes the totals.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Core.Base;
using Core.Scene;
public class ShopAvatarTryonManager : MonoBehaviour
{	

	// Use this for initialization
	void Start () {
		// Each object is looked up by its scene name, so all five must exist when Start runs. If
		// one is missing, Find returns null and the .transform access throws.
		this.BuyItemBase = GameObject.Find("BuyItemBase").transform.GetComponent<ShopItemListManagerAvatar>();
		this.DummyBase = GameObject.Find("DummyBase");
		this.ShopItemManager = GameObject.Find("ItemManager").transform.GetComponent<ShopItemManager>();
		this.ChangeAvatar = GameObject.Find("Btn_ChangeAvatar").transform.GetComponent<shop_btn_changeavatar>();
		this.FieldManager = GameObject.Find("AvatarFieldBase").transform.GetComponent<ShopAvatarFeildManager>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Returns true only when the current avatar accepts changes and no try-on, item-list coroutine
	/// or avatar turn is in progress.
	/// </summary>
	public bool ChangeCheck()
	{
		var AvatarObj = this.FieldManager.GetNowAvatar();
		if(!AvatarObj.GetComponent<AvatarInfo>().GetChangeFlg())
			return false;
		if(this.TryNowFlg)
			return false;
		if(this.BuyItemBase.CoroutineFlg)
			return false;
		if(this.ChangeAvatar.TurnNowFlg)
			return false;
		return true;
	}

	/// <summary>
	/// TryOn calls ActionOk on every path, so MainAction always gets its completion signal.
	/// </summary>
	public void OnClickTryOn() {
        this.ShopItemManager.MainAction(() => {
			TryOn();
		});
	}
	// 
	private void TryOn() {
		// TapStatus is the item most recently tapped in the item list.
		var TryItem = this.BuyItemBase.TapStatus;
		var AvatarObj = this.FieldManager.GetNowAvatar();

		// While BuckUpFlg is false, every call takes a new snapshot of the avatar's parts into
		// AvatarSetItem.
		if(!this.BuckUpFlg) {
			this.AvatarSetItem = AvatarObj.GetComponent<AvatarInfo>().GetAll();
		}
		// Id 0 means no item is selected, so the try-on ends at once.
		if(TryItem.id == 0) {
			this.TryNowFlg = false;
			this.ShopItemManager.ActionOk();
			return;
		}
		// An entry with the same id and the same money_type is already worn, so nothing changes.
		// The same id with a different money_type passes here and its old entry is replaced
		// further down.
		var Value = this.TryOnList.Find(item => item.id == TryItem.id && 
												item.money_type == TryItem.money_type);
		if(Value != null) {
			this.TryNowFlg = false;
			this.ShopItemManager.ActionOk();
			return;
		}
		// TryNowFlg can only be false past this check, so the early returns below need not clear
		// it.
		if(!this.ChangeCheck()) {
			this.TryNowFlg = false;
			this.ShopItemManager.ActionOk();
			return;
		}
		// The female avatar takes group_id below 51 and the male avatar takes 51 and above. An
		// item for the other body is ignored.
		if(AvatarObj.name == "female(Clone)" && TryItem.group_id >= 51) {
			this.ShopItemManager.ActionOk();
			return;
		}
		if(AvatarObj.name == "male(Clone)" && TryItem.group_id < 51) {
			this.ShopItemManager.ActionOk();
			return;
		}
			
		// Set before the asynchronous load starts and cleared in its callback, so ChangeCheck
		// refuses overlapping try-ons.
		this.TryNowFlg = true;

		// Group 2 is the background, and only one background stays in the list. For example, if a
		// 30-jewel background is worn and a 20-star one is tried, TotalJewel drops by 30,
		// TotalStar rises by 20, and the old entry is removed.
		if(TryItem.group_id == 2) {
			// 背景
			var Index = this.TryOnList.FindIndex(item => item.group_id == 2);
			if(Index != -1) {
				// 2つ目以降試着とリセット時　前の値を計算から消す
				switch(this.TryOnList[Index].money_type) {
				case 2:
					this.TotalJewel -= this.TryOnList[Index].money;
					break;
				case 1:
					this.TotalStar -= this.TryOnList[Index].money;
					break;
				}
				this.TryOnList.RemoveAt(Index);
			}

			switch(TryItem.money_type) {
			case 2:
				this.TotalJewel += TryItem.money;
				break;
			case 1:
				this.TotalStar += TryItem.money;
				break;
			}
			this.TryOnList.Add(TryItem);
			// The sprite loads asynchronously, so the item count refresh and the TryNowFlg clear
			// wait for the callback.
			LoadAssetBundle.instance.LoadSprite(TryItem.id.ToString(), (Sprite sprite) => {
				this.AvatarBG.GetComponent<SpriteRenderer>().sprite = sprite;
				this.BuyItemBase.ItemCounter();
				this.TryNowFlg = false;
			});
		}
		else {
			// アバター
			StartCoroutine(AvatarObj.GetComponent<AvatarInfo>().StartChange(() => {
			// The part ids are taken before the change so that any id missing afterwards can be
			// treated as replaced.
			var BeforeAvatar = AvatarObj.GetComponent<AvatarInfo>().GetId();
			var AfterAvatar = new Dictionary<Transform, string>();
			
				// 試着前のアバターを保存

            	AvatarManager.eBaseType Type;
				// NowAvatar 0 selects the female base type, and any other value selects the male
				// base type.
				if((int)this.ChangeAvatar.NowAvatar == 0) {
					Type = AvatarManager.eBaseType.female;
				}
				else {
	            	Type = AvatarManager.eBaseType.male;
				}
		
				AvatarManager.instance.ChangeAvatar(TryItem.id.ToString(), Type, 
											AvatarObj, () => {
				// Each id from before the change that is no longer among the part values was
				// displaced by the new item, so its tried entry and price must go.
				AfterAvatar = AvatarObj.GetComponent<AvatarInfo>().GetAll();
				var IdList = new List<int>();
				// 入れ替えになるidを取得

				foreach(var v in BeforeAvatar) {
					if(!AfterAvatar.ContainsValue(v)) {
						IdList.Add(int.Parse(v));
					}
				}
				// The same item worn under another money_type is also removed, so its old price is
				// not counted twice.
				if(this.TryOnList.Find(item => item.id == TryItem.id && 
												!(item.money_type == TryItem.money_type)) != null) {
					IdList.Add(TryItem.id);
				}
		
				// For each displaced id, the first matching entry is removed and its price
				// subtracted. For example, swapping a 10-star top for a 15-jewel top gives
				// TotalStar −10 and then TotalJewel +15.
				for(var i = 0;i < IdList.Count;i++) {
					// クリックしたアイテムから入れ替えされたアイテムを検索
					var Index = this.TryOnList.FindIndex(item => item.id == IdList[i]);

                	// 試着したアイテムをリスト・値段計算から消す
                    if(Index != -1) {
                        switch(this.TryOnList[Index].money_type) {
                        case 2:
                            this.TotalJewel -= this.TryOnList[Index].money;
                            break;
                        case 1:
                            this.TotalStar -= this.TryOnList[Index].money;
                            break;
                        }
                        this.TryOnList.RemoveAt(Index);
                    }
				}
                // 試着したアイテムをリスト・値段追加
                this.TryOnList.Add(TryItem);

                switch(TryItem.money_type) {
                case 2:
                    this.TotalJewel += TryItem.money;
                    break;
                case 1:
                    this.TotalStar += TryItem.money;
                    break;
                }
                this.BuyItemBase.ItemCounter();
				// EndChange closes the change that StartChange opened, and only after it is
				// TryNowFlg released.
				AvatarObj.GetComponent<AvatarInfo>().EndChange();
				this.TryNowFlg = false;
				});
			}));
		}
		// ActionOk runs as soon as the asynchronous work has started, not when it finishes.
		this.ShopItemManager.ActionOk();
	}

	/// <summary>
	/// Finds the entry by shop_id before the coroutine starts, casts that part off, and only in the
	/// cast-off callback subtracts its price and removes it from the list.
	/// </summary>
	private void OnClickOff(CIMstShop TryItem, GameObject AvatarObj) 
	{
		var Index = this.TryOnList.FindIndex(item => item.shop_id == TryItem.shop_id);
		StartCoroutine(AvatarObj.transform.GetComponent<AvatarInfo>().StartChange(() => {
			AvatarManager.instance.CastOffAvatar(this.TryOnList[Index].id.ToString(), 
                                                this.TryOnList[Index].type, AvatarObj, () => {
				AvatarObj.transform.GetComponent<AvatarInfo>().EndChange();
                switch(this.TryOnList[Index].money_type) {
                case 2:
                    this.TotalJewel -= this.TryOnList[Index].money;
                    break;
                case 1:
                    this.TotalStar -= this.TryOnList[Index].money;
                    break;
                }
                // リストから消す
                this.TryOnList.RemoveAt(Index);
			});
		}));
	}

	public void OnClickReset() {
        this.ShopItemManager.MainAction(() => {
			TryReset();
		});
	}
	// 
	private void TryReset() {
		// Only acts when there is something to revert. ResetAvatar copies the matching items with
		// FindAll before the lists are cleared, so this order must stay.
		if((this.TryOnList.Count > 0) || (this.RemoveIdList.Count > 0)) {
            ResetAvatar();
			this.TryOnList.Clear();
			this.RemoveIdList.Clear();
			this.TotalJewel = 0;
			this.TotalStar = 0;
			this.BuyItemBase.ItemCounter();
		}
		this.ShopItemManager.ActionOk();
	}

    // Toggle切り替え
	private void ToggleClicked(int toggleNo)
    {

    }

	#region BuyAll

	// buyall
	public void OnClickBuyAll() {
        this.ShopItemManager.MainAction(() => {
		 	BuyAll();
		});
	}

	/// <summary>
	/// An empty list ends at once. Otherwise any earlier popup content under DummyBase is
	/// destroyed, and only its first child.
	/// </summary>
	public void BuyAll() {
        if(this.TryOnList.Count == 0) {
            this.ShopItemManager.ActionOk();
            return;
        }
        if(this.DummyBase.transform.childCount != 0) {
            GameObject.DestroyImmediate(this.DummyBase.transform.GetChild(0).gameObject);
        }
		// The totals are rebuilt from the list because row toggles in an earlier popup may have
		// changed them.
		this.HaveCount = 0;
		this.TotalJewel = 0;
		this.TotalStar = 0;
		var ItemListAvatar = (PopupContentBase)GameObject.Instantiate(this.ItemListAvatarPrefab);

		var ScrollBase = ItemListAvatar.transform.FindChild("ScrollBase").gameObject;
		var ScrollListBase = ScrollBase.transform.FindChild("ScrollListBase").gameObject;
		var BottomMessage = ItemListAvatar.transform.FindChild("BottomMessage").gameObject;
		
		ItemListAvatar.transform.SetParent(this.DummyBase.transform, false);
		
		ItemListAvatar.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		
		BottomMessage.transform.FindChild("MessageBase/Txt_Message1").gameObject.SetActive(false);

		// Adds one popup row per tried item. It counts items the player already holds, adds each
		// price to its currency total, and shows the already-owned message when any held count is
		// positive.
		this.TryOnList.ForEach(item => {
			var Pop = (PopupContentBase)GameObject.Instantiate(this.BuyAvatarBasePrefab);
			var me = Pop.GetComponent<BuyShopItemUI>();
			var HaveItem = this.ShopItemManager.GetItemCount(item.id);
			if(HaveItem != 0) {
				this.HaveCount++;
			}
			Sprite Icon;
			if(item.money_type == 2) {
				Icon = this.BuyItemBase.IconJewel;
				this.TotalJewel += item.money;
			}
			else {
				Icon = this.BuyItemBase.IconStar;
				this.TotalStar += item.money;
			}

			me.SetBuyAvatarList(item.name, item.sense, item.money, HaveItem, Icon);
			me.Type = item.money_type;
			me.Id = item.shop_id;
			if(item.group_id < 50)
				this.ShopItemManager.GetSetSpriteAvatar(item.id, item.group_id, Pop.transform.FindChild("ItemIcon"));
			else
				this.ShopItemManager.GetSetSpriteAvatar(item.id, item.group_id, Pop.transform.FindChild("ItemIcon"));
			
			Pop.transform.localScale = new Vector3(1,1,1);
			Pop.transform.SetParent(ScrollListBase.transform, false);
			
			// 持っていたら
			if(HaveItem > 0) {
				BottomMessage.transform.FindChild("MessageBase/Txt_Message1").gameObject.SetActive(true);
			}
		});
		// SetPrice reads the held currency, fills the price labels and returns the affordability
		// status that decides the button layout.
		this.type = SetPrice(BottomMessage);
		
		// Up to three rows are shown without a scrollbar at 140.9 each, so two rows give a height
		// of 281.8. Longer lists are capped at three rows, 422.7, and scroll elastically.
		if(this.TryOnList.Count <= 3) {
			ScrollBase.transform.FindChild("Scrollbar").gameObject.SetActive(false);
			ScrollBase.transform.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;
			ScrollBase.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(ScrollBase.transform.GetComponent<RectTransform>().sizeDelta.x, 140.9f * this.TryOnList.Count);
		}
		else {
			ScrollBase.transform.FindChild("Scrollbar").gameObject.SetActive(true);
			ScrollBase.transform.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;
			ScrollBase.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(ScrollBase.transform.GetComponent<RectTransform>().sizeDelta.x, 140.9f * 3);
		}
		BottomMessage.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		// The popup height is the scroll area plus the bottom message area.
		ItemListAvatar.GetComponent<BuyShopItemUI>().Height = ScrollBase.transform.GetComponent<RectTransform>().sizeDelta.y + 
			BottomMessage.transform.GetComponent<RectTransform>().sizeDelta.y;
		
		var content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "アバター購入確認", string.Empty, ItemListAvatar);
		
		content.OnOpenAction += () => {
            this.ShopItemManager.ActionOk();
		};
		
		
		// The price labels are looked up in the opened popup. A label that SetPrice destroyed
		// because its total was zero stays null, which makes ChangeJewel or ChangeStar do nothing.
		this.ItemListAvatarPop = GameObject.Find("ItemListAvatar(Clone)(Clone)");

		this.NeedJewel = this.ItemListAvatarPop.transform.FindChild("BottomMessage/PriseBaseList/PriseNeedJewelBase/NeedJewelNum");
		this.NeedStar = this.ItemListAvatarPop.transform.FindChild("BottomMessage/PriseBaseList/PriseNeedStarBase/NeedStarNum");
		
		
		// When everything is affordable, only Cancel and Buy are added. Otherwise two Cancel
		// buttons, Buy, Buy Jewels and Collect Stars are all created, and CheckNoItem decides
		// which of them show.
		if(this.type == Status.Ok) {
            content.addCancelButton("キャンセル", 0, 0, () => {
                BuyCancel();
                return true;
            });
			this.ButtonBuy = content.addOKButton("購入する", 0, 0, () => {
                // Each press adds a new shop_btn_decide_avatarlist component, gathers the item
                // list, closes this popup and then opens the result list with the result and row
                // prefabs.
                shop_btn_decide_avatarlist shop_btn_decide_avatarlist = this.gameObject.AddComponent<shop_btn_decide_avatarlist>();
                shop_btn_decide_avatarlist.GetItemList();
				
				content.Close();
	
				shop_btn_decide_avatarlist.OnClick(this.ItemListAvatarResultPrefab, this.BuyAvatarBasePrefab);
                return true;
            });
        }
		else {
			UICommonButton.ButtonAction ba_Step1 = () => {
				BuyCancel();
				return true;
			};
			
			this.ButtonCancel = content.addCancelButton("キャンセル", 0, 0, ba_Step1);
			this.ButtonCancel2 = content.addCancelButton("キャンセル", 0, 1, ba_Step1);
			// buy
			this.ButtonBuy = content.addOKButton("購入する", 0, 0, () => {
				
				shop_btn_decide_avatarlist shop_btn_decide_avatarlist = this.gameObject.AddComponent<shop_btn_decide_avatarlist>();
				shop_btn_decide_avatarlist.GetItemList();

				content.Close();
				
				shop_btn_decide_avatarlist.OnClick(this.ItemListAvatarResultPrefab, this.BuyAvatarBasePrefab);
                return true;
            });
			// バイジュエル
			this.ButtonNoJewel = content.addOKButton("ジュエルを\n購入する", 0, 0, () => {
				// The tried shop ids are saved under HashKeyShopAvatar before the scene change to
				// the jewel shop. The star button does not save them.
				this.SaveCHash();
				SceneManager.instance.ChangeScene(SceneList.eScene._ShopJewel, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);

                return true;
            });
			this.ButtonNoStar = content.addOKButton("スターを\nあつめる", 0, 0, () => {
				SceneManager.instance.ChangeScene(SceneList.eScene._MiniGame_Top, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
                return true;
            });

            // チェック中にします
			CheckNoItem();
		}

		// トグルのイベントを追加
		var ScrollBaseCon = content.transform.FindChild("ContentRoot/ItemListAvatar(Clone)(Clone)/ScrollBase/ScrollListBase").gameObject;
		// Each row toggle reads the owned count and price back from the row's labels by stripping
		// the 個 suffix. Unchecking negates the price, so a 30個 jewel row gives TotalJewel −30, and
		// it also lowers HaveCount when the item is owned.
		var C_Items = ScrollBaseCon.transform.GetComponentsInChildren<BuyShopItemUI>();

		for(var i = 0;i < C_Items.Length;i++)
		{
			var Toggle = C_Items[i].transform.FindChild("Toggle").GetComponent<Toggle>();
			var SelfTrans = C_Items[i].transform;
			Toggle.onValueChanged.AddListener((result) => {
                // int.Parse throws FormatException if a label holds anything other than an integer
                // followed by the suffix.
                int HCount = int.Parse(SelfTrans.FindChild("HaveBG/HaveNum").GetComponent<Text>().text.Replace("個", String.Empty));
				int Money = int.Parse(SelfTrans.FindChild("PriceBG/PriceNum").GetComponent<Text>().text.Replace("個", String.Empty));
				if(!result) {
					Money = Money * -1;
					if(HCount != 0)
						this.HaveCount--;
				}
				else {
					if(HCount != 0)
						this.HaveCount++;
				}
				if(SelfTrans.GetComponent<BuyShopItemUI>().Type == 2) {
					ChangeJewel(Money);
				}
				else {
					ChangeStar(Money);
				}
			});
		}
	}
	/// <summary>
	/// Only acts while the jewel label exists. It updates the total and the label text, then
	/// re-evaluates the messages and buttons.
	/// </summary>
	private void ChangeJewel(int money) {
		if(this.NeedJewel != null) {
			this.TotalJewel += money;
			this.NeedJewel.GetComponent<Text>().text = string.Format("{0}個", this.TotalJewel.ToString());
			CheckNoItem();
		}
	}
	/// <summary>
	/// The star counterpart of ChangeJewel, guarded by the NeedStar label in the same way.
	/// </summary>
	private void ChangeStar(int money) {
		if(this.NeedStar != null) {
			this.TotalStar += money;
			this.NeedStar.GetComponent<Text>().text = string.Format("{0}個", this.TotalStar.ToString());
			CheckNoItem();
		}
	}

	/// <summary>
	/// Decides the message text and button visibility from the current totals. Zero on both totals
	/// shows the nothing-to-buy message and hides Buy. The Ok layout allows Buy whenever anything
	/// is selected. Other layouts compare the held currency with each total.
	/// </summary>
	private void CheckNoItem() {
		bool BoolGo = false;
		bool BoolJewel = false;
		bool BoolStar = false;
		if(this.TotalJewel == 0 && this.TotalStar == 0) {
			this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message1").gameObject.SetActive(true);
			this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message1").GetComponent<Text>().text = "購入するアイテムがありません。";
			
			this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message2").gameObject.SetActive(false);
		}
		else if(this.type == Status.Ok) {
			this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message2").gameObject.SetActive(true);
			this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message2").GetComponent<Text>().text = "選択したアバターを購入しますか？";
			if(this.HaveCount != 0) {
				this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message1").GetComponent<Text>().text = string.Format("すでに所持している{0}が含まれています。", "アバター");
				this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message1").gameObject.SetActive(true);
				
			}
			else {
				this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message1").GetComponent<Text>().text = string.Empty;
				this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message1").gameObject.SetActive(false);
			}
			BoolGo = true;
		}
		else {
			// For example, with TotalJewel 50 and TotalStar 20 against HaveJewel 60 and HaveStar
			// 10, the star shortfall branch runs and shows the Collect Stars button.
			if(this.TotalJewel > 0) {
				if(this.TotalStar > 0) {
					if((this.HaveJewel >= this.TotalJewel) && (this.HaveStar >= this.TotalStar)) {
						// もしかしてダブリなし&&個数OK&&個数OKでケおけ
						if(this.HaveCount != 0) {
							this.EspMess1 = string.Format("すでに所持している{0}が含まれています。", "アバター");
						}
						else {
							this.EspMess1 = string.Empty;
						}
						this.EspMess2 = "選択したアバターを購入しますか？";
						BoolGo = true;
					}
					// スター足りない
					else if(this.HaveJewel >= this.TotalJewel) 
					{
						this.EspMess1 = "スターが足りません。";
						this.EspMess2 = "Gameをしてスターをためますか？";
						BoolStar = true;
					}
					// ジュエルと足りない
					else if(this.HaveStar >= this.TotalStar) 
					{
						this.EspMess1 = "ジュエルが足りません。";
						this.EspMess2 = "ジュエルを購入しますか？";
						BoolJewel = true;
					}
					else 
					{
						this.EspMess1 = "ジュエル・スターが足りません。";
						this.EspMess2 = "ジュエルを購入する。もしくはスターをためて下さい。";
						BoolJewel = true;
						BoolStar = true;
					}
					
				}
				// ダブリなし&&個数OK
				else if(this.HaveJewel >= this.TotalJewel) 
				{
					if(this.HaveCount != 0) {
						this.EspMess1 = string.Format("すでに所持している{0}が含まれています。", "アバター");
					}
					else {
						this.EspMess1 = string.Empty;
					}
					this.EspMess2 = "選択したアバターを購入しますか？";
					BoolGo = true;
				}
				// 個数NG
				else 
				{
					this.EspMess1 = "ジュエルが足りません。";
					this.EspMess2 = "ジュエルを購入しますか？";
					BoolJewel = true;
				}
			}
			else if(this.TotalStar > 0) {
				if(this.HaveStar >= this.TotalStar) 
				{
					if(this.HaveCount != 0) {
						this.EspMess1 = string.Format("すでに所持している{0}が含まれています。", "アバター");
					}
					else {
						this.EspMess1 = string.Empty;
					}
					this.EspMess2 = "選択したアバターを購入しますか？";
					BoolGo = true;
				}
				else {
					this.EspMess1 = "スターが足りません。";
					this.EspMess2 = "Gameをしてスターをためますか？";
					BoolStar = true;
				}
			}
			
			this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message1").GetComponent<Text>().text = this.EspMess1;
			this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message1").gameObject.SetActive(true);
			this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message2").GetComponent<Text>().text = this.EspMess2;
			this.ItemListAvatarPop.transform.FindChild("BottomMessage/MessageBase/Txt_Message2").gameObject.SetActive(true);
		}
		
		if(this.type == Status.Ok) {
			this.ButtonBuy.gameObject.SetActive(BoolGo);
		}
		else {
			this.ButtonBuy.gameObject.SetActive(BoolGo);
		}
		// These buttons exist only in the non-Ok layout. When both currencies are short, the
		// Cancel in row 1 replaces the one in row 0.
		if(this.type != Status.Ok) {
			this.ButtonNoStar.gameObject.SetActive(BoolStar);
			this.ButtonNoJewel.gameObject.SetActive(BoolJewel);
			
			if(BoolStar && BoolJewel != false) {
				this.ButtonCancel.gameObject.SetActive(false);
				this.ButtonCancel2.gameObject.SetActive(true);
			}
			else {
				this.ButtonCancel.gameObject.SetActive(true);
				this.ButtonCancel2.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Moves the entry from TryOnList to RemoveIdList so that a later reset still reverts it on the
	/// avatar. The totals are not changed here.
	/// </summary>
	public void RemoveItem(int ShopId) {
		var Index = this.TryOnList.FindIndex(item => item.shop_id == ShopId);
		this.RemoveIdList.Add(this.TryOnList[Index]);
		this.TryOnList.RemoveAt(Index);
	}

	/// <summary>
	/// Removes the need and have rows for a currency whose total is zero, and builds a short
	/// shortfall text. The result is Both when both currencies are short, NoJewel when only jewels
	/// are, NoMoney when only stars are, and Ok otherwise.
	/// </summary>
	private Status SetPrice(GameObject BottomMessage)
	{
		// 個数をセットする
		this.HaveJewel = this.ShopItemManager.GetTotalJewel();
		this.HaveStar = this.ShopItemManager.GetTotalStar();
		var EraCheck = false;

		this.SizeLimit = 361;
		Status Success = Status.Ok;
		
		this.EspMess1 = string.Empty;
		this.EspMess2 = string.Empty;
		
		if(this.TotalJewel == 0) {
			GameObject.DestroyImmediate(BottomMessage.transform.FindChild("PriseBaseList/PriseNeedJewelBase").gameObject);
			GameObject.DestroyImmediate(BottomMessage.transform.FindChild("PriseBaseList/PriseHaveJewelBase").gameObject);
			EraCheck = true;
		}
		if(this.TotalStar == 0) {
			GameObject.DestroyImmediate(BottomMessage.transform.FindChild("PriseBaseList/PriseNeedStarBase").gameObject);
			GameObject.DestroyImmediate(BottomMessage.transform.FindChild("PriseBaseList/PriseHaveStarBase").gameObject);
			EraCheck = true;
		}
		
		if(this.TotalJewel != 0) {
			if(this.HaveJewel < this.TotalJewel) {
				this.EspMess1 = "ジュエル";
				this.EspMess2 = "ジュエルを購入しますか？";
				
				Success = Status.NoJewel;
			}
			BottomMessage.transform.FindChild("PriseBaseList/PriseNeedJewelBase/NeedJewelNum").GetComponent<Text>().text = string.Format("{0}個", this.TotalJewel);
			BottomMessage.transform.FindChild("PriseBaseList/PriseHaveJewelBase/HaveJewelNum").GetComponent<Text>().text = string.Format("{0}個", this.HaveJewel);
		}
		
		if(this.TotalStar != 0) {
			if(this.HaveStar < this.TotalStar) {
				// EspMess1 is non-empty here only when the jewel check above found a shortfall.
				if(this.EspMess1 != string.Empty) {
					this.EspMess1 += "・スター";
					this.EspMess2 = "ジュエルを購入する。もしくはスターをためて下さい。";
					Success = Status.Both;
				}
				else {
					this.EspMess1 = "スター";
					this.EspMess2 = "Gameをしてスターをためますか？";
                    Success = Status.NoMoney;
				}
			}
			BottomMessage.transform.FindChild("PriseBaseList/PriseNeedStarBase/NeedStarNum").GetComponent<Text>().text = string.Format("{0}個", this.TotalStar);
			BottomMessage.transform.FindChild("PriseBaseList/PriseHaveStarBase/HaveStarNum").GetComponent<Text>().text = string.Format("{0}個", this.HaveStar);
		}
		
		// The bottom area shrinks by 90 only once, even when both currency rows were removed, and
		// SizeLimit rises from 361 to 451.5.
		if(EraCheck) {
			BottomMessage.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(BottomMessage.transform.GetComponent<RectTransform>().sizeDelta.x, BottomMessage.transform.GetComponent<RectTransform>().sizeDelta.y - 90);
			this.SizeLimit = 451.5f;
		}
		
		if(EspMess1 != string.Empty) {
			
			BottomMessage.transform.FindChild("MessageBase/Txt_Message1").gameObject.SetActive(true);
			BottomMessage.transform.FindChild("MessageBase/Txt_Message2").gameObject.SetActive(true);
			
			// espメッセージ
			BottomMessage.transform.FindChild("MessageBase/Txt_Message1").GetComponent<Text>().text = this.EspMess1;
			BottomMessage.transform.FindChild("MessageBase/Txt_Message2").GetComponent<Text>().text = this.EspMess2;
		}
		return Success;
	}
	#endregion

	// セーブを消す
	private void BuyCancel() {
		// Deletes the saved try-on list.
		CHash.Del(HashKeyShopAvatar);
	}
    // セーブ
	private void SaveCHash() {
		// Builds "2" followed by the comma-joined shop_ids, so shop_ids 101 and 205 give
		// "2,101,205".
		var SaveList = "2";
		this.TryOnList.ForEach( obj => {
			SaveList += "," + obj.shop_id;
		});
		CHash.Add(HashKeyShopAvatar, SaveList);
	}

	// リストからセンスを取得する
	public int GetSetSense() {
		// Sums the sense values of all tried items. An empty list gives 0.
		var SetSense = 0;
        this.TryOnList.ForEach( item => {
        	SetSense += item.sense;
        });

        return SetSense;
	}
    // ジュエル
    public int GetJewel() {
        return this.TotalJewel;
    }
    // スター
    public int GetStar() {
        return this.TotalStar;
    }

    /// <summary>
    /// Returns the live list itself, so any change a caller makes also changes this manager's list.
    /// </summary>
    public List<CIMstShop> GetTryList() {
		return this.TryOnList;
	}
	public List<CIMstShop> GetRemoveList() {
		return this.RemoveIdList;
	}

    /// <summary>
    /// Reverts both avatars, then reloads the background sprite from the field manager's
    /// AvatarBGId.
    /// </summary>
    private void ResetAvatar() {   
    	ResetAvatarFemale();
    	ResetAvatarMale();
		// 試着をリセットする
		LoadAssetBundle.instance.LoadSprite(this.FieldManager.AvatarBGId.ToString(), (Sprite sprite) => {
			this.AvatarBG.GetComponent<SpriteRenderer>().sprite = sprite;
		});
    }
	
	// 女性アバター試着解除
	public void ResetAvatarFemale() {
        // あったら戻す
        var AvatarObj = this.FieldManager.FemaleAvatar;
        // The counter is reset first because WaitChangeOn compares it with the number of callbacks
        // expected.
        this.ChangeCounts[AvatarObj] = 0;
        // Female items are those with group_id below 51, leaving out background group 2. Removed
        // items are included so they are reverted too.
        var FemaleTryList = this.TryOnList.FindAll(item => (item.group_id < 51 && item.group_id != 2));
        FemaleTryList.AddRange(this.RemoveIdList.FindAll(item => (item.group_id < 51 && item.group_id != 2)));
        if(FemaleTryList.Count > 0) {
			// With no saved female items, every tried part is simply cast off. Otherwise the saved
			// ids are reapplied, and WaitChangeOn then casts off tried parts not among them.
			if(this.ShopItemManager.FAvatarItemList.Count == 0) {
				StartCoroutine(AvatarObj.transform.GetComponent<AvatarInfo>().StartChange(() => {
					FemaleTryList.ForEach(obj => {
						AvatarManager.instance.CastOffAvatar(obj.id.ToString(), 
	                                            obj.type, 
	                                            AvatarObj, () => {
							this.ChangeCounts[AvatarObj]++;
						});
					});
					StartCoroutine(WaitChangeOn(AvatarObj, FemaleTryList.Count));
				}));
			}
			else {
	        	StartCoroutine(AvatarObj.transform.GetComponent<AvatarInfo>().StartChange(() => {
					this.ShopItemManager.FAvatarItemList.ForEach(obj => {
			            AvatarManager.instance.ChangeAvatar(obj.ToString(), AvatarManager.eBaseType.female, 
	                                    AvatarObj, () => {
							this.ChangeCounts[AvatarObj]++;
						});
					});
					StartCoroutine(WaitChangeOn(AvatarObj, this.ShopItemManager.FAvatarItemList.Count, 
						FemaleTryList, this.ShopItemManager.FAvatarItemList));
				}));
			}
		}
	}
	// 男性アバター試着解除
	public void ResetAvatarMale() {
        // あったら戻す
        var AvatarObj = this.FieldManager.MaleAvatar;
        this.ChangeCounts[AvatarObj] = 0;
        // Male items are those with group_id 51 and above, which already leaves out background
        // group 2.
        var MaleTryList = this.TryOnList.FindAll(item => item.group_id >= 51);
        MaleTryList.AddRange(this.RemoveIdList.FindAll(item => item.group_id >= 51));
        if(MaleTryList.Count > 0) {
			if(this.ShopItemManager.MAvatarItemList.Count == 0) {
				StartCoroutine(AvatarObj.transform.GetComponent<AvatarInfo>().StartChange(() => {
					MaleTryList.ForEach(obj => {
						AvatarManager.instance.CastOffAvatar(obj.id.ToString(), 
	                                            obj.type, 
	                                            AvatarObj, () => {
							this.ChangeCounts[AvatarObj]++;
						});
					});
					StartCoroutine(WaitChangeOn(AvatarObj, MaleTryList.Count));
				}));
			}
			else {
				StartCoroutine(AvatarObj.transform.GetComponent<AvatarInfo>().StartChange(() => {
					this.ShopItemManager.MAvatarItemList.ForEach(obj => {
			            AvatarManager.instance.ChangeAvatar(obj.ToString(), AvatarManager.eBaseType.male, 
	                                    AvatarObj, () => {
							this.ChangeCounts[AvatarObj]++;
						});
					});
					StartCoroutine(WaitChangeOn(AvatarObj, this.ShopItemManager.MAvatarItemList.Count,
						MaleTryList, this.ShopItemManager.MAvatarItemList));
				}));
			}
		}
	}

	/// <summary>
	/// Polls once per frame until Limit callbacks have come in, then resets the counter. When
	/// TryList is given, AvatarList must also be non-null. Items present in AvatarList are counted
	/// at once without a cast-off, so the count can reach TryList.Count before EndChange runs.
	/// </summary>
	private IEnumerator WaitChangeOn(GameObject AvatarObj, int Limit, 
		List<CIMstShop> TryList = null, List<int> AvatarList = null) {
		while(this.ChangeCounts[AvatarObj] < Limit) {
			yield return null;
		}
		this.ChangeCounts[AvatarObj] = 0;
		if(TryList != null) {
			TryList.ForEach(obj => {
				if(!AvatarList.Exists(item => item == obj.id)) {
                	AvatarManager.instance.CastOffAvatar(obj.id.ToString(), 
                                                        obj.type, AvatarObj, () => {
						this.ChangeCounts[AvatarObj]++;
					});
				}
				else {
					this.ChangeCounts[AvatarObj]++;
				}
			});
			while(this.ChangeCounts[AvatarObj] < TryList.Count) {
				yield return null;
			}
		}
		// 各パーツの取得を終了
    	AvatarObj.transform.GetComponent<AvatarInfo>().EndChange();
	} 

	/// <summary>
	/// Replaces TryOnList with the given list instance and recomputes the totals, counting every
	/// money_type other than 2 as stars. It applies each item, then waits one frame and until
	/// ShopItemManager reports that item's sprite is ready. At the end it clears the screen effect
	/// and opens BuyAll.
	/// </summary>
	public IEnumerator SetEspecially(List<CIMstShop> PopItem){ 
		var MAvatarObj = this.FieldManager.MaleAvatar;
		var FAvatarObj = this.FieldManager.FemaleAvatar;
		
		this.TotalJewel = 0;
		this.TotalStar = 0;
		this.TryOnList = PopItem;
		for(var i = 0; i < this.TryOnList.Count;i++)
		{
			var obj = this.TryOnList[i];
			if(obj.money_type == 2) {
				this.TotalJewel += obj.money;
			}
			else {
				this.TotalStar += obj.money;
			}
			if(obj.group_id == 2) {
				LoadAssetBundle.instance.LoadSprite(obj.id.ToString(), (Sprite sprite) =>
                {
                    this.AvatarBG.GetComponent<SpriteRenderer>().sprite = sprite;
                });
			}
			else if(obj.group_id < 51) {
				AvatarManager.instance.ChangeAvatar(obj.id.ToString(), AvatarManager.eBaseType.female, FAvatarObj, null);
			}
			else {
				AvatarManager.instance.ChangeAvatar(obj.id.ToString(), AvatarManager.eBaseType.male, MAvatarObj, null);
			}
			yield return null;
			while(!this.ShopItemManager.CheckGetSpriteAvatar(obj.id)) {
				yield return null;
			}	
		}
		// ロード終了
		SceneManager.instance.EndScreenEffect();
		BuyAll();
	}
	/// <summary>
	/// Ok gives the plain Cancel and Buy layout, and every other value gives the extended shortfall
	/// layout.
	/// </summary>
	private enum Status
	{
		NoMoney,           // スターが足りない
		NoJewel,		   // ジュエルが足りない
		Both,			   // どっちも足りない
		Ok,
	}
	private ShopItemListManagerAvatar BuyItemBase;
	/// <summary>
	/// The key SaveCHash writes and BuyCancel deletes.
	/// </summary>
	private const string HashKeyShopAvatar = "SHOP_BUY_AVATAR";
	
	// 使いたいToggleといる素材2つ
	public Sprite ToggleOnSprite;
	public Sprite ToggleOffSprite;
	public GameObject AvatarBG;

	#region BuyAll
	
	// Dictionary<目的のAvatarの部分, 取得したいAssetBundleName>
	private Dictionary<Transform, string> AvatarSetItem;

	public BuyShopItemUI ItemListAvatarPrefab;
	public BuyShopItemUI BuyAvatarBasePrefab;
	public BuyShopItemUI ItemListAvatarResultPrefab;
	/// <summary>
	/// Set by SetPrice to 361, or to 451.5 when a currency row was removed.
	/// </summary>
	public float SizeLimit;
	public Button MyButton;
	#endregion
	
	
	
	
	
	private GameObject DummyBase;
	
	
	// 購入中
	private ShopItemManager ShopItemManager;
	private shop_btn_changeavatar ChangeAvatar;
	
	// 選択値段
	private int TotalJewel = 0;
	/// <summary>
	/// Kept in step with every add and remove in TryOnList, and changed again by the popup toggles.
	/// </summary>
	private int TotalStar = 0;
	
	// リスト
	private List<CIMstShop> TryOnList = new List<CIMstShop>();
	// リセットのリスト
	private List<CIMstShop> RemoveIdList = new List<CIMstShop>();
	
	/// <summary>
	/// Controls whether TryOn snapshots the avatar's parts.
	/// </summary>
	private bool BuckUpFlg = false;
	private bool TryNowFlg = false;			// 試着中
	
	private ShopAvatarFeildManager FieldManager;
	private Dictionary<Transform, string> BeforeAvatar;
	
	
	// 予備のメッセージ
	private string EspMess1 = string.Empty;
	private string EspMess2 = string.Empty;
	
	
	/// <summary>
	/// The status returned by the latest SetPrice. CheckNoItem uses it to decide which buttons to
	/// touch.
	/// </summary>
	private Status type;
	
	
	
	#region バイオールのリスト
	
	// 所持個数
	private int HaveJewel;
	private int HaveStar;
	
	
	
	// ボタン、土台
	private GameObject ItemListAvatarPop;
	 
	/// <summary>
	/// Null when SetPrice destroyed the matching price row.
	/// </summary>
	private Transform NeedJewel;
	private Transform NeedStar;
	
	private UICommonButton ButtonBuy;
	private UICommonButton ButtonNoStar;
	private UICommonButton ButtonNoJewel;
	private UICommonButton ButtonCancel;
	private UICommonButton ButtonCancel2;
	
	/// <summary>
	/// Counts the selected rows whose item is already owned. It drives the already-owned message.
	/// </summary>
	private int HaveCount = 0;

	/// <summary>
	/// Per-avatar count of finished change callbacks, which WaitChangeOn compares with the number
	/// of changes expected.
	/// </summary>
	private Dictionary<GameObject, int> ChangeCounts = new Dictionary<GameObject, int>();
	#endregion
}
