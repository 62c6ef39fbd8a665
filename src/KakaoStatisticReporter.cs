/*
 * Turns each statistic in a game update into a call to the Kakao SDK logging bridge, choosing the
 * event name and argument strings from the statistic's concrete type. Every call passes the
 * current client uid from Auth second, then slash-joined groups such as level/score/stars and
 * start/delta/final currency amounts. Statistics of any other type are skipped, and the reporter
 * keeps no state between calls.
 */
using UnityEngine;

internal class KakaoStatisticReporter : AbstractStatisticReporter
{
	public override void Write(GameUpdate gameUpdate)
	{
		// Types are tested in order, so a statistic matching more than one branch is logged only
		// by the first.
		foreach (GameStat statistic in gameUpdate.stats)
		{
			if (statistic is LevelStat)
			{
				LevelStat levelStat = (LevelStat)statistic;
				if (levelStat.win)
				{
					// The format {1:+0;-0;0} always signs the delta: starting rubies 10, delta -2,
					// final 8 gives "10/-2/8", delta 3 gives "10/+3/13", and zero prints as plain
					// 0.
					KakaoPaymentServiceUnity.CallSdkApiAvocado("log_level_win", Auth.GetClientUid(), string.Format("{0}/{1}/{2}", levelStat.indexTotal, levelStat.score, levelStat.stars), string.Format("{0}/{1:+0;-0;0}/{2}", levelStat.startingRubies, levelStat.deltaRubies, levelStat.finalRubies));
				}
				else
				{
					KakaoPaymentServiceUnity.CallSdkApiAvocado("log_level_failed", Auth.GetClientUid(), string.Format("{0}/{1}", levelStat.indexTotal, levelStat.score), string.Format("{0}/{1:+0;-0;0}/{2}", levelStat.startingRubies, levelStat.deltaRubies, levelStat.finalRubies));
				}
			}
			else if (statistic is UnregisterStat)
			{
				UnregisterStat unregisterStat = (UnregisterStat)statistic;
				// Unregistering has no change of gold, so the amount appears as both start and
				// final with a zero delta, e.g. "40/0/40".
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_unregister", Auth.GetClientUid(), unregisterStat.maxLevel.ToString(), string.Format("{0}/{1:+0;-0;0}/{2}", unregisterStat.goldAmount, 0, unregisterStat.goldAmount));
			}
			else if (statistic is PurchaseItemStat)
			{
				PurchaseItemStat purchaseItemStat = (PurchaseItemStat)statistic;
				// The item name is sent on its own and again as the first part of the item amount
				// group.
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_item_purchase", Auth.GetClientUid(), purchaseItemStat.item, purchaseItemStat.level.ToString(), string.Format("{0}/{1}/{2}", purchaseItemStat.item, purchaseItemStat.deltaAmount, purchaseItemStat.finalAmount), string.Format("{0}/{1:+0;-0;0}/{2}", purchaseItemStat.startRubies, purchaseItemStat.deltaRubies, purchaseItemStat.finalRubies));
			}
			else if (statistic is PurchaseEventStat)
			{
				PurchaseEventStat purchaseEventStat = (PurchaseEventStat)statistic;
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_payment", Auth.GetClientUid(), purchaseEventStat.productId, purchaseEventStat.orderId, purchaseEventStat.localizedPrice, purchaseEventStat.maxLevelIndex.ToString(), string.Format("{0}/{1:+0;-0;0}/{2}", purchaseEventStat.startAmount, purchaseEventStat.deltaAmount, purchaseEventStat.finalAmount));
			}
			else if (statistic is ActivateBooster)
			{
				ActivateBooster activateBooster = (ActivateBooster)statistic;
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_item_use", Auth.GetClientUid(), activateBooster.indexTotal.ToString(), string.Format("{0}/{1}/{2}", activateBooster.boosterName, activateBooster.usedAmount, activateBooster.finalAmount), string.Format("{0}/{1:+0;-0;0}/{2}", activateBooster.startingRubies, activateBooster.deltaRubies, activateBooster.finalRubies));
			}
			else if (statistic is GameInit)
			{
				GameInit gameInit = (GameInit)statistic;
				CampaignLevelIndex maxUnlockedLevelAndCampaign = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
				// When no level is unlocked the helper returns null and the level argument falls
				// back to "0".
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_login", Auth.GetClientUid(), The.config.Version, (maxUnlockedLevelAndCampaign != null) ? maxUnlockedLevelAndCampaign.GetTotalIndex().ToString() : "0", gameInit.diamonds.ToString());
			}
			else if (statistic is StartLevelStat)
			{
				StartLevelStat startLevelStat = (StartLevelStat)statistic;
				// The lives group is prefixed with the enum name LIVES instead of a starting
				// count, e.g. "LIVES/-1/4".
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_level_start", Auth.GetClientUid(), startLevelStat.level.ToString(), startLevelStat.maxLevel.ToString(), string.Format("{0}/{1:+0;-0;0}/{2}", WealthType.LIVES.ToString(), startLevelStat.livesDelta, startLevelStat.livesCount), string.Format("{0}/{1:+0;-0;0}/{2}", startLevelStat.goldStart, startLevelStat.goldDelta, startLevelStat.goldFinal));
			}
			else if (statistic is InviteFriendStat)
			{
				InviteFriendStat inviteFriendStat = (InviteFriendStat)statistic;
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_player_invited", Auth.GetClientUid(), string.Format("{0}/{1}/{2}", inviteFriendStat.friendUid, inviteFriendStat.friendCount, inviteFriendStat.totalInvitedCount), inviteFriendStat.maxLevel.ToString());
			}
			else
			{
				// Any statistic type not handled above and not a gate pass is skipped without a
				// call.
				if (!(statistic is PassGateStat))
				{
					continue;
				}
				PassGateStat passGateStat = (PassGateStat)statistic;
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_player_invited", Auth.GetClientUid(), passGateStat.gatePassed, string.Format("{0}/{1:+0;-0;0}/{2}", passGateStat.startingRubies, passGateStat.deltaRubies, passGateStat.finalRubies));
			}
		}
	}

	/// <summary>
	/// Init, Shutdown and SetUserId need no work because each Write reads the uid from Auth
	/// directly.
	/// </summary>
	public override void Init()
	{
	}

	public override void Shutdown()
	{
	}

	public override void SetUserId(string userId)
	{
	}
}
