/*
 * Picks and sizes the portrait sprites for one or two characters in a versus screen. Each portrait
 * is chosen at random between its original and alternative texture. A symmetric
 * character-replacement map supplies a fallback character when one has no image, and a different
 * character when both sides are the same. The lookups take the character by ref, so callers get
 * back the character that was actually shown.
 */
using System.Collections.Generic;
using UnityEngine;

public static class VersusImages
{
	/// <summary>
	/// Mirrors every replacement pair so lookups work in both directions. For the pairs A→B then
	/// B→C, the result is A→B, B→A and C→B, because B already has an entry when the second pair
	/// arrives. The first mapping for a key wins.
	/// </summary>
	static VersusImages()
	{
		var updatedReplacement = new Dictionary<MonsterKind, MonsterKind>();
		foreach (var keyValuePair in persReplacement)
		{
			if (!updatedReplacement.ContainsKey(keyValuePair.Key))
			{
				updatedReplacement.Add(keyValuePair.Key, keyValuePair.Value);
			}
			if (!updatedReplacement.ContainsKey(keyValuePair.Value))
			{
				updatedReplacement.Add(keyValuePair.Value, keyValuePair.Key);
			}
		}
		persReplacement = updatedReplacement;
	}

	/// <summary>
	/// True when the two kinds are equal or when mon1 is mon2's replacement, so a character and its
	/// alternative count as the same character.
	/// </summary>
	private static bool IsSameChar(MonsterKind mon1, MonsterKind mon2)
	{
		if (mon1 == mon2)
		{
			return true;
		}
		MonsterKind replacementresult;
		if (persReplacement.TryGetValue(mon2, out replacementresult))
		{
			return mon1 == replacementresult;
		}
		return false;
	}

	/// <summary>
	/// Returns false and hides the holder when there is no texture set, so callers can hide related
	/// UI.
	/// </summary>
	private static bool SetTexture(UI2DSprite holder, MonsterTextureAlternative textureSet, bool takeOriginal)
	{
		if (textureSet != null)
		{
			holder.sprite2D = textureSet.GetCharTexture(takeOriginal);
			// Height-based aspect would stop MakePixelPerfect from resizing freely. The aspect is
			// therefore freed for the resize, then restored with the old height, so the width
			// follows the new sprite's ratio at the same height.
			if (holder.keepAspectRatio == UIWidget.AspectRatioSource.BasedOnHeight)
			{
				var height = holder.height;
				holder.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				holder.MakePixelPerfect();
				holder.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
				holder.height = height;
			}
			else
			{
				holder.MakePixelPerfect();
			}
			NGUITools.SetActiveSelf(holder.gameObject, true);
			return true;
		}
		NGUITools.SetActiveSelf(holder.gameObject, false);
		return false;
	}

	public static void SetTexture(UI2DSprite holder, ref MonsterKind monsterKind, VersusImageKind versusImageKind)
	{
		var textureSet = GetTextureSet(ref monsterKind, versusImageKind);
		SetRandomTexture(holder, textureSet);
	}

	/// <summary>
	/// If the character has no image, retries with its replacement. monsterKind stays changed to
	/// the replacement even if that lookup also returns null.
	/// </summary>
	private static MonsterTextureAlternative GetTextureSet(ref MonsterKind monsterKind, VersusImageKind versusKind)
	{
		var textureSet = PrefabLibrary.GetVersusImage(monsterKind, versusKind);
		if (textureSet == null && GetAlternative(ref monsterKind))
		{
			textureSet = PrefabLibrary.GetVersusImage(monsterKind, versusKind);
		}
		return textureSet;
	}

	public static bool GetAlternative(ref MonsterKind monsterKind)
	{
		MonsterKind oppKind;
		if (persReplacement.TryGetValue(monsterKind, out oppKind))
		{
			monsterKind = oppKind;
			return true;
		}
		return false;
	}

	private static void SetRandomTexture(UI2DSprite leftTexture, MonsterTextureAlternative texture)
	{
		// Random.Range with int bounds excludes the upper bound, so it returns 0 or 1 and this is
		// a 50/50 choice.
		bool leftOrig = Random.Range(0, 2) < 1;
		SetTexture(leftTexture, texture, leftOrig);
	}

	public static void SetTextures(UI2DSprite leftTexture, UI2DSprite rightTexture, ref MonsterKind leftPers,
		ref MonsterKind rightPers, VersusImageKind versusKind)
	{
		// Identical characters on both sides move the right side to its replacement when one
		// exists.
		if (leftPers == rightPers)
		{
			GetAlternative(ref rightPers);
		}
		bool leftOrig = Random.Range(0, 2) < 1;
		bool rightOrig = leftOrig;
		// If the two sides are still one character or a character and its alternative, the right
		// side takes the opposite texture variant so the two portraits differ.
		if (IsSameChar(leftPers, rightPers))
		{
			rightOrig = !rightOrig;
		}
		else
		{
			rightOrig = Random.Range(0, 2) < 1;
		}
		SetTexture(leftTexture, GetTextureSet(ref leftPers, versusKind), leftOrig);
		SetTexture(rightTexture, GetTextureSet(ref rightPers, versusKind), rightOrig);
	}

	public static void SetSingleTexture(UI2DSprite leftTexture, MonsterKind leftPers, GameObject leftCornerObject,
		VersusImageKind versusImageKind)
	{
		bool leftOrig = Random.Range(0, 2) < 1;
		if (!SetTexture(leftTexture, GetTextureSet(ref leftPers, versusImageKind), leftOrig))
		{
			NGUITools.SetActiveSelf(leftCornerObject, false);
		}
	}

	private static Dictionary<MonsterKind, MonsterKind> persReplacement = new Dictionary<MonsterKind, MonsterKind>();
}
