/*
 * Plays a victory banner. Show resets every animated value, places Offset on the winning train's
 * side, and starts a coroutine that staggers the circle, the first text, the second text and the
 * shadow animations, then plays the particle effects. Update advances whichever cInters are
 * running by the manager's DeltaTime and pushes alpha, scale and fill to the sprites. Five seconds
 * after the effects start, one confirm press releases the script engine's wait.
 */
using System.Collections;
using UnityEngine;

public class WinUI : MonoBehaviour
{
    [Button("Init", "初期化")]
    public System.Int32 _init;

    [Button("Show", "表示")]
    public System.Int32 _show;

    public Transform Offset = null;

    public UI2DSprite Circle = null;
    public UI2DSprite Font0 = null;
    public UI2DSprite Font0_Shadow = null;
    public UI2DSprite Font1 = null;
    public UI2DSprite Font1_Shadow = null;

    private cInter CircleAlpha = new cInter();
    private cInter CircleScale = new cInter();
    private cInter CircleFill = new cInter();

    private cInter Font0Scale = new cInter();
    private cInter Font0Alpha = new cInter();

    private cInter Font1Scale = new cInter();
    private cInter Font1Alpha = new cInter();

    private cInter ShadowAlpha = new cInter();
    private cInter ShadowScale = new cInter();

    public ParticleSystem Effect = null;
    public ParticleSystem Kamifubuki = null;
    public ParticleSystem Shining = null;

    public float CircleTime = 0.5f;
    public float CircleWait = 0.25f;
    public float Font0Time = 0.5f;
    public float Font0Wait = 0.25f;
    public float Font1Time = 0.5f;
    public float ShadowTime = 0.3f;

    private bool IsBtn = false;
    private bool is_update = false;

    /// <summary>
    /// Puts every animated value at its start (scales 2, alphas 0, fill 1, shadow scale 1) and
    /// pushes them to the sprites, so nothing shows before the coroutine runs; clearing IsBtn
    /// ignores input until the end.
    /// </summary>
    void Init()
    {
        IsBtn = false;

        CircleAlpha.Set();
        CircleScale.Set(2f);
        CircleFill.Set(1f);
        Font0Scale.Set(2f);
        Font0Alpha.Set(0f);
        Font1Scale.Set(2f);
        Font1Alpha.Set(0f);
        ShadowAlpha.Set(0f);
        ShadowScale.Set(1f);
        UpdateCircle();
        UpdateFont();

    }
    public void Show()
    {
        Init();

        // Winner 0 sits at (-660, 215), and any other winner at (660, -215).
        if (cGameMgr.Instance.WinTrain == 0) cGameMgr.Instance.SetLocalPos(Offset, -660f, +215f, 0f);
        else cGameMgr.Instance.SetLocalPos(Offset,  660f, -215f, 0f);

        gameObject.SetActive(true);
        StartCoroutine(_Show());

    }

    /// <summary>
    /// Staggers the stages. With the defaults, the circle runs from 0 to 0.5, the first text starts
    /// at 0.25, and the second starts at 0.5 and ends near 1.0; shadows and particles then begin,
    /// and input opens about 5 later, near 6.0.
    /// </summary>
    IEnumerator _Show()
    {
        CircleAlpha.Set(cInter.eInter.eSub, 0f, 1f, CircleTime);
        CircleScale.Set(cInter.eInter.eAdd, 2f, 1f, CircleTime);
        CircleFill.Set(cInter.eInter.eAdd, 0f, 1f, CircleTime);
        yield return cGameMgr.Instance.WaitTime(CircleWait);

        Font0Alpha.Set(cInter.eInter.eSub, 0f, 1f, Font0Time);
        Font0Scale.Set(cInter.eInter.eAdd, 2f, 1f, Font0Time);
        yield return cGameMgr.Instance.WaitTime(Font0Wait);

        Font1Alpha.Set(cInter.eInter.eSub, 0f, 1f, Font1Time);
        Font1Scale.Set(cInter.eInter.eAdd, 2f, 1f, Font1Time);

        while (Font1Scale.IsStop() == false) yield return null;
        ShadowAlpha.Set(cInter.eInter.eSub, 0f, 1f, ShadowTime);
        // The shadow scale grows from 1 to 1.02 while it fades in.
        ShadowScale.Set(cInter.eInter.eSub, 1f, 1.02f, ShadowTime);

        Effect.Play();
        Kamifubuki.Play();
        Shining.Play();

        yield return cGameMgr.Instance.WaitTime(5f);
        IsBtn = true;
    }

    void UpdateCircle()
    {
        Circle.alpha = CircleAlpha.Get();
        cGameMgr.Instance.SetScale(Circle.transform, CircleScale);
        Circle.fillAmount = CircleFill.Get();
    }

    void UpdateFont()
    {
        Font0.alpha = Font0Alpha.Get();
        cGameMgr.Instance.SetScale(Font0.transform, Font0Scale);
        Font0_Shadow.alpha = ShadowAlpha.Get();
        cGameMgr.Instance.SetScale(Font0_Shadow.transform, ShadowScale);

        Font1.alpha = Font1Alpha.Get();
        cGameMgr.Instance.SetScale(Font1.transform, Font1Scale);
        Font1_Shadow.alpha = ShadowAlpha.Get();
        cGameMgr.Instance.SetScale(Font1_Shadow.transform, ShadowScale);

    }

    void Update()
    {
        // CircleScale and CircleFill share CircleTime with CircleAlpha, so its running state gates
        // all three.
        if (CircleAlpha.IsStop() == false)
        {
            CircleAlpha.UpDate(cGameMgr.Instance.DeltaTime);
            CircleScale.UpDate(cGameMgr.Instance.DeltaTime);
            CircleFill.UpDate(cGameMgr.Instance.DeltaTime);
            UpdateCircle();
        }

        // The sprites are rewritten only while at least one text or shadow cInter is still
        // running.
        is_update = false;
        if (Font0Alpha.IsStop() == false)
        {
            is_update = true;
            Font0Alpha.UpDate(cGameMgr.Instance.DeltaTime);
            Font0Scale.UpDate(cGameMgr.Instance.DeltaTime);
        }
        if (Font1Alpha.IsStop() == false)
        {
            is_update = true;
            Font1Alpha.UpDate(cGameMgr.Instance.DeltaTime);
            Font1Scale.UpDate(cGameMgr.Instance.DeltaTime);
        }
        if (ShadowAlpha.IsStop() == false)
        {
            is_update = true;
            ShadowAlpha.UpDate(cGameMgr.Instance.DeltaTime);
            ShadowScale.UpDate(cGameMgr.Instance.DeltaTime);
        }
        if (is_update) UpdateFont();

        if (IsBtn)
        {
            for (int i = 0; i < cGameMgr.Instance.HumanCnt; i++)
            {
                // The && binds first, so the test is a Speed key from any human player, or Enter
                // for player index 0 only.
                if (cGameMgr.Instance.GetKeyDown(i, KeyData.eKey.Speed) ||
                   "0" == i.ToString() && cGameMgr.Instance.mControll.KeyBord_Enter > 0)
                {
                    // IsBtn is cleared before returning, so only one press is taken and the script
                    // engine's wait is released once.
                    IsBtn = false;
                    cGameMgr.Instance.PlayUISelect();
                    cGameMgr.Instance.mComicMgr.mScriptEngine.InqWait = true;
                    return;
                }
            }
        }
    }
}
