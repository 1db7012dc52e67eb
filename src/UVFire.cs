/*
 * Runs an overheat gauge and flame effect for a train's UI. On each step, CallUpdate fills
 * OverSprite while a gas-turbine train runs above its normal top speed, drains it otherwise, and
 * applies a speed loss scaled by DelSpeed. A full gauge calls TrackBom, which starts a cooldown on
 * the first two overloads and a lasting shake from the third. RB26Cnt raises the fill rate, speed
 * loss, flame colour and scroll, and UpdateMat and UpdateMatSC push these into Mat. Init must run
 * first, because it creates Mat.
 */
using UnityEngine;

public class UVFire : MonoBehaviour
{
    public TrainUI mTrainUI = null;
    public Transform ShakeTree = null;

    public UI2DSprite StarSprite = null;
    public UI2DSprite OverSprite = null;
    public UI2DSprite FireSprite = null;
    public Material BaseUVFireMat = null;
    public Material Mat = null;

    public float AddGuagePer = 1f;
    public float DelSpeed = 0.001f;


    public int RB26Cnt = 0;
    public int BombCnt = 0;

    cListInter CoolAlpha = new cListInter();

    public cInter RPow = new cInter();
    public cInter GPow = new cInter();
    public cInter BPow = new cInter();
    public cInter FireAlpha = new cInter();
    public bool IsCooling = false;
    public UILabel CoolLabel = null;
    private float sc1 = 0f;
    private float sc2 = 0f;

    private Vector3 v = Vector3.zero;
    private float over_speed = 0f;
    private bool is_update = false;

    /// <summary>
    /// Last values written to the material; -1 forces the next UpdateMat to write every property.
    /// </summary>
    private float old_r = -1f;
    private float old_g = -1f;
    private float old_b = -1f;
    private float old_alpha = -1f;
    private Color col = Color.white;

    /// <summary>
    /// Hands each channel of rgb to its own cInter with duration t; UpdateUVFire advances them and
    /// UpdateMat writes the results.
    /// </summary>
    private void SetRGBPow(Color rgb,float t)
    {
        RPow.Set(cInter.eInter.eSub,rgb.r, t);
        GPow.Set(cInter.eInter.eSub, rgb.g, t);
        BPow.Set(cInter.eInter.eSub, rgb.b, t);
    }

    public void Init()
    {
        // Two looping half-second segments, 1 to 0 and then 0 to 1, used to blink CoolLabel while
        // cooling.
        CoolAlpha.Create(2);
        CoolAlpha.Set(0, cInter.eInter.eAdd, 1f, 0f, 0.5f);
        CoolAlpha.Set(1, cInter.eInter.eSub, 0f, 1f, 0.5f);
        CoolAlpha.SetLoop(true);
        CoolLabel.gameObject.SetActive(false);

        FireAlpha.Set(0f);

        // Mat is created here; until then UpdateMat and UpdateMatSC return at once.
        Mat = cGameMgr.Instance.MgrInstantiate<Material>(BaseUVFireMat);

        if (Mat != null)
        {
            FireSprite.material = Mat;
        }
        bomb = false;
        IsCooling = false;
        RB26Cnt = 0;
        BombCnt = 0;
        AddGuagePer = 0.5f;
        UpdateRB26Param();
        OverSprite.fillAmount = 0f;
        // Cleared after UpdateRB26Param has already written the material, so the next UpdateMat
        // writes every property again.
        old_r = -1f;
        old_g = -1f;
        old_b = -1f;
        old_alpha = -1f;
        sc1 = 0f;
        sc2 = 0f;

    }

    public void UseRB26()
    {
        RB26Cnt++;
        UpdateRB26Param();
    }

