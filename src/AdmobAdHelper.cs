/*
 * Provides one interstitial-ad helper object that is created on first access to Instance and
 * survives scene loads. The ad callbacks only write log lines. ShowInterstitialAd calls its
 * completion action at once, and WaitInterstitial calls it after one frame.
 */
using UnityEngine;
using System;
using System.Collections;

public class AdmobAdHelper : MonoBehaviour {

	private bool showLog = true;
	private static bool _admobLoaded = false;
	private static bool _instanceFound = false;
	private static AdmobAdHelper _instance;
	/// <summary>
	/// Prefixes every message with a fixed tag and writes it only while showLog is true.
	/// </summary>
	private void Log(string message) {
	  if (showLog)
	    Debug.Log("INTERSTITIALL: " + message);
	}
	
	public static AdmobAdHelper Instance
	{
	    get 
	    {
	        // Unity's bool test is also false for a destroyed object, so a destroyed helper is
	        // replaced by a new one.
	        if (!_instance) 
	        {
	            // Create an object with a name
				var instanceObj = new GameObject("AddmobAdHelper");
				_instance = instanceObj.AddComponent<AdmobAdHelper>();
				
				DontDestroyOnLoad(instanceObj);
	        }
	 
	        return _instance;
	    }
	}

	public static void Init() {
	}

	public static void LoadInterstitialAd(Action onComplete) {
	}

	void Awake() {
	}

	void OnEnable() {
	}

	void OnDisable() {
	}

	private void OnFailedToInterstitial(string err) {
		Log ("ADS ERROR event");
		OnInterstitialEnd ();
	}

	private void OnDismissInterstitial() {
		Log ("ADS dismiss");
		OnInterstitialEnd ();
	}

	private void OnReceiveAdInterstitial() {
		Log ("ADS received");
	}

	private void OnInterstitialEnd() {
		Log("Interstitial end");
	}

	private void PreloadInterstitialAd() {
	}

	private void ShowInterstitialAd(Action onComplete) {
		onComplete();
	}

	private IEnumerator WaitInterstitial(float timeout, Action onComplete) {
		yield return null;
		onComplete();
	}
}
