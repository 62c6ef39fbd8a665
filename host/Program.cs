// The start: plays Unity's part for the game (scene table, inspector placeholders, frames, typed commands).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Builds each game scene's objects by reflection on the Game assembly, fills unset inspector
/// fields with blank placeholders, and runs a text command loop over standard input. All state is
/// static: Start resets the player and calls Register, which adds the scene builders with
/// Player.AddScene, before scene 0 is loaded.
/// </summary>
public static class HostScenes
{
	const string Usage = "usage: host [--data DIR] [--server URL] [--partner NAME] [--flag NAME]...";
	/// <summary>
	/// The Game assembly, loaded on the first Find call and kept; Fill uses it to tell game types
	/// from engine and NGUI types.
	/// </summary>
	static Assembly game;
	/// <summary>
	/// Components added by Add that still wait for placeholders; Fill drains it after each scene
	/// build and at the end of Register.
	/// </summary>
	static List<Component> unfilled = new List<Component>();
	/// <summary>
	/// How many placeholders an array or List field of this name gets in Fill; any other collection
	/// field gets one. For example, jelly gets jelly0 to jelly3.
	/// </summary>
	static Dictionary<string, int> lengths = new Dictionary<string, int>
	{
		{ "playingObjectPrefabs", 7 }, { "fantikPrefabs", 7 }, { "horizontalPrefabs", 7 }, { "verticalPrefabs", 7 },
		{ "bomb", 7 }, { "bonusTimeCandyPrefabs", 7 }, { "bonusMoveCandyPrefabs", 7 }, { "Harvest", 7 }, { "Cake", 7 },
		{ "jelly", 4 }, { "creme", 4 }, { "gravityPrefabs", 4 }, { "TextMeshesShadow", 8 }
	};
	// The buttons a prefab's or scene object's inspector wires: pairs of the button's name and the method of the prefab's component it runs.
	static Dictionary<string, string[]> inspectorButtons = new Dictionary<string, string[]>
	{
		{ "LevelPausePopup", new[] { "RestartButton", "RestartLevel", "ToMapButton", "ToMenu" } }, { "GiftCardPopup", new[] { "ActivateButton", "ActivateGiftCard" } },
		{ "LevelEditorPopup", new[] { "LoadEditorButton", "LoadEditorButton", "LoadUnCheckedLevelButton", "LoadUnCheckedLevelButton", "LoadCheckedLevelButton", "LoadCheckedLevelButton" } },
		{ "SettingsPopup", new[] { "ControlsButton", "OpenControlSettings", "RestartButton", "RestartGame", "QuitToMenuButton", "QuitToMainMenu", "QuitButton", "QuitGame" } },
		{ "MenuSettingsPopup", new[] { "ControlsButton", "OpenControlSettings" } }, { "MailBoxButton", new[] { "AcceptButton", "AcceptSingle" } },
		{ "QuitMissionPopup", new[] { "QuitButton", "EndGame", "RestartButton", "RestartGame" } }, { "SpecialSalesButton", new[] { "button", "ShowOfferPopup" } },
		{ "RequestGiftPopup", new[] { "AcceptButton", "AcceptRequest", "DeclineButton", "DeclineRequest" } }, { "RequestKeyPopup", new[] { "AcceptButton", "AcceptRequest", "DeclineButton", "DeclineRequest" } }
	};
	// The children a prefab holds besides its fields (NAME:COMPONENT; an eventType field takes the name), and the components that
	// sit beside a placeholder of a type or field.
	static Dictionary<string, string[]> prefabChildren = new Dictionary<string, string[]>
	{
		{ "SettingsPopup", new[] { "QualitySlider", "VoicesVolumeSlider" } }, { "MenuSettingsPopup", new[] { "QualitySlider", "VoicesVolumeSlider" } },
		{ "InviteFriendsPopup", new[] { "Event10:InviteEventButton", "Event20:InviteEventButton", "Event40:InviteEventButton" } }
	};
	/// <summary>
	/// An extra component Fill adds beside a placeholder whose type name or field name is a key
	/// here, before the placeholder's own component.
	/// </summary>
	static Dictionary<string, Type> companions = new Dictionary<string, Type> { { "CampaignSelectionButton", typeof(UIButton) }, { "toggleButton", typeof(UISprite) } };
	/// <summary>
	/// The PartnerKind name chosen in Start, in the enum's own spelling; the Loader builder reads
	/// it when scene 0 is built.
	/// </summary>
	static string partnerName;

