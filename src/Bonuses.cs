/*
 * Decides whether daily chained, one-time and registration bonuses may be granted, and records
 * each grant in a BonusHistoryHolder kept as a serialized string in Prefs. Grant methods load the
 * history and check availability, let the configured Bonus process itself, then call
 * UpdateBonusData, which changes the per-bonus history and writes the whole holder back. Day
 * comparisons use whole days counted from Utils.UnixStartTime. IsBonusAvailable is not read-only:
 * for chained bonuses it may reset the history, and for one-time bonuses it may create and save an
 * entry.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

internal static class Bonuses
{
    public static void SetHistoryInPrefs(BonusHistoryHolder historyHolder)
    {
        Prefs.SetString(PrefsKind.bonusHistory, historyHolder.Serialize());
        Prefs.Save();
    }

    public static BonusHistoryHolder GetBonusHistory()
    {
        // Falls back to an empty holder whenever deserialization yields null.
        return BonusHistoryHolder.Deserialize(Prefs.GetString(PrefsKind.bonusHistory, string.Empty)) ?? new BonusHistoryHolder();
    }

    public static List<BonusResponse> ProcessAndGetPremiumBonuses()
    {
        var bonus = The.bonusSetup.GetBonus(BonusKind.VipBonusRubies);
        return new List<BonusResponse>() {BonusResponse.GetAsBonusResponse(bonus)};
    }

    public static void GrantChainedBonusIfAvailable()
    {
        var historyHolder = GetBonusHistory();
        if (!IsBonusAvailable(BonusKind.ChainedBonus, historyHolder))
        {
            return;
        }

        var chainedBonus = The.bonusSetup.GetBonus(BonusKind.ChainedBonus);
        // The bonus processes against the history before this grant is recorded in it.
        chainedBonus.Process(historyHolder);
        UpdateBonusData(chainedBonus, historyHolder);

        // Pending local notifications are cleared first, so the reminder set a day after this
        // grant is the only one this code leaves scheduled.
        Notifications.RemoveAllLocalNotifications();
        Notifications.ScheduleLocalNotification(DateTime.UtcNow.AddDays(1), Localization.Get("DailyBonusBody"), 
            Localization.Get("DailyBonusTitle"));
    }

    public static BonusResponse GetChainedBonusInformation(int day)
    {
        var chainedBonus = The.bonusSetup.GetBonus(BonusKind.ChainedBonus) as ChainedBonus;
        return BonusResponse.GetAsBonusResponse(chainedBonus, day);
    }

    public static void GrantRegistrationBonusIfAvailable()
    {
        var historyHolder = GetBonusHistory();
        var history = historyHolder.GetHistory("registrationBonus");
        // The registration bonus is looked up by the fixed key "registrationBonus" instead of
        // through IsBonusAvailable; any recorded use date other than DateTime.MinValue means it
        // was already granted.
        if (history != null && history.lastUsed != DateTime.MinValue)
        {
            return;
        }
        Debug.Log("Granting registration bonus");
        
        var bonus = The.bonusSetup.GetBonus(BonusKind.RegistrationBonus);
        bonus.Process(historyHolder);
        UpdateBonusData(bonus, historyHolder);
    }

    public static bool IsBonusAvailable(BonusKind bonusKind, BonusHistoryHolder historyHolder)
    {
        var bonus = The.bonusSetup.GetBonus(bonusKind);
        if (bonus == null)
        {
            return false;
        }

        var history = historyHolder.GetHistory(bonus.bonusId);
        switch (bonus.bonusType)
        {
            case BonusType.PER_DAY_CHAINED:
                if (history == null)
                {
                    UpdateBonusData(bonus, historyHolder);
                    return true;
                }
                // Both values are whole days since Utils.UnixStartTime, truncated toward zero; for
                // example, 2.9 days after it gives day 2, so times inside the same day window
                // compare equal.
                int usedDay = (int) ((history.lastUsed - Utils.UnixStartTime).TotalMilliseconds / (1000 * 60 * 60 * 24));
                int nowDay = (int) ((DateTime.UtcNow - Utils.UnixStartTime).TotalMilliseconds / (1000 * 60 * 60 * 24));

                if (usedDay == nowDay)
                {
                    return false;
                }
                else
                {
                    Debug.Log("used:" + usedDay + " now:" + nowDay);
                    // A gap of more than one day breaks the chain, and UpdateBonusData resets it
                    // before the bonus is reported available.
                    if (nowDay - usedDay > 1)
                    {
                        UpdateBonusData(bonus, historyHolder);
                        return true;
                    }
                    else if (history.chainedUse <= ((ChainedBonus) bonus).days)
                    {
                        // A next-day claim stays available while chainedUse has not passed the
                        // configured number of days.
                        return true;
                    }
                    else
                    {
                        UpdateBonusData(bonus, historyHolder);
                        return true;
                    }
                }
            case BonusType.ONE_TIME:
                if (history == null)
                {
                    // On first sight a one-time bonus is stored as not allowed and saved, so this
                    // returns false until something else sets oneTimeAllowed.
                    history = new BonusHistory {oneTimeAllowed = false};
                    historyHolder.AddHistory(bonus.bonusId, history);
                    SetHistoryInPrefs(historyHolder);
                }
                return history.oneTimeAllowed;
            default:
                return false;
        }
    }

    /// <summary>
    /// On the next day chainedUse advances and wraps: with days = 7, a value of 7 becomes 1 and 3
    /// becomes 4. A longer gap resets it to 0, and a same-day call adds one without touching
    /// lastUsed.
    /// </summary>
    private static void UpdateBonusData(Bonus bonus, BonusHistoryHolder historyHolder)
    {
        var history = historyHolder.GetHistory(bonus.bonusId);
        switch (bonus.bonusType)
        {
            case BonusType.PER_DAY_CHAINED:
                if (history == null)
                {
                    history = new BonusHistory(DateTime.UtcNow, 0);
                }
                else
                {
                    int usedDay = (int) ((history.lastUsed - Utils.UnixStartTime).TotalMilliseconds/(1000*60*60*24));
                    int nowDay = (int) ((DateTime.UtcNow - Utils.UnixStartTime).TotalMilliseconds/(1000*60*60*24));

                    Debug.Log("Days:" + (nowDay - usedDay));
                    if (nowDay - usedDay == 1)
                    {
                        history.lastUsed = DateTime.UtcNow;
                        if (history.chainedUse == ((ChainedBonus) bonus).days)
                        {
                            history.chainedUse = 1;
                        }
                        else
                        {
                            history.chainedUse = history.chainedUse + 1;
                        }
                    }
                    else if (nowDay - usedDay > 1)
                    {
                        history.lastUsed = DateTime.UtcNow;
                        history.chainedUse = 0;
                    }
                    else if (nowDay == usedDay)
                    {
                        history.chainedUse = history.chainedUse + 1;
                    }
                    else if (history.chainedUse == ((ChainedBonus)bonus).days)
                    {
                        // Reached only when the current day is earlier than the recorded day and
                        // the chain sits at its last day.
                        history.chainedUse = -1;
                    }
                    else if (history.chainedUse == -1)
                    {
                        history = new BonusHistory(DateTime.UtcNow, 1);
                    }
                }
                break;
            case BonusType.ONE_TIME:
                // A one-time grant replaces any earlier entry with one marked not allowed, so
                // IsBonusAvailable reports it unavailable afterwards.
                history = new BonusHistory(DateTime.UtcNow, 1);
                history.oneTimeAllowed = false;
                history.lastUsed = DateTime.UtcNow;
                break;
        }
        historyHolder.AddHistory(bonus.bonusId, history);
        SetHistoryInPrefs(historyHolder);
    }
}
