using System;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace SeltaVex
{
	// Small HOTween effects on a GameObject's transform or renderer.
	public static class GameObjectTween
	{
		// Grows the object from nothing to full size.
		public static Tweener Popup(this GameObject go, float duration)
		{
			go.transform.localScale = Vector3.zero;
			return HOTween.To(go.transform, duration, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		}

		// Rocks the object about its z axis by angle degrees each way, dying down.
		public static Tweener ShakeRot(this GameObject go, float duration, float angle)
		{
			Vector3 rest = go.transform.localEulerAngles;
			return HOTween.To(go.transform, duration, new TweenParms().Prop("localEulerAngles", Wobble(rest, new Vector3(0f, 0f, angle))));
		}

		// Shakes the object's position by strength each way, dying down.
		public static Tweener Shake(this GameObject go, float duration, Vector2 strength)
		{
			Vector3 rest = go.transform.localPosition;
			return HOTween.To(go.transform, duration, new TweenParms().Prop("localPosition", Wobble(rest, strength)));
		}

		// BounceInLocal's bounce in world space: up by offsetY and back, count times.
		public static Tweener Bounce(this GameObject go, float offsetY, int count, float period, string tweenId = null)
		{
			HOTween.Complete(go.transform);
			Vector3 onPos = go.transform.position;
			Vector3 offPos = onPos;
			offPos.y += offsetY;

			TweenParms parms = new TweenParms()
				.Prop("position", new PlugVector3Path(new Vector3[] { onPos, offPos, onPos }, false, PathType.Linear))
				.Ease(EaseType.EaseOutBounce, 10)
				.Loops(count);
			if (tweenId != null)
				parms.Id(tweenId);
			return HOTween.To(go.transform, period, parms);
		}

		// Fades the renderer's colour in from clear to alpha.
		public static Tweener FadeIn(this GameObject go, float duration, float alpha, Action onComplete)
		{
			Material material = go.GetComponent<Renderer>().material;
			Color color = material.color;
			color.a = 0f;
			material.color = color;
			color.a = alpha;
			return HOTween.To(material, duration, new TweenParms().Prop("color", color).OnComplete(() => { if (onComplete != null) onComplete(); }));
		}

		// Fades the renderer's colour out, then deactivates the object when asked.
		public static Tweener FadeOut(this GameObject go, float duration, bool deactivate, Action onComplete)
		{
			Material material = go.GetComponent<Renderer>().material;
			Color color = material.color;
			color.a = 0f;
			return HOTween.To(material, duration, new TweenParms().Prop("color", color).OnComplete(() =>
			{
				if (deactivate)
					go.SetActive(false);
				if (onComplete != null)
					onComplete();
			}));
		}

		// Spins the object about its z axis without end, one turn every steps / speed seconds.
		public static Tweener Round(this GameObject go, int steps, float speed, bool clockwise)
		{
			Vector3 turned = go.transform.localEulerAngles;
			turned.z += clockwise ? -360f : 360f;
			return HOTween.To(go.transform, steps / speed, new TweenParms().Prop("localEulerAngles", turned).Ease(EaseType.Linear).Loops(-1));
		}

		// A path from rest out by offset, back past rest, and so on at half the reach, ending at rest.
		static PlugVector3Path Wobble(Vector3 rest, Vector3 offset)
		{
			return new PlugVector3Path(new Vector3[] { rest, rest + offset, rest - offset, rest + offset * 0.5f, rest - offset * 0.5f, rest }, false, PathType.Linear);
		}
	}
}