	/// <summary>
	/// Exits with code 1 when the arguments are refused; otherwise reads one command per line until
	/// input ends or the quit command sets Player.quitting.
	/// </summary>
	public static void Main(string[] args)
	{
		if (!Start(args))
		{
			Environment.ExitCode = 1;
			return;
		}
		for (string line; !Player.quitting && (line = Console.ReadLine()) != null;)
		{
			// An exception from one command is printed, and the loop goes on with the next line.
			try
			{
				Console.Write(Execute(line));
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}
	}

	// Parses the command line, resets the player, registers the scenes and ProjectConfig, applies the settings, loads scene 0.
	public static bool Start(params string[] args)
	{
		string data = "data", server = null, partner = "PlaystoreAndroid";
		List<object> flags = new List<object>();
		// Arguments come in pairs, each option followed by its value, so an odd count or an
		// unknown option prints Usage and refuses.
		for (int i = 0; i < args.Length; i += 2)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			// A --flag value must be a member name of Flag, in any case; the name check after
			// TryParse refuses values such as 3 or comma-joined lists, which TryParse also
			// accepts.
			if (value != null && args[i] == "--data")
				data = value;
			else if (value != null && args[i] == "--server")
				server = value;
			else if (value != null && args[i] == "--partner")
				partner = value;
			else if (value != null && args[i] == "--flag" && Enum.TryParse(Find("Flag"), value, true, out object flag) && value.Equals(Enum.GetName(Find("Flag"), flag), StringComparison.OrdinalIgnoreCase))
				flags.Add(flag);
			else
			{
				Console.WriteLine(Usage);
				return false;
			}
		}
		Type kind = Find("PartnerKind");
		// Without a PartnerKind type, the name is taken as typed; otherwise it must parse
		// case-insensitively as a member name, not a number, and is kept in the enum's spelling,
		// so xiaomi matches the Xiaomi check in scene 0 if that is the member's spelling.
		string parsed = kind == null ? partner : Enum.TryParse(kind, partner, true, out object named) ? Enum.GetName(kind, named) : null;
		if (parsed == null || parsed == "Cheats" || !partner.Equals(parsed, StringComparison.OrdinalIgnoreCase))
		{
			Console.WriteLine("host: partner " + partner + " refused: name a PartnerKind other than Cheats");
			return false;
		}
		partner = partnerName = parsed;
		Player.Reset();
		// The data directory is created if absent, and its full path becomes
		// Application.persistentDataPath.
		Application.persistentDataPath = Directory.CreateDirectory(Path.GetFullPath(data)).FullName;
		Register();
		// Server and partner are set after Register and before scene 0 loads; a missing part of
		// the path makes Set return false, which is reported instead of failing.
		if (server != null && !Set("The.setup.LobbyServerAddress", server))
			Console.WriteLine("host: The.setup.LobbyServerAddress is not built yet, --server skipped");
		// A non-short-circuit | so both partner paths are tried, even when the first succeeds.
		if (!(Set("The.config.partner", partner) | Set("The.partnerSetup.partner", partner)))
			Console.WriteLine("host: The partner setting is not built yet, --partner skipped");
		// Each parsed flag is added to The.config.flags through the set's own Add method, found by
		// reflection because its type comes from the Game assembly.
		object config = Find("The").GetField("config").GetValue(null), set = config.GetType().GetField("flags").GetValue(config);
		flags.ForEach(flag => set.GetType().GetMethod("Add").Invoke(set, new[] { flag }));
		Player.LoadScene(0);
		return true;
	}

