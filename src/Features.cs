/*
 * Builds a fixed lookup table from feature names to Feature entries, each holding a source path
 * under /Engine/.Features, a target path under /Plugins/Android or /Plugins/iOS, and a flag. The
 * nested Android and iOS classes hold the name strings. The static constructor fills the table
 * once, before any static member is first used. Callers then resolve a name through GetFeature,
 * which logs an error and returns null for unknown names.
 */
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

/// <summary>
/// 
/// Defines features and platform specific paths
/// 
/// </summary>
public class Features
{
    /// <summary>
    /// Keyed by the exact strings from the Android and iOS constants, so a lookup must use the same
    /// text, including its platform prefix and case.
    /// </summary>
    public static Dictionary<string, Feature> features;

    /// <summary>
    /// Each value is both the dictionary key and a readable label, and its "Android: " prefix keeps
    /// it from clashing with iOS names such as FbAudienceNetwork. Every constant must stay unique,
    /// because Dictionary.Add throws on a duplicate key while the static constructor runs.
    /// </summary>
    public class Android
    {
        public const string GooglePlayGames = "Android: Google Play Games Library";
        public const string PlayServicesLibs = "Android: Google library pack";
        public const string PlayServicesPlus = "Android: Play Services Plus";
        public const string AdmobFyberAdapter = "Android: Admob Fyber Adapter";
        public const string AndroidManifest = "Android: Manifest";
        public const string CommonPlugins = "Android: Common Plugins";
        public const string Facebook = "Android: Facebook";
        public const string FacebookCardview = "Android: Facebook Cardview";
        public const string FacebookAndroidSDK = "Android: Facebook Android SDK";
        public const string FacebookAndoridWrapper = "Android: Facebook Android Wrapper";
        public const string GoogleMobileAdsPlugin = "Android: Google Mobile Ads Plugin";
        public const string Vungle = "Android: Vungle";
        public const string AdMobAds = "Android: Ad Mob Ads";
        public const string UnityAds = "Android: Unity Ads";
        public const string FbAudienceNetwork = "Android: Facebook Audience Network";
        public const string Bralalio = "Android: Bralalio framework";
        public const string FirebasePlugin = "Android: Firebase Plugin";
        public const string Notifications = "Android: Notifications";
        public const string Adjust = "Android: Adjust";
		public const string AdMobAdapters = "Android: Admob Adapters";


		}

    /// <summary>
    /// Same scheme as Android, with an "iOS: " prefix; the entries here point at .framework and
    /// .bundle folders under /Plugins/iOS.
    /// </summary>
    public class iOS
    {
        public const string Bolts = "iOS: Bolts framework";
        public const string FacebookSDKCoreKit = "iOS: Facebook SDK Core Kit";
        public const string FacebookSDKLoginKit = "iOS: Facebook SDK Login Kit";
        public const string FacebookSDKShareKit = "iOS: Facebook SDK Share Kit";
        public const string UnityAdsBundle = "iOS: Unity Ads Bundle";
        public const string UnityAdsFramework = "iOS: Unity Ads Framework";
        public const string FbAudienceNetwork = "iOS: Facebook Audience Network";
    }


    /*
	 * 
	 * FeatureDefinitions
	 * 
	 */

