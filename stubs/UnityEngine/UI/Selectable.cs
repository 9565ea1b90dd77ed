// Stands in for UnityEngine.UI selectables: Selectable (navigation, selection), Button, Toggle, Slider, InputField, Dropdown, ScrollRect.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct Navigation
	{
		/// <summary>
		/// Unity's enum also has Explicit (4) with hand-set neighbours; this stub has neither.
		/// </summary>
		[Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3 }
		public Mode mode { get; set; }
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
	}

	public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
	{
		public static List<Selectable> allSelectables { get; } = new List<Selectable>();

		[SerializeField] Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
		[SerializeField] bool m_Interactable = true;
		[SerializeField] ColorBlock m_Colors = new ColorBlock { normalColor = Color.white };
		[SerializeField] Graphic m_TargetGraphic;

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				m_Interactable = value;
				if (!value && EventSystem.current && EventSystem.current.currentSelectedGameObject == gameObject) EventSystem.current.SetSelectedGameObject(null);
			}
		}
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			// Walks every ancestor up to the root; Unity stops at a CanvasGroup with
			// ignoreParentGroups set, which this stub does not honour.
			for (Transform t = transform; t != null; t = t.parent)
				foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>()) if (g.enabled && !g.interactable) return false;
			return true;
		}

		public virtual void Select()
		{
			if (EventSystem.current) EventSystem.current.SetSelectedGameObject(gameObject);
		}
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }

		public Selectable FindSelectableOnLeft() { return Neighbour(Navigation.Mode.Horizontal, new Vector3(-1, 0, 0)); }
		public Selectable FindSelectableOnRight() { return Neighbour(Navigation.Mode.Horizontal, new Vector3(1, 0, 0)); }
		public Selectable FindSelectableOnUp() { return Neighbour(Navigation.Mode.Vertical, new Vector3(0, 1, 0)); }
		public Selectable FindSelectableOnDown() { return Neighbour(Navigation.Mode.Vertical, new Vector3(0, -1, 0)); }

		Selectable Neighbour(Navigation.Mode axis, Vector3 dir)
		{
			if ((m_Navigation.mode & axis) == 0) return null;
			return FindSelectable(transform.rotation * dir);
		}

		// Unity's rule: from the edge of this rect, among active interactable selectables whose rect
		// centre lies ahead in that direction, the best dot / squared distance.
		Selectable FindSelectable(Vector3 dir)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * dir;
			float m = Mathf.Max(Mathf.Abs(local.x), Mathf.Abs(local.y));
			if (m > 0) local = local * (1f / m);
			Vector3 from = WorldPoint(this, new Vector3(local.x * 0.5f, local.y * 0.5f, 0));
			float best = float.NegativeInfinity;
			Selectable bestPick = null;
			foreach (Selectable s in allSelectables)
			{
				if (s == this || !s || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
				Vector3 v = WorldPoint(s, Vector3.zero) - from;
				float dot = dir.x * v.x + dir.y * v.y + dir.z * v.z;
				if (dot <= 0) continue;
				float score = dot / v.sqrMagnitude;
				if (score > best) { best = score; bestPick = s; }
			}
			return bestPick;
		}

		// A point of the selectable's rect (centre + size * offset) in world space.
		static Vector3 WorldPoint(Selectable s, Vector3 offset)
		{
			Transform t = s.transform;
			var rt = t as RectTransform;
			Vector3 p = Vector3.zero;
			if (rt != null)
			{
				Rect r = rt.rect;
				p = new Vector3(r.x + r.width * (0.5f + offset.x), r.y + r.height * (0.5f + offset.y), 0);
			}
			return t.position + t.rotation * Vector3.Scale(t.lossyScale, p);
		}

		// As the editor does when the component is added: the Graphic on the same object becomes the target.
		internal override void EngineAdded() { if (!m_TargetGraphic) m_TargetGraphic = GetComponent<Graphic>(); }
		internal override void EngineEnabled() { allSelectables.Add(this); }
		// Pointer down on a selectable selects it (before the click handlers run).
		internal void PointerDown()
		{
			if (IsActive() && IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current) EventSystem.current.SetSelectedGameObject(gameObject);
		}
		internal override void EngineDisabled() { allSelectables.Remove(this); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;
		public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
		/// <summary>
		/// Any pointer button toggles here; Unity toggles only on the left button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight }
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f, maxValue = 1f;
		public Direction direction = Direction.LeftToRight;
		[SerializeField] float m_Value;
		public float value
		{
			get { return m_Value; }
			set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] string m_Text = "";
		[SerializeField] Text m_TextComponent;
		[Obsolete] public OnChangeEvent onValueChange { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
		public bool isFocused { get { return EventSystem.current && EventSystem.current.currentSelectedGameObject == gameObject; } }
		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text == value) return;
				m_Text = value;
				if (m_TextComponent) m_TextComponent.text = value;
				m_OnValueChanged.Invoke(value);
			}
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public OptionData() { }
			public string text { get; set; }
			public Sprite image { get; set; }
		}
		public class DropdownEvent : UnityEvent<int> { }
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
		[SerializeField] int m_Value;
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public int value
		{
			get { return m_Value; }
			set
			{
				int v = Mathf.Clamp(value, 0, Math.Max(0, m_Options.Count - 1));
				if (v == m_Value) return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}
		public void ClearOptions() { m_Options.Clear(); m_Value = 0; }
		public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); }
	}

	public class ScrollRect : UIBehaviour
	{
		public Vector2 velocity { get; set; }
		public RectTransform content;
	}
}
