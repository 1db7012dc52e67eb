using UnityEngine;

/// <summary>
/// Camera of the effect layers: draws into the scene buffers with its own fog, then passes the frame through
/// the effect material (alpha, RGB split, noise, glitch, block noise, red) when any effect is on.
/// </summary>
[ExecuteInEditMode]
public class EffectCamera : MonoBehaviour
{
	public Camera ECam;
	public Material m_EffectMat;

	public float Alpha;
	public float EffectFogDensity = 0.01f;
	public float RGBSplitSize;
	public float NoisePow;
	public float GritchPow;
	public float BlockNoisePow;
	public float R_Pow;
	public bool IsRGB;

	public System.Action _OnPreRender;

	RenderTexture m_ColorTex;
	RenderTexture m_DepthTex;
	RenderTexture m_WorkTex;

	static readonly int ALPHA_ID = Shader.PropertyToID("_Alpha");
	static readonly int RGB_ID = Shader.PropertyToID("_RGBSplit");
	static readonly int NOISE_ID = Shader.PropertyToID("_Noise");
	static readonly int GRITCH_ID = Shader.PropertyToID("_Gritch");
	static readonly int BLOCK_ID = Shader.PropertyToID("_BlockNoise");
	static readonly int R_ID = Shader.PropertyToID("_RPow");

	void Awake()
	{
		if (ECam == null)
		{
			ECam = GetComponent<Camera>();
		}
		if (m_EffectMat == null)
		{
			m_EffectMat = new Material(Shader.Find("Hidden/EffectCamera"));
		}
	}

	public void Create(RenderTexture main_cam_color, RenderTexture main_cam_depth)
	{
		m_ColorTex = main_cam_color;
		m_DepthTex = main_cam_depth;
		if (ECam == null)
		{
			ECam = GetComponent<Camera>();
		}
		// Draws into the main camera's colour and depth buffers, so effect layers are depth-tested
		// against the scene.
		ECam.SetTargetBuffers(m_ColorTex.colorBuffer, m_DepthTex.depthBuffer);
		ECam.enabled = true;
	}

	public void Release()
	{
		if (ECam != null)
		{
			ECam.enabled = false;
		}
		m_ColorTex = null;
		m_DepthTex = null;
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(m_WorkTex);
		m_WorkTex = null;
	}

	bool IsEffect()
	{
		return Alpha > 0f || IsRGB || RGBSplitSize > 0f || NoisePow > 0f || GritchPow > 0f || BlockNoisePow > 0f || R_Pow > 0f;
	}

	void OnPreCull()
	{
		if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog)
		{
			// Only this camera uses EffectFogDensity. OnPostRender puts the game's density back.
			RenderSettings.fogDensity = EffectFogDensity;
		}
	}

	void OnPreRender()
	{
		if (_OnPreRender != null)
		{
			_OnPreRender.Invoke();
		}
	}

	void OnPostRender()
	{
		// The restore comes before the early return so it runs every frame.
		if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog)
		{
			RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;
		}
		if (m_ColorTex == null || !IsEffect())
		{
			return;
		}
		// The work texture follows the colour texture's size and is remade when that changes.
		if (m_WorkTex == null || m_WorkTex.width != m_ColorTex.width || m_WorkTex.height != m_ColorTex.height)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(m_WorkTex);
			m_WorkTex = SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(m_ColorTex.width, m_ColorTex.height, 0, RenderTextureFormat.ARGB32);
		}
		m_EffectMat.SetFloat(ALPHA_ID, Alpha);
		// The split is sent only while IsRGB is on. RGBSplitSize alone still turns the pass on,
		// with a split of 0.
		m_EffectMat.SetFloat(RGB_ID, IsRGB ? RGBSplitSize : 0f);
		m_EffectMat.SetFloat(NOISE_ID, NoisePow);
		m_EffectMat.SetFloat(GRITCH_ID, GritchPow);
		m_EffectMat.SetFloat(BLOCK_ID, BlockNoisePow);
		m_EffectMat.SetFloat(R_ID, R_Pow);
		// Copy first, so the effect pass reads one texture and writes the other.
		Graphics.Blit(m_ColorTex, m_WorkTex);
		Graphics.Blit(m_WorkTex, m_ColorTex, m_EffectMat);
	}

	void OnDestroy()
	{
		if (m_WorkTex != null)
		{
			Destroy(m_WorkTex);
		}
	}
}
