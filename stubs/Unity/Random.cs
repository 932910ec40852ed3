// Stand-in for Unity's Random (UnityEngine): one shared generator; InitState(seed) makes the sequence repeat.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// 0..1, both ends included
		public static float value => rng.Next(0x1000001) / (float)0x1000000;

		public static float Range(float min, float max) => min + (max - min) * value;

		// max excluded; an empty range gives min
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;

		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
		{
			Color c = Color.HSVToRGB(Range(hueMin, hueMax), Range(saturationMin, saturationMax), Range(valueMin, valueMax));
			c.a = Range(alphaMin, alphaMax);
			return c;
		}
	}
}
