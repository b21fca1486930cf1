// Stand-in for Unity's UnityEngine.UI Selectable, ColorBlock, Button, Toggle, ToggleGroup and Dropdown: the
// selection state follows pointer and interactable changes and tints the target graphic; their events call
// their listeners (a click, a toggle's isOn, a dropdown's value).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color disabledColor;
		public float colorMultiplier;
		public float fadeDuration;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color32(255, 255, 255, 255),
					highlightedColor = new Color32(245, 245, 245, 255),
					pressedColor = new Color32(200, 200, 200, 255),
					disabledColor = new Color32(200, 200, 200, 128),
					colorMultiplier = 1f,
					fadeDuration = 0.1f
				};
			}
		}
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] bool m_Interactable = true;
		[NonSerialized] bool isPointerInside, isPointerDown;

		public Transition transition { get { return m_Transition; } set { m_Transition = value; OnSetProperty(); } }
		/// <summary>
		/// Read-only here; Unity's Selectable.colors also has a setter that reapplies the tint.
		/// </summary>
		public ColorBlock colors { get { return m_Colors; } }

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value) return;
				m_Interactable = value;
				OnSetProperty();
			}
		}

		/// <summary>
		/// Only the interactable flag counts here; Unity's also returns false when a parent
		/// CanvasGroup blocks interaction.
		/// </summary>
		public virtual bool IsInteractable() { return m_Interactable; }

		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable()) return SelectionState.Disabled;
				if (isPointerDown) return SelectionState.Pressed;
				return isPointerInside ? SelectionState.Highlighted : SelectionState.Normal;
			}
		}

		protected override void Awake()
		{
			if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
		}

		protected override void OnEnable() { DoStateTransition(currentSelectionState, true); }
		protected override void OnDisable() { InstantClearState(); }

		void OnSetProperty() { DoStateTransition(currentSelectionState, false); }

		protected virtual void InstantClearState()
		{
			isPointerInside = isPointerDown = false;
			if (m_Transition == Transition.ColorTint) StartColorTween(Color.white, true);
		}

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			// Only ColorTint acts here; Unity also swaps sprites for SpriteSwap and sets Animator
			// triggers for Animation.
			if (gameObject == null || !gameObject.activeInHierarchy || m_Transition != Transition.ColorTint) return;
			Color tint;
			switch (state)
			{
				case SelectionState.Highlighted: tint = m_Colors.highlightedColor; break;
				case SelectionState.Pressed: tint = m_Colors.pressedColor; break;
				case SelectionState.Disabled: tint = m_Colors.disabledColor; break;
				default: tint = m_Colors.normalColor; break;
			}
			StartColorTween(tint * m_Colors.colorMultiplier, instant);
		}

		void StartColorTween(Color targetColor, bool instant)
		{
			if (m_TargetGraphic != null)
				m_TargetGraphic.CrossFadeColor(targetColor, instant ? 0f : m_Colors.fadeDuration, true, true);
		}

		/// <summary>
		/// Any pointer button sets the pressed state here; Unity's Selectable reacts only to the
		/// left button.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { isPointerDown = true; OnSetProperty(); }
		public virtual void OnPointerUp(PointerEventData eventData) { isPointerDown = false; OnSetProperty(); }
		public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; OnSetProperty(); }
		public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; OnSetProperty(); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// A click of any pointer button fires onClick here; Unity's Button reacts only to the
			// left button.
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}

	/// <summary>
	/// Clicks do nothing here; Unity's Toggle handles pointer clicks and submit by flipping isOn.
	/// </summary>
	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();
		ToggleGroup m_Group;
		[SerializeField] bool m_IsOn;

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.toggles.Remove(this);
				m_Group = value;
				if (value == null) return;
				if (!value.toggles.Contains(this)) value.toggles.Add(this);
				if (m_IsOn && value.isActiveAndEnabled && IsActive()) value.NotifyToggleOn(this);
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (m_Group != null && m_Group.isActiveAndEnabled && IsActive()
					&& (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this);
				}
				if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0.1f, true);
				onValueChanged.Invoke(m_IsOn);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_Group != null && !m_Group.toggles.Contains(this)) m_Group.toggles.Add(this);
			if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (m_Group != null) m_Group.toggles.Remove(this);
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;
		internal readonly List<Toggle> toggles = new List<Toggle>();

		/// <summary>
		/// A toggle outside this group is not rejected here; Unity throws ArgumentException.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (var t in toggles.ToArray())
				if (t != toggle) t.isOn = false;
		}

		public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }

		public void SetAllTogglesOff()
		{
			bool old = allowSwitchOff;
			allowSwitchOff = true;
			foreach (var t in toggles.ToArray()) t.isOn = false;
			allowSwitchOff = old;
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;
			public Sprite image;

			public OptionData() { }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		[SerializeField] int m_Value;

		public int value
		{
			get { return m_Value; }
			set
			{
				value = Mathf.Clamp(value, 0, options.Count - 1);
				if (m_Value == value) return;
				m_Value = value;
				onValueChanged.Invoke(m_Value);
			}
		}

		public void AddOptions(List<OptionData> options) { this.options.AddRange(options); }

		public void ClearOptions()
		{
			options.Clear();
			m_Value = 0;
		}
	}
}
