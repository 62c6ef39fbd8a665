/*
 * Routes scene changes between levels, intro comics, menu, world map and editor, picking targets
 * from The.gameKind and progress data. Most paths set The.nextLevel and then pass a scene index or
 * name to PreloadScreen.Load, with MainMenuUi.SetProgress reporting progress. LoadLevelWithComix
 * leaves LoadGame in afterComixAction so the game load can run after the intro scene. LoadScene
 * runs its own coroutine through Integration and uses a static flag to reject overlapping loads.
 * Quit, replay and level stepping branch on game kind: editor and server-level modes return to
 * their own flows, while campaign play goes through popups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScenesLogic {
    /// <summary>
    /// Static, so the busy flag is shared by every instance; LoadSceneCoroutine sets it for the
    /// progress phase and clears it before activation.
    /// </summary>
    static bool loading = false;
    /// <summary>
    /// Recorded by LoadWorldMapScene so later lookups know which campaign's map is open; None means
    /// nothing has been recorded yet.
    /// </summary>
    Campaign currentWorldmapCampaign = Campaign.None;
    /// <summary>
    /// LoadLevelWithComix sets this to LoadGame and LoadGame clears it, so it holds the pending
    /// game load only in between.
    /// </summary>
    public System.Action afterComixAction;

    public void LoadLevel(LevelConfigAbstract levelToLoad) {
        // A level without an IntroScene loads at once; otherwise the intro scene loads first and
        // the game load waits.
        if (string.IsNullOrEmpty(levelToLoad.IntroScene)) {
            The.nextLevel = levelToLoad;
            LoadGame();
        } else {
            LoadLevelWithComix(levelToLoad);
        }
    }

    public void LoadLevelWithComix(LevelConfigAbstract levelToLoad) {
        The.nextLevel = levelToLoad;
        afterComixAction = LoadGame;
        // The game scene is not loaded here; invoking afterComixAction later starts it, using
        // The.nextLevel set above.
        PreloadScreen.Load(levelToLoad.IntroScene, null, MainMenuUi.SetProgress);
    }

    public void LoadEditorLevel(LevelConfigAbstract levelToLoad) {
        The.nextLevel = levelToLoad;
        The.gameKind = GameKind.Editor;
        // Replaces The.progress with a fresh default save, so editor play does not run on the
        // player's campaign progress.
        The.progress = The.setup.CreateDefaultSave();
        LoadGame();
    }

    public void LoadRandomServerLevel(LevelConfigAbstract levelToLoad) {
        The.nextLevel = levelToLoad;
        The.gameKind = GameKind.RandomServerLevel;
        // As with the editor, a fresh default save stands in for campaign progress.
        The.progress = The.setup.CreateDefaultSave();
        LoadGame();
    }

    /// <summary>
    /// Undoes editor and server-level setup: campaign kind again, The.progress cleared before saves
    /// are reinitialised, then the menu.
    /// </summary>
    public void SetCampaignGameType() {
        The.gameKind = GameKind.Campaign;
        The.progress = null;
        OnlineSaves.Reinit();
        LoadMenu();
    }

    public void LoadMenu() {
        PreloadScreen.Load((int) Scenes.Menu, null, MainMenuUi.SetProgress);
    }

    public void LoadStarring() {
        PreloadScreen.Load((int)Scenes.Starring, null, MainMenuUi.SetProgress);
    }

    void LoadGame () {
        afterComixAction = null;
        // A non-negative result is used as a build index; a negative one means the level names its
        // scene by string instead.
        int scene = The.nextLevel.GetScene();
        if (scene >= 0) {
            PreloadScreen.Load(scene, null, MainMenuUi.SetProgress);
        } else {
            PreloadScreen.Load(The.nextLevel.GetSceneString(), null, MainMenuUi.SetProgress);
        }
    }

    public void LoadEditor() {
        // Unlike the other loads, this goes through LoadScene's own coroutine rather than
        // PreloadScreen.
        LoadScene(MainMenuUi.SetProgress, null, (int) Scenes.Editor);
    }

    public void LoadWorldMapScene() {
        // With no campaign given, the map opens at the highest campaign the player has unlocked.
        Campaign campaign = ProgressLogic.GetMaxUnlockedCampaign();
        LoadWorldMapScene(campaign);
    }

    public Campaign GetCurrentWorldmapCampaign() {
        // When no map has been loaded yet, the highest unlocked campaign is logged about, cached
        // and returned.
        if(currentWorldmapCampaign == Campaign.None)
        {
            Debug.LogWarning("currentWorldmapCampaign not found!");
            currentWorldmapCampaign = ProgressLogic.GetMaxUnlockedCampaign();
        }
        return currentWorldmapCampaign;
    }

    public void LoadWorldMapScene(Campaign campaign) {
        currentWorldmapCampaign = campaign;

        int worldMapScene = GlobalLogic.GetWorldMapScene(campaign);
        Debug.Log("Loading worldmap for campaign:" + campaign + ". Scene: " + worldMapScene);
        PreloadScreen.Load(worldMapScene, null, MainMenuUi.SetProgress);
    }

    public void LoadScene(System.Action<float> setProgress, string sceneName = null, int sceneIndex = -1) {
        // Progress is reset to 0 even when the call is rejected because another load is running.
        setProgress(0);
        if(!loading)
        {
            Integration.StartCoroutine(LoadSceneCoroutine(setProgress, sceneName, sceneIndex));
        } else {
            Debug.LogError("Already loading level " + sceneIndex);
        }
    }

    private IEnumerator LoadSceneCoroutine(System.Action<float> setProgress, string scene = null, int sceneIndex = -1) {
        loading = true;
        bool streaming = false;
        Debug.Log("Application.CanStreamedLevelBeLoaded(scene) = " + Application.CanStreamedLevelBeLoaded(scene));

        AsyncOperation async = null;
        // A scene name takes priority over sceneIndex when both are given.
        if(scene != null) {
            async = SceneManager.LoadSceneAsync(scene);
        } else {
            async = SceneManager.LoadSceneAsync(sceneIndex);
        }

        // If the load could not start, the flag is cleared so later loads are not blocked.
        if(async == null) {
            loading = false;
            yield break;
        }

        // While activation is held back, Unity stops progress at 0.9, which is why the loop waits
        // for 0.9 rather than 1.
        async.allowSceneActivation = false;
        while (async.progress < 0.9f) {
            float normalizedProgress = async.progress;
            if(streaming) {
                normalizedProgress = Mathf.Lerp(0.75f, 1f, normalizedProgress);
            }
            setProgress(normalizedProgress);
            yield return null;
        }
        // The flag is cleared before activation, so a new load may be requested while this scene
        // is still switching in.
        loading = false;

        Debug.Log(">>> Enable scene");
        async.allowSceneActivation = true;
        GlobalLogic.ResetPause();
        yield return async;
    }

    public void QuitGame() {
        // Editor mode reloads the editor, server levels return to campaign mode, dev mode shows a
        // loss popup and campaign play shows the world map popup.
        switch (The.gameKind)
        {
            case GameKind.Editor:
                LoadEditor();
                break;
            case GameKind.RandomServerLevel:
                SetCampaignGameType();
                break;
            case GameKind.Dev:
                // Restart replays the level; the other button opens the world map popup, scoped to
                // the current campaign when a level is known.
                SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.LifeBroken), "Level LOST", "Level Lost! (Popup shown only for DEV mode) ", "Restart", The.scenesLogic.Replay, "World map", () => {
                    if (The.levelAbstract == null){
                        WorldMapPopup.ShowPopup(The.scenesLogic.LoadMenu);
                    } else {
                        WorldMapPopup.ShowPopup(The.levelAbstract.Campaign, The.scenesLogic.LoadMenu);
                    }

                });
                break;
            default:
                // From the menu there is nothing to quit to, so only a warning is logged.
                if (SceneManager.GetActiveScene().buildIndex != (int) Scenes.Menu)
                {
                    if (The.levelAbstract == null)
                    {
                        WorldMapPopup.ShowPopup(The.scenesLogic.LoadMenu);
                    }
                    else
                    {
                        WorldMapPopup.ShowPopup(The.levelAbstract.Campaign, The.scenesLogic.LoadMenu);
                    }
                    
                }
                else
                {
                    Debug.LogWarning("Quitting from main menu!?");
                }
                break;
        }
    }

    public void LoadMapOrGame() {
        var nextUnlockedLevel = ProgressLogic.GetNextUnlockedLevel();
        // Starts the next unlocked level directly when progress allows skipping the map; otherwise
        // the highest campaign is started.
        if (ProgressLogic.CanSkipMap(nextUnlockedLevel) && nextUnlockedLevel != null)
        {
            LoadLevel(nextUnlockedLevel);
        }
        else
        {
            ProgressLogic.StartMaxCampaign();
        }
    }

    public void LoadWorldMapSceneOrMenu () {
        // An existing world map popup sends the player to the menu; otherwise the popup is shown
        // and the highest unlocked campaign's map loaded.
        if (WorldMapPopup.PopupExists()) {
            LoadMenu();
        } else {
        WorldMapPopup.ShowPopup();
            LoadWorldMapScene();
        }
    }

    public void Replay() {
        bool showStartPopup = true;

        // Editor and server levels reload The.nextLevel directly; dev and campaign play go back
        // through the difficulty popup with the start popup on.
        switch (The.gameKind) {
            case GameKind.Editor:
            case GameKind.RandomServerLevel:
                LoadLevel(The.nextLevel);
                break;
            case GameKind.Dev:
                // Dev mode prefers DevLevel and falls back to the current level, logging an error.
                var levelToLoad = The.gameLogicAbstract.DevLevel;
                if (levelToLoad == null)
                {
                    Debug.LogError("DevLevel is null - using The.Level instead!");
                    levelToLoad = The.levelAbstract;
                }
                GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.ConvertLevelConfig(levelToLoad), showStartPopup);
                break;
            default:
                GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.ConvertLevelConfig(The.levelAbstract), showStartPopup);
                break;
        }
    }

    public void NextLevel() {
        bool showStartPopup = true;
        // Editor returns to the editor, server play picks another random level with the current
        // checked flag, and campaign play moves to the next level or to the world map when none is
        // found.
        switch (The.gameKind) {
        case GameKind.Editor:
            LoadEditor();
            break;
        case GameKind.RandomServerLevel:
            ServerLevels.PlayRandomLevel(ServerLevels.currentLevelIsChecked);
            break;
        default:
            var nextCampaignLevelIndex = CampaignLevelIndex.GetNextLevelConfig(The.levelAbstract);
            if (nextCampaignLevelIndex != null) {
                GuiBase.TryShowDifficultySelectorPopup(nextCampaignLevelIndex, showStartPopup);
            } else {
                Debug.LogWarning("NULL campaignLevelIndex @ ScenesLogic.NextLevel()");
                LoadWorldMapScene();
            }
            break;
        }
    }

    public void PrevLevel (){
        bool showStartPopup = true;
        // Mirrors NextLevel, stepping to the preceding campaign level instead.
        switch (The.gameKind) {
            case GameKind.Editor:
                LoadEditor();
                break;
            case GameKind.RandomServerLevel:
                ServerLevels.PlayRandomLevel(ServerLevels.currentLevelIsChecked);
                break;
            default:
                var prevCampaignLevelIndex = CampaignLevelIndex.GetPrevLevelConfig(The.levelAbstract);
                if(prevCampaignLevelIndex != null) {
                    GuiBase.TryShowDifficultySelectorPopup(prevCampaignLevelIndex, showStartPopup);
                } else {
                    Debug.LogWarning("NULL campaignLevelIndex @ ScenesLogic.PrevLevel()");
                    LoadWorldMapScene();
                }
                break;
        }
    }

    public void LoadUnCheckedLevelButton() {
        // Unchecked server levels need a confirmation before loading; checked ones load at once.
        ConfirmPopup.ShowPopup(Localization.Get("CheckLevelWarning"), Localization.Get("CheckLevelWarningButton"), () => ServerLevels.PlayRandomLevel(false));
    }

    public void LoadCheckedLevelButton() {
        ServerLevels.PlayRandomLevel(true);
    }

    public void LoadEditorButton() {
        LoadEditor();
    }
        
    public void LoadIncompletedLevel() {
        // Offers the lowest unlocked level with an incomplete mission, without the start popup.
        CampaignLevelIndex minIncompleteMissionUnlockedLevel = ProgressLogic.GetMinIncompleteUnlockedLevelAndCampaign();

        Debug.LogError("Should be last incompleted level with les than 3 stars:");
        Debug.Log(minIncompleteMissionUnlockedLevel);

        GuiBase.TryShowDifficultySelectorPopup(minIncompleteMissionUnlockedLevel, false);
    }

    public void LoadNextUnlockedLevel() {
        // After completion, leftover incomplete levels are offered first and the completion popup
        // only when none remain; before that, the highest unlocked level is offered.
        if(ProgressLogic.IsGameCompleted())
        {
            CampaignLevelIndex nextLevelAndCampaignToComplete = ProgressLogic.GetMinIncompleteUnlockedLevelAndCampaign();
            if(nextLevelAndCampaignToComplete != null)
            {
                GuiBase.TryShowDifficultySelectorPopup(nextLevelAndCampaignToComplete, false);
            }
            else
            {
                CompletedGamePopup.ShowPopup();
            }

        }
        else 
        {
            CampaignLevelIndex nextLevelAndCampaign = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
            GuiBase.TryShowDifficultySelectorPopup(nextLevelAndCampaign, false);
        }
    }

    public bool CanLoadEditor() {
        // True only when the editor scene can be loaded from the build.
        return Application.CanStreamedLevelBeLoaded((int) Scenes.Editor);
    }

    #region Scenes    
    public bool IsSceneLoaded(Scenes scene) {
        // Compares the active build index with the Scenes value, so that enum's values must match
        // build indices.
        return SceneManager.GetActiveScene().buildIndex == (int) scene;
    }

    public bool IsGameScene() {
        return IsSceneLoaded(Scenes.Game);
    }

    public virtual bool IsWorldMapScene() {
        return IsSceneLoaded(Scenes.WorldMap);
    }

    public bool IsMainMenuScene() {
        return IsSceneLoaded(Scenes.Menu);
    }
    #endregion
}
