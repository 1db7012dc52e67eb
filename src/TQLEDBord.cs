/*
 * Animates an LED board. A 12-step cycle driven by cGameMgr.MgrUpdate blinks the colon and, in
 * flash mode, switches between the two train objects. One material slot on MainMesh scrolls its
 * main texture horizontally, and in scroll mode ScrollMesh scrolls at its own rate as well.
 * ChangeLineMat and ChangeLEDMat swap textures through cGameMgr and keep the returned material
 * arrays, which OnDestroy passes to RemoveMat.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;

public class TQLEDBord : MonoBehaviour
{
    public bool FlashMode = false;
    
    public GameObject Train0 = null;
    public GameObject Train1 = null;

    public bool ScrollMode = false;
    public GameObject ScrollBig = null;


    public GameObject Collon = null;

    public MeshRenderer MainMesh = null;
    /// <summary>
    /// Index of the material slot on MainMesh whose offset scrolls; the default of -1 is not a
    /// valid slot, so it must be set before Update runs.
    /// </summary>
    public int MatIndex = -1;

    public MeshRenderer ScrollMesh = null;
    

    public float ScrollPer = 0.1f;
    public float BigScrollPer = 0.2f;

    private Vector2 uv = Vector2.zero;
    private Vector2 big_uv = Vector2.zero;

    private float update_time = 0.0f;
    private int update_time_int = 0;

    public int line_mat_index = 0;
    public int led_mat_index = 0;

    private Material[] p_mat = null;
    private Material[] led_mat = null;

    public void ChangeLineMat(Texture2D tex)
    {
        p_mat = cGameMgr.Instance.ChangeMatTex( MainMesh, tex, line_mat_index);
    }

    public void ChangeLEDMat(Texture2D tex)
    {
        led_mat = cGameMgr.Instance.ChangeMatTex(MainMesh, tex, led_mat_index);
    }

    void OnDestroy()
    {
        if (p_mat != null)
        {
            cGameMgr.Instance.RemoveMat(p_mat);
        }
        if (led_mat != null)
        {
            cGameMgr.Instance.RemoveMat(led_mat);
        }
    }

	void Update()
    {
        if (FlashMode)
        {
            // Flash mode runs the cycle twice as fast, so each step lasts 0.5 instead of 1 unit of
            // MgrUpdate.
            update_time += cGameMgr.Instance.MgrUpdate * 2.0f;
        }
        else
        {
            update_time += cGameMgr.Instance.MgrUpdate;
        }
        // Subtracting rather than resetting keeps the fractional leftover, so steps stay in the
        // range 0 to 11 without drifting.
        if (update_time >= 12.0f)
        {
            update_time -= 12.0f;
        }
        // 切り替わり
        if ((int)update_time != update_time_int)
        {
            update_time_int = (int)update_time;

            // In flash mode, steps 0, 2 and 4 show Train0, steps 6, 8 and 10 show Train1, and odd
            // steps show neither; the colon is on for even steps and off for odd ones in either
            // mode.
            switch (update_time_int)
            {
                case 0:
                case 2:
                case 4:
                    if (FlashMode)
                    {
                        Train0.SetActive(true);
                        Train1.SetActive(false);
                    }
                    Collon.SetActive(true);
                    break;

                case 1:
                case 3:
                case 5:
                case 7:
                case 9:
                case 11:
                    if (FlashMode)
                    {
                        Train0.SetActive(false);
                        Train1.SetActive(false);
                    }
                    Collon.SetActive(false);
                    break;

                case 6:
                case 8:
                case 10:
                    if (FlashMode)
                    {
                        Train0.SetActive(false);
                        Train1.SetActive(true);
                    }
                    Collon.SetActive(true);
                    break;
            }
        }

        uv.x += cGameMgr.Instance.MgrUpdate * ScrollPer;
        // The offset wraps into the range 0 to 1 and keeps the remainder; at ScrollPer 0.1 one
        // full wrap takes 10 units of MgrUpdate.
        if (uv.x >= 1.0f)
        {
            uv.x -= 1.0f;
        }

        MainMesh.materials[MatIndex].SetTextureOffset(Define.Shader_MainTex, uv);

        if (ScrollMode)
        {
            // Works the same way as the main scroll but at BigScrollPer, always on ScrollMesh's
            // first material.
            big_uv.x += cGameMgr.Instance.MgrUpdate * BigScrollPer;
            if (big_uv.x >= 1.0f)
            {
                big_uv.x -= 1.0f;
            }

            ScrollMesh.materials[0].SetTextureOffset(Define.Shader_MainTex, big_uv);
        }
	}
}
