/*
 * Extension helpers for NGUI sprites, activation, two-digit formatting and semicolon-joined
 * strings.
 */
using UnityEngine;

public static class SdUtils
{
	public static void SetSpriteName(this Transform transform, string name)
	{
		// Checks the transform itself first, then its children.
		UISprite sprite = transform.GetComponent<UISprite>() ?? transform.GetComponentInChildren<UISprite>();
		if (sprite != null)
		{
			sprite.spriteName = name;
		}
	}

	public static bool SpriteExists(UISprite sprite, string name)
	{
		return sprite != null && sprite.atlas != null && sprite.atlas.GetSprite(name) != null;
	}

	public static void SetActiveSelf(this GameObject go, bool state)
	{
		NGUITools.SetActiveSelf(go, state);
	}

	public static string Format00(this int value)
	{
		// Pads to two digits: 5 gives "05", and 123 stays "123".
		return value.ToString("00");
	}

	public static void AppendSemicolon(this System.Text.StringBuilder builder, string value)
	{
		// Leaves a trailing semicolon after each value, e.g. "a;b;".
		builder.Append(value).Append(';');
	}
}
