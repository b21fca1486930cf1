// Stand-in for HOTween's Holoville.HOTween.EaseType and its easing equations (the standard Penner curves): the
// fraction of the change reached at a time within a duration, with Back's overshoot and Elastic's amplitude and
// period.
using System;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear, EaseOutQuad, EaseInOutQuad, EaseOutCubic, EaseOutExpo,
		EaseInElastic, EaseOutElastic, EaseInOutElastic, EaseInBack, EaseOutBack, EaseOutBounce
	}

	static class Ease
	{
		const float TwoPi = (float)(Math.PI * 2);

		internal static float Apply(EaseType type, float t, float d, float overshootOrAmplitude, float period)
		{
			if (d <= 0f || t >= d) return 1f;
			float s = overshootOrAmplitude;
			switch (type)
			{
				case EaseType.Linear: return t / d;
				case EaseType.EaseInOutQuad:
					t /= d / 2f;
					if (t < 1f) return 0.5f * t * t;
					t--;
					return -0.5f * (t * (t - 2f) - 1f);
				case EaseType.EaseOutCubic: t = t / d - 1f; return t * t * t + 1f;
				case EaseType.EaseOutExpo: return 1f - Pow2(-10f * t / d);
				case EaseType.EaseInBack: t /= d; return t * t * ((s + 1f) * t - s);
				case EaseType.EaseOutBack: t = t / d - 1f; return t * t * ((s + 1f) * t + s) + 1f;
				case EaseType.EaseOutBounce: return Bounce(t / d);
				case EaseType.EaseInElastic:
					if (t <= 0f) return 0f;
					t = t / d - 1f;
					return -Pow2(10f * t) * Wave(t, d, s, period == 0f ? d * 0.3f : period);
				case EaseType.EaseOutElastic:
					if (t <= 0f) return 0f;
					t /= d;
					return Pow2(-10f * t) * Wave(t, d, s, period == 0f ? d * 0.3f : period) + 1f;
				case EaseType.EaseInOutElastic:
					if (t <= 0f) return 0f;
					float p = period == 0f ? d * 0.45f : period;
					t = t / (d / 2f) - 1f;
					return t < 0f ? -0.5f * Pow2(10f * t) * Wave(t, d, s, p) : 0.5f * Pow2(-10f * t) * Wave(t, d, s, p) + 1f;
				default: t /= d; return -t * (t - 2f); // EaseOutQuad, the default
			}
		}

		static float Pow2(float x) { return (float)Math.Pow(2, x); }

		// a * sin((u * d - shift) * 2pi / p), the amplitude raised to 1 at least, with the phase shift that fits it.
		static float Wave(float u, float d, float a, float p)
		{
			float shift;
			if (a < 1f)
			{
				a = 1f;
				shift = p / 4f;
			}
			else shift = p / TwoPi * (float)Math.Asin(1f / a);
			return a * (float)Math.Sin((u * d - shift) * TwoPi / p);
		}

		static float Bounce(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}
