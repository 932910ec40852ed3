// Stand-in for Unity's 2D physics (UnityEngine): Rigidbody2D, the 2D colliders, Collision2D, Physics2D.Linecast, the trigger/collision and mouse messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// No gravity (a top-down game); mass 1, inertia 1; drag as Unity's v *= 1 / (1 + drag * dt)
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float drag, angularDrag = 0.05f, angularVelocity;
		public bool isKinematic;
		[NonSerialized] internal Vector2 force;
		[NonSerialized] internal float torque;
		[NonSerialized] internal float? moveRotation;

		public void AddForce(Vector2 force) => this.force += force;
		public void AddTorque(float torque) => this.torque += torque;
		public void MoveRotation(float angle) => moveRotation = angle;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal Rigidbody2D Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var body = t.gameObject.GetComponent<Rigidbody2D>();
					if (body)
						return body;
				}
				return null;
			}
		}

		internal bool Live => !destroyed && enabledField && go.activeInHierarchy;

		// Unscaled, unrotated half size (boxes) or radius (circles)
		internal virtual Vector2 Half => new Vector2(0.5f, 0.5f);
		internal virtual bool Circle => false;

		// In world space: a box becomes the axis-aligned box around it after scale and rotation, a circle takes the larger scale
		internal Shape Shape
		{
			get
			{
				// The shape is centered on the transform with no collider offset; Unity adds the
				// offset and tests a rotated box exactly, so here a rotated box touches things at
				// its larger axis-aligned bounds.
				Transform t = transform;
				Vector3 s = t.lossyScale, dir = t.rotation * Vector3.right;
				float sx = Math.Abs(s.x), sy = Math.Abs(s.y), cos = Math.Abs(dir.x), sin = Math.Abs(dir.y);
				if (Circle)
				{
					float r = Half.x * Math.Max(sx, sy);
					return new Shape { c = t.position, r = r, h = new Vector2(r, r), circle = true };
				}
				float hx = Half.x * sx, hy = Half.y * sy;
				return new Shape { c = t.position, h = new Vector2(cos * hx + sin * hy, sin * hx + cos * hy) };
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		internal override Vector2 Half => size * 0.5f;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2 Half => new Vector2(radius, radius);
		internal override bool Circle => true;
	}

	// Taken as its bounding box: the sprite's, as Unity fits the outline to it
	public class PolygonCollider2D : Collider2D
	{
		internal override Vector2 Half
		{
			get
			{
				Sprite sprite = GetComponent<SpriteRenderer>()?.sprite;
				return sprite ? new Vector2(sprite.textureRect.width, sprite.textureRect.height) / (2f * sprite.pixelsPerUnit) : base.Half;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject;
		public ContactPoint2D[] contacts;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
	}

	internal struct Shape
	{
		public Vector2 c, h;
		public float r;
		public bool circle;

		public bool Near(Shape o) => Math.Abs(c.x - o.c.x) < h.x + o.h.x && Math.Abs(c.y - o.c.y) < h.y + o.h.y;
	}

	// Colliders by the squares of a coarse grid that their bounds cover, so a query looks only at those near it
	internal sealed class Grid<T>
	{
		const float Size = 4f;
		readonly Dictionary<(int, int), List<T>> cells = new Dictionary<(int, int), List<T>>();

		static IEnumerable<(int, int)> Cells(Shape s)
		{
			for (int x = (int)Math.Floor((s.c.x - s.h.x) / Size); x <= (int)Math.Floor((s.c.x + s.h.x) / Size); x++)
				for (int y = (int)Math.Floor((s.c.y - s.h.y) / Size); y <= (int)Math.Floor((s.c.y + s.h.y) / Size); y++)
					yield return (x, y);
		}

		public void Add(Shape s, T item)
		{
			foreach (var cell in Cells(s))
			{
				if (!cells.TryGetValue(cell, out List<T> list))
					cells[cell] = list = new List<T>();
				list.Add(item);
			}
		}

		public IEnumerable<T> Query(Shape s)
		{
			foreach (var cell in Cells(s))
				if (cells.TryGetValue(cell, out List<T> list))
					foreach (T item in list)
						yield return item;
		}
	}

	public static class Physics2D
	{
		sealed class Contact
		{
			public Collider2D a, b;
			public bool trigger;
			public Vector2 point, normal;
		}

		static Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();
		static readonly HashSet<GameObject> hovered = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);

		internal static void Reset()
		{
			contacts.Clear();
			hovered.Clear();
		}

		const float Skin = 0.01f;

		static bool Dynamic(Rigidbody2D body) => body != null && !body.isKinematic;

		internal static void Step(float dt)
		{
			foreach (Rigidbody2D body in Engine.bodies.ToArray())
				if (!body.destroyed && body.gameObject.activeInHierarchy && body.isKinematic)
					Move(body, dt, null);
			var all = new List<(Collider2D col, Shape shape, Rigidbody2D body)>();
			foreach (Collider2D col in Engine.colliders)
				if (col.Live)
					all.Add((col, col.Shape, col.Body));
			// Only colliders without a dynamic body go in, so dynamic bodies never block each
			// other: they overlap and only get collision messages, where Unity pushes them apart.
			var solids = new Grid<(Collider2D col, Shape shape)>();
			foreach (var (col, shape, body) in all)
				if (!col.isTrigger && !Dynamic(body))
					solids.Add(shape, (col, shape));
			foreach (Rigidbody2D body in Engine.bodies.ToArray())
				if (!body.destroyed && body.gameObject.activeInHierarchy && !body.isKinematic)
					Move(body, dt, solids);

			var near = new Grid<int>();
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i].body != null)
					all[i] = (all[i].col, all[i].col.Shape, all[i].body);
				near.Add(all[i].shape, i);
			}
			var current = new Dictionary<(int, int), Contact>();
			for (int i = 0; i < all.Count; i++)
			{
				var (a, sa, ba) = all[i];
				if (ba == null)
					continue;
				// Solid colliders touch within Unity's contact offset
				Shape grown = new Shape { c = sa.c, h = sa.h + new Vector2(Skin, Skin), r = sa.r + Skin, circle = sa.circle };
				foreach (int j in new HashSet<int>(near.Query(grown)))
				{
					var (b, sb, bb) = all[j];
					if (i == j || bb != null && j < i || ReferenceEquals(ba, bb))
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !Dynamic(ba) && !Dynamic(bb))
						continue;
					var key = a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
					Shape own = trigger ? sa : grown;
					if (own.Near(sb) && Overlap(own, sb, out Vector2 point, out Vector2 normal))
						current[key] = new Contact { a = a, b = b, trigger = trigger, point = point, normal = normal };
				}
			}

			Dictionary<(int, int), Contact> previous = contacts;
			contacts = current;
			foreach (var pair in current)
				Report(pair.Value, previous.ContainsKey(pair.Key) ? "Stay2D" : "Enter2D");
			foreach (var pair in previous)
				if (!current.ContainsKey(pair.Key))
					Report(pair.Value, "Exit2D");
		}

		// A dynamic body that would enter a solid collider (or go deeper into one it is in) stops where it touches it and loses its speed into it
		static void Move(Rigidbody2D body, float dt, Grid<(Collider2D col, Shape shape)> solids)
		{
			Transform t = body.transform;
			if (!body.isKinematic)
			{
				body.velocity = (body.velocity + body.force * dt) * (1f / (1f + body.drag * dt));
				body.angularVelocity = (body.angularVelocity + body.torque * Mathf.Rad2Deg * dt) * (1f / (1f + body.angularDrag * dt));
			}
			body.force = Vector2.zero;
			body.torque = 0f;
			if (body.moveRotation.HasValue || body.angularVelocity != 0f)
			{
				Vector3 e = t.rotation.eulerAngles;
				t.rotation = Quaternion.Euler(e.x, e.y, body.moveRotation ?? e.z + body.angularVelocity * dt);
				body.moveRotation = null;
			}
			if (body.velocity.x == 0f && body.velocity.y == 0f)
				return;
			Vector3 from = t.position, step = body.velocity * dt;
			var own = new List<(Collider2D col, Shape before)>();
			if (solids != null)
				foreach (Collider2D col in body.gameObject.GetComponents<Collider2D>())
					if (col.Live && !col.isTrigger)
						own.Add((col, col.Shape));
			// in steps of at most a quarter unit, so a fast body does not pass through a thin solid
			int parts = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(step.x * step.x + step.y * step.y) / 0.25f));
			Vector2 normal = Vector2.zero;
			float lo = 0f, hi = 1f;
			for (int k = 1; k <= parts; k++)
			{
				t.position = from + step * ((float)k / parts);
				if (Enters(own, solids, out normal))
				{
					lo = (float)(k - 1) / parts;
					hi = (float)k / parts;
					break;
				}
				if (k == parts)
					return;
			}
			for (int i = 0; i < 10; i++)
			{
				float mid = (lo + hi) / 2f;
				t.position = from + step * mid;
				if (Enters(own, solids, out _))
					hi = mid;
				else
					lo = mid;
			}
			t.position = from + step * lo;
			// Only the speed into the solid is removed and the sliding part is kept whole, so
			// there is no bounce and no friction; Unity's default material has a friction of 0.4.
			float into = body.velocity.x * normal.x + body.velocity.y * normal.y;
			if (into < 0f)
				body.velocity -= normal * into;
		}

		/// <summary>
		/// A body already inside a solid may keep moving as long as its center gets no closer, and
		/// it stays overlapping; Unity pushes overlapping bodies out.
		/// </summary>
		static bool Enters(List<(Collider2D col, Shape before)> own, Grid<(Collider2D col, Shape shape)> solids, out Vector2 normal)
		{
			normal = Vector2.zero;
			foreach (var (col, before) in own)
			{
				Shape now = col.Shape;
				foreach (var (solid, shape) in solids.Query(now))
					if (now.Near(shape) && Overlap(now, shape, out _, out normal) && !(before.Near(shape) && Overlap(before, shape, out _, out _) && Apart(now, shape) >= Apart(before, shape)))
						return true;
			}
			return false;
		}

		// A body already in a solid may move out of it, not deeper
		static float Apart(Shape a, Shape b) => (a.c.x - b.c.x) * (a.c.x - b.c.x) + (a.c.y - b.c.y) * (a.c.y - b.c.y);

		static void Report(Contact c, string phase)
		{
			if (c.trigger)
			{
				Send(c.a, "OnTrigger" + phase, c.b);
				Send(c.b, "OnTrigger" + phase, c.a);
				return;
			}
			Send(c.a, "OnCollision" + phase, Collision(c.b, c.point, c.normal));
			Send(c.b, "OnCollision" + phase, Collision(c.a, c.point, -c.normal));
		}

		static Collision2D Collision(Collider2D other, Vector2 point, Vector2 normal) => new Collision2D
		{
			collider = other,
			gameObject = other.Body is Rigidbody2D body && body ? body.gameObject : other.gameObject,
			contacts = new[] { new ContactPoint2D { point = point, normal = normal } },
		};

		// To the collider's object and to its body's object if that is another one
		static void Send(Collider2D to, string message, object arg)
		{
			if (to.gameObject.destroyed)
				return;
			Engine.SendAll(to.gameObject, message, arg);
			Rigidbody2D body = to.Body;
			if (body && body.gameObject != to.gameObject)
				Engine.SendAll(body.gameObject, message, arg);
		}

		// Whether two shapes overlap; the contact's point is the middle of the overlap, the normal points from b to a
		static bool Overlap(Shape a, Shape b, out Vector2 point, out Vector2 normal)
		{
			point = normal = Vector2.zero;
			if (a.circle && b.circle)
			{
				Vector2 d = a.c - b.c;
				float dist = (float)Math.Sqrt(d.x * d.x + d.y * d.y);
				if (dist >= a.r + b.r)
					return false;
				normal = dist > 0f ? d / dist : Vector2.up;
				point = (a.c - normal * a.r + b.c + normal * b.r) * 0.5f;
				return true;
			}
			if (a.circle || b.circle)
			{
				Shape circle = a.circle ? a : b, box = a.circle ? b : a;
				var closest = new Vector2(Math.Clamp(circle.c.x, box.c.x - box.h.x, box.c.x + box.h.x), Math.Clamp(circle.c.y, box.c.y - box.h.y, box.c.y + box.h.y));
				Vector2 d = circle.c - closest;
				float dist = (float)Math.Sqrt(d.x * d.x + d.y * d.y);
				if (dist >= circle.r)
					return false;
				if (dist == 0f)
					BoxContact(circle, box, out point, out normal);
				else
				{
					normal = d / dist;
					point = (closest + circle.c - normal * circle.r) * 0.5f;
				}
				if (!a.circle)
					normal = -normal;
				return true;
			}
			if (!a.Near(b))
				return false;
			BoxContact(a, b, out point, out normal);
			return true;
		}

		// Boxes (or a circle's box): the normal along the axis of least overlap
		static void BoxContact(Shape a, Shape b, out Vector2 point, out Vector2 normal)
		{
			float dx = a.c.x - b.c.x, dy = a.c.y - b.c.y;
			float px = a.h.x + b.h.x - Math.Abs(dx), py = a.h.y + b.h.y - Math.Abs(dy);
			normal = px < py ? new Vector2(dx >= 0f ? 1f : -1f, 0f) : new Vector2(0f, dy >= 0f ? 1f : -1f);
			point = new Vector2(
				(Math.Max(a.c.x - a.h.x, b.c.x - b.h.x) + Math.Min(a.c.x + a.h.x, b.c.x + b.h.x)) * 0.5f,
				(Math.Max(a.c.y - a.h.y, b.c.y - b.h.y) + Math.Min(a.c.y + a.h.y, b.c.y + b.h.y)) * 0.5f);
		}

		// The nearest collider (triggers too) on a layer of the mask that the segment meets; one the start is inside is hit at the start
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			var hit = new RaycastHit2D();
			float best = float.MaxValue;
			Vector2 d = end - start;
			foreach (Collider2D col in Engine.colliders)
			{
				if (!col.Live || (layerMask & (1 << col.gameObject.layer)) == 0)
					continue;
				Shape s = col.Shape;
				float f = s.circle ? CircleHit(s, start, d) : BoxHit(s, start, d);
				if (f < best)
				{
					best = f;
					hit.collider = col;
					hit.point = start + d * f;
				}
			}
			return hit;
		}

		// Fraction along the segment where it enters the shape, MaxValue when it misses
		static float BoxHit(Shape s, Vector2 p, Vector2 d)
		{
			float enter = 0f, exit = 1f;
			for (int axis = 0; axis < 2; axis++)
			{
				float o = axis == 0 ? p.x : p.y, v = axis == 0 ? d.x : d.y;
				float lo = (axis == 0 ? s.c.x - s.h.x : s.c.y - s.h.y), hi = (axis == 0 ? s.c.x + s.h.x : s.c.y + s.h.y);
				if (v == 0f)
				{
					if (o < lo || o > hi)
						return float.MaxValue;
					continue;
				}
				float t1 = (lo - o) / v, t2 = (hi - o) / v;
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			return enter <= exit ? enter : float.MaxValue;
		}

		static float CircleHit(Shape s, Vector2 p, Vector2 d)
		{
			Vector2 m = p - s.c;
			float c = m.x * m.x + m.y * m.y - s.r * s.r;
			if (c <= 0f)
				return 0f;
			float a = d.x * d.x + d.y * d.y, b = m.x * d.x + m.y * d.y, disc = b * b - a * c;
			if (a == 0f || disc < 0f)
				return float.MaxValue;
			float f = (-b - (float)Math.Sqrt(disc)) / a;
			return f >= 0f && f <= 1f ? f : float.MaxValue;
		}

		// OnMouseEnter/Over/Exit for the objects whose colliders are under the mouse (through the main camera)
		internal static void MouseMessages()
		{
			Camera cam = Camera.main;
			var now = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
			if (cam)
			{
				Vector2 p = cam.ScreenToWorldPoint(Input.mousePosition);
				foreach (Collider2D col in Engine.colliders)
					if (col.Live && col.gameObject.layer != 2)
					{
						Shape s = col.Shape;
						Vector2 d = p - s.c;
						// Every object with a collider under the point gets the messages, even
						// stacked ones; Unity sends them only to the one nearest hit.
						if (s.circle ? d.x * d.x + d.y * d.y <= s.r * s.r : Math.Abs(d.x) <= s.h.x && Math.Abs(d.y) <= s.h.y)
							now.Add(col.gameObject);
					}
			}
			foreach (GameObject g in now)
				if (!hovered.Contains(g))
					Engine.SendAll(g, "OnMouseEnter");
			foreach (GameObject g in now)
				Engine.SendAll(g, "OnMouseOver");
			foreach (GameObject g in hovered)
				if (!now.Contains(g))
					Engine.SendAll(g, "OnMouseExit");
			hovered.Clear();
			hovered.UnionWith(now);
		}
	}
}
