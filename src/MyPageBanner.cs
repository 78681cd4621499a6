/*
 * Shows a rotating dial of event banners on the my-page screen and runs the action a tapped banner
 * points to. MyPageBanner loads master events in Awake, keeps those with the listed type values
 * whose date window contains the current time, and destroys its object if none remain. Update then
 * advances the DialRect one step every 3 seconds, and a manual horizontal change restarts that
 * countdown. GetEvent and GetContentObject map any scroll index, negative included, onto the event
 * list and onto the slot objects registered through SetUpGO. PushAction dispatches on the event's
 * type. MyPageBannerUpdate forwards item refreshes to BannerItem until setup finishes, then makes
 * the parent DialRect's movement unrestricted.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
using Core.Base;
using Core.Extension;

[RequireComponent(typeof(InfiniteScroll))]
public class MyPageBannerUpdate : UIBehaviour, IInfiniteScrollSetup
{
    /// <summary>
    /// Set once OnPostSetupItems has run; from then on OnUpdateItem returns without touching the
    /// item.
    /// </summary>
    bool isSetuped = false;
    // 初期化後に呼ばれます

    public void OnPostSetupItems()
    {
        // Finds the DialRect on this object or a parent and switches it to Unrestricted only after
        // the scroll has set up its items, so scrolling is no longer clamped to the content
        // bounds.
        var dialRect = GetComponentInParent<DialRect>();
        dialRect.movementType = ScrollRect.MovementType.Unrestricted;
        isSetuped = true;
    }


    // 要素が必要になる度に呼ばれます
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        if (isSetuped)
        {
            return;
        }

        // Passes the scroll index unchanged to the first BannerItem found on the slot or its
        // children.
        var item = obj.GetComponentInChildren<BannerItem>();
        item.UpdateItem(itemCount);
    }
}


//ダイアルの挙動自体は別のスクリプト＆ダイアルの軸方向を変更して実装（スマホは横方向への切り替えが基本のため）
//このスクリプトでは、"コンテンツの取得・操作"を担当します
public class MyPageBanner : MonoBehaviour
{
    /// <summary>
    /// Auto-advance countdown of 3 seconds, restarted after each step and on each manual horizontal
    /// change.
    /// </summary>
    private Timer ChangeTimer = new Timer(3f);

    DialRect mRect;
    InfiniteScroll mInfinite;
    private List<CIMstEvent> allEvents = new List<CIMstEvent>();
    /// <summary>
    /// Maps a slot index (scroll index modulo InstantateItemCount) to that slot's GameObject;
    /// filled by SetUpGO.
    /// </summary>
    private Dictionary<int,GameObject> ContentGameObjects;

    /// <summary>
    /// Lazily caches the DialRect on this object. When gameObject is null it returns null, first
    /// showing an error popup if Utiles.env_id is non-zero.
    /// </summary>
    private DialRect dialRect
    {
        get
        {
            if (this.gameObject == null)
            {
                if (Utiles.env_id != 0)
                {
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "バナーエラー", "バナー処理でエラーが出ました。現在対応中です。本番に影響はありません");
                }
                return null;
            }
            if (mRect == null)
            {
                mRect = this.GetComponent<DialRect>();
            }

            return mRect;
        }
    }

    /// <summary>
    /// Same pattern as dialRect, but looks up InfiniteScroll on dialRect's content, so it needs
    /// dialRect to resolve first.
    /// </summary>
    private InfiniteScroll infiniteScr
    {
        get
        {
            if (this.gameObject == null)
            {
                if (Utiles.env_id != 0)
                {
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "バナーエラー", "バナー処理でエラーが出ました。現在対応中です。本番に影響はありません");
                }
                return null;
            }
            if (mInfinite == null)
            {
                mInfinite = dialRect.content.GetComponent<InfiniteScroll>();
            }
            return mInfinite;
        }
    }

    void Awake()
    {
        ContentGameObjects = new Dictionary<int,GameObject>();
        List<CIMstEvent> ret = DataControllerBase.GetMasterEvent(this);
        // Keeps only events whose type is 4 through 20 inclusive, or 24, 25, 27 or 28.
        allEvents = ret.FindAll(a => ((a.type >= 4 && a.type <= 20) || a.type == 24 || a.type == 25 || a.type == 28 || a.type == 27));

        DateTime nowTime = DataCommon.GetNowDateTime();

        // Removes events outside their active window; the start is inclusive and the end
        // exclusive, so an event ending exactly now is dropped. DateTime.Parse throws if either
        // date string cannot be parsed.
        allEvents.RemoveAll((a) =>
                            {
                                DateTime start = DateTime.Parse(a.date_from);
                                DateTime end = DateTime.Parse(a.date_to);

                                if (start.Ticks <= nowTime.Ticks && nowTime.Ticks < end.Ticks)
                                {
                                    return false;
                                }
                                return true;
                            });

        // With no banner left to show, the whole banner object is destroyed instead of showing an
        // empty dial.
        if (allEvents.Count <= 0)
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        dialRect.HOEIZONTAL_SIZE = 370f;
        dialRect.VERTICAL_SIZE = 370f;
        // A manual swipe restarts the countdown, so an auto-advance does not follow right after
        // the user moved the dial.
        dialRect.OnHorizontalChange += () => ChangeTimer.Reset();
    }

    void Update()
    {
        // A single banner never auto-advances.
        if (allEvents.Count == 1)
        {
            return;
        }

        ChangeTimer.Update(Time.deltaTime);
        if (ChangeTimer.IsEnd())
        {
            // Resetting before advancing makes the next step come a full 3 seconds later.
            ChangeTimer.Reset();
            dialRect.AddHorizontalId();
        }
    }


    public CIMstEvent GetEvent(int countId)
    {
        if (allEvents.Count == 0)
        {
            return null;
        }

        // Wraps any scroll index onto the list: with 3 events, countId 4 gives 4 % 3 = 1, and
        // countId -4 gives Abs(-4) % 3 = 1 as well.
        int id = Mathf.Abs(countId) % allEvents.Count;
        return allEvents[id];
    }

    public void PushAction(int countId)
    {
        var view = GetEvent(countId);
        if (view == null)
        {
            return;
        }

        // Converts the stored integer type to the enum; JUMP_NONE banners return before the button
        // sound plays.
        event_type type = EnumExtension.IndexToEnum<event_type>(view.type);

        if (type == event_type.MYPAGE_BANNER_JUMP_NONE)
        {
            return;
        }

        Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_CURSOR);

        switch (type)
        {
            case event_type.MYPAGE_BANNER_SHOP_TOP:
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_shop();
                }
                break;
            case event_type.MYPAGE_BANNER_SHOP_STORY_TICKET:
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_shop_story_ticket();
                }
                break;
            case event_type.MYPAGE_BANNER_SHOP_JEVEL:
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_shop_jevel();
                }
                break;
            case event_type.MYPAGE_BANNER_SHOP_INTERIOR:
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_shop_interior();
                }
                break;
            case event_type.MYPAGE_BANNER_SHOP_AVATAR:
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_shop_avatar();
                }
                break;
            case event_type.MYPAGE_BANNER_SHOP_ITEM:
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_shop_item();
                }
                break;
            case event_type.MYPAGE_BANNER_GACHA_TOP:
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_gacha_top();
                }
                break;
            case event_type.MYPAGE_BANNER_GACHA:
                {
                    // The gacha id from option must be stored before the gacha screen opens;
                    // Convert.ToInt32 throws if option is not numeric.
                    Gacha.GachaGlobalValue.GACHA_ID = System.Convert.ToInt32(view.option);
                    CachedMonoSingleton<AppManager>.instance.menu_btn_gacha();
                }
                break;
            case event_type.MYPAGE_BANNER_GAME_TOP:
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_game();
                }
                break;
            case event_type.MYPAGE_BANNER_TALK_TOP:
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_talk();
                }
                break;
            case event_type.MYPAGE_BANNER_ROOM_TOP:
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_room();
                }
                break;
            case event_type.MYPAGE_BANNER_CLOSET_TOP:
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_closet();
                }
                break;
            case event_type.MYPAGE_BANNER_URL:
                {
                    // For URL, SCENE and EVENT banners, option carries the target; here it is the
                    // address handed to Application.OpenURL.
                    Application.OpenURL(view.option);
                }
                break;
            case event_type.MYPAGE_BANNER_NEWS:
                {
                    CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UINews, UIPartsManager.GrobalType.Normal);
                }
                break;
            case event_type.MYPAGE_BANNER_SCENE:
                {
                    CachedMonoSingleton<SceneManager>.instance.ChangeScene(view.option, Core.Scene.ChangeSceneManager.eChangeType.Fade);
                }
                break;
            case event_type.MYPAGE_BANNER_STORE:
                {
                    Utiles.OpenPlatformStore();
                }
                break;
            case event_type.MYPAGE_BANNER_EVENT:
                // int.Parse throws if option is not an integer; plain EVENT banners pass
                // BannerType 0.
                CheckEventType(int.Parse(view.option));
                break;
            case event_type.MYPAGE_BANNER_EVENT_SHOP:
            case event_type.MYPAGE_BANNER_EVENT_BUY_EPISODE:
            case event_type.MYPAGE_BANNER_EVENT_LETTER:
                // These three variants pass the banner's own enum value as BannerType instead of
                // 0.
                CheckEventType(int.Parse(view.option), (int)type);
                break;

        }
    }

    /// <summary>
    /// Asks CEvent for the event's type asynchronously. In the callback, EVENT_EPISODE goes to
    /// EventManager and EVENT_LETTER to EventManagerTypeB, both with the same id and BannerType; a
    /// null result or any other type does nothing.
    /// </summary>
    private void CheckEventType(int Eventid, int BannerType = 0)
    {
        CEvent ctrl = new CEvent();
        ctrl.GetEventType(this, Eventid, (CIMstEvent result) =>
                                            {
                                                if (result == null)
                                                {
                                                    return;
                                                }

                                                switch ((event_type)result.type)
                                                {
                                                case event_type.EVENT_EPISODE:
                                                        CachedMonoSingleton<EventManager>.instance.AcessToEvent(Eventid, BannerType);
                                                        break;
                                                    case event_type.EVENT_LETTER:
                                                        CachedMonoSingleton<EventManagerTypeB>.instance.AccessToEvent(Eventid, BannerType);
                                                        break;
                                                }
                                             }
                                          );
    }

    public void SetUpGO(int id, GameObject gameObj)
    {
        if (allEvents.Count == 0)
        {
            return;
        }

        // The slot count is recomputed and applied on every call, before the index is reduced by
        // it.
        var ch = MinObjectCount();
        infiniteScr.setInstantateItemCount(ch);

        int item_id = Mathf.Abs(id) % infiniteScr.InstantateItemCount;
        // A later object registered for the same slot replaces the earlier one.
        ContentGameObjects[item_id] = gameObj;
    }

    public GameObject GetContentObject(int Contentid)
    {
        int content_id = Mathf.Abs(Contentid) % infiniteScr.InstantateItemCount;
        // Returns null for a slot that SetUpGO has not registered.
        if (ContentGameObjects.ContainsKey(content_id))
        {
            return ContentGameObjects[content_id];
        }
        return null;
    }

    /// <summary>
    /// Slot count is the event count itself when it is 1 or at least 5, otherwise the smallest
    /// multiple of it that reaches 5. For 2 events the loop goes 2, 4, 6 and gives 6; 3 events give
    /// 6 and 4 give 8. Because the result is a multiple of the event count, a slot index taken
    /// modulo the event count equals the scroll index taken modulo it.
    /// </summary>
    private int MinObjectCount()
    {
        int count = allEvents.Count;
        if (count == 1)
        {
            return count;
        }
        else if (allEvents.Count < 5)
        {
			while(count < 5)
			{
				count += allEvents.Count;
			}
        }

        return count;
    }
}
