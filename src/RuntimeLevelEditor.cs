/*
 * Runs an IMGUI level editor. Start switches the game to editor mode, silences integration
 * callbacks, reads saved levels and reopens a playtested level for editing. OnGUI draws a one-row
 * mode menu, fires side effects when the mode changes, and then draws the panel for the current
 * mode. Levels persist in PlayerPrefs as JSON under Level{i} keys counted by LevelCount, and
 * static fields keep the loaded set and the playtested level across scene reloads.
 */
using System;
using System.Collections.Generic;
using GameLogicBase;
using UnityEngine;

/// <summary>
/// Order is significant: UpdateTexts builds button labels in this order and OnGUI casts the
/// selected grid index straight back to this enum, so reordering or inserting values changes which
/// button opens which mode.
/// </summary>
public enum LevelEditorMenu
{
    Help,
    Create,
    Load,
    Edit,
    Publish,
    Play,
    Quit
}

public class RuntimeLevelEditor : MonoBehaviour
{
    public GUISkin skin;

    private int numberOfColumns = 9;
    private int numberOfRows = 9;
    private string author = string.Empty;
    private string authorEmail = string.Empty;
    private string description = string.Empty;

    private static string[] menuNames;

    private LevelEditorMenu currentMode;

    private Vector2 loadScroll;

    private GUIStyle wordWrap;

    private LevelConfigAbstract level;

    /// <summary>
    /// Static so it survives the scene change into a playtest; Start reads it to reopen that level
    /// in Edit mode.
    /// </summary>
    private static LevelConfigAbstract prevLevel;

    /// <summary>
    /// Maps each level object to its PlayerPrefs slot index; Save appends unknown levels at index
    /// Count.
    /// </summary>
    private static Dictionary<LevelConfigAbstract, int> levelSlot = new Dictionary<LevelConfigAbstract, int>();
    /// <summary>
    /// Keyed by FullName and static, so LoadLevels reads PlayerPrefs only once per run and later
    /// calls reuse this dictionary.
    /// </summary>
    private static Dictionary<String, LevelConfigAbstract> loadedLevels;

    private void Start()
    {
        The.gameKind = GameKind.Editor;
        The.editorGui = The.editorGui ?? new LevelEditorGui();
        ServerLevels.error = string.Empty;
        IntegrationCallbacks.OnProgressReady = () => { };
        IntegrationCallbacks.OnLoginFailed = s => { };
        IntegrationCallbacks.OnConnectionFailed = s => { };
        IntegrationCallbacks.OnLoadFromBackup = () => { };
        IntegrationCallbacks.OnFriendsReceived = () => { };
        IntegrationCallbacks.OnPaymentSystemInit = () => { };
        Integration.Init();
        currentMode = LevelEditorMenu.Help;
        LoadLevels();
        // When coming back from a playtest, the level stored by Play is restored and the editor
        // opens straight in Edit mode.
        if (prevLevel != null)
        {
            level = prevLevel;
            currentMode = LevelEditorMenu.Edit;
        }
        else if (level != null)
        {
            currentMode = LevelEditorMenu.Edit;
        }
        UpdateTexts();
    }

    private void UpdateTexts()
    {
        var keys = new List<string>();

        foreach (LevelEditorMenu value in Enum.GetValues(typeof (LevelEditorMenu)))
        {
            // This breaks rather than skips, so with no level every mode from Edit onward (Edit,
            // Publish, Play and Quit) is left out and only Help, Create and Load appear.
            if (level == null && value==LevelEditorMenu.Edit)
            {
                break;
            }
            string key = string.Format("Editor{0}", value);
            keys.Add(Localization.Get(key));
        }
        menuNames = keys.ToArray();
    }

