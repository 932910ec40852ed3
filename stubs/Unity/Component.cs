// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): the link to the GameObject, enabled, Invoke by method name.
namespace UnityEngine
{
	public class Component : Object
	{
		internal static GameObject adding;
		internal GameObject go = adding;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }

		public T GetComponent<T>() => go.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		public bool enabled
		{
			get => enabledField;
			set
			{
				if (enabledField == value)
					return;
				// Turning a script off sends no OnDisable in this stub, unlike Unity, which calls
				// OnDisable when an enabled behaviour is disabled.
				enabledField = value;
				if (value && this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy)
					Engine.Send(mb, "OnEnable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);

		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName);
	}
}
