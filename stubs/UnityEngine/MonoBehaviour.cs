// Stand-in for UnityEngine.MonoBehaviour (engine core): coroutines, Invoke, message state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_OnEnabled;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal readonly List<KeyValuePair<string, double>> m_Invokes = new List<KeyValuePair<string, double>>();
		internal readonly List<float> m_InvokeRates = new List<float>();

		public bool useGUILayout { get; set; } = true;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartRoutine(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return EngineLoop.StartRoutine(this, e, methodName);
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_Routine == routine || c.m_Root == routine) c.Stop();
		}
		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this) routine.Stop();
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_MethodName == methodName) c.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			m_Invokes.Add(new KeyValuePair<string, double>(methodName, Time.s_Time + time));
			m_InvokeRates.Add(repeatRate);
			EngineLoop.s_Invokers.Add(this);
		}
		public void CancelInvoke()
		{
			m_Invokes.Clear();
			m_InvokeRates.Clear();
		}
		public void CancelInvoke(string methodName)
		{
			for (int i = m_Invokes.Count - 1; i >= 0; i--)
			{
				if (m_Invokes[i].Key == methodName) { m_Invokes.RemoveAt(i); m_InvokeRates.RemoveAt(i); }
			}
		}
		public bool IsInvoking() { return m_Invokes.Count > 0; }
		public bool IsInvoking(string methodName)
		{
			foreach (var kv in m_Invokes) if (kv.Key == methodName) return true;
			return false;
		}
	}
}
