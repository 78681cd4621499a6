/*
 * Handles the tap that offers the main character's special men's story. Checks run in a fixed
 * chain of callbacks, each waiting for the previous one: main character, then profile, then the
 * first MEN-type master episode for that character, then the album list. A shop row is matched by
 * that episode's id and a character-specific sprite is loaded. A BuyStory popup then opens in one
 * of two forms. If the episode is already in the album, it offers reading. Otherwise it offers
 * buying, which checks jewels or stars, calls the shop and starts the episode on success. The
 * scene-wide IsPushButton flag and the header icon state are held for the whole chain.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core.Base;
using System.Collections.Generic;
using System;
using Core.Atlas;

public class MensStory : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
        // The current scene is read once at Start and cast to MyPageScene, so the button must live
        // in the my-page scene or the cast throws.
        var mypage = (MyPageScene)CachedMonoSingleton<SceneManager>.instance.getNowScene();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            // Taps are ignored while a scene change is in progress.
            if (CachedMonoSingleton<SceneManager>.instance.IsChange)
            {
                return;
            }
            
            // IsPushButton is shared with the talk-completion button; setting it blocks repeat
            // taps while the server calls run, and both popup branches clear it just before
            // opening.
            if (mypage.IsPushButton)
            {
                return;
            }
            mypage.IsPushButton = true;
            // ヘッダの設定を取得
            UIHeader mUIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal, null);
            // Header icons stay disabled for the same span and are re-enabled together with the
            // flag reset.
            mUIHeader.SetIconState(false);
            var user = new CUser();
            user.getMainCharacter(this, (mainChara) =>
            {
                // The profile supplies the balances shown and checked later. The episode lookup
                // inside takes index 0 of its query, so master data must hold a MEN episode for
                // every main character.
                user.getUserProfile(this, (profile) =>
                {
                    // MensStoryのエピソードidを取得
                    var m_episode = DataControllerBase.GetMasterEpisode(string.Format("type={0} and character_id={1}", (int)CEpisode.TYPE.MEN, mainChara.id))[0];
                    
                    var album = new CAlbum();
                    // ユーザーのアルバムを取得
                    album.getMainAlbums(this, mainChara.id, (int)CEpisode.TYPE.MEN, 0, (List<CIUserAlbum> albums) =>
                    {   
                        // The story counts as owned only when the album list contains the episode
                        // id; a null list counts as not owned.
                        bool check = true;
                        if (albums == null || !albums.Exists(a => a.id == m_episode.id))
                        {
                            check = false;
                        }
                        var shop = new CShop();
                        // The shop row is matched by a master shop id equal to the episode id, so
                        // both master tables must share that id.
                        var masterShop = shop.GetMasterShop(this, null);
                        var shopData = masterShop.Find(a => a.id == m_episode.id);
                        // AssetBundleで指定したキャラクターの男の子バージョン画像を取ってくる
                        CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(string.Format("end_story_mens_{0}", mainChara.id), (spr) =>
                        {
                            // The sprite is loaded by name from the character id, e.g. main
                            // character 3 gives end_story_mens_3, and both popup variants show it.
                            if (check)
                            {
                                // Owned branch: flag and header are restored first, then a popup
                                // whose only extra button starts the episode through
                                // EpisodeManager.StartAlbum.
                                mypage.IsPushButton = false;
                                mUIHeader.SetIconState(true);
                                // メンズストーリーが開放済の場合の表示
                                UIPopupWindow popupWindow = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL, "Special Men’s Story", string.Empty, mypage.BuyStoryPrefab);
                                var content = (BuyStory)popupWindow.GetContent();
                                content.Set("クリア特典のSpecial Men’s Storyが購入できます。", spr, shopData, profile, "購入済みです");
                                popupWindow.addButton("ストーリーを読む", AtlasTable._Common.ecommon.common_btn_m_red, 0, 0, () =>
                                {
                                    MonoSingleton<EpisodeManager>.instance.StartAlbum(m_episode.id, SceneList.eScene._MyPage, 0);
                                    return true;
                                }).SetFontSize(18);
                            }
                            else
                            {
                                // Not-owned branch: same restore, then the purchase popup with a
                                // buy button that validates the balance before any server call.
                                mypage.IsPushButton = false;
                                mUIHeader.SetIconState(true);
                                // メンズストーリーが開放済で無い場合の表示
                                UIPopupWindow popupWindow = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL, string.Format("{0}を購入", "Special Men’s Story"), string.Empty, mypage.BuyStoryPrefab);
                                var content = (BuyStory)popupWindow.GetContent();
                                content.Set("クリア特典のSpecial Men’s Storyが購入できます。", spr, shopData, profile, "購入しますか？");
                                popupWindow.addButton("購入", AtlasTable._Common.ecommon.common_btn_m_red, 200, 0, () =>
                                {
                                    // money_type picks the currency: STONE compares the price with
                                    // free plus paid jewels, any other value compares it with
                                    // profile.money, the star balance.
                                    if (shopData.money_type == (int)CShop.MONEY_TYPE.STONE)
                                    {
                                        // Example: price 300 with 100 free and 150 paid jewels
                                        // gives 300 > 250, so a shortage prompt opens whose OK
                                        // changes to the jewel shop scene. A price equal to the
                                        // total passes.
                                        if (shopData.money > profile.free_stone + profile.paid_stone)
                                        {
                                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, string.Format("{0}を購入", "Special Men’s Story"),
                                                                        "ジュエルが不足しています。\nショップでジュエルを購入しますか？",
                                                                        null,
                                                                        () => { CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ShopJewel, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true); return true; });
                                            return true;
                                        }
                                    }
                                    else
                                    {
                                        // A star shortage offers the mini-game top scene instead
                                        // of the shop.
                                        if (shopData.money > profile.money)
                                        {
                                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, string.Format("{0}を購入", "Special Men’s Story"),
                                                                        "スターが足りません。\nGameへ行きますか？",
                                                                        null,
                                                                        () => { CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MiniGame_Top, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true); return true; });
                                            return true;
                                        }
                                    }
                                    // The request buys exactly one unit, keyed by the row's
                                    // shop_id rather than the episode id used to find the row.
                                    List<DataSet> buy = new List<DataSet>();
                                    DataSet set = new DataSet();
                                    set.id = shopData.shop_id;
                                    set.value = 1;
                                    buy.Add(set);
                                    shop.buyGameShopItem(this, buy, (buyResult) =>
                                    {
                                        // A non-null result is treated as success and the episode
                                        // starts at once; null shows a purchase-error popup.
                                        if (buyResult != null)
                                        {
                                            MonoSingleton<EpisodeManager>.instance.StartAlbum(m_episode.id, SceneList.eScene._MyPage, 0);
                                        }
                                        else
                                        {
                                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, string.Format("{0}を購入", "Special Men’s Story"), "購入エラーが発生しました。");
                                        }

                                    });
                                    return true; 
                                });
                            }
                        });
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
