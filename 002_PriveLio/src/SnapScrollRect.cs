using Holoville.HOTween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A ScrollRect listing its items through an InfiniteScroll. With moveCriticalPointSize set it
// pages: a drag longer than that moves one item on (or back), a shorter one returns, and
// the content then slides to the page's start.
public class SnapScrollRect : ScrollRect
{
	public float moveCriticalPointSize;

	InfiniteScroll __infiniteScroll;
	int __dragStartPage;

	public InfiniteScroll infiniteScroll
	{
		get
		{
			if (__infiniteScroll == null)
				__infiniteScroll = GetComponent<InfiniteScroll>();
			if (__infiniteScroll == null)
				__infiniteScroll = gameObject.AddComponent<InfiniteScroll>();
			return __infiniteScroll;
		}
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		__dragStartPage = infiniteScroll.Page;
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		if (moveCriticalPointSize <= 0f || content == null)
			return;

		Vector2 drag = eventData.position - eventData.pressPosition;
		float forward = horizontal ? -drag.x : drag.y;
		int page = __dragStartPage;
		if (forward > moveCriticalPointSize)
			page++;
		else if (forward < -moveCriticalPointSize)
			page--;
		page = Mathf.Clamp(page, 0, Mathf.Max(infiniteScroll.limited.max - 1, 0));

		StopMovement();
		HOTween.To(content, 0.3f, "anchoredPosition", infiniteScroll.PositionOf(page));
	}
}
