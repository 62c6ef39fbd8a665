/*
 * Runs server-scheduled tasks described in a JSON payload and reports each task's outcome back.
 * TryProcessTasks decodes the payload, then decodes its "extra" field as a second JSON document
 * holding the task id and optional video-ad and ruby-multiplier parameters, and hands each one
 * present to its handler. Each handler reports through ReportStatus, the video-ad one only after
 * the player responds, posting a ScheduledTaskStatusRequest with a success flag.
 */
using System;
using System.Collections;

public class ScheduledTasks
{
    private const string ParamExtra = "extra";
    private const string ParamTaskId = "taskid";
    private const string ParamVideoAdReward = "videoAdReward";

    private const string ParamRubiesMultiplier = "rubiesMultiplier";
    private const string ParamRubiesMultiplierDuration = "rubiesMultiplierDuration";

    public static bool TryProcessTasks(string data)
    {
        try
        {
            bool result = false;
            var dataTable = JSON.JsonDecode(data) as Hashtable;
            if (dataTable == null)
            {
                return false;
            }

            var extraObject = dataTable[ParamExtra];
            Hashtable extra = null;
            if (extraObject != null)
            {
                // The extra value is itself a JSON string, so it is decoded a second time.
                extra = JSON.JsonDecode(extraObject.ToString()) as Hashtable;
            }

            if (extra == null || !extra.ContainsKey(ParamTaskId))
            {
                return false;
            }

            // Converted as an int and then widened, so an id outside int range throws and is
            // caught below, returning false.
            long taskId = Convert.ToInt32(extra[ParamTaskId]);
            if (extra.ContainsKey(ParamVideoAdReward))
            {
                var rubies = Convert.ToInt32(extra[ParamVideoAdReward]);
                ProcessExtraVideoAds(taskId, rubies);
                result = true;
            }

            // Both handlers may run for one payload; the result is true when at least one of them
            // did.
            if (extra.ContainsKey(ParamRubiesMultiplier))
            {
                var multiplier = Convert.ToInt32(extra[ParamRubiesMultiplier]);
                // A missing duration key yields null from the Hashtable, which Convert.ToInt32
                // turns into 0.
                var duration = Convert.ToInt32(extra[ParamRubiesMultiplierDuration]);
                ProcessExtraRubiesMultiplier(taskId, multiplier, duration);
                result = true;
            }
            return result;
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogError(string.Format("Error while processing ScheduledTask: {0} -> {1}", data, ex.Message));
            return false;
        }
    }

    private static void ProcessExtraRubiesMultiplier(long taskId, int multiplier, int duration)
    {
        // Existing ruby multipliers are removed first so the new multiplier and duration replace
        // them, and success is then reported at once.
        ProgressLogic.RemoveAllArtifacts(ArtifactKind.RubyMultiplier);
        ProgressLogic.AddArtifact(ArtifactKind.RubyMultiplier, duration, multiplier);
        ReportStatus(taskId, true);
    }
    
    private static void ProcessExtraVideoAds(long taskId, int rubies)
    {
        var place = VideoAdsPlace.ScheduledGift;
        var videoAdEvent = new VideoAdEvent
        {
            adType = AdType.UnityAds,
            place = place.ToString(),
            rewardAmount = rubies,
            rewardType = RewardType.RUBIES,
            startFrom = Utils.UnixTimeMillis(),
            startTo = Utils.UnixTimeMillis() + (long)TimeSpan.FromDays(1).TotalMilliseconds,
        };

        // The ad offer for this place is configured to run for one day from now before the prompt
        // is shown.
        UnityAdManager.SetConfig(place.ToString(), videoAdEvent);

        // Declining the prompt or a failed ad reports failure; only a completed ad grants the
        // rubies and reports success.
        ConfirmPopup.ShowPopup(
            Localization.Format("VideoAdBonus", rubies), 
            Localization.Get("WatchAVideo"),
            
            () => UnityAdManager.ShowAdWhenReady(place, success =>
            {
                if (success)
                {
                    var rewardResult = UnityAdManager.Reward(place);
                    SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Ruby, IconSize.Normal),
                        Localization.Get("VideoWatchedHeader"), rewardResult, string.Empty, null, string.Empty, null);
                    ReportStatus(taskId, true);
                } 
                else
                {
                    ReportStatus(taskId, false);
                }
            }),

            () => ReportStatus(taskId, false)
        );
    }

    private static void ReportStatus(long taskId, bool success)
    {
        Hashtable responseParameters = new Hashtable
        {
            {"success", success}
        };
        Server.SendPostRequest(ScheduledTaskStatusRequest.CreateRequest(taskId, JSON.JsonEncode(responseParameters)));
    }
}
