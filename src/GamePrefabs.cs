/*
 * Holds the scene's prefab, texture and shader references set in the inspector, and turns game
 * enums into the prefab to spawn. Awake publishes the component through the static instance, so
 * lookups made through it only work after Awake has run. The two GetPrefab overloads map a cell
 * kind, or an item kind plus colour, to an array slot. Jelly and creme slots fall back to single
 * legacy fields when their arrays are too short. GetIntegrityCheckError walks the main arrays in a
 * fixed order and reports the first one that is too short or holds a null.
 */
using System;
using UnityEngine;

public class GamePrefabs : GamePrefabsAbstract
{
    /// <summary>
    /// Assigned in Awake; if more than one GamePrefabs runs Awake, the last one to run is the one
    /// kept.
    /// </summary>
    public static GamePrefabs instance;
    public GameObject[] playingObjectBackPrefab;
    /// <summary>
    /// Indexed by the integer value of ColorKind in GetPrefab, and GetIntegrityCheckError requires
    /// at least 7 non-null entries.
    /// </summary>
    public GameObject[] playingObjectPrefabs;
    public GameObject[] fantikPrefabs;
    public GameObject[] horizontalPrefabs;
    public GameObject[] verticalPrefabs;
    /// <summary>
    /// Indexed by colour for ItemKind.Harvest; the integrity check requires at least 3 non-null
    /// entries.
    /// </summary>
    public GameObject[] Harvest;
    public GameObject universalPlayingObjectPrefab;
    public GameObject jokerCandy;
    public GameObject[] chocolatePrefabs;
    public GameObject[] chocolateGenerator;
    public GameObject[] bonusTimeCandyPrefabs;
    public GameObject[] bonusMoveCandyPrefabs;
    public GameObject dummyCandy;
    public GameObject goldCandy;
    public GameObject negativeCandy;
    /// <summary>
    /// Read only as the fallback for CellKind.Jelly1 when jelly is null or empty.
    /// </summary>
    [Header("Obsolete: use jelly[0]")]
    [Outdated("use jelly[0]")]
    public GameObject jellyPrefab;
    /// <summary>
    /// Read only as the fallback for CellKind.Jelly2 when jelly has fewer than 2 entries.
    /// </summary>
    [Outdated("use jelly[1]")]
    [Header("Obsolete: use jelly[1]")]
    public GameObject doubleJellyPrefab;
    /// <summary>
    /// Slots 0 to 3 serve CellKind.Jelly1 to Jelly4, and the integrity check requires all four.
    /// </summary>
    public GameObject[] jelly;
    /// <summary>
    /// Slots 0 to 3 serve ItemKind.Creme1 to Creme4, and the integrity check requires all four.
    /// </summary>
    public GameObject[] creme;
    /// <summary>
    /// Fallback for ItemKind.Creme1 when creme is null or empty.
    /// </summary>
    [Outdated("use creme[0]")]
    [Header("Obsolete: use creme[0]")]
    public GameObject Jelly3Prefab;
    /// <summary>
    /// Fallback for ItemKind.Creme2 when creme has fewer than 2 entries.
    /// </summary>
    [Header("Obsolete: use creme[1]")]
    [Outdated("use creme[1]")]
    public GameObject Jelly4Prefab;
    public GameObject movingJellyPrefab;
    public GameObject cagePrefab;
    public GameObject Collector;
    public GameObject tutorialFade;
    public GameObject tutorialFinger;
    public GameObject tutorialBoosterFinger;
    public GameObject[] Cake;
    public GameObject[] BoosterCandies;
    public GameObject teleportIn;
    public GameObject teleportOut;
    public GameObject[] gravityPrefabs;
    public GameObject megaCandyCreation;
    public GameObject megaCandyExplosion;
    public GameObject fantik1Explosion;
    public GameObject fantik2Explosion;
    public GameObject horWavePrefab;
    public GameObject verWavePrefab;
    public GameObject horWideWavePrefab;
    public GameObject verWideWavePrefab;
    public GameObject electricFieldPrefab;
    public GameObject starParticles;
    public GameObject jellyParticles;
    public GameObject chocolateParticles;
    public GameObject smokeParticles;
    public GameObject candySelection;
    public Shader ObjectsShader;
    public GameObject passable;
    public GameObject notAvailable;
    public GameObject generatorOn;
    public GameObject generatorOff;
    public CornersPrefab cornersPrefab;
    public GameObject wall;
    public GameObject wallHorizontal;
    public GameObject changeling;
    public GameObject[] bomb;

