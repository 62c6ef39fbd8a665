/*
 * Base for payment services that keep lives and rubies in step with the server themselves.
 * ProcessGift routes server gifts into the mailbox, level keys or scheduled tasks.
 * AcceptServerIncome is a polling loop that runs when a subclass starts it as a coroutine; it
 * calls AcceptServerWealthChanges to apply server balances. When the partner config keeps wealth
 * locally, OnWealthChanged maintains the life-refill timer. NotifyWhenLivesFull turns that timer
 * into a local notification for when lives are full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public abstract class StandalonePaymentService : AbstractPaymentService
{
	private static Action<WWWRequest> acb;

    protected StandalonePaymentService()
	{

	}

    public override void IncomeTimerEnded(WealthType wealthType)
    {
    }

    /// <summary>
    /// Gift types that are not listed here are ignored.
    /// </summary>
    public override void ProcessGift(GiftResponse giftResponse)
    {
        switch (giftResponse.type) {
			case GiftType.LIFE:
                // The mail listeners are updated only when the mailbox reports that it accepted
                // the gift.
                if (The.progress.mailbox.Add(giftResponse))
                {
                    GuiBase.UpdateResourceListeners(ResourceType.Mail, "Life has been put into mail box");
                }
				break;
			case GiftType.UNLOCK_ACCEPTED:
				// A friend's accepted unlock adds a key to the current level only when that
				// level's requirements are key-based. The friend who sent it is recorded as well.
				CampaignLevelIndex unlockLevel = ProgressLogic.GetCurrentLevelAndCampaign();
				LevelConfigAbstract levelConfig = ProgressLogic.GetLevelConfig(unlockLevel);
				LevelRequirements requirements = levelConfig.GetRequirements();
				if (requirements == null) {
					return;
				}
				if (!requirements.IsKeys()) {
					return;
				}
				ProgressLogic.AddKey(unlockLevel.campaign, unlockLevel.levelIndex);
				Friends.AddFriendKey(giftResponse.uid);
				break;
            case GiftType.MESSAGE:
                // The message data is tried as scheduled tasks first; it goes to the mailbox only
                // when no task consumed it.
                if (!ScheduledTasks.TryProcessTasks(giftResponse.data)) {
                    if (The.progress.mailbox.Add(giftResponse))
                    {
                        GuiBase.UpdateResourceListeners(ResourceType.Mail, giftResponse.type + " has been put into mail box");
                    }
                }
                break;
            case GiftType.GIFT:
			case GiftType.UNLOCK:
                if (The.progress.mailbox.Add(giftResponse))
                {
                    GuiBase.UpdateResourceListeners(ResourceType.Mail, giftResponse.type + " has been put into mail box");
                }
				break;
		}
    }

	protected IEnumerator AcceptServerIncome()
    {
        while (true)
        {
            // The first poll happens about one second after start, then about every 21 seconds.
            // While unauthorized, the loop keeps running but sends nothing.
            yield return new WaitForSeconds(1);
            if (global::Auth.IsAuthorized())
            {
                AcceptServerWealthChanges();
            }
            yield return new WaitForSeconds(20);
        }
    }

    protected void AcceptServerWealthChanges()
    {
        AbstractRequest request = GetWealthRequest.CreateWealthRequest();
        Server.SendPostRequest(request, delegate (WWWRequest r) {
            // The whole response is dropped while any local transaction is still unreported; the
            // next poll tries again.
            if (Wealth.GetUnreportedTransactionsCount() != 0)
            {
                return;
            }

            try
            {
                List<W> changesList = WWWRequestEncoder.DecodeResponseArray<W>(r, W.DeserializeJson);
                if (changesList == null)
                {
                    return;
                }

                foreach (W change in changesList)
                {
                    // The server sends the type by name. An unknown name makes Enum.Parse throw,
                    // and the catch below then skips the rest of the batch.
                    WealthType type = (WealthType)(int)Enum.Parse(typeof(WealthType), change.type);
                    switch (type)
                    {
                        case WealthType.RUBIES:
                        case WealthType.LIVES:

                            // Server balances replace local ones only when the partner config does
                            // not keep wealth locally. Lives also take the server's refill
                            // countdown.
                            if (!The.partnerSetup.currentPartnerConfig.localWealth)
                            {
                                Wealth.Set(type, change.balance);

                                if (type == WealthType.LIVES)
                                {
                                    Wealth.SetSecondsTilNextIncome(type, change.secondsTillNext);
                                }
                            }
                            break;
                        case WealthType.BONUS_RUBIES:
                        {
                            // For example, a balance of 30 passes -30 to ReportConsume for
                            // BONUS_RUBIES. The callback then adds 30 rubies and saves.
                            if (change.balance > 0) {
	                            int diff = change.balance;
	                            Wealth.ReportConsume(type, -diff, 0, TransactionType.BonusIncome,
		                            () => {
			                            Debug.Log("Adding " + diff + " rubies from server");
			                            Wealth.Add(WealthType.RUBIES, diff, TransactionType.BonusIncome);
			                            Wealth.SaveCurrentState();
		                            }, true);
                            }

                            break;
                        }
                        case WealthType.PREMIUM_ACCOUNT:
                            if (type == WealthType.PREMIUM_ACCOUNT && change.balance > 0)
                            {
                                Wealth.playerWealth.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
                            }
                            break;
                        case WealthType.NO_ADS:
                            if (type == WealthType.NO_ADS && change.balance > 0)
                            {
                                Wealth.GiveEnchant(WealthType.NO_ADS);
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
				// Any failure stops processing of the remaining changes in this response.
				Debug.LogError("Error while sync wealth: " + e);
            }
        });
    }

    public override void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, DateTime updateTime)
    {
        // With server-side wealth, the refill countdown comes from AcceptServerWealthChanges
        // instead.
        if (!The.partnerSetup.currentPartnerConfig.localWealth)
        {
            return;
        }

        if (type == WealthType.LIVES)
        {
            if (newValue == The.rubySetup.MaxLives)
            {
                Wealth.RemoveNextIncome(WealthType.LIVES);
            }
            else
            {
                // For example, with MaxLives 5, spending one life (newValue 4, delta -1) gives
                // oldAmount 5, so spending from full starts the timer. The next income is
                // updateTime plus LifeIncomeDelay, stored as seconds from now; this is negative if
                // updateTime is older than the delay.
                int oldAmount = newValue - delta;
                if (txType == TransactionType.SpendLife && oldAmount >= The.rubySetup.MaxLives)
                {
                    DateTime nextIncomeTime = updateTime.AddSeconds(The.rubySetup.LifeIncomeDelay);
                    TimeSpan diff = nextIncomeTime - DateTime.UtcNow;
                    Wealth.SetSecondsTilNextIncome(WealthType.LIVES, (float) diff.TotalSeconds);
					Debug.Log("Current lives: " + newValue + " next: "
					          + Wealth.GetSecondsTillNextWealthUpdate(WealthType.LIVES));
                    Wealth.LastHeartIncrease = updateTime;
                }

                if (txType == TransactionType.LifeIncomeByTimer)
                {
                    Wealth.LastHeartIncrease = updateTime;
                }
            }
            // This is called for every lives change handled here, including when the timer is
            // cleared at full.
            Wealth.OnLiveGained();
        }
    }

    public override void NotifyWhenLivesFull(bool onlyWhenEmpty)
    {
        int lives = Wealth.Get(WealthType.LIVES);
        if (lives < The.rubySetup.MaxLives) {
            if (lives == 0 || !onlyWhenEmpty) {
                // For example, with MaxLives 5, 2 lives, 100 s until the next income and a 1800 s
                // delay, this gives 100 + 2 × 1800 = 3700 s.
                float secondsToAdd = Wealth.GetSecondsTillNextWealthUpdate(WealthType.LIVES) +
                    (The.rubySetup.MaxLives - 1 - lives) * The.rubySetup.LifeIncomeDelay;
                // Every pending local notification is removed first, not only an earlier lives
                // notification.
                Notifications.RemoveAllLocalNotifications();
                Notifications.ScheduleLocalNotification(DateTime.UtcNow.AddSeconds(secondsToAdd),
                    Localization.Get("LivesFull"), Localization.Get("BackToGame"));
            }
        }
    }

	public override void Init(string userid)
    {
		// The lives check runs after base initialization.
		base.Init(userid);
		Wealth.CheckAndGiveLives();
    }

    public override void OnAuthorized()
    {
    }
}
