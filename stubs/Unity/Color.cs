// Stand-in for Unity's Color (UnityEngine): an RGBA colour of floats in 0..1.
namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color black => new Color(0f, 0f, 0f, 1f);
		public static Color clear => new Color(0f, 0f, 0f, 0f);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
		public static Color green => new Color(0f, 1f, 0f, 1f);
		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);

		/// <summary>
		/// Only this operator exists here; Unity's Color also has +, -, / and scaling by a float,
		/// and more named colours such as blue and cyan.
		/// </summary>
		public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
		// Approximate, as Unity compares colours
		public static bool operator ==(Color x, Color y)
		{
			float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
			return dr * dr + dg * dg + db * db + da * da < 1e-10f;
		}
		public static bool operator !=(Color x, Color y) => !(x == y);

		public static Color HSVToRGB(float H, float S, float V)
		{
			if (S == 0f)
				return new Color(V, V, V);
			float h = H * 6f;
			int i = (int)System.Math.Floor(h);
			float f = h - i, p = V * (1f - S), q = V * (1f - S * f), t = V * (1f - S * (1f - f));
			switch (((i % 6) + 6) % 6)
			{
				case 0: return new Color(V, t, p);
				case 1: return new Color(q, V, p);
				case 2: return new Color(p, V, t);
				case 3: return new Color(p, q, V);
				case 4: return new Color(t, p, V);
				default: return new Color(V, p, q);
			}
		}
	}
}