    /// <summary>
    /// Derives the fill rate, speed loss, target flame colour and scroll from RB26Cnt. Example: a
    /// count of 2 gives AddGuagePer 0.75, DelSpeed 0.201 and colour (1,1,0); a count of 1 gives
    /// (1,0,0), 3 or more gives (1,1,1), and 0 gives black with 0.25 and 0.001.
    /// </summary>
    void UpdateRB26Param()
    {
        switch (RB26Cnt)
        {
            case 0:
                {
                    AddGuagePer = 0.25f;
                    DelSpeed = 0.001f;

                    col.r = 0f;
                    col.g = 0f;
                    col.b = 0f;
                    SetRGBPow(col, 1f);
                    SetFireSC();
                }
                break;
            default:
                {
                    AddGuagePer = 0.25f + RB26Cnt * 0.25f;
                    DelSpeed = 0.001f + RB26Cnt * 0.1f;
                    col.r = 1f;
                    if (RB26Cnt > 1) col.g = 1f;
                    else col.g = 0f;
                    if (RB26Cnt > 2) col.b = 1f;
                    else col.b = 0f;
                    SetRGBPow(col, 1f);
                    SetFireSC();
                }
                break;
        }

        UpdateMat();
        UpdateMatSC();
    }

    /// <summary>
    /// Scroll grows with RB26Cnt and per. Example: a count of 2 with per 1 gives -20 and -25.5, and
    /// FireUp's per of 1.5 gives -28 and -35.5; a count of 0 gives -4 and -5.5 whatever per is.
    /// </summary>
    void SetFireSC(float per = 1f)
    {
        sc1 = -4f - RB26Cnt * 8f * per;
        sc2 = -5.5f - RB26Cnt * 10f * per;
    }

    public void ResetUV()
    {
    }

    /// <summary>
    /// Writes only the colour and alpha values that differ from the last ones written, and
    /// re-applies Mat to FireSprite by toggling it only when something was written.
    /// </summary>
    void UpdateMat()
    {
        if (Mat == null) return;

        is_update = false;
        if (old_r != RPow.Get())
        {
            Mat.SetFloat(Define.FireRGB_R, RPow.Get());
            old_r = RPow.Get();
            is_update = true;
        }
        if (old_g != GPow.Get())
        {
            Mat.SetFloat(Define.FireRGB_G, GPow.Get());
            old_g = GPow.Get();
            is_update = true;
        }
        if (old_b != BPow.Get())
        {
            Mat.SetFloat(Define.FireRGB_B, BPow.Get());
            old_b = BPow.Get();
            is_update = true;
        }
        if (old_alpha != FireAlpha.Get())
        {
            Mat.SetFloat(Define.Shader_AlphaColor, FireAlpha.Get());
            old_alpha = FireAlpha.Get();
            is_update = true;
        }

        if (is_update)
        {
            FireSprite.gameObject.SetActive(false);
            FireSprite.material = Mat;
            FireSprite.gameObject.SetActive(true);
        }


    }

    void UpdateMatSC()
    {
        if (Mat == null) return;

        Mat.SetFloat(Define.SCROOL_Y1, sc1);
        Mat.SetFloat(Define.SCROOL_Y2, sc2);
        FireSprite.gameObject.SetActive(false);
        FireSprite.material = Mat;
        FireSprite.gameObject.SetActive(true);
    }


    /// <summary>
    /// When over speed, passes 1 as FireAlpha's end value over 0.5 and switches to the 1.5-times
    /// scroll.
    /// </summary>
    void FireUp()
    {
        FireAlpha.MathChangeEnd(cInter.eInter.eSub, 1f, 0.5f, false);
        SetFireSC(1.5f);
        UpdateMat();
        UpdateMatSC();
    }
    /// <summary>
    /// When not over speed, passes 0.5 as FireAlpha's end value and uses the base scroll.
    /// </summary>
    void FireDown()
    {
        FireAlpha.MathChangeEnd(cInter.eInter.eSub, 0.5f, 0.5f, false);
        SetFireSC();
        UpdateMat();
        UpdateMatSC();
    }

