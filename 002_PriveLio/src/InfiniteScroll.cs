using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Lists limited.max items in the ScrollRect on its object with a few recycled cells: the
// ScrollItem children of its content, none without one (the first is copied when more are needed). Items
// lie one after another along the scroll (horizontal when the ScrollRect scrolls
// horizontally, else top down), each as long as GetVirtualLength says; the content is as
// long as all of them. Only the items in view and the next one have a cell. The page is the
// item at the middle of the view; the page callback gets (page, limited.max) when it changes.
public class InfiniteScroll : MonoBehaviour
{
	[Serializable]
	public struct Limit
	{
		public int max;
	}

	[NonSerialized]
	public bool started;

	public Limit limited;

	ScrollRect __scroll;
	readonly List<ScrollItem> __cells = new List<ScrollItem>();
	float[] __offsets = new float[1];
	int __needed;
	float __viewLength;
	float __lastPosition;
	int __page;
	Action<int, int> __onPageChanged;

	bool Horizontal
	{
		get { return __scroll.horizontal; }
	}

	// How far the content is scrolled from its start.
	float Position
	{
		get
		{
			Vector2 pos = __scroll.content.anchoredPosition;
			return Horizontal ? -pos.x : pos.y;
		}
	}

	internal int Page
	{
		get { return __page; }
	}

	public void Set()
	{
		__scroll = GetComponent<ScrollRect>();
		__cells.Clear();
		Transform content = __scroll.content;
		for (int i = 0; content != null && i < content.childCount; i++)
		{
			ScrollItem cell = content.GetChild(i).GetComponent<ScrollItem>();
			if (cell != null)
				__cells.Add(cell);
		}
		Refresh();
	}

	// Lays the items out again for limited.max, back at the start, and shows every cell anew.
	public void Refresh()
	{
		if (__scroll == null || __cells.Count == 0)
			return;

		int max = limited.max;
		__offsets = new float[max + 1];
		float minLength = float.MaxValue;
		for (int i = 0; i < max; i++)
		{
			float length = __cells[0].GetVirtualLength(i);
			__offsets[i + 1] = __offsets[i] + length;
			minLength = Mathf.Min(minLength, length);
		}

		Rect view = __scroll.GetComponent<RectTransform>().rect;
		__viewLength = Horizontal ? view.width : view.height;
		__needed = max == 0 ? 0 : Mathf.Min(max, (int)(__viewLength / Mathf.Max(minLength, 1f)) + 2);
		while (__cells.Count < __needed)
			__cells.Add(Instantiate(__cells[0], __scroll.content));

		RectTransform content = __scroll.content;
		content.sizeDelta = Horizontal ? new Vector2(__offsets[max], content.sizeDelta.y) : new Vector2(content.sizeDelta.x, __offsets[max]);
		__scroll.StopMovement();
		content.anchoredPosition = Vector2.zero;
		__lastPosition = 0f;
		__page = 0;
		Place(true);
	}

	public void RegisterPageCallback(Action<int, int> callback)
	{
		__onPageChanged += callback;
	}

	// Where the item at index starts, as a content position.
	internal Vector2 PositionOf(int index)
	{
		float offset = __offsets[Mathf.Clamp(index, 0, __offsets.Length - 1)];
		Vector2 pos = __scroll.content.anchoredPosition;
		return Horizontal ? new Vector2(-offset, pos.y) : new Vector2(pos.x, offset);
	}

	void LateUpdate()
	{
		if (!started || __scroll == null || __cells.Count == 0 || Position == __lastPosition)
			return;

		__lastPosition = Position;
		Place(false);

		int page = Mathf.Clamp(IndexAt(Position + __viewLength * 0.5f), 0, Mathf.Max(limited.max - 1, 0));
		if (page != __page)
		{
			__page = page;
			if (__onPageChanged != null)
				__onPageChanged(page, limited.max);
		}
	}

	// The item whose span holds offset.
	int IndexAt(float offset)
	{
		int index = 0;
		while (index < __offsets.Length - 2 && __offsets[index + 1] <= offset)
			index++;
		return index;
	}

	// Gives item i to cell i % __needed for the items from the first one in view; hides the rest.
	void Place(bool force)
	{
		int first = Mathf.Max(0, Mathf.Min(IndexAt(Position), limited.max - __needed));
		for (int c = __needed; c < __cells.Count; c++)
		{
			__cells[c].itemIndex = -1;
			__cells[c].ObjCached.SetActiveOptimizely(false);
		}

		for (int i = first; i < first + __needed; i++)
		{
			ScrollItem cell = __cells[i % __needed];
			if (!force && cell.itemIndex == i)
				continue;

			cell.itemIndex = i;
			cell.ObjCached.SetActiveOptimizely(true);
			Vector2 pos = cell.RtfmCached.anchoredPosition;
			cell.RtfmCached.anchoredPosition = Horizontal ? new Vector2(__offsets[i], pos.y) : new Vector2(pos.x, -__offsets[i]);
			cell.UpdateItemImpl(i);
		}
	}
}
