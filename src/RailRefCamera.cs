/*
 * Renders the rail reflection camera into its own screen-sized colour texture while sharing the
 * main camera's depth buffer, and hands that texture to a RefLightCamera as its mask. While this
 * camera renders, fog density is swapped to LongFogDensity and set back to FogDensity afterwards.
 * Create must run before rendering so m_ColorTex exists.
 */
using UnityEngine;


[ExecuteInEditMode]
public class RailRefCamera : ClassBase {
	public Camera RailRefCam;
	public RenderTexture m_MainCamColorTex;
	private RenderTexture m_MainCamDepthTex;
	public RenderTexture m_ColorTex;
	public RefLightCamera RLCam;
	public void Create(RenderTexture main_cam_color,RenderTexture main_cam_depth){
		m_MainCamColorTex=main_cam_color;
		m_MainCamDepthTex=main_cam_depth;
		
		CreateRenderTx();
		// Borrowing the main camera's depth buffer depth-tests the reflection against the scene
		// already drawn.
		RailRefCam.SetTargetBuffers(m_ColorTex.colorBuffer,m_MainCamDepthTex.depthBuffer);
		RLCam.MaskTex=m_ColorTex;
		RLCam.Create(main_cam_color,main_cam_depth);
		
	}
	private void CreateRenderTx(){
			// A new texture is made only when none exists or the screen size has changed, e.g.
			// after a resize.
			if(m_ColorTex==null || m_ColorTex.width!=Screen.width || m_ColorTex.height!=Screen.height){
			cGameMgr.Instance.DestroyTex(m_ColorTex);
			m_ColorTex=cGameMgr.Instance.CreateRenderTex(Screen.width,Screen.height,0,RenderTextureFormat.ARGB32);
			m_ColorTex.Create();
		}
	}
	void OnPreCull(){
		if(cGameMgr.Instance.IsFog)
			RenderSettings.fogDensity=cGameMgr.Instance.LongFogDensity;
	}
	void OnPreRender(){
		Graphics.SetRenderTarget(m_ColorTex);
		// Clearing to transparent each frame leaves areas with no reflection empty in the mask.
		GL.Clear(true,true,Color.clear);
	}
	
	void OnPostRender(){
		if(cGameMgr.Instance.IsFog)
			RenderSettings.fogDensity=cGameMgr.Instance.FogDensity;
	}
}
