using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens asset bundles under InGameData (data pack folders verNNN first) and keeps them by name
/// until they are unloaded.
/// </summary>
public class cAssetLoader : MonoBehaviour
{
	//非同期読込中
	public bool IsLoad = false;

	//データパック (新しい順)
	List<string> mDataDir = new List<string>();

	//開いているバンドル
	Dictionary<string, AssetBundle> mAssetList = new Dictionary<string, AssetBundle>();

	//場所ごとに最後に開いたバンドル
	Dictionary<string, AssetBundle> mOpenList = new Dictionary<string, AssetBundle>();

	public void AddDataDir(string dir)
	{
		// A repeated folder keeps its first position.
		if (mDataDir.IndexOf(dir) >= 0) { return; }
		// Newest pack goes first, so it is searched before older ones.
		mDataDir.Insert(0, dir);
	}

	public bool FileChk(string path)
	{
		return File.Exists(path);
	}

	//バンドルの場所 (パックのフォルダ優先、無ければ本体の場所)
	string BundlePath(string name)
	{
		string base_path = SingletonMonoBehaviour<cGameMgr>.Instance.DataPath;
		for (int i = 0; i < mDataDir.Count; i++)
		{
			// Built by plain concatenation, so DataPath must already end with a separator.
			string path = base_path + mDataDir[i] + "/" + name;
			// A pack entry is used only if it exists there as a directory. Otherwise the path
			// falls back to the base folder.
			if (Directory.Exists(path)) { return path; }
		}
		return base_path + name;
	}

	//バンドルがあるか (フォルダかファイル、読込と同じ場所)
	public bool BundleChk(string name)
	{
		string path = BundlePath(name);
		return Directory.Exists(path) || File.Exists(path);
	}

	AssetBundle OpenBundle(string name)
	{
		string path = BundlePath(name);
		//一覧から外して渡したバンドルがまだ開いていれば、持ち主が読んだアセットは残して閉じる (同じバンドルは二つ開けない)
		AssetBundle ab;
		if (mOpenList.TryGetValue(path, out ab) && ab != null && !mAssetList.ContainsValue(ab))
		{
			ab.Unload(false);
		}
		ab = AssetBundle.LoadFromFile(path);
		if (ab == null)
		{
			Debug.LogWarning("AssetBundle not found: " + name);
		}
		else
		{
			// Keyed by path, not name, so "bgm/x" and a later open of the same path find each
			// other.
			mOpenList[path] = ab;
		}
		return ab;
	}

	public AssetBundle GetAssetBundle(string name)
	{
		AssetBundle ab;
		// The null check also drops entries whose bundle Unity has already destroyed.
		if (mAssetList.TryGetValue(name, out ab) && ab != null)
		{
			return ab;
		}
		//BGMは曲名で登録してある
		if (name.StartsWith("bgm/") && mAssetList.TryGetValue(name.Substring(4), out ab) && ab != null)
		{
			return ab;
		}
		ab = OpenBundle(name);
		if (ab != null)
		{
			mAssetList[name] = ab;
		}
		return ab;
	}

	public string LoadString(string bundle, string name)
	{
		AssetBundle ab = GetAssetBundle(bundle);
		if (ab == null) { return null; }
		TextAsset text = ab.LoadAsset<TextAsset>(name);
		if (text == null) { return null; }
		return text.text;
	}

	public IEnumerator LoadAsync(string bundle, Action<AssetBundleRequest> cb)
	{
		//読込は一つずつ
		while (IsLoad)
		{
			yield return null;
		}
		// Cleared even when the bundle is missing. In that case cb gets a null request.
		IsLoad = true;
		AssetBundle ab = GetAssetBundle(bundle);
		AssetBundleRequest req = null;
		if (ab != null)
		{
			req = ab.LoadAllAssetsAsync();
			yield return req;
		}
		IsLoad = false;
		if (cb != null)
		{
			cb(req);
		}
	}

