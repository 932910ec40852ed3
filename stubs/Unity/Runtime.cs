// Stand-in for Unity's Time, Input, Screen, Application, Resources, Debug, Cursor and GUI (UnityEngine): frame-stepped time, host-fed input, registered assets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A frame is 1/60 s of real time; game time is scaled by timeScale
	public static class Time
	{
		static double gameTime, realTime;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; private set; } = 1f / 60f;
		public static float time => (float)gameTime;
		public static float realtimeSinceStartup => (float)realTime;

		internal static void Advance()
		{
			deltaTime = timeScale / 60f;
			gameTime += deltaTime;
			realTime += 1.0 / 60.0;
		}

		internal static void Reset()
		{
			gameTime = realTime = 0.0;
			timeScale = 1f;
			deltaTime = 1f / 60f;
		}
	}

	// What the host's commands set before a frame; Down/Up hold for exactly that frame
	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
		internal static readonly HashSet<KeyCode> keyPresses = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<string> down = new HashSet<string>(), now = new HashSet<string>(), up = new HashSet<string>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetButton(string buttonName) => now.Contains(buttonName);
		public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
		public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		internal static void NextFrame()
		{
			var current = new HashSet<string>(held);
			current.UnionWith(pressed);
			pressed.Clear();
			down = new HashSet<string>(current);
			down.ExceptWith(now);
			up = new HashSet<string>(now);
			up.ExceptWith(current);
			now = current;
			keysDown = new HashSet<KeyCode>(keyPresses);
			keyPresses.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			pressed.Clear();
			keyPresses.Clear();
			axes.Clear();
			down.Clear();
			now.Clear();
			up.Clear();
			keysDown.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
	}

	public static class Application
	{
		public static void Quit() => Engine.QuitRequested = true;
		public static string persistentDataPath => Engine.PersistentDataPath;
	}

	// Assets the host registered by path; any other typed load gives a blank asset named as the file, the same one each time
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<(string, Type), Object> blanks = new Dictionary<(string, Type), Object>();

		public static Object Load(string path) => registered.TryGetValue(path, out Object o) ? o : null;

		public static T Load<T>(string path) where T : Object
		{
			if (registered.TryGetValue(path, out Object o) && o is T asset)
				return asset;
			if (!blanks.TryGetValue((path, typeof(T)), out o))
			{
				o = (T)Activator.CreateInstance(typeof(T));
				o.name = path.Substring(path.LastIndexOf('/') + 1);
				blanks[(path, typeof(T))] = o;
			}
			return (T)o;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var found = new List<T>();
			foreach (Object o in registered.Values)
				if (o is T t)
					found.Add(t);
			foreach (Object o in blanks.Values)
				if (o is T t)
					found.Add(t);
			return found.ToArray();
		}

		internal static void Reset()
		{
			registered.Clear();
			blanks.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Output(message?.ToString() ?? "Null");

		// Pauses the editor; a player goes on
		public static void Break() { }
	}

	// The cursor's state only; nothing is shown
	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
		internal static Texture2D texture;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;

		internal static void Reset()
		{
			visible = true;
			lockState = CursorLockMode.None;
			texture = null;
		}
	}

	// Records the labels' texts (Engine.GuiLabels); nothing is drawn
	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) => Engine.GuiLabels.Add(text);
	}
}
