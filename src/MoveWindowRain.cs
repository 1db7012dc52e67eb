/*
 * Drives a rain-on-window effect by animating one chosen material per mesh in RainWndMesh: its
 * alpha, its distortion strength, and scrolling offsets for its main, bump and mask textures. Six
 * cInter values hold the animated quantities. SetAlpha, SetUVSpeed and SetDistortion each give one
 * of them a target and a time, and they also activate the object. The owner then calls UpdateProc
 * with a time step; it advances every cInter that has not stopped and writes the results to the
 * materials. When the alpha has stopped at or below zero, the object deactivates itself. OnEnable
 * sizes BaseColor, and SetMask passes each material to cGameMgr and captures its colour.
 */
using UnityEngine;

public class MoveWindowRain : MonoBehaviour
{
    /// <summary>
    /// UV is shared by the main and bump textures, and MaskUV is used only by the mask texture;
    /// UpdateUV adds speed times t to each on every call, and nothing here resets them.
    /// </summary>
    private Vector2 UV = new Vector2();
    private Vector2 MaskUV = new Vector2();

    /// <summary>
    /// Holds one colour per RainWndMesh entry, read from the material in SetMask; UpdateAlpha
    /// overwrites only the alpha channel.
    /// </summary>
    public Color[] BaseColor;
    public MeshRenderer[] RainWndMesh;
    /// <summary>
    /// MatIndex[i] selects which material slot of RainWndMesh[i] is driven, so it needs at least
    /// RainWndMesh.Length entries.
    /// </summary>
    public int[] MatIndex;

    [HeaderAttribute("青色パーティクル")]
    public ParticleSystem[] BlueParticle;

    private cInter MoveX = new cInter();
    private cInter MoveY = new cInter();
    private cInter MaskX = new cInter();
    private cInter MaskY = new cInter();
    private cInter Dist = new cInter();
    private cInter Alpha = new cInter();

    public void SetAlpha( float a, float t )
    {
        // If the object was inactive, activating it runs OnEnable first, which captures BaseColor
        // before UpdateAlpha writes the new alpha.
        this.gameObject.SetActive( true );
        Alpha.Set( cInter.eInter.eSub, a, t );
        UpdateAlpha();
    }
    public void SetUVSpeed( float x, float y, float mask_x, float mask_y, float t )
    {
        this.gameObject.SetActive( true );
        MoveX.Set( cInter.eInter.eSub, x, t );
        MoveY.Set( cInter.eInter.eSub, y, t );

        MaskX.Set( cInter.eInter.eSub, mask_x, t );
        MaskY.Set( cInter.eInter.eSub, mask_y, t );

        // With t = 0 the offsets do not move; the call only pushes the current offsets to the
        // materials.
        UpdateUV(0.0f);
    }
    public void SetDistortion( float to, float t )
    {
        this.gameObject.SetActive( true );
        // BumpAmt is not written here; UpdateProc writes it only while Dist is still moving.
        Dist.Set( cInter.eInter.eSub, to, t );
    }

    public void Init()
    {
        // Replaces any captured colours with default ones; OnEnable reallocates only when the
        // array is null or too short.
        BaseColor = new Color[RainWndMesh.Length];
    }
    Material[] p_mat;
    private void OnEnable()
    {

        if (BaseColor == null || RainWndMesh.Length > BaseColor.Length)
        {
            BaseColor = new Color[RainWndMesh.Length];
        }
        
        SetMask();
    }
    public void SetMask()
    {
        int bg = SortingLayer.NameToID("RainObject");
        for (int i = 0; i < RainWndMesh.Length; ++i)
        {
            var mr = RainWndMesh[i].GetComponent<MeshRenderer>();

            if (mr != null)
            {
                SingletonMonoBehaviour<cGameMgr>.Instance.SetBlueMaskTex(mr.materials[MatIndex[i]]);
                SingletonMonoBehaviour<cGameMgr>.Instance.SetLastTex(mr.materials[MatIndex[i]]);
            }

            // Captures the material's own colour so that later alpha changes keep its RGB.
            BaseColor[i] = RainWndMesh[i].materials[MatIndex[i]].GetColor(Define.Shader_Color);
        }

        for (int i = 0; i < BlueParticle.Length; ++i)
        {
            var pps = BlueParticle[i].GetComponent<ParticleSystemRenderer>();

            if (pps != null)
            {
                pps.sortingOrder = 0;
                SingletonMonoBehaviour<cGameMgr>.Instance.SetBlueMaskTex(pps.material);
                SingletonMonoBehaviour<cGameMgr>.Instance.SetLastTex(pps.material);
            }
        }
    }

    private void UpdateAlpha()
    {
        for( int i = 0; i < RainWndMesh.Length; ++ i )
        {
            // Only alpha changes here, and the whole colour is written back so the captured RGB is
            // kept.
            BaseColor[i].a = Alpha.Get();
            RainWndMesh[i].materials[MatIndex[i]].SetColor( Define.Shader_Color, BaseColor[i] );
        }
    }

    /// <summary>
    /// Alpha is handled first so that a finished fade-out can stop the rest of the update; the UV
    /// and distortion steps only run while the object stays active.
    /// </summary>
    public void UpdateProc( float t )
    {
        if( !Alpha.IsStop() )
        {
            // a
            Alpha.UpDate( t );
            UpdateAlpha();
        }

        // Returns early, so UV and distortion are not advanced on this call; a later SetAlpha,
        // SetUVSpeed or SetDistortion reactivates the object.
        if( Alpha.IsStop() && Alpha.Get() <= 0.0f )
        {
            gameObject.SetActive( false );
            return;
        }

        if( !MoveX.IsStop() )
        {
            // X
            MoveX.UpDate( t );
        }

        if( !MoveY.IsStop() )
        {
            // Y
            MoveY.UpDate( t );
        }

        if( !MaskX.IsStop() )
        {
            // X
            MaskX.UpDate( t );
        }

        if( !MaskY.IsStop() )
        {
            // Y
            MaskY.UpDate( t );
        }

        if( !Dist.IsStop() )
        {
            // dist
            Dist.UpDate( t );
            UpdateDist();
        }

        // Runs on every call, even after the speeds have stopped, because the offsets keep growing
        // at the last speed value; for example MoveX.Get() = 0.1 with t = 0.5 adds 0.05 to UV.x.
        UpdateUV( t );
    }

    private void UpdateDist()
    {
        for( int i = 0; i < RainWndMesh.Length ; ++ i )
        {
            RainWndMesh[i].materials[MatIndex[i]].SetFloat( Define.Shader_BumpAmt, Dist.Get() );
        }
    }
    
    private void UpdateUV( float t )
    {
        UV.x += MoveX.Get() * t;
        UV.y += MoveY.Get() * t;

        MaskUV.x += MaskX.Get() * t;
        MaskUV.y += MaskY.Get() * t;

        for( int i = 0; i < RainWndMesh.Length; ++ i )
        {
            RainWndMesh[i].materials[MatIndex[i]].SetTextureOffset( Define.Shader_MainTex, UV );
            RainWndMesh[i].materials[MatIndex[i]].SetTextureOffset( Define.Shader_BumpMap, UV );
            RainWndMesh[i].materials[MatIndex[i]].SetTextureOffset( Define.Shader_MaskTex, MaskUV );
        }
    }
}
