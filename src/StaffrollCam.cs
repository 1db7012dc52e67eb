/*
 * Renders this camera into a screen-sized offscreen texture that is pre-filled each frame with the
 * game manager's colour texture, then copies the result into colortex. Create must run before
 * rendering; Remove frees the texture.
 */
using UnityEngine;

public class StaffrollCam : MonoBehaviour
{

	public Camera mCam;
	public RenderTexture m_StaffCamTex;//画像保存

	public RenderTexture colortex;

	//スタッフ情報コピー
	public void Create(RenderTexture last_tex,RenderTexture main_cam_depth)
	{
		colortex=last_tex;
		// The texture is rebuilt when it is missing or the screen size has changed.
		if(m_StaffCamTex==null || m_StaffCamTex.width!=Screen.width || m_StaffCamTex.height!=Screen.height){//作り直し
			SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(m_StaffCamTex);
			m_StaffCamTex=SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(Screen.width,Screen.height,24,RenderTextureFormat.ARGB32);
			m_StaffCamTex.Create();
		}
		mCam.SetTargetBuffers(m_StaffCamTex.colorBuffer,m_StaffCamTex.depthBuffer);

	}


	//破棄
	public void Remove()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(m_StaffCamTex);

	}


	void OnPreRender(){
		if(colortex==null){ return; }
		// Fog switches to LongFogDensity for this camera. After rendering, FogDensity is restored
		// only when fog is enabled.
		RenderSettings.fogDensity=SingletonMonoBehaviour<cGameMgr>.Instance.LongFogDensity;
		Graphics.SetRenderTarget(m_StaffCamTex);
		GL.Clear(true,true,Color.black);//黒のクリアにする
		Graphics.Blit (SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex, m_StaffCamTex);
	}

	void OnPostRender(){
		if(SingletonMonoBehaviour<cGameMgr>.Instance.IsFog){
			RenderSettings.fogDensity=SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;
		}
		if(colortex==null){ return; }
		Graphics.Blit (m_StaffCamTex,colortex);
	}
}
