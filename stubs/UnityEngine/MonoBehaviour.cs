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

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartRoutine(this, routine);
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_Routine == routine || c.m_Root == routine) c.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
		}
	}
}
