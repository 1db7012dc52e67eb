/*
 * Renders into its own screen-sized texture seeded with a copy of the main camera image, then
 * blends it back onto the main image through Material_Mask, using MaskTex from RailRefCamera as
 * the mask. Create binds the textures to the material and sets IsInit; until then the render
 * callbacks do nothing. While the screen capture is clearing the background, the draw and the
 * blend are skipped, but the fog density set in OnPreCull is still restored.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class RefLightCamera : ClassBase {
	public RenderTexture m_MainCamColorTex;
	public RenderTexture MaskTex;
	public RenderTexture m_ColorTex;
	private Shader Shader_Mask;
	public Material Material_Mask,defaultmat;
	private bool IsInit=false;
	public Action _OnPreRender;
	public void Create(RenderTexture main_cam_color,RenderTexture main_cam_depth){
		m_MainCamColorTex=main_cam_color;
		CreateRenderTx();
		// Unlike RailRefCamera, both targets come from this camera's own texture rather than the
		// main depth buffer.
		GetComponent<Camera>().SetTargetBuffers(m_ColorTex.colorBuffer,m_ColorTex.depthBuffer);
		Material_Mask.hideFlags=HideFlags.None;
		Material_Mask.SetTexture(Define.Shader_MainTex,m_ColorTex);
		Material_Mask.SetTexture(Define.Shader_MaskTex,MaskTex);
		IsInit=true;
	}
	private void CreateRenderTx(){
		if(m_ColorTex==null || m_ColorTex.width!=Screen.width || m_ColorTex.height!=Screen.height){
			cGameMgr.Instance.DestroyTex(m_ColorTex);
			m_ColorTex=cGameMgr.Instance.CreateRenderTex(Screen.width,Screen.height,0,RenderTextureFormat.ARGB32);
			m_ColorTex.Create();
		}
	}
	/// <summary>
	/// Frees the texture made in CreateRenderTx.
	/// </summary>
	public void DestroyTex(){
		cGameMgr.Instance.DestroyTex(m_ColorTex);
	}
	void OnPreCull(){
		if(cGameMgr.Instance.IsFog)
			RenderSettings.fogDensity=cGameMgr.Instance.LongFogDensity;
	}
	void OnPreRender(){
		if(!IsInit)
			return;
		if(cGameMgr.Instance.mScreeenCapture.IsClearBG)
			return;
		Graphics.SetRenderTarget(m_ColorTex);
		// The main image is copied first so this camera draws over the current scene, and
		// _OnPreRender runs after that copy.
		Graphics.Blit(m_MainCamColorTex,m_ColorTex);
		if(_OnPreRender!=null){
			_OnPreRender.Invoke();
		}
	}
	
	void OnPostRender(){
		if(!IsInit)
			return;
		if(cGameMgr.Instance.mScreeenCapture.IsClearBG){
			if(cGameMgr.Instance.IsFog)
				RenderSettings.fogDensity=cGameMgr.Instance.FogDensity;
			return;
		}
		// The blend is skipped if the material or either texture is missing, but fog is still
		// restored below.
		if(Material_Mask!=null && m_ColorTex!=null && m_MainCamColorTex!=null)
			Graphics.Blit(m_ColorTex,m_MainCamColorTex,Material_Mask);
		
		if(cGameMgr.Instance.IsFog)
			RenderSettings.fogDensity=cGameMgr.Instance.FogDensity;
	}
}
