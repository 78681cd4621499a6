/*
 * Handles the tap for the talk-completion bonus story of the main character. It loads every TALK
 * episode and takes the first TACKC episode, the reward, then fetches the album list once. A
 * completion check requires every talk episode to be present in that list. If the check passes,
 * the profile and shop row are loaded, and the same list tells whether the reward is already
 * owned. The player then gets either a read popup or a purchase popup that checks jewels or stars
 * before buying. If the check fails, an ErrorStory popup shows a per-character balloon message and
 * offers no purchase. IsPushButton on the scene and the header icons are held from the tap until a
 * popup opens.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using System.Collections.Generic;
using Core.Atlas;

public class TackComp : MonoBehaviour
{
	// Use this for initialization
	private void Start()
    {
        // Cast once at Start; the button must sit in the my-page scene.
        var mypage = (MyPageScene)CachedMonoSingleton<SceneManager>.instance.getNowScene();
		GetComponent<Button>().onClick.AddListener(() =>
		{            
			// Taps are ignored during a scene change.
			if (CachedMonoSingleton<SceneManager>.instance.IsChange)
            {
                return;
            }
            // Shared guard with the men's-story button; it is cleared in each branch just before
            // its popup opens.
            if (mypage.IsPushButton)
            {
                return;
            }
            mypage.IsPushButton = true;
            // ヘッダの設定を取得
            UIHeader mUIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal, null);
            mUIHeader.SetIconState(false);
			CUser user = new CUser();
			user.getMainCharacter(this, (mainChara) =>
			{
				// トークコンプエピソードを取得
				List<CIMstEpisode> m_episodes = DataControllerBase.GetMasterEpisode (string.Format ("type={0} and character_id={1}", (int)CEpisode.TYPE.TALK, mainChara.id));
				// m_episodes holds all TALK episodes, which are the completion requirement. The
				// TACKC lookup takes index 0, so master data needs one per character.
				var tackCopmEpisode = DataControllerBase.GetMasterEpisode(string.Format("type={0} and character_id={1}", (int)CEpisode.TYPE.TACKC, mainChara.id))[0];
				var album = new CAlbum();
					
                // This single album fetch serves both the completion check and, later, the owned
                // check for the reward.
                album.getMainAlbums(this, mainChara.id, (int)CEpisode.TYPE.MEN, 0, (List<CIUserAlbum> albums) =>
				{
					// check stays true only if every talk episode id is in the list, and the loop
					// stops at the first miss. With no talk episodes the loop is skipped and check
					// stays true. A null list with any talk episode makes it false.
					bool check = true;
					foreach (var episode in m_episodes)
					{
						if (albums == null || !albums.Exists(a => a.id == episode.id))
						{
							check = false;
							break;
						}
					}
                    // AssetBundleで指定したキャラクターのコンプ版画像を取ってくる
                    CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(string.Format("end_story_comp_{0}", mainChara.id), (spr) =>
                    {
                        // The sprite named from the character id, e.g. end_story_comp_2, is loaded
                        // before branching so all three popups can show it.
                        if (check)
                        {
                            // 会話コンプ特典の購入フロー
                            user.getUserProfile(this, (profile) =>
                            {
                                var shop = new CShop();
                                var masterShop = shop.GetMasterShop(this, null);
                                // The shop row is matched by a master shop id equal to the reward
                                // episode id.
                                var shopData = masterShop.Find(a => a.id == tackCopmEpisode.id);
                                // The reward id missing from the album list means it has not been
                                // bought yet.
                                if (!albums.Exists(a => a.id == tackCopmEpisode.id))
                                {
                                    // Purchase branch: flag and header are restored, then the buy
                                    // popup opens with balance fields from the profile.
                                    mypage.IsPushButton = false;
                                    mUIHeader.SetIconState(true);
                                    UIPopupWindow popupWindow = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL, string.Format("{0}を購入", "会話コンプ"), string.Empty, mypage.BuyStoryPrefab);
                                    var content = (BuyStory)popupWindow.GetContent();
                                    content.Set("会話コンプ特典のスペシャルカレ目線ストーリーが購入できます。", spr, shopData, profile, "購入しますか？");


                                    popupWindow.addButton("購入", AtlasTable._Common.ecommon.common_btn_m_red, 200, 0, () =>
                                    {
                                        // A STONE price is compared with free plus paid jewels,
                                        // e.g. price 200 against 80 free and 100 paid gives 200 >
                                        // 180 and opens the jewel-shop prompt. Any other currency
                                        // is compared with profile.money.
                                        if (shopData.money_type == (int)CShop.MONEY_TYPE.STONE)
                                        {
                                            if (shopData.money > profile.free_stone + profile.paid_stone)
                                            {
                                                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, string.Format("{0}を購入", "会話コンプ"),
                                                                            "ジュエルが不足しています。\nショップでジュエルを購入しますか？",
                                                                            null, 
                                                                            () => { CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ShopJewel, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true); return true; });
                                                return true;
                                            }
                                        }
                                        else
                                        {
                                            // A star shortage offers the mini-game top scene.
                                            if (shopData.money > profile.money)
                                            {
                                                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, string.Format("{0}を購入", "会話コンプ"),
                                                                            "スターが足りません。\nGameへ行きますか？",
                                                                            null,
                                                                            () => { CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MiniGame_Top, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true); return true; });
                                                return true;
                                            }
                                        }
                                        // One unit is bought, keyed by shop_id.
                                        List<DataSet> buy = new List<DataSet>();
                                        DataSet set = new DataSet();
                                        set.id = shopData.shop_id;
                                        set.value = 1;
                                        buy.Add(set);
                                        shop.buyGameShopItem(this, buy, (buyResult) =>
                                            {
                                                // A non-null result starts the reward episode
                                                // immediately; null shows a purchase-error popup.
                                                if (buyResult != null)
                                                {
                                                    MonoSingleton<EpisodeManager>.instance.StartAlbum(tackCopmEpisode.id, SceneList.eScene._MyPage, 0);
                                                }
                                                else
                                                {
                                                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, string.Format("{0}を購入", "会話コンプ"), "購入エラーが発生しました。");
                                                }

                                            });
                                        return true;
                                    });
                                }
                                else
                                {
                                    // Already owned: the popup only offers to start the reward
                                    // episode again.
                                    mypage.IsPushButton = false;
                                    mUIHeader.SetIconState(true);
                                    UIPopupWindow popupWindow = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL, "会話コンプ", string.Empty, mypage.BuyStoryPrefab);
                                    var content = (BuyStory)popupWindow.GetContent();
                                    content.Set("会話コンプ特典のスペシャルカレ目線ストーリーが購入できます。", spr, shopData, profile, "購入済みです");
                                    popupWindow.addButton("ストーリーを読む", AtlasTable._Common.ecommon.common_btn_m_red, 0, 0, () =>
                                    {
                                        MonoSingleton<EpisodeManager>.instance.StartAlbum(tackCopmEpisode.id, SceneList.eScene._MyPage, 0);
                                        return true;
                                    }).SetFontSize(18);
                                }
                            });
                        }
                        else
                        {
                            // Incomplete: the flag and header are restored and no purchase path is
                            // opened.
                            mypage.IsPushButton = false;
                            mUIHeader.SetIconState(true);
                            // 各キャラのエラー吹き出しメッセージを設定
                            string note= string.Empty;
                            // Picks the balloon line by character id 1 to 5; any other id leaves
                            // note empty.
                            switch(mainChara.id)
                            {
                                case 1:
                                    note = "俺の気持ち、お前には全て知って欲しかった次、コンプして今より深く知り合あおうな！";
                                    break;
                                case 2:
                                    note = "あれ？オレの想いを、コンプできなかった？次は、もっとオレの事知って欲しいよ～！";
                                    break;
                                case 3:
                                    note = "本当の俺の気持ち……まだまだ全部、お前に伝わってないみたいや次は、コンプしてな！";
                                    break;
                                case 4:
                                    note = "コンプできなかった？君に対する気持ちを、知って欲しかったな。次、がんばってね！";
                                    break;
                                case 5:
                                    note = "オレの気持ちの一部がお前に伝わってない？次、コンプしろよ！　気持ち、伝えたいんだ";
                                    break;
                            }
                            // An OK-only popup with ErrorStory content, which indexes its
                            // character sprites by id minus 1.
                            UIPopupWindow popupWindow = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, string.Format("{0}を購入", "会話コンプ"), string.Empty, mypage.ErrorStoryPrefab);
                            var content = (ErrorStory)popupWindow.GetContent();
                            content.Set("Talkで発生する会話を全て見ていないので会話コンプ特典は購入できません。", spr, mainChara.id, note);
                        }
                    });
				});
			});
		});
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
