// Stand-in for UnityEngine.Time: a fixed 1/30 s per frame, scaled by timeScale, so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now, real, levelStart, fixedNow;
		internal static int frames;
		internal static float delta;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float time
		{
			get { return (float)now; }
		}

		public static float deltaTime
		{
			get { return delta; }
		}

		public static float smoothDeltaTime
		{
			// Same as deltaTime; Unity returns a smoothed average of recent frame times.
			get { return delta; }
		}

		public static float unscaledDeltaTime
		{
			get { return frames > 0 ? 1f / 30f : 0f; }
		}

		public static float unscaledTime
		{
			get { return (float)real; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)real; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)(now - levelStart); }
		}

		public static int frameCount
		{
			get { return frames; }
		}

		internal static void Reset()
		{
			now = real = levelStart = fixedNow = 0;
			frames = 0;
			delta = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
