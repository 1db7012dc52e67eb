// Stand-in for Unity's Shader, Material and MaterialPropertyBlock: property values are kept and returned
// (by name or by Shader.PropertyToID id); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// property store (float, Vector4 for colours too, Texture, Matrix4x4) shared by Material, MaterialPropertyBlock and Shader globals
	internal static class PropTable
	{
		internal static float GetFloat(this Dictionary<int, object> d, int id)
		{
			object v;
			if (!d.TryGetValue(id, out v)) return 0f;
			if (v is float) return (float)v;
			if (v is Vector4) return ((Vector4)v).x;
			return 0f;
		}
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
		internal static Matrix4x4 GetMatrix(this Dictionary<int, object> d, int id)
		{
			object v;
			return d.TryGetValue(id, out v) && v is Matrix4x4 ? (Matrix4x4)v : Matrix4x4.identity;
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
		static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();
		static readonly HashSet<string> s_Keywords = new HashSet<string>();

		public int maximumLOD { get; set; }
		public int renderQueue { get; set; } = 2000;
		public bool isSupported { get { return true; } }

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
		public static bool IsKeywordEnabled(string keyword) { return s_Keywords.Contains(keyword); }

		public static void SetGlobalFloat(string name, float value) { s_Globals.Set(PropertyToID(name), value); }
		public static void SetGlobalFloat(int id, float value) { s_Globals.Set(id, value); }
		public static void SetGlobalInt(string name, int value) { s_Globals.Set(PropertyToID(name), (float)value); }
		public static void SetGlobalInt(int id, int value) { s_Globals.Set(id, (float)value); }
		public static void SetGlobalColor(string name, Color value) { s_Globals.Set(PropertyToID(name), (Vector4)value); }
		public static void SetGlobalColor(int id, Color value) { s_Globals.Set(id, (Vector4)value); }
		public static void SetGlobalVector(string name, Vector4 value) { s_Globals.Set(PropertyToID(name), value); }
		public static void SetGlobalVector(int id, Vector4 value) { s_Globals.Set(id, value); }
		public static void SetGlobalTexture(string name, Texture value) { s_Globals.Set(PropertyToID(name), value); }
		public static void SetGlobalTexture(int id, Texture value) { s_Globals.Set(id, value); }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_Globals.Set(PropertyToID(name), value); }
		public static void SetGlobalMatrix(int id, Matrix4x4 value) { s_Globals.Set(id, value); }
		public static float GetGlobalFloat(string name) { return s_Globals.GetFloat(PropertyToID(name)); }
		public static float GetGlobalFloat(int id) { return s_Globals.GetFloat(id); }
		public static Color GetGlobalColor(string name) { return s_Globals.GetVector(PropertyToID(name)); }
		public static Color GetGlobalColor(int id) { return s_Globals.GetVector(id); }
		public static Vector4 GetGlobalVector(string name) { return s_Globals.GetVector(PropertyToID(name)); }
		public static Vector4 GetGlobalVector(int id) { return s_Globals.GetVector(id); }
		public static Texture GetGlobalTexture(string name) { return s_Globals.GetTexture(PropertyToID(name)); }
		public static Texture GetGlobalTexture(int id) { return s_Globals.GetTexture(id); }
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
		public int passCount { get { return 1; } }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_Props.CopyFrom(mat.m_Props);
			m_Queue = mat.m_Queue;
			shaderKeywords = mat.shaderKeywords;
		}

		public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }

		// a property exists once it has a value: the view that makes the material gives its shader's properties one
		public bool HasProperty(int nameID) { return m_Props.Has(nameID); }
		public bool HasProperty(string name) { return m_Props.Has(Shader.PropertyToID(name)); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetFloat(string name, float value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { m_Props.Set(nameID, value); }
		public void SetInt(string name, int value) { m_Props.Set(Shader.PropertyToID(name), (float)value); }
		public void SetInt(int nameID, int value) { m_Props.Set(nameID, (float)value); }
		public void SetColor(string name, Color value) { m_Props.Set(Shader.PropertyToID(name), (Vector4)value); }
		public void SetColor(int nameID, Color value) { m_Props.Set(nameID, (Vector4)value); }
		public void SetVector(string name, Vector4 value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetVector(int nameID, Vector4 value) { m_Props.Set(nameID, value); }
		public void SetTexture(string name, Texture value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetTexture(int nameID, Texture value) { m_Props.Set(nameID, value); }
		public void SetMatrix(string name, Matrix4x4 value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetMatrix(int nameID, Matrix4x4 value) { m_Props.Set(nameID, value); }

		public float GetFloat(string name) { return m_Props.GetFloat(Shader.PropertyToID(name)); }
		public float GetFloat(int nameID) { return m_Props.GetFloat(nameID); }
		public int GetInt(string name) { return (int)m_Props.GetFloat(Shader.PropertyToID(name)); }
		public int GetInt(int nameID) { return (int)m_Props.GetFloat(nameID); }
		public Color GetColor(string name) { return m_Props.GetVector(Shader.PropertyToID(name)); }
		public Color GetColor(int nameID) { return m_Props.GetVector(nameID); }
		public Vector4 GetVector(string name) { return m_Props.GetVector(Shader.PropertyToID(name)); }
		public Vector4 GetVector(int nameID) { return m_Props.GetVector(nameID); }
		public Texture GetTexture(string name) { return m_Props.GetTexture(Shader.PropertyToID(name)); }
		public Texture GetTexture(int nameID) { return m_Props.GetTexture(nameID); }
		public Matrix4x4 GetMatrix(string name) { return m_Props.GetMatrix(Shader.PropertyToID(name)); }
		public Matrix4x4 GetMatrix(int nameID) { return m_Props.GetMatrix(nameID); }

		// offset and scale live in "<name>_ST" as (scale.x, scale.y, offset.x, offset.y), as in Unity's shaders
		int STId(int nameID) { return Shader.PropertyToID((Shader.IDToName(nameID) ?? "") + "_ST"); }
		Vector4 ST(int nameID)
		{
			int st = STId(nameID);
			return m_Props.Has(st) ? m_Props.GetVector(st) : new Vector4(1f, 1f, 0f, 0f);
		}
		public void SetTextureOffset(int nameID, Vector2 value) { Vector4 v = ST(nameID); v.z = value.x; v.w = value.y; m_Props.Set(STId(nameID), v); }
		public void SetTextureOffset(string name, Vector2 value) { SetTextureOffset(Shader.PropertyToID(name), value); }
		public void SetTextureScale(int nameID, Vector2 value) { Vector4 v = ST(nameID); v.x = value.x; v.y = value.y; m_Props.Set(STId(nameID), v); }
		public void SetTextureScale(string name, Vector2 value) { SetTextureScale(Shader.PropertyToID(name), value); }
		public Vector2 GetTextureOffset(int nameID) { Vector4 v = ST(nameID); return new Vector2(v.z, v.w); }
		public Vector2 GetTextureOffset(string name) { return GetTextureOffset(Shader.PropertyToID(name)); }
		public Vector2 GetTextureScale(int nameID) { Vector4 v = ST(nameID); return new Vector2(v.x, v.y); }
		public Vector2 GetTextureScale(string name) { return GetTextureScale(Shader.PropertyToID(name)); }
	}

	public sealed class MaterialPropertyBlock
	{
		internal Dictionary<int, object> m_Props = new Dictionary<int, object>();

		public bool isEmpty { get { return m_Props.Count == 0; } }
		public void Clear() { m_Props.Clear(); }

		public void SetFloat(string name, float value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { m_Props.Set(nameID, value); }
		public void SetColor(string name, Color value) { m_Props.Set(Shader.PropertyToID(name), (Vector4)value); }
		public void SetColor(int nameID, Color value) { m_Props.Set(nameID, (Vector4)value); }
		public void SetVector(string name, Vector4 value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetVector(int nameID, Vector4 value) { m_Props.Set(nameID, value); }
		public void SetTexture(string name, Texture value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetTexture(int nameID, Texture value) { m_Props.Set(nameID, value); }
		public void SetMatrix(string name, Matrix4x4 value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetMatrix(int nameID, Matrix4x4 value) { m_Props.Set(nameID, value); }

		public float GetFloat(string name) { return m_Props.GetFloat(Shader.PropertyToID(name)); }
		public float GetFloat(int nameID) { return m_Props.GetFloat(nameID); }
		public Color GetColor(string name) { return m_Props.GetVector(Shader.PropertyToID(name)); }
		public Color GetColor(int nameID) { return m_Props.GetVector(nameID); }
		public Vector4 GetVector(string name) { return m_Props.GetVector(Shader.PropertyToID(name)); }
		public Vector4 GetVector(int nameID) { return m_Props.GetVector(nameID); }
		public Texture GetTexture(string name) { return m_Props.GetTexture(Shader.PropertyToID(name)); }
		public Texture GetTexture(int nameID) { return m_Props.GetTexture(nameID); }
		public Matrix4x4 GetMatrix(string name) { return m_Props.GetMatrix(Shader.PropertyToID(name)); }
		public Matrix4x4 GetMatrix(int nameID) { return m_Props.GetMatrix(nameID); }
	}
}