    public Texture2D inputGateEditor;
    public Texture2D outputGateEditor;
    public GameObject[] checkpoints;
    public GameObject cakeParticles;
    public GameObject candySelectMe;
    public GameObject linePrefab;
    /// <summary>
    /// Indexed directly by card id in GetCardBooster.
    /// </summary>
    public GameObject[] CardsBoosters;

    /// <summary>
    /// The base Awake runs first, so instance is only assigned once it has returned.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        instance = this;
    }

    /// <summary>
    /// Normal cells return null without logging; any kind not listed in the switch logs its name
    /// and returns null.
    /// </summary>
    public GameObject GetPrefab(CellKind cellKind, bool assert = true)
    {
        switch (cellKind)
        {
            case CellKind.Normal:
                return null;
            case CellKind.Jelly1:
                return jelly != null && jelly.Length > 0 ? jelly[0] : jellyPrefab;
            case CellKind.Jelly2:
                return jelly != null && jelly.Length > 1 ? jelly[1] : doubleJellyPrefab;
            case CellKind.Jelly3:
                // Jelly3 and Jelly4 have no legacy fallback, so a jelly array that is too short
                // yields null.
                return jelly != null && jelly.Length > 2 ? jelly[2] : null;
            case CellKind.Jelly4:
                return jelly != null && jelly.Length > 3 ? jelly[3] : null;
            case CellKind.MovingJelly:
                return movingJellyPrefab;
        }

        Debug.Log("No cellKind " + cellKind);
        return null;
    }

    /// <summary>
    /// Most kinds index a per-colour array with the ColorKind value and pass assert on to
    /// Utils.GetArrayElement. Single-prefab kinds ignore color, and kinds not listed return null.
    /// </summary>
    public GameObject GetPrefab(ItemKind itemKind, ColorKind color = ColorKind.Default, bool assert = true)
    {
        switch (itemKind) {
            case ItemKind.None:
                return null;
            case ItemKind.Normal:
                return Utils.GetArrayElement(playingObjectPrefabs, (int) color, assert);
            case ItemKind.Bomb:
                return Utils.GetArrayElement(bomb, (int) color, assert);
            case ItemKind.BonusTurn:
                return Utils.GetArrayElement(bonusMoveCandyPrefabs, (int) color, assert);
            case ItemKind.BonusTime:
                return Utils.GetArrayElement(bonusTimeCandyPrefabs, (int) color, assert);
            case ItemKind.Joker:
                return jokerCandy;
            case ItemKind.Mega:
                return universalPlayingObjectPrefab;
            case ItemKind.LineCandy:
                // Picks an orientation at random: a roll of 0 from RandomRange(0, 2) gives
                // vertical, and any other result gives horizontal. Without a gameLogic it always
                // gives horizontal. It then recurses with the concrete kind and the same color.
                return The.gameLogic != null && The.gameLogic.RandomRange(0, 2) == 0 ? GetPrefab(ItemKind.LineVertical, color, assert) : GetPrefab(ItemKind.LineHorizontal, color, assert);
            case ItemKind.LineVertical:
                return Utils.GetArrayElement(verticalPrefabs, (int) color, assert);
            case ItemKind.LineHorizontal:
                return Utils.GetArrayElement(horizontalPrefabs, (int) color, assert);
            case ItemKind.Fantik:
                return Utils.GetArrayElement(fantikPrefabs, (int) color, assert);
            case ItemKind.Harvest:
                return Utils.GetArrayElement(Harvest, (int) color, assert);
            case ItemKind.Cake:
                return Utils.GetArrayElement(Cake, (int) color, assert);
            case ItemKind.BonusBooster:
                // Booster colours are offset by 100, so a color whose value is 102 reads
                // BoosterCandies[2].
                return Utils.GetArrayElement(BoosterCandies, (int) color - 100, assert);
            case ItemKind.Chocolate:
                // Chocolate and its generator ignore color and take a random element of their
                // arrays.
                return Utils.GetRandomArrayElement(chocolatePrefabs, assert);
            case ItemKind.ChocolateGenerator:
                return Utils.GetRandomArrayElement(chocolateGenerator, assert);
            case ItemKind.Dummy:
                return dummyCandy;
            case ItemKind.Creme1:
                return creme != null && creme.Length > 0 ? creme[0] : Jelly3Prefab;
            case ItemKind.Creme2:
                return creme != null && creme.Length > 1 ? creme[1] : Jelly4Prefab;
            case ItemKind.Creme3:
                return creme != null && creme.Length > 2 ? creme[2] : null;
            case ItemKind.Creme4:
                return creme != null && creme.Length > 3 ? creme[3] : null;
            case ItemKind.Gold:
                return goldCandy;
            case ItemKind.Negative:
                return negativeCandy;
            default:
                return null;
        }
    }

    /// <summary>
    /// Indexes gravityPrefabs by the integer value of the direction.
    /// </summary>
    public GameObject GetGravity(GravityDirection gravityDirection, bool assert = true)
    {
        return Utils.GetArrayElement(gravityPrefabs, (int) gravityDirection, assert);
    }

    /// <summary>
    /// Returns a message for the first problem found, or null when arr has at least maxLength
    /// entries and none of them is null. Longer arrays pass, and every entry is checked, not just
    /// the first maxLength. Example: a jelly array of length 4 with jelly[2] null gives "jelly[2] =
    /// null".
    /// </summary>
    public string IsFilled(GameObject[] arr, int maxLength, string element)
    {
        if (arr.Length < maxLength)
        {
            return string.Format("{0} length != {1}", element, maxLength);
        }

        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] == null)
            {
                return string.Format("{0}[{1}] = null", element, i);
            }
        }

        return null;
    }

    /// <summary>
    /// Checks arrays in a fixed order and stops at the first error, so a later problem only shows
    /// once earlier ones are fixed. Null means every listed array passed; arrays not listed here,
    /// such as bomb or BoosterCandies, are not checked.
    /// </summary>
    public string GetIntegrityCheckError()
    {
        string error = null;
        if ((error = IsFilled(jelly, 4, "jelly")) != null)
        {
            return error;
        }
        if ((error = IsFilled(creme, 4, "creme")) != null)
        {
            return error;
        }
        if ((error = IsFilled(playingObjectPrefabs, 7, "playingObjectPrefabs")) != null)
        {
            return error;
        }
        if ((error = IsFilled(fantikPrefabs, 7, "fantikPrefabs")) != null)
        {
            return error;
        }
        if ((error = IsFilled(horizontalPrefabs, 7, "horizontalPrefabs")) != null)
        {
            return error;
        }
        if ((error = IsFilled(verticalPrefabs, 7, "verticalPrefabs")) != null)
        {
            return error;
        }
        if ((error = IsFilled(Harvest, 3, "Harvest")) != null)
        {
            return error;
        }
        if ((error = IsFilled(chocolatePrefabs, 1, "chocolatePrefabs")) != null)
        {
            return error;
        }
        if ((error = IsFilled(chocolateGenerator, 1, "chocolateGenerator")) != null)
        {
            return error;
        }
        if ((error = IsFilled(Cake, 1, "Cake")) != null)
        {
            return error;
        }
        return null;
    }

    /// <summary>
    /// cardId is used directly as the array index.
    /// </summary>
    public GameObject GetCardBooster(int cardId)
    {
        return CardsBoosters[cardId];
    }
}
