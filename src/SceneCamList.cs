/*
 * Gathers one view's camera components and rain particle rig and drives the lighting, bloom and
 * rain state for them. Init hooks CallOnPre into the pre-render callback of each camera wrapper,
 * so the global RenderSettings intensities are set to this list's LightBloom right before those
 * cameras draw. CamIndex 0 uses the 1P layer and the plain bloom fields, and any other index uses
 * 2P and the _btm fields. The rain rig is a chain of transforms: InitRain, OutCam and InCam switch
 * OutCamFlg, and UpdateRain reads it to either follow the lead train or hold the rig still.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneCamList : MonoBehaviour {

    public int CamIndex = 0;

    public SkyObjectCam mSkyObjectCam;
    public MainCamera mMainCamera;
    public BlindSceneCamera mBlindCamera;
    public LongSceneCamera mLongCamera;
    public RefLightCamera mRefLightCamera;
    public LightCamera mLightCamera;
    public RainWindowCam mRainWindowCam;
    public EffectCamera mEffectCamera;
    public EffectCamera mEffectCameraLong;
    public DustCamera mDustCamera;

    public Camera SkyCam;
    public Camera MainCam;
    public Camera BlindCam;
    public Camera LongCam;
    public Camera EffectCam;
    public Camera LongEffectCam;
    public Camera RefLightCam;
    public Camera LightCam;
    public Camera DustCam;
    public Camera m2DFlashCamera;

    public Camera RainCam;

    public bool OutCamFlg = false;

    public Transform RainTree;
    public Transform RainDirTree;

    public Transform RainRot;

    public ParticleSystem[] RainParticleList;

    /// <summary>
    /// Copied into the global ambient and reflection intensities by CallOnPre; set through
    /// SetLightBloom.
    /// </summary>
    public float LightBloom = 1.0f;

    cInter3D RainTreeRot = new cInter3D();

    Vector3 outcam_v = Vector3.zero;

    /// <summary>
    /// Scratch copy of a particle system's emission module; Unity modules write through to their
    /// system, so setting enabled on the copy takes effect.
    /// </summary>
    ParticleSystem.EmissionModule em;

    public void Init() {
        mSkyObjectCam._OnPreRender = CallOnPre;
        mMainCamera._OnPreRender = CallOnPre;
        mBlindCamera._OnPreRender = CallOnPre;
        mLongCamera._OnPreRender = CallOnPre;
        mRefLightCamera._OnPreRender = CallOnPre;
        mLightCamera._OnPreRender = CallOnPre;
        mRainWindowCam._OnPreRender = CallOnPre;
        mEffectCamera._OnPreRender = CallOnPre;
        mEffectCameraLong._OnPreRender = CallOnPre;
    }

    /// <summary>
    /// RenderSettings is global, so writing it in each hooked camera's pre-render step lets two
    /// lists with different LightBloom values each render with their own value.
    /// </summary>
    void CallOnPre()
    {
        //カメラのOnREnderで呼ばれる為最終反映
        RenderSettings.ambientIntensity = LightBloom;
        RenderSettings.reflectionIntensity = LightBloom;
    }

    public void InitSceneCam() {

        //反射防止用
        int main = SortingLayer.NameToID("RainObject"); //単数なのでシーン毎情報書き込みは出来ない
        int layer = LayerMask.NameToLayer("Rain");

        // In battle mode the rain layer is replaced by the long-scene layer of this view's player.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode()) {
            //レイヤーも切り替える必要がある

            if (CamIndex == 0) {
                layer = LayerMask.NameToLayer("LongScene1P");
            } else {
                layer = LayerMask.NameToLayer("LongScene2P");
            }
        }

        for (int i = 0; i < RainParticleList.Length; ++i) {
        }
    }

    public void PlayRainParticle() {
        for (int i = 0; i < RainParticleList.Length; ++i) {
            RainParticleList[i].Play();
            em = RainParticleList[i].emission;
            em.enabled = true;
        }
    }

    /// <summary>
    /// Only emission is turned off; Stop is not called, so particles already alive finish their
    /// lifetime.
    /// </summary>
    public void StopRainParticle()
    {
        for (int i = 0; i < RainParticleList.Length; ++i)
        {
            em = RainParticleList[i].emission;
            em.enabled = false;
        }
    }

    /// <summary>
    /// Reports the first system's emission state; an empty list gives false.
    /// </summary>
    public bool IsRainParticle() {
        for (int i = 0; i < RainParticleList.Length; ++i) {
            em = RainParticleList[i].emission;
            return em.enabled;
        }
        return false;
    }

    /// <summary>
    /// Same reset as OutCam, plus RainDirTree.
    /// </summary>
    public void InitRain() {
        OutCamFlg = true;
        RainTree.localPosition = Vector3.zero;
        RainTree.localRotation = Quaternion.identity;
        RainDirTree.localPosition = Vector3.zero;
        RainDirTree.localRotation = Quaternion.identity;
        RainRot.localPosition = Vector3.zero;
        RainRot.localRotation = Quaternion.identity;
    }

    public void InCam() {
        OutCamFlg = false;
    }

    public void OutCam() {
        OutCamFlg = true;
        RainTree.localPosition = Vector3.zero;
        RainTree.localRotation = Quaternion.identity;
        RainRot.localPosition = Vector3.zero;
        RainRot.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// While OutCamFlg is false, the rig follows the lead train body's track collider and eases its
    /// rotation toward the collider's through RainTreeRot. RainRot moves ahead by speed × 10 and
    /// tilts speed × 18 degrees, so speed 2 gives z 20 and a 36-degree tilt.
    /// </summary>
    public void UpdateRain(TrainOrg org) {
        if (OutCamFlg == false) {
            RainTree.position = org.GetTopTrainBody().TrackCol.transform.position;
            RainTreeRot.MathChangeEnd(cInter.eInter.eAddSub, org.GetTopTrainBody().TrackCol.transform.rotation.eulerAngles, 0.3f);
            RainTreeRot.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
            RainTree.rotation = Quaternion.Euler(RainTreeRot.Get());

            outcam_v.z = org.GetSpeed() * 10f;
            RainRot.localPosition = outcam_v;
            RainRot.localRotation = Quaternion.Euler(org.GetSpeed() * 18f, 0, 0);
        } else {
            // Outside the train view, rotation still follows and the tilt is applied only when the
            // script engine reports Is2TrainCam(0); RainTree's position is not updated here.
            if(SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.Is2TrainCam(0))
            {
                RainTreeRot.MathChangeEnd(cInter.eInter.eAddSub, org.GetTopTrainBody().TrackCol.transform.rotation.eulerAngles, 0.3f);
                RainTreeRot.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
                RainTree.rotation = Quaternion.Euler(RainTreeRot.Get());

                RainRot.localPosition = Vector3.zero;
                RainRot.localRotation = Quaternion.Euler(org.GetSpeed() * 18f, 0, 0);
            }
            else
                RainRot.localRotation = Quaternion.identity;
        }

    }

    public void InitCamPos() {

        mMainCamera.transform.localScale = Vector3.one;
        mMainCamera.transform.localPosition = Vector3.zero;
        mMainCamera.transform.localRotation = Quaternion.identity;
    }

    public void InitBloom()
    {
        mLightCamera.bloom.threshold = 0.4f;
        mLightCamera.bloom.intensity = 0.75000006f;
        mLightCamera.bloom.blurSize = 0.25f;
    }

    /// <summary>
    /// Maps bloom linearly: 1 gives threshold 0.4, intensity 0.75 and blur 0.25 (the InitBloom
    /// values), and 0 gives 0.02, 1.2 and 1. For example, 0.5 gives 0.21, 0.975 and 0.625.
    /// </summary>
    public void SetLightBloom(float bloom)
    {
        LightBloom = bloom;

        if (CamIndex == 0)
        {
            mLightCamera.bloom.threshold = 0.02f + bloom * (0.4f - 0.02f);
            mLightCamera.bloom.intensity = 1.2f - bloom * (1.2f - 0.75f);
            mLightCamera.bloom.blurSize = 1 - bloom * (1 - 0.25f);
        }
        else
        {
            // The second view writes the _btm fields of mLightCam and skips them when it is null;
            // LightBloom is still stored for CallOnPre.
            if (mLightCamera.mLightCam != null)
            {
                mLightCamera.mLightCam.bloom.threshold_btm = 0.02f + bloom * (0.4f - 0.02f);
                mLightCamera.mLightCam.bloom.intensity_btm = 1.2f - bloom * (1.2f - 0.75f);
                mLightCamera.mLightCam.bloom.blurSize_btm = 1 - bloom * (1 - 0.25f);
            }
        }
    }

}
