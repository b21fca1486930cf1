// Stand-in for Unity's Canvas, CanvasGroup, RenderMode and Camera: plain holders; Canvas.willRenderCanvases is
// raised once a frame after LateUpdate; an orthographic Camera maps screen pixels to world units around its
// position (orthographicSize defaults to half the screen height, so one unit is one pixel).
using System;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public sealed class Canvas : Behaviour
	{
		public delegate void WillRenderCanvases();
		public static event WillRenderCanvases willRenderCanvases;

		public RenderMode renderMode = RenderMode.ScreenSpaceCamera;
		public Camera worldCamera;

		public static void ForceUpdateCanvases() { UnityEngine.UI.GridLayoutGroup.LayoutAll(); }
		internal static void RaiseWillRender()
		{
			if (willRenderCanvases == null) return;
			foreach (WillRenderCanvases handler in willRenderCanvases.GetInvocationList())
			{
				try { handler(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
		internal static void Clear() { willRenderCanvases = null; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public sealed class Camera : Behaviour
	{
		public float depth;
		public int cullingMask = -1;
		public float orthographicSize = Screen.height / 2f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var c = transform.position;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel, c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var c = transform.position;
			return new Vector3((position.x - c.x) / UnitsPerPixel + Screen.width / 2f, (position.y - c.y) / UnitsPerPixel + Screen.height / 2f, position.z - c.z);
		}
	}
}