	public Sprite LoadSprite(AssetBundle ab, string name, FilterMode filter, Vector2 pivot)
	{
		Texture2D tex = LoadTex(ab, name, filter);
		if (tex == null) { return null; }
		Sprite sp = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), pivot);
		sp.name = name;
		return sp;
	}

	public Sprite LoadSprite(string bundle, string name, FilterMode filter, Vector2 pivot)
	{
		return LoadSprite(GetAssetBundle(bundle), name, filter, pivot);
	}

	//バンドルを残さずに一枚だけ読む
	public Sprite LoadSprite_Direct(string bundle, string name, FilterMode filter, Vector2 pivot)
	{
		// Opened without going into mAssetList, and unloaded with false so the returned sprite and
		// texture stay valid.
		AssetBundle ab = OpenBundle(bundle);
		if (ab == null) { return null; }
		Sprite sp = LoadSprite(ab, name, filter, pivot);
		ab.Unload(false);
		return sp;
	}

	public Texture2D LoadTex(AssetBundle ab, string name, FilterMode filter)
	{
		if (ab == null) { return null; }
		Texture2D tex = ab.LoadAsset<Texture2D>(name);
		if (tex != null)
		{
			tex.filterMode = filter;
		}
		return tex;
	}

	public AudioClip LoadAudioClip(AssetBundle ab, string name)
	{
		if (ab == null) { return null; }
		return ab.LoadAsset<AudioClip>(name);
	}

	//bgm/<name> を読んで name で登録
	public void LoadBGM(string name, BGM bgm)
	{
		AssetBundle ab;
		if (!mAssetList.TryGetValue(name, out ab) || ab == null)
		{
			ab = GetAssetBundle("bgm/" + name);
			if (ab == null) { return; }
			// The owner's key changes from "bgm/<name>" to <name>. The bundle object stays the
			// same.
			OutofAssetList("bgm/" + name);
			mAssetList[name] = ab;
		}
		SetBGM(bgm, ab.LoadAllAssets());
	}

	public void LoadBGMAsync(string name, AssetBundleRequest req, Action<string, BGM> cb)
	{
		BGM bgm = new BGM(name);
		AssetBundle ab;
		// Expects LoadAsync("bgm/" + name) to have registered the bundle under the prefixed key
		// first.
		if (mAssetList.TryGetValue("bgm/" + name, out ab))
		{
			mAssetList.Remove("bgm/" + name);
			mAssetList[name] = ab;
		}
		if (req != null)
		{
			SetBGM(bgm, req.allAssets);
		}
		if (cb != null)
		{
			cb(name, bgm);
		}
	}

	//最初のAudioClipがループ、最初のテキストがループ位置
	void SetBGM(BGM bgm, UnityEngine.Object[] assets)
	{
		if (bgm == null || assets == null) { return; }
		for (int i = 0; i < assets.Length; i++)
		{
			// Only the first clip and the first text are used. Later ones are ignored.
			if (bgm.loop == null && assets[i] is AudioClip)
			{
				bgm.loop = assets[i] as AudioClip;
			}
			else if (bgm.sound_table == null && assets[i] is TextAsset)
			{
				string[] read = (assets[i] as TextAsset).text.Split(new char[] { '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				bgm.sound_table = ReadLoopTbl(read, 0);
			}
		}
	}

	//ループ位置 {開始, 終了} (秒、終了0以下は曲の終わり)
	float[] ReadLoopTbl(string[] read, int start)
	{
		// Missing values stay 0. Invariant culture makes "1.5" parse the same in every locale, and
		// float.Parse throws on text that is not a number.
		float[] tbl = new float[2];
		for (int i = 0; i < 2 && start + i < read.Length; i++)
		{
			tbl[i] = float.Parse(read[start + i], System.Globalization.CultureInfo.InvariantCulture);
		}
		return tbl;
	}

	//モーター音: テーブル一行が一音 "no<TAB>開始<TAB>終了"、音は clip+no
	public void LoadMoterSound(string file, string tbl, string clip, MoterSound moter)
	{
		// Released first, so on failure moter is left empty instead of holding the old sound.
		moter.Release();
		string text = LoadString(file, tbl);
		if (text == null)
		{
			Debug.LogError("MoterSound Err!! " + file + "/" + tbl);
			return;
		}
		AssetBundle ab = GetAssetBundle(file);
		List<AudioClip> clip_list = new List<AudioClip>();
		List<float[]> tbl_list = new List<float[]>();
		string[] lines = text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; i++)
		{
			string[] read = lines[i].Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
			// Skips lines beginning with "//". For example, "3<TAB>1.2<TAB>4.5" gives clip + "3"
			// and {1.2, 4.5}.
			if (read.Length < 1 || read[0].StartsWith("//")) { continue; }
			// A missing clip adds null, which keeps moter_clip and moter_tbl aligned by index.
			clip_list.Add(LoadAudioClip(ab, clip + read[0]));
			tbl_list.Add(ReadLoopTbl(read, 1));
		}
		moter.moter_clip = clip_list.ToArray();
		moter.moter_tbl = tbl_list.ToArray();
	}

	public void UnloadAssetBundle(string name)
	{
		AssetBundle ab;
		if (mAssetList.TryGetValue(name, out ab))
		{
			mAssetList.Remove(name);
			// Unload(false) keeps assets already loaded from the bundle.
			if (ab != null) { ab.Unload(false); }
		}
	}

	public void UnLoadAll()
	{
		// Bundles taken out with OutofAssetList are not touched here.
		foreach (AssetBundle ab in mAssetList.Values)
		{
			if (ab != null) { ab.Unload(false); }
		}
		mAssetList.Clear();
	}

	//一覧から外すだけ (持ち主が後で解放する)
	public void OutofAssetList(string name)
	{
		mAssetList.Remove(name);
	}
}
