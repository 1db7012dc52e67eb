// Stand-in for UnityEngine.Resources and TextAsset (engine core): assets come from Resources.Register.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }

		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, List<Object>> s_Assets = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);

		// Host: an asset under a Resources path (without extension); a GameObject becomes a prefab.
		public static void Register(string path, Object asset)
		{
			List<Object> l;
			if (!s_Assets.TryGetValue(path, out l)) s_Assets[path] = l = new List<Object>();
			l.Add(asset);
			GameObject go = asset as GameObject;
			if ((object)go != null) EngineLoop.MakeAsset(go);
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			List<Object> l;
			if (path == null || !s_Assets.TryGetValue(path, out l)) return null;
			foreach (Object o in l)
			{
				if (!Object.Alive(o)) continue;
				if (systemTypeInstance.IsInstanceOfType(o)) return o;
				GameObject go = o as GameObject;
				if ((object)go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
				{
					Component c = go.GetComponent(systemTypeInstance);
					if ((object)c != null) return c;
				}
			}
			return null;
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest();
			EngineLoop.QueueOp(r, () => r.m_Asset = Load(path, type));
			return r;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			// Nothing is unloaded in this stub, unlike Unity, which frees assets that are no
			// longer referenced; the operation only completes.
			EngineLoop.QueueOp(op, null);
			return op;
		}
	}
}
