/*
 * Holds the banner events that are currently active and drives the dial-style carousel that shows
 * them. Awake loads master events of type 3 and keeps only those whose date range passes
 * CheckDate. If none remain, it destroys the object. Icons map any scroll index onto that list
 * through GetEvent, and PushAction turns a tap into a gacha screen change using the event's
 * option. Update steps the carousel every 3 seconds, and any horizontal change reported by the
 * DialRect restarts that countdown.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Extension;
using Core.Scene;

public class EventGameBannerObject : MonoBehaviour
{
    public EventGameBanner _icon;
    private DialRect mRect;
    private InfiniteScroll mInfinite;

    /// <summary>
    /// This 3-second countdown is restarted by OnHorizontalChange and by Update itself after each
    /// automatic step.
    /// </summary>
    private Timer ChangeTimer = new Timer(3.0f);

    private DialRect dialRect
    {
        get
        {
            if (mRect == null)
            {
                mRect = GetComponent<DialRect>();
            }
            return mRect;
        }
    }

    private InfiniteScroll infiniteScr
    {
        get
        {
            if (mInfinite == null)
            {
                mInfinite = dialRect.content.GetComponent<InfiniteScroll>();
            }
            return mInfinite;
        }
    }

    private List<CIMstEvent> allEvents = new List<CIMstEvent>();

    public bool GetLoadIcon()
    {
        return _icon.GetLoadNum();
    }

    void Awake()
    {
        var param = 3;
        allEvents = DataControllerBase.GetMasterEvent(
                this,
                "type = " + param
            );
        // Events outside their date_from/date_to window are dropped here, so GetEvent only ever
        // returns events that passed the check.
        allEvents.RemoveAll(a =>
        {
            return !Drasavio.Mathematics.CheckDate(a.date_from, a.date_to);
        });
        // バナー表示せず
        if (allEvents.Count <= 0)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        dialRect.HOEIZONTAL_SIZE = 378.0f;
        dialRect.VERTICAL_SIZE = 240.0f;
        dialRect.OnHorizontalChange += () => ChangeTimer.Reset();
    }

    void Update()
    {
        ChangeTimer.Update(Time.deltaTime);
        if (ChangeTimer.IsEnd())
        {
            // The timer is reset before stepping, so the next automatic step comes a full 3
            // seconds later.
            ChangeTimer.Reset();
            dialRect.AddHorizontalId(0);
        }
    }

    public CIMstEvent GetEvent(int countId)
    {
        if (allEvents.Count == 0)
        {
            return null;
        }
        // Negative and large indexes wrap onto the list; with 4 events, countId -5 becomes 5 and 5
        // % 4 = 1.
        var absId = Mathf.Abs(countId);
        var index = absId % allEvents.Count;
        return allEvents[index];
    }

    public void PushAction(int countId)
    {
        // Multi-touch taps and taps during a scene change are ignored.
        if (Input.touchCount > 1)
            return;
        if (CachedMonoSingleton<SceneManager>.instance.IsChange)
            return;

        var eventData = GetEvent(countId);
        Debug.Log("countId : " + countId);
        if (eventData == null)
            return;

        // Events whose type maps to MYPAGE_BANNER_JUMP_NONE do nothing: no sound and no screen
        // change.
        event_type type = eventData.type.IndexToEnum<event_type>();
        Debug.Log("event_type : " + type);
        if (type == event_type.MYPAGE_BANNER_JUMP_NONE)
            return;

        MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);

        // リンク先代入は各遷移時。
        Debug.Log("eventData.option : " + eventData.option);
        // The event's option is read as the gacha ID that the gacha menu opens with.
        Gacha.GachaGlobalValue.GACHA_ID = Convert.ToInt32(eventData.option);
        CachedMonoSingleton<AppManager>.instance.menu_btn_gacha();
    }
}
