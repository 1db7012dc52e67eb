/*
 * Draws a light layer into a shared colour texture and, after the camera renders, runs bloom or a
 * material pass followed by motion blur or a material pass, writing the result back into the main
 * colour texture. Create resolves mLightCam, the screen-0 instance found through the scene
 * manager. That instance owns the shared light texture and the m_Dust texture, and every other
 * instance reads them through it. OnPreRender switches fog to LongFogDensity and OnPostRender sets
 * it back to FogDensity. Registered FlashObjects are shown, hidden and projected against each
 * screen's light camera.
 */
using UnityEngine;

using UnityStandardAssets.ImageEffects;

using System.Collections.Generic;

[ExecuteInEditMode]
public class LightCamera : ClassBase {

	public static readonly float MAX_RENDER_LENGTH = 1650f;

    public Camera LightCam;
    public Camera Light2DCam;

    public BloomOptimized bloom;

    public DepthOfField DoF;

    /// <summary>
    /// Optional. When null, the result goes back to the main colour texture through m_postRenderMat
    /// instead, and when bloom is null too, post-processing is skipped.
    /// </summary>
    public MotionBlur MB;
    public float MBPower;

    public System.Action _OnPreRender;

    /// <summary>
    /// Shared main colour target from Create; post-processing reads it and writes its result back
    /// into it.
    /// </summary>
    public RenderTexture m_MainCamColorTex = null;
    RenderTexture m_MainCamDepthTex = null;

    public RenderTexture m_LightCamColorTex = null;
    public RefLightCamera RLCam;

    public Material m_postRenderMat;
    public Material m_postCutoffRenderMat;

    public bool IsDebugLightDraw = false;

    /// <summary>
    /// Holds the result of the first post pass; only the screen-0 instance's copy is allocated and
    /// used, through mLightCam.
    /// </summary>
    public RenderTexture m_Dust = null;

    /// <summary>
    /// Set at the end of Create; both render callbacks return early until then, before any texture
    /// is touched.
    /// </summary>
    bool IsInit = false;

	public bool IsLast = false;

    /// <summary>
    /// Order matters: mLightCam must be set before CreateRenderTx dereferences it, and the light
    /// texture must exist before SetTargetBuffers and RLCam.MaskTex read it.
    /// </summary>
    public void Create(RenderTexture main_cam_color, RenderTexture main_cam_depth)
    {
        if (bloom != null)
        {
            bloom.Create();
        }

		if(MB!=null)
		{
			MB.Create();
		}

        m_MainCamColorTex = main_cam_color;
        m_MainCamDepthTex = main_cam_depth;

        mLightCam = SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mLightCamera;

        CreateRenderTx();

        // LightCam writes colour into the shared light texture but uses the main scene's depth
        // buffer.
        LightCam.SetTargetBuffers(mLightCam.m_LightCamColorTex.colorBuffer, m_MainCamDepthTex.depthBuffer);

        RLCam.MaskTex = mLightCam.m_LightCamColorTex;
        RLCam.Create(main_cam_color, main_cam_depth);

        IsInit = true;
    }

