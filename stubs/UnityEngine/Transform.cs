// Stand-in for Unity's UnityEngine.Transform, RectTransform and RectTransformUtility: the parent/child tree with
// sibling order and path Find, local and world position/rotation/scale (parent chain math), localEulerAngles,
// and RectTransform's anchors, pivot, sizeDelta, anchoredPosition, rect and world corners. A root rect has no
// parent area; a screen-space Canvas is a root canvas the size of the Screen.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTf;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPos;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

		public virtual Vector3 localPosition { get { return localPos; } set { localPos = value; } }

		public Vector3 localEulerAngles
		{
			get
			{
				var q = localRotation;
				float x = (float)Math.Asin(Math.Max(-1f, Math.Min(1f, -2f * (q.y * q.z - q.w * q.x))));
				float y = (float)Math.Atan2(2f * (q.x * q.z + q.w * q.y), 1f - 2f * (q.x * q.x + q.y * q.y));
				float z = (float)Math.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z));
				return new Vector3(Degrees(x), Degrees(y), Degrees(z));
			}
			set { localRotation = Quaternion.Euler(value); }
		}

		static float Degrees(float radians)
		{
			float d = radians * Mathf.Rad2Deg;
			return d < 0f ? d + 360f : d;
		}

		public Transform parent { get { return parentTf; } set { SetParent(value, true); } }
		public Transform root { get { return parentTf == null ? this : parentTf.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTf) return;
			var pos = position;
			var rot = rotation;
			var scale = lossyScale;
			bool was = go.activeInHierarchy;
			parentTf?.children.Remove(this);
			parentTf = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (was != go.activeInHierarchy) Engine.Changed(go, !was);
		}

		public void SetSiblingIndex(int index)
		{
			// A root transform is left in place here, unlike Unity, where root objects also have
			// an order within their scene that this call changes.
			if (parentTf == null) return;
			parentTf.children.Remove(this);
			parentTf.children.Insert(Mathf.Clamp(index, 0, parentTf.children.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 position
		{
			get { return parentTf == null ? localPosition : parentTf.TransformPoint(localPosition); }
			set { localPosition = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTf == null ? localRotation : parentTf.rotation * localRotation; }
			set { localRotation = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
		}
		/// <summary>
		/// Multiplies local scales up the chain and ignores rotation, unlike Unity, which reads it
		/// from the world matrix: a child turned 90° about z under a parent scaled (2, 1, 1) gets
		/// (1, 2, 1) there but (2, 1, 1) here.
		/// </summary>
		public Vector3 lossyScale
		{
			get
			{
				var s = localScale;
				if (parentTf == null) return s;
				var p = parentTf.lossyScale;
				return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			var s = localScale;
			var local = localPosition + localRotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
			return parentTf == null ? local : parentTf.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentTf != null) p = parentTf.InverseTransformPoint(p);
			var v = Quaternion.Inverse(localRotation) * (p - localPosition);
			var s = localScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}

	public sealed class RectTransform : Transform
	{
		float z;
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		Vector2 size = new Vector2(100f, 100f);
		public Vector2 sizeDelta
		{
			get { return ScreenCanvas ? new Vector2(Screen.width, Screen.height) : size; }
			set { size = value; }
		}
		public Vector2 anchoredPosition { get; set; }

		bool ScreenCanvas { get { return GetComponent<Canvas>() is Canvas c && c.renderMode != RenderMode.WorldSpace; } }
		Rect ParentRect { get { return parentTf is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); } }
		Vector2 AnchorPoint
		{
			get
			{
				var r = ParentRect;
				return new Vector2(r.x + r.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
					r.y + r.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
			}
		}

		public override Vector3 localPosition
		{
			get { var a = AnchorPoint; return new Vector3(a.x + anchoredPosition.x, a.y + anchoredPosition.y, z); }
			set { var a = AnchorPoint; anchoredPosition = new Vector2(value.x - a.x, value.y - a.y); z = value.z; }
		}

		public Rect rect
		{
			get
			{
				var r = ParentRect;
				bool screen = ScreenCanvas;
				float w = (screen ? 0f : r.width * (anchorMax.x - anchorMin.x)) + sizeDelta.x;
				float h = (screen ? 0f : r.height * (anchorMax.y - anchorMin.y)) + sizeDelta.y;
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get { return new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y); }
			set
			{
				var d = new Vector2(value.x - offsetMin.x, value.y - offsetMin.y);
				sizeDelta = new Vector2(sizeDelta.x - d.x, sizeDelta.y - d.y);
				anchoredPosition = new Vector2(anchoredPosition.x + d.x * (1f - pivot.x), anchoredPosition.y + d.y * (1f - pivot.y));
			}
		}
		public Vector2 offsetMax
		{
			get { return new Vector2(anchoredPosition.x + sizeDelta.x * (1f - pivot.x), anchoredPosition.y + sizeDelta.y * (1f - pivot.y)); }
			set
			{
				var d = new Vector2(value.x - offsetMax.x, value.y - offsetMax.y);
				sizeDelta = new Vector2(sizeDelta.x + d.x, sizeDelta.y + d.y);
				anchoredPosition = new Vector2(anchoredPosition.x + d.x * pivot.x, anchoredPosition.y + d.y * pivot.y);
			}
		}

		internal void CopyFrom(RectTransform src)
		{
			localRotation = src.localRotation;
			localScale = src.localScale;
			anchorMin = src.anchorMin;
			anchorMax = src.anchorMax;
			pivot = src.pivot;
			size = src.size;
			anchoredPosition = src.anchoredPosition;
			z = src.z;
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			var r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
		}
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			var p = cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
			return new Vector2(p.x, p.y);
		}
	}
}
