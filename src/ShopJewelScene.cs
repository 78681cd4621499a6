/*
 * Runs the jewel shop scene. Wait_Action loads the shared header and footer, sets their texts,
 * starts the menu music and relabels the back button when a shop-to-shop previous scene exists.
 * UpdateStart_Action wires the back button, which leaves for the stacked previous shop scene, the
 * event shop top or the shop scene, and attaches a pointer checker. A static pair of methods lets
 * a caller stash a value before entering the shop and read it back on return, tied to the scene
 * that stored it. Removeing_Action drops that stashed value unless the exit came through the back
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Core.Base;


/// <summary>
/// ショップ １ 宝石のシーン
/// </summary>
public class ShopJewelScene : SceneBase
{
		/// <summary>シーンパラメータのキー(戻る先の情報)</summary>
		private const string SCENEPARAM_JEWEL_SHOP_RETURN = "JEWEL_SHOP_RETURN";

		public GameObject BtnBack;

		public ShopJewelMenu ShopJewelMenu;

		/// <summary>
		/// Set by the back button handler; Removeing_Action reads it to decide whether the stashed
		/// return value is kept.
		/// </summary>
		private bool mPushBackButton = false;

		/// <summary>
		/// 最終シーン
		/// </summary>
		public override string mSceneName
		{
			get{return "08_ShopJewel";}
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

		/// <summary>
		/// ショップ決済後の呼び出し先情報を記憶させておく
		/// </summary>
		public static void SetShopReturnParam(object param)
		{
			ShopReturnInfo info = new ShopReturnInfo();
			info.param = param;
			// The current scene's name is stored so that GetShopReturnParam refuses the value when
			// read from any other scene.
			info.sceneName = CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName;

			CachedMonoSingleton<SceneManager>.instance.AddChangeSceneParam(SCENEPARAM_JEWEL_SHOP_RETURN, info);
		}

		/// <summary>
		/// ショップ選択後の呼び出し先情報を取り出す(道中可否は呼び出し先の任意)
		/// </summary>
		public static bool GetShopReturnParam<T>(ref T param)
		{
			ShopReturnInfo info = null;

			// The entry is popped before the checks run, so a type or scene mismatch still
			// consumes it and returns false with param left unchanged.
			bool result = CachedMonoSingleton<SceneManager>.instance.PopChangeSceneParam(SCENEPARAM_JEWEL_SHOP_RETURN, ref info);

			// Example: a value stored as an int from scene A is handed back only when it is read
			// as an int while A is again the current scene.
			if(result && info.param is T && info.sceneName == CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName)
			{
				param = (T)info.param;
				return true;
			}
			return false;
		}

		/// <summary>
		/// 呼び出し先情報
		/// </summary>
		private class ShopReturnInfo
		{
			public object param;
			public string sceneName;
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
			uih.SetSubTitle(HeaderTitleList.eHeaderMesId.JewelShop);
			//ボトムテキスト設定
			uib.SetText(BottomTextList.eBottomMesId.JewelShop);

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
					if(!ShopJewelMenu.ActionFlg)
					{
						// Runs before the transition; the guard above means presses during the
						// menu's entry or exit motion do nothing.
						ShopJewelMenu.ActionOk();

						mPushBackButton = true;

						// A true result means the stacked previous shop scene is being returned
						// to, so nothing further is done.
						if(CachedMonoSingleton<SceneManager>.instance.ChangeShopPrevScene())
						{
							return;
						}
						else
						{
							//ショップSTACK情報が Shop 以外なら、PREV_SCENE_EVENT 情報を判定して遷移する
							//EventManager は存在しない場合もあり、PREV_SCENE_EVENT は未設定である場合もあるので、判定順が重要

							if(null != CachedMonoSingleton<EventManager>.instance)
							{
								bool toShopScene = true;

								// The event shop top is used only when both CheckEvent and
								// PREV_SCENE_EVENT are true; every other case goes to the plain
								// shop scene.
								if(CachedMonoSingleton<EventManager>.instance.CheckEvent() && CachedMonoSingleton<EventManager>.instance.PREV_SCENE_EVENT)
								{
									toShopScene = false;
								}

								if(toShopScene)
								{
									//ショップ遷移
									CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Shop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true);
								}
								else
								{
									// イベント TOP のショップに戻る
									CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventShopTop();
								}
							}
							else
							{
								//ショップ遷移
								CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Shop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true);
							}
						}
					}
				}
			);

			//ポインターチェッカーを追加
			BtnBack.AddComponent<ShopJewelTicketPointChecker>().ShopJewelMenu = ShopJewelMenu;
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
			// 戻るボタン以外によるシーン終了の場合にはスタック情報を削除する
			if(!mPushBackButton)
			{
				// Exits not made by the back button remove the stored return value, so it is not
				// read later by mistake.
				CachedMonoSingleton<SceneManager>.instance.PopChangeSceneParam(SCENEPARAM_JEWEL_SHOP_RETURN);
			}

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
			// On coming back from a stacked scene, the shared header and footer are removed just
			// as they are on exit.
			CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
			CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
			yield return 0;
		}
}