    /// <summary>
    /// Returns at once when there is no train. Whatever branch runs, the last two lines still apply
    /// the speed loss, so a train that is cooling or has no gas turbine still slows by DelSpeed
    /// times t.
    /// </summary>
    public void CallUpdate(float t)
    {
        if (mTrainUI == null || mTrainUI.mTrain == null) return;

        // While cooling, the gauge cannot fill. It drains by t × 0.1, so a full gauge empties once
        // t sums to 10; cooling then ends and DelSpeed returns to the 0.1-per-count rate.
        if (IsCooling)
        {
            CoolAlpha.UpDate(t);
            CoolLabel.alpha = CoolAlpha.Get() ;
            if (OverSprite.fillAmount > 0f)
            {
                OverSprite.fillAmount -= t * 0.1f;
                if (OverSprite.fillAmount <= 0f)
                {
                    OverSprite.fillAmount = 0f;
                    IsCooling = false;
                    CoolLabel.gameObject.SetActive(false);
                    DelSpeed = 0.001f + RB26Cnt * 0.1f;
                }
            }
            else
            {
                IsCooling = false;
                CoolLabel.gameObject.SetActive(false);
                DelSpeed = 0.001f + RB26Cnt * 0.1f;
            }
        }
        else
        {
            if (mTrainUI.mTrain.mBtlTrain.IsGasTarbin())
            {
                // Heat builds only while flag 1u of the CPU process is clear; otherwise the flame
                // is only lowered.
                if (!mTrainUI.mTrain.mBtlTrain.m_CPUProc.ChkFlg(1u))
                {
                    if (mTrainUI.mTrain.NormMaxSpeed > 0f)
                    {
                        // The fraction above normal top speed. Example: FrameAdd 12 against
                        // NormMaxSpeed × FramePer of 10 gives 0.2; with AddGuagePer 0.75 and t of
                        // 1, the fill rises by 0.15.
                        over_speed = mTrainUI.mTrain.FrameAdd / (mTrainUI.mTrain.NormMaxSpeed * mTrainUI.mTrain.FramePer) - 1f;
                        if (over_speed > 0f)
                        {
                            FireUp();
                            OverSprite.fillAmount += (over_speed * t * AddGuagePer);
                            if (OverSprite.fillAmount >= 1f)
                            {
                                TrackBom();
                            }
                        }
                        else
                        {
                            FireDown();
                        }
                    }
                    else
                    {
                        // Without a positive normal top speed, the ratio is not taken, so the
                        // gauge only drains by t × 0.1 and stops at 0.
                        FireDown();
                        if (OverSprite.fillAmount > 0f)
                        {
                            OverSprite.fillAmount -= t * 0.1f;
                            if (OverSprite.fillAmount <= 0f)
                            {
                                OverSprite.fillAmount = 0f;
                            }
                        }
                    }
                }
                else
                {
                    FireDown();
                }
            }
        }
        mTrainUI.mTrain.AddSpeedDown(DelSpeed * t);

        // Passes minus the train's SpeedDownParam times the manager's update rate as the first
        // argument to the battle train's SumAdd.
        mTrainUI.mTrain.mBtlTrain.SumAdd(-mTrainUI.mTrain.SpeedDownParam * cGameMgr.Instance.MgrUpdate_FPS, 0f);
    }

    /// <summary>
    /// Advances the four cInters by t and rewrites the material only if any of them reports a
    /// change. It then shakes ShakeTree by up to 3 units in X and Y after the third overload or
    /// while the gauge is above 0.95; otherwise it holds ShakeTree at the origin.
    /// </summary>
    public void UpdateUVFire(float t)
    {
        if (mTrainUI == null || mTrainUI.mTrain == null) return;

        is_update = false;
        is_update |= cGameMgr.Instance.UpdateInter(RPow, t);
        is_update |= cGameMgr.Instance.UpdateInter(GPow, t);
        is_update |= cGameMgr.Instance.UpdateInter(BPow, t);
        is_update |= cGameMgr.Instance.UpdateInter(FireAlpha, t);

        if (is_update) UpdateMat();


        if (bomb)
        {
            v.x = UnityEngine.Random.Range(-3f, 3f);
            v.y = UnityEngine.Random.Range(-3f, 3f);
            ShakeTree.localPosition = v;
        }
        else
        {
            if (OverSprite.fillAmount > 0.95f)
            {
                v.x = UnityEngine.Random.Range(-3f, 3f);
                v.y = UnityEngine.Random.Range(-3f, 3f);
            }
            else
            {
                v.x = 0f;
                v.y = 0f;
            }
            ShakeTree.localPosition = v;

        }
    }

