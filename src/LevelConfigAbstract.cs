/*
 * Base component holding one level's settings: its campaign place, author data, win condition,
 * score target, move and time limits, and versions. Subclasses supply target texts, star
 * thresholds, serialization and a structure hash. This class normalizes the fields in CheckAndFix
 * and routes the limits through GlobalLogic's dynamic difficulty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class LevelConfigAbstract : MonoBehaviour
{
	public const int AuthorMaxLength = 40;
	public const int AuthorEmailMaxLength = 50;
	public const int DescriptionMaxLength = 200;

	public int IndexTotal;
	public Campaign Campaign;
	public int Index;
	public string author;
	public string authorEmail;
	public string id;
	public string description;
	public WinCondition WinCondition;
	public int TargetScore = 100000;
	public int MoveLimit = 50;
	public int TimeLimit;
	public string IntroScene = string.Empty;
	public int version;
	public int patchVersion;

	public LevelRequirements requirements;
	public LevelDifficultyCategory levelDifficultyCategory;

    public float dynamicDifficultyBonus;
    public float dynamicDifficultyFailInterval;

	public virtual IEnumerable<WinCondition> AllWinConditions
	{
		get { yield return WinCondition; }
	}

    public virtual string Name
    {
        // Codename followed by the total index padded to at least two digits, e.g. IndexTotal 7
        // gives codename + "07".
        get { return string.Format("{0}{1:00}", The.config.codename, IndexTotal); }
    }

    public string FullName
    {
        get { return String.Format("{0} {1} ({2})", description, author, id); }
    }

	public abstract int GetNeededScoreFor(int stars);

	public override string ToString()
	{
		return Campaign + " " + Index + " " + Name;
	}

	public abstract string GetLostTargetText(LostCondition lostCondition);

	public abstract string GetShortTargetText();

	public abstract string GetFullTargetText();

	public virtual void CheckAndFix()
	{
		// Limits are clamped to zero or more, the score to at least 1, and the texts are cut to
		// their maximum lengths.
		MoveLimit = Mathf.Max(0, MoveLimit);
		TimeLimit = Mathf.Max(0, TimeLimit);
		TargetScore = Mathf.Max(1, TargetScore);
		author = Utils.LimitLength(author, AuthorMaxLength);
		authorEmail = Utils.LimitLength(authorEmail, AuthorEmailMaxLength);
		description = Utils.LimitLength(description, DescriptionMaxLength);
		if (WinCondition == WinCondition.Unknown)
		{
			WinCondition = WinCondition.Scores;
		}

		// With neither limit set, one move is given so that at least one limit is active.
		if (!IsTimeLimit && !IsMoveLimit)
		{
			MoveLimit = 1;
		}
	}

	public abstract string Serialize();

	public string GetLevelName()
	{
		return Name;
	}

	public string GetTargetText()
	{
		string title = string.Format(Localization.Get("TargetScore"), TargetScore);
		return title.Trim();
	}

	public virtual bool IsTimeLimit
	{
		get { return TimeLimit > 0; }
	}

	public virtual bool IsMoveLimit
	{
		get { return MoveLimit > 0; }
	}

	internal int GetTimeLimit()
	{
		// Returns the limit after dynamic difficulty scaling; read the fields directly for the
		// unscaled values.
		return GlobalLogic.GetLimitUsingDynamicDifficulty(this, TimeLimit);
	}

	internal int GetMoveLimit()
	{
		return GlobalLogic.GetLimitUsingDynamicDifficulty(this, MoveLimit);
	}

    public LoseConditionForLevelArrange LoseConditionForLevelArrange
    {
        get
        {
            // Moves take priority over time when both are set; Scores is used only when neither is
            // set.
            return IsMoveLimit ? LoseConditionForLevelArrange.Moves :
                                    (IsTimeLimit ? LoseConditionForLevelArrange.Time : LoseConditionForLevelArrange.Scores);
        }
    }

	/// <summary>
	/// Produces 32 lowercase hex characters from 16 random bytes, each padded to two digits, e.g.
	/// byte 10 becomes "0a".
	/// </summary>
	public void AssignRandomUid()
	{
		string uid = string.Empty;
		byte[] buf = new byte[16];
		for (int i = 0; i < 16; i++)
		{
			buf[i] = (byte)UnityEngine.Random.Range(0, 255);
			uid += buf[i].ToString("x").PadLeft(2, '0');
		}
		id = uid;
	}

	public Race GetRace()
	{
		return The.campaignSetup.GetRace(Campaign);
	}

	public abstract string GetStructureHash();

	public virtual string GetWinConditionDescription()
	{
		return string.Format("Level: {0} {1}", Index, WinCondition);
	}

	public virtual void BeforeSave()
	{
		// The version is stamped with the save time as Unix time.
		version = Utils.GetUnixTime();
	}

	public virtual int GetScene()
	{
		return 2;
	}

	public virtual string GetSceneString()
	{
		return string.Empty;
	}

	public void NormalizeName()
	{
		transform.name = Name;
	}

	public void NormalizeIndex()
	{
		// Strips the trailing digits from the object name and appends IndexTotal, e.g. "Level12"
		// with IndexTotal 5 becomes "Level5".
		string nameWithoutNumber = transform.name;
		while (Char.IsDigit(nameWithoutNumber.Last()))
		{
			nameWithoutNumber = nameWithoutNumber.Remove(nameWithoutNumber.Length - 1);
		}
		transform.name = nameWithoutNumber + IndexTotal;
	}

	public virtual void ApplyPatch(LevelConfigPatch cfg)
	{
		// Overwrites both limits and the patch version directly, without running CheckAndFix.
		MoveLimit = cfg.moves;
		TimeLimit = cfg.time;
		patchVersion = cfg.patchVersion;
	}

	public LevelRequirements GetRequirements()
	{
		// When none is set, callers get a fresh empty requirements object, which is not stored.
		return requirements ?? new LevelRequirements();
	}
}
