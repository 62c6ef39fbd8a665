/*
 * Sends authenticated POST requests as coroutines. WrapRequest returns null when nobody is signed
 * in, and the send methods treat null as a logged no-op, so callers can chain the two without
 * checks. Send waits for the response, logs failures, and then calls either the success callback
 * or the failure callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Server
{
	public static AbstractRequest WrapRequest(AbstractRequest request)
	{
		if (Auth.currentAuth == null)
		{
			return null;
		}
		Auth.currentAuth.WrapRequest(request);
		return request;
	}

	public static void SendPostRequest(AbstractRequest request, Action<WWWRequest> onResponse = null)
	{
		if (request == null)
		{
			Debug.Log("Request skipped: not signed in");
			return;
		}
		// The same callback is used for success and failure, so it has to check the response
		// itself, for example through DecodeResponse.
		Integration.StartCoroutine(Send(WWWRequestEncoder.EncodeRequestWWWPost(request), onResponse, onResponse));
	}

	public static void SendPostRequestArray(AbstractRequest request, List<AbstractRequest> requests, Action<WWWRequest> onSuccess, Action<WWWRequest> onFail)
	{
		if (request == null)
		{
			Debug.Log("Request skipped: not signed in");
			return;
		}
		Integration.StartCoroutine(Send(WWWRequestEncoder.EncodeRequestWWWPost(request, requests), onSuccess, onFail));
	}

	private static IEnumerator Send(WWWRequest request, Action<WWWRequest> onSuccess, Action<WWWRequest> onFail)
	{
		yield return request.WaitForResponse();
		if (request.exception != null)
		{
			Debug.LogWarning("Request to " + request.www.url + " failed: " + request.exception);
		}
		// A null callback is allowed; the request then runs only for its side effects on the
		// server.
		Action<WWWRequest> callback = request.exception == null ? onSuccess : onFail;
		if (callback != null)
		{
			callback(request);
		}
	}

	public static void ReportLevelLose(Campaign campaign, int level, int version, int patchVersion, LostCondition condition)
	{
		// Fire-and-forget: no response callback is passed.
		SendPostRequest(LevelFailedRequest.CreateRequest(campaign, level, version, patchVersion, condition));
	}

	public static void ReportCampaignAttribution(string referrer)
	{
		SendPostRequest(CampaignAttributionRequest.CreateRequest(referrer));
	}
}
