/*
 * Starts the Xiaomi SDK through a Java adapter class, requests login a moment later, and on the
 * login reply stores the user's nick and uid in statics and turns on the game loader. The static
 * flag stops a second loader from repeating init.
 */
using System.Collections;
using UnityEngine;

internal class XiaomiLoader : MonoBehaviour
{
	private const string SDK_JAVA_CLASS = "com.dalderio.xiaomi.XiaomiAdapter";

	public static string nick = null;

	public static string uid;

	public static bool initialized;

	public string appId = string.Empty;

	public string appKey = string.Empty;

	public GameObject loader;

	public void Awake()
	{
		if (initialized)
		{
			return;
		}
		CallSdkApi("init", appId, appKey);
		Invoke("Login", 0.1f);
	}

	private void Login()
	{
		CallSdkApi("login");
	}

	private void OnLogin(string data)
	{
		Hashtable hashtable = (Hashtable)JSON.JsonDecode(data);
		XiaomiLoader.nick = (string)hashtable["nick"];
		// The uid goes through ToString so a numeric JSON value is accepted, while the nick must
		// be a string.
		XiaomiLoader.uid = hashtable["uid"].ToString();
		initialized = true;
		loader.SetActive(true);
		loader.GetComponent<LoaderLogic>().enabled = true;
	}

	private void OnQuit(string tmp)
	{
		Application.Quit();
	}

	private static void CallSdkApi(string apiName, params object[] args)
	{
		Debug.Log("Unity3D " + apiName + " calling...");
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass(SDK_JAVA_CLASS))
		{
			androidJavaClass.CallStatic(apiName, args);
		}
	}
}
