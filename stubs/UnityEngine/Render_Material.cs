// Stand-in for Unity's Shader, Material and MaterialPropertyBlock: property values are kept and returned
// (by name or by Shader.PropertyToID id); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// property store (float, Vector4 for colours too, Texture, Matrix4x4) shared by Material, MaterialPropertyBlock and Shader globals
	internal static class PropTable
	{
		internal static Vector4 GetVector(this Dictionary<int, object> d, int id)
		{
			object v;
			if (!d.TryGetValue(id, out v)) return Vector4.zero;
			if (v is Vector4) return (Vector4)v;
			if (v is float) { float f = (float)v; return new Vector4(f, f, f, f); }
			return Vector4.zero;
		}
		internal static Texture GetTexture(this Dictionary<int, object> d, int id)
		{
			object v;
			return d.TryGetValue(id, out v) ? v as Texture : null;
		}
		internal static void Set(this Dictionary<int, object> d, int id, object v) { d[id] = v; }
		internal static bool Has(this Dictionary<int, object> d, int id) { return d.ContainsKey(id); }
		internal static void CopyFrom(this Dictionary<int, object> d, Dictionary<int, object> o)
		{
			d.Clear();
			foreach (var kv in o) d[kv.Key] = kv.Value;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly List<string> s_Names = new List<string>();
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly HashSet<string> s_Keywords = new HashSet<string>();

		/// <summary>
		/// Unity's Shader.renderQueue is read-only and comes from the shader; here it can be set
		/// and starts at 2000.
		/// </summary>
		public int renderQueue { get; set; } = 2000;

		// stable name table: the first name asked gets 1, the next 2, ...
		public static int PropertyToID(string name)
		{
			if (name == null) name = "";
			int id;
			if (!s_Ids.TryGetValue(name, out id))
			{
				s_Names.Add(name);
				id = s_Names.Count;
				s_Ids[name] = id;
			}
			return id;
		}
		internal static string IDToName(int id) { return id >= 1 && id <= s_Names.Count ? s_Names[id - 1] : null; }

		// every shader that the game names is taken to be in the build
		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				s_Shaders[name] = s;
			}
			return s;
		}

		public static void EnableKeyword(string keyword) { s_Keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_Keywords.Remove(keyword); }
	}

	public class Material : Object
	{
		internal Dictionary<int, object> m_Props = new Dictionary<int, object>();
		HashSet<string> m_Keywords = new HashSet<string>();
		int m_Queue = -1;
		internal Renderer m_InstanceOf;

		public Shader shader { get; set; }

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			CopyPropertiesFromMaterial(source);
		}

		public int renderQueue
		{
			get { return m_Queue >= 0 ? m_Queue : (shader != null ? shader.renderQueue : 2000); }
			set { m_Queue = value; }
		}
		public string[] shaderKeywords
		{
			get { return new List<string>(m_Keywords).ToArray(); }
			set { m_Keywords.Clear(); if (value != null) foreach (string k in value) m_Keywords.Add(k); }
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_Props.CopyFrom(mat.m_Props);
			m_Queue = mat.m_Queue;
			shaderKeywords = mat.shaderKeywords;
		}

		// a property exists once it has a value: the view that makes the material gives its shader's properties one
		public bool HasProperty(int nameID) { return m_Props.Has(nameID); }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetFloat(string name, float value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { m_Props.Set(nameID, value); }
		public void SetColor(string name, Color value) { m_Props.Set(Shader.PropertyToID(name), (Vector4)value); }
		public void SetColor(int nameID, Color value) { m_Props.Set(nameID, (Vector4)value); }
		public void SetVector(string name, Vector4 value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetVector(int nameID, Vector4 value) { m_Props.Set(nameID, value); }
		public void SetTexture(string name, Texture value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetTexture(int nameID, Texture value) { m_Props.Set(nameID, value); }
		public void SetMatrix(string name, Matrix4x4 value) { m_Props.Set(Shader.PropertyToID(name), value); }

		public Color GetColor(int nameID) { return m_Props.GetVector(nameID); }
		public Texture GetTexture(string name) { return m_Props.GetTexture(Shader.PropertyToID(name)); }

		// offset and scale live in "<name>_ST" as (scale.x, scale.y, offset.x, offset.y), as in Unity's shaders
		int STId(int nameID) { return Shader.PropertyToID((Shader.IDToName(nameID) ?? "") + "_ST"); }
		Vector4 ST(int nameID)
		{
			int st = STId(nameID);
			return m_Props.Has(st) ? m_Props.GetVector(st) : new Vector4(1f, 1f, 0f, 0f);
		}
		public void SetTextureOffset(int nameID, Vector2 value) { Vector4 v = ST(nameID); v.z = value.x; v.w = value.y; m_Props.Set(STId(nameID), v); }
		public void SetTextureOffset(string name, Vector2 value) { SetTextureOffset(Shader.PropertyToID(name), value); }
	}

	public sealed class MaterialPropertyBlock
	{
		internal Dictionary<int, object> m_Props = new Dictionary<int, object>();

		public void SetFloat(int nameID, float value) { m_Props.Set(nameID, value); }
		public void SetColor(int nameID, Color value) { m_Props.Set(nameID, (Vector4)value); }
		public void SetTexture(int nameID, Texture value) { m_Props.Set(nameID, value); }
	}
}
