/*
 * Keeps the game's list of level configs and registers them into The.campaigns. Stored server
 * updates in PlayerPrefs can replace or patch individual levels. InitializeLevels creates the
 * single instance, from a prefab or a new GameObject, and keeps it across scene loads. Awake loads
 * levels from Resources when none are assigned, then Initialize fills the campaigns and, where
 * updates are enabled, starts a loop every 600 seconds. The loop downloads complete levels and,
 * for authorized players, sends one patch request. Downloaded data is stored with a salted SHA-1
 * hash that is checked again on read, and each successful update is followed by ClearLevels then
 * FillLevels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[ExecuteInEditMode]
public class AllLevels : MonoBehaviour
{
    /// <summary>
    /// Awake replaces this list only when it is null or empty, so levels assigned on a prefab take
    /// precedence over Resources.
    /// </summary>
    [SerializeField]
    private List<LevelConfigAbstract> Levels;

    /// <summary>
    /// Set by InitializeLevels; while it is non-null, later InitializeLevels calls return at once.
    /// </summary>
    public static AllLevels instance;

    /// <summary>
    /// Fallback for CurrentVersion when no version is stored; reset to 0 by Initialize and when a
    /// cached level fails its hash check.
    /// </summary>
    static int installedLevelsVersion = 0;

    /// <summary>
    /// Static, so the check in Initialize holds across instances; ClearLevels sets it back to
    /// false.
    /// </summary>
    public static bool levelsFilled = false;

    bool updatingProcess = false;
    bool patchDownloadStarted = false;

    public List<LevelConfigAbstract> GetLevels()
    {
        return Levels;
    }

    /// <summary>
    /// Returns null when the list passes, otherwise the message for the first problem found: an
    /// empty list, or the first null entry.
    /// </summary>
    public string GetIntegrityCheckError()
    {
        List<LevelConfigAbstract> levels = GetLevels();
        if (levels.Count == 0)
        {
            return "Zero levels found in AllLevelPrefab";
        }
        foreach (LevelConfigAbstract level in levels)
        {
            if (level == null)
            {
                return "Found empty level in AllLevelPrefab";
            }
        }

        return null;
    }

    public LevelConfigAbstract GetLevel(int index)
    {
        // An out-of-range index yields null instead of throwing; the index is a 0-based list
        // position, not a level's Index.
        return index >= 0 && index < Levels.Count ? Levels[index] : null;
    }

    public void Clear()
    {
        Levels.Clear();
    }

    public void Add(LevelConfigAbstract level)
    {
        Levels.Add(level);
    }

    public int Count
    {
        get
        {
            return Levels.Count;
        }
    }

    void Awake()
    {
        // With ExecuteInEditMode this also runs in the editor.
        if (Levels == null || Levels.Count == 0)
        {
            Levels = LoadLevels();
        }
        // Sorting runs whether the levels came from the prefab or from Resources, so gaps in total
        // indices are logged either way.
        SortLevels();
    }

    // The built-in levels ship as Resources/Levels/<level name>.json, named as LevelConfigAbstract.Name names them.
    static List<LevelConfigAbstract> LoadLevels()
    {
        var levels = new List<LevelConfigAbstract>();
        // Requests "Levels/" plus the codename plus a two-digit number that starts at 01 and grows
        // with each loaded level, so the third request ends in 03; the first missing asset ends
        // the loop, so a gap in numbering stops loading there.
        for (TextAsset json; (json = Resources.Load<TextAsset>(string.Format("Levels/{0}{1:00}", The.config.codename, levels.Count + 1))) != null;)
        {
            // The parse result is added unchecked; null entries are reported by
            // GetIntegrityCheckError and FillLevels and are sorted last by SortLevels.
            levels.Add(GlobalLogic.CreateLevelFromJson(json.text));
        }
        return levels;
    }

    internal void Initialize()
    {
        // Runs its body once until ClearLevels resets levelsFilled.
        if (!levelsFilled)
        {
            installedLevelsVersion = 0;

            SortLevels();

            FillLevels();

            if (UpdatesEnabled())
            {
                // Updates need the setup flag and run neither in the editor nor in a web player.
                StartLevelsUpdate();
            }


            // Listeners are notified after filling, so star counts are computed from the filled
            // campaigns.
            GuiBase.UpdateResourceListeners(ResourceType.Star, "Updating stars on filled Campaign Levels");
            GuiBase.UpdateResourceListeners(ResourceType.Campaigns, "Updating stars for campaign on filled Campaign Levels");

            levelsFilled = true;
        }
    }

    bool UpdatesEnabled()
    {
        return The.setup.levelUpdatesEnabled && !Application.isEditor && !Utils.IsWebPlayer();
    }

    void StartLevelsUpdate()
    {
        // Prevents a second loop coroutine from starting.
        if (updatingProcess) return;
        updatingProcess = true;
        StartCoroutine(UpdateLevelsFromServerLoop());
    }

    IEnumerator UpdateLevelsFromServerLoop()
    {
        while (true)
        {
            // Waits for the complete-level download to finish before the patch request, then
            // sleeps ten minutes.
            yield return StartCoroutine(UpdateLevelsFromServer());
            if (Auth.IsAuthorized())
            {
                UpdatePatchLevelsFromServer();
            }
            yield return new WaitForSeconds(600);
        }
    }

    void ClearLevels()
    {
        // Callers follow this with FillLevels to rebuild the campaigns.
        levelsFilled = false;
        The.campaigns.Clear();
    }

    void FillLevels()
    {
        // Shipped levels keyed by campaign, then by Index; the second pass uses this to find the
        // shipped level for each slot.
        Dictionary<Campaign, Dictionary<int, LevelConfigAbstract>> lookup = new Dictionary<Campaign, Dictionary<int, LevelConfigAbstract>>();
        foreach (LevelConfigAbstract level in Levels)
        {
            if (level != null)
            {
                // Index 0 marks a level with no slot, so it is skipped and logged.
                if (level.Index == 0)
                {
                    Debug.LogError(level + " has no index", level);
                    continue;
                }
                if (!lookup.ContainsKey(level.Campaign))
                {
                    lookup.Add(level.Campaign, new Dictionary<int, LevelConfigAbstract>());
                }
                // Dictionary.Add throws on a second level with the same campaign and Index.
                lookup[level.Campaign].Add(level.Index, level);
                The.campaigns.Set(level.Campaign, level.Index, level);
            }
            else
            {
                Debug.LogError("Level null in " + transform.name);
            }
        }

        foreach (Campaign campaign in Enum.GetValues(typeof(Campaign)))
        {
            // Covers slots that exist only in the cache: with shipped levels 1 to 20 and a cached
            // maximum of 25, indices 21 to 25 can come only from stored overrides, and each one
            // without an override is logged.
            int max = Mathf.Max(GetMaxIndexOfCachedLevel(campaign), The.campaigns.GetLevelCount(campaign));
            Dictionary<int, LevelConfigAbstract> levelsInCampaign = null;
            lookup.TryGetValue(campaign, out levelsInCampaign);
            // Neither shipped nor cached levels exist for this campaign.
            if (max == 0)
            {
                continue;
            }
            for (int i = 1; i <= max; i++)
            {
                LevelConfigAbstract oldLevel = null;
                if (levelsInCampaign != null)
                {
                    levelsInCampaign.TryGetValue(i, out oldLevel);
                }
                // GetLevelOverride also returns the shipped level itself, patched where a newer
                // patch is stored, when no complete override exists.
                LevelConfigAbstract levelOverride = GetLevelOverride(campaign, i, oldLevel);
                if (levelOverride != null)
                {
                    oldLevel = levelOverride;
                }
                if (oldLevel != null)
                {
                    // Registers under the level's own Campaign and Index rather than the loop's
                    // campaign and i.
                    The.campaigns.Set(oldLevel.Campaign, oldLevel.Index, oldLevel);
                }
                else
                {
                    Debug.LogError("No level " + i + "for campaign " + campaign);
                }
            }
        }
    }

    int CurrentVersion()
    {
        // The stored version wins; installedLevelsVersion applies only when none is stored.
        return Prefs.GetInt(PrefsKind.levelsVersion, installedLevelsVersion);
    }

    IEnumerator UpdateLevelsFromServer()
    {
        Debug.Log("Updating level VERSION. Current: " + CurrentVersion());
        // Sends the game's bundle ID and the current version.
        WWW updateLevelsFromServer = new WWW(string.Format("{0}?game={1}&version={2}", The.config.levelsUpdateUrl, The.config.bundleID, CurrentVersion()));
        yield return updateLevelsFromServer;
        // On a network error, nothing changes and the loop retries later.
        if (!string.IsNullOrEmpty(updateLevelsFromServer.error))
        {
            yield break;
        }
        try
        {
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            // All pieces but the last are level JSON; the last is the hash. RemoveEmptyEntries
            // drops empty pieces.
            string[] levels = updateLevelsFromServer.text.Split(new string[] { "\n{DELIMITER}\n" }, StringSplitOptions.RemoveEmptyEntries);

            if (levels.Length <= 0)
            {
                Debug.LogWarning("No response from levels server");
                yield break;
            }

            int updated = 0;

            StringBuilder hashSource = new StringBuilder();
            // Stops before the last piece, which holds the hash.
            for (int i = 0; i < levels.Length - 1; i++)
            {
                string json = levels[i];
                LevelConfigAbstract level = GlobalLogic.CreateLevelFromJson(json);
                if (level != null)
                {
                    // The hashed text is each parsed level's version followed by ";", so versions
                    // 3 and 5 give "3;5;". Levels that fail to parse add nothing.
                    hashSource.AppendFormat("{0};", level.version);
                }
                else
                {
                    Debug.LogError("Cannot parse level " + (json));
                }
            }

            string hash = Encryption.Sha1ToBase64(hashSource.ToString());
            string serverHash = levels[levels.Length - 1];

            // Nothing is stored unless the computed hash equals the one sent.
            if (hash == serverHash)
            {
                int maxVersion = 0;
                for (int i = 0; i < levels.Length - 1; i++)
                {
                    string json = levels[i];
                    LevelConfigAbstract level = GlobalLogic.CreateLevelFromJson(json);
                    if (level != null)
                    {
                        Debug.Log("Updated " + level.Campaign + "/" + level.Index + " " + level.Name + " " + level.version);
                        SetLevelOverrideComplete(level, UpdateKind.Complete, json);
                        UpdateMaxIndexOfCachedLevels(level.Campaign, level.Index);
                        // The highest version among the stored levels becomes the version sent
                        // with the next request.
                        maxVersion = Mathf.Max(level.version, maxVersion);
                        updated++;
                    }
                    else
                    {
                        Debug.LogError("Cannot parse level " + (json));
                    }
                }
                Debug.Log("Updated count " + updated + " at version " + maxVersion);
                // With no level stored, the saved version and the campaigns stay as they were.
                if (updated > 0)
                {
                    Prefs.SetInt(PrefsKind.levelsVersion, maxVersion);
                    Prefs.Save();
                    ClearLevels();
                    FillLevels();
                }
            }
            else
            {
                Debug.LogWarning("Hashes are not equal " + hash + " != " + serverHash);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Raises the stored maximum only upward: with 20 stored, index 25 stores 25 and index 10
    /// leaves 20.
    /// </summary>
    private void UpdateMaxIndexOfCachedLevels(Campaign campaign, int index)
    {
        int maxIndexOfLevelInCache = GetMaxIndexOfCachedLevel(campaign);
        if (maxIndexOfLevelInCache < index)
        {
            PlayerPrefs.SetInt(GetMaxIndexOfCachedLevelStorageKey(campaign), index);
        }
    }

    void UpdatePatchLevelsFromServer()
    {
        if (patchDownloadStarted) return;
        // Once set, this flag makes later calls, from the loop or OnConnectedToServer, return
        // without sending another request.
        patchDownloadStarted = true;

        int currentPatch = Prefs.GetInt(PrefsKind.levelsPatch, 0);

        // Groups shipped level indices by version, so indices 1 and 2 at version 3 and index 3 at
        // version 4 give {3: [1, 2], 4: [3]}.
        var patchRequestLevels = new Dictionary<int, List<int>>();
        foreach (var level in Levels)
        {
            if (!patchRequestLevels.ContainsKey(level.version)) patchRequestLevels[level.version] = new List<int>();
            patchRequestLevels[level.version].Add(level.Index);
        }

        Server.SendPostRequest(LevelConfigPatchRequest.CreateRequest(GlobalSetup.gameId, patchRequestLevels, currentPatch), (req) =>
        {
            try
            {
                var response = WWWRequestEncoder.DecodeResponse<LevelConfigPatchResponse>(req, LevelConfigPatchResponse.Deserialize);
                // An empty response leaves the stored patch number unchanged.
                if (response == null || response.levels == null || response.levels.Count == 0) return;

                foreach (var patch in response.levels)
                {
                    // A patch without its own version takes the response-wide version, so
                    // GetLevelOverride can compare it with the level's.
                    if (patch.patchVersion == 0) patch.patchVersion = response.patchVersion;

                    SetLevelOverridePatch(patch, UpdateKind.Patch);

                    // Converts the campaign and level to a 1-based number and subtracts one for
                    // the list position; the level found is used only for the log line, since the
                    // patch takes effect through storage in FillLevels.
                    LevelConfigAbstract affectedLevel = GetLevel(CampaignLevelIndex.GetLevelNumber(patch.campaign, patch.level, false) - 1);
                    if (affectedLevel == null)
                    {
                        Debug.LogWarning(string.Format("Patch applied for unexisting level: {0}-{1}", patch.campaign, patch.level));
                    }
                    else
                    {
                        Debug.Log(string.Format("Patched level {0}-{1} | Moves: {2} -> {3} | Time: {4} -> {5}",
                            patch.campaign, patch.level, affectedLevel.MoveLimit, patch.moves, affectedLevel.TimeLimit, patch.time));
                    }
                }

                Debug.Log("Patch: " + currentPatch + " -> " + response.patchVersion);
                // Stores the response's patch number, sent as the current patch in the next
                // request.
                Prefs.SetInt(PrefsKind.levelsPatch, response.patchVersion);
                Prefs.Save();

                ClearLevels();
                FillLevels();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        });
    }

    void SetLevelOverrideComplete(LevelConfigAbstract level, UpdateKind kind, string json)
    {
        // Stores the JSON with a hash under keys that include the update kind, so complete levels
        // and patches for the same slot coexist.
        PlayerPrefs.SetString(GetLevelStorageKey(level.Campaign, level.Index, kind), json);
        string hash = GetLevelHash(level.Campaign, level.Index, json);
        PlayerPrefs.SetString(GetLevelHashKey(level.Campaign, level.Index, kind), hash);
    }

    void SetLevelOverridePatch(LevelConfigPatch patch, UpdateKind kind)
    {
        int index = patch.level;
        Campaign campaign = patch.campaign;
        string json = patch.Serialize();
        PlayerPrefs.SetString(GetLevelStorageKey(campaign, index, kind), json);
        string hash = GetLevelHash(campaign, index, json);
        PlayerPrefs.SetString(GetLevelHashKey(campaign, index, kind), hash);
    }

    private static string GetLevelHash(Campaign campaign, int index, string json)
    {
        // Mixes fixed text with the JSON, campaign and index before hashing, so stored JSON
        // changed without recomputing this hash fails the check in GetLevelOverride.
        string source = string.Format("Xex908{0}@#$%^&*({1}{2}", json, campaign, index);
        string hash = Encryption.Sha1ToBase64(source);
        return hash;
    }

    int GetMaxIndexOfCachedLevel(Campaign campaign)
    {
        // A missing key reads as 0.
        return PlayerPrefs.GetInt(GetMaxIndexOfCachedLevelStorageKey(campaign));
    }

    private static string GetMaxIndexOfCachedLevelStorageKey(Campaign campaign)
    {
        return string.Format("MaxIndexOfCachedLevel{0}", campaign);
    }

    LevelConfigAbstract GetLevelOverride(Campaign campaign, int index, LevelConfigAbstract oldLevel)
    {
        // A complete override, if present, replaces the shipped level; an empty string means none
        // is stored.
        string json = PlayerPrefs.GetString(GetLevelStorageKey(campaign, index, UpdateKind.Complete));
        LevelConfigAbstract level;
        if (!string.IsNullOrEmpty(json))
        {
            level = GlobalLogic.CreateLevelFromJson(json);
            // Null here makes FillLevels keep the shipped level, without any stored patch.
            if (level == null) return null;

            string hash = GetLevelHash(level.Campaign, level.Index, json);
            string savedHash = PlayerPrefs.GetString(GetLevelHashKey(level.Campaign, level.Index, UpdateKind.Complete));

            // The hash is recomputed from the parsed level's Campaign and Index, not from the slot
            // arguments.
            if (hash != savedHash)
            {
                Debug.LogError("Cached level " + index + " is broken");
                // Setting the stored version to 0 makes the next server request ask from version
                // 0.
                installedLevelsVersion = 0;
                Prefs.SetInt(PrefsKind.levelsVersion, installedLevelsVersion);
                Prefs.Save();

                // The caller then falls back to the shipped level, unpatched.
                return null;
            }
        }
        else
        {
            level = oldLevel;
        }

        string patchJson = PlayerPrefs.GetString(GetLevelStorageKey(campaign, index, UpdateKind.Patch));
        if (!string.IsNullOrEmpty(patchJson))
        {
            var patch = LevelConfigPatch.Deserialize(patchJson);
            // Applies only a strictly newer patch; an equal patchVersion is skipped. With no
            // complete override, ApplyPatch is called on the shipped instance itself.
            if (level != null && patch.patchVersion > level.patchVersion)
            {
                level.ApplyPatch(patch);
            }
        }

        return level;
    }

    static string GetLevelStorageKey(Campaign campaign, int index, UpdateKind kind)
    {
        // For example, "level", then the campaign name, then the index, then the kind name, with
        // no separators.
        return string.Format("level{0}{1}{2}", campaign, index, kind);
    }

    static string GetLevelHashKey(Campaign campaign, int index, UpdateKind kind)
    {
        return string.Format("level{0}{1}{2}Hash", campaign, index, kind);
    }

    internal void Cheats()
    {
        // GlobalLogic.Cheats runs on every call; only the F6 save depends on the cheats flag.
        GlobalLogic.Cheats();

        if (!GlobalSetup.cheats) return;

        if (Utils.GetKeyDown(KeyCode.F6))
        {
            Saves.SaveProgress();
        }
    }

    public void SortLevels()
    {
        // Orders null entries last, then by campaign enum value, then by Index.
        Levels.Sort(delegate(LevelConfigAbstract config1, LevelConfigAbstract config2)
        {
            if (config1 == null && config2 == null) return 0;
            else if (config1 == null) return 1;
            else if (config2 == null) return -1;
            if (config1.Campaign != config2.Campaign)
            {
                return config1.Campaign - config2.Campaign;
            }

            return config1.Index - config2.Index;
        });
        // Finds the highest IndexTotal, then logs every total index from 1 to that maximum that no
        // level has, so totals 1, 2 and 4 log 3.
        int max = 0;
        foreach (LevelConfigAbstract level in Levels)
        {
            if (level != null)
            {
                if (max < level.IndexTotal)
                {
                    max = level.IndexTotal;
                }
            }
        }
        for (int i = 1; i <= max; i++)
        {
            bool found = false;
            foreach (LevelConfigAbstract level in Levels)
            {
                if (level != null)
                {
                    if (level.IndexTotal == i)
                    {
                        found = true;
                    }
                }
            }
            if (!found)
            {
                Debug.LogError("LevelConfig with total index " + i + " not found in AllLevels");
            }
        }
    }

    public static void InitializeLevels()
    {
        if (instance != null)
        {
            return;
        }

        // Project settings are checked before any instance exists.
        GlobalSetup.CheckProjectSettings();

        // A prefab instance keeps its assigned levels; a new GameObject runs Awake inside
        // AddComponent and loads them from Resources.
        instance = The.config.allLevelsPrefab != null ? Instantiate(The.config.allLevelsPrefab.gameObject).GetComponent<AllLevels>() : new GameObject("AllLevels").AddComponent<AllLevels>();
        DontDestroyOnLoad(instance.gameObject);
        instance.Initialize();
    }

    public void OnConnectedToServer()
    {
        // Sends the patch request without the authorization check used by the update loop.
        if (!UpdatesEnabled()) return;
        UpdatePatchLevelsFromServer();
    }
}
