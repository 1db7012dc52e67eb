// Stand-in for Unity's physics queries and contacts: Collider, BoxCollider, Collider2D, BoxCollider2D, Collision,
// RaycastHit, Physics. Boxes are oriented boxes in world space (real ray and overlap maths); each frame
// overlapping enabled BoxColliders send OnTrigger*/OnCollision* Enter/Stay/Exit. No bodies move.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	public class Collision
	{
		internal Collider m_Collider;
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
	}

	public class Collider : Component
	{
		static Collider()
		{
			EngineLoop.PhysicsStep += Physics.Step;
		}

		bool m_ColliderEnabled = true;

		public bool enabled { get { return m_ColliderEnabled; } set { m_ColliderEnabled = value; } }
		public bool isTrigger { get; set; }

		internal bool Live { get { return Alive(this) && m_ColliderEnabled && gameObject != null && gameObject.activeInHierarchy; } }

		// the oriented box in world space: centre, unit axes, half sizes along them
		internal virtual bool GetBox(out Vector3 c, out Vector3[] axes, out float[] half)
		{
			c = transform.position;
			axes = new Vector3[] { Vector3.right, Vector3.up, Vector3.forward };
			half = new float[3];
			return false;
		}

		public Bounds bounds
		{
			get
			{
				Vector3 c;
				Vector3[] a;
				float[] h;
				GetBox(out c, out a, out h);
				Vector3 e = Vector3.zero;
				for (int i = 0; i < 3; i++) e += new Vector3(Math.Abs(a[i].x), Math.Abs(a[i].y), Math.Abs(a[i].z)) * h[i];
				return new Bounds(c, e * 2f);
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		// a ray that starts inside the box does not hit it, as in Unity
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 c;
			Vector3[] a;
			float[] h;
			if (!GetBox(out c, out a, out h)) return false;
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			int face = -1;
			Vector3 o = ray.origin - c, d = ray.direction;
			for (int i = 0; i < 3; i++)
			{
				float oi = Vector3.Dot(o, a[i]), di = Vector3.Dot(d, a[i]);
				if (Math.Abs(di) < 1E-9f)
				{
					if (Math.Abs(oi) > h[i]) return false;
					continue;
				}
				float t1 = (-h[i] - oi) / di, t2 = (h[i] - oi) / di;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tEnter) { tEnter = t1; face = i; }
				if (t2 < tExit) tExit = t2;
			}
			if (face < 0 || tEnter > tExit || tEnter < 0f || tEnter > maxDistance) return false;
			float tmin = tEnter;
			hitInfo.distance = tmin;
			hitInfo.point = ray.origin + d * tmin;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool GetBox(out Vector3 c, out Vector3[] axes, out float[] half)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			c = m.MultiplyPoint3x4(center);
			axes = new Vector3[3];
			half = new float[3];
			Vector3 s = size;
			for (int i = 0; i < 3; i++)
			{
				Vector3 unit = Vector3.zero;
				unit[i] = 1f;
				Vector3 v = m.MultiplyVector(unit);
				float len = v.magnitude;
				axes[i] = len > 1E-12f ? v / len : unit;
				half[i] = Math.Abs(s[i] * len) * 0.5f;
			}
			return true;
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public sealed class BoxCollider2D : Collider2D
	{
	}

	public static class Physics
	{
		// the nearest hit on the line (triggers too)
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Ray ray = new Ray(start, end - start);
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (Collider c in EngineLoop.AllComponents<Collider>())
			{
				RaycastHit h;
				if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, (end - start).magnitude) && (!any || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					any = true;
				}
			}
			return any;
		}

		// ---- contacts (EngineLoop.PhysicsStep, every frame before Update) ----
		struct Pair : IEquatable<Pair>
		{
			public Collider a, b;
			public bool Equals(Pair o) { return (object)a == (object)o.a && (object)b == (object)o.b; }
			public override int GetHashCode() { return a.GetInstanceID() * 31 + b.GetInstanceID(); }
		}
		static Dictionary<Pair, bool> s_Contacts = new Dictionary<Pair, bool>();  // pair -> was a trigger contact

		struct Box
		{
			public Collider col;
			public Vector3 c;
			public Vector3[] a;
			public float[] h;
			public Bounds aabb;
		}

		// separating-axis test of two oriented boxes
		static bool Overlap(Box p, Box q)
		{
			if (!p.aabb.Intersects(q.aabb)) return false;
			Vector3 t = q.c - p.c;
			var axes = new List<Vector3>(15);
			axes.AddRange(p.a);
			axes.AddRange(q.a);
			for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) axes.Add(Vector3.Cross(p.a[i], q.a[j]));
			foreach (Vector3 ax in axes)
			{
				if (ax.sqrMagnitude < 1E-10f) continue;
				float rp = 0f, rq = 0f;
				for (int i = 0; i < 3; i++)
				{
					rp += p.h[i] * Math.Abs(Vector3.Dot(p.a[i], ax));
					rq += q.h[i] * Math.Abs(Vector3.Dot(q.a[i], ax));
				}
				if (Math.Abs(Vector3.Dot(t, ax)) > rp + rq) return false;
			}
			return true;
		}

		/// <summary>
		/// Unity sends these messages only when one of the two colliders has a Rigidbody. Here
		/// every overlapping pair of live box colliders on different game objects gets them, with
		/// or without one, and colliders of other kinds never take part.
		/// </summary>
		internal static void Step()
		{
			var boxes = new List<Box>();
			foreach (Collider c in EngineLoop.AllComponents<Collider>())
			{
				if (!c.Live || !(c is BoxCollider)) continue;
				Box b;
				b.col = c;
				c.GetBox(out b.c, out b.a, out b.h);
				b.aabb = c.bounds;
				boxes.Add(b);
			}
			var now = new Dictionary<Pair, bool>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					Box p = boxes[i], q = boxes[j];
					if ((object)p.col.gameObject == (object)q.col.gameObject || !Overlap(p, q)) continue;
					Pair k = p.col.GetInstanceID() < q.col.GetInstanceID() ? new Pair { a = p.col, b = q.col } : new Pair { a = q.col, b = p.col };
					now[k] = p.col.isTrigger || q.col.isTrigger;
				}
			}
			var old = s_Contacts;
			s_Contacts = now;
			foreach (var kv in now) Send(kv.Key, kv.Value, old.ContainsKey(kv.Key) ? "Stay" : "Enter");
			foreach (var kv in old) if (!now.ContainsKey(kv.Key) && Alive(kv.Key.a) && Alive(kv.Key.b)) Send(kv.Key, kv.Value, "Exit");
		}

		static bool Alive(Collider c) { return c != null; }

		static void Send(Pair k, bool trigger, string phase)
		{
			if (trigger)
			{
				EngineLoop.Send(k.a, "OnTrigger" + phase, k.b);
				EngineLoop.Send(k.b, "OnTrigger" + phase, k.a);
			}
			else
			{
				EngineLoop.Send(k.a, "OnCollision" + phase, new Collision { m_Collider = k.b });
				EngineLoop.Send(k.b, "OnCollision" + phase, new Collision { m_Collider = k.a });
			}
		}
	}
}
