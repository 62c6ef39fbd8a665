/*
 * Static front for the store SDK. Init picks an IBralalio implementation for the platform and puts it,
 * along with an BralalioSettings component, on a new GameObject that survives scene loads, then keeps
 * it in a shared static field. Every other call writes a debug line when debugging is on and
 * passes its arguments unchanged to that instance. Init must therefore run before any of them, or
 * the shared field is still null.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;

using UnityEngine;

public class Bralalio {

  /// <summary>
  /// Set only by Init and read by every forwarding method.
  /// </summary>
  private static IBralalio _instance;
  private Bralalio() { }
  private static bool _isDebug = false;

  /// <summary>
  /// Reads the keys from an existing scene object named BralalioPlugin, which must carry an
  /// BralalioSettings component, then hands them to the keyed overload.
  /// </summary>
  public static void Init() {
    // Get from settings
    var gameObject = GameObject.Find("BralalioPlugin");
    var bralalioSettings = gameObject.GetComponent<BralalioSettings>();
    BralalioLogger.Log("Init()", "BralalioSettings: " + bralalioSettings, _isDebug);

    Init(bralalioSettings.apiKey, bralalioSettings.secretKey, bralalioSettings.isDebug, bralalioSettings.endpoint);
  }

  public static void Init(string apiKey, string secretKey, bool isDebug = false, string endpoint = null) {
    // The secret key is written as asterisks in the log text.
    BralalioLogger.Log("Init(apiKey, secretKey, isDebug)", "Init(" + apiKey + ", " + "***" + ", " + isDebug + ")", _isDebug);
    BralalioSettings bralalioSettings;
    // Android gets the Bralalio_Android component. Every other platform, the editor included, gets
    // Bralalio_Log, which only prints messages.
    switch (Application.platform) {
      case RuntimePlatform.Android:
        var gameObject = new GameObject("BralalioPlugin");
        _instance = gameObject.AddComponent<Bralalio_Android>();
        bralalioSettings = gameObject.AddComponent<BralalioSettings>();
        GameObject.DontDestroyOnLoad(gameObject);
        break;
      default:
        var defaultGameObject = new GameObject("BralalioPlugin");
        _instance = defaultGameObject.AddComponent<Bralalio_Log>();
        bralalioSettings = defaultGameObject.AddComponent<BralalioSettings>();
        GameObject.DontDestroyOnLoad(defaultGameObject);
        break;
    }
    // The keys are copied onto the new settings component so the plugin object holds them.
    bralalioSettings.apiKey = apiKey;
    bralalioSettings.secretKey = secretKey;
    _instance.Init(apiKey, secretKey, isDebug, endpoint);
    // Stored after the instance is set up. The forwarding methods read it to decide whether to
    // log.
    _isDebug = isDebug;
  }
  
  public static void GetSuggestedSKUs(Action<OrderedDictionary> onSuccess, string[] defaultSKUs, string[] limitSKUs) {
    BralalioLogger.Log("GetSuggestedSKUs(onSuccess, defaultSKUs, limitSKUs)", "GetSuggestedSKUs(" + onSuccess + ", " + defaultSKUs + ", " + limitSKUs + ")", _isDebug);
    _instance.GetSuggestedSKUs(onSuccess, defaultSKUs, limitSKUs);
  }

  public static void GetSuggestedSKUs(Action<OrderedDictionary> onSuccess, Action<string> onFailure, string[] limitSKUs) {
    BralalioLogger.Log("GetSuggestedSKUs(onSuccess, onFailure, limitSKUs)", "GetSuggestedSKUs(" + onSuccess + ", " + onFailure + ", " + limitSKUs + ")", _isDebug);
    _instance.GetSuggestedSKUs(onSuccess, onFailure, limitSKUs);
  }

  public static void GetAllSKUs(Action<Dictionary<string, string>> onSuccess, Action<string> onFailure, string[] limitSKUs = null) {
    BralalioLogger.Log("GetAllSKUs(onSuccess, onFailure, limitSKUs)", "GetAllSKUs(" + onSuccess + ", " + onFailure + ", " + limitSKUs + ")", _isDebug);
    _instance.GetAllSKUs(onSuccess, onFailure, limitSKUs);
  }

  public static void LogPurchase(string sku, string orderId, long timestamp) {
    BralalioLogger.Log("LogPurchase(sku, orderId, timestamp)", "LogPurchase(" + sku + ", " + orderId + ", " + timestamp + ")", _isDebug);
    _instance.LogPurchase(sku, orderId, timestamp);
  }

  public static void LogPurchase(string sku, string orderId) {
    BralalioLogger.Log("LogPurchase(sku, orderId)", "LogPurchase(" + sku + ", " + orderId + ")", _isDebug);
    _instance.LogPurchase(sku, orderId);
  }

  public static void LogSessionStart() {
    BralalioLogger.Log("LogSessionStart()", "LogSessionStart()", _isDebug);
    _instance.LogSessionStart();
  }

  public static void LogSessionEnd() {
    BralalioLogger.Log("LogSessionEnd()", "LogSessionEnd()", _isDebug);
    _instance.LogSessionEnd();
  }
}
