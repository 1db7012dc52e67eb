/*
 * Loads a bundle of encoded images once and decodes each TextAsset in it into a Texture2D. It can
 * then build one material per texture from a base material and hand out random textures or
 * materials. Load hands the asset path to cGameMgr's Loader and names LoadComp as the completion
 * callback. IsLoad is set at the start of Load and cleared when LoadComp finishes decoding.
 * CreateMat covers only the textures already in SpriteList, so it must run after loading; Remove
 * passes both lists to cGameMgr for disposal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpriteMgr : ClassBase
{
    public List<Texture2D> SpriteList = new List<Texture2D>();
    public List<Material> MatList = new List<Material>();

    public string AssetPath;
    public bool IsLoad = false;

    public void Remove()
    {
        // 作成した素材を削除
        cGameMgr.Instance.DestroyTex(SpriteList);
        cGameMgr.Instance.RemoveMat(MatList);
    }

    public IEnumerator Load(string asset_path)
    {
        // ロード済みならスルー
        if (SpriteList.Count > 0)
        {
            yield break;
        }

        AssetPath = asset_path;

        IsLoad = true;
        yield return StartCoroutine(cGameMgr.Instance.Loader.LoadAsync(asset_path, LoadComp));
    }

    public void LoadComp( AssetBundleRequest load_data )
    {
        if( load_data == null )
        {
            Debug.LogError("SpriteMgr LoadComp Err!!");
            return; // ロード失敗
        }

        List<object> u = new List<object>();
        u.AddRange(load_data.allAssets);

        TextAsset txt = null;
        
        for (int i = 0; i < u.Count; i++)
        {
            txt = u[i] as TextAsset;
            if (txt != null)
            {
                // Each TextAsset's bytes are treated as an encoded image; LoadImage replaces the
                // 1x1 placeholder size with the decoded image's size.
                Texture2D load_tex = new Texture2D(1,1);
                load_tex.LoadImage(txt.bytes);
                load_tex.filterMode = FilterMode.Bilinear;
                SpriteList.Add(load_tex);
            }
            else
            {
                // Assets that are not TextAssets are logged and skipped, so SpriteList can end up
                // with fewer entries than the bundle has assets.
                Debug.LogError("LoadErr!!" + u[i]);
            }
        }

        DestroyImmediate(txt, true);
        txt = null;
        u.Clear();

        IsLoad = false;
    }

    public void CreateMat( Material base_mat )
    {
        for (int i = 0; i < SpriteList.Count; i++)
        {
            Material m = cGameMgr.Instance.MgrInstantiate<Material>(base_mat);
            m.SetTexture(Define.Shader_MainTex, SpriteList[i]);
            MatList.Add(m);
        }
    }

    public Texture2D GetRandTex()
    {
        // The int overload of Random.Range excludes the upper bound, so r runs from 0 to Count-1;
        // SpriteList must not be empty when this is called.
        int r = Random.Range( 0, SpriteList.Count );
        return SpriteList[r];
    }

    public Material GetRandMat()
    {
        int r = Random.Range(0, MatList.Count);
        return MatList[r];
    }

}
