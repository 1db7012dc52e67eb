// Stand-in for UnityEngine.GameObject (engine core).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal int m_Layer;
		internal string m_Tag = "Untagged";
		internal bool m_IsAsset;
		internal bool m_InScene;
		internal bool m_DontDestroy;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false)
		{
			EngineLoop.Register(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			CreateComponent(rect ? typeof(RectTransform) : typeof(Transform));
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool CompareTag(string tag) { return m_Tag == tag; }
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
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components) if (!c.m_Destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null && (Object)(object)component;
		}
		public Component[] GetComponents(Type type)
		{
			var l = new List<Component>();
			foreach (Component c in m_Components) if (Match(c, type)) l.Add(c);
			return l.ToArray();
		}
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

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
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
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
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
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var l = new List<Component>();
			if (includeInactive || activeInHierarchy) CollectInChildren(type, includeInactive, l);
			return l.ToArray();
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
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

		public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }
		public Component GetComponentInParent(Type type, bool includeInactive)
		{
			for (Transform t = transform; (object)t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(type);
				if ((object)c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T), false); }
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			var l = new List<Component>();
			for (Transform t = transform; (object)t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				l.AddRange(t.gameObject.GetComponents(type));
			}
			return l.ToArray();
		}
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var l = new List<T>();
			foreach (Component c in GetComponentsInParent(typeof(T), includeInactive)) l.Add((T)(object)c);
			return l.ToArray();
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineLoop.SendToObject(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}
		bool Broadcast(string methodName, object parameter)
		{
			bool got = EngineLoop.SendToObject(this, methodName, parameter);
			foreach (Transform t in transform.m_Children.ToArray())
			{
				if (!t.m_Destroyed && t.gameObject.Broadcast(methodName, parameter)) got = true;
			}
			return got;
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (slash < 0)
				{
					if (go.name == name) return go;
				}
				else if (go.name == first && (!name.StartsWith("/") || (object)go.transform.m_Parent == null))
				{
					Transform t = go.transform.Find(path.Substring(slash + 1));
					if ((object)t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineLoop.SceneObjects()) if (go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (GameObject go in EngineLoop.SceneObjects()) if (go.m_Tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}
	}
}
