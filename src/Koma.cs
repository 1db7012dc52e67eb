/*
 * Drives one displayed panel image: a UITexture whose alpha, scale and local position are animated
 * by interpolators. A manager calls KomaUpdate each frame with a time step. Each running
 * interpolator advances, and its value is pushed to the texture or transform; then shake or the
 * comic manager's Kakapo_Pos moves ShakeObject. Set resets position, alpha and scale and installs
 * a new texture. TexCopy can swap that texture for a RenderTexture copy the panel owns and later
 * destroys in ReleaseImg.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Koma : MonoBehaviour
{
    public int Index;

    public cInter Alpha = new cInter();
    public cInter Angle = new cInter();
    public cInter Scale_x = new cInter();
    public cInter Scale_y = new cInter();
    cInter3D pos = new cInter3D();
    /// <summary>
    /// Last applied scale; it also scales the shake amplitude.
    /// </summary>
    Vector3 scale = Vector3.one;

    public UITexture Tex;

    public bool NoTimeScale = false;

    public GameObject ShakeObject;
    public bool IsShake = false;
    /// <summary>
    /// Offset applied to ShakeObject, kept apart from this transform's animated position.
    /// </summary>
    Vector2 ShakeOffset;//王加算ずれ用

    public bool IsKakapo = false;


    //時間スケールの設定.
    public void SetNoTimeScale(bool flg)
    {
        NoTimeScale = flg;
    }


    //ライトマテリアル切り替え.
    public void SetLight(bool flg)
    {
        // Both branches change the current mainTexture's wrap mode, so a texture must already be
        // assigned.
        if (flg)
        {
            Tex.material = cGameMgr.Instance.mComicMgr.LightMat;
            Tex.mainTexture.wrapMode = TextureWrapMode.Repeat;
        }
        else
        {
            Tex.material = null;
            Tex.mainTexture.wrapMode = TextureWrapMode.Clamp;
        }
    }

    public void SetLightOver(bool flg)
    {
        if (flg)
        {
            Tex.material = cGameMgr.Instance.mComicMgr.LightOverMat;
            Tex.mainTexture.wrapMode = TextureWrapMode.Repeat;
        }
        else
        {
            Tex.material = null;
            Tex.mainTexture.wrapMode = TextureWrapMode.Clamp;
        }
    }

    //コミックライトのparticleを切り替え
    public void SetComicParticle(bool flg)
    {
        // The light particle belongs to the comic manager. Turning on places it with InitTransform
        // using this panel's transform and plays it; turning off hands it to the manager's
        // transform and stops it, skipped if it was never created.
        if (flg)
        {
            cGameMgr.Instance.mComicMgr.CreateComicLightParticle();
            cGameMgr.Instance.InitTransform(transform, cGameMgr.Instance.mComicMgr.LightParticle.transform);
            cGameMgr.Instance.mComicMgr.LightParticle.gameObject.SetActive(true);
            cGameMgr.Instance.mComicMgr.LightParticle.Play();
        }
        else
        {
            if (cGameMgr.Instance.mComicMgr.LightParticle != null)
            {
                cGameMgr.Instance.InitTransform(cGameMgr.Instance.mComicMgr.transform, cGameMgr.Instance.mComicMgr.LightParticle.transform);
                cGameMgr.Instance.mComicMgr.LightParticle.gameObject.SetActive(false);
                cGameMgr.Instance.mComicMgr.LightParticle.Stop();
            }
        }
    }

    /// <summary>
    /// True when mainTexture is a copy made by TexCopy, which this panel must destroy.
    /// </summary>
    public bool IsTexCopy = false;

    //画像データの複製.
    public void TexCopy()
    {
        if (Tex.mainTexture != null)
        {
            // The cast requires mainTexture to be a RenderTexture.
            RenderTexture copy_tex = cGameMgr.Instance.MgrInstantiate<RenderTexture>((RenderTexture)Tex.mainTexture);

            //複製.
            Graphics.Blit(Tex.mainTexture, copy_tex);

            // A copy from an earlier TexCopy is destroyed before being replaced; a texture given
            // to Set is left alone.
            if (IsTexCopy)
            {
                Destroy(Tex.mainTexture);
                Tex.mainTexture = null;
            }

            //複製したデータを適応.
            Tex.mainTexture = copy_tex;

            //Shader属性切り替え(アルファチャンネル無効)
            Tex.shader = cGameMgr.Instance.mComicMgr.NoAlphaShader;
            IsTexCopy = true;
        }
    }

    //画像データ解除.
    public void ReleaseImg()
    {
        if (Tex.mainTexture != null)
        {
            // Only copies are destroyed; a texture passed to Set is just detached.
            if (IsTexCopy) Destroy(Tex.mainTexture);
            Tex.mainTexture = null;
            IsTexCopy = false;
        }
    }

    public void Release()
    {
        Tex.mainTexture = null;

        Destroy(Tex);
        Tex = null;
    }

    public void Set(Texture tex)
    {
        // Set always returns the panel to the scaled time step.
        NoTimeScale = false;

        // A null texture is only logged; the reset still runs.
        if (tex == null)
        {
            Debug.LogError("KomaImage Null!!");
        }

        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        pos.Set(Vector3.zero);
        UpdatePos();

        // Alpha 0 also deactivates the texture object through UpdateAlpha until an alpha animation
        // raises it.
        Alpha.Set(0);
        UpdateAlpha();

        Scale_x.Set(1);
        Scale_y.Set(1);
        UpdateScale();

        // Drops any owned copy before taking the new texture.
        ReleaseImg();
        Tex.mainTexture = tex;
        Tex.MakePixelPerfect();

        gameObject.SetActive(true);
    }


    public void SetPos(float x, float y, float t, cInter.eInter inter)
    {
        pos.Set(inter, new Vector3(x, y, 0), t);
        UpdatePos();
    }

    public void SetAlpha(float from_alpha, float to_alpha, float t, cInter.eInter inter)
    {
        // A negative from_alpha picks the overload without a start value, so SetAlpha(-1, 1, 0.5,
        // ...) passes only the target 1.
        if (from_alpha < 0)
        {
            Alpha.Set(inter, to_alpha, t);
        }
        else
        {
            Alpha.Set(inter, from_alpha, to_alpha, t);
        }
        UpdateAlpha();
    }

    public void SetScale(float to_x, float to_y, float t, cInter.eInter inter)
    {
        Scale_x.Set(inter, to_x, t);
        Scale_y.Set(inter, to_y, t);
        UpdateScale();
    }

    public void SetShake(bool flg)
    {

        IsShake = flg;
        //オフ時の設定
        if (!IsShake)
        {
            // Turning shake off puts ShakeObject back at zero offset.
            ShakeOffset = Vector2.zero;
            ShakeObject.transform.localPosition = ShakeOffset;
        }
    }

    public void SetKalapo(bool flg)
    {
        IsKakapo = flg;
    }



    //KomaMgrで呼び出し.
    public void KomaUpdate(float t)
    {
        if (NoTimeScale)
        {
            // Divides out GameSpeed: with GameSpeed 0.5, a step of 0.02 becomes 0.04.
            t /= cGameMgr.Instance.GameSpeed();
        }

        if (!Alpha.IsStop())
        {
            Alpha.UpDate(t);
            UpdateAlpha();
        }

        // Both scale axes advance together if either is still running.
        if (!Scale_x.IsStop() || !Scale_y.IsStop())
        {
            Scale_x.UpDate(t);
            Scale_y.UpDate(t);
            UpdateScale();
        }

        if (!pos.IsStop())
        {
            pos.UpDate(t);
            UpdatePos();
        }

        //揺れアニメ(仮の方法)、本来なら30fpsの時のずれだったからupdateで判断してた
        if (IsShake)
        {
            // Integer Random.Range excludes its maximum, so each offset is -5 to 4 units times the
            // current scale.
            ShakeOffset.x = UnityEngine.Random.Range(-5, 5) * scale.x;
            ShakeOffset.y = UnityEngine.Random.Range(-5, 5) * scale.y;

            ShakeObject.transform.localPosition = ShakeOffset;
        }
        //慣性ずれ更新
        if (IsKakapo)
        {
            // Runs after shake, so it overwrites the shake offset when both are on.
            ShakeObject.transform.localPosition = cGameMgr.Instance.mComicMgr.Kakapo_Pos;
        }
    }


    void UpdateAlpha()
    {
        Tex.alpha = Alpha.Get();
        // The texture object is hidden at alpha 0 or below and shown above it.
        Tex.gameObject.SetActive((Tex.alpha > 0));
    }

    void UpdatePos()
    {
        transform.localPosition = pos.Get();
    }

    void UpdateScale()
    {
        scale.x = Scale_x.Get();
        scale.y = Scale_y.Get();
        transform.localScale = scale;
    }
}
