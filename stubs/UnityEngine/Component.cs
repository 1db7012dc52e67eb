// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (engine core).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] internal static GameObject s_Constructing;
		internal GameObject m_GameObject;

		public Component() { m_GameObject = s_Constructing; }

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return (object)m_GameObject == null ? null : m_GameObject.transform; } }
		public override string name
		{
			get { return (object)m_GameObject == null ? base.name : m_GameObject.name; }
			set { if ((object)m_GameObject == null) base.name = value; else m_GameObject.name = value; }
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_EngineOn;

		// Engine hook for stand-in components: called with true when the component becomes enabled
		// and active in the scene, false when it stops being so.
		internal virtual void OnEngineState(bool on) { }

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				EngineLoop.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy && !m_Destroyed; } }
	}
}
