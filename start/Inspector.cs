using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using UnityEngine;

// The inspector's other half for the `set` and `field` commands: a member path "a.b[2].c" starting at the first
// component of object PATH that has member "a" (fields or properties, private and static too), or at a static
// engine class named PATH (RenderSettings, Time...).
public static class Inspector
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

	public static string Field(string obj, string path)
	{
		object owner;
		MemberInfo m;
		object v = Resolve(obj, path, out owner, out m);
		return Show(v);
	}

	public static void Set(string obj, string path, string value)
	{
		object owner;
		MemberInfo m;
		Resolve(obj, path, out owner, out m);
		if (m is FieldInfo)
		{
			FieldInfo f = (FieldInfo)m;
			f.SetValue(f.IsStatic ? null : owner, Parse(f.FieldType, value));
		}
		else
		{
			PropertyInfo p = (PropertyInfo)m;
			p.SetValue(owner, Parse(p.PropertyType, value));
		}
	}

	// The value at the end of the path; owner/member are those of its last member (for Set).
	static object Resolve(string obj, string path, out object owner, out MemberInfo member)
	{
		string[] part = path.Split('.');
		owner = null;
		member = null;
		string first = Name(part[0]);
		// PATH is first tried as a UnityEngine type. If it is one, the first member is read
		// statically with no owner.
		Type st = typeof(Camera).Assembly.GetType("UnityEngine." + obj);
		if (st == null)
		{
			// The first component in GetComponents order that has the member is used.
			foreach (Component c in Runner.Find(obj).GetComponents<Component>())
			{
				if (Member(c.GetType(), first) != null)
				{
					owner = c;
					break;
				}
			}
			if (owner == null)
			{
				throw new ArgumentException("no member " + first + " on " + obj);
			}
		}
		object v = owner;
		for (int i = 0; i < part.Length; i++)
		{
			owner = v;
			// Only the first part can use the static type. Later parts use the runtime type of the
			// value reached so far.
			member = Member(i == 0 && st != null ? st : v.GetType(), Name(part[i]));
			if (member == null)
			{
				throw new ArgumentException("no member " + part[i]);
			}
			v = member is FieldInfo ? ((FieldInfo)member).GetValue(v) : ((PropertyInfo)member).GetValue(v);
			int b = part[i].IndexOf('[');
			if (b >= 0)
			{
				// "b[12]" gives 12. The index is read between '[' and the last character.
				int n = int.Parse(part[i].Substring(b + 1, part[i].Length - b - 2), CultureInfo.InvariantCulture);
				owner = v;
				v = ((IList)v)[n];
			}
		}
		return v;
	}

	static string Name(string part)
	{
		int b = part.IndexOf('[');
		return b < 0 ? part : part.Substring(0, b);
	}

	static MemberInfo Member(Type t, string name)
	{
		for (; t != null; t = t.BaseType)
		{
			// Each class is searched before its base. At each level a field wins over a property
			// of the same name, and indexers are skipped.
			FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				return f;
			}
			PropertyInfo p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
			if (p != null && p.GetIndexParameters().Length == 0)
			{
				return p;
			}
		}
		return null;
	}

	static object Parse(Type t, string s)
	{
		if (t.IsEnum)
		{
			return Enum.Parse(t, s, true);
		}
		if (typeof(GameObject).IsAssignableFrom(t))
		{
			// The word "null" clears an object or component reference.
			return s == "null" ? null : Runner.Find(s);
		}
		if (typeof(Component).IsAssignableFrom(t))
		{
			return s == "null" ? null : Runner.Find(s).GetComponent(t);
		}
		if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)))
		{
			Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
			// An empty value gives an empty array. Items are split on commas only.
			string[] item = s.Length == 0 ? new string[0] : s.Split(',');
			Array a = Array.CreateInstance(et, item.Length);
			for (int i = 0; i < item.Length; i++)
			{
				a.SetValue(Parse(et, item[i]), i);
			}
			return t.IsArray ? a : Activator.CreateInstance(t, a);
		}
		return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	static string Show(object v)
	{
		// A destroyed Unity object equals null and is shown as "null".
		if (v == null || (v is UnityEngine.Object && (UnityEngine.Object)v == null))
		{
			return "null";
		}
		if (v is UnityEngine.Object)
		{
			return ((UnityEngine.Object)v).name;
		}
		if (v is string)
		{
			return (string)v;
		}
		if (v is IEnumerable)
		{
			System.Collections.Generic.List<string> s = new System.Collections.Generic.List<string>();
			foreach (object o in (IEnumerable)v)
			{
				s.Add(Show(o));
			}
			// A sequence shows its count first, e.g. "3: a, b, c".
			return s.Count + ": " + string.Join(", ", s);
		}
		if (v is IFormattable)
		{
			return ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture);
		}
		// A type that does not override ToString shows its public fields instead of its type name.
		if (v.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType == typeof(object))
		{
			// a plain class: its public fields
			System.Collections.Generic.List<string> f = new System.Collections.Generic.List<string>();
			foreach (FieldInfo fi in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				f.Add(fi.Name + "=" + Show(fi.GetValue(v)));
			}
			return "{" + string.Join(", ", f) + "}";
		}
		return v.ToString();
	}
}
