// Stand-in for small Unity types (UnityEngine): LayerMask, the enums KeyCode/Space/CursorMode/CursorLockMode/FontStyle/TextAnchor, the attributes Header/HideInInspector/SerializeField, GUIStyle, ContactPoint2D.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		// The project's layer table
		public static int NameToLayer(string layerName)
		{
			// The names are fixed in this code and compared exactly; an unlisted name gives -1, as
			// Unity gives for a layer that is not defined.
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				case "Player": return 8;
				case "PlayerClone": return 9;
				case "Wall": return 10;
				case "HideBehindItems": return 11;
				default: return -1;
			}
		}
	}

	public enum KeyCode { Alpha0 = 48, Alpha2 = 50, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, B = 98, H = 104, J = 106, K, L, N = 110, O, T = 116, U, UpArrow = 273, DownArrow }
	public enum Space { World, Self }
	public enum CursorMode { Auto }
	public enum CursorLockMode { None, Confined = 2 }
	public enum FontStyle { Bold = 1 }
	public enum TextAnchor { UpperLeft, MiddleCenter = 4 }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public Font font;
		public FontStyle fontStyle;
		public int fontSize;
		public TextAnchor alignment;
		public Vector2 contentOffset;
		public GUIStyleState normal = new GUIStyleState();
	}

	public struct ContactPoint2D
	{
		public Vector2 point, normal;
	}
}
