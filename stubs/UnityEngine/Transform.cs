// Stand-in for UnityEngine.Transform and RectTransform (engine core): hierarchy and world/local math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Self is defined in this stub. Unity also has World, which is 0, and Rotate treats any
	/// value other than Self as world space.
	/// </summary>
	public enum Space { Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		protected Transform() { }

		// ---- local ----
		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		// ---- world ----
		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get
			{
				Quaternion q = m_LocalRotation;
				for (Transform t = m_Parent; (object)t != null; t = t.m_Parent) q = t.m_LocalRotation * q;
				return q;
			}
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_LocalScale;
				for (Transform t = m_Parent; (object)t != null; t = t.m_Parent) s = Vector3.Scale(t.m_LocalScale, s);
				return s;
			}
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return (object)m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; (object)t != null; t = t.m_Parent) p = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p) + t.m_LocalPosition;
			return p;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.x == 0f && d.y == 0f && d.z == 0f) return;
			rotation = Quaternion.LookRotation(d, worldUp);
		}

		// ---- hierarchy ----
		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (!Alive(p)) p = null;
			for (Transform t = p; (object)t != null; t = t.m_Parent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("Cannot make a transform the parent of itself or of its ancestor.");
					return;
				}
			}
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			SetParentRaw(p);
			if (!worldPositionStays) return;
			position = wp;
			rotation = wr;
			m_LocalScale = (object)m_Parent == null ? ws : Div(ws, m_Parent.lossyScale);
		}
		internal void SetParentRaw(Transform p)
		{
			GameObject go = gameObject;
			bool was = go.activeInHierarchy;
			if ((object)m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if ((object)p != null)
			{
				p.m_Children.Add(this);
				if (p.gameObject.m_InScene) EngineLoop.Register(go);
			}
			bool now = go.activeInHierarchy;
			if (was && !now) EngineLoop.Deactivated(go);
			else if (!was && now) EngineLoop.Activated(go);
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_Children)
				{
					if (!c.m_Destroyed && c.gameObject.name == part) { next = c; break; }
				}
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return new Enumerator(this); }

		sealed class Enumerator : IEnumerator
		{
			readonly Transform m_Outer;
			int m_Index = -1;
			public Enumerator(Transform outer) { m_Outer = outer; }
			public object Current { get { return m_Outer.GetChild(m_Index); } }
			public bool MoveNext() { return ++m_Index < m_Outer.childCount; }
			public void Reset() { m_Index = -1; }
		}

		internal virtual void CopyLocal(Transform src)
		{
			m_LocalPosition = src.m_LocalPosition;
			m_LocalRotation = src.m_LocalRotation;
			m_LocalScale = src.m_LocalScale;
		}

		// AddComponent<RectTransform>: the object's Transform becomes a RectTransform.
		internal RectTransform ToRect()
		{
			GameObject go = gameObject;
			var rt = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
			rt.m_GameObject = go;
			rt.CopyLocal(this);
			rt.m_Parent = m_Parent;
			if ((object)m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = rt;
			rt.m_Children.AddRange(m_Children);
			foreach (Transform c in m_Children) c.m_Parent = rt;
			m_Children.Clear();
			go.m_Components[0] = rt;
			m_Destroyed = true;
			return rt;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		RectTransform() { }

		public Rect rect
		{
			get
			{
				float w = sizeDelta.x, h = sizeDelta.y;
				RectTransform p = m_Parent as RectTransform;
				if ((object)p != null)
				{
					Rect pr = p.rect;
					w += pr.width * (anchorMax.x - anchorMin.x);
					h += pr.height * (anchorMax.y - anchorMin.y);
				}
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		internal override void CopyLocal(Transform src)
		{
			base.CopyLocal(src);
			RectTransform r = src as RectTransform;
			if ((object)r == null) return;
			anchorMin = r.anchorMin; anchorMax = r.anchorMax; sizeDelta = r.sizeDelta; pivot = r.pivot;
		}
	}
}
