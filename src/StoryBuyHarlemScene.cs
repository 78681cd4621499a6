/*
 * Lets the player buy the main character's harem episode. SetUp chains callbacks through the main
 * character, scenario data, shop master, episode master and owned albums. Ownership decides three
 * things: whether the buy button shows a purchased state or the purchase flow, whether the harem
 * button is visible, and whether Next asks for confirmation. BuyStory checks the balance and
 * either offers a redirect or opens a BuyAvatarUI popup whose OK sends the purchase. Removing or
 * stacking the scene destroys the header and the bottom bar.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using UniRx;
using UniRx.Triggers;

public class StoryBuyHarlemScene : SceneBase
{


	/// <summary>
	/// Holds the scene's UI references; it is serialized so they can be assigned in the editor.
	/// </summary>
	[Serializable]
	class hierarchys
	{
		public Image      Banner;
		public StoryBuyButton BuyButton;
		public Button NextButton;
		public Button HarlemButton;
		public Text MiniText;
        
        public BuyAvatarUI BuyUI;
	}

	[SerializeField]
	hierarchys objects;
	private UIHeader mUIHeader = null;   // ヘッダーの参照
	private UIBottom mUIBottom = null;

	public override bool mAutomaticTransition{ get { return false; } }

	public override string mSceneName{get { return "04_StoryBuyHarlem"; }}

	//呼び出し待機しているときに呼び出されます。終わったら true を self::mSceneWorker.contunue_flg に
	public override IEnumerator Wait_Action()
	{
		this.mUIHeader = (UIHeader)Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader,UIPartsManager.GrobalType.Normal,null);
		this.mUIHeader.SetSubTitle(HeaderTitleList.eHeaderMesId.BuyHarlem);

		this.mUIBottom = (UIBottom)Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom,UIPartsManager.GrobalType.Normal,null);
		this.mUIBottom.SetText(BottomTextList.eBottomMesId.BuyHarlemText);
		yield return 0;
	}

	//UpdateStart開始時に呼び出されるメソッド。 戻り値がtrueになったらUpdateActionに移行
	public override void UpdateStart_Action()
	{
        Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.bgmPlay(BGMID.MENU, 1, false, 0.8f, true);

        SetUp();
	}

	//更新しているときに呼び出されます
	public override void Update_Action()
	{
	}

	//シーンが削除されるときの関数。戻り値がtrueになったら削除開始。(重ねて表示されている時に削除されます)
	public override IEnumerator Removeing_Action()
	{
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader);
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
	}

	//シーンがStackInするときに呼び出されます。
	public override IEnumerator StackIn_Action()
	{
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader);
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
	}

	override public float GameMainSize_W{ get{ return 0.01f; } }   // 作業用シーンはUIを使わないので小さくしておく
	override public float GameMainSize_H{ get{ return 0.01f; } }   // 作業用シーンはUIを使わないので小さくしておく

	private void SetUp()
	{
		CUser user = new CUser();

		user.getMainCharacter(this, (mainChara) => 
			{
				CShop shop = new CShop();
				CAlbum album = new CAlbum();
				Core.Base.MonoSingleton<EpisodeManager>.instance.GetScenarioData((episode, scinarioInfo) => 
					{
						// The scenario entry of type 9 holds the harem item's shop_id in its value
						// field. That shop row's id then serves as the episode id for the lookups
						// and album checks below.
						var herlemScenarioInfo = scinarioInfo.Find(a => a.type == 9);
						var shopInfos = shop.GetMasterShop(this); 
						var herlemShopData = shopInfos.Find(a => a.shop_id == herlemScenarioInfo.value);
						int herlemScenarioId = herlemShopData.id;
						CIMstEpisode mst_herem = null;
						// Fetches the main character's type 8 episodes and finds the harem one.
						// haremId is its 1-based position, so a match at index 1 gives 2. It stays
						// 0 when nothing matches.
						var list = DataControllerBase.GetMasterEpisode(string.Format("type={0} and character_id={1}", 8, mainChara.id));
						int haremId = 0;
						for (int i = 0; i < list.Count; i++) 
						{
							if (list[i].id == herlemScenarioId) 
							{
								mst_herem = list[i];
								haremId = i + 1;
								break;
							}
						}


						// Ownership means the main character's album list contains an entry with
						// the harem episode id.
						album.getMainAlbums(this, mainChara.id, 4,0,(mainAlbums) => 
							{
								bool IsHave = false;
								if(mainAlbums.Exists(a => a.id == herlemScenarioId))
								{
									IsHave = true;
								}
								else
								{
									IsHave = false;
								}

								objects.HarlemButton.gameObject.SetActive(IsHave);

								// Next uses the IsHave value captured here at setup.
								objects.NextButton.onClick.AddListener(()=>
									{
										NextScene(IsHave);
									});


								// The screen effect ends once both the banner flag and the
								// thumbnail flag are set, and Take(1) makes it fire once. The
								// no-banner branch sets its flag at once, so only the thumbnail
								// load is awaited.
								bool loadCheck_img = false;
								bool loadCheck_thumb = false;
								this.UpdateAsObservable().Where(_=> loadCheck_img && loadCheck_thumb).Take(1).Subscribe(
										_ =>
										{
											Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
										}
										);
								if(haremId != 0)
								{
								// The banner key combines the character id and haremId: character
								// 3 with haremId 2 gives img_harem_3_2.
								Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(string.Format("img_harem_{0}_{1}", mainChara.id,haremId), image =>
									{
										objects.Banner.sprite = image;
										loadCheck_img = true;
									});
								}
								else
								{
									objects.Banner.gameObject.SetActive(false);
									loadCheck_img = true;
								}

								// The thumbnail key puts 000 before the character id, so 5 gives
								// thumb_story_0005. The sprite is reused for the buy button and
								// the purchase popup.
								Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(string.Format("thumb_story_000{0}", mainChara.id), (spr) => 
									{
										loadCheck_thumb = true;
										// Owners get a disabled buy button labelled as purchased,
										// whose click shows a notice. Their harem button starts
										// the album for this episode.
										if(IsHave)
										{
											// The title falls back to an empty string when the
											// episode lookup found no match.
											objects.BuyButton.Set(mst_herem != null ? mst_herem.name : string.Empty,"Harem Episode",string.Format("{0}個", herlemShopData.money.ToString()),(money_type)herlemShopData.money_type, "購入済み",spr, 
												()=>
												{
													UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK,"Harem Episode", "購入済みです");
												});

											objects.BuyButton.SetButtonState(false);

											objects.HarlemButton.onClick.AddListener(
												()=>
												{
													Core.Base.MonoSingleton<EpisodeManager>.instance.StartAlbum(herlemScenarioId, SceneList.eScene._MyPage, 0, true);
												});
										}
										else
										{
											// Non-owners get a purchase button that starts
											// BuyStory with this shop row and thumbnail.
											objects.BuyButton.Set(mst_herem != null ? mst_herem.name : string.Empty,"Harem Episode",string.Format("{0}個", herlemShopData.money.ToString()),(money_type)herlemShopData.money_type, "購入",spr, ()=>
												{
													BuyStory(herlemShopData,spr);
												});
										}
									});
							});
					});
			});
	}
    /// <summary>
    /// Loads the profile and compares the price with the balance in the item's currency. It then
    /// either offers a redirect when short or opens the confirmation popup.
    /// </summary>
    private void BuyStory(CIMstShop shopData, Sprite spr)
    {
        var user = new CUser();
        user.getUserProfile(this, (profile) =>
        {
            int userHave = 0;
            // The jewel balance is free plus paid stones, so 50 free and 250 paid cover a price of
            // 300 exactly. Every other money_type uses profile.money.
            if (shopData.money_type == (int)money_type.JEWEL)
            {
                userHave = profile.free_stone + profile.paid_stone;

                // A shortfall opens a cancel/OK prompt whose OK switches to the jewel shop. The
                // method then returns before any purchase popup opens.
                if (shopData.money > profile.free_stone + profile.paid_stone)
                {
                    UIPopupWindow.OpenTemplate(
                    UIPopupWindow.Type.CANCEL_OK,
                    string.Format("{0}を購入", "ハーレムエピソード"),"ジュエルが不足しています。\nショップでジュエルを購入しますか？"
                    ,null
                    ,  // 外部スクリプトで作成したViewのPrefab
                    ()=>
                    {
                        Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(
                        SceneList.eScene._ShopJewel,
                        Core.Scene.ChangeSceneManager.eChangeType.Fade,
                        SceneManager.ChangeType.ALLDestory,
                        true
                    );

                        return true;
                    },  // Okボタン押下時
                    null // キャンセルボタン押下時
                );

                    return;
                }
            }
            else
            {
                userHave = profile.money;

                // When the other currency is short, OK switches to the mini game top scene
                // instead.
                if (shopData.money > profile.money)
                {
                    UIPopupWindow.OpenTemplate(
                    UIPopupWindow.Type.CANCEL_OK,
                    string.Format("{0}を購入", "ハーレムエピソード"), "スターが足りません。\nGameへ行きますか？"
                    , null
                    ,  // 外部スクリプトで作成したViewのPrefab
                    () =>
                    {
                        Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(
                        SceneList.eScene._MiniGame_Top,
                        Core.Scene.ChangeSceneManager.eChangeType.Fade,
                        SceneManager.ChangeType.ALLDestory,
                        true
                    );

                        return true;
                    },  // Okボタン押下時
                    null // キャンセルボタン押下時
                );

                    return;
                }
            }
            // objects.BuyUI is the content template. The content is cast back to BuyAvatarUI and
            // filled with the balance computed above.
            UIPopupWindow win = UIPopupWindow.Open(
               string.Format("{0}を購入", "ハーレムエピソード"),
               objects.BuyUI
            );
            BuyAvatarUI content = (BuyAvatarUI)win.GetContent();
            content.Set(string.Empty, spr, shopData, userHave);
            win.addCancelButton(null, 0f, 0, ()=>
                {
                    return true;
                });
            win.addOKButton(null, 0f, 0, ()=>
                {
                    // The request carries a single DataSet: this item's shop_id with quantity 1.
                    List<DataSet> ds = new List<DataSet>();
                        DataSet data = new DataSet();
                        data.id = shopData.shop_id;
                        data.value = 1;
                        ds.Add(data);
                    // 購入処理
                        var shop = new CShop();
                        shop.buyGameShopItem(this, ds, result =>
                            {
                                // The header reloads after every response. The album starts only
                                // when a result came back, using shopData.id, the same episode id
                                // that SetUp checks.
                                mUIHeader.Reload();
                                if(result != null)
                                {
                                    Core.Base.MonoSingleton<EpisodeManager>.instance.StartAlbum(shopData.id, SceneList.eScene._MyPage,0 ,true);
                                }


                            }, null);
                    return true;
                });
        });
    }


	/// <summary>
	/// An unowned episode needs confirmation before skipping ahead, while owners go straight to the
	/// next scenario.
	/// </summary>
	private void NextScene(bool IsHave)
	{

        if (!IsHave)
        {
            UICommonButton.ButtonAction btnAction = () =>
                {
                    Core.Base.MonoSingleton<EpisodeManager>.instance.StartScenario(true);
                
                    return true;
                };
            UIPopupWindow.OpenTemplate(
            UIPopupWindow.Type.CANCEL_OK,
            string.Format("{0}を購入", "ハーレムエピソード"), "本当にハーレムエピソードを購入せずに次のエピソードに進んでいいですか？"
            , null
            ,  // 外部スクリプトで作成したViewのPrefab
            btnAction// Okボタン押下時
           ,null // キャンセルボタン押下時
            );
        }
        else
        {
            Core.Base.MonoSingleton<EpisodeManager>.instance.StartScenario(true);
        }
	}
}
