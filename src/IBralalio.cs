/*
 * Declares a client for a remote SKU service. Init takes the API and secret keys, a debug flag and
 * an optional endpoint. Queries return SKUs through callbacks, and the interface logs purchases
 * and session start and end.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

public interface IBralalio {
	void Init(string apiKey, string secretKey, bool isDebug = false, string endpoint = null);
	/// <summary>
	/// One overload takes fallback default SKUs; the other takes a failure callback instead.
	/// </summary>
	void GetSuggestedSKUs(Action<OrderedDictionary> onSuccess, string[] defaultSKUs, string[] limitSKUs);
	void GetSuggestedSKUs(Action<OrderedDictionary> onSuccess, Action<string> onFailure, string[] limitSKUs);
	void GetAllSKUs(Action<Dictionary<string, string>> onSuccess, Action<string> onFailure, string[] limitSKUs = null);
	void LogPurchase(string sku, string orderId, long timestamp);
	void LogPurchase(string sku, string orderId);
	void LogSessionStart();
	void LogSessionEnd();
}
