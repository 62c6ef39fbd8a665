/*
 * Registry of popup prefabs, versus images and music tracks, filled by Add, with one lazily
 * created instance per popup type. Popups are keyed by runtime type, and a later config overwrites
 * earlier entries of the same type or monster kind. GetPreloadedPopup reuses the cached instance
 * until it is destroyed, so all callers share one object per type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class PrefabLibrary
{
	private static Dictionary<Type, IngamePopup> prefabs = new Dictionary<Type, IngamePopup>();
	private static Dictionary<Type, IngamePopup> instances = new Dictionary<Type, IngamePopup>();
	private static Dictionary<MonsterKind, MonsterTextureAlternative> versusImages = new Dictionary<MonsterKind, MonsterTextureAlternative>();
	private static Dictionary<MonsterKind, MonsterTextureAlternative> smallVersusImages = new Dictionary<MonsterKind, MonsterTextureAlternative>();

	public static void Add(List<PrefabConfig> prefabConfig)
	{
		// The music manager is woken even when no configs are passed.
		if (GuiSettings.musicManager != null)
		{
			GuiSettings.musicManager.ManualAwake();
		}
		if (prefabConfig == null)
		{
			return;
		}
		foreach (PrefabConfig config in prefabConfig)
		{
			if (config == null)
			{
				continue;
			}
			if (config.Popups != null)
			{
				foreach (IngamePopup popup in config.Popups)
				{
					if (popup != null)
					{
						// Keyed by GetType, so a subclass registers under its own type rather than
						// IngamePopup.
						prefabs[popup.GetType()] = popup;
					}
				}
			}
			AddImages(versusImages, config.VersusImages);
			AddImages(smallVersusImages, config.SmallVersusImages);
			if (config.MusicTracks != null)
			{
				foreach (MusicConfig music in config.MusicTracks)
				{
					if (music != null)
					{
						Music.musics[music.TrackKind] = music;
					}
				}
			}
		}
	}

	private static void AddImages(Dictionary<MonsterKind, MonsterTextureAlternative> images, List<MonsterTextureAlternative> list)
	{
		if (list != null)
		{
			foreach (MonsterTextureAlternative image in list)
			{
				if (image != null)
				{
					images[image.monsterKind] = image;
				}
			}
		}
	}

	public static bool PopupExists(Type popupType)
	{
		return prefabs.ContainsKey(popupType);
	}

	public static IngamePopup GetPreloadedPopup(Type popupType)
	{
		IngamePopup popup;
		// Unity's null check also treats a destroyed instance as missing, and it is then rebuilt.
		if (instances.TryGetValue(popupType, out popup) && popup != null)
		{
			return popup;
		}
		IngamePopup prefab;
		if (!prefabs.TryGetValue(popupType, out prefab))
		{
			Debug.LogError("No popup prefab for " + popupType);
			return null;
		}
		// The copy goes under the first UI root when one exists, otherwise at scene root. It is
		// renamed to the prefab's name and left inactive until shown.
		GameObject go = UIRoot.list.Count > 0 ? NGUITools.AddChild(UIRoot.list[0].gameObject, prefab.gameObject) : Object.Instantiate(prefab.gameObject);
		go.name = prefab.name;
		NGUITools.SetActiveSelf(go, false);
		popup = go.GetComponent(popupType) as IngamePopup;
		popup.SetAsPreloaded();
		instances[popupType] = popup;
		return popup;
	}

	public static MonsterTextureAlternative GetVersusImage(MonsterKind monsterKind, VersusImageKind versusKind)
	{
		MonsterTextureAlternative image;
		(versusKind == VersusImageKind.Small ? smallVersusImages : versusImages).TryGetValue(monsterKind, out image);
		return image;
	}
}
