// Stand-in for UnityEngine's yield instructions, Coroutine and AsyncOperation family (engine core).
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine, m_Root;
		internal bool m_Done;
		internal Coroutine m_Waiter;
		internal int m_Kind;          // 1 next frame, 2 scaled seconds, 3 end of frame, 4 other coroutine, 5 async op, 6 custom
		internal long m_Phase;
		internal double m_Until;
		internal object m_WaitObj;

		internal void Stop()
		{
			m_Done = true;
			if ((object)m_Owner != null) m_Owner.m_Coroutines.Remove(this);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal float m_Progress;
		internal int m_Frame;
		internal Action m_Load;
		Action<AsyncOperation> m_Completed;

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;

		internal void Complete()
		{
			if (m_Done) return;
			if (m_Load != null) m_Load();
			m_Done = true;
			m_Progress = 1f;
			if (m_Completed != null) m_Completed(this);
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { if (!m_Done) Complete(); return m_Asset; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object[] m_All = new Object[0];
		public Object[] allAssets { get { if (!m_Done) Complete(); return m_All; } }
	}
}
