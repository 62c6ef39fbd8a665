/*
 * Keeps the player's wealth in one lazily loaded ServerSynchronizedWealth: balances, enchants,
 * income timers and a queue of transactions. It is saved to prefs after each change. Changes go
 * through Add or Consume, which save, report queued transactions to the server one batch at a
 * time, tell the payment service, and raise a callback when rubies change. Lives refill by timer:
 * every read of LIVES first runs CheckAndGiveLives, which grants one life per elapsed
 * LifeIncomeDelay up to MaxLives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Wealth
{
	private const string PrefsKey = "Wealth";

	/// <summary>
	/// This is null until Player first runs, so code outside this class must touch Player before
	/// reading it.
	/// </summary>
	public static ServerSynchronizedWealth playerWealth;

	/// <summary>
	/// True while a ReportTransactions post is in flight, so at most one batch is sent at a time.
	/// </summary>
	private static bool reporting;

	private static ServerSynchronizedWealth Player
	{
		get
		{
			if (playerWealth == null)
			{
				playerWealth = IntegrationUtils.ReadPrefs(PrefsKey, ServerSynchronizedWealth.Deserialize, null, true);
				// Nothing stored counts as a first run. A fresh wealth is made, the payment
				// service is told, and the wealth is saved at once so a later start loads it
				// instead of running this again.
				if (playerWealth == null)
				{
					playerWealth = new ServerSynchronizedWealth();
					if (The.paymentService != null)
					{
						The.paymentService.OnFirstRun();
					}
					SaveCurrentState();
				}
			}
			return playerWealth;
		}
	}

	public static DateTime LastHeartIncrease
	{
		get { return Player.LastHeartIncrease; }
		set { Player.LastHeartIncrease = value; }
	}

	/// <summary>
	/// Lives are topped up from the timer before reading, so the count includes lives that came due
	/// since the last check.
	/// </summary>
	public static int Get(WealthType type)
	{
		if (type == WealthType.LIVES)
		{
			CheckAndGiveLives();
		}
		return Player.Get(type);
	}

	/// <summary>
	/// Overwrites the balance and saves it. Unlike Add, it does not go through Changed, so nothing
	/// is reported or notified here.
	/// </summary>
	public static void Set(WealthType type, int amount)
	{
		Player.Set(type, amount);
		SaveCurrentState();
	}

	public static void Add(WealthType type, int amount, TransactionType txType)
	{
		Add(type, amount, txType, DateTime.UtcNow);
	}

	/// <summary>
	/// The when argument lets CheckAndGiveLives date a timer life at the moment it was due, not at
	/// the time of the check.
	/// </summary>
	private static void Add(WealthType type, int amount, TransactionType txType, DateTime when)
	{
		Player.AddLocally(type, amount, txType, when);
		Changed(type, amount, txType, when);
	}

	public static bool Consume(WealthType type, int amount, TransactionType txType)
	{
		if (type == WealthType.LIVES)
		{
			CheckAndGiveLives();
		}
		// When Player.Consume refuses, nothing is saved, reported or notified, and false is
		// returned.
		if (!Player.Consume(type, amount, txType))
		{
			return false;
		}
		// The delta passed on is negative, so spending 3 rubies reports -3.
		Changed(type, -amount, txType, DateTime.UtcNow);
		return true;
	}

	private static void Changed(WealthType type, int delta, TransactionType txType, DateTime when)
	{
		// Saving comes before reporting, so the newly queued transaction is stored even if the
		// post never gets a reply.
		SaveCurrentState();
		ReportTransactions();
		if (The.paymentService != null)
		{
			The.paymentService.OnWealthChanged(type, Player.Get(type), delta, txType, when);
		}
		if (type == WealthType.RUBIES)
		{
			IntegrationCallbacks.OnRubiesChanged();
		}
	}

	/// <summary>
	/// Sends one transaction directly, outside the queue. onSuccess runs after a reply with no
	/// error, or after any reply when onlyOnSuccess is false. A null onSuccess is skipped.
	/// </summary>
	public static void ReportConsume(WealthType type, int delta, int balance, TransactionType txType, Action onSuccess, bool onlyOnSuccess)
	{
		List<AbstractRequest> list = new List<AbstractRequest> { new Transaction(type, delta, balance, txType) };
		Server.SendPostRequest(ReportTransactionsRequest.GetReportTransactionsRequest(list), r =>
		{
			if ((string.IsNullOrEmpty(r.exception) || !onlyOnSuccess) && onSuccess != null)
			{
				onSuccess();
			}
		});
	}

	private static void ReportTransactions()
	{
		List<Transaction> queue = Player.transactions.transactionQueue;
		// Does nothing while a post is in flight, when the queue is empty, or when nobody is
		// signed in. The queue is then sent on a later change.
		if (reporting || queue.Count == 0 || Auth.currentAuth == null)
		{
			return;
		}
		reporting = true;
		// A snapshot of what is sent. Transactions queued while the post is in flight stay in the
		// queue. On success only the sent ones are removed, and the method calls itself to send
		// the rest. On failure everything stays queued.
		List<Transaction> sent = new List<Transaction>(queue);
		Server.SendPostRequest(ReportTransactionsRequest.GetReportTransactionsRequest(sent.ConvertAll(t => (AbstractRequest)t)), r =>
		{
			reporting = false;
			if (string.IsNullOrEmpty(r.exception))
			{
				queue.RemoveAll(sent.Contains);
				SaveCurrentState();
				ReportTransactions();
			}
		});
	}

	public static int GetUnreportedTransactionsCount()
	{
		return Player.transactions.GetUnreportedTransactionsCount();
	}

	public static void SaveCurrentState()
	{
		IntegrationUtils.SaveToPrefs(PrefsKey, Player);
	}

	public static void GiveEnchant(WealthType type)
	{
		Player.GiveEnchant(type);
		SaveCurrentState();
	}

	public static void GiveEnchant(WealthType type, TimeSpan duration)
	{
		Player.GiveEnchant(type, duration);
		SaveCurrentState();
	}

	public static DateTime? GetEnchantExpiration(WealthType type)
	{
		WealthEnchant enchant;
		// Null when there is no enchant of this type or when it never expires (expires is 0). The
		// time is not compared with now, so it may already be in the past.
		if (!Player.enchants.TryGetValue(type, out enchant) || enchant.expires == 0)
		{
			return null;
		}
		return DateTimeOffset.FromUnixTimeMilliseconds(enchant.expires).LocalDateTime;
	}

	public static bool HasUnlimitedLives()
	{
		return Player.HasEnchant(WealthType.UNLIMITED_LIVES);
	}

	public static bool HasUnlimitedLivesForever()
	{
		// Forever means the enchant is active and has no expiry time.
		return HasUnlimitedLives() && GetEnchantExpiration(WealthType.UNLIMITED_LIVES) == null;
	}

	public static bool IsPremiumAccount()
	{
		return Player.HasEnchant(WealthType.PREMIUM_ACCOUNT) || Player.HasEnchant(WealthType.PREMIUM_SUBSCRIPTION);
	}

	public static bool IsLivesOk()
	{
		return HasUnlimitedLives() || Get(WealthType.LIVES) > 0;
	}

	public static bool ConvertRubiesToLives(int neededRuby)
	{
		// Fills lives up to MaxLives for a fixed ruby price, however many are missing. With
		// MaxLives 5 and 2 lives, 3 lives are added for neededRuby. Full lives cost nothing and
		// return true; too few rubies return false and add nothing.
		int missing = The.rubySetup.MaxLives - Get(WealthType.LIVES);
		if (missing <= 0)
		{
			return true;
		}
		if (!Consume(WealthType.RUBIES, neededRuby, TransactionType.ConvertRubiesToLives))
		{
			return false;
		}
		Add(WealthType.LIVES, missing, TransactionType.ConvertRubiesToLives);
		return true;
	}

	public static bool BuyArtifactForRubies(int price, ArtifactKind kind)
	{
		if (!Consume(WealthType.RUBIES, price, TransactionType.BuyArtifact))
		{
			return false;
		}
		ProgressLogic.AddArtifact(kind);
		return true;
	}

	/// <summary>
	/// Grants timer lives that have come due. Example: MaxLives 5, 3 lives, a delay of 1800 s and a
	/// timer due 2500 s ago. One life is added, dated at the due time, and the timer moves to 700 s
	/// ago. A second life follows, and at 5 the loop ends and the timer is removed. Below max with
	/// no timer, a new timer starts a full delay from now.
	/// </summary>
	public static void CheckAndGiveLives()
	{
		ServerSynchronizedWealth player = Player;
		long next;
		while (player.Get(WealthType.LIVES) < The.rubySetup.MaxLives)
		{
			if (!player.nextIncome.TryGetValue(WealthType.LIVES, out next))
			{
				SetSecondsTilNextIncome(WealthType.LIVES, The.rubySetup.LifeIncomeDelay);
				return;
			}
			if (next > Utils.UnixTimeMillis())
			{
				return;
			}
			// The next due time advances from the old one, not from now, so a life is granted for
			// every elapsed period.
			player.nextIncome[WealthType.LIVES] = next + The.rubySetup.LifeIncomeDelay * 1000L;
			Add(WealthType.LIVES, 1, TransactionType.LifeIncomeByTimer, DateTimeOffset.FromUnixTimeMilliseconds(next).UtcDateTime);
			if (The.paymentService != null)
			{
				The.paymentService.IncomeTimerEnded(WealthType.LIVES);
			}
		}
		// At max the timer is dropped, and the state is saved only if a timer existed.
		if (player.nextIncome.Remove(WealthType.LIVES))
		{
			SaveCurrentState();
		}
	}

	public static float GetSecondsTillNextWealthUpdate(WealthType type)
	{
		if (type == WealthType.LIVES)
		{
			CheckAndGiveLives();
		}
		long next;
		// Returns 0 when no timer runs. A due time already passed also gives 0 rather than a
		// negative value.
		if (!Player.nextIncome.TryGetValue(type, out next))
		{
			return 0;
		}
		return Mathf.Max(0, (next - Utils.UnixTimeMillis()) / 1000f);
	}

	public static void SetSecondsTilNextIncome(WealthType type, float seconds)
	{
		// Seconds become milliseconds and are truncated: 1.5 gives 1500 and 0.0005 gives 0.
		Player.nextIncome[type] = Utils.UnixTimeMillis() + (long)(seconds * 1000);
		SaveCurrentState();
	}

	public static void RemoveNextIncome(WealthType type)
	{
		Player.nextIncome.Remove(type);
		SaveCurrentState();
	}

	public static void OnLiveGained()
	{
		IntegrationCallbacks.OnLiveGained();
	}
}
