// Stand-in for the game server: accounts, saves, friends, gifts, scores and statistics kept in memory and answered over HTTP.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
	public class Account
	{
		public string uid, partner, token, data = "", name = "", lastName = "", photo = "", pushToken, referrer;
		public bool blockNotifications;
		public DateTime seen, livesSince;
		public JsonObject save;
		public List<string> friends = new List<string>();
		public List<JsonObject> gifts = new List<JsonObject>();
		public List<JsonObject> bonuses = new List<JsonObject>();
		public Dictionary<string, int> wealth = new Dictionary<string, int>();
		public Dictionary<string, long> lastGift = new Dictionary<string, long>();
		public Dictionary<string, SortedDictionary<int, int[]>> levels = new Dictionary<string, SortedDictionary<int, int[]>>();
	}

	class Fault : Exception
	{
		public int code;

		public Fault(int code, string error) : base(error)
		{
			this.code = code;
		}
	}

	public const long GiftCooldown = 24 * 3600 * 1000L;
	public string Key = "lobby-request-secret";
	public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
	public readonly Dictionary<string, JsonObject> Gifts = new Dictionary<string, JsonObject>();
	public readonly List<KeyValuePair<string, string>> Requests = new List<KeyValuePair<string, string>>();
	public readonly Dictionary<string, List<JsonObject>> GiftCards = new Dictionary<string, List<JsonObject>>();
	public readonly List<JsonObject> CustomPrices = new List<JsonObject>(), SpecialEvents = new List<JsonObject>(), TaskStatuses = new List<JsonObject>(), LevelPatches = new List<JsonObject>();
	public readonly List<string> LevelUpdates = new List<string>(), PublishedLevels = new List<string>(), CheckedLevels = new List<string>(), Logs = new List<string>();
	public int Port;
	public string SignInError;
	HttpListener listener;
	int giftCount;

	// folder, when given, holds what the operators put out, one file per item as the game receives it: levels/ (level
	// updates), patches/ (level patches), specialEvents/ (events and sales), checkedLevels/ (checked levels) and
	// giftCards/ (a file named by its code holding the bonuses it gives).
	public void Start(int port, string folder = null)
	{
		Port = port;
		if (folder != null)
		{
			LevelUpdates.AddRange(Files(folder, "levels").Select(File.ReadAllText));
			LevelPatches.AddRange(Files(folder, "patches").Select(file => JsonNode.Parse(File.ReadAllText(file)).AsObject()));
			SpecialEvents.AddRange(Files(folder, "specialEvents").Select(file => JsonNode.Parse(File.ReadAllText(file)).AsObject()));
			CheckedLevels.AddRange(Files(folder, "checkedLevels").Select(File.ReadAllText));
			foreach (string file in Files(folder, "giftCards"))
				GiftCards[Path.GetFileNameWithoutExtension(file)] = JsonNode.Parse(File.ReadAllText(file)).AsArray().Select(bonus => bonus.DeepClone().AsObject()).ToList();
		}
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Loop) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	void Loop()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			HttpListenerRequest request = context.Request;
			string reply;
			try
			{
				MemoryStream body = new MemoryStream();
				request.InputStream.CopyTo(body);
				string path = request.Url.AbsolutePath.Trim('/');
				lock (this)
					reply = request.HttpMethod == "GET" ? Get(path, request.QueryString) : Post(path, request.Headers, body.ToArray());
			}
			catch (Exception e)
			{
				Fault fault = e as Fault;
				reply = new JsonObject { ["_t"] = "Error", ["code"] = fault != null ? fault.code : 500, ["error"] = e.Message }.ToJsonString();
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			try
			{
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
				// Stopped, or the caller went away, while the reply was made.
			}
		}
	}

	static IEnumerable<string> Files(string folder, string name)
	{
		string path = Path.Combine(folder, name);
		return Directory.Exists(path) ? Directory.GetFiles(path).OrderBy(file => file) : new string[0];
	}

	static long Now()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	static string Str(JsonNode json, string key)
	{
		return (string)json[key] ?? "";
	}

	static JsonArray Array<T>(IEnumerable<T> items) where T : JsonNode
	{
		return new JsonArray(items.Select(item => item.DeepClone()).ToArray());
	}

	string Get(string path, NameValueCollection query)
	{
		if (path.EndsWith("log.php"))
		{
			Logs.Add(query["s"]);
			Console.WriteLine("statistics: " + query["s"]);
			return "ok";
		}
		if (path != "levels")
			throw new Fault(404, "UnknownRequest");
		int version = int.Parse(query["version"] ?? "0");
		List<string> levels = LevelUpdates.Where(level => (int)JsonNode.Parse(level)["version"] > version).ToList();
		string hash = Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(string.Concat(levels.Select(level => (int)JsonNode.Parse(level)["version"] + ";")))));
		return string.Concat(levels.Select(level => level + "\n{DELIMITER}\n")) + hash;
	}

	string Post(string path, NameValueCollection headers, byte[] body)
	{
		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Key)))
			if (headers["Signature"] != Convert.ToBase64String(hmac.ComputeHash(body)))
				throw new Fault(403, "Signature is wrong");
		if (headers["Encrypted"] != null)
			using (Aes aes = Aes.Create())
			{
				aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(Key));
				aes.IV = body.Take(16).ToArray();
				body = aes.CreateDecryptor().TransformFinalBlock(body, 16, body.Length - 16);
			}
		string text = Encoding.UTF8.GetString(body);
		Requests.Add(new KeyValuePair<string, string>(path, text));
		JsonNode json = JsonNode.Parse(text);
		string[] accountPaths = { "account/deleteData", "account/updateData", "account/campaignAttribution", "account/giftCard", "account/playerInfo" };
		if (path.StartsWith("account/") && !accountPaths.Contains(path))
			return SignIn(path.Substring(8), json);
		if (path == "customPrices/get")
			return Array(CustomPrices).ToJsonString();
		if (path == "specialEvents/get")
			return Array(SpecialEvents).ToJsonString();
		Account me = Accounts.Values.FirstOrDefault(a => a.token != null && a.token == headers["loginToken"]);
		if (me == null)
			throw new Fault(401, "AuthenticationException");
		me.seen = DateTime.UtcNow;
		switch (path)
		{
		case "account/deleteData":
			Accounts.Remove(me.uid);
			foreach (Account a in Accounts.Values)
				a.friends.Remove(me.uid);
			return "{}";
		case "account/updateData":
			me.data = Str(json, "data");
			me.blockNotifications = (bool?)json["blockNotifications"] ?? false;
			return "{}";
		case "account/campaignAttribution":
			me.referrer = Str(json, "referrer");
			return "{}";
		case "account/giftCard":
			List<JsonObject> bonuses;
			if (!GiftCards.Remove(Str(json, "code"), out bonuses))
				throw new Fault(404, "WrongGiftCard");
			me.bonuses.AddRange(bonuses);
			return Ping(me);
		case "account/playerInfo":
			return new JsonObject { ["_t"] = "PlayerInfoResponse", ["rating"] = 1200, ["nick"] = me.name, ["photo"] = me.photo }.ToJsonString();
		case "integration/syncMyInfo":
			me.name = Str(json, "name");
			me.photo = Str(json, "photo");
			return "{}";
		case "integration/syncFriends":
			foreach (JsonNode item in json as JsonArray ?? json["friends"] as JsonArray ?? new JsonArray())
			{
				Account friend;
				if (!Accounts.TryGetValue(Str(item, "uid"), out friend) || friend == me)
					continue;
				if (!me.friends.Contains(friend.uid))
					me.friends.Add(friend.uid);
				if (!friend.friends.Contains(me.uid))
					friend.friends.Add(me.uid);
				if (friend.name == "")
				{
					friend.name = Str(item, "name");
					friend.lastName = Str(item, "lastName");
					friend.photo = Str(item, "photo");
				}
			}
			return Friends(me);
		case "integration/getFriends":
			return Friends(me);
		case "integration/isFriendsRegistered":
			return new JsonObject { ["uids"] = new JsonArray(((JsonArray)json["uids"]).Select(uid => (string)uid).Where(Accounts.ContainsKey).Select(uid => (JsonNode)uid).ToArray()) }.ToJsonString();
		case "integration/isFriendsOnline":
			return new JsonObject { ["uids"] = new JsonArray(me.friends.Where(uid => (DateTime.UtcNow - Accounts[uid].seen).TotalMinutes < 5).Select(uid => (JsonNode)uid).ToArray()) }.ToJsonString();
		case "integration/gift":
			return Gift(me, json);
		case "integration/ping":
			return Ping(me);
		case "integration/friendsScores":
			JsonObject scores = new JsonObject();
			foreach (Account a in me.friends.Select(uid => Accounts[uid]).Append(me))
			{
				SortedDictionary<int, int[]> levels;
				int[] result;
				if (a.levels.TryGetValue(Str(json, "campaign"), out levels) && levels.TryGetValue((int?)json["level"] ?? 0, out result))
					scores[a.uid] = result[0];
			}
			return new JsonObject { ["_t"] = "LevelFriendScoresResponse", ["scores"] = scores }.ToJsonString();
		case "integration/friendInfo":
			Account other;
			if (!Accounts.TryGetValue(Str(json, "uid"), out other))
				throw new Fault(404, "UnknownUser");
			JsonObject campaigns = new JsonObject();
			foreach (KeyValuePair<string, SortedDictionary<int, int[]>> campaign in other.levels)
				campaigns[campaign.Key] = new JsonObject { ["lastLevel"] = campaign.Value.Keys.Max(), ["levelScores"] = new JsonObject(campaign.Value.Select(level => new KeyValuePair<string, JsonNode>(level.Key.ToString(), level.Value[0]))) };
			int lives;
			other.wealth.TryGetValue("LIVES", out lives);
			return new JsonObject { ["_t"] = "FriendInfoResponse", ["name"] = other.name, ["lastName"] = other.lastName, ["rating"] = 1200, ["livesAmount"] = lives, ["online"] = (DateTime.UtcNow - other.seen).TotalMinutes < 5, ["campaigns"] = new JsonObject { ["levels"] = campaigns } }.ToJsonString();
		case "game/lvlDone":
			SortedDictionary<int, int[]> done;
			if (!me.levels.TryGetValue(Str(json, "campaign"), out done))
				me.levels[Str(json, "campaign")] = done = new SortedDictionary<int, int[]>();
			int level = (int?)json["level"] ?? 0;
			int[] old = done.ContainsKey(level) ? done[level] : new int[2];
			done[level] = new[] { Math.Max(old[0], (int?)json["scores"] ?? 0), Math.Max(old[1], (int?)json["stars"] ?? 0) };
			return "{}";
		case "game/lvlFailed":
			return "{}";
		case "game/getStars":
			JsonObject stars = new JsonObject();
			foreach (KeyValuePair<string, SortedDictionary<int, int[]>> campaign in me.levels)
				stars[campaign.Key] = new JsonObject(campaign.Value.Select(pair => new KeyValuePair<string, JsonNode>(pair.Key.ToString(), pair.Value[1])));
			return new JsonObject { ["_t"] = "GetStarsResponse", ["stars"] = stars }.ToJsonString();
		case "game/levelConfigPatchNew":
			return new JsonObject { ["_t"] = "LevelConfigPatchResponse", ["patchVersion"] = LevelPatches.Select(patch => (int)patch["patchVersion"]).Append((int?)json["patch"] ?? 0).Max(), ["levels"] = Array(LevelPatches.Where(patch => (int)patch["patchVersion"] > ((int?)json["patch"] ?? 0))) }.ToJsonString();
		case "save":
			string previous = me.save != null ? Str(me.save, "currentSaveHash") : "";
			me.save = (JsonObject)json;
			return new JsonObject { ["_t"] = "SaveProgressState", ["localSaveHash"] = Str(json, "currentSaveHash"), ["remoteSaveHash"] = previous }.ToJsonString();
		case "save/load":
			return me.save != null ? me.save.ToJsonString() : "{}";
		case "wealth":
			foreach (JsonNode transaction in json["transactions"] as JsonArray ?? new JsonArray())
			{
				if (Str(transaction, "type") == "LIVES" && (Str(transaction, "txType") == "LifeIncomeByTimer" || !me.wealth.TryGetValue("LIVES", out int was) || was >= 5))
					me.livesSince = DateTime.UtcNow;
				me.wealth[Str(transaction, "type")] = (int?)transaction["balance"] ?? 0;
			}
			return "{}";
		case "wealth/get":
			return new JsonArray(me.wealth.Select(pair => (JsonNode)new JsonObject { ["_t"] = "W", ["type"] = pair.Key, ["balance"] = pair.Value, ["secondsTillNext"] = pair.Key == "LIVES" && pair.Value < 5 ? Math.Max(0, 1800 - (int)(DateTime.UtcNow - me.livesSince).TotalSeconds) : 0 }).ToArray()).ToJsonString();
		case "gcm/registerv3":
			me.pushToken = Str(json, "clientId");
			return "true";
		case "gcm/unregister":
			me.pushToken = null;
			return "true";
		case "task/updateStatus":
			TaskStatuses.Add((JsonObject)json);
			return "{}";
		case "levels/publish":
			PublishedLevels.Add(Str(json, "level"));
			return "{}";
		case "levels/random":
			List<string> pool = (bool?)json["checked"] == true ? CheckedLevels : PublishedLevels;
			if (pool.Count == 0)
				throw new Fault(404, "NoLevels");
			return pool[new Random().Next(pool.Count)];
		}
		throw new Fault(404, "UnknownRequest");
	}

	string SignIn(string method, JsonNode json)
	{
		string uid = Str(json, "uid");
		if (SignInError != null)
			throw new Fault(403, SignInError);
		if (uid == "")
			throw new Fault(400, "InvalidArguments");
		Account account;
		bool created = !Accounts.TryGetValue(uid, out account);
		if (created)
			Accounts[uid] = account = new Account { uid = uid, partner = method };
		account.token = Guid.NewGuid().ToString("N");
		return new JsonObject { ["_t"] = "LoginToken", ["loginToken"] = account.token, ["data"] = account.data, ["bonuses"] = HandOut(account), ["newAccount"] = created }.ToJsonString();
	}

	string Friends(Account me)
	{
		JsonArray friends = new JsonArray();
		foreach (Account friend in me.friends.Select(uid => Accounts[uid]))
		{
			long last;
			me.lastGift.TryGetValue(friend.uid, out last);
			friends.Add(new JsonObject { ["_t"] = "FriendInfo", ["uid"] = friend.uid, ["name"] = friend.name, ["lastName"] = friend.lastName, ["photo"] = friend.photo, ["nextRequest"] = last == 0 ? 0 : last + GiftCooldown });
		}
		return new JsonObject { ["_t"] = "GetFriendsResponse", ["friends"] = friends }.ToJsonString();
	}

	string Gift(Account me, JsonNode json)
	{
		string type = Str(json, "giftType");
		foreach (JsonNode uid in json["uids"] as JsonArray ?? new JsonArray())
		{
			Account to;
			if (!Accounts.TryGetValue((string)uid, out to))
				continue;
			if (type == "ACCEPT")
			{
				JsonObject asked;
				if (Gifts.TryGetValue(Str(json, "id"), out asked))
					Send(me, to, Str(asked, "type") == "UNLOCK" ? "UNLOCK_ACCEPTED" : "LIFE", "");
			}
			else if (type != "REJECT")
			{
				Send(me, to, type, Str(json, "data"));
				me.lastGift[to.uid] = Now();
			}
		}
		return Friends(me);
	}

	public JsonObject Send(Account from, Account to, string type, string data)
	{
		JsonObject gift = new JsonObject { ["_t"] = "GiftResponse", ["sender"] = from != null ? from.name : "", ["data"] = data, ["uid"] = from != null ? from.uid : "", ["type"] = type, ["id"] = "gift" + ++giftCount, ["date"] = Now() };
		Gifts[(string)gift["id"]] = gift;
		to.gifts.Add(gift);
		return gift;
	}

	string Ping(Account me)
	{
		JsonObject reply = new JsonObject { ["_t"] = "P", ["gifts"] = Array(me.gifts), ["sl"] = 0, ["bonuses"] = HandOut(me) };
		me.gifts.Clear();
		return reply.ToJsonString();
	}

	// Hands out the account's queued bonuses; the server keeps the wealth, so the rubies among them wait as BONUS_RUBIES
	// for the wealth poll to take, and the lives are added to the balance (unknown lives count as full, 5).
	static JsonArray HandOut(Account account)
	{
		foreach (JsonObject bonus in account.bonuses)
		{
			int amount = (int?)bonus["amount"] ?? 0;
			if (Str(bonus, "rewardType") == "RUBIES")
				account.wealth["BONUS_RUBIES"] = account.wealth.GetValueOrDefault("BONUS_RUBIES") + amount;
			else if (Str(bonus, "rewardType") == "LIFE")
				account.wealth["LIVES"] = account.wealth.GetValueOrDefault("LIVES", 5) + amount;
		}
		JsonArray bonuses = Array(account.bonuses);
		account.bonuses.Clear();
		return bonuses;
	}
}
