/*
 * Base component for an in-level session that tracks score, moves, time and booster use, while
 * subclasses supply losing, winning and pause behaviour through abstract and virtual hooks. Awake
 * registers the instance in The.gameLogicAbstract, which the static Pause, Unpause and
 * GameInProgress helpers use. Awake then resets integration callbacks, picks the level config,
 * instantiates it and resets counters. Campaign, editor and random server games take the level
 * from The.nextLevel; other game kinds run the inspector's DevLevel with a fixed seed and a
 * default save. GamePrefabsAbstract likewise exposes its latest awakened instance statically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class GameLogicAbstract : MonoBehaviour
{
    public GUISkin skin;
    
    // This is a level that is preloaded in dev-mode (when the game kind is not a campaign, editor or server level)
    public LevelConfigAbstract DevLevel;

    [HideInInspector] public pint score;
    [HideInInspector] public pint MoveLimit;
    [HideInInspector] public pfloat TimeLimit;
    [HideInInspector] public pfloat passedTime;

    [HideInInspector] public pint moves;
    [HideInInspector] public bool gameStarted;
    [HideInInspector] public bool gameEnded;
    public bool gameFinished;
	
    [HideInInspector] public int startingRubies;

    public bool cheats = false;
    public bool test;
    /// <summary>
    /// Counts uses per booster kind; OnBoosterUsed fills it and Awake clears it.
    /// </summary>
    public Dictionary<SpellKind, int> usedBoosters = new Dictionary<SpellKind, int>();

    public int completedInMoves = 0;
    public int completedInTime = 0;

    /// <summary>
    /// Awake sets this from cheats only for non-campaign game kinds; otherwise it stays false.
    /// </summary>
    internal bool dev = false;

    public abstract void Lose(LostCondition lostCondition, Action afterLoseAction = null);
    public abstract bool CanPopupsPauseGame();

    public virtual bool Paused { get; set; }

    public virtual void CastBooster(SpellKind spell)
    {
    }

	public static void Unpause()
	{
		if (The.gameLogicAbstract != null)
		{
            The.gameLogicAbstract.Paused = false;
            The.gameLogicAbstract.UnpauseThis();
        }
	}

	public static bool GameInProgress()
	{
		if (The.gameLogicAbstract != null)
		{
			// gameEnded is not consulted here; only the started and finished flags decide.
			return The.gameLogicAbstract.gameStarted && !The.gameLogicAbstract.gameFinished;
		}
		return false;
	}

	public static void Pause()
	{
		if (The.gameLogicAbstract != null)
		{   
			// The flag is set before the PauseThis hook runs, so overrides already see Paused as
			// true.
			The.gameLogicAbstract.Paused = true;
            The.gameLogicAbstract.PauseThis();
		}
	}

    public virtual void PauseThis()
    {

    }

    public virtual void UnpauseThis()
    {
    }

    public virtual int GetLeaderboardScores()
    {
        return score.GetValue();
    }

    public virtual bool IsSpellAvailable(SpellKind spell)
    {
        return true;
    }

    public virtual bool IsSpellAvailableInLevel(SpellKind spell)
    {
        return true;
    }

    public virtual int LeftMoves
    {
        get
        {
            // For example, a limit of 30 after 12 moves leaves 18.
            return MoveLimit - moves;
        }
    }

    public virtual int TimeLeft
    {
        get
        {
            // Rounded up, so a partial second still counts: a limit of 60 with 12.3 passed gives
            // 48.
            return Mathf.CeilToInt(TimeLimit - passedTime);
        }
    }

    public virtual void OnSpellBuy()
    {
    }

    void OnGUI()
    {
        // The skin is assigned on every OnGUI pass so the menu drawn next uses it.
        GUI.skin = skin;
        ServerLevels.InGameMenu();
    }

    public virtual void Awake()
    {
        The.gameLogicAbstract = this;

        GlobalSetup.CheckProjectSettings();

        startingRubies = Wealth.Get(WealthType.RUBIES);
        
        GlobalLogic.ClearTempBoosters();
        Utils.SetTimeScale(GlobalSetup.GetTimeScale());

        // Handlers are replaced with empty delegates, so invoking them does nothing until
        // reassigned. All are in place before Integration.Init runs below.
        IntegrationCallbacks.OnProgressReady = () => { };
        IntegrationCallbacks.OnLoginFailed = (s) => {};
        IntegrationCallbacks.OnConnectionFailed = (s) => {};
        IntegrationCallbacks.OnLoadFromBackup = () => {};
        IntegrationCallbacks.OnFriendsReceived = () => {};
        IntegrationCallbacks.OnPaymentSystemInit = () => {};
        IntegrationCallbacks.UpdateBoosterButton = BoosterPanel.UpdateBoosterButton;

        // NOTE: this changes behaviour of the GameLogic Awake for this specific GameKind
        LevelConfig config = The.nextLevel as LevelConfig;
        // A value in The.nextLevel that is not a LevelConfig leaves config null, which leads to
        // the error branch below.
        if (The.gameKind == GameKind.Campaign || The.gameKind == GameKind.Editor || The.gameKind == GameKind.RandomServerLevel)
        {
            IntegrationCallbacks.OnRubiesChanged = () =>
            {
                GuiBase.UpdateResourceListeners(ResourceType.Ruby, "IntegrationCallbacks.OnRubiesChanged - GameLogic");
            };
            IntegrationCallbacks.ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;
        }
        else
        {
            dev = cheats;
            config = DevLevel as LevelConfig;
            
            // A fixed seed makes Unity's random sequence repeat between dev runs.
            UnityEngine.Random.seed = 0;

            IntegrationCallbacks.OnRubiesChanged = () =>{};
            IntegrationCallbacks.ShowGiftsAndBonusesPopup = () => {};
            The.progress = Progress.CreateDefaultSave();
        }

        Integration.Init();

        if (config != null)
        {
            // The level is a fresh copy of the config's object, so changes during play do not
            // touch the source object.
            GameObject levelObject = GameObject.Instantiate(config.gameObject);
            The.levelAbstract = levelObject.GetComponent<LevelConfig>();
            The.level.Check(); // NOTE: Not all server levels are fine
            
            // Each limit starts from the level's value and passes through the dynamic difficulty
            // adjustment.
            MoveLimit = GlobalLogic.GetLimitUsingDynamicDifficulty(The.level, The.level.MoveLimit);
            TimeLimit = GlobalLogic.GetLimitUsingDynamicDifficulty(The.level, The.level.TimeLimit);

            StatisticCollector.SendEventHit("Levels",""+CampaignLevelIndex.GetLevelNumber(The.level), "Start", 0);
        }
        else
        {
            Debug.LogError("Original levelConfig not found!!!!!!", gameObject);
        }
       
        usedBoosters.Clear();
        
        AllLevels.InitializeLevels();

        score = 0;
        moves = 0;
        passedTime = 0;

        completedInMoves = 0;
        completedInTime = 0;

        // The screen stays awake for the session; OnDestroy restores the system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        UnityAdManager.OnGameStart();
        Music.Play(MusicTrackKind.InGame, false);
        
    }

    public void OnDestroy()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    public virtual void Win()
    {
        completedInMoves = moves;
        // Fractional seconds are dropped, so 47.9 seconds is recorded as 47.
        completedInTime = (int)Math.Floor(passedTime);
    }

    protected internal virtual void UnCastBooster(SpellKind booster)
    {
    }

    protected virtual void OnBoosterUsed(SpellKind booster)
    {
        StatisticCollector.SendEventHit("Booster", booster.ToString(), "Used", 1);


        if (!usedBoosters.ContainsKey(booster))
        {
            usedBoosters[booster] = 1;
        }
        else
        {
            usedBoosters[booster] = usedBoosters[booster] + 1;
        }

        IntegrationCallbacks.UpdateBoosterButton(booster);
    }

    protected int UsedBoostersCount()
    {
        // For example, two uses of one booster and one of another give 3.
        int count = 0;
        foreach (KeyValuePair<SpellKind,int> booster in usedBoosters)
        {
            count += booster.Value;
        }

        return count;
    }

    /* calls a method after a number of seconds as a coroutine */
    public void Invoke(System.Action callback, float delay)
    {
        // WaitForSeconds follows scaled time. The callback never runs if this object is disabled
        // or destroyed first.
        StartCoroutine(InvokeCoroutine(callback, delay));
    }

    private IEnumerator InvokeCoroutine(System.Action callback, float delay)
    {
        yield return new WaitForSeconds(delay);
        callback.Invoke();
    }
}

public class GamePrefabsAbstract : MonoBehaviour
{
    public static GamePrefabsAbstract instanceAbstract;
    public TutorialScreen tutorialScreen;
 
    protected virtual void Awake()
    {
        instanceAbstract = this;
    }
}
