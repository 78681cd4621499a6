/*
 * Feeds scrolled items to Item components. OnPostSetupItems subscribes OnUpdateItem to the
 * InfiniteScroll's onUpdateItem and unbounds the parent ScrollRect, so every index reaches
 * Item.UpdateItem with no range check.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerInfinite : UIBehaviour, IInfiniteScrollSetup
{
    public void OnPostSetupItems()
    {
        var isc = GetComponent<InfiniteScroll>();
        isc.onUpdateItem.AddListener(this.OnUpdateItem);

        // スクロールを有効化
        var sr = GetComponentInParent<ScrollRect>();
        sr.movementType = ScrollRect.MovementType.Unrestricted;
    }

    // アイテムの更新処理
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        // 要素の更新
        var targetItem = obj.GetComponentInChildren<Item>();
        targetItem.UpdateItem(itemCount);
    }
}
