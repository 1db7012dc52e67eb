using UnityEngine;

/// <summary>
/// Camera of the 2D flash layer: draws over the finished frame (m_LastTex).
/// </summary>
public class Flash2DCam : MonoBehaviour
{
	public Camera FCam;

	public void CreateRenderTx(RenderTexture last_tex, RenderTexture depth)
	{
		if (FCam == null)
		{
			FCam = GetComponent<Camera>();
		}
		FCam.SetTargetBuffers(last_tex.colorBuffer, depth.depthBuffer);
	}
}
