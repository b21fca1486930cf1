// Stand-in for Unity's UnityEngine.GameObject: components (the first is always a RectTransform, so UI code
// finds one on every object), active state with OnEnable/OnDisable, AddComponent with Awake, the component
// searches, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset, kept;
		bool active = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			asset = Engine.assetDepth > 0;
			Attach(new RectTransform());
			if (!asset) Engine.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		internal bool ActiveChain { get { return active && (transform.parent == null || transform.parent.gameObject.ActiveChain); } }
		public bool activeInHierarchy { get { return !asset && !destroyed && ActiveChain; } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.Changed(this, !was);
		}

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType)) return transform;
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
			var c = Attach((Component)Activator.CreateInstance(componentType, true));
			if (activeInHierarchy && !Engine.Building) Engine.Activate(c as MonoBehaviour);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Collect<T>(false, false, true); }
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var all = Collect<T>(true, false, includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return Collect<T>(true, false, false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, false, includeInactive); }
		public T GetComponentInParent<T>()
		{
			var all = Collect<T>(false, true, false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInParent<T>(bool includeInactive) { return Collect<T>(false, true, includeInactive); }

		T[] Collect<T>(bool children, bool parents, bool includeInactive)
		{
			var list = new List<T>();
			if (children) Walk(this, list, includeInactive);
			else
				for (var go = this; go != null; go = parents ? go.transform.parent?.gameObject : null)
				{
					if (!includeInactive && !go.ActiveChain) continue;
					foreach (var c in go.components)
						if (c is T t) list.Add(t);
				}
			return list.ToArray();
		}

		static void Walk<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.ActiveChain) return;
			foreach (var c in go.components)
				if (c is T t) list.Add(t);
			foreach (var child in go.transform.children)
				Walk(child.gameObject, list, includeInactive);
		}

		/// <summary>
		/// Compares the whole name only, unlike Unity's Find, which treats a name containing '/' as
		/// a path and walks down the hierarchy, so a path such as "Canvas/Panel" finds nothing
		/// here.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.objects.Find(go => go.activeInHierarchy && go.name == name);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			if (activeInHierarchy)
				foreach (var c in components.ToArray())
					if (c is MonoBehaviour b) any |= Deliver(b, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		static bool Deliver(MonoBehaviour b, string methodName, object value)
		{
			for (var t = b.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName) continue;
					var ps = m.GetParameters();
					if (ps.Length > 1 || (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value))) continue;
					Engine.Call(m, b, ps.Length == 1 ? new[] { value } : null);
					return true;
				}
			return false;
		}
	}
}
