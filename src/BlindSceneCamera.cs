using UnityEngine;

/// <summary>
/// Camera of the "BlindScene" layer: draws into the main camera's buffers with its own fog density.
/// </summary>
[ExecuteInEditMode]
public class BlindSceneCamera : MonoBehaviour
{
	public Camera BCam;
	public float BlindFogDensity = 0.01f;
	public System.Action _OnPreRender;

	RenderTexture m_ColorTex;
	RenderTexture m_DepthTex;

	void Awake()
	{
		if (BCam == null)
		{
			BCam = GetComponent<Camera>();
		}
	}

	public void Create(RenderTexture main_cam_color, RenderTexture main_cam_depth)
	{
		m_ColorTex = main_cam_color;
		m_DepthTex = main_cam_depth;
		if (BCam == null)
		{
			BCam = GetComponent<Camera>();
		}
		// Owns no buffers: it draws into the main camera's colour and depth, so both textures must
		// exist before Create.
		BCam.SetTargetBuffers(m_ColorTex.colorBuffer, m_DepthTex.depthBuffer);
	}

	void OnPreCull()
	{
		if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog)
		{
			// Density is switched only for this camera's pass. OnPostRender restores the game's
			// value.
			RenderSettings.fogDensity = BlindFogDensity;
		}
	}

	void OnPreRender()
	{
		if (_OnPreRender != null)
		{
			_OnPreRender.Invoke();
		}
	}

	//後のカメラは通常の濃さ
	void OnPostRender()
	{
		if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog)
		{
			RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;
		}
	}
}
