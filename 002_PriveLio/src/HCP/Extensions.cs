/*
 * Gets the GameObject's component of type T, adding one only when none exists.
 */
using UnityEngine;

namespace HCP
{
	public static class Extensions
	{
		public static T EnsureComponent<T>(this GameObject g) where T : Component
		{
			T component = g.GetComponent<T>();
			if (component == null)
			{
				component = g.AddComponent<T>();
			}

			return component;
		}
	}
}
