/*
 * Owns the screen-sized colour, last-frame and depth targets stored on the game manager and binds
 * them to the sky camera, this camera and the sub-cameras. ReCreateRenderTex reallocates targets
 * and then rebinds everything, including the second screen in battle mode and screen 0's dust
 * camera. Each frame, OnPreRender clears the targets and sets the normal fog density.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[ExecuteInEditMode]
public class MainCamera : MonoBehaviour
{
    public Camera ThisCam;
    public Camera SkyCam;

    public LightCamera m_LightCam;
    public BlindSceneCamera BSCam;
    public LongSceneCamera LSCam;
    public Flash2DCam mFlash2DCam;
    public RainWindowCam RainCam;

    public System.Action _OnPreRender;

	public GameObject SkyObject;

	public Color FogColor;
	public Color EffectFogColor;

    public void SetRainCam(bool flg)
    {
        if(RainCam!=null)
        {
            RainCam.gameObject.SetActive(flg);
        }
    }

    /// <summary>
    /// Each target is recreated only when null or not screen-sized. Colour and last-frame are
    /// ARGB32 without depth, and the depth target is a 24-bit Depth texture; they must exist before
    /// ResetTex reads their buffers.
    /// </summary>
    public void ReCreateRenderTex()
    {
        if (SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex == null ||
            SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex.width != Screen.width ||
            SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex.height != Screen.height)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex);
            SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex =
			SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
			SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex.Create();
        }

        if (SingletonMonoBehaviour<cGameMgr>.Instance.m_LastTex == null ||
            SingletonMonoBehaviour<cGameMgr>.Instance.m_LastTex.width != Screen.width ||
            SingletonMonoBehaviour<cGameMgr>.Instance.m_LastTex.height != Screen.height)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(SingletonMonoBehaviour<cGameMgr>.Instance.m_LastTex);
            SingletonMonoBehaviour<cGameMgr>.Instance.m_LastTex =
            SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
			SingletonMonoBehaviour<cGameMgr>.Instance.m_LastTex.Create();
        }

        if (SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex == null ||
            SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex.width != Screen.width ||
            SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex.height != Screen.height)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex);
            SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex =
			SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(Screen.width, Screen.height, 24, RenderTextureFormat.Depth);
			SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex.Create();
        }

		// Runs even when nothing was reallocated, so every camera is bound to the current targets.
		ResetTex();

		// The second screen uses the same manager textures, so it must rebind after they change.
		if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SceneCam2P.mMainCamera.ResetTex();
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mDustCamera.CreateRenderTx();
    }

	/// <summary>
	/// Only rebinds the second screen's cameras; no texture is allocated here.
	/// </summary>
	public void CreateBtlModeTex()
	{
		if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SceneCam2P.mMainCamera.ResetTex();
		}
	}

	/// <summary>
	/// Releases the textures of the second screen light camera's RLCam, and is skipped when that
	/// screen has no light camera.
	/// </summary>
	public void DestroyBtlModeTex()
	{
		if (SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SceneCam2P.mMainCamera.m_LightCam != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SceneCam2P.mMainCamera.m_LightCam.RLCam.DestroyTex();
		}
    }

    /// <summary>
    /// Requires the manager's colour and depth textures to exist, since their buffers are
    /// dereferenced.
    /// </summary>
    public void ResetTex()
    {
        if (SkyCam != null)
        {
            SkyCam.SetTargetBuffers(
                SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex.colorBuffer,
                SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex.depthBuffer
                );
        }

        ThisCam.SetTargetBuffers(
            SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex.colorBuffer,
            SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex.depthBuffer
            );

        BSCam.Create(
            SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex,
            SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex
            );

        LSCam.Create(
            SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex,
            SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex
            );

        m_LightCam.Create(
            SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex,
            SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex
            );

        // The flash and rain cameras get m_LastTex instead of m_ColorTex, with the same depth.
        mFlash2DCam.CreateRenderTx(
            SingletonMonoBehaviour<cGameMgr>.Instance.m_LastTex,
            SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex
            );

        if (RainCam != null)
        {
            RainCam.Create(
                SingletonMonoBehaviour<cGameMgr>.Instance.m_LastTex,
                SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex
                );
        }
    }

    /// <summary>
    /// Completes after a single synchronous ReCreateRenderTex, without waiting a frame.
    /// </summary>
    public IEnumerator Create()
    {
        ReCreateRenderTex();

        yield break;
    }

    /// <summary>
    /// Binds the given screen's two effect cameras to the shared textures; RemoveEffectCamera
    /// releases them.
    /// </summary>
    public void CreateEffectCamera(int screen_no)
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(screen_no).mEffectCamera.Create(
            SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex,
            SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex
            );
        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(screen_no).mEffectCameraLong.Create(
            SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex,
            SingletonMonoBehaviour<cGameMgr>.Instance.m_DepthTex
            );
    }

    public void RemoveEffectCamera(int screen_no)
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(screen_no).mEffectCamera.Release();
        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(screen_no).mEffectCameraLong.Release();
    }

	/// <summary>
	/// Moves the sky object to the camera's position each frame, after Update has run.
	/// </summary>
	void LateUpdate()
	{
		if (SkyObject != null)
		{
			SkyObject.transform.position = this.transform.position;
		}
	}

    public void SetSkyCam(bool flg)
    {
        if (SkyCam != null)
        {
            SkyCam.enabled = flg;
        }
    }

    /// <summary>
    /// Sets the normal fog density, because the long-scene and light cameras raise it and only
    /// restore it after they render.
    /// </summary>
    void OnPreCull()
    {
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog == true)
        {
            RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;
        }
    }

    void OnPreRender()
    {
        Graphics.SetRenderTarget(SingletonMonoBehaviour<cGameMgr>.Instance.m_LastTex);

		// m_LastTex is fully cleared, to transparent for a clear-background capture or to black
		// otherwise.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.mScreeenCapture.IsClearBG == true)
		{
			GL.Clear(true, true, Color.clear);
		}
		else
		{
			GL.Clear(true, true, Color.black);
		}

		Graphics.SetRenderTarget(SingletonMonoBehaviour<cGameMgr>.Instance.m_ColorTex);

		if (SingletonMonoBehaviour<cGameMgr>.Instance.mScreeenCapture.IsClearBG == true)
		{
			GL.Clear(true, true, Color.clear);
		}
		else
		{
			// Clears depth only, leaving m_ColorTex's existing colour in place.
			GL.Clear(true, false, Color.black);
		}

		if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog == true)
        {
            RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;
        }

        if (_OnPreRender != null)
        {
            _OnPreRender.Invoke();
        }
    }
}