    private void OnGUI()
    {
        GUI.skin = skin;
        if (wordWrap == null)
        {
            wordWrap = new GUIStyle(GUI.skin.label);
            wordWrap.wordWrap = true;
        }

        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();

        LevelEditorMenu lastMode = currentMode;
        currentMode = (LevelEditorMenu) GUILayout.SelectionGrid((int) currentMode, menuNames, menuNames.Length);

        // Each transition check compares with lastMode, so its action fires once on entering or
        // leaving a mode, not on every repaint.
        if (lastMode != currentMode && currentMode == LevelEditorMenu.Load)
        {
            Utils.SetFullscreen(true);
            LoadLevels();
        }

        if (lastMode != currentMode && lastMode == LevelEditorMenu.Publish)
        {
			ServerLevels.error = string.Empty;
        }
        
        if (lastMode != currentMode && currentMode == LevelEditorMenu.Quit)
        {
            The.scenesLogic.SetCampaignGameType();
        }

        if (lastMode != currentMode && currentMode == LevelEditorMenu.Play && level != null)
        {
            Play(level);
        }

        GUILayout.FlexibleSpace();

        GUILayout.EndHorizontal();

        switch (currentMode)
        {
            case LevelEditorMenu.Help:
                Help();
                break;
            case LevelEditorMenu.Create:
                CreateMenu();
                break;
            case LevelEditorMenu.Load:
                LoadMenu();
                break;
            case LevelEditorMenu.Publish:
                PublishMenu();
                break;
            case LevelEditorMenu.Quit:
                break;
            case LevelEditorMenu.Edit:
                if (level != null)
                {
                    The.editorGui.DrawEditor(new Vector2(Screen.width,Screen.height), GetTexture2D, GamePrefabs.instance, () => { Save(level); }, 100, skin);
                }
                break;
        }

        GUILayout.EndVertical();
    }

    private void LoadLevels()
    {
        if (loadedLevels != null)
        {
            return;
        }
        loadedLevels = new Dictionary<string, LevelConfigAbstract>();

        levelSlot = new Dictionary<LevelConfigAbstract, int>();
        // GetInt gives 0 when the key is absent, so a first run loads nothing; with a count of 3
        // the keys read are Level0, Level1 and Level2.
        int length = PlayerPrefs.GetInt("LevelCount");
        for (int i = 0; i < length; i++)
        {
            string key = GetLevelKey(i);
            string json = PlayerPrefs.GetString(key);
            LevelConfigAbstract l = AddLoadedLevel(json);
            if (l != null)
            {
                levelSlot.Add(l, i);
            }
            else
            {
                // A level whose id could not be made unique gets no slot entry and is left out of
                // loadedLevels.
                Debug.LogError("Level is null");
            }
        }
    }

    private static String GetLevelKey(int i)
    {
        return string.Format("Level{0}", i);
    }


    private void Save(LevelConfigAbstract level)
    {
        // BeforeSave runs before Serialize so its changes are in the stored JSON.
        level.BeforeSave();
        string json = level.Serialize();

        int index;
        // A level seen for the first time takes the next slot: with 3 slots it gets index 3 and
        // key Level3, and LevelCount becomes 4. A known level overwrites its own key.
        if (!levelSlot.TryGetValue(level, out index))
        {
            index = levelSlot.Count;
            levelSlot[level] = index;
            PlayerPrefs.SetInt("LevelCount", levelSlot.Count);
        }
        string key = GetLevelKey(index);
        PlayerPrefs.SetString(key, json);
        PlayerPrefs.Save();
    }

    private LevelConfigAbstract AddLoadedLevel(String json)
    {
        LevelConfigAbstract l = GlobalLogic.CreateLevelFromJson(json);
        if (l == null)
            return null;

        // Keeps assigning random uids while FullName is already taken; the counter check follows
        // each reassignment, so the 102nd reassignment ends the loop and returns null.
        var uidTryCount = 0;
        while (loadedLevels.ContainsKey(l.FullName))
        {
            l.AssignRandomUid();
            if (uidTryCount++ > 100)
            {
                Debug.LogError("Cannot assign unique id for level " + l.FullName);
                return null;
            }
        }
        loadedLevels.Add(l.FullName, l);
        return l;
    }


    private void LoadMenu()
    {
        loadScroll = GUILayout.BeginScrollView(loadScroll);
        if (loadedLevels.Count > 0)
        {
            foreach (var pair in loadedLevels)
            {
                if (GUILayout.Button(pair.Key))
                {
                    LoadLevel(pair.Value);
                }
            }
        }
        else
        {
            GUILayout.Label(Localization.Get("EditorNoLevels"));
        }
        GUILayout.EndScrollView();
    }

    private void LoadLevel(LevelConfigAbstract l)
    {
        level = l;
        level.CheckAndFix();
        OnLevelLoaded();
        UpdateTexts();
    }