    static Features()
	{
		// The table must exist before the Add calls below, and it is rebuilt only when the type is
		// initialised again, as on a domain reload.
		features = new Dictionary<string, Feature>();

        #region Android
        // The target is the whole Android plugin root, which the Firebase entry also uses, so
        // these two features place files into the same folder.
        features.Add(Android.PlayServicesLibs, new Feature("/Engine/.Features/GoogleLibs", "/Plugins/Android", true));
		features.Add(Android.GooglePlayGames, new Feature("/Engine/.Features/GooglePlayGames", "/Plugins/Android/GooglePlayGames", false));
        // This entry is a single .aar file, not a folder. The version number appears in both
        // paths, so an upgrade must change both strings together.
        features.Add(Android.PlayServicesPlus, new Feature("/Engine/.Features/PlayServicesPlus/play-services-plus-9.0.2.aar", "/Plugins/Android/play-services-plus-9.0.2.aar", false));

		features.Add(Android.AdmobFyberAdapter, new Feature("/Engine/.Features/AdMob_Fyber_Adapter", "/Plugins/Android/AdMob_Fyber_Adapter", false));

		//Android: manifest
		features.Add(Android.AndroidManifest, new Feature("/Engine/.Features/AndroidMain/AndroidManifest.xml", "/Plugins/Android/AndroidManifest.xml", false));

		//Android: commonly used stuff
		features.Add(Android.CommonPlugins, new Feature("/Engine/.Features/Common/Plugins/Android", "/Plugins/Android/Common", false));


		//Android: Facebook
		features.Add(Android.Facebook, new Feature("/Engine/.Features/Facebook/Plugins/Android", "/Plugins/Android/Facebook", false));
		// These three Facebook entries are separate .aar files, all copied flat into
		// /Plugins/Android, not into the Facebook subfolder used by the entry above.
		features.Add(Android.FacebookCardview, new Feature("/Engine/.Features/Facebook/Plugins/AARFiles/cardview-v7-23.1.1.aar", "/Plugins/Android/cardview-v7-23.1.1.aar", false));
		features.Add(Android.FacebookAndroidSDK, new Feature("/Engine/.Features/Facebook/Plugins/AARFiles/facebook-android-sdk-4.9.0.aar", "/Plugins/Android/facebook-android-sdk-4.9.0.aar", false));
		features.Add(Android.FacebookAndoridWrapper, new Feature("/Engine/.Features/Facebook/Plugins/AARFiles/facebook-android-wrapper-7.4.0.aar", "/Plugins/Android/facebook-android-wrapper-7.4.0.aar", false));

		//Android: Google
		features.Add(Android.GoogleMobileAdsPlugin, new Feature("/Engine/.Features/GoogleMobileAdsPlugin", "/Plugins/Android/GoogleMobileAdsPlugin", false));

		//Android: Vungle
		features.Add(Android.Vungle, new Feature("/Engine/.Features/Vungle_lib", "/Plugins/Android/Vungle_lib", false));

		//Android: Ad Mob
		features.Add(Android.AdMobAds, new Feature("/Engine/.Features/AdMobAds/Plugins/Android/AdMobAds", "/Plugins/Android/AdMobAds", false));

		//Android: Unity
		features.Add(Android.UnityAds, new Feature("/Engine/.Features/unityads", "/Plugins/Android/unityads", false));

		//Android: Facebook Audience Network
		features.Add(Android.FbAudienceNetwork, new Feature("/Engine/.Features/FbAudienceNetwork/Plugins/Android/libs", "/Plugins/Android/FbAudienceNetwork", false));


		//Android: Bralalio framework
		features.Add(Android.Bralalio, new Feature("/Engine/.Features/Bralalio/", "/Plugins/Android/", true));

		//Android: Firebase
		features.Add(Android.FirebasePlugin, new Feature("/Engine/.Features/Firebase", "/Plugins/Android", true));

		//Android: Notifications
		features.Add(Android.Notifications, new Feature("/Engine/.Features/Notifications", "/Plugins/Android/Notifications", true));

		//Android: Adjust
		features.Add(Android.Adjust, new Feature("/Engine/.Features/Adjust", "/Plugins/Android/Adjust", true));

		//Android: AdMob Adapters
		features.Add(Android.AdMobAdapters, new Feature("/Engine/.Features/AdMobAdapters", "/Plugins/Android/GoogleMobileAdsPlugin", true));
		#endregion

		#region iOS
		//iOS: Bolts framework
		features.Add(iOS.Bolts, new Feature("/Engine/.Features/Bolts.framework", "/Plugins/iOS/Bolts.framework", false));

		//iOS: Facebook SDK Core Kit
		features.Add(iOS.FacebookSDKCoreKit, new Feature("/Engine/.Features/FBSDKCoreKit.framework", "/Plugins/iOS/FBSDKCoreKit.framework", false));

		//iOS: Facebook SDK Login Kit
		features.Add(iOS.FacebookSDKLoginKit, new Feature("/Engine/.Features/FBSDKLoginKit.framework", "/Plugins/iOS/FBSDKLoginKit.framework", false));

		//iOS: Facebook SDK Share Kit
		features.Add(iOS.FacebookSDKShareKit, new Feature("/Engine/.Features/FBSDKShareKit.framework", "/Plugins/iOS/FBSDKShareKit.framework", false));

		//iOS: Unity Ads Bundle	
		features.Add(iOS.UnityAdsBundle, new Feature("/Engine/.Features/UnityAds.bundle", "/Plugins/iOS/UnityAds.bundle", false));

		//iOS: Unity Ads Framework
		features.Add(iOS.UnityAdsFramework, new Feature("/Engine/.Features/UnityAds.framework", "/Plugins/iOS/UnityAds.framework", false));

		//IOS: Facebook Audience Network
		features.Add(iOS.FbAudienceNetwork, new Feature("/Engine/.Features/FbAudienceNetwork/Plugins/iOS/libs/FBAudienceNetwork.framework", "/Plugins/iOS/FBAudienceNetwork.framework", false));
		#endregion

	}

	/// <summary>
	/// Resolves a name to its Feature with one TryGetValue lookup, so there is no second search
	/// after the key check. A null name throws from the dictionary instead of reaching the log.
	/// </summary>
	static public Feature GetFeature(string name)
    {
        Feature re;
        // TryGetValue sets re to null when the key is absent, so the else branch could also return
        // re.
        if (features.TryGetValue(name, out re))
        {
            return re;
        }
        else
        {
            // Logging the requested name shows typos or wrong platform prefixes in the Unity
            // console. For example, "Android: Firebase" logs an error because the key is "Android:
            // Firebase Plugin".
            Debug.LogError("Feature not found: " + name);
            // Callers must check for null before reading paths, since a missing feature does not
            // stop execution.
            return null;
        }

    }
}
