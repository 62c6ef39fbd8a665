/*
 * Forwards batched game statistics to Firebase Analytics, turning each stat's JSON form into an
 * event with typed parameters. Init only gets or creates the Firebase app. Collection starts when
 * SetUserId receives a non-empty id and calls InitAnalytics. Until then Write buffers up to
 * maxCount stats and logs an error for each extra one. InitAnalytics replays that buffer through
 * LogEvent and clears it, and Shutdown terminates analytics so Write buffers again.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using Firebase;
using Firebase.Analytics;

public class FirebaseReporter : AbstractStatisticReporter
{
    Firebase.App firebaseApp;
    string userId;
    /// <summary>
    /// True from a successful InitAnalytics until Shutdown; Write checks it to choose between
    /// logging now and buffering.
    /// </summary>
    bool initCalled;
    /// <summary>
    /// Stats written before analytics start. The cap is maxCount (25), so the 26th and later stats
    /// written before a user id arrives are dropped, each with an error log.
    /// </summary>
    List<GameStat> events = new List<GameStat>();
    int maxCount = 25;

    public FirebaseReporter() : base()
    {
    }

    public override void Write(GameUpdate gameUpdate)
    {
        foreach (GameStat gs in gameUpdate.stats)
        {
            if (initCalled)
            {
                // Purchase stats take Firebase's standard purchase event name; other stats get
                // their event name from the '_t' key inside LogEvent.
                if (gs is PurchaseEventStat)
                {
                    LogEvent(gs, Firebase.Analytics.FirebaseAnalytics.EventEcommercePurchase);
                }
                else
                {
                    LogEvent(gs);
                }
            }
            else
            {
                if (events.Count < maxCount)
                {
                    events.Add(gs);
                }
                else
                {
                    UnityEngine.Debug.LogError("Firebase No UserId was provided during Analytics initialization, events dropped");
                }
            }
        }
    }

    public override void Init()
    {
        // Reuses an existing Firebase app and creates one with default options only when none
        // exists; once firebaseApp is set, later calls do nothing.
        if (firebaseApp == null)
        {
            Firebase.AppOptions appOptions = new Firebase.AppOptions();
            firebaseApp = Firebase.App.GetInstance();
            if (firebaseApp == null)
            {
                firebaseApp = Firebase.App.Create(appOptions);
            }
        }
    }

    private void InitAnalytics()
    {
        // Makes sure firebaseApp is set even if Init was never called or failed earlier.
        Init();

        FirebaseAnalytics.Initialize(firebaseApp);
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");
        FirebaseAnalytics.SetUserId(userId);

        // From here on Write logs directly instead of filling the buffer.
        initCalled = true;

        // Replays buffered stats in arrival order with the same event-name rule as Write, then
        // empties the buffer so a second SetUserId call cannot send them again.
        foreach (GameStat gs in events)
        {
            if (gs is PurchaseEventStat)
            {
                LogEvent(gs, Firebase.Analytics.FirebaseAnalytics.EventEcommercePurchase);
            }
            else
            {
                LogEvent(gs);
            }
        }
        events.Clear();
    }

    public override void Shutdown()
    {
        // Terminate runs only if analytics was started; afterwards Write buffers again.
        if (initCalled)
        {
            FirebaseAnalytics.Terminate();
            initCalled = false;
        }

    }

    public override void SetUserId(string userIdParam)
    {
        // A null or empty id is rejected with an error, which leaves analytics unstarted and Write
        // still buffering.
        if (!String.IsNullOrEmpty(userIdParam))
        {
            userId = userIdParam;
            InitAnalytics();
        }
        else
        {
            UnityEngine.Debug.LogError("UserId provided during Analytics initialization is invalid");
        }
    }

    /// <summary>
    /// Serializes the stat and maps each JSON key to a Firebase parameter. With no eventType
    /// passed, the '_t' value becomes the event name and is not sent; for example
    /// {"_t":"level","score":10} logs event "level" with score=10. When a purchase name is passed,
    /// '_t' falls to the last branch and goes out as an ordinary parameter. Any exception is
    /// written to the Unity console, and that stat is not logged.
    /// </summary>
    void LogEvent(GameStat stat, string eventType = null)
    {
        try
        {
            JsonObject json = stat.SerializeJson();
            var keys = json.GetKeys();

            var eventParams = new List<Parameter>();
            foreach (string key in keys)
            {
                Parameter param = null;
                if (eventType == null && key.Equals("_t"))
                {
                    eventType = json.GetValue(key).Str;
                }
                else if (key.Equals("isoCurrencySymbol"))
                {
                    param = getParam(json.GetValue(key), FirebaseAnalytics.ParameterCurrency);
                }
                else if (key.Equals("priceInLocalCurrency"))
                {
                    param = getParam(json.GetValue(key), FirebaseAnalytics.ParameterValue);
                }
                else
                {
                    param = getParam(json.GetValue(key), key);
                }

                // Values of JSON types that getParam does not map come back null and are left out
                // of the event.
                if (param != null)
                {
                    eventParams.Add(param);
                }
            }

            FirebaseAnalytics.LogEvent(eventType, eventParams.ToArray());
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
    }

    /// <summary>
    /// Converts by JSON type. Booleans become "True" or "False" strings, and a null string becomes
    /// empty. Numbers stay doubles, and both long and ulong go through the Long accessor. Any other
    /// type returns null.
    /// </summary>
    Parameter getParam(JSONValue paramValue, string paramName)
    {
        switch (paramValue.Type)
        {
            case JSONValueType.Boolean:
            return new Parameter(paramName, paramValue.Boolean.ToString());
            case JSONValueType.String:
            return new Parameter(paramName, paramValue.Str ?? string.Empty);
            case JSONValueType.Number:
            return new Parameter(paramName, paramValue.Number);
            case JSONValueType.Ulong:
            case JSONValueType.Long:
            return new Parameter(paramName, paramValue.Long);
            default:
            return null;
        }
    }
}