	public static void Register()
	{
		// Each builder runs when its scene loads, after Scene has added the main camera and before
		// Fill gives the new components placeholders.
		Scene(0, "Loader", () =>
		{
			Component selector = Root("Loader", "LoaderSelector");
			// For the Xiaomi partner, the plain Android loader becomes a disabled child of the
			// selector and is handed both to the selector and to the Xiaomi loader.
			if (selector != null && partnerName == "Xiaomi")
			{
				Component xiaomi = Root("XiaomiLoader", "XiaomiLoader"), android = Root("androidLoader", "LoaderLogic");
				android.transform.SetParent(selector.transform, false);
				((Behaviour)android).enabled = false;
				selector.GetType().GetField("androidLoader").SetValue(selector, android);
				xiaomi.GetType().GetField("loader").SetValue(xiaomi, android.gameObject);
			}
			Root("LogoScene", "LogoScene");
			Root("VgInterstitialNGUI", "VgInterstitialNGUI");
		});
		Scene(1, "Menu", () =>
		{
			Root("ScreenManager", "ScreenManager");
			Component ui = Root("MainMenuUi", "MainMenuUi", "LoginButtons");
			Component logic = Root("MainMenu", "MainMenuLogic");
			if (ui != null && logic != null)
				logic.GetType().GetField("mainMenuButton").SetValue(logic, ui);
			if (ui != null)
			{
				// A dotted method names a static method; trailing arguments are parsed as enum
				// values of its parameters, so LanguagePickerPopup must be a member of ShowPopup's
				// parameter type.
				Button(ui, "playButton", "PlayGame");
				Button(ui, "levelEditorButton", "OpenLevelEditor");
				Button(ui, "settingsButton", "MenuSettingsPopup.ShowPopup");
				Button(ui, "languageButton", "GuiBase.ShowPopup", "LanguagePickerPopup");
				Button(ui, "giftCardButton", "GuiBase.ShowPopup", "GiftCardPopup");
				// This button hangs from the logic object and fills its field, unlike the others
				// on the UI.
				Button(logic, "myUidButton", "ShowMyUIDPopup");
				// A NAME:TYPE entry is reversed into TYPE, NAME, so PaymentsCurrencyIcon:UISprite
				// gets a UISprite, then a PaymentsCurrencyIcon, and Child returns the UISprite; a
				// bare NAME adds one component of that name.
				foreach (string part in new[] { "RateGameButton", "TechnicalHelpButton", "ToggleShortcutsButton", "StarringButton", "RemoveAdsButton", "OkGroupButton",
					"EventButton", "ToastButton", "AchievementsButton", "LeaderboardsButton", "PaymentsCurrencyIcon:UISprite", "SocialNetworkIcon:UISprite" })
					Child(ui, part.Split(':')[0], part.Split(':').Reverse().ToArray());
				// The partner sign-in buttons, their partner left unset, so PartnerLoginButton gives each its partner by its name.
				Component login = ui.GetComponent(Find("LoginButtons"));
				// partnerButtons must already hold a list; the four buttons are appended to it in
				// this order.
				IList partners = (IList)login.GetType().GetField("partnerButtons").GetValue(login);
				foreach (string name in new[] { "ConnectWithFBButton", "ConnectWithOkButton", "ConnectWithGoogleButton", "ConnectWithKakaoButton" })
				{
					Component b = Child(ui, name, "PartnerLoginButton");
					partners.Add(b);
				}
			}
			Root("ZenmerexLoaderFake", "ZenmerexLoaderFake");
		});
		Scene(2, "Game", () =>
		{
			Root("GamePrefabs", "GamePrefabs", "SoundFxManager");
			Component gui = Root("GameGui", "GameGui"), panel = Root("boosterPanel", "BoosterPanel");
			if (gui != null && panel != null)
			{
				panel.transform.SetParent(gui.transform, false);
				gui.GetType().GetField("boosterPanel").SetValue(gui, panel);
				// One BoosterButton per spell, each under the booster panel, with its spell field
				// parsed from the name, so every name must be a member of that field's enum.
				foreach (string spell in new[] { "TimeFreeze", "Shuffle", "Joker", "Mega", "Killer", "AddMoves", "AddTime" })
				{
					Component b = Root(spell, "BoosterButton");
					b.transform.SetParent(panel.transform, false);
					b.GetType().GetField("spell").SetValue(b, Enum.Parse(b.GetType().GetField("spell").FieldType, spell));
				}
				// topPanel, ConfigPanel and secondLevel are nested in that order; secondLevel
				// starts hidden and is reached through ConfigPanel's field.
				Component top = Child(gui, "topPanel"), options = Child(top, "ConfigPanel", "ConfigPanel"), second = Child(options, "secondLevel");
				gui.GetType().GetField("topPanel").SetValue(gui, top);
				options.GetType().GetField("secondLevel").SetValue(options, second.gameObject);
				second.gameObject.SetActive(false);
				Child(second, "ScreenShotButton", "ScreenShotButton");
				Button(top, "pauseButton", "GuiBase.ShowPopup", "LevelPausePopup");
				Button(top, "settingsButton", "SettingsPopup.ShowPopup");
			}
			Component logic = Root("GameLogic", "GameLogic");
			// The development level is read from the Levels/L01 text resource and deserialized
			// with a DevLevel prefab; without the resource or GameLogic, the field is not set
			// here.
			TextAsset dev = Resources.Load<TextAsset>("Levels/L01");
			if (logic != null && dev != null)
				logic.GetType().GetField("DevLevel").SetValue(logic, Find("LevelConfig").GetMethod("Deserialize").Invoke(null, new object[] { dev.text, Player.Prefab("DevLevel") }));
		});
		Scene(3, "WorldMap", () =>
		{
			Root("ScreenManager", "ScreenManager");
			Component map = Root("CampaignMap", "CampaignMapUnity");
			// Twenty level buttons, each a LevelButtonWithTotalIndex holding an inner
			// LevelButtonNewUnity child, with totalIndex running from 1 to 20.
			for (int i = 1; map != null && i <= 20; i++)
			{
				Component button = Root("LevelButton" + i, "LevelButtonWithTotalIndex"), inner = Root("levelButton", "LevelButtonNewUnity");
				button.transform.SetParent(map.transform, false);
				// x is 1 for odd and -1 for even indices, while y climbs by 2: button 1 sits at
				// (1, 2), button 2 at (-1, 4).
				button.transform.localPosition = new Vector3(i % 2 * 2 - 1, 2 * i, 0);
				inner.transform.SetParent(button.transform, false);
				button.GetType().GetField("totalIndex").SetValue(button, i);
				button.GetType().GetField("levelButton").SetValue(button, inner);
			}
			// One counter per resource, with the name's prefix parsed into ListenerResourceType;
			// when the counter type is missing, the null checks skip the assignment.
			foreach (string kind in new[] { "Life", "Ruby", "Star", "Mail", "Gold", "PremiumAccount", "Gift", "Friends", "Campaigns" })
			{
				Component counter = Root(kind + "Counter", "ResourcesListenerSmall");
				FieldInfo type = counter?.GetType().GetField("ListenerResourceType");
				type?.SetValue(counter, Enum.Parse(type.FieldType, kind));
			}
			// The map panel is a bare root object; its Transform stands in as the component that
			// the buttons and children hang from.
			Component panel = new GameObject("MapPanel").transform;
			Button(panel, "settingsButton", "MenuSettingsPopup.ShowPopup");
			Child(panel, "SpecialSalesButton", "SpecialSalesButton");
			Component video = Child(panel, "VideoAdButton", "VideoAdButton");
			video.GetType().GetField("place").SetValue(video, Enum.Parse(video.GetType().GetField("place").FieldType, "ScheduledGift"));
			if (map != null)
				Child(map, "ShopButtonWorldMap", "ShopButtonWorldMap");
			Root("WorldMap", "WorldMapLogic");
		});
		Scene(4, "Editor", () =>
		{
			Root("GamePrefabs", "GamePrefabs");
			Root("RuntimeLevelEditor", "RuntimeLevelEditor", "ScreenshotEditor");
		});
		Scene(5, "Comix", () => Root("Comix", "Comix"));
		// ProjectConfig is registered as a resource only when its component could be added.
		GameObject config = Player.Prefab("ProjectConfig");
		if (Add(config, "ProjectConfig") != null)
			Resources.Register("ProjectConfig", config);
		// The GuiSettings prefab's inspector: the preload screen between scenes and the music manager with a blank clip per scene's track.
		Type settings = Find("GuiSettings");
		Component preload = Add(Player.Prefab("LoaderPreloadScreen"), "LoaderPreloadScreen"), music = Add(Player.Prefab("MusicManager"), "MusicManager");
		if (settings != null && preload != null && music != null)
		{
			settings.GetField("preloadScreen").SetValue(null, preload);
			settings.GetField("musicManager").SetValue(null, music);
			// The track list is created with MusicTracks' own field type and gets one MusicConfig
			// per kind, carrying an empty AudioClip named after the kind, which is the name Print
			// shows while it plays.
			IList tracks = (IList)Activator.CreateInstance(music.GetType().GetField("MusicTracks").FieldType);
			foreach (string kind in new[] { "MainMenu", "Map", "InGame" })
			{
				object track = Activator.CreateInstance(Find("MusicConfig"));
				track.GetType().GetField("TrackKind").SetValue(track, Enum.Parse(Find("MusicTrackKind"), kind));
				track.GetType().GetField("Clip").SetValue(track, new AudioClip { name = kind });
				tracks.Add(track);
			}
			music.GetType().GetField("MusicTracks").SetValue(music, tracks);
		}
		// Fills the components this method added outside any scene: ProjectConfig, the preload
		// screen and the music manager.
		Fill();
	}

