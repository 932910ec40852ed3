// Stand-in for Unity's UI (UnityEngine.UI): Graphic, Image, RawImage, Text, Selectable, Button; what they would show is kept as state.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;

		// A Graphic requires a RectTransform (Unity's RequireComponent): the object's Transform becomes one
		public RectTransform rectTransform => gameObject.AddComponent<RectTransform>();

		public virtual void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;

		// The sprite's size in pixels
		public override void SetNativeSize()
		{
			if (sprite)
				rectTransform.sizeDelta = new Vector2(sprite.textureRect.width, sprite.textureRect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Selectable : UIBehaviour
	{
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
