// Stand-in for UnityEngine.Object (engine core): fake null, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0
	}

	public class Object
	{
		static int s_NextId;
		internal bool m_Destroyed;
		int m_Id = ++s_NextId;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_Id; }
		public override int GetHashCode() { return m_Id; }
		public override bool Equals(object other)
		{
			if (other == null) return !Alive(this);
			Object o = other as Object;
			return (object)o != null && (ReferenceEquals(this, o) || (!Alive(this) && !Alive(o)));
		}
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool Alive(Object o) { return (object)o != null && !o.m_Destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool ax = Alive(x), ay = Alive(y);
			if (!ax || !ay) return ax == ay;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }

		// ---- creation ----
		public static Object Instantiate(Object original) { return Clone(original, null, false, false, default(Vector3), default(Quaternion)); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		static GameObject SourceGO(Object original)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			if ((object)go == null && original is Component) go = ((Component)original).gameObject;
			return go;
		}

		static Object Clone(Object original, Transform parent, bool setParent, bool setWorld, Vector3 pos, Quaternion rot)
		{
			GameObject src = SourceGO(original);
			if ((object)src == null) return CloneAsset(original);
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, map, pairs);
			foreach (var p in pairs) Serialization.CopyFields(p.Key, p.Value, map);
			foreach (var p in pairs) Serialization.ApplyDefaults(p.Value);
			root.name = src.name + "(Clone)";
			Transform rt = root.transform;
			if (!setParent && !setWorld)
			{
				rt.m_LocalPosition = src.transform.position;
				rt.m_LocalRotation = src.transform.rotation;
			}
			if (setParent && Alive(parent)) rt.SetParentRaw(parent);
			if (setWorld) { rt.position = pos; rt.rotation = rot; }
			EngineLoop.Register(root);
			EngineLoop.Activated(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, src.transform.GetType() == typeof(RectTransform));
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.m_Layer = src.m_Layer;
			dst.hideFlags = src.hideFlags;
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			dt.CopyLocal(st);
			map[st] = dt;
			for (int i = 1; i < src.m_Components.Count; i++)
			{
				Component sc = src.m_Components[i];
				if (sc.m_Destroyed) continue;
				Component dc = dst.CreateComponent(sc.GetType());
				map[sc] = dc;
				pairs.Add(new KeyValuePair<Component, Component>(sc, dc));
			}
			pairs.Add(new KeyValuePair<Component, Component>(st, dt));
			foreach (Transform c in st.m_Children.ToArray())
			{
				if (c.m_Destroyed) continue;
				GameObject child = CloneTree(c.gameObject, map, pairs);
				child.transform.m_Parent = dt;
				dt.m_Children.Add(child.transform);
			}
			return dst;
		}

		static Object CloneAsset(Object original)
		{
			Object o = (Object)original.MemberwiseClone();
			o.m_Id = ++s_NextId;
			o.m_Destroyed = false;
			Serialization.CloneCollections(o);
			o.name = original.name + "(Clone)";
			return o;
		}

		// ---- destruction ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj)) return;
			EngineLoop.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!Alive(obj)) return;
			EngineLoop.DestroyNow(obj, allowDestroyingAssets);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).gameObject;
			if (Alive(go)) go.transform.root.gameObject.m_DontDestroy = true;
		}

		// ---- find ----
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineLoop.FindAll(type, false)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(EngineLoop.FindAll(type, false)).ToArray(); }
	}
}
