using System;
using System.Collections.Generic;
using UnityEngine;

public class StatisticCollector
{
    static int maxCount = 0;
    private static List<GameStat> requests = new List<GameStat>(maxCount);
    private static HashSet<string> reportedErrors = new HashSet<string>();
  
	private static bool initilized;
	
	static List<AbstractStatisticReporter> reporters = new List<AbstractStatisticReporter>();
	
	public static void Init ()
	{
		if (initilized) {
			return;
		}
		
		String ip = Network.player.ipAddress;		
        if (ip.StartsWith(The.setup.ignoreIp))
        {		
			The.setup.statisticEnabled = false;	
			return;
		}		
		
        foreach (var statType in The.setup.statisticsKind)
        {
            AbstractStatisticReporter rep = CreateReporter(statType);
            if (null != rep)
            {
                reporters.Add(rep);
            }
        }

		initilized = true;
	}

	private static AbstractStatisticReporter CreateReporter(StatisticsKind kind)
	{
		AbstractStatisticReporter rep = null;
		try 
		{
            switch(kind)
            {
            case StatisticsKind.Splunk:
                rep = new SplunkUdpReporter();
                rep.Init();
                UnityEngine.Debug.Log ("Statistic enabled");
                break;
            case StatisticsKind.Kakao:
                rep = new KakaoStatisticReporter();
                rep.Init();
                break;
			case StatisticsKind.PHP:
                rep = new PhpReporter();
                rep.Init();
                break;
            case StatisticsKind.Firebase:
                rep = new FirebaseReporter();
                rep.Init();
                break;
				
            default:
                rep = new EmptyStatisticCollector();
                UnityEngine.Debug.Log ("Statistic disabled for flash");
                break;
			}
		} 
		catch (Exception e)
		{
			UnityEngine.Debug.Log("Failed to init stat client:" + e);
			if (rep != null)
			{
				rep.Shutdown ();
				rep = null;
			}
		}
		return rep;			
	}
	
    public static void Apply ()
    {
        if (requests.Count > maxCount)
        {
            Flush ();
        }
    }
	
	public static void Flush ()
	{
		if (The.setup.statisticEnabled && Application.internetReachability != NetworkReachability.NotReachable) 
        {	
            if (requests.Count == 0)
            {
              return;
            }
	        GameUpdate update = new GameUpdate (requests, Auth.GetClientUid());

            foreach (AbstractStatisticReporter r in reporters)
            {
                r.Write(update);
            }
            requests.Clear();
			
		}
	}
	
	public static void SetUserId(string userId)
    {
        foreach (AbstractStatisticReporter r in reporters)
        {
            r.SetUserId(userId);
        }
    }
	
	public static void Add (GameStat stat)
    {          
        requests.Add (stat);
    }
	
	public static void Error (LogType type, string logString, string stackTrace, bool flush)
	{
		if (The.setup.levelOfStatistic < 3 && type == LogType.Log) {
			return;
		}
		
		if (The.setup.levelOfStatistic < 2 && type == LogType.Warning) {
			return;
		}
		
		if (The.setup.levelOfStatistic < 1 && type == LogType.Error) {
			return;
		}
		
		if (The.setup.levelOfStatistic < 0 && type == LogType.Exception) {
			return;
		}		
				
        if (The.setup.statisticEnabled)
        {
			if (!initilized) {				
				Init ();
			}
            
            if (reporters.Count > 0)
            {
                    if (reportedErrors.Contains(type + logString))
                    {
                        return;
                    }
                    reportedErrors.Add(type + logString);
				    requests.Add(new ErrorEvent (type.ToString(), logString, stackTrace));
                    if (flush)
                    {
                        Flush();
                    } 
                    else
                    {
                        Apply();
                    }
			}
		}			
	}
	
	public static void SendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
	{		
		
		#if UNITY_ANDROID || UNITY_IPHONE
		if ((Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer)) {
		
			if (The.setup.logAnalytics 
				&& Analytics.gua != null) {
				Debug.Log ("Send event hit: " + eventCategory + " " + eventAction + " " + eventLabel + " " + eventValue);
				Analytics.gua.sendEventHit (eventCategory, eventAction, eventLabel, eventValue);
			}
		}		
		#endif
	}

    public static void SupportEvent(string message , bool flush = true)
    {
        LevelStat stat = new LevelStat();
        stat.score = 0;
        stat.stars = 0;
        stat.comment = message;
        stat.win = false;
        stat.wasCompleted = false;
        stat.usedBoosters = 0;
        stat.raw = string.Format(message, The.config != null ? The.config.bundleID : "Unknown");

        Add(stat);
        if (flush)
        {
            Flush();
        }
    }
	
}
