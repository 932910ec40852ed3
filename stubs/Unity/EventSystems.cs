// Stand-in for Unity's EventSystem (UnityEngine.EventSystems) and UnityEvent (UnityEngine.Events): the current selection with its select/deselect calls, and listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}

	public class BaseEventData
	{
	}

	public interface ISelectHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public interface IDeselectHandler
	{
		void OnDeselect(BaseEventData eventData);
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		public GameObject firstSelectedGameObject;
		[NonSerialized] GameObject selected;
		[NonSerialized] bool moduleActive;

		public GameObject currentSelectedGameObject => selected;

		public void SetSelectedGameObject(GameObject selected)
		{
			if (ReferenceEquals(selected, this.selected))
				return;
			// Handlers run whether enabled or not, and nothing stops one from selecting again
			// mid-call; Unity skips inactive or disabled behaviours and refuses a nested selection
			// with an error.
			var data = new BaseEventData();
			if (this.selected)
				foreach (IDeselectHandler h in this.selected.GetComponents<IDeselectHandler>())
					h.OnDeselect(data);
			this.selected = selected;
			if (selected)
				foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>())
					h.OnSelect(data);
		}

		void OnEnable()
		{
			if (current == null)
				current = this;
		}

		// As the input module does when it starts: selects the first selected object unless something is selected
		void Update()
		{
			if (moduleActive || current != this)
				return;
			moduleActive = true;
			if (selected == null && firstSelectedGameObject)
				SetSelectedGameObject(firstSelectedGameObject);
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) => calls.Add(call);

		public void Invoke()
		{
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}
}
