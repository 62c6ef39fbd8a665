/*
 * Implementation of IBralalio that Bralalio.Init picks on every platform other than Android. Each method
 * writes one fixed console line and does nothing else.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;

using UnityEngine;

public class Bralalio_Log : MonoBehaviour, IBralalio {

  public void Init(string apiKey, string secretKey, bool isDebug, string endpoint) {
    Debug.Log("Bralalio_Log.Init() has been invoked.");
  }
  
  /// <summary>
  /// No callback is ever invoked here, so code waiting on onSuccess or onFailure gets no reply on
  /// these platforms.
  /// </summary>
  public void GetSuggestedSKUs(Action<OrderedDictionary> onSuccess, string[] defaultSKUs, string[] limitSKUs) {
    Debug.Log("Bralalio_Log.GetSuggestedSKUs() has been invoked.");
  }

  public void GetSuggestedSKUs(Action<OrderedDictionary> onSuccess, Action<string> onFailure, string[] limitSKUs) {
    Debug.Log("Bralalio_Log.GetSuggestedSKUs() has been invoked.");
  }

  public void GetAllSKUs(Action<Dictionary<string, string>> onSuccess, Action<string> onFailure, string[] limitSKUs) {
    Debug.Log("Bralalio_Log.GetAllSKUs() has been invoked.");
  }

  /// <summary>
  /// Purchases and sessions are recorded nowhere beyond the console.
  /// </summary>
  public void LogPurchase(string sku, string orderId, long timestamp) {
    Debug.Log("Bralalio_Log.LogPurchase(sku, orderId, timestamp) has been invoked.");
  }

  public void LogPurchase(string sku, string orderId) {
    Debug.Log("Bralalio_Log.LogPurchase(sku, orderId) has been invoked.");
  }

  public void LogSessionStart() {
    Debug.Log("Bralalio_Log.LogSessionStart() has been invoked.");
  }

  public void LogSessionEnd() {
    Debug.Log("Bralalio_Log.LogSessionEnd() has been invoked.");
  }
}