	// One typed command; returns what it prints.
	public static string Execute(string command)
	{
		string line = command.Trim();
		int space = line.IndexOf(' ');
		// The first word is the verb, and the trimmed remainder is its argument; an empty line
		// prints nothing.
		string verb = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		StringBuilder o = new StringBuilder();
		switch (verb)
		{
			case "":
				break;
			case "frames":
				if (int.TryParse(rest, out int n))
					Player.Run(n);
				else
					o.AppendLine("frames needs a number");
				break;
			case "screen":
				// Prints the tree of each root object through Print, which leaves out inactive
				// ones.
				foreach (GameObject g in Player.Roots)
					Print(o, g, 0);
				break;
			case "click":
			case "send":
				// click takes the whole remainder as the path; send splits at the last space, so
				// send Panel/Button OnPress aims OnPress at Panel/Button. A send without a space,
				// or an empty path, finds no target.
				int cut = verb == "click" ? rest.Length : rest.LastIndexOf(' ');
				GameObject target = cut > 0 ? Target(rest.Substring(0, cut)) : null;
				if (target == null)
					o.AppendLine("no active object at " + (cut > 0 ? rest.Substring(0, cut) : rest));
				else if (verb == "click")
				{
					// The clicked object becomes UICamera.selectedObject before OnClick, so later
					// key commands are delivered to it.
					UICamera.selectedObject = target;
					target.SendMessage("OnClick");
				}
				else
					target.SendMessage(rest.Substring(cut + 1));
				break;
			case "key":
				// Key names are parsed case-sensitively as KeyCode members; the key is pressed on
				// Input, then OnKey goes to the selected object.
				if (Enum.TryParse(rest, out KeyCode key))
				{
					Input.Press(key);
					UICamera.Notify(UICamera.selectedObject, "OnKey", key);
				}
				else
					o.AppendLine("unknown key " + rest);
				break;
			case "type":
				Input.Type(rest);
				break;
			case "gui":
				// gui alone lists the controls; gui CAPTION=TEXT queues TEXT for that caption, and
				// gui CAPTION queues null. Everything after the first = is kept, including further
				// = signs.
				if (rest == "")
					GUI.Controls.ForEach(c => o.AppendLine(c));
				else
					GUI.Queue(rest.Split('=')[0], rest.Contains('=') ? rest.Substring(rest.IndexOf('=') + 1) : null);
				break;
			case "quit":
				Player.quitting = true;
				break;
			default:
				o.AppendLine("unknown command; commands: frames N, screen, click PATH, send PATH MESSAGE, key NAME, type TEXT, gui [CAPTION[=TEXT]], quit");
				break;
		}
		return o.ToString();
	}

