// Stands in for UnityEngine.EventSystems: UIBehaviour, EventSystem (current selection), event data and handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left }
		public InputButton button;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		internal static EventSystem currentField;
		static readonly List<EventSystem> systems = new List<EventSystem>();
		[System.NonSerialized] GameObject selected;

		public static EventSystem current { get { return currentField; } }
		public GameObject currentSelectedGameObject { get { return selected ? selected : null; } }
		public bool sendNavigationEvents { get; set; } = true;

		/// <summary>
		/// Unity refuses a call made from inside a select or deselect handler and logs an error,
		/// but a nested call here goes through.
		/// </summary>
		public void SetSelectedGameObject(GameObject selectedObject)
		{
			if (selected == selectedObject) return;
			var data = new BaseEventData(this);
			GameObject old = selected;
			selected = null;
			if (old) foreach (IDeselectHandler h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
			selected = selectedObject;
			if (selectedObject) foreach (ISelectHandler h in selectedObject.GetComponents<ISelectHandler>()) h.OnSelect(data);
		}

		internal override void EngineEnabled() { systems.Add(this); if (!currentField) currentField = this; }
		internal override void EngineDisabled()
		{
			systems.Remove(this);
			systems.RemoveAll(s => !s);
			if (currentField == this) currentField = systems.Count > 0 ? systems[0] : null;
		}
	}
}
