/*
 * Builds and manages one board slot. The constructor copies its config flags. PostInitialize looks
 * up neighbour cells, so it needs the other cells to exist; it resolves the cell a candy falls
 * into, pairs teleports and spawns the cell's decorations. Fill creates candies of every kind
 * through a shared factory. A cage takes a hit before the candy or content does, and a static
 * list, reset per frame, records candies moved through teleports.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

// One board slot at (column, row); rows grow downwards and a cell is one unit wide.
public class Cell
{
	/// <summary>
	/// Lives given to a time or turn bonus candy whose config sets none.
	/// </summary>
	const int DefaultBonus = 5;
	static readonly CellKind[] JellyKinds = { CellKind.Jelly1, CellKind.Jelly2, CellKind.Jelly3, CellKind.Jelly4 };
	static List<CandyObject> passedCandies = new List<CandyObject>();
	/// <summary>
	/// The frame the list last belonged to; -1 makes the first read clear it.
	/// </summary>
	static int passedFrame = -1;

	internal int column;
	internal int row;
	internal CellConfig cellConfig;
	internal Vector3 localPosition;
	internal bool IsGenerator;
	internal Cell Down;
	internal CandyObject candy;
	internal CellContent content;
	internal bool cage;
	internal bool collector;
	internal bool wall;
	internal bool wallHorizontal;
	internal int fallCounter;
	Cell teleportTo;
	Cell teleportFrom;
	bool canMoveTutorial = true;
	GameObject cageObject;
	GameObject fade;

	// Candies that came through a teleport this frame; they fall no further until the next frame.
	internal static List<CandyObject> teleportPassedCandies
	{
		get
		{
			// The list is reset on its first read in a new frame, so no per-frame hook is needed.
			if (passedFrame != Time.frameCount)
			{
				passedFrame = Time.frameCount;
				passedCandies.Clear();
			}
			return passedCandies;
		}
	}

	public Cell(int column, int row)
	{
		this.column = column;
		this.row = row;
		// A cell without its own config gets a default one, so cellConfig is never null.
		cellConfig = The.level.GetCellConfig(column, row) ?? new CellConfig();
		localPosition = GetTargetPosition(column, row);
		cage = cellConfig.cage;
		collector = cellConfig.collector;
		wall = cellConfig.wall;
		wallHorizontal = cellConfig.wallHorizontal;
	}

	public static Vector3 GetTargetPosition(int x, int y)
	{
		// Centres the grid on the origin with y flipped; e.g. with 9 columns, column 0 sits at x
		// -4 and column 8 at 4, and with 9 rows, row 0 sits at y 4.
		return new Vector3(x - (The.level.numberOfColumns - 1) / 2f, (The.level.numberOfRows - 1) / 2f - y, 0f);
	}

	public void PostInitialize()
	{
		int dx, dy;
		cellConfig.gravity.GetOffset(out dx, out dy);
		// Down is where a candy falls. It skips cells that are unavailable but passable, and ends
		// as null at an unavailable, impassable cell or past the board edge.
		Down = GetNeighbourCell(dx, dy);
		while (Down != null && !Down.cellConfig.isAvalable && Down.cellConfig.isPassable)
		{
			Down = Down.GetNeighbourCell(dx, dy);
		}
		if (Down != null && !Down.cellConfig.isAvalable)
		{
			Down = null;
		}
		GamePrefabs prefabs = GamePrefabs.instance;
		// Unavailable cells keep their Down but get only the passable marker, and only if
		// passable: no touch object and no decorations.
		if (!cellConfig.isAvalable)
		{
			if (cellConfig.isPassable)
			{
				AddObject(prefabs.passable, Vector3.zero);
			}
			return;
		}
		Cell target = cellConfig.teleport ? The.gameLogic.GetCell(cellConfig.teleportColumn, cellConfig.teleportRow) : null;
		// A teleport overrides gravity: the candy falls into the target, which records this cell
		// as its source.
		if (target != null && target.cellConfig.isAvalable)
		{
			Down = teleportTo = target;
			target.teleportFrom = this;
			AddObject(prefabs.teleportIn, Vector3.zero);
			target.AddObject(prefabs.teleportOut, Vector3.zero);
		}
		// Each playable cell gets a collider object, named after its coordinates, to catch
		// touches.
		var touch = new GameObject("Cell" + column + "x" + row);
		touch.transform.parent = The.gameLogic.Board;
		touch.transform.localPosition = localPosition;
		touch.AddComponent<BoxCollider>();
		touch.AddComponent<CandyObjectTouch>().ManualStart(this);
		if (cellConfig.gravity != GravityDirection.Down)
		{
			AddObject(prefabs.GetGravity(cellConfig.gravity, false), Vector3.zero);
		}
		if (cage)
		{
			cageObject = AddObject(prefabs.cagePrefab, Vector3.zero);
		}
		if (collector)
		{
			AddObject(prefabs.Collector, Vector3.zero);
		}
		if (wall)
		{
			// Walls sit on the cell edges: a vertical wall half a unit to the right, a horizontal
			// one half a unit below.
			AddObject(prefabs.wall, new Vector3(0.5f, 0f));
		}
		if (wallHorizontal)
		{
			AddObject(prefabs.wallHorizontal, new Vector3(0f, -0.5f));
		}
		if (cellConfig.cellKind == CellKind.MovingJelly)
		{
			AddMovingJelly();
		}
		// Jelly1..Jelly4 give 1..4 layers; any other kind gives IndexOf -1 + 1 = 0, which adds
		// nothing.
		AddJelly(Array.IndexOf(JellyKinds, cellConfig.cellKind) + 1);
	}

	GameObject AddObject(GameObject prefab, Vector3 offset)
	{
		return prefab != null ? The.gameLogic.AddChild(prefab, localPosition + offset) : null;
	}

	T Create<T>(GameObject prefab, Vector3 position) where T : Component
	{
		// Without a prefab, an empty object named after T is made; the component is added if the
		// object lacks it.
		GameObject go = prefab != null ? The.gameLogic.AddChild(prefab, position) : new GameObject(typeof(T).Name);
		go.transform.parent = The.gameLogic.Board;
		go.transform.localPosition = position;
		T component = go.GetComponent<T>();
		return component != null ? component : go.AddComponent<T>();
	}

	public bool CanFill()
	{
		// A candy whose home cell is another one blocks filling here.
		return cellConfig.isAvalable && (candy == null || candy.Cell == this);
	}

	public void FillCandy(int? dx = null, int? dy = null, ItemKind candy = ItemKind.Normal, ColorKind? color = null, bool silent = false, CellConfig config = null)
	{
		// dx and dy set a spawn point away from this cell; e.g. dy -1 starts the candy one row
		// above.
		Fill(GetTargetPosition(column + (dx ?? 0), row + (dy ?? 0)), candy, color, silent, config);
	}

	void Fill(Vector3 position, ItemKind kind, ColorKind? color, bool silent, CellConfig config)
	{
		GamePrefabs prefabs = GamePrefabs.instance;
		// Coloured kinds without a fixed colour draw one. With a config, up to ten redraws avoid
		// starting inside a line; Harvest uses its own colour draw and is never redrawn.
		if (CandyHelper.HasColor(kind) && (color == null || color == ColorKind.Random))
		{
			color = kind == ItemKind.Harvest ? The.gameLogic.GetRandomHarvestColor() : The.gameLogic.GetRandomColor();
			for (int i = 0; config != null && kind != ItemKind.Harvest && i < 10 && MakesLine(color.Value); i++)
			{
				color = The.gameLogic.GetRandomColor();
			}
		}
		ColorKind c = color ?? ColorKind.Random;
		if (kind == ItemKind.LineCandy)
		{
			// A result of 0 gives a vertical line, any other a horizontal one.
			kind = The.gameLogic.RandomRange(0, 2) == 0 ? ItemKind.LineVertical : ItemKind.LineHorizontal;
		}
		GameObject prefab = prefabs.GetPrefab(kind, c, false);
		switch (kind)
		{
			case ItemKind.Normal:
				Create<NormalCandy>(prefab, position).ManualStart(this, c, config);
				break;
			case ItemKind.NormalWithChangeling:
				// Built from the normal prefab as a normal candy, then registered as a changeling.
				Create<NormalCandy>(prefabs.GetPrefab(ItemKind.Normal, c, false), position).ManualStart(this, c, config);
				The.gameLogic.AddChangeling(candy);
				break;
			case ItemKind.LineHorizontal:
			case ItemKind.LineVertical:
				Create<LineCandy>(prefab, position).ManualStart(this, c, kind == ItemKind.LineHorizontal ? LineCandyOrientation.Horizontal : LineCandyOrientation.Vertical, silent);
				break;
			case ItemKind.Fantik:
				Create<FantikCandy>(prefab, position).ManualStart(this, c, silent);
				break;
			case ItemKind.Bomb:
			case ItemKind.BombDefused:
				// A defused bomb uses the bomb prefab and the same setup.
				Create<BombCandy>(prefabs.GetPrefab(ItemKind.Bomb, c, false), position).ManualStart(this, c);
				break;
			case ItemKind.BonusTime:
			case ItemKind.BonusTurn:
				// Lives come from the config when positive, else DefaultBonus.
				Create<BonusCandy>(prefab, position).ManualStart(this, c, config, kind, config != null && config.lives > 0 ? config.lives : DefaultBonus);
				break;
			case ItemKind.BonusBooster:
				// A colour value below 100 is replaced by AddMoves; the value is then read as a
				// SpellKind.
				c = (int)c < 100 ? (ColorKind)SpellKind.AddMoves : c;
				Create<ColorlessBonusCandy>(prefabs.GetPrefab(kind, c, false), position).ManualStart(this, config, kind, (SpellKind)c, 1);
				break;
			case ItemKind.Harvest:
				Create<HarvestCandy>(prefab, position).ManualStart(this, c);
				break;
			case ItemKind.Joker:
				Create<JokerCandy>(prefab, position).ManualStart(this);
				break;
			case ItemKind.Mega:
				Create<MegaCandy>(prefab, position).ManualStart(this);
				break;
			case ItemKind.Cake:
				Create<CakeCandy>(prefab, position).ManualStart(this);
				break;
			case ItemKind.Dummy:
				Create<DummyCandy>(prefab, position).ManualStart(this);
				break;
			case ItemKind.Chocolate:
				Create<Chocolate>(prefab, position).ManualStart(this);
				break;
			case ItemKind.ChocolateGenerator:
				Create<ChocolateGenerator>(prefab, position).ManualStart(this);
				break;
			case ItemKind.Creme1:
				Create<CremeCandy>(prefab, position).ManualStart(this, kind);
				break;
			case ItemKind.Creme2:
			case ItemKind.Creme3:
			case ItemKind.Creme4:
				// Each passes the enum value one below its own kind, e.g. Creme3 passes Creme2.
				Create<Creme2Candy>(prefab, position).ManualStart(this, kind, kind - 1);
				break;
			case ItemKind.Gold:
				Create<GoldCandy>(prefab, position).ManualStart(this, kind);
				break;
			case ItemKind.Negative:
				Create<NegativeCandy>(prefab, position).ManualStart(this, kind);
				break;
			case ItemKind.Jelly:
				// Adds one jelly layer only when the cell has no content yet, then refills with a
				// normal candy of a drawn colour.
				AddJelly(content == null ? 1 : 0);
				Fill(position, ItemKind.Normal, null, silent, config);
				break;
			case ItemKind.MovingJelly:
				if (content == null)
				{
					AddMovingJelly();
				}
				Fill(position, ItemKind.Normal, null, silent, config);
				break;
		}
	}

	// A drawn start colour is drawn again while it would complete a line with the candies already
	// placed or the fixed colours still to come.
	bool MakesLine(ColorKind color)
	{
		// Tries the three 3-cell windows that contain this cell (offsets -2..0, -1..1 and 0..2) on
		// both axes; e.g. two red candies directly to the left make red fail.
		for (int i = -2; i <= 0; i++)
		{
			bool horizontal = true;
			bool vertical = true;
			for (int j = i; j <= i + 2; j++)
			{
				// Offset 0 is this cell, the one taking the drawn colour, so it is not checked.
				if (j != 0)
				{
					horizontal &= SameColor(j, 0, color);
					vertical &= SameColor(0, j, color);
				}
			}
			if (horizontal || vertical)
			{
				return true;
			}
		}
		return false;
	}

	bool SameColor(int dx, int dy, ColorKind color)
	{
		Cell cell = GetNeighbourCell(dx, dy);
		if (cell == null)
		{
			return false;
		}
		// A placed candy decides; otherwise the start item and colour configured for a cell still
		// to be filled count.
		if (cell.candy != null)
		{
			return cell.candy is ColorCandy && cell.candy.GetColor() == color;
		}
		return CandyHelper.HasColor(cell.cellConfig.startItem) && cell.cellConfig.startColor == color;
	}

	public void AddNormalCandy()
	{
		// Silent and with the cell config, so start-up fills get the line-avoiding redraws.
		Fill(localPosition, ItemKind.Normal, null, true, cellConfig);
	}

	public void AddNormalCandy(ColorKind? color, Vector3 position)
	{
		// No config is passed, so a drawn colour gets no line avoidance.
		Fill(position, ItemKind.Normal, color, true, null);
	}

	public void AddLineCandy(ColorKind? color, LineCandyOrientation orientation)
	{
		Fill(localPosition, orientation == LineCandyOrientation.Horizontal ? ItemKind.LineHorizontal : ItemKind.LineVertical, color, false, null);
	}

	public void AddJokerCandy()
	{
		Fill(localPosition, ItemKind.Joker, null, false, null);
	}

	public void AddMegaCandy()
	{
		Fill(localPosition, ItemKind.Mega, null, false, null);
	}

	public Chocolate AddChocolate(int color)
	{
		var chocolate = Create<Chocolate>(GamePrefabs.instance.GetPrefab(ItemKind.Chocolate, ColorKind.Random, false), localPosition);
		chocolate.ManualStart(this);
		chocolate.SpawnColor(color);
		return chocolate;
	}

	public void AddJelly(int layers)
	{
		if (layers > 0)
		{
			// More than four layers use the Jelly4 prefab but keep the full layer count.
			var jelly = Create<Jelly>(GamePrefabs.instance.GetPrefab(JellyKinds[Mathf.Min(layers, JellyKinds.Length) - 1], false), localPosition);
			// Any earlier content reference is replaced.
			content = jelly;
			jelly.ManualStart(this, layers);
		}
	}

	void AddMovingJelly()
	{
		content = Create<MovingJelly>(GamePrefabs.instance.GetPrefab(CellKind.MovingJelly, false), localPosition);
		content.ManualStart(this);
	}

	public Cell GetNeighbourCell(int dx, int dy)
	{
		return The.gameLogic.GetCell(column + dx, row + dy);
	}

	public CandyObject GetNeighbour(int dx, int dy)
	{
		Cell cell = GetNeighbourCell(dx, dy);
		return cell != null ? cell.candy : null;
	}

	public bool IsAvailable()
	{
		return cellConfig.isAvalable;
	}

	public bool CanMove()
	{
		// A cage, or content that refuses movement, locks the cell.
		return cellConfig.isAvalable && !cage && (content == null || content.CanMove());
	}

	public bool CanMoveUser()
	{
		// The tutorial restriction applies only to player moves.
		return CanMove() && canMoveTutorial;
	}

	public bool CanShuffle()
	{
		return candy != null && candy.Cell == this && candy.CanShuffle() && candy.CanMove();
	}

	public bool CanExplode()
	{
		return !cage;
	}

	public bool CanBurnCandy()
	{
		return candy != null && !cage;
	}

	public bool TeleportEnabled()
	{
		return teleportTo != null;
	}

	public bool FallBusyByTeleport(Cell from)
	{
		// The cell is busy when a candy in its teleport source can still move, unless the asking
		// cell is that source.
		return teleportFrom != null && teleportFrom != from && teleportFrom.candy != null && teleportFrom.candy.CanMove();
	}

	public bool ClearContent(int comboId)
	{
		// The cage takes the hit before content; true means something was cleared.
		if (cage)
		{
			BreakCage();
			return true;
		}
		if (content != null)
		{
			content.ClearContent();
			return true;
		}
		return false;
	}

	public void OnCandyKilled(bool prekill, bool killJelly)
	{
		// A cage breaks in place of the jelly, and content reacts only when killJelly is set.
		if (cage)
		{
			BreakCage();
		}
		else if (killJelly && content != null)
		{
			content.OnCandyKilled();
		}
	}

	public void OnNeighbourKilled(int comboId)
	{
		if (candy != null)
		{
			candy.OnNeighbourKilled(comboId);
		}
		if (content != null)
		{
			content.OnNeighbourKilled(comboId);
		}
	}

	void BreakCage()
	{
		cage = false;
		// The cage object is null when its prefab was unset, hence the check before destroying it.
		if (cageObject)
		{
			Object.Destroy(cageObject);
		}
	}

	public void ActivateKiller()
	{
		// One combo id for this activation, shared by the burn or the content clearing.
		int comboId = The.gameLogic.GenerateComboId();
		// Burns the candy when one is present and uncaged; otherwise breaks the cage or clears the
		// content.
		if (CanBurnCandy())
		{
			candy.BurnCoroutine(true, false, comboId);
		}
		else
		{
			ClearContent(comboId);
		}
	}

	public void SetTutorial(bool canMove, bool visible)
	{
		canMoveTutorial = canMove;
		// Removes the fade overlay when the cell turns visible and adds one when it turns hidden,
		// never two at once.
		if (visible && fade)
		{
			Object.Destroy(fade);
		}
		else if (!visible && !fade)
		{
			fade = AddObject(GamePrefabs.instance.tutorialFade, Vector3.zero);
		}
	}

	public override string ToString()
	{
		return column + "x" + row;
	}
}
