// Stand-in for Unity's UnityEngine.Random: a fixed-seed generator so runs repeat; int Range excludes max, float Range includes it.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random(12345);

		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

		public static float Range(float min, float max) => min + (float)(rng.Next(0, 1 << 24) / (double)((1 << 24) - 1)) * (max - min);
	}
}
