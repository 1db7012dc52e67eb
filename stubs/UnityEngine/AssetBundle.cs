// Stand-in for UnityEngine.AssetBundle (engine core): a bundle is a folder, or a zip file of such a
// folder's files (what a download saves), each file an asset named after the file; GameObject assets
// are views that the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		sealed class Entry
		{
			public string Name, File, Ext;
			public byte[] Data;
			public GameObject View;
			public Object Main, Sub;
		}

		static readonly Dictionary<string, Dictionary<string, GameObject>> s_Views = new Dictionary<string, Dictionary<string, GameObject>>();
		static readonly Dictionary<string, AssetBundle> s_Loaded = new Dictionary<string, AssetBundle>();
		string m_Key, m_Path;
		readonly List<Entry> m_Entries = new List<Entry>();

		AssetBundle() { }

		// Host: "mdl/xxx/yyy" is asset "yyy" of bundle "mdl/xxx".
		public static void RegisterView(string bundleAndAsset, GameObject view)
		{
			string s = bundleAndAsset.Replace('\\', '/').ToLowerInvariant();
			int slash = s.LastIndexOf('/');
			string bundle = slash < 0 ? "" : s.Substring(0, slash);
			Dictionary<string, GameObject> d;
			if (!s_Views.TryGetValue(bundle, out d)) s_Views[bundle] = d = new Dictionary<string, GameObject>();
			d[s.Substring(slash + 1)] = view;
			EngineLoop.MakeAsset(view);
		}

		static string Norm(string path)
		{
			return Path.GetFullPath(path).Replace('\\', '/').TrimEnd('/').ToLowerInvariant();
		}

		public static AssetBundle LoadFromFile(string path) { return Open(path); }

		static AssetBundle Open(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string norm = Norm(path);
			if (s_Loaded.ContainsKey(norm))
			{
				Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				return null;
			}
			string key = null;
			foreach (string k in s_Views.Keys)
			{
				if ((norm == k || norm.EndsWith("/" + k)) && (key == null || k.Length > key.Length)) key = k;
			}
			bool dir = Directory.Exists(path);
			bool zip = !dir && System.IO.File.Exists(path);
			if (!dir && !zip && key == null)
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			var ab = new AssetBundle();
			ab.m_Key = key ?? Path.GetFileName(norm);
			ab.name = ab.m_Key;
			if (dir)
			{
				string[] files = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string f in files)
				{
					ab.m_Entries.Add(new Entry { Name = Path.GetFileNameWithoutExtension(f), File = f, Ext = Path.GetExtension(f).ToLowerInvariant() });
				}
			}
			else if (zip)
			{
				try
				{
					using (ZipArchive z = ZipFile.OpenRead(path))
					{
						foreach (ZipArchiveEntry f in z.Entries)
						{
							if (f.Name.Length == 0) continue;
							var ms = new MemoryStream();
							using (Stream s = f.Open()) s.CopyTo(ms);
							ab.m_Entries.Add(new Entry { Name = Path.GetFileNameWithoutExtension(f.Name), File = f.FullName, Ext = Path.GetExtension(f.Name).ToLowerInvariant(), Data = ms.ToArray() });
						}
					}
				}
				catch (InvalidDataException)
				{
					Debug.LogError("Unable to open archive file: " + path);
					return null;
				}
			}
			if (key != null)
			{
				foreach (var kv in s_Views[key]) ab.m_Entries.Add(new Entry { Name = kv.Key, Ext = ".prefab", View = kv.Value });
			}
			s_Loaded[norm] = ab;
			ab.m_Path = norm;
			return ab;
		}

		// ---- assets ----
		static bool Is(Type want, Type have) { return want.IsAssignableFrom(have); }

		Object Get(Entry e, Type type)
		{
			if (e.View != null)
			{
				if (Is(type, typeof(GameObject))) return e.View;
				return typeof(Component).IsAssignableFrom(type) ? e.View.GetComponent(type) : null;
			}
			if (e.Main == null)
			{
				try { Create(e); }
				catch (Exception ex) { Debug.LogError("AssetBundle: cannot read " + e.File + ": " + ex.Message); return null; }
			}
			if (type.IsInstanceOfType(e.Main)) return e.Main;
			if (e.Sub != null && type.IsInstanceOfType(e.Sub)) return e.Sub;
			return null;
		}

		static void Create(Entry e)
		{
			if (e.Ext == ".png")
			{
				byte[] h = Bytes(e);
				// Width and height are read from the PNG header's big-endian fields at bytes 16 to
				// 23. The texture gets no pixels, unlike Unity, which loads the image into it.
				int w = (h[16] << 24) | (h[17] << 16) | (h[18] << 8) | h[19];
				int ht = (h[20] << 24) | (h[21] << 16) | (h[22] << 8) | h[23];
				var tex = new Texture2D(w, ht);
				tex.name = e.Name;
				Sprite sp = Sprite.Create(tex, new Rect(0f, 0f, w, ht), new Vector2(0.5f, 0.5f));
				sp.name = e.Name;
				e.Main = tex;
				e.Sub = sp;
			}
			else if (e.Ext == ".wav")
			{
				int channels = 1, freq = 44100, block = 0, bytes = 0;
				byte[] b = Bytes(e);
				for (int p = 12; p + 8 <= b.Length; )
				{
					string id = System.Text.Encoding.ASCII.GetString(b, p, 4);
					int size = BitConverter.ToInt32(b, p + 4);
					if (id == "fmt ")
					{
						channels = BitConverter.ToInt16(b, p + 10);
						freq = BitConverter.ToInt32(b, p + 12);
						block = BitConverter.ToInt16(b, p + 20);
					}
					else if (id == "data")
					{
						bytes = size;
						break;
					}
					p += 8 + size + (size & 1);
				}
				// Only the length is kept: data bytes divided by block size. For example, 176400
				// bytes at block 4 give 44100 samples, which is 1 s at 44100 Hz. Unity's clip also
				// holds the samples.
				e.Main = AudioClip.Create(e.Name, block > 0 ? bytes / block : 0, channels, freq, false);
			}
			else
			{
				e.Main = new TextAsset(e.Name, Bytes(e));
			}
		}

		static byte[] Bytes(Entry e) { return e.Data ?? System.IO.File.ReadAllBytes(e.File); }

		Entry Find(string name)
		{
			string n = name.Replace('\\', '/').ToLowerInvariant();
			foreach (Entry e in m_Entries)
			{
				string full = FullName(e);
				if (e.Name.ToLowerInvariant() == n || full == n || full.EndsWith("/" + n)) return e;
			}
			return null;
		}

		string FullName(Entry e) { return ("assets/" + m_Key + "/" + (e.File != null ? Path.GetFileName(e.File) : e.Name + e.Ext)).ToLowerInvariant(); }

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type)
		{
			if (m_Destroyed || name == null) return null;
			Entry e = Find(name);
			return e == null ? null : Get(e, type);
		}

		public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
		public Object[] LoadAllAssets(Type type)
		{
			var l = new List<Object>();
			if (m_Destroyed) return l.ToArray();
			foreach (Entry e in m_Entries)
			{
				Object o = Get(e, type);
				if ((object)o != null) l.Add(o);
				if (e.Sub != null && !ReferenceEquals(o, e.Sub) && type.IsInstanceOfType(e.Sub)) l.Add(e.Sub);
			}
			return l.ToArray();
		}
		public AssetBundleRequest LoadAllAssetsAsync() { return LoadAllAssetsAsync(typeof(Object)); }
		public AssetBundleRequest LoadAllAssetsAsync(Type type)
		{
			var r = new AssetBundleRequest();
			EngineLoop.QueueOp(r, () => r.m_All = LoadAllAssets(type));
			return r;
		}

		public string[] GetAllAssetNames()
		{
			var l = new List<string>();
			foreach (Entry e in m_Entries) l.Add(FullName(e));
			return l.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (m_Destroyed) return;
			if (unloadAllLoadedObjects)
			{
				foreach (Entry e in m_Entries)
				{
					if (e.Main != null) e.Main.m_Destroyed = true;
					if (e.Sub != null) e.Sub.m_Destroyed = true;
				}
			}
			s_Loaded.Remove(m_Path);
			m_Destroyed = true;
		}
	}
}
