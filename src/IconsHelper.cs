/*
 * Maps icons, gift types and reward types to NGUI sprite names built from kebab-case enum names.
 * Get adds a size suffix or wraps the name for inline font use. The Convert overloads pick an icon
 * per type and fall back to mail or artifact names.
 */
using System.Text;

public static class IconsHelper
{
	public static string Get(Icons icon, IconSize size = IconSize.Normal)
	{
		string name = Kebab(icon.ToString());
		switch (size)
		{
			case IconSize.Big:
				return "icon-" + name + "-big";
			case IconSize.Small:
				return "icon-" + name + "-small";
			case IconSize.Font:
				// Font size gives a bracketed tag, such as "[life]", with no icon- prefix.
				return "[" + name + "]";
			default:
				return "icon-" + name;
		}
	}

	public static string Convert(GiftType type)
	{
		switch (type)
		{
			case GiftType.LIFE:
				return Get(Icons.Life);
			case GiftType.GIFT:
				return Get(Icons.AddLife);
			case GiftType.UNLOCK:
			case GiftType.UNLOCK_ACCEPTED:
				return Get(Icons.Key);
			case GiftType.ACCEPT:
				return Get(Icons.Accept);
			case GiftType.REJECT:
				return Get(Icons.Reject);
			default:
				return Get(Icons.Mail);
		}
	}

	public static string Convert(RewardType rewardType, string item)
	{
		switch (rewardType)
		{
			case RewardType.RUBIES:
				return Get(Icons.Ruby);
			case RewardType.GOLD:
				return Get(Icons.Gold);
			case RewardType.LIFE:
				return Get(Icons.Life);
			case RewardType.STARS:
				return Get(Icons.Star);
			case RewardType.UNLIMITED_LIVES:
				return Get(Icons.LifeUnlimited);
			case RewardType.BOOSTER:
				// Booster names are built raw, with no prefix and no kebab-case conversion of the
				// item.
				return "Booster" + item;
			default:
				// Any other reward type is treated as an artifact, so item must hold its name.
				return "artifact-" + Kebab(item);
		}
	}

	public static string Convert(RewardType rewardType, SpellKind spellKind, ArtifactKind artifactKind)
	{
		// Only the enum that matches the reward type is used; the other argument is ignored.
		return Convert(rewardType, rewardType == RewardType.BOOSTER ? spellKind.ToString() : artifactKind.ToString());
	}

	private static string Kebab(string name)
	{
		StringBuilder result = new StringBuilder();
		for (int i = 0; name != null && i < name.Length; i++)
		{
			// A hyphen goes only at a lowercase-to-uppercase boundary: LifeUnlimited becomes
			// life-unlimited, while a run of capitals gets no hyphens.
			if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1]))
			{
				result.Append('-');
			}
			result.Append(char.ToLowerInvariant(name[i]));
		}
		return result.ToString();
	}
}
