// Stand-in for UnityEngine.Random: seedable pseudo-random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static int current;
		static System.Random rng = new System.Random(0);

		public static int seed
		{
			get { return current; }
			set { InitState(value); }
		}

		public static void InitState(int value)
		{
			current = value;
			rng = new System.Random(value);
		}

		public static int Range(int min, int max)
		{
			return max > min ? rng.Next(min, max) : min;
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static float value
		{
			// Gives [0, 1) here; Unity's Random.value can also return 1.
			get { return (float)rng.NextDouble(); }
		}
	}
}
