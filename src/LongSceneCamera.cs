/*
 * Points LCCam at the shared main colour and depth textures. It raises fog to LongFogDensity
 * before culling and restores FogDensity after rendering. In battle mode it also has the manager
 * update the battle texture for CamIndex before culling.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LongSceneCamera : ClassBase {

    public Camera LCCam;

    public RenderTexture m_MainCamColorTex;
    RenderTexture m_MainCamDepthTex;

    public int CamIndex = 0;

    public System.Action _OnPreRender;

    public void Create(RenderTexture main_cam_color, RenderTexture main_cam_depth)
    {
        m_MainCamColorTex = main_cam_color;
        m_MainCamDepthTex = main_cam_depth;

        // Create must run before rendering; it dereferences both textures.
        LCCam.SetTargetBuffers(m_MainCamColorTex.colorBuffer, m_MainCamDepthTex.depthBuffer);
    }

    void OnPreCull()
    {
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog == true)
        {
            RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.LongFogDensity;
        }

        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.UpdateBtlTex(CamIndex);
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
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog == true)
        {
            RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;
        }
    }
}
