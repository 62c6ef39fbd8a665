/*
 * Player resource balances, timed enchants and next-income times, with a queue of local
 * transactions, serialized to and from JSON. Local changes go through AddLocally, which updates
 * the balance and queues a transaction that carries the resulting balance. Deserialization
 * rebuilds every map from the JSON alone, and then calls the OnDeserialized hook.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class ServerSynchronizedWealth : RequestDecoder<ServerSynchronizedWealth>, PlayerWealth
{
	public Dictionary<WealthType, int> balances = new Dictionary<WealthType, int>();
	public Dictionary<WealthType, WealthEnchant> enchants = new Dictionary<WealthType, WealthEnchant>();
	public Dictionary<WealthType, long> nextIncome = new Dictionary<WealthType, long>();
	public TransactionContainer transactions = new TransactionContainer();
	public DateTime LastHeartIncrease { get; set; }

	public ServerSynchronizedWealth()
	{
		// New wealth starts with full lives and the starting rubies. DeserializeJson clears these
		// values again.
		balances[WealthType.LIVES] = The.rubySetup.MaxLives;
		balances[WealthType.RUBIES] = The.rubySetup.StartingRubies();
	}

	public int Get(WealthType resourceType)
	{
		int amount;
		// A missing resource reads as 0.
		balances.TryGetValue(resourceType, out amount);
		return amount;
	}

	public void Set(WealthType resourceType, int amount)
	{
		balances[resourceType] = amount;
	}

	public bool HasEnchant(WealthType itemType)
	{
		WealthEnchant enchant;
		return enchants.TryGetValue(itemType, out enchant) && enchant.IsActive();
	}

	public void GiveEnchant(WealthType itemType)
	{
		enchants[itemType] = new WealthEnchant { type = itemType };
	}

	public void GiveEnchant(WealthType itemType, TimeSpan duration)
	{
		WealthEnchant enchant;
		// An enchant with expires 0, as the one-argument overload creates, is left untouched.
		if (enchants.TryGetValue(itemType, out enchant) && enchant.expires == 0)
		{
			return;
		}
		// An active enchant is extended from its current expiry; otherwise the new one starts now.
		// For example, an active enchant expiring at 1,000,000 ms given one hour ends at 4,600,000
		// ms.
		long from = HasEnchant(itemType) ? enchant.expires : Utils.UnixTimeMillis();
		enchants[itemType] = new WealthEnchant { type = itemType, expires = from + (long)duration.TotalMilliseconds };
	}

	public bool Consume(WealthType resourceType, int value, TransactionType type)
	{
		// Rejects negative amounts and overspending. Consuming 5 from a balance of 3 returns false
		// and changes nothing.
		if (value < 0 || Get(resourceType) < value)
		{
			return false;
		}
		AddLocally(resourceType, -value, type, DateTime.UtcNow);
		return true;
	}

	public void AddLocally(WealthType key, int amount, TransactionType txType, DateTime when)
	{
		balances[key] = Get(key) + amount;
		// A zero change updates nothing visible and is not queued as a transaction.
		if (amount != 0)
		{
			transactions.transactionQueue.Add(new Transaction(key, amount, balances[key], txType));
		}
	}

	public static ServerSynchronizedWealth Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static ServerSynchronizedWealth DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		ServerSynchronizedWealth result = new ServerSynchronizedWealth();
		// Drops the constructor defaults, so resources missing from the JSON read as 0 and not as
		// the starting amounts.
		result.balances.Clear();
		JsonObject balances = source.GetObject("balances");
		JsonObject nextIncome = source.GetObject("nextIncome");
		foreach (WealthType type in Enum.GetValues(typeof(WealthType)))
		{
			if (balances != null && balances.ContainsKey(type.ToString()))
			{
				// Keys are WealthType names. Values are stored as long and narrowed to int.
				result.balances[type] = (int)balances.GetLong(type.ToString());
			}
			if (nextIncome != null && nextIncome.ContainsKey(type.ToString()))
			{
				result.nextIncome[type] = nextIncome.GetLong(type.ToString());
			}
		}
		JSONArray enchants = source.GetArray("enchants");
		if (enchants != null)
		{
			foreach (JSONValue value in enchants)
			{
				WealthEnchant enchant = WealthEnchant.DeserializeJson(value.Obj);
				// Enchants are keyed by type, so a later entry of the same type replaces an
				// earlier one.
				result.enchants[enchant.type] = enchant;
			}
		}
		// A missing transactions object gives an empty container.
		result.transactions = TransactionContainer.DeserializeJson(source.GetObject("transactions")) ?? new TransactionContainer();
		result.LastHeartIncrease = DateTime.UnixEpoch.AddMilliseconds(source.GetLong("lastHeartIncrease"));
		result.OnDeserialized();
		return result;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		result.Add("_t", "ServerSynchronizedWealth");
		JsonObject balances = new JsonObject();
		foreach (var pair in this.balances)
		{
			balances.Add(pair.Key.ToString(), (long)pair.Value);
		}
		result.Add("balances", balances);
		JsonObject nextIncome = new JsonObject();
		foreach (var pair in this.nextIncome)
		{
			nextIncome.Add(pair.Key.ToString(), pair.Value);
		}
		result.Add("nextIncome", nextIncome);
		JSONArray enchants = new JSONArray();
		foreach (WealthEnchant enchant in this.enchants.Values)
		{
			enchants.Add(enchant.SerializeJson());
		}
		result.Add("enchants", enchants);
		result.Add("transactions", transactions.SerializeJson());
		// An unset time (at or before the epoch) is left out.
		if (LastHeartIncrease > DateTime.UnixEpoch)
		{
			result.Add("lastHeartIncrease", (long)(LastHeartIncrease - DateTime.UnixEpoch).TotalMilliseconds);
		}
		return result;
	}
}
