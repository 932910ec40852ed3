// Stand-in for Unity's Object (UnityEngine): name, instance id, the destroyed-is-null rule, Instantiate (with Unity's field copy), Destroy, DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objectName = "";
		internal bool destroyed;

		public Object() { }

		public virtual string name { get => objectName; set => objectName = value; }

		public int GetInstanceID() => id;

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static implicit operator bool(Object exists) => !Dead(exists);
		public static bool operator ==(Object x, Object y) => Dead(x) || Dead(y) ? Dead(x) && Dead(y) : ReferenceEquals(x, y);
		public static bool operator !=(Object x, Object y) => !(x == y);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => id;

		/// <summary>
		/// A null original ends in a NullReferenceException here, where Unity throws an
		/// ArgumentException.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object => Clone(original, null);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, t =>
		{
			t.position = position;
			t.rotation = rotation;
		});

		// Destroyed at the end of the frame (OnDestroy then)
		public static void Destroy(Object obj)
		{
			if (obj)
				Engine.toDestroy.Add(obj);
		}

		// Kept across scene loads: the root of the object's hierarchy
		public static void DontDestroyOnLoad(Object target)
		{
			// A child, or a component on one, marks its whole root hierarchy to keep; Unity only
			// accepts root objects and warns for others.
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go)
				go.transform.root.gameObject.keep = true;
		}

		// The components of type T on active scene objects
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			var found = new List<T>();
			// Only the first T on each object is taken, because GetComponent gives one, while
			// Unity returns every matching component.
			foreach (GameObject g in Engine.AllGameObjects())
				if (g.activeInHierarchy && g.GetComponent<T>() is T c)
					found.Add(c);
			return found.ToArray();
		}

		// Unity's copy: a new hierarchy "NAME(Clone)", fresh components whose serialized fields are copied, references into the hierarchy remapped
		static T Clone<T>(T original, Action<Transform> place) where T : Object
		{
			if (!(original is GameObject) && !(original is Component))
			{
				// Other Objects are copied with MemberwiseClone, so any arrays, lists and class
				// instances they hold stay shared with the original; Unity copies their serialized
				// data instead.
				var copy = (Object)original.MemberwiseClone();
				copy.id = ++lastId;
				copy.name = original.name + "(Clone)";
				return (T)copy;
			}
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			GameObject root = CloneTree(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			foreach (var (from, to) in pairs)
			{
				for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					CopyFields(from, to, t, map);
				if (from is Behaviour b)
					((Behaviour)to).enabledField = b.enabledField;
			}
			place?.Invoke(root.transform);
			root.SetActive(source.activeSelf);
			return (T)map[original];
		}

		// Built inactive (no Awake yet) under its parent; the root is activated once every field is copied
		static GameObject CloneTree(GameObject from, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(from.name, parent == null ? false : from.activeSelf);
			go.tag = from.tag;
			go.layer = from.layer;
			map[from] = go;
			if (from.transform is RectTransform rt)
				go.AddComponent<RectTransform>().sizeDelta = rt.sizeDelta;
			Transform t = go.transform, ft = from.transform;
			t.SetParentLocal(parent);
			t.localPosition = ft.localPosition;
			t.localRotation = ft.localRotation;
			t.localScale = ft.localScale;
			map[ft] = t;
			foreach (Component c in from.components.ToArray())
				if (!(c is Transform))
				{
					Component copy = go.AddComponent(c.GetType());
					map[c] = copy;
					pairs.Add((c, copy));
				}
			foreach (Transform child in ft.children.ToArray())
				CloneTree(child.gameObject, t, map, pairs);
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> copied = new Dictionary<Type, List<FieldInfo>>();

		// Stand-in classes keep all their state; game scripts, as Unity serializes them: public or [SerializeField] fields of serializable types
		static void CopyFields(object from, object to, Type t, Dictionary<object, object> map)
		{
			if (!copied.TryGetValue(t, out List<FieldInfo> fields))
			{
				bool stub = t.Assembly == typeof(Object).Assembly;
				copied[t] = fields = new List<FieldInfo>();
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && Serializable(f.FieldType) && (stub || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly))
						fields.Add(f);
			}
			foreach (FieldInfo f in fields)
				f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static bool Serializable(Type t) =>
			t.IsArray ? t.GetArrayRank() == 1 && Serializable(t.GetElementType())
			: t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])
			: t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsSerializable || t.Assembly == typeof(Object).Assembly) && t != typeof(object) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			switch (v)
			{
				case null:
				case string _:
					return v;
				case Object o:
					return map.TryGetValue(o, out object m) ? m : o;
				case Array a:
					var array = (Array)a.Clone();
					for (int i = 0; i < a.Length; i++)
						array.SetValue(CopyValue(a.GetValue(i), map), i);
					return array;
				case IList l when v.GetType().IsGenericType:
					var list = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l)
						list.Add(CopyValue(e, map));
					return list;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t.IsValueType && t.Namespace == "UnityEngine")
				return v;
			// A serializable class or struct is copied by value, as Unity does
			object copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
			for (; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				CopyFields(v, copy, t, map);
			return copy;
		}
	}
}
