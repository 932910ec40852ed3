// Stand-in for Unity's player loop (not Unity API): the host's and tests' control surface, the object registry, messages, Invoke, destroys and scene loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<string> Output = Console.WriteLine;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		internal static readonly List<Renderer> renderers = new List<Renderer>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), (MethodInfo method, bool arg)> methods = new Dictionary<(Type, string), (MethodInfo, bool)>();
		static string pendingScene, dataPath;
		static bool building;

		public static string CurrentScene { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static List<string> GuiLabels { get; } = new List<string>();

		public static string PersistentDataPath
		{
			get
			{
				dataPath ??= Environment.GetEnvironmentVariable("HYPERION_DATA") ?? Path.Combine(AppContext.BaseDirectory, "savedata");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set => dataPath = value;
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		public static void LoadScene(string name)
		{
			CheckScene(name);
			Load(name);
		}

		public static void Frame()
		{
			Time.Advance();
			Input.NextFrame();
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (!b.started && b.awoken && Live(b))
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			if (Time.deltaTime > 0f)
			{
				// FixedUpdate and the physics step run once per frame with the frame's deltaTime
				// in this stub, unlike Unity, which runs them zero or more times per frame at a
				// fixed timestep.
				Each("FixedUpdate");
				Physics2D.Step(Time.deltaTime);
			}
			Physics2D.MouseMessages();
			Each("Update");
			foreach (Invocation inv in invokes.ToArray())
				if (inv.due <= Time.time && invokes.Contains(inv))
				{
					if (inv.repeat > 0f)
						inv.due += inv.repeat;
					else
						invokes.Remove(inv);
					if (!inv.target.destroyed)
						Send(inv.target, inv.method);
				}
			Each("LateUpdate");
			GuiLabels.Clear();
			// OnGUI is sent once per frame in this stub, unlike Unity, which calls it several
			// times a frame, once for each GUI event such as layout and repaint.
			Each("OnGUI");
			Renderer.UpdateVisibility();
			FlushDestroys();
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				Load(name);
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		// Every object gone at once (no messages), kept ones too; registered scenes stay
		public static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components)
					c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			cameras.Clear();
			colliders.Clear();
			bodies.Clear();
			renderers.Clear();
			toDestroy.Clear();
			invokes.Clear();
			GuiLabels.Clear();
			pendingScene = CurrentScene = null;
			QuitRequested = false;
			EventSystems.EventSystem.current = null;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			Physics2D.Reset();
			Cursor.Reset();
		}

		// Scene objects only: prefabs are assets
		public static IEnumerable<GameObject> AllGameObjects() => objects.Where(g => !g.destroyed && !g.transform.root.gameObject.asset).ToList();

		// A prefab: an asset outside the scene (its scripts never run, Find does not see it, scene loads keep it) for Instantiate to copy
		public static GameObject CreatePrefab(string name) => new GameObject(name) { asset = true, keep = true };

		public static void RegisterResource(string path, Object asset) => Resources.registered[path] = asset;

		public static void PressButton(string name) => Input.pressed.Add(name);
		public static void HoldButton(string name) => Input.held.Add(name);
		public static void ReleaseButton(string name) => Input.held.Remove(name);
		public static void SetAxis(string name, float value) => Input.axes[name] = value;
		public static void PressKey(KeyCode key) => Input.keyPresses.Add(key);
		public static void SetMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0f);

		internal static void CheckScene(string name)
		{
			if (!scenes.ContainsKey(name))
				throw new ArgumentException("unknown scene '" + name + "'");
		}

		internal static void RequestLoad(string name)
		{
			CheckScene(name);
			pendingScene = name;
		}

		static void Load(string name)
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.keep)
					DestroyNow(g);
			FlushDestroys();
			CurrentScene = name;
			Output("scene: " + name);
			// As Unity loads a scene: every object and field first, then Awake/OnEnable
			building = true;
			try
			{
				scenes[name]();
			}
			finally
			{
				building = false;
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.awoken && !b.destroyed && b.go.activeInHierarchy)
					Wake(b);
		}

		internal static void Register(Component c)
		{
			switch (c)
			{
				case MonoBehaviour b: behaviours.Add(b); break;
				case Camera cam: cameras.Add(cam); break;
				case Collider2D col: colliders.Add(col); break;
				case Rigidbody2D body: bodies.Add(body); break;
				case Renderer r: renderers.Add(r); break;
			}
		}

		internal static GameObject Search(Func<GameObject, bool> match)
		{
			foreach (GameObject g in objects)
				if (!g.destroyed && match(g) && g.activeInHierarchy)
					return g;
			return null;
		}

		static bool Live(MonoBehaviour b) => !b.destroyed && b.enabledField && b.go.activeInHierarchy;

		static void Each(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && Live(b))
					Send(b, message);
		}

		// Awake once, then OnEnable, as a component comes alive on an active object (after the scene builder, while one runs)
		internal static void Wake(MonoBehaviour b)
		{
			if (building)
				return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabledField && !b.destroyed && b.go.activeInHierarchy)
				Send(b, "OnEnable");
		}

		// The object has just become active in the hierarchy
		internal static void Activate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed && g.activeInHierarchy)
					Wake(b);
			foreach (Transform t in g.transform.children.ToArray())
				if (t.gameObject.activeField && g.activeInHierarchy)
					Activate(t.gameObject);
		}

		// A message by name on the runtime type and its bases (private ones too); an exception is reported and the frame goes on
		internal static void Send(MonoBehaviour b, string message, object arg = null)
		{
			Type type = b.GetType();
			if (!methods.TryGetValue((type, message), out var found))
				methods[(type, message)] = found = Lookup(type, message, arg != null);
			if (found.method == null)
				return;
			try
			{
				found.method.Invoke(b, found.arg ? new[] { arg } : null);
			}
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Output("exception: " + type.Name + "." + message + ": " + inner.Message);
			}
		}

		// Without a parameter; a message with an argument may also be declared without one
		static (MethodInfo, bool) Lookup(Type type, string message, bool withArg)
		{
			foreach (int count in withArg ? new[] { 1, 0 } : new[] { 0 })
				for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == message && m.GetParameters().Length == count && !m.IsGenericMethodDefinition)
							return (m, count == 1);
			return (null, false);
		}

		// To every script on the object, disabled ones too (as Unity does for physics and visibility messages)
		internal static void SendAll(GameObject g, string message, object arg = null)
		{
			if (g.destroyed || !g.activeInHierarchy)
				return;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed)
					Send(b, message, arg);
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
			invokes.Add(new Invocation { target = target, method = method, due = Time.time + time, repeat = repeat });

		static void FlushDestroys()
		{
			for (int i = 0; i < toDestroy.Count; i++)
				DestroyNow(toDestroy[i]);
			toDestroy.Clear();
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(o => o.destroyed);
			cameras.RemoveAll(o => o.destroyed);
			colliders.RemoveAll(o => o.destroyed);
			bodies.RemoveAll(o => o.destroyed);
			renderers.RemoveAll(o => o.destroyed);
			invokes.RemoveAll(i => i.target.destroyed);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject g)
			{
				// Destroying an object sends only OnDestroy in this stub, unlike Unity, which
				// first sends OnDisable to the enabled scripts of an active object.
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b && b.awoken && !b.destroyed)
						Send(b, "OnDestroy");
				foreach (Transform t in g.transform.children.ToArray())
					DestroyNow(t.gameObject);
				g.transform.SetParentLocal(null);
				foreach (Component c in g.components)
					c.destroyed = true;
				g.destroyed = true;
			}
			else if (o is Component c)
			{
				// Destroying a Transform is silently ignored in this stub, unlike Unity, which
				// refuses it and logs an error.
				if (c is Transform)
					return;
				if (c is MonoBehaviour b && b.awoken)
					Send(b, "OnDestroy");
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else
				o.destroyed = true;
		}
	}

	internal sealed class Invocation
	{
		public MonoBehaviour target;
		public string method;
		public float due, repeat;
	}
}
