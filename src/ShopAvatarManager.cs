/*
 * Awake initializes the ShopItemManager on the same GameObject for the Avatar item type before any
 * Start runs.
 */
using UnityEngine;
using Core.Atlas;

using Core;
using Core.Scene;
using Core.Base;
using Core.Sound;

public class ShopAvatarManager : MonoBehaviour {

	void Awake()
	{
		ShopItemManager Imanager = transform.GetComponent<ShopItemManager>();

		Imanager.Initialize(ShopItemManager.ItemType.Avatar);
	}
	
}
