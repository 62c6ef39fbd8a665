/*
 * Forwards calls to a native Android plugin: each public method invokes a static Java method of
 * the same name, and SKU results come back asynchronously through OnSKUsReceived or OnSKUsFailed.
 * Init passes this GameObject's name to the plugin along with the keys. The three callback fields
 * hold only the handlers of the latest SKU request, so a new request replaces those of one still
 * pending.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Boomlagoon.JSON;
using UnityEngine;

public class Bralalio_Android : MonoBehaviour, IBralalio
{
	private const string SDK_JAVA_CLASS = "com.bralalio.sdk.BralalioPlugin";

	private Action<OrderedDictionary> onSuggested;
	private Action<Dictionary<string, string>> onAll;
	private Action<string> onFailure;

	public void Init(string apiKey, string secretKey, bool isDebug = false, string endpoint = null)
	{
		CallSdkApi("init", gameObject.name, apiKey, secretKey, isDebug, endpoint ?? string.Empty);
	}

	public void GetSuggestedSKUs(Action<OrderedDictionary> onSuccess, string[] defaultSKUs, string[] limitSKUs)
	{
		// The failure handler turns a failure into success with the default SKUs, each mapped to
		// itself, in their given order.
		GetSuggestedSKUs(onSuccess, delegate
		{
			OrderedDictionary defaults = new OrderedDictionary();
			foreach (string sku in defaultSKUs)
			{
				defaults.Add(sku, sku);
			}
			onSuccess(defaults);
		}, limitSKUs);
	}

	public void GetSuggestedSKUs(Action<OrderedDictionary> onSuccess, Action<string> onFailure, string[] limitSKUs)
	{
		onSuggested = onSuccess;
		onAll = null;
		this.onFailure = onFailure;
		// A null limit list is sent as an empty string; otherwise the SKUs are joined with commas.
		CallSdkApi("getSuggestedSKUs", string.Join(",", limitSKUs ?? new string[0]));
	}

	public void GetAllSKUs(Action<Dictionary<string, string>> onSuccess, Action<string> onFailure, string[] limitSKUs = null)
	{
		// Clearing onSuggested routes the next result to onAll, since OnSKUsReceived prefers
		// onSuggested.
		onSuggested = null;
		onAll = onSuccess;
		this.onFailure = onFailure;
		CallSdkApi("getAllSKUs", string.Join(",", limitSKUs ?? new string[0]));
	}

	public void LogPurchase(string sku, string orderId, long timestamp)
	{
		CallSdkApi("logPurchase", sku, orderId, timestamp);
	}

	public void LogPurchase(string sku, string orderId)
	{
		LogPurchase(sku, orderId, Utils.GetUnixTime());
	}

	public void LogSessionStart()
	{
		CallSdkApi("logSessionStart");
	}

	public void LogSessionEnd()
	{
		CallSdkApi("logSessionEnd");
	}

	private void OnSKUsReceived(string skusJson)
	{
		OrderedDictionary suggested = new OrderedDictionary();
		Dictionary<string, string> all = new Dictionary<string, string>();
		// The JSON object maps each SKU to a string value; both collections are filled, but only
		// the one whose handler is set is delivered.
		foreach (KeyValuePair<string, JSONValue> sku in JsonObject.Parse(skusJson))
		{
			suggested.Add(sku.Key, sku.Value.Str);
			all[sku.Key] = sku.Value.Str;
		}
		if (onSuggested != null)
		{
			onSuggested(suggested);
		}
		else if (onAll != null)
		{
			onAll(all);
		}
	}

	private void OnSKUsFailed(string error)
	{
		if (onFailure != null)
		{
			onFailure(error);
		}
	}

	private static void CallSdkApi(string apiName, params object[] args)
	{
		// A Java class wrapper is created and disposed for every call.
		using (AndroidJavaClass sdk = new AndroidJavaClass(SDK_JAVA_CLASS))
		{
			sdk.CallStatic(apiName, args);
		}
	}
}
