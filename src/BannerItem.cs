/*
 * Fills a banner slot for a given index: it fetches that entry from the parent MyPageBanner,
 * registers its GameObject there, and loads the entry's sprite asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Atlas;
using Core.Base;
using System;
using UnityEngine.EventSystems;

/// <summary>
/// バナー表示
/// </summary>
public class BannerItem : UIBehaviour
{
    [SerializeField]
    private Image uiImage;

    private MyPageBanner banner;
    private int nowCount;

    protected override void Awake()
    {
        this.banner = GetComponentInParent<MyPageBanner>();
    }

    /// <summary>
    /// アイテムの更新
    /// </summary>
    /// <param name="count">Count.</param>
    public void UpdateItem(int count)
    {
        this.nowCount = count;
        var info = banner.GetEvent(this.nowCount);
        banner.SetUpGO(nowCount, gameObject);

        // The sprite key is the resource name with ".unity3d" removed; if uiImage is null when the
        // callback runs, the assignment is skipped.
        LoadAssetBundle.instance.LoadSprite(info.resource_name.Replace(".unity3d", string.Empty), spr => {
            if(uiImage != null)
            {
                uiImage.sprite = spr;
            }
        });
    }
}
