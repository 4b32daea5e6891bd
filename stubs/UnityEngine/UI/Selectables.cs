// Stand-in for the Unity engine: Selectable and the controls built on it (Button, InputField, Dropdown), and ScrollRect.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct SpriteState
	{
		[SerializeField] Sprite m_HighlightedSprite;
		[SerializeField] Sprite m_PressedSprite;
		[SerializeField] Sprite m_DisabledSprite;

		public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
		public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
		public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }

		internal bool Same(SpriteState o) { return m_HighlightedSprite == o.m_HighlightedSprite && m_PressedSprite == o.m_PressedSprite && m_DisabledSprite == o.m_DisabledSprite; }
	}

	/// <summary>
	/// A control with a selection state driven by pointer and selection events: Disabled when not interactable, else Pressed while
	/// the pointer is down, Highlighted while selected or hovered, else Normal. A sprite-swap transition sets the image's override sprite.
	/// </summary>
	[DisallowMultipleComponent]
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		[NonSerialized] bool m_PointerInside, m_PointerDown, m_HasSelection;

		public Transition transition
		{
			get { return m_Transition; }
			set { if (m_Transition == value) return; m_Transition = value; OnSetProperty(); }
		}
		public SpriteState spriteState
		{
			get { return m_SpriteState; }
			set { if (m_SpriteState.Same(value)) return; m_SpriteState = value; OnSetProperty(); }
		}
		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { if (m_TargetGraphic == value) return; m_TargetGraphic = value; OnSetProperty(); }
		}
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value) return;
				m_Interactable = value;
				EventSystem es = EventSystem.current;
				if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
				OnSetProperty();
			}
		}

		/// <summary>
		/// Only the flag counts here. Unity's Selectable also returns false when an enclosing
		/// CanvasGroup has interactable turned off, so a canvas group cannot disable this control
		/// in the stub.
		/// </summary>
		public virtual bool IsInteractable() { return m_Interactable; }

		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable()) return SelectionState.Disabled;
				if (m_PointerDown) return SelectionState.Pressed;
				if (m_HasSelection || m_PointerInside) return SelectionState.Highlighted;
				return SelectionState.Normal;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			EventSystem es = EventSystem.current;
			m_HasSelection = es != null && es.currentSelectedGameObject == gameObject;
			DoStateTransition(currentSelectionState, true);
		}

		protected override void OnDisable()
		{
			m_PointerInside = m_PointerDown = m_HasSelection = false;
			if (m_Transition == Transition.SpriteSwap) DoSpriteSwap(null);
			base.OnDisable();
		}

		void OnSetProperty() { if (isActiveAndEnabled) DoStateTransition(currentSelectionState, false); }

		void EvaluateAndTransition()
		{
			if (!IsActive() || !IsInteractable()) return;
			DoStateTransition(currentSelectionState, false);
		}

		/// <summary>Shows a state: with a sprite-swap transition the image shows the state's sprite (none for Normal).</summary>
		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			// Only sprite swap has an effect. In Unity the color tint and animation transitions
			// fade the target graphic's color or set animator triggers; here they do nothing, so
			// with the default ColorTint no state change is ever visible.
			if (!gameObject.activeInHierarchy || m_Transition != Transition.SpriteSwap) return;
			Sprite s = state == SelectionState.Highlighted ? m_SpriteState.highlightedSprite
				: state == SelectionState.Pressed ? m_SpriteState.pressedSprite
				: state == SelectionState.Disabled ? m_SpriteState.disabledSprite : null;
			DoSpriteSwap(s);
		}

		void DoSpriteSwap(Sprite s) { Image img = image; if (img != null) img.overrideSprite = s; }

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			EventSystem es = EventSystem.current;
			// Selection on press happens whatever the navigation settings are. Unity's Selectable
			// skips it when its navigation mode is None, and this stub has no navigation at all.
			if (IsInteractable() && es != null) es.SetSelectedGameObject(gameObject, eventData);
			m_PointerDown = true;
			EvaluateAndTransition();
		}
		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			m_PointerDown = false;
			EvaluateAndTransition();
		}
		public virtual void OnPointerEnter(PointerEventData eventData) { m_PointerInside = true; EvaluateAndTransition(); }
		public virtual void OnPointerExit(PointerEventData eventData) { m_PointerInside = false; EvaluateAndTransition(); }
		public virtual void OnSelect(BaseEventData eventData) { m_HasSelection = true; EvaluateAndTransition(); }
		public virtual void OnDeselect(BaseEventData eventData) { m_HasSelection = false; EvaluateAndTransition(); }
	}

	/// <summary>
	/// Unlike Unity's Button, this stub does not handle submit events, so only a left pointer click
	/// invokes onClick.
	/// </summary>
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>A left click on an active, interactable button invokes onClick.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}
	}

	public class InputField : Selectable
	{
		[SerializeField] string m_Text = "";
		/// <summary>
		/// Setting text only stores it, with null stored as empty. Unity's InputField also applies
		/// its character limit and content validation and invokes onValueChanged; none of that
		/// happens here.
		/// </summary>
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			[SerializeField] Sprite m_Image;
			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public string text { get { return m_Text; } set { m_Text = value; } }
			public Sprite image { get { return m_Image; } set { m_Image = value; } }
		}

		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		/// <summary>Clamped to the options; a change invokes onValueChanged. Ignored while there are no options.</summary>
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0) return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				m_OnValueChanged.Invoke(m_Value);
			}
		}
	}

	/// <summary>Keeps the scroll settings; the normalized position is computed from, and moves, the content within the viewport.</summary>
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] RectTransform m_Viewport;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }

		RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

		// The view's and the content's extents on an axis, in the view's local space; content smaller than the view is grown to it around its pivot.
		bool Bounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
		{
			viewMin = viewSize = contentMin = contentSize = 0f;
			RectTransform view = viewRect;
			if (view == null || m_Content == null) return false;
			Rect vr = view.rect;
			viewMin = vr.min[axis]; viewSize = vr.size[axis];
			var corners = new Vector3[4];
			m_Content.GetWorldCorners(corners);
			float min = float.MaxValue, max = float.MinValue;
			foreach (Vector3 c in corners)
			{
				float v = view.InverseTransformPoint(c)[axis];
				min = Mathf.Min(min, v); max = Mathf.Max(max, v);
			}
			contentMin = min; contentSize = max - min;
			if (contentSize < viewSize)
			{
				float excess = viewSize - contentSize;
				contentMin -= excess * m_Content.pivot[axis];
				contentSize = viewSize;
			}
			return true;
		}

		float GetNormalized(int axis)
		{
			float viewMin, viewSize, contentMin, contentSize;
			if (!Bounds(axis, out viewMin, out viewSize, out contentMin, out contentSize)) return 0f;
			if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize)) return viewMin > contentMin ? 1f : 0f;
			return (viewMin - contentMin) / (contentSize - viewSize);
		}

		void SetNormalized(float value, int axis)
		{
			float viewMin, viewSize, contentMin, contentSize;
			if (!Bounds(axis, out viewMin, out viewSize, out contentMin, out contentSize)) return;
			float wantedMin = viewMin - value * (contentSize - viewSize);
			float move = wantedMin - contentMin;
			if (Mathf.Abs(move) <= 0.01f) return;
			// The move is in the view's space; the content moves within its parent's.
			Vector3 worldMove = viewRect.TransformVector(axis == 0 ? new Vector3(move, 0f, 0f) : new Vector3(0f, move, 0f));
			m_Content.position += worldMove;
		}

		/// <summary>0 shows the content's left edge, 1 its right edge.</summary>
		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
	}
}