    private void CreateMenu()
    {
        The.editorGui.StringField("LevelAuthor", ref author, x => { return Utils.LimitLength(x, LevelConfigAbstract.AuthorMaxLength); });
        The.editorGui.StringField("LevelAuthorEmail", ref authorEmail, x => { return Utils.LimitLength(x, LevelConfigAbstract.AuthorEmailMaxLength); });
        The.editorGui.StringField("LevelDescription", ref description, x => { return Utils.LimitLength(x, LevelConfigAbstract.DescriptionMaxLength); });
        // Clamping keeps both sizes in 1..9, so typing 12 stores 9 and typing 0 stores 1.
        The.editorGui.IntField("EditorNumberOfColumns", ref numberOfColumns, x => Mathf.Clamp(x, 1, 9), true);
        The.editorGui.IntField("EditorNumberOfRows", ref numberOfRows, x => Mathf.Clamp(x, 1, 9), true);

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        if (GUILayout.Button(Localization.Get("LevelCreateButton")))
        {
            // A new level always starts as index 1 of FirstCampaign with a fresh random uid. It is
            // registered under its FullName and then saved, so it takes a new PlayerPrefs slot.
            level = The.editorGui.CreateNewLevel(numberOfColumns, numberOfRows);
            level.author = author;
            level.authorEmail = authorEmail;
            level.description = description;
            level.AssignRandomUid();
            level.Campaign = Campaign.FirstCampaign;
            level.Index = 1;
            level.CheckAndFix();
            loadedLevels.Add(level.FullName, level);
            Save(level);
            OnLevelLoaded();
            UpdateTexts();
            Utils.SetFullscreen(true);
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// DontDestroyOnLoad keeps the level's GameObject alive through scene loads, such as going into
    /// a playtest and coming back.
    /// </summary>
    private void OnLevelLoaded()
    {
        DontDestroyOnLoad(level.gameObject);
        currentMode = LevelEditorMenu.Edit;
        The.editorGui.OnLevelChanged(level);
    }

    private static void Play(LevelConfigAbstract level)
    {
        prevLevel = level;
        DontDestroyOnLoad(level.gameObject);
        The.scenesLogic.LoadEditorLevel(level);
    }


    /// <summary>
    /// Makes a standalone texture from a prefab's sprite for the editor GUI; returns null when no
    /// SpriteRenderer is found or copying throws.
    /// </summary>
    private Texture2D GetTexture2D(GameObject prefab)
    {
        GameObject instance = null;
        try
        {
            var spriteRenderer = prefab.GetComponent<SpriteRenderer>();
            // When the root has no SpriteRenderer, a temporary instance is made so its children
            // can be searched, and the finally block destroys it on every path.
            if (spriteRenderer == null)
            {
                instance = Instantiate(prefab);
                spriteRenderer = instance.GetComponentInChildren<SpriteRenderer>();
            }

            if (spriteRenderer == null)
            {
                return null;
            }

            var s = spriteRenderer.sprite;
            // Size comes from the sprite's rect, rounded, so 63.6 becomes 64, and the pixels are
            // read from textureRect's position within the source texture.
            int width = Mathf.RoundToInt(s.rect.width);
            int height = Mathf.RoundToInt(s.rect.height);
            var t = new Texture2D(width, height);
            Color[] col = s.texture.GetPixels((int)s.textureRect.x, (int)s.textureRect.y, width, height);
            t.SetPixels(col);
            t.Apply();
            return t;
        }
        catch (Exception e)
        {
            Debug.LogError(prefab.name + " " + e);
            return null;
        }
        finally
        {
            if (instance != null)
            {
                DestroyImmediate(instance);
            }
        }
    }

    private void PublishMenu()
    {
        GUILayout.BeginVertical();

        int l;
        // TryParse leaves l at 0 when the localized count is missing or not a number, so no
        // paragraphs are drawn.
        int.TryParse(Localization.Get("EditorPublishTextNum"), out l);
        for (int i = 0; i < l; i++)
        {
            GUILayout.Label(Localization.Get(string.Format("EditorPublishText{0}", i)), wordWrap);
        }

        if (ServerLevels.sending)
        {
            GUILayout.Label(Localization.Get("EditorPublishing"));
        }
        else
        {
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if (GUILayout.Button(Localization.Get("EditorPublishButton")))
            {
                ServerLevels.Publish(level);
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.Label(ServerLevels.error, wordWrap);
        }

        GUILayout.EndVertical();
    }


    private void Help()
    {
        GUILayout.BeginVertical();
        int l;
        int.TryParse(Localization.Get("EditorHelpTextNum"), out l);
        for (int i = 0; i < l; i++)
        {
            GUILayout.Label(Localization.Get(string.Format("EditorHelpText{0}", i)), wordWrap);
        }

        GUILayout.BeginHorizontal();
        if (GUILayout.Button(Localization.Get("EditorHelpLink")))
        {
            Utils.OpenURL("http://forum.example/viewtopic.php?f=4&t=45");
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }
}
