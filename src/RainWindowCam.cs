/*
 * Copies the incoming colour image before the rail camera draws, then composites it back through
 * m_postRenderMat after drawing. Camera 0 owns a screen-sized texture, other indexes reuse camera
 * 0's, and every RailCam draws into camera 0's colour buffer with its own depth. Nothing is drawn
 * before Create sets the textures or while the screen capture is clearing the background. With
 * NoDrawRain, camera 0 composites in OnPreRender and OnPostRender does nothing.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class RainWindowCam : MonoBehaviour {
	public MainCamera mMainCamera;
	public Camera RailCam;
	public RenderTexture m_colorTex;	
	public RenderTexture colortex,depthtex;
	public Material m_postRenderMat;
	public bool NoDrawRain=false;
	public int CamIndex=0;
	public Action _OnPreRender;
	public void Create(RenderTexture last_tex,RenderTexture depth){
		colortex=last_tex;
		depthtex=depth;
		if(CamIndex==0){
			if(m_colorTex==null || m_colorTex.width!=Screen.width || m_colorTex.height!=Screen.height){
				cGameMgr.Instance.DestroyTex(m_colorTex);
				m_colorTex=cGameMgr.Instance.CreateRenderTex(Screen.width,Screen.height,0,
					RenderTextureFormat.ARGB32);		
				m_colorTex.Create();
			}
		}else{
			//0と同じもの
			m_colorTex=cGameMgr.Instance.mSceneMgr.GetSceneCamList(0).mRainWindowCam.m_colorTex;
		}
		// The colour target always comes from camera 0, so all cameras draw into one shared
		// buffer.
		RailCam.SetTargetBuffers(cGameMgr.Instance.mSceneMgr.GetSceneCamList(0).mRainWindowCam.m_colorTex.colorBuffer,depth.depthBuffer);		
	}
	void OnPreRender(){
		if(m_colorTex==null || colortex==null )
			return;
		if(cGameMgr.Instance.mScreeenCapture.IsClearBG)
			return;		
		if(cGameMgr.Instance.IsBtlMode()){
			// In battle mode the battle texture for this camera index is refreshed before the
			// copy.
			cGameMgr.Instance.UpdateBtlTex(CamIndex);
		}
		
		// The incoming image is copied first and _OnPreRender runs after it.
		Graphics.Blit(colortex,m_colorTex);
		if(_OnPreRender!=null){
			_OnPreRender.Invoke();
		}
		if(CamIndex!=0){
			return;
		}
		if(NoDrawRain){
			Graphics.Blit(m_colorTex,colortex,m_postRenderMat);
			return;
		}
	}
	void OnPostRender(){
		if(m_colorTex==null || colortex==null || NoDrawRain)
			return;

		Graphics.Blit(m_colorTex,colortex,m_postRenderMat);
		
	}
	
	

}
