/*
 * Runs the story ticket shop scene. Wait_Action loads the shared header and footer, sets their
 * story ticket texts, starts the menu music and relabels the back button when a shop-to-shop
 * previous scene exists. UpdateStart_Action wires the back button to leave for the stacked
 * previous shop scene, or else the shop scene, and attaches a pointer checker that holds the
 * ticket menu. Removeing_Action and StackIn_Action both remove the shared header and footer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Core.Base;


/// <summary>
/// ショップ ストーリーチケット のシーン
/// </summary>
public class ShopStoryTicketScene : SceneBase
{
		public GameObject BtnBack;

		/// <summary>
		/// Its ActionFlg is read by the back button handler and also raised by BuyTicket, so the
		/// back button is ignored while a purchase flow holds it raised.
		/// </summary>
		public ShopTicketMenu ShopTicketMenu;

		/// <summary>
		/// 最終シーン
		/// </summary>
		public override string mSceneName
		{
			get{return "08_ShopStoryTicket";}
		}

		/// <summary>
		/// 自動遷移フラグ
		/// </summary>
		public override bool mAutomaticTransition
		{
			get{return false;}
		}

		public override float GameMainSize_W
		{
			get{return 0.01f;}
		}

		public override float GameMainSize_H
		{
			get{return 0.01f;}
		}

		public override System.Collections.IEnumerator Wait_Action()
		{
			//■-------------------------------------------------
			//■UI読み込み
			//■-------------------------------------------------
			//共通UI読み込み
			UIHeader uih = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader);
			UIBottom uib = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom);
			//ヘッダータイトル設定
			uih.SetSubTitle(HeaderTitleList.eHeaderMesId.StoryTicketShop);
			//ボトムテキスト設定
			uib.SetText(BottomTextList.eBottomMesId.StoryTicketShop);

			// BGMを再生
			MonoSingleton<Core.Sound.SoundManager>.instance.bgmPlay(BGMID.MENU, 1f, false, 0.8f, true);

			//Shop->Shopスタックに積まれていたら、ボタンの表記を「戻る」に変更
			if (CachedMonoSingleton<SceneManager>.instance.GetShopPrevScene() != null)
			{
				GameObject BtnObj   = BtnBack.transform.FindChild("Text").gameObject;
				Text  BtnText = BtnObj.GetComponent<Text>();
				BtnText.text = "戻る";
			}

			yield return 0;

		}

		/// <summary>
		/// Updateの最初に一回だけ呼ばれる更新処理。
		/// 何かフレーム開始時に入れたい処理がある場合に使う
		/// </summary>
		public override void UpdateStart_Action()
		{
			//■-------------------------------------------------
			//■BackButtonイベント登録
			//■-------------------------------------------------
			Button  myg_btn_shop_1_back = BtnBack.GetComponent<Button>();

			myg_btn_shop_1_back.onClick.AddListener
			(
				delegate()
				{
					//出現モーション中、退場モーション中には押下を受け付けない
					if(!ShopTicketMenu.ActionFlg)
					{
						//選択を不可に変更
						ShopTicketMenu.ActionFlg = true;

						// ActionFlg stays raised, so further presses are ignored while the scene
						// changes; a false result from ChangeShopPrevScene falls through to the
						// shop scene with a fade.
						if(CachedMonoSingleton<SceneManager>.instance.ChangeShopPrevScene()){}
						else{CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Shop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true);}
					}
				}
			);

			//ポインターチェッカーを追加
			BtnBack.AddComponent<ShopJewelTicketPointChecker>().ShopTicketMenu = ShopTicketMenu;
		}

		/// <summary>
		/// Update処理に書く更新処理
		/// </summary>
		public override void Update_Action()
		{
		}

		/// <summary>
		/// シーン終了時の処理
		/// </summary>
		/// <returns>The action.</returns>
		public override System.Collections.IEnumerator Removeing_Action()
		{
			//共通UI
			CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
			CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

			yield return 0;
		}


		/// <summary>
		/// スタック・イン処理。
		/// 別シーンを呼んで復帰してきた時に実行される処理
		/// </summary>
		/// <returns>終了待ちコルーチン</returns>
		public override System.Collections.IEnumerator StackIn_Action()
		{
			// Removes the shared header and footer on return from a stacked scene, the same as on
			// exit.
			CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
			CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
			yield return 0;
		}
}
