/*
 * Works like ItemControllerInfinite but hands each index to an AvatarIconItem in the object's
 * children, and unrestricted scrolling lets any index reach UpdateItem. Calling OnPostSetupItems
 * again adds the listener a second time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLoop : UIBehaviour, IInfiniteScrollSetup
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
        var targetItem = obj.GetComponentInChildren<AvatarIconItem>();
        targetItem.UpdateItem(itemCount);
    }
}
