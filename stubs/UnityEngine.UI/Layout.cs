// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup: lays its active children out in cells from the upper
// left corner, constraintCount to a row (the fixed column count the game sets), once a frame in LateUpdate
// and whenever the canvases are brought up to date (LayoutAll, for Canvas.ForceUpdateCanvases).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GridLayoutGroup : UIBehaviour
	{
		static readonly List<GridLayoutGroup> enabledGroups = new List<GridLayoutGroup>();

		[SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Spacing = Vector2.zero;
		[SerializeField] int m_ConstraintCount = 2;

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); } }

		protected override void OnEnable() { enabledGroups.Add(this); }
		protected override void OnDisable() { enabledGroups.Remove(this); }

		internal static void LayoutAll()
		{
			foreach (var g in enabledGroups.ToArray())
				if (g != null) g.SetLayout();
		}

		protected virtual void LateUpdate() { SetLayout(); }

		void SetLayout()
		{
			int i = 0;
			foreach (Transform t in transform)
			{
				var child = t as RectTransform;
				if (child == null || !child.gameObject.activeInHierarchy) continue;
				float x = (i % m_ConstraintCount) * (m_CellSize.x + m_Spacing.x);
				float y = (i / m_ConstraintCount) * (m_CellSize.y + m_Spacing.y);
				child.anchorMin = child.anchorMax = new Vector2(0f, 1f);
				child.sizeDelta = m_CellSize;
				child.anchoredPosition = new Vector2(x + m_CellSize.x * child.pivot.x, -(y + m_CellSize.y * (1f - child.pivot.y)));
				i++;
			}
		}
	}
}
