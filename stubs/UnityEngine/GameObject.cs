// Stand-in for UnityEngine.GameObject (engine core).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal int m_Layer;
		internal bool m_IsAsset;
		internal bool m_InScene;
		internal bool m_DontDestroy;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false)
		{
			EngineLoop.Register(this);
		}
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			CreateComponent(rect ? typeof(RectTransform) : typeof(Transform));
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// The layer is stored without any check here, while Unity rejects values outside 0 to 31.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.m_Parent)
				{
					if (!t.gameObject.m_ActiveSelf || t.gameObject.m_IsAsset) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was && !now) EngineLoop.Deactivated(this);
			else if (!was && now) EngineLoop.Activated(this);
		}

		internal Component CreateComponent(Type type)
		{
			Component c;
			GameObject prev = Component.s_Constructing;
			Component.s_Constructing = this;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { Component.s_Constructing = prev; }
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return null;
			if (componentType == typeof(RectTransform))
			{
				if (transform is RectTransform) return null;
				return transform.ToRect();
			}
			Component c = CreateComponent(componentType);
			Serialization.ApplyDefaults(c);
			if (m_InScene && activeInHierarchy) EngineLoop.ComponentAdded(c);
			return c;
		}

		// ---- component lookup ----
		static bool Match(Component c, Type t) { return !c.m_Destroyed && t.IsInstanceOfType(c); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (Match(c, type)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			var l = new List<T>();
			GetComponents(l);
			return l.ToArray();
		}
		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in m_Components) if (Match(c, typeof(T))) results.Add((T)(object)c);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = GetComponent(type);
			if ((object)c != null) return c;
			foreach (Transform t in transform.m_Children)
			{
				if (t.m_Destroyed) continue;
				c = t.gameObject.GetComponentInChildren(type, includeInactive);
				if ((object)c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		internal void CollectInChildren(Type type, bool includeInactive, System.Collections.IList into)
		{
			if (!includeInactive && !m_ActiveSelf) return;
			foreach (Component c in m_Components) if (Match(c, type)) into.Add(c);
			foreach (Transform t in transform.m_Children.ToArray())
			{
				if (!t.m_Destroyed) t.gameObject.CollectInChildren(type, includeInactive, into);
			}
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			GetComponentsInChildren(includeInactive, l);
			return l.ToArray();
		}
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			if (includeInactive || activeInHierarchy) CollectInChildren(typeof(T), includeInactive, result);
		}
	}
}
