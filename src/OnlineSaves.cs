/*
 * Loads the local save, then fetches the server save and reconciles the two before signalling that
 * progress is ready. OnProgressReady is called on every path: with no load request, after a merge,
 * and after a failed one.
 */
using System;
using UnityEngine;

public static class OnlineSaves
{
	public static void InitSystemCoroutine()
	{
		Saves.LoadSaveOrCreateNew();
		AbstractRequest request = LoadSaveRequest.CreateLoadSaveRequest();
		if (request == null)
		{
			IntegrationCallbacks.OnProgressReady();
			return;
		}
		Server.SendPostRequest(request, response =>
		{
			try
			{
				Merge(WWWRequestEncoder.DecodeResponse(response, SaveProgressRequest.Deserialize));
			}
			catch (Exception e)
			{
				Debug.LogError("SAVE: loading the server save failed " + e);
			}
			IntegrationCallbacks.OnProgressReady();
		});
	}

	public static void Reinit()
	{
		InitSystemCoroutine();
	}

	private static void Merge(SaveProgressRequest remote)
	{
		// There is no conflict when the server has no data, or when its hash equals LastSaveHash
		// or is already in SaveTransactions. Local progress is then uploaded only if the server
		// returned nothing or holds different content.
		if (remote == null || string.IsNullOrEmpty(remote.data) || remote.currentSaveHash == Saves.LastSaveHash || SaveTransactions.Create().HasHash(remote.currentSaveHash))
		{
			if (remote == null || Encryption.Sha1ToBase64(The.progress.Serialize()) != remote.currentSaveHash)
			{
				Saves.SaveProgressToServer();
			}
			return;
		}
		Progress remoteProgress = Progress.Deserialize(remote.data);
		// Both choices record the server hash as the last one seen. Keeping local then uploads it;
		// taking remote replaces The.progress, saves it and refreshes resource listeners.
		Action useLocal = () =>
		{
			Saves.LastSaveHash = remote.currentSaveHash;
			Saves.SaveProgressToServer();
		};
		Action useRemote = () =>
		{
			The.progress = remoteProgress;
			Saves.LastSaveHash = remote.currentSaveHash;
			Saves.SaveProgress();
			GuiBase.UpdateAllResourceListeners();
		};
		// Unreadable remote data keeps local, and a registered merge dialog lets the player
		// choose. Otherwise IsBetterThan decides.
		if (remoteProgress == null)
		{
			useLocal();
		}
		else if (IntegrationCallbacks.ShowMergeDialog != null)
		{
			IntegrationCallbacks.ShowMergeDialog(The.progress.GetDescription(), remoteProgress.GetDescription(), useLocal, useRemote);
		}
		else if (remoteProgress.IsBetterThan(The.progress))
		{
			useRemote();
		}
		else
		{
			useLocal();
		}
	}
}
