/*
 * Restricts an InfiniteScroll to max items. OnPostSetupItems subscribes OnUpdateItem, sets elastic
 * scrolling and sizes the group to fit, and OnUpdateItem hides any object whose index falls
 * outside 0 to max minus one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLimited : UIBehaviour, IInfiniteScrollSetup
{
    [Range(1, 999)]
    [SerializeField]
    private int max = 30;

    public void OnPostSetupItems()
    {
        var isc = GetComponent<InfiniteScroll>();
        isc.onUpdateItem.AddListener(this.OnUpdateItem);

        var sr = GetComponentInParent<ScrollRect>();
        sr.movementType = ScrollRect.MovementType.Elastic;

        // groupのスケールを変更
        var groupRectTransform = GetComponent<RectTransform>();
        var groupSize = groupRectTransform.sizeDelta;
        // Group height is item size times count: an ItemScale of 100 with max 30 gives 3000.
        groupSize.y = isc.ItemScale * max;
        groupRectTransform.sizeDelta = groupSize;
    }

    // アイテムの更新処理
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        if (itemCount < 0 || itemCount >= this.max)
        {
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(true);
            var targetItem = obj.GetComponentInChildren<Item>();
            targetItem.UpdateItem(itemCount);
        }
    }
}
