/*
 * Builds a minimap of a level layout from sprites, one for each available cell. Each sprite is
 * stored under an "x_y" key. SetLevelConfig keeps the current drawing only when the same config
 * object is passed again; otherwise DrawMap clears the panel and rebuilds it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Minimap : MinimapAbstract {
[SerializeField] public CellConfigSprite spritePrefab;
[SerializeField] public GameObject mapPanel;
LevelConfig levelConfig;
bool mapDrawn;
Dictionary<string, CellConfigSprite> cells = new Dictionary<string, CellConfigSprite>();

    internal override void SetLevelConfig(LevelConfigAbstract newlevelConfig)
    {
        // The drawing stays valid only if it was already drawn and the new config is the same
        // object; any other config forces a redraw.
        mapDrawn = mapDrawn && levelConfig == newlevelConfig;
        levelConfig = (LevelConfig)newlevelConfig;
        DrawMap();
    }

    void DrawMap()
    {
        if (!mapDrawn)
        {
        ClearCells();
        var n = levelConfig.numberOfColumns;
        var m = levelConfig.numberOfRows;
        // Shifts the panel by (9 - count) * 26 / 2 on each axis. For example, 7 columns give +26
        // on x, and 7 rows give -26 on y. The shift is added to the current position.
        GetMapPanel().transform.localPosition += new Vector3((9 - n) * 26 / 2f, -(9 - m) * 26 / 2f, 0);
        for (var i = 0; i < n; i++)
        {
            for (var j = 0; j < m; j++)
            {
                // Config rows are indexed by row, then by column, so i is the column and j the
                // row.
                var cellConfig = levelConfig.rows[j].cells[i];
                if (cellConfig.isAvalable)
                {
                    var s = GetCell(i, j);
                    if (s == null)
                    {
                        // Unavailable cells get no sprite; available ones reuse a stored sprite or
                        // create one as a child of the panel.
                        s = NGUITools.AddChild(GetMapPanel(), spritePrefab.gameObject).GetComponent<CellConfigSprite>();
                        AddCell(i, j, s);
                    }
                    s.SetConfig(cellConfig);
                    s.SetPosition(i, j);
                }
            }
        }
        mapDrawn = true;
        }
    }

    /// <summary>
    /// Falls back to this object when no panel is assigned, so ClearCells then removes this
    /// object's own children.
    /// </summary>
    GameObject GetMapPanel()
    {
        if (mapPanel != null)
        {
            return mapPanel;
        }
        return gameObject;
    }

    CellConfigSprite GetCell(int x, int y)
    {
        var key = x + "_" + y; //0_1
        // Reading a missing key inserts a null entry, so the result is null when no sprite has
        // been stored for that cell yet.
        if (!cells.ContainsKey(key))
        {
            cells.Add(key, null);
        }
        return cells[key];
    }

    void AddCell(int x, int y, CellConfigSprite cell)
    {
        var key = x + "_" + y; //0_1
        if (!cells.ContainsKey(key))
        {
            cells.Add(key, null);
        }
        cells[key] = cell;
    }

    void ClearCells()
    {
        foreach (var pair in cells)
        {
            var cell = pair.Value;
            if (cell != null)
            {
                NGUITools.DestroyImmediate(cell.gameObject);
            }
        }
        cells.Clear();
        // After destroying the tracked sprites, it also destroys any remaining children of the
        // panel, iterating backwards so indices stay valid while children are removed.
        for (int i = GetMapPanel().transform.childCount - 1; i >= 0; i--)
        {
            NGUITools.DestroyImmediate(GetMapPanel().transform.GetChild(i).gameObject);
        }
    }
}