	// A path as GameObject.Find takes it; a last part NAME#N is the N-th active child of that name (several objects may share one).
	static GameObject Target(string path)
	{
		// Example: Panel/Item#2 finds Panel, then its second active child named Item. With no
		// slash, no #, a # before the last slash, or no number after it, the whole path goes to
		// GameObject.Find; an N below 1 or past the count gives null.
		int slash = path.LastIndexOf('/'), hash = path.LastIndexOf('#');
		if (hash < slash || slash < 0 || !int.TryParse(path.Substring(hash + 1), out int n))
			return GameObject.Find(path);
		GameObject parent = GameObject.Find(path.Substring(0, slash));
		string name = path.Substring(slash + 1, hash - slash - 1);
		return parent == null ? null : parent.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.name == name && g.activeInHierarchy).ElementAtOrDefault(n - 1);
	}

	static void Print(StringBuilder o, GameObject g, int depth)
	{
		// An inactive object is left out with its whole subtree; each level indents two spaces and
		// shows label text in quotes, the sprite name in brackets and any playing clip.
		if (!g.activeSelf)
			return;
		o.Append(' ', depth * 2).Append(g.name);
		UILabel label = g.GetComponent<UILabel>();
		UISprite sprite = g.GetComponent<UISprite>();
		if (label != null)
			o.Append(" \"").Append(label.text).Append('"');
		if (sprite != null)
			o.Append(" [").Append(sprite.spriteName).Append(']');
		AudioSource audio = g.GetComponent<AudioSource>();
		if (audio != null && audio.isPlaying)
			o.Append(" playing ").Append(audio.clip.name);
		o.AppendLine();
		for (int i = 0; i < g.transform.childCount; i++)
			Print(o, g.transform.GetChild(i).gameObject, depth + 1);
	}

	static void Scene(int index, string name, Action build)
	{
		Player.AddScene(index, name, () =>
		{
			// Every scene gets a camera tagged MainCamera before its own objects, then Fill gives
			// the builder's components placeholders.
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			build();
			Fill();
		});
	}

	// A UIButton in a component's field (or its child of that name) with onClick set to one of its methods, or to a static
	// Type.Method with the given arguments, as the scene's inspector wires it.
	static void Button(Component c, string field, string method, params string[] args)
	{
		// The button is a child of c, named after the field; the field is set only when c's type
		// has it.
		UIButton b = new GameObject(field).AddComponent<UIButton>();
		b.transform.SetParent(c.transform, false);
		c.GetType().GetField(field)?.SetValue(c, b);
		int dot = method.LastIndexOf('.');
		// A plain name binds the instance method of that name on c, which must exist and take no
		// arguments.
		if (dot < 0)
		{
			EventDelegate.Set(b.onClick, (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), c, method));
			return;
		}
		MethodInfo m = Find(method.Substring(0, dot)).GetMethod(method.Substring(dot + 1), BindingFlags.Public | BindingFlags.Static);
		// Arguments are parsed once, here, in parameter order, as enum values of each parameter's
		// type; parameters past the given arguments take their default values.
		object[] values = m.GetParameters().Select((p, i) => i < args.Length ? Enum.Parse(p.ParameterType, args[i]) : p.DefaultValue).ToArray();
		EventDelegate.Set(b.onClick, () => m.Invoke(null, values));
	}

	// A child of a component's object holding the given components; returns the first, or the child's transform.
	static Component Child(Component parent, string name, params string[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		Component[] added = components.Select(type => Add(go, type)).ToArray();
		// Buttons listed for the last component type name are wired to the last added component.
		for (int b = 0; added.Length > 0 && inspectorButtons.TryGetValue(components.Last(), out string[] buttons) && b < buttons.Length; b += 2)
			Button(added.Last(), buttons[b], buttons[b + 1]);
		return added.FirstOrDefault() ?? go.transform;
	}

	static Component Root(string name, params string[] components)
	{
		GameObject go = new GameObject(name);
		// Returns the first component that could be added, or null when none could, which most
		// builders check.
		Component first = null;
		foreach (string type in components)
		{
			Component c = Add(go, type);
			first = first ?? c;
		}
		return first;
	}

	static Type Find(string name)
	{
		try
		{
			// The Game assembly is loaded on first use; a load failure reported as an IOException,
			// such as a missing file, makes lookups return null and is retried on the next call.
			game = game ?? Assembly.Load("Game");
		}
		catch (IOException)
		{
			return null;
		}
		return game.GetType(name);
	}

	static Component Add(GameObject go, string type)
	{
		// Types are looked up in the Game assembly first, then in the assembly that defines
		// UIButton.
		Type t = Find(type) ?? typeof(UIButton).Assembly.GetType(type);
		if (t == null)
		{
			Console.WriteLine("host: " + type + " is not built yet, skipped");
			return null;
		}
		Component c = go.AddComponent(t);
		// Every added component is queued for the next Fill.
		unfilled.Add(c);
		return c;
	}

	// Sets a static path such as The.setup.LobbyServerAddress (fields or properties); false when a part is missing.
	static bool Set(string path, string value)
	{
		// Example: The.config.partner reads the static field config of The with a null target,
		// then sets partner on that object. Middle parts are read and the last is written, with
		// enums parsed case-insensitively; a missing member, a null middle value or a readonly,
		// constant or unwritable member gives false.
		string[] names = path.Split('.');
		Type type = Find(names[0]);
		object target = null;
		for (int i = 1; type != null; i++)
		{
			// The first member of that name is used, whether static or instance, public or not.
			MemberInfo m = type.GetMember(names[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).FirstOrDefault();
			FieldInfo f = m as FieldInfo;
			PropertyInfo p = m as PropertyInfo;
			Type t = f != null ? f.FieldType : p?.PropertyType;
			if (t == null)
				return false;
			if (i < names.Length - 1)
			{
				target = f != null ? f.GetValue(target) : p.GetValue(target);
				type = target?.GetType();
				continue;
			}
			object v = t.IsEnum ? Enum.Parse(t, value, true) : value;
			if (f != null && !f.IsInitOnly && !f.IsLiteral)
				f.SetValue(target, v);
			else if (p != null && p.CanWrite)
				p.SetValue(target, v);
			else
				return false;
			return true;
		}
		return false;
	}

	static void Fill()
	{
		// A copy is walked because filling adds components to the list; Clear then empties it,
		// including those added during this pass.
		foreach (Component c in unfilled.ToArray())
			Fill(c, 0);
		unfilled.Clear();
	}

	// Gives each unset inspector field of a GameObject or Component type a blank placeholder carrying that type (for an abstract
	// game type, its one concrete subclass); GamePrefabs' prefabs get a sprite child (a cake one per life) as the candy code
	// reads, the changeling its animated Changeling; the level popup holds one of each level-gate button among its children, other
	// prefabs the children, buttons and companions listed above; a row's field of its owner's type points at the owner; a progress
	// bar is a slider, which takes the arrow keys.
	static void Fill(Component c, int depth)
	{
		// popup is null when the Game assembly lacks IngamePopup, and the popup-only steps below
		// then do not apply.
		Type popup = Find("IngamePopup"), gate = Find("LevelRequirementsButton");
		// Fields come from c's type and each base type in the Game assembly; at depth 5 nothing
		// more is filled, which ends the recursion through placeholders.
		for (Type t = c.GetType(); depth < 5 && t.Assembly == game; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				// e is the element type of an array or List<T> field, otherwise the field's own
				// type.
				Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
				object v = f.GetValue(c);
				// Skipped: readonly and NonSerialized fields, non-public fields without
				// SerializeField, and fields already holding a non-empty list or a live object.
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || (v is IList l ? l.Count > 0 : (v as UnityEngine.Object) != null))
					continue;
				// An abstract game type is replaced by its concrete subclasses; only a single
				// subclass leads to a placeholder.
				Type[] only = e.IsAbstract && e.Assembly == game ? game.GetTypes().Where(k => k.IsSubclassOf(e) && !k.IsAbstract).ToArray() : new[] { e };
				if (e != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(e) || only.Length != 1 || only[0].IsAbstract))
					continue;
				bool many = e != f.FieldType;
				// A collection of popups gets one of each concrete IngamePopup subclass, sorted by
				// name; other collections take their count from lengths, and single fields get
				// one.
				Type[] kinds = many && e == popup ? game.GetTypes().Where(k => k.IsSubclassOf(popup) && !k.IsAbstract).OrderBy(k => k.Name).ToArray()
					: Enumerable.Repeat(only[0], many && lengths.TryGetValue(f.Name, out int n) ? n : 1).ToArray();
				Array made = Array.CreateInstance(e, kinds.Length);
				for (int i = 0; i < kinds.Length; i++)
				{
					// The name is the subclass name when it differs from the element type,
					// otherwise the field name, with the index added for collections:
					// playingObjectPrefabs0 to playingObjectPrefabs6.
					string name = kinds[i] != e ? kinds[i].Name : many ? f.Name + i : f.Name;
					// A field is a prefab asset when its name joined with its declaring type's
					// name contains prefab in any case, except tutorialScreen and buttonPrefab;
					// every popup is one too. Field bomb on GamePrefabs makes bombGamePrefabs, so
					// bomb comes from Player.Prefab; assets stay unparented, while other
					// placeholders become children of c.
					bool asset = (f.Name + t.Name).IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 && f.Name != "tutorialScreen" && f.Name != "buttonPrefab" || popup != null && popup.IsAssignableFrom(kinds[i]);
					GameObject go = asset ? Player.Prefab(name) : new GameObject(name);
					if (popup != null && popup.IsAssignableFrom(kinds[i]))
						go.AddComponent<UIPanel>();
					for (int k = asset && t.Name == "GamePrefabs" ? (f.Name == "Cake" ? 8 : 1) : 0; k > 0; k--)
						new GameObject("sprite").AddComponent<SpriteRenderer>().transform.SetParent(go.transform, false);
					if (asset && f.Name == "changeling" && t.Name == "GamePrefabs")
					{
						Animator a = Add(go, "Changeling").gameObject.AddComponent<Animator>();
						a.eventTrigger = "Changed";
						a.eventFunction = "OnChange";
					}
					if (!asset)
						go.transform.SetParent(c.transform, false);
					if (f.Name == "errorButton")
						go.SetActive(false);
					if (companions.TryGetValue(kinds[i].Name, out Type beside) || companions.TryGetValue(f.Name, out beside))
						go.AddComponent(beside);
					// A UIProgressBar field gets a UISlider; a bar gets a foreground widget, and a
					// sprite gets an atlas.
					Type kind = kinds[i] == typeof(UIProgressBar) ? typeof(UISlider) : kinds[i];
					// A GameObject field takes the object itself and a Transform field its
					// transform, with no component added.
					Component added = kind == typeof(GameObject) ? null : kind == typeof(Transform) ? go.transform : go.AddComponent(kind);
					if (added is UIProgressBar bar)
						bar.foregroundWidget = go.AddComponent<UIWidget>();
					if (added is UISprite sprite)
						sprite.atlas = go.AddComponent<UIAtlas>();
					made.SetValue(added == null ? go : (object)added, i);
					if (f.Name == "LivesListener")
						added.GetType().GetField("ListenerResourceType").SetValue(added, Enum.Parse(Find("ResourceType"), "Life"));
					if (added != null && kinds[i].Assembly == game)
					{
						// Each public field of the placeholder whose game type the owner c fits is
						// pointed back at c, acceptOnClick is set where present, and the
						// placeholder is filled one level deeper.
						foreach (FieldInfo owner in kinds[i].GetFields().Where(b => b.FieldType.Assembly == game && b.FieldType.IsInstanceOfType(c)))
							owner.SetValue(added, c);
						kinds[i].GetField("acceptOnClick")?.SetValue(added, true);
						Fill(added, depth + 1);
					}
					for (int b = 0; added != null && inspectorButtons.TryGetValue(kinds[i].Name, out string[] buttons) && b < buttons.Length; b += 2)
						Button(added, buttons[b], buttons[b + 1]);
					// DifficultySelectorPopup gets one child per LevelRequirementsButton subclass,
					// named and typed by it in name order; other types take prefabChildren. For
					// Event10:InviteEventButton, the child Event10 gets an InviteEventButton, with
					// eventType parsed from Event10.
					string[] parts = kinds[i].Name == "DifficultySelectorPopup" ? game.GetTypes().Where(k => k.IsSubclassOf(gate)).Select(k => k.Name).OrderBy(k => k).ToArray()
						: prefabChildren.TryGetValue(kinds[i].Name, out string[] listed) ? listed : new string[0];
					foreach (string part in parts)
					{
						Component child = Child(go.transform, part.Split(':')[0], part.Split(':').Last());
						FieldInfo eventType = child.GetType().GetField("eventType");
						eventType?.SetValue(child, Enum.Parse(eventType.FieldType, child.name));
						// The child is filled at once here, so it is taken off the queue.
						unfilled.Remove(child);
						Fill(child, depth + 1);
					}
				}
				// Arrays take made as it is, Lists are built from it through their collection
				// constructor, and a single field gets its one element.
				f.SetValue(c, f.FieldType.IsArray ? made : many ? Activator.CreateInstance(f.FieldType, new object[] { made }) : made.GetValue(0));
			}
	}
}
