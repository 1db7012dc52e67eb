/*
 * Sets up and tears down a museum scene whose look depends on cGameMgr.MuseumStage. Create is a
 * coroutine that reads museum_tbl to set StageCnt, loads a fixed list of textures into ShojakuTex,
 * and builds one font material per Shojaku_Font slot. ToMuseum switches rain, camera effects,
 * skybox, reflection, ambient light and fog according to the stage. For stages 2 and above it
 * first saves the old values in the bk_ fields. MusiumCreateComp then shows or hides models,
 * particles, lights and the train org. RetMenu restores the saved values, so it depends on an
 * earlier ToMuseum call made at the same stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AsyncBGM
{
    public int index;
    public string file_name;
}

[System.Serializable]
public class BunnerTbl
{
    public string pkg;
    public string bn;
    public int str_index;
    public int pkg_index;
    public int bn_index;
}
public class MuseamBase : MonoBehaviour {

    public GameObject MdlBase;
    public Light DirLight;

    public GameObject ShojakuTree;
    public Light Shojaku_DirLight;

    public Material SkyMat;
    public Material RainMat;

    /// <summary>
    /// ToMuseum overwrites this with the current skybox, and RetMenu puts it back, so any value set
    /// in the inspector is replaced.
    /// </summary>
    public Material BkMat;
    public Cubemap SkyCube;
    public Cubemap RainSky;

    public Color FogColor;
    public Color RainFogColor;
    public Color ShojakuFogColor;
    public Sprite ShintetsuSP;
    public Sprite HanshinSP;

    public SpriteRenderer ShintetsuLogo;
    public GameObject ShintetsuObj;

    public MeshRenderer Shojaku_Font;
    public Material FontMat;
    public Material[] FontMatList;

    public GameObject RainTree;
    public ParticleSystem LeafParticle;
    public ParticleSystem SakuraParticle;

    public List<Texture2D> ShojakuTex = new List<Texture2D>();

    /// <summary>
    /// Values that ToMuseum saves before it overrides them, for RetMenu to restore; they stay zero
    /// until ToMuseum runs with a stage of 2 or more.
    /// </summary>
    private float bk_dust_gain = 0.0f;
    private float bk_bloom_threshold = 0.0f;
    private float bk_ambientIntensity = 0.0f;
    private float bk_ambrefIntensity = 0.0f;

    public int StageCnt = 0;

    

    public void SetHanshin()
    {
        ShintetsuLogo.sprite = HanshinSP;
    }

    public void SetShintetsu()
    {
        ShintetsuLogo.sprite = ShintetsuSP;
    }

    public void SetShojaku_Font()
    {
        // The materials are built only once; a list that already has entries, whether set in the
        // inspector or by an earlier call, is kept.
        if (FontMatList != null && FontMatList.Length > 0)
        {
            return;
        }

        // Each slot's old material is removed through cGameMgr and replaced by a new instance of
        // FontMat that uses ShojakuTex[i], so ShojakuTex needs at least as many entries as there
        // are slots.
        FontMatList = Shojaku_Font.materials;

        for (int i = 0; i < FontMatList.Length; ++i)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(FontMatList[i]);
            FontMatList[i] = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Material>(FontMat);
            FontMatList[i].SetTexture(Define.Shader_MainTex, ShojakuTex[i]);
            
        }
        // Renderer.materials returns a copy of the array, so the renderer sees the new materials
        // only when the array is assigned back.
        Shojaku_Font.materials = FontMatList;
    }

    public IEnumerator Create()
    {
        MdlBase.SetActive( false );

        LoadMuseumTbl();
        float time1 = Time.realtimeSinceStartup;
        if ((Time.realtimeSinceStartup - time1) > 0.016f)
        {
            yield return null;
            time1 = Time.realtimeSinceStartup;
        }
        // The load order sets the index used by SetShojaku_Font: slot 0 gets sho_font_13, slot 1
        // gets sho_font_15, and so on through 19 textures ending with maru_logo, so reordering
        // these lines remaps the slots.
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_13", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_15", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_14", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_16", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_12", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_11", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_10", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_9", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_0", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_1", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_3", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_2", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_4", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_5", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_6", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_7", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_8", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("sho_font_17", FilterMode.Bilinear, TextureWrapMode.Clamp, true));
        ShojakuTex.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("maru_logo", FilterMode.Bilinear, TextureWrapMode.Clamp, true));

        // Must come after the loads, because it indexes ShojakuTex.
        SetShojaku_Font();

    }

    public void Remove()
    {
    }

    /// <summary>
    /// Each row's second field overwrites StageCnt, so the last valid row wins, and reading stops
    /// at the first row with fewer than two fields; for example rows {"x","5"} then {"y","6"} give
    /// 6, or 4 when IsShojaku is false. int.Parse throws if the field is not numeric.
    /// </summary>
    private void LoadMuseumTbl()
    {
        string file = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString("tbl", "museum_tbl");
        List<string> str_list = SingletonMonoBehaviour<cGameMgr>.Instance.GetTbl(file);

        for (int i = 0; i < str_list.Count; ++i)
        {
            string[] str = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(str_list[i]);

            if(str == null || str.Length <= 1)
            {
                break;
            }
            StageCnt = int.Parse(str[1]);

            if(SingletonMonoBehaviour<cGameMgr>.Instance.IsShojaku == false)
            {
                StageCnt = 4;
            }
        }

    }
    /// <summary>
    /// Stages 0 and 1 only turn rain off (0) or on (1) and leave render settings alone; every other
    /// stage saves the old settings and replaces them.
    /// </summary>
    public void ToMuseum()
    {
        
        if (SingletonMonoBehaviour<cGameMgr>.Instance.MuseumStage == 0)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mMainCamera.SetRainCam(false);
            SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StopRain(0);

        }
        else if (SingletonMonoBehaviour<cGameMgr>.Instance.MuseumStage == 1)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mMainCamera.SetRainCam(true);
            SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StartRain(0);
        }
        else
        {
            // Saves the current dust gain and bloom threshold before setting them to 0.63 and 1.5.
            int mask = SingletonMonoBehaviour<cGameMgr>.Instance.mMainCamera.ThisCam.cullingMask;
            bk_dust_gain = SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mDustCamera.gain;
            SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mDustCamera.gain = 0.63f;

            bk_bloom_threshold = SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mLightCamera.bloom.threshold;
            SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mLightCamera.bloom.threshold = 1.5f;
            // Adds layer 17 to the main camera's culling mask, for example 0x1 becomes 0x20001;
            // RetMenu clears the same bit.
            mask |= 1 << 17;
            SingletonMonoBehaviour<cGameMgr>.Instance.mMainCamera.ThisCam.cullingMask = mask;
            BkMat = RenderSettings.skybox;
            // Custom mode makes the cubemap assigned by the Set*Mat methods act as the reflection
            // source.
            RenderSettings.defaultReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Custom;
            bk_ambrefIntensity = RenderSettings.reflectionIntensity;
            bk_ambientIntensity = RenderSettings.ambientIntensity;

            // Stages 2 and 4 stop the rain and stage 3 starts it; a stage above 4 still gets the
            // saved values and overrides but no skybox or fog colour.
            if (SingletonMonoBehaviour<cGameMgr>.Instance.MuseumStage == 2)
            {
                
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mMainCamera.SetRainCam(false);
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StopRain(0);
                SetShintetsuMat();
                
            }
            else if (SingletonMonoBehaviour<cGameMgr>.Instance.MuseumStage == 3)
            {
                
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mMainCamera.SetRainCam(true);
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StartRain(0);
                SetRainMat();
            }
            else if (SingletonMonoBehaviour<cGameMgr>.Instance.MuseumStage == 4)
            {
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mMainCamera.SetRainCam(false);
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StopRain(0);
                SetShojakuMat();
            }

            // Both branches set the same reflection and ambient values; for stage 4 and above the
            // dust gain becomes 0.59 instead of the 0.63 set earlier.
            if (SingletonMonoBehaviour<cGameMgr>.Instance.MuseumStage < 4)
            {
                RenderSettings.reflectionIntensity = 0.6f;
                DynamicGI.UpdateEnvironment();
                RenderSettings.ambientIntensity = 1.5f;
            }
            else
            {
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mDustCamera.gain = 0.59f;
                RenderSettings.reflectionIntensity = 0.6f;
                DynamicGI.UpdateEnvironment();
                RenderSettings.ambientIntensity = 1.5f;
            }

            // Fog is switched on, with its density taken from cGameMgr.
            RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;
            RenderSettings.fog = true;
        }

    }

    /// <summary>
    /// Stage 2 uses the clear skybox, the SkyCube reflection and FogColor.
    /// </summary>
    private void SetShintetsuMat()
    {

        RenderSettings.skybox = SkyMat;
        RenderSettings.customReflection = SkyCube;

        

        SingletonMonoBehaviour<cGameMgr>.Instance.InitFog(FogColor);
        SingletonMonoBehaviour<cGameMgr>.Instance.ChangeFog(0.011f, 0.001f, 0.0f);


        
    }

    /// <summary>
    /// Stage 3 uses the rain skybox and cubemap with RainFogColor, and passes larger ChangeFog
    /// values than the other stages.
    /// </summary>
    private void SetRainMat()
    {
        

        RenderSettings.skybox = RainMat;
        RenderSettings.customReflection = RainSky;

        SingletonMonoBehaviour<cGameMgr>.Instance.InitFog(RainFogColor);
        SingletonMonoBehaviour<cGameMgr>.Instance.ChangeFog(0.015f, 0.008f, 0.0f);
    }
    /// <summary>
    /// Stage 4 uses the same sky as stage 2 but with ShojakuFogColor and its own ChangeFog values.
    /// </summary>
    private void SetShojakuMat()
    {


        RenderSettings.skybox = SkyMat;
        RenderSettings.customReflection = SkyCube;

        SingletonMonoBehaviour<cGameMgr>.Instance.InitFog(ShojakuFogColor);
        SingletonMonoBehaviour<cGameMgr>.Instance.ChangeFog(0.005f, 0.001f, 0.0f);
    }
    public void MusiumCreateComp()
    {
        // Both model roots start hidden, and each stage branch shows only the one it uses.
        MdlBase.SetActive(false);
        ShojakuTree.SetActive(false);

        // Stages 0 and 1 use no museum model: the particles stop, the mYakei object is shown if it
        // exists, and the method returns before any camera change.
        if(SingletonMonoBehaviour<cGameMgr>.Instance.MuseumStage < 2)
        {
            LeafParticle.Stop();
            SakuraParticle.Stop();

            LeafParticle.gameObject.SetActive(false);
            SakuraParticle.gameObject.SetActive(false);

            if (SingletonMonoBehaviour<cGameMgr>.Instance.mYakei != null)
            {
                SingletonMonoBehaviour<cGameMgr>.Instance.mYakei.gameObject.SetActive(true);
            }
            return;
        }

        if (SingletonMonoBehaviour<cGameMgr>.Instance.MuseumStage < 4)
        {
            LeafParticle.gameObject.SetActive(true);
            SakuraParticle.gameObject.SetActive(false);

            LeafParticle.Play();
            SakuraParticle.Stop();

            MdlBase.SetActive(true);

            // Light and RainTree follow whether rain is running, which ToMuseum set for stage 3:
            // 0.4 in rain and 1.2 otherwise.
            if (SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsRain(0))
            {
                DirLight.intensity = 0.4f;
                RainTree.SetActive(true);
            }
            else
            {
                DirLight.intensity = 1.2f;
                RainTree.SetActive(false);
            }

            TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0);

            if (org != null)
            {
                SetOrg(org);

                // The logo follows the train org: H9000 shows the Hanshin sprite, and any other
                // org shows the Shintetsu one.
                if (org.mBtlTrain.OrgInfo.Org == Define.eOrg.H9000)
                {
                    SetHanshin();
                }
                else
                {
                    SetShintetsu();
                }
            }

            SetMuseumCam();
        }
        else
        {
            // Stage 4 and above swap the leaf particles for the sakura particles and show
            // ShojakuTree; the logo is not changed.
            LeafParticle.gameObject.SetActive(false);
            SakuraParticle.gameObject.SetActive(true);

            LeafParticle.Stop();
            SakuraParticle.Play();
            
            ShojakuTree.SetActive(true);
            Shojaku_DirLight.intensity = 1.0f;

            TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0);

            if (org != null)
            {
                SetOrg(org);
            }
            SetMuseumCam();
        }
    }

    /// <summary>
    /// Switches the org to day lighting, then turns on shadow casting for each child MeshRenderer
    /// on the TrainMdl layer, inactive children included because of the true argument.
    /// </summary>
    private void SetOrg( TrainOrg org )
    {
        int mdl = LayerMask.NameToLayer("TrainMdl");
        org._SetDayLight();
        MeshRenderer[] mr = org.GetComponentsInChildren<MeshRenderer>(true);
        for (int i = 0; i < mr.Length; ++i)
        {
            if (mr[i].gameObject.layer == mdl)
            {
                mr[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            }
        }
        
    }

    private void SetMuseumCam()
    {
        // Both managers are null-checked, so the method does nothing for whichever one is absent.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mYakei != null)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.mYakei.gameObject.SetActive(false);
        }

        if (SingletonMonoBehaviour<cGameMgr>.Instance.mMenuSceneMgr != null)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.mMenuSceneMgr.mMusiumCamera.mMusiumCamera.SetShintetsuCam();
        }
    }

    public void RetMenu()
    {
        // Stages 0 and 1 changed no render settings in ToMuseum, so there is nothing to restore.
        if(SingletonMonoBehaviour<cGameMgr>.Instance.MuseumStage < 2)
        {
            return;
        }

        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mDustCamera.gain = bk_dust_gain;
        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mLightCamera.bloom.threshold = bk_bloom_threshold;
        int mask = SingletonMonoBehaviour<cGameMgr>.Instance.mMainCamera.ThisCam.cullingMask;
        // Clears the bit 17 that ToMuseum set, and leaves the other layers as they are.
        mask &= ~ (1 << 17);
        SingletonMonoBehaviour<cGameMgr>.Instance.mMainCamera.ThisCam.cullingMask = mask;

        // Restores the skybox and the intensities saved by ToMuseum, removes the custom cubemap,
        // returns reflections to skybox mode, and resets the fog colour to black before refreshing
        // the environment lighting.
        RenderSettings.skybox = BkMat;
        RenderSettings.ambientIntensity = bk_ambientIntensity;
        RenderSettings.customReflection = null;
        RenderSettings.reflectionIntensity = bk_ambrefIntensity;
        RenderSettings.defaultReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Skybox;
        SingletonMonoBehaviour<cGameMgr>.Instance.InitFog(Color.black);
        DynamicGI.UpdateEnvironment();

        MdlBase.SetActive(false);
    }
}
