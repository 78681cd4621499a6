/*
 * Finds the game-fever campaign for an event that is active right now and reports it to a callback
 * together with the time left until it ends. CheckGameFever hands off to CheckMstCampaign. That
 * method queries master data by campaign type and event id, reads the current time once, and tests
 * the campaigns in list order through CheckCycle. CheckCycle picks a window rule from the
 * campaign's cycle: a one-off date range, daily, weekly or monthly. Every rule returns a zero span
 * when now lies outside its window, so a zero span means inactive. The callback receives a
 * FEVER_STRUCT even when nothing matched.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core.Base;

public class BonusManager : CachedMonoSingleton<BonusManager>
{
    static private bool m_Fever;

     /// <summary>
     /// Pairs the matched campaign with the time remaining until its window closes. The
     /// parameterless constructor gives a fresh campaign and a zero span, which is what callers get
     /// when no campaign is active.
     /// </summary>
     public class FEVER_STRUCT
    {
        public CIMstCampaign campaign;
        public TimeSpan span;

        public FEVER_STRUCT()
        {
            campaign = new CIMstCampaign();
            span = new TimeSpan();
        }

        public FEVER_STRUCT(CIMstCampaign _campaign, TimeSpan _span)
        {
            campaign = _campaign;
            span = _span;
        }
    }

    /// <summary>
    /// The callback runs inside this call, because CheckMstCampaign invokes it right after its
    /// synchronous lookup. event_id defaults to 0 and goes straight into the query.
    /// </summary>
    public void CheckGameFever(Action<FEVER_STRUCT> act, int event_id = 0)
    {
        CheckMstCampaign(event_id, (FEVER_STRUCT res) => 
        {
            act(res);
        });
    }

    private void CheckMstCampaign(int event_id, Action<FEVER_STRUCT> act)
    {
        // The condition is built by concatenation, so event_id 5 produces a filter ending in "and
        // event_id = 5".
        List<CIMstCampaign> campaign = DataControllerBase.GetMasterCampaign(this, "type = " + (int)CimlGlobalParams.CAMPAIGN_TYPE.GAME_FEVER + " and event_id = " + event_id.ToString());

        FEVER_STRUCT res = new FEVER_STRUCT();
        if (campaign != null && campaign.Count > 0)
        {
            TimeSpan span = new TimeSpan();

            // Reading the time once means every campaign is judged against the same instant.
            DateTime now = DataCommon.GetNowDateTime();
            for (int i = 0; i < campaign.Count; ++ i)
            {
                span = CheckCycle(campaign[i], now);
                // The first campaign with a positive span wins and later ones are not examined, so
                // list order decides between overlapping windows.
                if (span.TotalSeconds > 0)
                {
                    res.campaign = campaign[i];
                    res.span = span;
                    break;
                }
            }
            
        }

        act(res);
    }

    /// <summary>
    /// A cycle value that matches no case leaves the span at zero, and the campaign counts as
    /// inactive.
    /// </summary>
    private TimeSpan CheckCycle(CIMstCampaign campaign, DateTime now)
    {
        TimeSpan span = new TimeSpan();

        switch (campaign.cycle)
        {
            case (int)CimlGlobalParams.CAMPAIGN_CYCLE_TYPE.ONCE:          //単発
                span = CheckOnceSpan(campaign, now);
                break;
            case (int)CimlGlobalParams.CAMPAIGN_CYCLE_TYPE.DAILY:         //毎日
                span = CheckDailySpan(campaign, now);
                break;
            case (int)CimlGlobalParams.CAMPAIGN_CYCLE_TYPE.WEEKLY:        //毎週
                span = CheckWeeklySpan(campaign, now);
                break;
            case (int)CimlGlobalParams.CAMPAIGN_CYCLE_TYPE.MONTHLY:       //毎月
                span = CheckMonthlySpan(campaign, now);
                break;
        }

        return span;
    }

    //時間継続チェック
    private TimeSpan CheckOnceSpan(CIMstCampaign campaign, DateTime now)
    {
        DateTime start, end, from, to;
        TimeSpan span = new TimeSpan();

        DateTime cpam_time_from = Convert.ToDateTime(campaign.time_from);
        DateTime cpam_time_to = Convert.ToDateTime(campaign.time_to);

        from = Convert.ToDateTime(campaign.date_from);
        to = Convert.ToDateTime(campaign.date_to);

        // Start takes its date from date_from and its time of day from time_from, and end is built
        // the same way from date_to and time_to. A range over three days with times 10:00 and
        // 22:00 is therefore active continuously from 10:00 on the first day to 22:00 on the last,
        // not only from 10 to 22 each day.
        start = new DateTime(from.Year, from.Month, from.Day, cpam_time_from.Hour, cpam_time_from.Minute, cpam_time_from.Second);
        end = new DateTime(to.Year, to.Month, to.Day, cpam_time_to.Hour, cpam_time_to.Minute, cpam_time_to.Second);
        // Both bounds are exclusive, so at exactly start or end the span stays zero.
        if (now.CompareTo(start) > 0 && now.CompareTo(end) < 0)
        {
            // For example, now 21:30 and end 22:00 give 30 minutes.
            span = end - now;
        }

        return span;
    }

    //毎日継続チェック
    private TimeSpan CheckDailySpan(CIMstCampaign campaign, DateTime now)
    {
        DateTime start, end;
        TimeSpan span = new TimeSpan();

        DateTime cpam_time_from = Convert.ToDateTime(campaign.time_from);
        DateTime cpam_time_to = Convert.ToDateTime(campaign.time_to);

        // The window is rebuilt on today's date from the time fields only, and date_from and
        // date_to are not read.
        start = new DateTime(now.Year, now.Month, now.Day, cpam_time_from.Hour, cpam_time_from.Minute, cpam_time_from.Second);
        end = new DateTime(now.Year, now.Month, now.Day, cpam_time_to.Hour, cpam_time_to.Minute, cpam_time_to.Second);
        if (now.CompareTo(start) > 0 && now.CompareTo(end) < 0)
        {
            span = end - now;
        }

        return span;
    }

    //毎週継続チェック
    private TimeSpan CheckWeeklySpan(CIMstCampaign campaign, DateTime now)
    {
        TimeSpan span = new TimeSpan();

        // DayOfWeek counts Sunday as 0, so week is 1-based from Sunday. Wednesday is 3, plus 1
        // gives 4, and 7 means Saturday.
        if ((int)now.DayOfWeek + 1 == campaign.week)
        {
            DateTime cpam_time_from = Convert.ToDateTime(campaign.time_from);
            DateTime cpam_time_to = Convert.ToDateTime(campaign.time_to);

            DateTime start = new DateTime(now.Year, now.Month, now.Day, cpam_time_from.Hour, cpam_time_from.Minute, cpam_time_from.Second);
            DateTime end = new DateTime(now.Year, now.Month, now.Day, cpam_time_to.Hour, cpam_time_to.Minute, cpam_time_to.Second);
            if (now.CompareTo(start) > 0 && now.CompareTo(end) < 0)
            {
                span = end - now;
            }
        }

        return span;
    }

    //毎月継続チェック
    private TimeSpan CheckMonthlySpan(CIMstCampaign campaign, DateTime now)
    {
        DateTime start, end, from;
        TimeSpan span = new TimeSpan();

        DateTime cpam_time_from = Convert.ToDateTime(campaign.time_from);
        DateTime cpam_time_to = Convert.ToDateTime(campaign.time_to);

        from = Convert.ToDateTime(campaign.date_from);
        // Only the day of month from date_from is used. A day 31 in a 30-day month gives no window
        // that month, and this return also keeps the DateTime constructor below from receiving an
        // invalid day.
        if (from.Day > DateTime.DaysInMonth(now.Year, now.Month))
        {
            return span;
        }
        // The window lies on that day of the current month, between time_from and time_to.
        start = new DateTime(now.Year, now.Month, from.Day, cpam_time_from.Hour, cpam_time_from.Minute, cpam_time_from.Second);
        end = new DateTime(now.Year, now.Month, from.Day, cpam_time_to.Hour, cpam_time_to.Minute, cpam_time_to.Second);
        if (now.CompareTo(start) > 0 && now.CompareTo(end) < 0)
        {
            span = end - now;
        }

        return span;
    }
}
