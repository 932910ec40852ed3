// Stand-in for Unity's Transform and RectTransform (UnityEngine): the parent/child tree, local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

		// As Unity's parent setter: the world position, rotation and scale stay
		public Transform parent
		{
			get => parentField;
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				bool was = go.activeInHierarchy;
				SetParentLocal(value);
				position = p;
				rotation = r;
				localScale = value == null ? s : Divide(s, value.lossyScale);
				if (!was && go.activeInHierarchy)
					Engine.Activate(go);
			}
		}

		public Vector3 position
		{
			get => parentField == null ? localPosition : parentField.position + parentField.rotation * Multiply(parentField.lossyScale, localPosition);
			set => localPosition = parentField == null ? value : Divide(Inverse(parentField.rotation) * (value - parentField.position), parentField.lossyScale);
		}

		public Quaternion rotation
		{
			get => parentField == null ? localRotation : parentField.rotation * localRotation;
			set => localRotation = parentField == null ? value : Inverse(parentField.rotation) * value;
		}

		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		internal Vector3 lossyScale => parentField == null ? localScale : Multiply(parentField.lossyScale, localScale);
		internal Transform root => parentField == null ? this : parentField.root;

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
			if (relativeTo == Space.World)
				rotation = q * rotation;
			else
				localRotation = localRotation * q;
		}

		internal void SetParentLocal(Transform value)
		{
			parentField?.children.Remove(this);
			parentField = value;
			value?.children.Add(this);
		}

		// A RectTransform taking an object's place keeps its tree and local values
		internal void TakeOver(Transform old)
		{
			localPosition = old.localPosition;
			localRotation = old.localRotation;
			localScale = old.localScale;
			parentField = old.parentField;
			if (parentField != null)
				parentField.children[parentField.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform c in children)
				c.parentField = this;
			old.children.Clear();
		}

		static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		static Vector3 Multiply(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		// A zero scale leaves nothing to divide: 0 there
		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
		static float Div(float a, float b) => b == 0f ? 0f : a / b;
	}

	// Anchors together and the pivot in the middle: the rectangle is sizeDelta around the pivot
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
	}
}
