/*
 * Holds one flash sprite or particle whose shader reads the light camera's colour texture. SetUp
 * stores the camera and binds its texture; FlashObject then sets ScreenUV and power and calls
 * UpdateFlash, which turns the object toward the camera and writes position and colour to the
 * materials.
 */
using UnityEngine;

/// <summary>
/// 画面効果のポイントデータ.
/// </summary>
public class FlashObjectData : MonoBehaviour
{
	public SpriteRenderer Image;
	public Color BaseColor = Color.white;
	public bool IsLengthRot;

	LightCamera	RenderCam; //レンダー済みのカメラ.

    /// <summary>
    /// Awake. 
    /// </summary>
    void Awake()
	{
		// Looks up a SpriteRenderer only when neither a renderer nor Image is assigned, then any
		// Renderer on this object, then Image's.
		if( mRenderer == null && Image == null ){
			Image = GetComponent<SpriteRenderer>();
		}
		if( mRenderer == null ){
			mRenderer = GetComponent<Renderer>();
		}
		if( mRenderer == null && Image != null ){
			mRenderer = Image.GetComponent<Renderer>();
		}
		ShowColor = BaseColor;

	}

    /// <summary>
    /// レンダー済みのカメラを登録. 
    /// </summary>
    /// <param name="p"></param>
	public void SetUp( LightCamera p )
	{
		RenderCam = p;
		ResetTex();
	}

    /// <summary>
    /// ライトテクスチャリセット. 
    /// </summary>
	public void ResetTex()
	{
		RenderTexture set_tex = RenderCam.m_LightCamColorTex;
		// When the camera has no colour texture, the light camera of the first scene camera entry
		// supplies it.
		if( set_tex == null ){
			set_tex = SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mLightCamera.m_LightCamColorTex;
		}

		if( mRenderer != null && mRenderer.material != null ){
			mRenderer.material.SetTexture( Define.Shader_RenderTex, set_tex );
		}
		if( mParticle != null ){
			mParticle.material.SetTexture( Define.Shader_RenderTex, set_tex );
		}
	}

    public Renderer mRenderer;
	public ParticleSystemRenderer mParticle;

    /// <summary>
    /// ライトの強さを適応. 
    /// </summary>
	public void SetLightPow( float p )
	{
		// Only alpha scales with power: base alpha 0.8 at power 0.5 gives 0.4.
		ShowColor = BaseColor;
		ShowColor.a = BaseColor.a * p;
	}


	public Vector4 ScreenUV;
	public Color ShowColor;

	public Transform Rot;
    /// <summary>
    /// ライトデータの更新. 
    /// </summary>
	public void UpdateFlash()
	{
        
        // Nothing is updated before SetUp has stored a camera; particles get only the position,
        // not the colour.
        if ( RenderCam != null )
		{
			//回転で一つのプレハブで上下左右前後から体を光らせるように.
			transform.LookAt( RenderCam.transform.position );

			if( mRenderer != null ){
				mRenderer.material.SetVector( Define.Shader_TexPos , ScreenUV );
				mRenderer.material.SetColor ( Define.Shader_Color, ShowColor );
			} else {
				Debug.LogError( name+"mRenderer Err!!");
			}

			if( mParticle != null ){
				mParticle.material.SetVector( Define.Shader_TexPos , ScreenUV );
			}
		}
	}
}
