/*
 * In Awake, configures the ShopItemManager on the same GameObject for interior items, so that
 * manager must be attached alongside this one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Core.Base;
using Core.Scene;
using Core;
public class ShopInteriorManager : MonoBehaviour
{
    void Awake()
    {
        var parent = this.transform.GetComponent<ShopItemManager>();
        parent.Initialize(ShopItemManager.ItemType.Interior);
    }
}
