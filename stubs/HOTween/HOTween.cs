// Stand-in for HOTween's Holoville.HOTween: HOTween (To, From, Kill, Complete), TweenParms, SequenceParms,
// Tweener, Sequence, TweenEvent and IHOTweenComponent. Tweens run on the engine's frame clock: a hidden
// "HOTween" object (made on first use, kept across scenes, made anew after an engine reset) advances them by
// Time.deltaTime in its Update. A Tweener sets its target's public fields or properties (float, int, Vector2,
// Vector3, Color, or along a path) by reflection; a Sequence, paused until Play, runs its parts at their times.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public interface IHOTweenComponent { }

	public class TweenEvent
	{
		public object[] parms { get; private set; }

		internal TweenEvent(object[] parms) { this.parms = parms; }
	}

	public class HOTween : MonoBehaviour
	{
		static HOTween driver;
		static readonly List<ABSTween> tweens = new List<ABSTween>();

		internal static void Add(ABSTween tween)
		{
			if (driver == null)
			{
				tweens.Clear();
				var go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				driver = go.AddComponent<HOTween>();
			}
			tweens.Add(tween);
		}

		internal static void Remove(ABSTween tween) { tweens.Remove(tween); }

		void Update()
		{
			foreach (var tween in tweens.ToArray())
				if (!tween.destroyed) tween.Advance(Time.deltaTime);
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms) { return new Tweener(p_target, p_duration, p_parms, false); }
		public static Tweener From(object p_target, float p_duration, TweenParms p_parms) { return new Tweener(p_target, p_duration, p_parms, true); }

		public static int Kill(object p_target) { return Each(t => t is Tweener tw && ReferenceEquals(tw.target, p_target), true); }
		public static int Kill(int p_intId) { return Each(t => t.intId == p_intId, true); }
		public static int Kill(Tweener p_tweener) { return One(p_tweener, true); }

		public static int Complete() { return Each(t => true, false); }
		public static int Complete(object p_target) { return Each(t => t is Tweener tw && ReferenceEquals(tw.target, p_target), false); }
		public static int Complete(string p_id) { return Each(t => t.id == p_id, false); }
		public static int Complete(Tweener p_tweener) { return One(p_tweener, false); }
		public static int Complete(Sequence p_sequence) { return One(p_sequence, false); }

		static int Each(Func<ABSTween, bool> match, bool kill)
		{
			int count = 0;
			foreach (var tween in tweens.ToArray())
				if (match(tween)) count += One(tween, kill);
			return count;
		}

		static int One(ABSTween tween, bool kill)
		{
			if (tween == null || tween.destroyed) return 0;
			if (kill) tween.Kill();
			else tween.Complete();
			return 1;
		}
	}

	public class TweenParms : ABSTweenComponentParms
	{
		internal class PropDef { public string name; public object value; public bool relative; }

		internal readonly List<PropDef> props = new List<PropDef>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float overshoot = 1.70158f, period, delay;

		public TweenParms Prop(string p_propName, object p_endVal) { return Prop(p_propName, p_endVal, false); }
		public TweenParms Prop(string p_propName, ABSTweenPlugin p_plugin) { return Prop(p_propName, p_plugin, false); }

		public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative)
		{
			props.Add(new PropDef { name = p_propName, value = p_endVal, relative = p_isRelative });
			return this;
		}

		public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; return this; }
		public TweenParms Ease(EaseType p_easeType, float p_overshoot) { overshoot = p_overshoot; return Ease(p_easeType); }
		public TweenParms Ease(EaseType p_easeType, float p_amplitude, float p_period) { period = p_period; return Ease(p_easeType, p_amplitude); }
		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
		public TweenParms Loops(int p_loops) { loops = p_loops; return this; }
		public TweenParms Id(string p_id) { id = p_id; return this; }
		public TweenParms OnStart(TweenDelegate.TweenCallback p_function) { onStart = TweenDelegate.Wrap(p_function); return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function) { onUpdate = TweenDelegate.Wrap(p_function); return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = TweenDelegate.Wrap(p_function); return this; }
	}

	// TweenParms.OnComplete's form whose callback takes the TweenEvent. An extension here, not a member as in
	// HOTween, so that OnComplete(delegate { ... }) picks the plain form without ambiguity under today's compiler.
	public static class TweenParmsCallbacks
	{
		public static TweenParms OnComplete(this TweenParms parms, TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			parms.onComplete = TweenDelegate.Wrap(p_function, p_funcParms);
			return parms;
		}
	}

	public class SequenceParms : ABSTweenComponentParms
	{
		public SequenceParms IntId(int p_intId) { intId = p_intId; return this; }
		public SequenceParms Loops(int p_loops) { loops = p_loops; return this; }
		public SequenceParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = TweenDelegate.Wrap(p_function); return this; }
	}

	public class Tweener : ABSTween
	{
		class Prop
		{
			public PropertyInfo property;
			public FieldInfo field;
			public object start, end;
			public ABSTweenPlugin path;
		}

		internal readonly object target;
		readonly bool isFrom;
		readonly EaseType ease;
		readonly float overshoot, period;
		readonly List<TweenParms.PropDef> defs;
		List<Prop> props;

		internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
		{
			this.target = target;
			this.duration = duration;
			this.isFrom = isFrom;
			parms.Apply(this);
			ease = parms.ease;
			overshoot = parms.overshoot;
			period = parms.period;
			delayLeft = parms.delay;
			defs = new List<TweenParms.PropDef>(parms.props);
			HOTween.Add(this);
			if (!isFrom) return;
			Startup();
			Render(0f);
		}

		bool TargetGone { get { return target == null || (target is UnityEngine.Object o && o == null); } }

		internal override void Advance(float dt)
		{
			if (TargetGone) Kill();
			else base.Advance(dt);
		}

		internal override void Startup()
		{
			if (props != null) return;
			props = new List<Prop>();
			foreach (var def in defs)
			{
				var p = new Prop { property = target.GetType().GetProperty(def.name, BindingFlags.Public | BindingFlags.Instance) };
				if (p.property == null || !p.property.CanWrite) p.field = target.GetType().GetField(def.name, BindingFlags.Public | BindingFlags.Instance);
				var type = p.field != null ? p.field.FieldType : p.property?.PropertyType;
				object current = p.field != null ? p.field.GetValue(target) : p.property?.CanWrite == true ? p.property.GetValue(target) : null;
				object other = def.value is ABSTweenPlugin || current == null ? null : Convert(def.value, type);
				if (def.value is ABSTweenPlugin plugin && current is Vector3)
					p.path = plugin.Begin(current);
				else if (other == null)
				{
					Debug.LogWarning("HOTween: can't tween " + target.GetType().Name + "." + def.name + " to " + def.value);
					continue;
				}
				else
				{
					if (def.relative) other = Mix(current, other, 1f, 1f);
					p.start = isFrom ? other : current;
					p.end = isFrom ? current : other;
				}
				props.Add(p);
			}
		}

		internal override void Render(float time)
		{
			if (TargetGone || props == null) return;
			float f = Holoville.HOTween.Ease.Apply(ease, time, duration, overshoot, period);
			foreach (var p in props)
			{
				object value = p.path != null ? p.path.Evaluate(f) : time >= duration ? p.end : Mix(p.start, p.end, 1f - f, f);
				if (p.field != null) p.field.SetValue(target, value);
				else p.property.SetValue(target, value);
			}
		}

		/// <summary>
		/// Only float, int, Vector2, Vector3 and Color come out of this, with a Vector2 and a
		/// Vector3 turning into each other. Any other kind gives null, so the property is skipped
		/// with the warning in Startup. HOTween itself moves kinds such as Quaternion, Rect,
		/// Vector4 and string with its own plug-ins.
		/// </summary>
		static object Convert(object value, Type type)
		{
			if (type == typeof(float)) return System.Convert.ToSingle(value);
			if (type == typeof(int)) return System.Convert.ToInt32(value);
			if (type == typeof(Vector2) && value is Vector3 v3) return (Vector2)v3;
			if (type == typeof(Vector3) && value is Vector2 v2) return (Vector3)v2;
			return (value is Vector2 || value is Vector3 || value is Color) && type == value.GetType() ? value : null;
		}

		// a * ka + b * kb, for the kinds of value a tween moves.
		static object Mix(object a, object b, float ka, float kb)
		{
			switch (a)
			{
				case float f: return f * ka + (float)b * kb;
				case int i: return (int)Math.Round(i * ka + (int)b * kb);
				case Vector2 v: return v * ka + (Vector2)b * kb;
				case Vector3 v: return v * ka + (Vector3)b * kb;
				default: return (Color)a * ka + (Color)b * kb;
			}
		}
	}

	public class Sequence : ABSTween
	{
		class Item
		{
			public float start;
			public ABSTween tween;
			public Action<ABSTween> call;
			public bool done;
		}

		readonly List<Item> items = new List<Item>();

		public Sequence() : this(null) { }

		public Sequence(SequenceParms p_parms)
		{
			paused = true;
			p_parms?.Apply(this);
			HOTween.Add(this);
		}

		public float Append(IHOTweenComponent p_twMember) { return Insert(duration, p_twMember); }

		public float Insert(float p_time, IHOTweenComponent p_twMember)
		{
			var tween = (ABSTween)p_twMember;
			HOTween.Remove(tween);
			tween.parent = this;
			Add(new Item { start = p_time, tween = tween });
			duration = Math.Max(duration, p_time + tween.FullDuration);
			return duration;
		}

		public float AppendCallback(TweenDelegate.TweenCallbackWParms p_callback, params object[] p_callbackParms)
		{
			Add(new Item { start = duration, call = TweenDelegate.Wrap(p_callback, p_callbackParms) });
			return duration;
		}

		void Add(Item item)
		{
			int i = items.Count;
			while (i > 0 && items[i - 1].start > item.start) i--;
			items.Insert(i, item);
		}

		internal override void Startup() { }

		internal override void Render(float time)
		{
			foreach (var item in items.ToArray())
			{
				if (item.done || time < item.start) continue;
				if (item.call != null)
				{
					item.done = true;
					item.call(this);
				}
				else if (!item.tween.destroyed)
				{
					float full = item.tween.FullDuration;
					float local = time >= duration && full < float.PositiveInfinity ? full : Math.Min(time - item.start, full);
					item.done = local >= full;
					item.tween.GoTo(local);
				}
			}
		}

		internal override void NewLoop()
		{
			foreach (var item in items)
			{
				item.done = false;
				item.tween?.Restart();
			}
		}
	}
}
