using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bundles of 2D art and train textures opened for the menu and the race, the textures, sprites
/// and materials made from them, and the body colour table (tbl/body_color).
/// </summary>
public class MaterialMgr : SingletonMonoBehaviour<MaterialMgr>
{
	/// <summary>
	/// Textures with IsKeep stay in the list through RemoveTex.
	/// </summary>
	class KeepTex
	{
		public Texture2D Tex;
		public bool IsKeep;
	}

	Dictionary<string, AssetBundle> mAssetList = new Dictionary<string, AssetBundle>();
	List<KeepTex> mTexList = new List<KeepTex>();
	List<Sprite> mSpriteList = new List<Sprite>();
	List<Material> mMatList = new List<Material>();
	List<BodyColor> mBodyColorList = new List<BodyColor>();

	//車体カラー表: 編成<TAB>マテリアル名<TAB>色0のテクスチャ<TAB>色1の...
	public void LoadTbl()
	{
		mBodyColorList.Clear();
		string file = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString("tbl", "body_color");
		if (file == null) { return; }
		List<string> tbl = SingletonMonoBehaviour<cGameMgr>.Instance.GetTbl(file);
		for (int i = 0; i < tbl.Count; i++)
		{
			// Empty fields are dropped. A row needs an org, a material name and at least one
			// texture.
			string[] read = tbl[i].Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
			if (read.Length < 3) { continue; }
			Define.eOrg org = Define.SearchOrg(read[0]);
			BodyColor color = SearchBodyColor(org);
			if (color == null)
			{
				color = new BodyColor();
				color.Org = org;
				mBodyColorList.Add(color);
			}
			BodyMatTbl mat = new BodyMatTbl();
			mat.name = read[1];
			for (int t = 2; t < read.Length; t++)
			{
				BodyMatTbl.BodyTex tex = new BodyMatTbl.BodyTex();
				tex.tex = read[t];
				mat.mBodyTexList.Add(tex);
			}
			color.mBodyMat.Add(mat);
			// ColorCnt is the smallest texture count among the org's materials, so every colour
			// index exists in each. Materials with 3 and 2 textures give 2.
			color.ColorCnt = color.mBodyMat.Count == 1 ? mat.mBodyTexList.Count : Mathf.Min(color.ColorCnt, mat.mBodyTexList.Count);
		}
	}

	public BodyColor SearchBodyColor(Define.eOrg org)
	{
		for (int i = 0; i < mBodyColorList.Count; i++)
		{
			if (mBodyColorList[i].Org == org) { return mBodyColorList[i]; }
		}
		return null;
	}

	//名前のマテリアル (バンドルに無ければ作る)
	public Material SearchCreateMat(string name)
	{
		for (int i = 0; i < mMatList.Count; i++)
		{
			// Cached by name. Found and created materials alike are destroyed by RemoveMat.
			if (mMatList[i] != null && mMatList[i].name == name) { return mMatList[i]; }
		}
		Material mat = null;
		foreach (AssetBundle ab in mAssetList.Values)
		{
			if (ab == null) { continue; }
			mat = ab.LoadAsset<Material>(name);
			if (mat != null) { break; }
		}
		if (mat == null)
		{
			// The fallback is named as asked, so the next lookup finds it in the cache.
			mat = new Material(Shader.Find("Standard"));
			mat.name = name;
		}
		mMatList.Add(mat);
		return mat;
	}

	public AssetBundle AddAssetBundle(string name)
	{
		AssetBundle ab;
		if (mAssetList.TryGetValue(name, out ab) && ab != null)
		{
			return ab;
		}
		ab = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle(name);
		//ここで持つのでローダーの一覧から外す
		SingletonMonoBehaviour<cGameMgr>.Instance.Loader.OutofAssetList(name);
		if (ab != null)
		{
			mAssetList[name] = ab;
		}
		return ab;
	}

	public void AddAssetBundle(List<string> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			AddAssetBundle(list[i]);
		}
	}

	public void RemoveAssetBundle(string name)
	{
		AssetBundle ab;
		if (mAssetList.TryGetValue(name, out ab))
		{
			mAssetList.Remove(name);
			// Unload(false) leaves assets already loaded from the bundle alive.
			if (ab != null) { ab.Unload(false); }
		}
	}

	public void RemoveAssetBundle()
	{
		foreach (AssetBundle ab in mAssetList.Values)
		{
			if (ab != null) { ab.Unload(false); }
		}
		mAssetList.Clear();
	}

	public Texture2D LoadTex(string name)
	{
		return LoadTex(name, FilterMode.Bilinear, TextureWrapMode.Clamp, false);
	}

	//is_keep のテクスチャは RemoveTex でも残る (消えた物は TexNullRemove で外す)
	public Texture2D LoadTex(string name, FilterMode filter, TextureWrapMode wrap, bool is_keep)
	{
		for (int i = 0; i < mTexList.Count; i++)
		{
			if (mTexList[i].Tex != null && mTexList[i].Tex.name == name)
			{
				// The keep flag is sticky: once any caller asks to keep, it stays kept.
				mTexList[i].IsKeep |= is_keep;
				return mTexList[i].Tex;
			}
		}
		Texture2D tex = null;
		foreach (AssetBundle ab in mAssetList.Values)
		{
			if (ab == null) { continue; }
			tex = ab.LoadAsset<Texture2D>(name);
			if (tex != null) { break; }
		}
		if (tex == null)
		{
			Debug.LogWarning("LoadTex Err!! " + name);
			return null;
		}
		// Filter and wrap are set only on first load. Later calls get the cached texture
		// unchanged.
		tex.filterMode = filter;
		tex.wrapMode = wrap;
		KeepTex k = new KeepTex();
		k.Tex = tex;
		k.IsKeep = is_keep;
		mTexList.Add(k);
		return tex;
	}

	public Sprite LoadSprite(string name)
	{
		return LoadSprite(name, FilterMode.Bilinear);
	}

	public Sprite LoadSprite(string name, FilterMode filter)
	{
		for (int i = 0; i < mSpriteList.Count; i++)
		{
			if (mSpriteList[i] != null && mSpriteList[i].name == name) { return mSpriteList[i]; }
		}
		Texture2D tex = LoadTex(name, filter, TextureWrapMode.Clamp, false);
		if (tex == null) { return null; }
		// The whole texture with a centre pivot, cached under the texture name.
		Sprite sp = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), Define.PIVOT_CENTER);
		sp.name = name;
		mSpriteList.Add(sp);
		return sp;
	}

	public void RemoveMat()
	{
		for (int i = 0; i < mMatList.Count; i++)
		{
			if (mMatList[i] != null) { Destroy(mMatList[i]); }
		}
		mMatList.Clear();
	}

	public void RemoveTex()
	{
		// Only drops references; the textures themselves are not destroyed here.
		mTexList.RemoveAll(k => !k.IsKeep);
	}

	public void RemoveSprite()
	{
		for (int i = 0; i < mSpriteList.Count; i++)
		{
			if (mSpriteList[i] != null) { Destroy(mSpriteList[i]); }
		}
		mSpriteList.Clear();
	}

	public void TexNullRemove()
	{
		mTexList.RemoveAll(k => k.Tex == null);
	}
}
