// Stand-in for Unity's Camera, Renderer, SpriteRenderer, Canvas, ParticleSystem and Animator (UnityEngine): state only, nothing is drawn; visibility follows the main camera's view.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Orthographic, looking down z, unrotated; the view is 2 * orthographicSize high at Screen's aspect
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		// The first enabled camera on an active object tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.cameras)
					if (!c.destroyed && c.enabledField && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public int pixelHeight => Screen.height;

		float HalfWidth => orthographicSize * Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x / Screen.width - 0.5f) * 2f * HalfWidth, c.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(((position.x - c.x) / (2f * HalfWidth) + 0.5f) * Screen.width, ((position.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, position.z - c.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		internal bool Sees(Bounds b)
		{
			Vector3 c = transform.position;
			return Math.Abs(b.center.x - c.x) <= HalfWidth + b.size.x / 2f && Math.Abs(b.center.y - c.y) <= orthographicSize + b.size.y / 2f;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		[NonSerialized] bool visible;

		public bool isVisible => visible;

		// Around the sprite (textureRect / pixelsPerUnit, scaled and rotated); a point without one
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Sprite sprite = (this as SpriteRenderer)?.sprite;
				if (!sprite)
					return new Bounds(t.position, Vector3.zero);
				Vector3 s = t.lossyScale, r = t.rotation * Vector3.right;
				float w = sprite.textureRect.width / sprite.pixelsPerUnit * Math.Abs(s.x), h = sprite.textureRect.height / sprite.pixelsPerUnit * Math.Abs(s.y);
				float cos = Math.Abs(r.x), sin = Math.Abs(r.y);
				return new Bounds(t.position, new Vector3(cos * w + sin * h, sin * w + cos * h, 0f));
			}
		}

		// After each frame: what the main camera sees; OnBecameVisible/OnBecameInvisible on a change (inactive objects are left as they are)
		internal static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			foreach (Renderer r in Engine.renderers.ToArray())
			{
				if (r.destroyed || !r.gameObject.activeInHierarchy)
					continue;
				bool seen = cam && r.enabled && (!(r is SpriteRenderer sr) || sr.sprite) && cam.Sees(r.bounds);
				if (seen == r.visible)
					continue;
				r.visible = seen;
				Engine.SendAll(r.gameObject, seen ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
	}

	public class Canvas : Behaviour
	{
	}

	// Play state only; no particles
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; } = true;

		public void Play() => isPlaying = true;

		public void Play(bool withChildren)
		{
			Play();
			if (withChildren)
				foreach (Transform child in transform.children)
					child.GetComponent<ParticleSystem>()?.Play(true);
		}

		public void Pause() => isPlaying = false;
		public void Stop() => isPlaying = false;
	}

	// No state machine: the triggers set are recorded
	public class Animator : Behaviour
	{
		[NonSerialized] internal readonly List<int> triggers = new List<int>();

		public void SetTrigger(int id) => triggers.Add(id);

		public static int StringToHash(string name)
		{
			int hash = 17;
			foreach (char c in name)
				hash = hash * 31 + c;
			return hash;
		}
	}
}
