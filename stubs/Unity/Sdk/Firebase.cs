// Stand-in for the Firebase Unity SDK (App and Analytics): keeps the app, prints every analytics call it is given.
using System.Linq;
using UnityEngine;

namespace Firebase
{
	public class AppOptions
	{
	}

	public class App
	{
		static App instance;

		public static App GetInstance()
		{
			return instance;
		}

		public static App Create(AppOptions options)
		{
			return instance = new App();
		}
	}
}

namespace Firebase.Analytics
{
	public class Parameter
	{
		readonly string text;

		public Parameter(string parameterName, string parameterValue)
		{
			text = parameterName + "=" + parameterValue;
		}

		public Parameter(string parameterName, long parameterValue) : this(parameterName, parameterValue.ToString())
		{
		}

		public Parameter(string parameterName, double parameterValue) : this(parameterName, parameterValue.ToString("R", System.Globalization.CultureInfo.InvariantCulture))
		{
		}

		public override string ToString()
		{
			return text;
		}
	}

	public static class FirebaseAnalytics
	{
		public const string EventEcommercePurchase = "ecommerce_purchase";
		public const string ParameterCurrency = "currency";
		public const string ParameterValue = "value";
		public const string UserPropertySignUpMethod = "sign_up_method";

		public static void Initialize(App app)
		{
			Debug.Log("Firebase Analytics: initialize");
		}

		public static void Terminate()
		{
			Debug.Log("Firebase Analytics: terminate");
		}

		public static void SetAnalyticsCollectionEnabled(bool enabled)
		{
			Debug.Log("Firebase Analytics: collection enabled " + enabled);
		}

		public static void SetUserProperty(string name, string property)
		{
			Debug.Log("Firebase Analytics: user property " + name + "=" + property);
		}

		public static void SetUserId(string userId)
		{
			Debug.Log("Firebase Analytics: user id " + userId);
		}

		/// <summary>
		/// Events are only printed, never sent, whereas the real SDK queues them for upload to
		/// Firebase.
		/// </summary>
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			Debug.Log("Firebase Analytics: event " + name + " " + string.Join(" ", parameters.Select(p => p.ToString())));
		}
	}
}
