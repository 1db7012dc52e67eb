using UnityEngine;

/// <summary>
/// Camera of the dust particles: draws them into its own screen-size texture, which is added onto the scene
/// colour with "gain". In battle it covers only the 1P (upper) half.
/// </summary>
public class DustCamera : MonoBehaviour
{
	public Camera DCam;
	public Material m_AddMat;
	public float gain = 0.5f;

	RenderTexture m_DustTex;
	static readonly int GAIN_ID = Shader.PropertyToID("_Gain");

	void Awake()
	{
		if (DCam == null)
		{
			DCam = GetComponent<Camera>();
		}
		if (m_AddMat == null)
		{
			m_AddMat = new Material(Shader.Find("Hidden/DustAdd"));
		}
	}

	public void CreateRenderTx()
	{
		if (DCam == null)
		{
			DCam = GetComponent<Camera>();
		}
		if (m_DustTex == null || m_DustTex.width != Screen.width || m_DustTex.height != Screen.height)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(m_DustTex);
			m_DustTex = SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
			m_DustTex.Create();
		}
		DCam.targetTexture = m_DustTex;
	}

	public void SetBtlMode()
	{
		DCam.rect = new Rect(0f, 0.5f, 1f, 0.5f);
	}

	public void SetNorm()
	{
		DCam.rect = new Rect(0f, 0f, 1f, 1f);
	}

	void OnPreRender()
	{
		if (m_DustTex == null) { return; }
		Graphics.SetRenderTarget(m_DustTex);
		GL.Clear(true, true, Color.clear);
	}

	//散った塵を画面に足す
	void OnPostRender()
	{
		RenderTexture color = SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex;
		if (m_DustTex == null || color == null || gain <= 0f) { return; }
		m_AddMat.SetFloat(GAIN_ID, gain);
		Graphics.Blit(m_DustTex, color, m_AddMat);
	}
}
