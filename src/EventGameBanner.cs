/*
 * Feeds event banner icons to an InfiniteScroll and reports whether every recorded icon has its
 * sprite. The scroll calls OnUpdateItem for each item. Until OnPostSetupItems runs, each call
 * binds an icon to its item index and records it, so m_IconList holds only the icons bound during
 * setup. Each icon asks the parent EventGameBannerObject for the event at its index and loads that
 * event's sprite asynchronously, setting LOAD when the sprite arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class EventGameBanner : MonoBehaviour, IInfiniteScrollSetup
{
    private List<EventGameBannerIcon> m_IconList;
    private bool isSetuped = false;

    public bool GetLoadNum()
    {
        // An empty list reports false, so the result is false until at least one icon has been
        // recorded.
        if (m_IconList.Count <= 0)
            return false;
        for (int i = 0; i < m_IconList.Count; i++)
        {
            if (!m_IconList[i].LOAD)
            {
                return false;
            }
        }
        return true;
    }

    void Awake()
    {
        m_IconList = new List<EventGameBannerIcon>();
    }

    #region IInfiniteScrollSetup implementation
    public void OnPostSetupItems()
    {
        // Movement becomes unrestricted only after items exist, and the flag set next stops later
        // calls from rebinding icons.
        this.GetComponentInParent<DialRect>().movementType = ScrollRect.MovementType.Unrestricted;
        isSetuped = true;
    }

    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        // After setup, calls return early, so each icon keeps the index it got during setup.
        if (isSetuped)
            return;
        var icon = obj.GetComponentInChildren<EventGameBannerIcon>();
        icon.UpdateItem(itemCount);
        m_IconList.Add(icon);
    }
    #endregion

}

public class EventGameBannerIcon : UIBehaviour
{
    private bool m_LoadFlag = false;//ロードフラグ
    public Image uiImage;

    private EventGameBannerObject banner;
    int nowCount;

    public bool LOAD { get { return m_LoadFlag; } }

    protected override void Awake()
    {
        banner = GetComponentInParent<EventGameBannerObject>();
    }

    public void UpdateItem(int count)
    {
        // The flag is cleared and the old sprite dropped before loading, so LOAD stays false until
        // the new sprite's callback runs.
        m_LoadFlag = false;
        nowCount = count;
        var eventData = banner.GetEvent(nowCount);
        uiImage.sprite = null;
        Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance
            .LoadSprite(eventData.resource_name.Replace(".unity3d", string.Empty),
                sprite =>
            {
                m_LoadFlag = true;
                uiImage.sprite = sprite;
            });
    }

    public void PushAction()
    {
        banner.PushAction(nowCount);
    }
}
