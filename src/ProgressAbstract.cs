/*
 * Holds a player's saved progress: bonus gold and stars, boosters, per-campaign level progress,
 * artifacts, challenges, reward states, friend invitations and a mailbox. Subclasses supply
 * Serialize and may override the gold accessors and Check. OnDeserialized repairs loaded data in a
 * fixed order: it unlocks level 1 of the first campaign, migrates version 0 saves by deriving
 * level states from scores, then unlocks levels reachable under the current level counts. Last, if
 * an auth exists, MigrateStars moves version 1 saves to 2. It does this asynchronously, filling
 * stars from a server reply.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class ProgressAbstract
{
    /// <summary>
    /// Format of the loaded data: OnDeserialized raises 0 to 1, and MigrateStars raises 1 to 2, the
    /// value of CurrentSaveFormat.
    /// </summary>
    public int SaveVersion;

    public const int CurrentSaveFormat = 2;

    /// <summary>
    /// Backing store for the base AddGold and GetCurrentGold.
    /// </summary>
    public int bonusGold;

    public int bonusStars;

    public Dictionary<SpellKind, pint> Boosters = new Dictionary<SpellKind, pint>();


    public Dictionary<Campaign, CampaignProgress> ProgressByCampaign = new Dictionary<Campaign, CampaignProgress>();

    public List<Artifact> Artifacts = new List<Artifact>();

    public List<Challenge> Challenges = new List<Challenge>();

    public Dictionary<BonusKind, RewardsStatus> RewardStatus = new Dictionary<BonusKind, RewardsStatus>();
    public Dictionary<string, FriendInvitation> InvitedFriends = new Dictionary<string, FriendInvitation>();

    public Mailbox mailbox = new Mailbox();

    /// <summary>
    /// Adds the amount as given, so a negative amount lowers the balance with no floor.
    /// </summary>
    public virtual void AddGold(int amount)
    {
        bonusGold += amount;
    }

    public virtual int GetCurrentGold()
    {
        return bonusGold;
    }

    /// <summary>
    /// Empty base hook; subclasses supply any checks.
    /// </summary>
    public virtual void Check()
    {
        //overriden
    }

    /// <summary>
    /// Joins the local time to the minute, the device name and the completed level count through
    /// AppendSemicolon.
    /// </summary>
    public string GetPackedNiceDescription()
    {
        var res = new StringBuilder();
        res.AppendSemicolon(string.Format("{0:yyyy-MM-dd HH:mm}", System.DateTime.Now));
        res.AppendSemicolon(Utils.GetDeviceName());
        res.AppendSemicolon(ProgressLogic.GetTotalCompletedLevelsCount(this).ToString());
        return res.ToString();
    }

    public string GetDescription()
    {
        var completed = ProgressLogic.GetTotalCompletedLevelsCount(this);
        return String.Format("Completed: {0}", completed);
    }

    /// <summary>
    /// A missing kind is logged and answered with RewardsStatus.GetEmpty() without being stored, so
    /// RewardStatus stays unchanged.
    /// </summary>
    public RewardsStatus GetRewardStatus(BonusKind bonusKind)
    {
        if (RewardStatus.ContainsKey(bonusKind))
        {
            return RewardStatus[bonusKind];
        }
        else
        {
            Debug.Log("No reward state for " + bonusKind);
            return RewardsStatus.GetEmpty();
        }
    }

    public abstract string Serialize();

    public int GetInvitedFriendsCount()
    {
        return InvitedFriends.Count;
    }

    /// <summary>
    /// A uid never invited may be invited. Otherwise more than GlobalSetup.InviteOnceInDays must
    /// have passed, strictly. For example, with a limit of 7, an invite 7.5 days old allows a new
    /// one, while one exactly 7 days old does not.
    /// </summary>
    public bool CanInvite(string uid)
    {
        FriendInvitation invitation;
        var inviterWasInvited = InvitedFriends.TryGetValue(uid, out invitation);
        if (!inviterWasInvited)
            return true;

        // invitedOn is taken as DateTime ticks, since it is subtracted from DateTime.Now.Ticks and
        // turned into a TimeSpan.
        var timeDelta = DateTime.Now.Ticks - invitation.invitedOn;
        if (new TimeSpan(timeDelta).TotalDays > GlobalSetup.InviteOnceInDays)
            return true;

        return false;
    }

    /// <summary>
    /// Creates and stores an empty CampaignProgress for an unseen campaign, so even a read adds an
    /// entry to ProgressByCampaign.
    /// </summary>
    public CampaignProgress GetCampaignProgress(Campaign campaign)
    {
        CampaignProgress campaignProgress;
        if (!ProgressByCampaign.TryGetValue(campaign, out campaignProgress))
        {
            campaignProgress = new CampaignProgress();
            ProgressByCampaign.Add(campaign, campaignProgress);
        }
        return campaignProgress;
    }

    /// <summary>
    /// Strictly more completed levels; equal counts give false.
    /// </summary>
    public bool IsBetterThan(ProgressAbstract otherProgress)
    {
        return ProgressLogic.GetTotalCompletedLevelsCount(this) > ProgressLogic.GetTotalCompletedLevelsCount(otherProgress);
    }

    public void OnDeserialized()
    {
        // Runs on every load, so even an empty save has level 1 of the first campaign unlocked.
        var firstCampaignProgress = GetCampaignProgress(Campaign.FirstCampaign);
        firstCampaignProgress.UnlockLevel(1);

        if (SaveVersion == 0)
        {
            Debug.Log("Migrating save from version 0 to 1");
            SaveVersion = 1;

            // Loops over copies because this loop adds campaigns to ProgressByCampaign and calls
            // UnlockLevel. Changing a Dictionary while enumerating it throws
            // InvalidOperationException.
            foreach (var campaign in new Dictionary<Campaign, CampaignProgress>(ProgressByCampaign))
            {
                var dict = new Dictionary<int, LevelProgress>(campaign.Value.levelProgress);
                foreach (var levelProgress in dict)
                {
                    // In version 0 saves, any positive MaxScores counts as completed.
                    if (levelProgress.Value.MaxScores > 0)
                    {
                        //completed level
                        levelProgress.Value.state = LevelStatus.Completed;
                        // The last level of a campaign unlocks level 1 of the next campaign,
                        // creating its progress if absent. For example, in a 20-level campaign, a
                        // scored level 20 does this, while a scored level 12 instead unlocks level
                        // 13 if 13 has no requirements.
                        if (The.campaigns.GetLevelCount(campaign.Key) == levelProgress.Key)
                        {
                            var nextCampaign = The.campaignSetup.GetNextCampaign(campaign.Key);
                            if (nextCampaign != Campaign.None)
                            {
                                CampaignProgress nextCampaignProgress;
                                if (!ProgressByCampaign.TryGetValue(nextCampaign, out nextCampaignProgress))
                                {
                                    nextCampaignProgress = new CampaignProgress();
                                    ProgressByCampaign.Add(nextCampaign, nextCampaignProgress);
                                }

                                nextCampaignProgress.UnlockLevel(1);
                            }
                        }
                        else
                        {
                            var requirements = ProgressLogic.GetRequirements(campaign.Key, levelProgress.Key + 1);
                            if (requirements.IsEmpty())
                            {
                                campaign.Value.UnlockLevel(levelProgress.Key + 1);
                            }
                        }
                    }
                    else
                    {
                        //we have completed some of next level... unlocking
                        if (campaign.Value.maxUnlockedLevelIndex > levelProgress.Key)
                        {
                            levelProgress.Value.state = LevelStatus.Unlocked;
                            Debug.Log("Level " + levelProgress.Key + " unlocked");
                        }
                    }
                }
            }
        }

        //new levels patching
        UnlockNewLevels();

        // Star migration posts to the server, so it runs only with a current auth; otherwise
        // SaveVersion stays at 1 until MigrateStars is called again.
        if (Auth.currentAuth != null)
        {
            Debug.Log("Migrate stars from OnDeserialized");
            MigrateStars();
        }
    }

    /// <summary>
    /// Recomputes unlocks from Completed states against The.config.levelCountDict, so levels added
    /// after the save was written become reachable. Missing collections are logged, and the method
    /// then either stops or skips that campaign.
    /// </summary>
    private void UnlockNewLevels()
    {
        var nextCampaigns = new List<Campaign>();
        if (ProgressByCampaign == null)
        {
            Debug.LogError("ProgressByCampaign is null");
            return;
        }
        if (The.config.levelCountDict == null)
        {
            Debug.LogError("The.config.levelCountDict is null");
            return;
        }
        foreach (var campaignProgress in ProgressByCampaign)
        {
            if (campaignProgress.Value.levelProgress == null)
            {
                Debug.LogError("campaignProgress.Value.levelProgress is null");
                continue;
            }

            var maxCompletedLevel = 0;
            var levelsToUnlock = new List<int>();

            var levelProgressCopy = new Dictionary<int, LevelProgress>(campaignProgress.Value.levelProgress);

            foreach (var levelProgress in levelProgressCopy)
            {
                if (levelProgress.Value.state == LevelStatus.Completed)
                {
                    maxCompletedLevel = Mathf.Max(maxCompletedLevel, levelProgress.Key);

                    // A completed level at or past the campaign's count queues the next campaign.
                    // A campaign missing from levelCountDict falls to the requirements branch
                    // instead.
                    if (The.config.levelCountDict.ContainsKey(campaignProgress.Key)
                        && The.config.levelCountDict[campaignProgress.Key] < levelProgress.Key + 1)
                    {
                        var nextCampaign = The.campaignSetup.GetNextCampaign(campaignProgress.Key);
                        if (nextCampaign != Campaign.None)
                        {
                            nextCampaigns.Add(nextCampaign);
                        }
                    }
                    else
                    {
                        var requirements = ProgressLogic.GetRequirements(campaignProgress.Key, levelProgress.Key + 1);
                        if (requirements.IsEmpty())
                        {
                            levelsToUnlock.Add(levelProgress.Key + 1);
                        }
                    }
                }
            }

            // Unlocks every level from 1 up to the smaller of the level count and the highest
            // completed level. For example, with count 30 and levels 3 and 7 completed, levels 1–7
            // are unlocked. Levels 4 and 8 are added too if they are requirement-free.
            if (The.config.levelCountDict.ContainsKey(campaignProgress.Key))
            {
                //All levels up to the last completed one should be unlocked
                for (var i = 1; i <= The.config.levelCountDict[campaignProgress.Key] && i <= maxCompletedLevel; i++)
                {
                    levelsToUnlock.Add(i);
                }
            }

            // The list can hold a level twice or an already unlocked level; the IsLevelUnlocked
            // check skips those.
            foreach (var level in levelsToUnlock)
            {
                if (!campaignProgress.Value.IsLevelUnlocked(level))
                {
                    Debug.Log("Unlocking: " + level);
                    campaignProgress.Value.UnlockLevel(level);
                }
            }
        }

        //looking for new campaigns
        foreach (var nextCampaign in nextCampaigns)
        {
            var requirements = ProgressLogic.GetRequirements(nextCampaign, 1);
            if (requirements.IsEmpty())
            {
                var nextCampaignProgress = GetCampaignProgress(nextCampaign);
                if (nextCampaignProgress == null)
                {
                    Debug.LogError("campaignProgress is null");
                    continue;
                }
                nextCampaignProgress.UnlockLevel(1);
            }
        }
    }

    /// <summary>
    /// Works only on version 1 saves, and does its work in the request callback. SaveVersion stays
    /// 1 until the reply arrives, so a second call before then sends another request.
    /// </summary>
    public void MigrateStars()
    {
        if (SaveVersion != 1)
            return;

        Server.SendPostRequest(GetStarsRequest.GetGetStarsRequest(), req =>
        {
            var serverResponse = WWWRequestEncoder.DecodeResponse(req, GetStarsResponse.Deserialize);

            Debug.Log(string.Format("SAVE: Migrating save from version {0} to 2", SaveVersion));
            // Set to 2 in every reply, even when decoding gives null. In that case every
            // qualifying level gets locally computed stars.
            SaveVersion = 2;

            foreach (var campaignProgressPair in ProgressByCampaign)
            {
                var campaignProgress = campaignProgressPair.Value;
                if (campaignProgress == null)
                    continue;
                foreach (var levelProgressPair in campaignProgress.levelProgress)
                {
                    var levelProgress = levelProgressPair.Value;
                    if (levelProgress == null)
                        continue;
                    // Only completed levels whose stars are not yet initialized are filled, so
                    // levels that already have stars are left as they are.
                    if (levelProgress.state != LevelStatus.Completed)
                        continue;
                    if (levelProgress.StarsInitialized())
                        continue;
                    // A positive server count for this campaign and level wins. A zero or negative
                    // value, or a missing entry, falls back to ProgressLogic.GetStars computed
                    // from MaxScores.
                    if (serverResponse != null && serverResponse.stars != null && serverResponse.stars.ContainsKey(campaignProgressPair.Key) && serverResponse.stars[campaignProgressPair.Key].ContainsKey(levelProgressPair.Key))
                    {
                        var serverScore = serverResponse.stars[campaignProgressPair.Key][levelProgressPair.Key];
                        if (serverScore > 0)
                        {
                            Debug.Log("Set server stars: " + serverScore);
                            levelProgress.stars = serverScore;
                        }
                        else
                        {
                            Debug.Log("Set new stars: " + ProgressLogic.GetStars(campaignProgressPair.Key, levelProgressPair.Key, levelProgress.MaxScores));
                            levelProgress.stars = ProgressLogic.GetStars(campaignProgressPair.Key, levelProgressPair.Key, levelProgress.MaxScores);
                        }
                    }
                    else
                    {
                        Debug.Log("Set new stars (no server info): " + ProgressLogic.GetStars(campaignProgressPair.Key, levelProgressPair.Key, levelProgress.MaxScores));
                        levelProgress.stars = ProgressLogic.GetStars(campaignProgressPair.Key, levelProgressPair.Key, levelProgress.MaxScores);
                    }
                }
            }
        });
    }
}
