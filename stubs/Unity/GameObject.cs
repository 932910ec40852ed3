// Stand-in for Unity's GameObject (UnityEngine): components, active state, tag, layer, the scene searches by name and tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeField = true, keep, asset;
		Transform transformField;

		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when an
		/// undefined tag is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		// One way to make a UI object: new GameObject(name, typeof(RectTransform))
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool active)
		{
			this.name = name;
			activeField = active;
			transformField = (Transform)Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform => transformField;
		public GameObject gameObject => this;
		public bool activeSelf => activeField;
		public bool activeInHierarchy => activeField && !asset && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy);

		public bool CompareTag(string tag) => this.tag == tag;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// Adding a RectTransform swaps the object's Transform for one (the way UI objects are made)
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform))
			{
				if (transformField is RectTransform rt)
					return rt;
				var swapped = new RectTransform();
				swapped.TakeOver(transformField);
				components[components.IndexOf(transformField)] = swapped;
				transformField.destroyed = true;
				transformField = swapped;
				Attach(swapped, false);
				return swapped;
			}
			Component.adding = this;
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(componentType, true);
			}
			finally
			{
				Component.adding = null;
			}
			Attach(c);
			if (c is MonoBehaviour mb && activeInHierarchy)
				Engine.Wake(mb);
			return c;
		}

		Component Attach(Component c, bool add = true)
		{
			c.go = this;
			if (add)
				components.Add(c);
			Engine.Register(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component c in components)
				if (c is T t)
					found.Add(t);
			return found.ToArray();
		}

		public void SetActive(bool value)
		{
			if (activeField == value)
				return;
			bool was = activeInHierarchy;
			// Deactivating sends no OnDisable in this stub, unlike Unity, which calls it on the
			// enabled scripts in the hierarchy.
			activeField = value;
			if (!was && activeInHierarchy)
				Engine.Activate(this);
		}

		public static GameObject Find(string name) => Engine.Search(g => g.name == name);

		/// <summary>
		/// An undefined tag finds nothing in this stub (null here, or an empty array below), unlike
		/// Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Search(g => g.tag == tag);

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			foreach (GameObject g in Engine.objects)
				if (!g.destroyed && g.tag == tag && g.activeInHierarchy)
					found.Add(g);
			return found.ToArray();
		}
	}
}
