#if UNITY_ANDROID && FCM || UNITY_IOS && FCM || UNITY_EDITOR

using System;

using UnityEngine;

public class FCMBridge : MonoBehaviour {
	// Singleton object to register server and listen callbacks from plugin
	private static FCMBridge instance = null;
	// Adveritisinig id callbakc
	private System.Action<string> googleAdIdCallback=null;

	private static AndroidJavaClass javaClass = new AndroidJavaClass("com.dalderio.fcmclient.FCMManager");

	// Getting an id from GooleService to get it from J2ME server later as indentifier
	private static string googleAdId = null;

	/// Review: Connecting to serverside registration
	public void RegisterOnServer(string registrationId) {
		Debug.Log("FCM: Register On Server: " + registrationId);
		try {
			Server.SendPostRequest(RegisterFCMRequest.CreateRequest(registrationId), (request) => {
				bool success;
				bool.TryParse(request.ResponseText(), out success);
				Debug.Log("FCM: Server Response is " + request.ResponseText() + " parsedAs " + success);
			});
		} catch (Exception) {
			Debug.Log("Server FCM registration failed");
        }
	}
	
	// Errors as format: <code>;<description>
	public void AdvertisingIdFailed(string errorInfo) {
		StatisticCollector.Error(LogType.Error, errorInfo, String.Empty, true);
	}

	// Call from plugin if received response:
	public void RegisterAdvertisingId(string id) {
		googleAdId = id;
		if(googleAdIdCallback!=null){
			googleAdIdCallback(id);
			googleAdIdCallback = null;
		}else{
			Debug.LogWarning("No callback found for GetGoogleAdId");
		}
	}

	public static void GetGoogleAdId(Action<string> callback){
		if (googleAdId != null) {
			callback(googleAdId);
		} else {
			if (instance == null)
				Init();
			if(instance.googleAdIdCallback!=null){
				Debug.LogWarning("Simultaneous GetGoogleAdId call detected before retrieving - aborting!");
				callback(string.Empty);
				return;
			}
			instance.googleAdIdCallback = callback;
			Debug.Log("Retrieving real advertising ID");
			FCMBridge.javaClass.CallStatic("retrieveAdvertisingId");
		}
	}
	
	// Create local instance to get java callback
	private static void Init() {
		if (instance != null)
			return;
		GameObject obj = new GameObject("FCMBridge");
		DontDestroyOnLoad(obj);
		instance = obj.AddComponent<FCMBridge>();
	}
/// Call if account type is not email or guest.
	public static void Register() {
		if (instance == null)
			Init();

		if (The.config.HasFlag(Flag.IgnoreGCM))
			return;
	// Calls static method to register FCM template on google plugin side.
		javaClass.CallStatic("registerCloudMessaging");
	}
}
#endif
