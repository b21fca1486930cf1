// Stand-in for Unity's UnityEngine.UI.ScrollRect: a drag moves content by the pointer's travel on the allowed
// axes (one screen pixel a unit), inertia glides it on after release, and LateUpdate raises onValueChanged
// with normalizedPosition whenever content moved, by a drag or by code.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		/// <summary>
		/// This stub keeps the movement type but never applies it, so content is not held inside
		/// the view. Unity clamps the content or springs it back.
		/// </summary>
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] bool m_Inertia = true;
		[SerializeField] float m_DecelerationRate = 0.135f;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		[NonSerialized] Vector2 m_Velocity, m_PointerStart, m_ContentStart, m_PrevPosition;
		[NonSerialized] bool m_Dragging;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public Vector2 normalizedPosition
		{
			get
			{
				var view = new Vector3[4];
				var cont = new Vector3[4];
				((RectTransform)transform).GetWorldCorners(view);
				m_Content.GetWorldCorners(cont);
				return new Vector2(Normalized(view[0].x, view[2].x, cont[0].x, cont[2].x), Normalized(view[0].y, view[2].y, cont[0].y, cont[2].y));
			}
		}

		static float Normalized(float viewMin, float viewMax, float contentMin, float contentMax)
		{
			float hidden = (contentMax - contentMin) - (viewMax - viewMin);
			if (Mathf.Abs(hidden) < float.Epsilon) return viewMin > contentMin ? 1f : 0f;
			return (viewMin - contentMin) / hidden;
		}

		public void StopMovement() { m_Velocity = Vector2.zero; }

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (!IsActive() || m_Content == null) return;
			m_PointerStart = eventData.position;
			m_ContentStart = m_Content.anchoredPosition;
			m_Velocity = Vector2.zero;
			m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || !IsActive()) return;
			// Travel here is in raw screen pixels, and velocity comes from scaled Time.deltaTime.
			// Unity's ScrollRect first maps the pointer into the view's local space and measures
			// velocity in LateUpdate with unscaled time.
			var travel = eventData.position - m_PointerStart;
			var target = m_ContentStart + new Vector2(m_Horizontal ? travel.x : 0f, m_Vertical ? travel.y : 0f);
			if (Time.deltaTime > 0f) m_Velocity = (target - m_Content.anchoredPosition) / Time.deltaTime;
			m_Content.anchoredPosition = target;
		}

		public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }

		protected virtual void LateUpdate()
		{
			if (m_Content == null) return;
			float dt = Time.unscaledDeltaTime;
			if (!m_Dragging && m_Velocity != Vector2.zero)
			{
				if (m_Inertia)
				{
					m_Velocity *= Mathf.Pow(m_DecelerationRate, dt);
					if (m_Velocity.magnitude < 1f) m_Velocity = Vector2.zero;
					m_Content.anchoredPosition += m_Velocity * dt;
				}
				else m_Velocity = Vector2.zero;
			}
			if (m_Content.anchoredPosition != m_PrevPosition)
			{
				m_PrevPosition = m_Content.anchoredPosition;
				m_OnValueChanged.Invoke(normalizedPosition);
			}
		}
	}
}