    /// <summary>
    /// Only the screen-0 instance allocates. Each texture is remade when missing or not
    /// screen-sized: after a resize from 1280x720 to 1920x1080 both are destroyed and recreated at
    /// 1920x1080, and at an unchanged size both are kept.
    /// </summary>
    void CreateRenderTx()
    {
		if(CamIndex != 0)
		{
			return;
		}

        if (mLightCam.m_LightCamColorTex == null ||
    		mLightCam.m_LightCamColorTex.width != Screen.width ||
    		mLightCam.m_LightCamColorTex.height != Screen.height)
        {
            // On first creation the old texture passed here is null.
            SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(mLightCam.m_LightCamColorTex);
            mLightCam.m_LightCamColorTex =
			SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(Screen.width, Screen.height,
			0,
			RenderTextureFormat.ARGB32
			);

			mLightCam.m_LightCamColorTex.Create();
        }

		if (mLightCam.m_Dust == null ||
            mLightCam.m_Dust.width != Screen.width ||
            mLightCam.m_Dust.height != Screen.height)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(mLightCam.m_Dust);
            mLightCam.m_Dust =
			SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(Screen.width, Screen.height,
			0,
			RenderTextureFormat.ARGB32
			);
			mLightCam.m_Dust.Create();
        }
    }

    /// <summary>
    /// Frees the textures held by mLightCam, so a call from any instance releases the ones every
    /// screen shares.
    /// </summary>
    public void ReleaseRenderTx()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(mLightCam.m_LightCamColorTex);

        SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(mLightCam.m_Dust);
    }

    /// <summary>
    /// The screen-0 instance, set in Create; it is this object itself when CamIndex is 0.
    /// </summary>
    [HideInInspector]
    public LightCamera mLightCam = null;

    /// <summary>
    /// 0 for the first screen and 1 for the second (Is2P); only index 0 allocates the shared
    /// textures and clears the light texture.
    /// </summary>
    public int CamIndex = 0;

    public bool Is2P()
    {
        return CamIndex == 1;
    }

    /// <summary>
    /// Forwards to this instance's bloom and does nothing without one; in battle mode OnPostRender
    /// calls it on mLightCam so screen 0's bloom does the work.
    /// </summary>
    public void CustomOnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (bloom != null)
        {
            bloom.CustomOnRenderImage(source, destination);
        }
    }

    void OnPreRender()
    {
        if (IsInit == false)
        {
            return;
        }

        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog == true)
        {
            RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.LongFogDensity;
        }

        Graphics.SetRenderTarget(mLightCam.m_LightCamColorTex);

        // Only the screen-0 camera clears the shared light texture; a camera with another index
        // draws over whatever it already holds.
        if (CamIndex == 0)
        {
            GL.Clear(true, true, Color.black);
        }

        if (_OnPreRender != null)
        {
            _OnPreRender.Invoke();
        }
    }
    
    void OnPostRender()
    {
        if (IsInit == false)
        {
            return;
        }

        // In two-screen mode the screen-0 camera skips post-processing and only restores fog, so
        // the post pass runs only from a camera with a non-zero index.
        if(CamIndex == 0)
        {
            if(SingletonMonoBehaviour<cGameMgr>.Instance.Is2Screen == true)
            {
                if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog == true)
                {
                    RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;
                }
                return;
            }
        }

        Graphics.SetRenderTarget(mLightCam.m_Dust);

		// Clears to transparent when the screen capture asks for a clear background, otherwise to
		// opaque black.
		if (SingletonMonoBehaviour<cGameMgr>.Instance.mScreeenCapture.IsClearBG == true)
		{
			GL.Clear(true, true, Color.clear);
		}
		else
		{
			GL.Clear(true, true, Color.black);
		}

		// Fog is restored before this early return so LongFogDensity does not stay in effect for
		// later cameras.
		if (bloom == null && MB == null)
        {
            if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog == true)
            {
                RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;
            }
            return;
        }

        // Pass one goes from main colour to m_Dust through bloom, or through m_postRenderMat pass
        // 0; pass two goes from m_Dust back to main colour through motion blur, or through the
        // same material pass.
        if (bloom != null)
        {
            if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode() == true)
            {
                mLightCam.CustomOnRenderImage(m_MainCamColorTex, mLightCam.m_Dust);
            }
            else
            {
                bloom.CustomOnRenderImage(m_MainCamColorTex, mLightCam.m_Dust);
            }
        }
        else
        {
            Graphics.Blit(m_MainCamColorTex, mLightCam.m_Dust, m_postRenderMat, 0);
        }

        if (MB == null)
        {
            Graphics.Blit(mLightCam.m_Dust, m_MainCamColorTex, m_postRenderMat, 0);
        }
        else
        {
            MB.CustomOnRenderImage(mLightCam.m_Dust, m_MainCamColorTex);
        }

        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog == true)
        {
            RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;
        }
    }

    /// <summary>
    /// Filled by AddFlashObject without duplicates; null entries are skipped by UpdateLightTex and
    /// removed by InitFlashObjectWaitTime.
    /// </summary>
    public List<FlashObject> FlashObjectList = new List<FlashObject>();

    /// <summary>
    /// Each object is processed against screen 0's light camera, and in battle mode also against
    /// screen 1's, so its WaitTime can be reduced twice per call.
    /// </summary>
    public void UpdateLightTex()
    {
        for (int i = 0; i < FlashObjectList.Count; i++)
        {
            if (FlashObjectList[i] == null)
            {
                continue;
            }
			
            UpdateLightTex(FlashObjectList[i],0);

            if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode() == true)
            {
                UpdateLightTex(FlashObjectList[i], 1);
            }
        }
    }

    float length;
    /// <summary>
    /// Uses the distance from the object to the given screen's light camera.
    /// </summary>
    void UpdateLightTex(FlashObject obj, int cam_index)
    {
        length = Vector3.Distance(
            obj.transform.position,
            SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(cam_index).mLightCamera.LightCam.transform.position
            );
		// Past 1500 units, SetWait receives distance/1500; at 3000 units it receives 2.
		if (length > 1500)
		{
			obj.SetWait(length / 1500);
		}

		// While WaitTime stays above zero after subtracting MgrUpdate, the object is hidden. Once
		// it reaches zero or below, the object is shown again and processed in this same call.
		if (obj.WaitTime > 0)
		{
            obj.WaitTime -= SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
			if (obj.WaitTime > 0)
			{
				obj.gameObject.SetActive(false);
				return;
			}
			else
			{
				obj.gameObject.SetActive(true);
			}
		}

		// activeInHierarchy is also false when a parent is inactive, so such objects are not
		// projected.
		if (obj.gameObject.activeInHierarchy == false) return;

        obj.ScreenPos = SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(cam_index).mLightCamera.LightCam.WorldToScreenPoint(obj.transform.position);
        obj.UpdateLightTex(SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(cam_index).mLightCamera.LightCam.transform.position, cam_index == 1);
    }

    public void AddFlashObject(FlashObject obj)
    {
        if (FlashObjectList.IndexOf(obj) >= 0)
        {
            return;
        }
        FlashObjectList.Add(obj);
    }

    public void RemoveFlashObject(FlashObject obj)
    {
        FlashObjectList.Remove(obj);
    }
    
    /// <summary>
    /// Copies the battle-mode flag into bloom, clears every wait time and reactivates each object.
    /// </summary>
    public void InitFlashObjectWaitTime()
    {
		if(bloom!=null)
		{
			bloom.IsBtlMode = SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode();
		}

        for (int i = 0; i < FlashObjectList.Count; i++)
        {
            if (FlashObjectList[i] != null)
            {
                FlashObjectList[i].WaitTime = 0;
                FlashObjectList[i].gameObject.SetActive(true);
            }
            else
            {
                // Removes a destroyed or null entry; i-- makes sure the element shifted into slot
                // i is still visited.
                FlashObjectList.RemoveAt(i);
                i--;
            }
        }
    }
}
