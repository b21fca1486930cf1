// Stand-in for HOTween's plug-ins: Holoville.HOTween.Plugins.Core.ABSTweenPlugin and Plugins.PlugVector3Path
// with PathType.Linear: a Vector3 property moves along the path from its value at the start through the given
// points, at an even speed along the path's length (eased), ending exactly on the last point.
using System;
using UnityEngine;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public enum PathType { Linear }
}

namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin
	{
		// A fresh copy for one tween, starting from the property's value.
		internal abstract ABSTweenPlugin Begin(object startValue);
		internal abstract object Evaluate(float fraction);
	}
}

namespace Holoville.HOTween.Plugins
{
	public class PlugVector3Path : ABSTweenPlugin
	{
		readonly Vector3[] path;
		readonly bool isRelative;
		float[] lengths;

		public PlugVector3Path(Vector3[] p_path, bool p_isRelative, PathType p_type)
		{
			path = p_path;
			isRelative = p_isRelative;
		}

		internal override ABSTweenPlugin Begin(object startValue)
		{
			var start = (Vector3)startValue;
			var points = new Vector3[path.Length + 1];
			points[0] = start;
			for (int i = 0; i < path.Length; i++) points[i + 1] = isRelative ? start + path[i] : path[i];
			var copy = new PlugVector3Path(points, false, PathType.Linear) { lengths = new float[points.Length] };
			for (int i = 1; i < points.Length; i++) copy.lengths[i] = copy.lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
			return copy;
		}

		internal override object Evaluate(float fraction)
		{
			float total = lengths[lengths.Length - 1];
			if (fraction >= 1f || total <= 0f) return path[path.Length - 1];
			float at = Math.Max(0f, fraction) * total;
			int i = 1;
			while (i < lengths.Length - 1 && lengths[i] < at) i++;
			float segment = lengths[i] - lengths[i - 1];
			return Vector3.Lerp(path[i - 1], path[i], segment <= 0f ? 1f : (at - lengths[i - 1]) / segment);
		}
	}
}
