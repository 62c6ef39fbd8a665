// Stand-in for UnityEngine.Input: keys, mouse buttons and typed text the host gives, each down for one frame and up the frame after.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> queued = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
		static HashSet<int> buttonsQueued = new HashSet<int>(), buttons = new HashSet<int>(), buttonsReleased = new HashSet<int>();
		static Vector3 clickAt;
		static string typed = "";

		public static string inputString { get; private set; } = "";

		public static Vector3 mousePosition { get; set; }

		public static DeviceOrientation deviceOrientation
		{
			get { return DeviceOrientation.Unknown; }
		}

		public static void Press(KeyCode key)
		{
			queued.Add(key);
		}

		public static void Type(string text)
		{
			typed += text;
		}

		public static void Click(int button, Vector3 position)
		{
			buttonsQueued.Add(button);
			clickAt = position;
		}

		public static void NextFrame()
		{
			released = held;
			held = queued;
			queued = new HashSet<KeyCode>();
			inputString = typed;
			typed = "";
			buttonsReleased = buttons;
			buttons = buttonsQueued;
			buttonsQueued = new HashSet<int>();
			if (buttons.Count > 0)
				mousePosition = clickAt;
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		/// <summary>
		/// In this stub a key is down only for the frame after Press, so this gives the same as
		/// GetKey. In Unity, GetKeyDown is true only on the frame the key goes down.
		/// </summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return released.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return buttons.Contains(button);
		}

		/// <summary>
		/// This gives the same as GetMouseButton here. In Unity it is true only on the frame the
		/// button goes down.
		/// </summary>
		public static bool GetMouseButtonDown(int button)
		{
			return buttons.Contains(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return buttonsReleased.Contains(button);
		}
	}

	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		RightArrow = 275,
		LeftArrow = 276,
		Delete = 127,
		KeypadMinus = 269,
		KeypadPlus = 270,
		F2 = 283,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308
	}
}
