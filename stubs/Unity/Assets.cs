// Stand-in for Unity's asset types (UnityEngine): Texture, Texture2D (pixels kept in memory), Sprite, Font, AudioClip. Nothing is drawn or played.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	// Pixels row by row from the bottom-left corner, as Unity stores them
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y) => pixels[y * width + x];

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				System.Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
			return block;
		}

		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

		public void SetPixels(Color[] colors) { System.Array.Copy(colors, pixels, pixels.Length); }

		// Uploads to the graphics card in Unity; here the pixels are already where they are read
		public void Apply() { }
	}

	// A blank sprite (Resources' placeholder) shows a 32x32 clear texture
	public class Sprite : Object
	{
		public Texture2D texture = new Texture2D(32, 32);
		public Rect textureRect = new Rect(0f, 0f, 32f, 32f);
		public float pixelsPerUnit = 100f;
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}
}
