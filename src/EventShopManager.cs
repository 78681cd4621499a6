/*
 * Runs the event shop menu: on start it loads a banner image, waits for that to finish, ends the
 * screen effect and then accepts taps. Each tap handler passes through CheckMultiTap, which lets
 * one tap through and blocks the rest; only Init and the item list's callback clear the block
 * again. Taps either change scene or open a purchase list for one item effect.
 */
using Core;
using Core.Scene;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventShopManager : MonoBehaviour
{

	public GameObject ItemBuyBasePrefab;
	public GameObject _banner;

	/// <summary>
	/// Set in each branch of LoadBanner, including inside the sprite callback; Init waits on it.
	/// </summary>
	private bool m_LoadFlag = false;
	private bool m_PushFlag = false;

	void Start()
	{
		m_LoadFlag = false;
		LoadBanner();
		StartCoroutine(Init());
	}

	/// <summary>
	/// イベント画像読み込み
	/// </summary>
	private void LoadBanner()
	{
		if (_banner == null)
		{
			m_LoadFlag = true;
			return;
		}

		// Uses the last purchase-page event if its date range passes CheckDate; otherwise falls
		// back to the event-top entries and disables the banner button.
		var list = DataControllerBase.GetMasterEvent(this, "type = "+((int)item_select.EventPurchsePage).ToString());
		bool judge = false;
		var img = _banner.GetComponent<Image>();
		if (list.Count > 0)
		{
			judge = Drasavio.Mathematics.CheckDate(list[list.Count - 1].date_from, list[list.Count - 1].date_to);
		}
		if (!judge)
		{
			list = DataControllerBase.GetMasterEvent(this, "type = "+((int)item_select.EventTop).ToString());
			_banner.GetComponent<Button>().enabled = false;
		}

		if (list.Count > 0)
		{
			// The asset name drops the .unity3d suffix; a null sprite keeps the current image but
			// still enables it.
			Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(list[list.Count - 1].resource_name.Replace(".unity3d", string.Empty), sprite =>
			{
				if (sprite != null)
				{
					img.sprite = sprite;
				}
				img.enabled = true;
				m_LoadFlag = true;
			});
		}
		else
		{
			Debug.LogError("バナー画像がありません");
			m_LoadFlag = true;
		}
	}

	private IEnumerator Init()
	{
		//アイテム情報ロード待機
		while (!m_LoadFlag)
		{
			yield return null;
		}
		Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
		m_PushFlag = false;
	}

	/// <summary>
	/// Rejects taps during a scene change or with more than one finger, and any tap after the first
	/// until m_PushFlag is cleared.
	/// </summary>
	private bool CheckMultiTap()
	{
		//シーン遷移中は以後のタップ処理をしない
		if (Core.Base.CachedMonoSingleton<SceneManager>.instance.IsChange) return false;

		//マルチタップ防止
		if (Input.touchCount > 1) return false;
		if (m_PushFlag) return false;
		
		m_PushFlag = true;

		return true;
	}

	/// <summary>
	/// ショップメニューによるゲーム売り
	/// </summary>
	public void TapShopBanner()
	{
		if (!CheckMultiTap()) return;

		Core.Base.CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventShopSetItem();
	}

	/// <summary>
	/// ゲーム売り
	/// </summary>
	public void TapGameVital()
	{
		if (!CheckMultiTap()) return;

		if (!Core.Base.CachedMonoSingleton<EventManager>.instance.CheckEventPeriod()) return;

		OpenItemList(item_effect.RECOVER_EVENT_GAME_VITALITY);
	}

	/// <summary>
	/// ジュエル売り
	/// </summary>
	public void TapJewel()
	{
		if (!CheckMultiTap()) return;

		Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_shop_jevel();
	}

	/// <summary>
	/// デコ売り
	/// </summary>
	public void TapInteria()
	{
		if (!CheckMultiTap()) return;

		Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_shop_interior();
	}

    public void TapAvatar()
    {
        if (!CheckMultiTap())return;
        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_shop_avatar();
    }

	/// <summary>
	/// 服ボックス売り
	/// </summary>
	public void TapClosetBox()
	{
		if (!CheckMultiTap()) return;

		OpenItemList(item_effect.EXTEND_CLOTHING_BOX);
	}

	/// <summary>
	/// デコボックス売り
	/// </summary>
	public void TapInteriaBox()
	{
		if (!CheckMultiTap()) return;

		OpenItemList(item_effect.EXTEND_INTERIOR_BOX);
	}

	/// <summary>
	/// Instantiates the purchase prefab for the item effect cast to int; the first callback runs on
	/// cancel or after purchase and allows tapping again.
	/// </summary>
	private void OpenItemList(item_effect item_id)
	{
		GameObject curPrefab = Instantiate(ItemBuyBasePrefab) as GameObject;
		BuyItemOtherScene buyItem = curPrefab.GetComponent<BuyItemOtherScene>();
		buyItem.BuyItem((int)item_id, () =>
		{
			//キャンセルか購入後にタップ可能に変更
			m_PushFlag = false;
		}, () => { });
	}
}