    /// <summary>
    /// Set by the third and later overloads and cleared only by Init; while it is set, TrackBom
    /// does nothing and the shake runs on every UpdateUVFire.
    /// </summary>
    bool bomb = false;
    void TrackBom()
    {
        if (bomb) return;

        BombCnt++;
        // Speed loss per count rises from 0.1 to 0.15; only the cooling branch of CallUpdate
        // restores 0.1, when the gauge empties.
        DelSpeed = 0.001f + RB26Cnt * 0.15f;

        mTrainUI.mTrainSound.UV_Stop();

        ScriptLine line = null;
        // The script line depends on the overload count, then on the mode: story mode, battle mode
        // split by TrainNo 0 or any other, or any other mode.
        if (BombCnt == 1)
        {
            if (cGameMgr.Instance.IsStoryMode())
                line = cGameMgr.Instance.mComicMgr.SearchScriptLine(21007);
            else if (cGameMgr.Instance.IsBtlMode())
            {
                if (mTrainUI.mTrain.TrainNo == 0)
                {
                    line = cGameMgr.Instance.mComicMgr.SearchScriptLine(46036);
                }
                else
                {
                    line = cGameMgr.Instance.mComicMgr.SearchScriptLine(46037);
                }
            }
            else line = cGameMgr.Instance.mComicMgr.SearchScriptLine(21002);

            // The first overload starts a cooldown: the target colour goes to black, CoolLabel is
            // shown with its blink restarted, and FireAlpha is given 0 as its end value.
            IsCooling = true;
            col.r = 0f;
            col.g = 0f;
            col.b = 0f;
            SetRGBPow(col, 1f);
            CoolLabel.gameObject.SetActive(true);
            CoolAlpha.ReStart();
            FireAlpha.MathChangeEnd(cInter.eInter.eSub, 0f, 0.5f,false);
        }
        else if (BombCnt == 2)
        {
            if (cGameMgr.Instance.IsStoryMode())
                line = cGameMgr.Instance.mComicMgr.SearchScriptLine(21009);
            else if (cGameMgr.Instance.IsBtlMode())
            {
                if (mTrainUI.mTrain.TrainNo == 0)
                {
                    line = cGameMgr.Instance.mComicMgr.SearchScriptLine(46038);
                }
                else
                {
                    line = cGameMgr.Instance.mComicMgr.SearchScriptLine(46039);
                }
            }
            else
            line = cGameMgr.Instance.mComicMgr.SearchScriptLine(21004);
            col.r = 0f;
            col.g = 0f;
            col.b = 0f;
            SetRGBPow(col, 1f);
            IsCooling = true;
            CoolLabel.gameObject.SetActive(true);
            CoolAlpha.ReStart();
            FireAlpha.MathChangeEnd(cInter.eInter.eSub, 0f, 0.5f, false);
        }
        else
        {
            if (cGameMgr.Instance.IsStoryMode())
                line = cGameMgr.Instance.mComicMgr.SearchScriptLine(21011);
            else if (cGameMgr.Instance.IsBtlMode())
            {
                if (mTrainUI.mTrain.TrainNo == 0)
                {
                    line = cGameMgr.Instance.mComicMgr.SearchScriptLine(46040);
                }
                else
                {
                    line = cGameMgr.Instance.mComicMgr.SearchScriptLine(46041);
                }
            }
            else line = cGameMgr.Instance.mComicMgr.SearchScriptLine(21001);
            // From the third overload on, no cooldown starts and CoolLabel is hidden; bomb keeps
            // the shake running until Init.
            bomb = true;
            CoolLabel.gameObject.SetActive(false);
        }

        // A line that is already running is not restarted, so repeated overloads do not replay it.
        if (line != null && !line.IsStart)
        {
            line.StartScript();
        }


        UpdateMat();
        UpdateMatSC();
    }
}
