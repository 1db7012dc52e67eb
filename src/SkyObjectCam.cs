/*
 * Camera hook that turns fog off while this camera renders and restores it afterwards from
 * cGameMgr's settings. Before rendering it can clear to transparent and run an optional callback,
 * and it also shows, hides or tints a black sky box.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SkyObjectCam : ClassBase
{
    public System.Action _OnPreRender = null;

    public MeshRenderer SkyBlackBox = null;

    public void ShowSkyBlackBox(bool flg)
    {
        SkyBlackBox.gameObject.SetActive(flg);
    }

    public void SetColor( Color col )
    {
        SkyBlackBox.material.SetColor(Define.Shader_Color, col);
    }

    void OnPreRender()
    {
        // RenderSettings is global, so fog is switched off only for the span of this camera's
        // render; OnPostRender puts back cGameMgr's density and on/off state.
        RenderSettings.fog = false;

        if( cGameMgr.Instance.mScreeenCapture.IsClearBG )
        {
            // Clears both depth and colour to transparent when the screen capture asks for a clear
            // background.
            GL.Clear(true, true, Color.clear);
        }

        if (_OnPreRender != null)
        {
            _OnPreRender();
        }
    }

	void OnPostRender()
    {
        RenderSettings.fogDensity = cGameMgr.Instance.FogDensity;
        RenderSettings.fog = cGameMgr.Instance.IsFog;
    }

}
