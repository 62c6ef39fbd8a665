/*
 * Provides an abstract immediate-mode level editor that draws a header (main buttons, scale,
 * mark-changed, mode selector) and then either an options form or subclass-drawn cell editing,
 * redrawn on every GUI pass. Subclasses supply the allowed modes, the current section, brushes,
 * column counts and the cell editing itself, while this class supplies palettes, section shifting,
 * cell lookup, item placement and typed input fields. DrawEditor stores the save callback and the
 * prefab and texture sources on each call, and later edits rely on them, so GetTexture yields
 * nothing until prefabs are set. Textures are cached in a static string-keyed dictionary shared by
 * every editor instance, and the current section's offsetX and offsetY map view coordinates onto
 * its stored rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class EditorGui
{
    protected EditorGui()
    {
        // This calls the abstract GetAllowedEditorModes, which runs before the derived constructor
        // body, so an override can only rely on state set by field initializers.
        this.UpdateTexts();
    }

    /// <summary>
    /// Multiplier changed by the Scale buttons; each press of Scale+ multiplies it by 1.1, so 1
    /// becomes 1.1 and then 1.21, and Scale- divides by the same factor.
    /// </summary>
    protected float cellScale = 1;

    protected LevelEditorMode currentMode;


    protected int tutorialStep = 0;

    protected abstract Section currentSection { get; }



    protected Vector2 scrollPosition;
    protected Vector2 scrollPositionPalette;

    private bool devMode;

    /// <summary>
    /// Static, so the cache is shared by all editor instances and by ReloadTextures on any of them.
    /// </summary>
    static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    private string[] menuNames;
    protected string[] tutorialNames;


    /// <summary>
    /// The three win fields are parallel: winConditionTexts[i] labels the grid cell whose condition
    /// is enumToWin[i], and winToEnum is its inverse.
    /// </summary>
    private string[] winConditionTexts;
    private Dictionary<int, WinCondition> enumToWin;
    private Dictionary<WinCondition, int> winToEnum;
    
    private Dictionary<int, LevelEditorMode> enumToMode;
    private Dictionary<LevelEditorMode, int> modeToEnum;

    protected ColorKind currentBrushColor;

    /// <summary>
    /// Labels for the checkpoint palette, built lazily by FillCheckpointBrushes the first time
    /// DrawCheckpointPallete runs while it is still null.
    /// </summary>
    protected GUIContent[] checkpointBrushes;

    /// <summary>
    /// Builds grid labels with two-way index maps so SelectionGrid positions can be turned into
    /// enum values and back.
    /// </summary>
    void UpdateTexts()
    {
        var options = new List<string>();
        enumToMode = new Dictionary<int, LevelEditorMode>();
        modeToEnum = new Dictionary<LevelEditorMode, int>();
        int i = 0;
        // The grid index is the position in the subclass's list, so a list of two modes maps 0 to
        // the first and 1 to the second.
        foreach (LevelEditorMode x in GetAllowedEditorModes())
        {
            options.Add(x.ToString());
            enumToMode[i] = x;
            modeToEnum[x] = i;
            i++;
        }
        menuNames = options.ToArray();

        var texts = new List<string>();
        enumToWin = new Dictionary<int, WinCondition>();
        winToEnum = new Dictionary<WinCondition, int>();
        i = 0;
        foreach (WinCondition w in Enum.GetValues(typeof(WinCondition)))
        {
            // Default is skipped, so grid indexes count only the remaining conditions and are not
            // the enum's numeric values.
            if (w != WinCondition.Default)
            {
                string key = string.Format("Win{0}", w);
                texts.Add(Localization.Get(key));
                enumToWin[i] = w;
                winToEnum[w] = i;
                i++;
            }
        }
        winConditionTexts = texts.ToArray();
    }

    protected BrushKind currentBrush;
    protected int selectedBrush;

    protected GUIContent[] brushes;


    protected List<BrushKind> brushKinds;
    protected List<ItemKind> brushCandies;
    protected List<ColorKind> brushColors;
    protected ItemKind currentBrushCandy;

    /// <summary>
    /// The four lists touched here must stay index-aligned, because DrawPalette reads brushKinds,
    /// brushColors and brushCandies at the same selectedBrush index; the three kind lists must be
    /// allocated before this is called.
    /// </summary>
    protected void AddBrush(List<GUIContent> brushList, GameObject prefab, BrushKind brush, ItemKind candy = 0, ColorKind color = 0, bool removeNull = false)
    {
        // The cache key combines brush, candy and color, so each combination is looked up and
        // rendered once.
        Texture2D texture = GetTexture(() => { return prefab; }, string.Format("{0}x{1}x{2}", brush, candy, color));
        // With removeNull a brush without a texture is left out of every list; otherwise it is
        // kept with a text label.
        if (texture == null && removeNull)
            return;
        // Chooses the localization key for a text label: the candy name for candy brushes, the
        // candy value read as a CellKind for jelly brushes, otherwise the brush name.
        string t = brush == BrushKind.Candy ? candy.ToString() : (brush == BrushKind.Jelly ? ((CellKind)candy).ToString() : brush.ToString());
        GUIContent content = texture == null ? new GUIContent(Localization.Get(t)) : new GUIContent(texture);
        brushList.Add(content);
        brushKinds.Add(brush);
        brushColors.Add(color);
        brushCandies.Add(candy);
    }

    /// <summary>
    /// Same as the prefab overload, but the texture is passed in directly and a text label always
    /// uses the brush name.
    /// </summary>
    protected void AddBrush(List<GUIContent> brushList, Texture2D texture, BrushKind brush, ItemKind candy = 0, ColorKind color = 0, bool removeNull = false)
    {
        if (texture == null && removeNull)
            return;
        GUIContent content = texture == null ? new GUIContent(Localization.Get(brush.ToString())) : new GUIContent(texture);
        brushList.Add(content);
        brushKinds.Add(brush);
        brushColors.Add(color);
        brushCandies.Add(candy);
    }

    protected int selectedCheckpointBrush;

    Func<GameObject, Texture2D> getTexture2D;

    public LevelConfigAbstract level;

    protected GamePrefabs prefabs;

    /// <summary>
    /// Both values must be set before GetTexture can render prefabs; DrawEditor calls this on every
    /// pass.
    /// </summary>
    public void SetPrefabsAndTextures(GamePrefabs gamePrefabs, Func<GameObject, Texture2D> func)
    {
        getTexture2D = func;
        prefabs = gamePrefabs;
    }

    protected Action save;

    /// <summary>
    /// The save callback and prefab sources passed here are stored and used by every edit made
    /// during this and later passes.
    /// </summary>
    public void DrawEditor(Vector2 rectSize, Func<GameObject, Texture2D> getTexture2D, GamePrefabs prefabs, Action save, int addHeight, GUISkin skin)
    {
        SetPrefabsAndTextures(prefabs, getTexture2D);
        this.save = save;
        // heightUp accumulates the header height passed to EditCells: 50 plus addHeight, 30 more
        // in Tutorial mode, plus whatever DrawCustomHeader returns.
        int heightUp = addHeight + 50;
        GUILayout.BeginVertical();

        //Строчка 1
        GUILayout.Label(level.FullName);

        GUILayout.BeginHorizontal();
        this.DrawMainButtons();
        if (GUILayout.Button(Localization.Get("Scale+")))
            this.cellScale = this.cellScale * 1.1f;
        if (GUILayout.Button(Localization.Get("Scale-")))
            this.cellScale = this.cellScale / 1.1f;
        if (GUILayout.Button(Localization.Get("Mark changed")))
            MarkAsChanged();

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        int i;
        // An unknown mode leaves i at 0, so the first allowed mode is shown selected.
        modeToEnum.TryGetValue(currentMode, out i);
        i = GUILayout.SelectionGrid(i, menuNames, menuNames.Length);
        // If the grid index has no mode, TryGetValue sets currentMode to the enum's default value.
        enumToMode.TryGetValue(i, out currentMode);

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        if (currentMode == LevelEditorMode.Tutorial)
        {
            heightUp += 30;
            this.DrawTutorialHeader();
        }
        // Subclasses return the pixel height they drew so the cell area starts below it.
        heightUp += DrawCustomHeader();

        GUILayout.EndVertical();

        switch (currentMode)
        {
            case LevelEditorMode.Options:
				EditOptions();
                break;
            default:
                {
                    // The skin is only applied for cell editing; the options form keeps the skin
                    // already in effect.
                    GUI.skin = skin;
                    EditCells(rectSize, heightUp);
                    break;
                }
        }
    }

    protected virtual int DrawCustomHeader()
    {
        return 0;
    }

    /// <summary>
    /// Lets the level prepare its data through BeforeSave before the save callback runs.
    /// </summary>
    void MarkAsChanged()
    {
        level.BeforeSave();
        save();
    }

    protected virtual void OnPlayCustom(GameLogicAbstract gl)
    {
    }

    /// <summary>
    /// Draws the level's metadata form inside a scroll view; each field saves through the stored
    /// callback as it changes.
    /// </summary>
    void EditOptions()
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        GUILayout.BeginVertical();
        // The lambdas cut the typed text to the level's maximum lengths before it is stored.
        StringField("LevelAuthor", ref level.author, x =>
            {
                return Utils.LimitLength(x, LevelConfigAbstract.AuthorMaxLength);
            });
        StringField("LevelAuthorEmail", ref level.authorEmail, x =>
            {
                return Utils.LimitLength(x, LevelConfigAbstract.AuthorEmailMaxLength);
            });
        StringField("LevelDescription", ref level.description, x =>
            {
                return Utils.LimitLength(x, LevelConfigAbstract.DescriptionMaxLength);
            });
        IntField("EditorMoveLimit", ref level.MoveLimit);
        IntField("EditorTimeLimit", ref level.TimeLimit);
        EditOptionCustom();

        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Get("EditorWinCondition"));
        int current;
        // A condition missing from the map, such as Default, leaves current at 0, so the first
        // non-Default condition shows selected; it then differs from the level's value and is
        // stored and saved on that pass.
        winToEnum.TryGetValue(level.WinCondition, out current);
        // Win conditions are laid out three per row.
        current = GUILayout.SelectionGrid(current, winConditionTexts, 3);
        WinCondition condition;
        enumToWin.TryGetValue(current, out condition);
        if (condition != level.WinCondition)
        {
            level.WinCondition = condition;
            save();
        }
        GUILayout.EndHorizontal();

        EditOptionsPostCustom();
        GUILayout.EndVertical();
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Builds the brush list on first use, then draws it as a scrolling grid at the right edge and
    /// copies the chosen brush's kind, color and candy into the current brush fields.
    /// </summary>
    protected virtual void DrawPalette(int cellSize, int paletteWidth, int brushPerRow, Vector2 rectSize)
    {
        if (brushes == null)
        {
            this.FillBrushes();
        }
        if (brushes != null)
        {
            int width = cellSize * brushPerRow;

            // Content height is the number of grid rows times cellSize, with rows rounded up: 7
            // brushes at 3 per row give (7 + 2) / 3 = 3 rows.
            Rect r = new Rect(rectSize.x - width, 0, width, (brushes.Length + brushPerRow - 1) / brushPerRow * cellSize);
            // The visible area is paletteWidth wide at the right edge while the content is
            // cellSize * brushPerRow wide, so the scroll view scrolls when the grid is taller than
            // rectSize.y.
            scrollPositionPalette = GUI.BeginScrollView(new Rect(rectSize.x - paletteWidth, 0, paletteWidth, rectSize.y), scrollPositionPalette, r, false, false);

            this.selectedBrush = GUI.SelectionGrid(r, selectedBrush, brushes, brushPerRow);
            this.currentBrush = brushKinds[selectedBrush];
            this.currentBrushColor = brushColors[selectedBrush];
            this.currentBrushCandy = brushCandies[selectedBrush];
            GUI.EndScrollView();
        }
    }
    /// <summary>
    /// Works like DrawPalette for checkpoint brushes, keeping only the selected index and sharing
    /// the same palette scroll position.
    /// </summary>
    protected void DrawCheckpointPallete(int cellSize, int paletteWidth, int brushPerRow, Vector2 rectSize)
    {
        if (checkpointBrushes == null) {
            FillCheckpointBrushes();
        }
        if (checkpointBrushes != null)
        {
            int width = cellSize * brushPerRow;

            Rect r = new Rect(rectSize.x - width, 0, width, (checkpointBrushes.Length + brushPerRow - 1) / brushPerRow * cellSize);
            scrollPositionPalette = GUI.BeginScrollView(new Rect(rectSize.x - paletteWidth, 0, paletteWidth, rectSize.y), scrollPositionPalette, r, false, false);

            this.selectedCheckpointBrush = GUI.SelectionGrid(r, selectedCheckpointBrush, checkpointBrushes, brushPerRow);
            GUI.EndScrollView();
        }
    }

    protected virtual void FillCheckpointBrushes()
    {
    }


    /// <summary>
    /// Places four 32-pixel arrow buttons right of the widest possible row: left at column
    /// MaxNumberOfColumns + 3, right at + 4, and up and down between them at + 3.5, at heights 0.75
    /// and 1.75 cell sizes; each shift is saved immediately.
    /// </summary>
    protected void ShiftButtons(int cellSize)
    {
        if (GUI.Button(new Rect((MaxNumberOfColumns + 4) * cellSize, cellSize * 1.25f, 32, 32), "→"))
        {
            ShiftRight();
            save();
        }
        if (GUI.Button(new Rect((MaxNumberOfColumns + 3) * cellSize, cellSize * 1.25f, 32, 32), "←"))
        {
            ShiftLeft();
            save();
        }
        if (GUI.Button(new Rect((MaxNumberOfColumns + 3.5f) * cellSize, cellSize * 0.75f, 32, 32), "↑"))
        {
            ShiftUp();
            save();
        }
        if (GUI.Button(new Rect((MaxNumberOfColumns + 3.5f) * cellSize, cellSize * 1.75f, 32, 32), "↓"))
        {
            ShiftDown();
            save();
        }
    }

    private Vector2 scrollPositionModes;




    protected abstract List<LevelEditorMode> GetAllowedEditorModes();

    protected abstract void EditCells(Vector2 rectSize, int headerSize);

    protected abstract void DrawMainButtons();

    protected abstract void DrawTutorialHeader();

    protected abstract void EditOptionsPostCustom();

    protected abstract void EditOptionCustom();

    protected abstract bool HasColor(ItemKind kind);

    public abstract List<ItemKind> GetAllowedItemKindsForTarget();

    protected abstract void FillBrushes();

    public abstract LevelConfigAbstract CreateNewLevel(int numberOfColumns, int numberOfRows);

    /// <summary>
    /// Moves the visible window one column left over stored data when there is room, and otherwise
    /// prepends a default cell to every row; either way the content appears one column further
    /// right.
    /// </summary>
    public void ShiftRight()
    {
        if (currentSection.offsetX > 0)
            currentSection.offsetX--;
        else
        {
            foreach (Row row in currentSection.rows)
            {
                row.cells.Insert(0, LevelConfigBoard.GetDefaultCell());
            }
        }
    }

    /// <summary>
    /// Moves the visible window one column right and appends one default cell to every row when row
    /// 0 no longer extends past the window: with 9 visible columns, offsetX 3 and 12 stored cells,
    /// 9 + 3 &gt;= 12, so every row grows to 13.
    /// </summary>
    public void ShiftLeft()
    {
        currentSection.offsetX++;
        // Only row 0 is tested, so the section must have at least one row.
        if (GetNumberOfColumnsForRow(0) + currentSection.offsetX >= currentSection.rows[0].cells.Count)
        {
            foreach (Row row in currentSection.rows)
            {
                row.cells.Add(LevelConfigBoard.GetDefaultCell());
            }
        }
    }

    protected abstract bool FixedHeight();

    protected abstract int GetNumberOfColumnsForRow(int i);

    public abstract int MaxNumberOfColumns { get; }

    /// <summary>
    /// Moves the window up over stored rows when offsetY is positive, and otherwise inserts an
    /// empty row at the top; the loop below then fills short rows.
    /// </summary>
    public void ShiftDown()
    {
        if (currentSection.offsetY > 0)
        {
            currentSection.offsetY--;
        }
        else
        {
            Row row = new Row() { cells = new List<CellConfig>() };
            currentSection.rows.Insert(0, row);
        }
        // Pads each row from offsetY down to at least its visible column count plus offsetX cells,
        // which also fills a newly inserted empty row.
        for (int dy = currentSection.offsetY; dy < currentSection.rows.Count; dy++)
        {
            while (currentSection.rows[dy].cells.Count < GetNumberOfColumnsForRow(dy) + currentSection.offsetX)
            {
                currentSection.rows[dy].cells.Add(LevelConfigBoard.GetDefaultCell());
            }
        }
    }

    /// <summary>
    /// Moves the window one row down, adding empty rows at the bottom for fixed-height sections
    /// until stored rows extend past the window: with offsetY 1, 9 visible rows and 10 stored rows,
    /// 1 + 9 &gt;= 10 adds one row, giving 11.
    /// </summary>
    public void ShiftUp()
    {
        currentSection.offsetY++;
        while (FixedHeight() && currentSection.offsetY + currentSection.numberOfRows >= currentSection.rows.Count)
        {
            Row row = new Row() { cells = new List<CellConfig>() };
            currentSection.rows.Add(row);
        }

        // Rows added above start empty, so this padding gives them default cells up to the visible
        // width plus offsetX.
        for (int dy = currentSection.offsetY; dy < currentSection.rows.Count; dy++)
        {
            while (currentSection.rows[dy].cells.Count < GetNumberOfColumnsForRow(dy) + currentSection.offsetX)
            {
                currentSection.rows[dy].cells.Add(LevelConfigBoard.GetDefaultCell());
            }
        }
    }

    /// <summary>
    /// row is relative to the visible window; only empty or Normal cells are changed, so special
    /// items keep their place.
    /// </summary>
    public void RandomizeRow(int row, int numberOfColours)
    {
        foreach (var x in currentSection.rows[row + currentSection.offsetY].cells)
        {
            if (x.startItem == ItemKind.Null || x.startItem == ItemKind.Normal)
            {
                x.startItem = ItemKind.Normal;
                // Random.Range with integers excludes the upper bound, so with numberOfColours 4
                // the color value is 1 to 4 and never 0.
                x.startColor = (ColorKind)UnityEngine.Random.Range(1, numberOfColours + 1);
            }
        }
    }
    /// <summary>
    /// i is a visible row index, shifted by offsetY to reach the stored row.
    /// </summary>
    public void ClearRow(int i)
    {
        foreach (var x in currentSection.rows[i + currentSection.offsetY].cells)
        {
            x.Clear();
        }
    }


    public void SetDefaultRow(int i)
    {
        foreach (var x in currentSection.rows[i + currentSection.offsetY].cells)
        {
            x.SetDefault();
        }
    }

    /// <summary>
    /// Clears the shared static cache for all editors and forces this editor's palette to be
    /// rebuilt on the next DrawPalette.
    /// </summary>
    public void ReloadTextures()
    {
        this.brushes = null;
        textures.Clear();
    }

    /// <summary>
    /// Per-item-kind caches for the color picker: textures in grid order, color-to-index and
    /// index-to-color maps, and the array form that SelectionGrid takes.
    /// </summary>
    Dictionary<ItemKind, List<Texture>> countKindsColor = new Dictionary<ItemKind, List<Texture>>();

    Dictionary<ItemKind, Dictionary<ColorKind, int>> kindToIntColor = new Dictionary<ItemKind, Dictionary<ColorKind, int>>();
    Dictionary<ItemKind, Dictionary<int, ColorKind>> intToKindColor = new Dictionary<ItemKind, Dictionary<int, ColorKind>>();

    Dictionary<ItemKind, Texture[]> countKindsColorArray = new Dictionary<ItemKind, Texture[]>();

    /// <summary>
    /// Draws a five-per-row color picker for kinds that have colors and writes the chosen color
    /// back through the ref; kinds without color draw nothing and leave color unchanged.
    /// </summary>
    void EditItemColor(ItemKind kind, ref ColorKind color)
    {
        if (HasColor(kind))
        {
            List<Texture> countKindsColorc;
            Dictionary<ColorKind, int> kindToIntColorc;
            Dictionary<int, ColorKind> intToKindColorc;
            Texture[] countKindsColorArrayc;

            if (countKindsColor.TryGetValue(kind, out countKindsColorc))
            {
                kindToIntColorc = kindToIntColor[kind];
                intToKindColorc = intToKindColor[kind];
                countKindsColorArrayc = countKindsColorArray[kind];
            }
            else
            {
                countKindsColorc = new List<Texture>();
                countKindsColor[kind] = countKindsColorc;
                kindToIntColorc = new Dictionary<ColorKind, int>();
                kindToIntColor[kind] = kindToIntColorc;
                intToKindColorc = new Dictionary<int, ColorKind>();
                intToKindColor[kind] = intToKindColorc;
                int index = 0;
                // Distinct removes enum names that share a numeric value, so every grid cell maps
                // to a separate color.
                foreach (ColorKind x in Enum.GetValues(typeof(ColorKind)).Cast<ColorKind>().Distinct())
                {
                    var k1 = kind;
                    var t = x;
                    // k1 and t are copied per iteration so the deferred lambda captures this kind
                    // and color; the texture may be null when no prefab exists.
                    countKindsColorc.Add(GetTexture(() =>
                        {
                            return prefabs.GetPrefab(k1, t, false);
                        }, string.Format("EditItemColor{0}x{1}", kind, x)));
                    kindToIntColorc[x] = index;
                    intToKindColorc[index] = x;
                    index++;
                }

                countKindsColorArrayc = countKindsColorc.ToArray();
                countKindsColorArray[kind] = countKindsColorArrayc;
            }
            GUILayout.BeginHorizontal();

            int current = 0;
            // A color not in the map leaves current at 0, so the first enum color shows selected.
            kindToIntColorc.TryGetValue(color, out current);

            current = GUILayout.SelectionGrid(current, countKindsColorArrayc, 5);
            intToKindColorc.TryGetValue(current, out color);

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }
    }
    /// <summary>
    /// Kind picker cache built once per editor instance from GetAllowedItemKindsForTarget.
    /// </summary>
    List<Texture> countKinds;
    Dictionary<ItemKind, int> kindToInt;
    Dictionary<int, ItemKind> intToKind;
    Texture[] countKindsArray;

    /// <summary>
    /// Draws the allowed kinds as 50-pixel buttons, five per row, and writes the chosen kind back
    /// through the ref.
    /// </summary>
    protected void EditItemKind(ref ItemKind kind)
    {
        if (countKinds == null)
        {
            countKinds = new List<Texture>();
            kindToInt = new Dictionary<ItemKind, int>();
            intToKind = new Dictionary<int, ItemKind>();
            var kinds = GetAllowedItemKindsForTarget();
            int index = 0;
            foreach (ItemKind x in kinds)
            {
                var k1 = x;
                countKinds.Add(GetTexture(() =>
                    {
                        // ColorKind.Random is used so each kind's icon does not show any
                        // particular color.
                        return prefabs.GetPrefab(k1, ColorKind.Random, true);
                    }, string.Format("EditItemKind{0}", x)));
                kindToInt[x] = index;
                intToKind[index] = x;
                index++;
            }

            countKindsArray = countKinds.ToArray();
        }
        GUILayout.BeginHorizontal();

        int current = 0;
        kindToInt.TryGetValue(kind, out current);
        GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
        buttonStyle.fixedWidth = 50;
        buttonStyle.fixedHeight = 50;

        current = GUILayout.SelectionGrid(current, countKindsArray, 5, buttonStyle);
        intToKind.TryGetValue(current, out kind);

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Draws one row per entry with a remove button, its count fields and kind and color pickers,
    /// followed by an add button; list changes are saved at once, while picker changes are written
    /// into the item without calling save.
    /// </summary>
    protected void EditItemCount(string caption, List<ItemCount> items)
    {
        GUILayout.Label(Localization.Get(caption));
        foreach (var item in items)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("-"))
            {
                items.Remove(item);
                save();
                // The list was changed during the foreach, so the loop must stop before the
                // enumerator advances, which would throw; the remaining items are drawn on the
                // next pass.
                break;
            }
            EditItemCountFields(item);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            EditItemKind(ref item.ItemKind);
            // Uses the kind just chosen, so changing the kind shows that kind's colors on the same
            // pass.
            EditItemColor(item.ItemKind, ref item.Color);
        }
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("+"))
        {
            items.Add(new ItemCount());
            save();
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    protected virtual void EditItemCountFields(ItemCount item)
    {
        IntField("Count", ref item.Count);
    }

    /// <summary>
    /// Same layout as EditItemCount, for generator entries that carry a count and an interval.
    /// </summary>
    protected void EditItemGenerator(string caption, List<ItemGeneratorConfig> items)
    {
        GUILayout.Label(Localization.Get(caption));
        foreach (var item in items)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("-"))
            {
                items.Remove(item);
                save();
                // Stops the foreach right after the removal so the changed list is not enumerated
                // further.
                break;
            }
            EditItemGeneratorFields(item);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            EditItemKind(ref item.ItemKind);
            EditItemColor(item.ItemKind, ref item.ColorKind);
        }
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("+"))
        {
            items.Add(new ItemGeneratorConfig());
            save();
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    protected virtual void EditItemGeneratorFields(ItemGeneratorConfig item)
    {
        IntField("Count", ref item.Count);
        IntField("Interval", ref item.Interval);
    }

    /// <summary>
    /// Edits an int as text and saves only when the text changes; outside the editor a leading
    /// flexible space pushes the row to the right.
    /// </summary>
    public void IntField(string caption, ref int value, Func<int, int> check = null, bool wordWrap = true)
    {
        GUILayout.BeginHorizontal();
        if (!Application.isEditor)
        {
            GUILayout.FlexibleSpace();
        }
        var v = value.ToString();
        GUILayout.Label(Localization.Get(caption));
        var nv = GUILayout.TextField(v);
        if (v != nv)
        {
            // A failed parse sets value to 0, so clearing the box gives 0 before check is applied.
            int.TryParse(nv, out value);
            if (check != null)
                value = check(value);
            if (save != null)
                save();
        }
        // With wordWrap false, a trailing flexible space keeps the label and box at their natural
        // width.
        if (!wordWrap)
        {
            GUILayout.FlexibleSpace();
        }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Saves only when the toggle actually flips.
    /// </summary>
    public void BoolField(string caption, ref bool value)
    {
        GUILayout.BeginHorizontal();
        if (!Application.isEditor)
        {
            GUILayout.FlexibleSpace();
        }
        var v = value;
        var nv = GUILayout.Toggle(v, Localization.Get(caption));
        if (v != nv)
        {
            value = nv;
            if (save != null)
                save();
        }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Like IntField for floats; unparsable text becomes 0 and the parse follows the current
    /// culture.
    /// </summary>
    public void FloatField(string caption, ref float value, Func<float, float> check = null)
    {
        GUILayout.BeginHorizontal();
        if (!Application.isEditor)
        {
            GUILayout.FlexibleSpace();
        }
        var v = value.ToString();
        GUILayout.Label(Localization.Get(caption));
        var nv = GUILayout.TextField(v);
        if (v != nv)
        {
            float.TryParse(nv, out value);
            if (check != null)
                value = check(value);
            if (save != null)
                save();
        }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// value must not be null, because ToString is called on it; check lets callers trim or reject
    /// the new text before it is stored.
    /// </summary>
    public void StringField(string caption, ref string value, Func<string, string> check = null)
    {
        GUILayout.BeginHorizontal();
        if (!Application.isEditor)
        {
            GUILayout.FlexibleSpace();
        }
        var v = value.ToString();
        GUILayout.Label(Localization.Get(caption));
        var nv = GUILayout.TextField(v);
        if (v != nv)
        {
            value = nv;
            if (check != null)
                value = check(value);
            if (save != null)
                save();
        }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Looks the key up in the shared cache, and on a miss renders the prefab with the subclass
    /// hook first and the supplied converter second, caching the result.
    /// </summary>
    protected Texture2D GetTexture(Func<GameObject> getObj, string key)
    {
        Texture2D texture = null;
        if (!textures.TryGetValue(key, out texture))
        {
            // Nothing is cached while prefabs is unset or the prefab is missing, so a later call
            // with prefabs available tries again.
            if (prefabs != null)
            {
                var prefab = getObj();
                if (prefab != null)
                {
                    texture = CustomGetTexture2D(prefab);
                    if (texture == null)
                        texture = getTexture2D(prefab);
                    // A null result is still cached under the key, which the branch below handles.
                    textures.Add(key, texture);
				} 
            }
        }
        else
        {
            // Outside play mode, a cached null clears the whole cache so every texture is rebuilt
            // on later calls.
            if (!Application.isPlaying && (texture == null))
                ReloadTextures();
        }

        return texture;
    }

    /// <summary>
    /// Subclasses return a texture to bypass the default converter, or null to use it.
    /// </summary>
    protected virtual Texture2D CustomGetTexture2D(GameObject prefab)
    {
        return null;
    }

    /// <summary>
    /// Checks view coordinates against the visible size, then adds the offsets and checks stored
    /// data: column 2 with offsetX 3 reads cells[5], and anything outside either bound gives null.
    /// </summary>
    public CellConfig GetCell(int column, int row)
    {
        var x = column;
        var y = row;
        if (y < 0 || x < 0 || y >= currentSection.numberOfRows || x >= currentSection.numberOfColumns)
            return null;
        x += currentSection.offsetX;
        y += currentSection.offsetY;
        if (y < 0 || x < 0 || y >= currentSection.rows.Count || x >= currentSection.rows[y].cells.Count)
            return null;
        return currentSection.rows[y].cells[x];
    }

    /// <summary>
    /// Tests whether the closed ranges a1..a2 and b1..b2 overlap: [2,3] and [3,5] give 3 &lt;= 3,
    /// true, while [2,3] and [4,5] give 4 &lt;= 3, false.
    /// </summary>
    bool Crosses(int a1, int a2, int b1, int b2)
    {
        var max = Math.Max(a1, b1);
        var min = Math.Min(a2, b2);

        return max <= min;
    }

    /// <summary>
    /// Makes room for an item anchored at (column, row): returns false if its footprint passes the
    /// visible edge, otherwise clears the cells it covers and every other anchored item overlapping
    /// it, then returns true; the Null kind always returns true.
    /// </summary>
    public bool CheckItem(int column, int row, ItemKind kind)
    {
        if (kind != ItemKind.Null)
        {
            int width; int height;
            CandyHelper.GetCandyDimensions(kind, out width, out height);

            if (column + width > currentSection.numberOfColumns || row + height > currentSection.numberOfRows)
                return false;

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    // The anchor cell is skipped because it receives the new item.
                    if (i != 0 || j != 0)
                    {

                        var c = GetCell(column + i, row + j);
                        if (c != null)
                        {
                            c.Clear();
                        }
                    }
                }
            }
            // Each other cell holding an item is tested with that item's own dimensions, so a 2x1
            // item anchored at (2,5) is cleared by a 2x2 item placed at (3,4), since columns 2..3
            // meet 3..4 and row 5 lies in 4..5.
            for (int i = 0; i < currentSection.numberOfRows; i++)
            {
                for (int j = 0; j < GetNumberOfColumnsForRow(i); j++)
                {
                    if (j != column || i != row)
                    {

                        var c = GetCell(j, i);
                        if (c != null && c.startItem != ItemKind.Null)
                        {
                            int w2; int h2;
                            CandyHelper.GetCandyDimensions(c.startItem, out w2, out h2);
                            if (Crosses(column, column + width - 1, j, j + w2 - 1) && Crosses(row, row + height - 1, i, i + h2 - 1))
                            {
                                c.Clear();
                            }
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Stores the newly selected level; overrides can reset their own per-level state.
    /// </summary>
    public virtual void OnLevelChanged(LevelConfigAbstract levelConfig)
    {
        level = levelConfig;
    }
}
