// Stand-in for Unity's serializer as Instantiate and AddComponent use it: field copies and defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		const int MaxDepth = 10;
		const BindingFlags Decl = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		static bool IsCore(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
		}

		// Instance fields of t and its bases below the engine's core classes.
		static FieldInfo[] Fields(Type t)
		{
			FieldInfo[] r;
			if (s_Fields.TryGetValue(t, out r)) return r;
			var l = new List<FieldInfo>();
			for (Type b = t; !IsCore(b); b = b.BaseType)
			{
				foreach (FieldInfo f in b.GetFields(Decl)) if (!f.IsInitOnly) l.Add(f);
			}
			r = l.ToArray();
			s_Fields[t] = r;
			return r;
		}

		static bool IsSerialized(FieldInfo f)
		{
			return (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), true);
		}

		static bool IsUserSerializable(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		// ---- Instantiate ----
		internal static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour) ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
			// Every non-readonly field below the core classes is copied here, including private
			// ones without SerializeField. Unity's Instantiate copies only serialized fields.
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				object v;
				if (Copy(f.GetValue(src), map, 0, out v)) f.SetValue(dst, v);
			}
		}

		// Copy of a field value with references into the copied hierarchy re-pointed; false for
		// values Unity does not serialize (the copy keeps its own).
		static bool Copy(object v, Dictionary<Object, Object> map, int depth, out object r)
		{
			r = v;
			if (v == null) return true;
			Object o = v as Object;
			if ((object)o != null)
			{
				Object m;
				if (map.TryGetValue(o, out m)) r = m;
				return true;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return true;
			if (depth > MaxDepth) { r = null; return true; }
			if (t.IsValueType)
			{
				if (!IsUserSerializable(t)) return true;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					object fv;
					if (Copy(f.GetValue(v), map, depth + 1, out fv)) f.SetValue(v, fv);
				}
				r = v;
				return true;
			}
			Array a = v as Array;
			// Unity serializes no array or List of a plain (non-[Serializable]) class: the copy keeps its own.
			Type et = a != null ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
			if (et != null && et.IsClass && et != typeof(string) && !typeof(Object).IsAssignableFrom(et) && !IsUserSerializable(et)) return false;
			if (a != null)
			{
				// A multidimensional array is cloned shallowly in this stub, while Unity
				// serializes no such arrays and so does not copy them on Instantiate.
				if (a.Rank != 1) { r = a.Clone(); return true; }
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					Copy(a.GetValue(i), map, depth + 1, out e);
					n.SetValue(e, i);
				}
				r = n;
				return true;
			}
			if (IsList(t))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					object e;
					Copy(item, map, depth + 1, out e);
					n.Add(e);
				}
				r = n;
				return true;
			}
			if (t.IsClass && !t.IsAbstract && IsUserSerializable(t))
			{
				object n = New(t);
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				{
					foreach (FieldInfo f in b.GetFields(Decl))
					{
						object fv;
						if (Copy(f.GetValue(v), map, depth + 1, out fv)) f.SetValue(n, fv);
					}
				}
				r = n;
				return true;
			}
			return false;
		}

		// ---- defaults (AddComponent, Instantiate) ----
		internal static void ApplyDefaults(Component c)
		{
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				if (!IsSerialized(f)) continue;
				object v = f.GetValue(c);
				object n = Default(f.FieldType, v, 0);
				if (!ReferenceEquals(n, v)) f.SetValue(c, n);
			}
		}

		static object Default(Type t, object v, int depth)
		{
			if (depth > 7 || typeof(Object).IsAssignableFrom(t)) return v;
			if (v == null)
			{
				if (t == typeof(string)) return "";
				if (t.IsArray && t.GetArrayRank() == 1) return Array.CreateInstance(t.GetElementType(), 0);
				if (IsList(t)) return Activator.CreateInstance(t);
				if (t.IsClass && !t.IsAbstract && IsUserSerializable(t) && depth < 7) v = New(t);
				else return v;
			}
			Type vt = v.GetType();
			if (vt.IsClass && IsUserSerializable(vt))
			{
				for (Type b = vt; b != null && b != typeof(object); b = b.BaseType)
				{
					foreach (FieldInfo f in b.GetFields(Decl))
					{
						if (f.IsInitOnly || !IsSerialized(f)) continue;
						object fv = f.GetValue(v);
						object n = Default(f.FieldType, fv, depth + 1);
						if (!ReferenceEquals(n, fv)) f.SetValue(v, n);
					}
				}
			}
			else if (v is IList && !(v is Array && ((Array)v).Rank != 1))
			{
				Type et = vt.IsArray ? vt.GetElementType() : IsList(vt) ? vt.GetGenericArguments()[0] : null;
				if (et != null && et.IsClass && IsUserSerializable(et))
				{
					IList l = (IList)v;
					for (int i = 0; i < l.Count; i++) l[i] = Default(et, l[i], depth + 1);
				}
			}
			return v;
		}

		// ---- Instantiate of a non-GameObject asset (material, texture...) ----
		internal static void CloneCollections(Object o)
		{
			for (Type b = o.GetType(); b != null && b != typeof(Object); b = b.BaseType)
			{
				foreach (FieldInfo f in b.GetFields(Decl))
				{
					object v = f.GetValue(o);
					if (v == null || v is string) continue;
					if (v is Array) f.SetValue(o, ((Array)v).Clone());
					else if (v is ICollection && !f.FieldType.IsValueType)
					{
						try { f.SetValue(o, Activator.CreateInstance(v.GetType(), v)); } catch (Exception) { }
					}
				}
			}
		}
	}
}
