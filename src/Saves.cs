/*
 * Keeps The.progress in PlayerPrefs and uploads it to the server. LoadSaveOrCreateNew fills
 * The.progress from the local save or a default one. SaveProgressToServer writes locally first,
 * then uploads. Each upload carries the hash of the last save the server confirmed, kept as
 * LastSaveHash, so the server can tell which save it replaces. The sending and pending flags make
 * overlapping upload calls collapse into a single follow-up upload.
 */
using System;
using UnityEngine;

public static class Saves
{
	private const string ProgressKey = "Progress";
	private const string LastSaveHashKey = "LastSaveHash";

	/// <summary>
	/// sending is true while an upload is in flight. pending records that another upload was asked
	/// for during that time.
	/// </summary>
	private static bool sending;
	private static bool pending;

	internal static string LastSaveHash
	{
		get { return PlayerPrefs.GetString(LastSaveHashKey, string.Empty); }
		set { PlayerPrefs.SetString(LastSaveHashKey, value); PlayerPrefs.Save(); }
	}

	private static bool CanSave()
	{
		// Saving is allowed only outside level modes other than Campaign, so progress is not
		// written from other game kinds.
		return The.progress != null && (The.gameKind == GameKind.Campaign || The.gameKind == GameKind.NotInGame);
	}

	public static void LoadSaveOrCreateNew()
	{
		// Returns at once if progress is already loaded, so an in-memory state is never
		// overwritten.
		if (The.progress != null)
		{
			return;
		}
		try
		{
			The.progress = IntegrationUtils.ReadPrefs(ProgressKey, Progress.Deserialize, null, true);
		}
		catch (Exception e)
		{
			Debug.LogWarning(e);
		}
		if (The.progress == null)
		{
			// A key that exists but fails to load means the save is corrupt, which is logged
			// before it is replaced by a default save.
			if (PlayerPrefs.HasKey(ProgressKey))
			{
				Debug.LogError("SAVE: local save is broken");
			}
			The.progress = The.setup.CreateDefaultSave();
			// The new default save was never confirmed by the server, so the known remote hash is
			// cleared.
			LastSaveHash = string.Empty;
			SaveProgress();
		}
	}

	public static void SaveProgress()
	{
		if (CanSave())
		{
			PlayerPrefs.SetString(ProgressKey, The.progress.Serialize());
			PlayerPrefs.Save();
		}
	}

	public static void SaveProgressToServer()
	{
		SaveProgress();
		// CanSave is checked again after SaveProgress, and uploads also need a signed-in account.
		if (!CanSave() || Auth.currentAuth == null)
		{
			return;
		}
		if (sending)
		{
			pending = true;
			return;
		}
		sending = true;
		string data = The.progress.Serialize();
		SaveTransactions transactions = SaveTransactions.Create();
		// The local hash is the SHA-1 of the exact serialized data sent, so it can be matched
		// against the server's reply.
		SaveTransaction transaction = new SaveTransaction { LocalSaveHash = Encryption.Sha1ToBase64(data), LocalDescription = The.progress.GetPackedNiceDescription(), RemoteSaveHash = LastSaveHash };
		int number = transactions.StartTransaction(transaction);
		SaveProgressRequest request = new SaveProgressRequest { data = data, desc = transaction.LocalDescription, currentSaveHash = transaction.LocalSaveHash, lastSaveHash = transaction.RemoteSaveHash, format = ProgressAbstract.CurrentSaveFormat };
		Server.SendPostRequest(Server.WrapRequest(request), response =>
		{
			sending = false;
			try
			{
				SaveProgressState state = WWWRequestEncoder.DecodeResponse(response, SaveProgressState.Deserialize);
				// Only a reply that echoes this upload's hash counts as stored; anything else is
				// logged together with the open transactions.
				if (state != null && state.localSaveHash == transaction.LocalSaveHash)
				{
					// The warning fires when the server held a save whose hash is neither the last
					// confirmed one nor one of this device's recorded transactions.
					if (!string.IsNullOrEmpty(state.remoteSaveHash) && state.remoteSaveHash != transaction.RemoteSaveHash && !transactions.HasHash(state.remoteSaveHash))
					{
						Debug.LogWarning("SAVE: replaced a server save made elsewhere: " + state);
					}
					LastSaveHash = state.localSaveHash;
					transactions.FinishTransaction(number);
				}
				else
				{
					Debug.LogWarning("SAVE: not stored: " + state);
					transactions.LogTransactions();
				}
			}
			catch (Exception e)
			{
				Debug.LogError("SAVE: " + e);
			}
			// The pending flag is cleared before retrying, so the next call starts a new upload
			// instead of queuing again.
			if (pending)
			{
				pending = false;
				SaveProgressToServer();
			}
		});
	}

	public static void ResetAccount()
	{
		The.progress = The.setup.CreateDefaultSave();
		SaveProgressToServer();
	}

	public static RewardsStatus GetRewardStatus(BonusKind eventType)
	{
		// Without loaded progress, an empty status is returned, and it does not count as received.
		return The.progress != null ? The.progress.GetRewardStatus(eventType) : RewardsStatus.GetEmpty();
	}

	public static void ReceiveReward(FriendEventConfig config, BonusKind eventType)
	{
		// Skips a null config, an unmet condition, or a reward already received, so a reward is
		// granted at most once.
		if (config == null || !config.ConditionCompleted() || GetRewardStatus(eventType).IsReceived())
		{
			return;
		}
		RewardHelper.Process(config);
		// The received time is stored in Unix milliseconds and uploaded right after.
		The.progress.RewardStatus[eventType] = new RewardsStatus { state = RewardsState.Received, time = Utils.UnixTimeMillis() };
		SaveProgressToServer();
	}
}
