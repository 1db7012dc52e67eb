/*
 * Plays the caution screen that opens the game while opening train data loads in the background,
 * with a realtime-driven intro sequence. Show runs the steps in order: scale the panel in, play a
 * sound effect, start loading if needed, play the optional voice, wait for loading, then
 * optionally run CallWait. Update advances the scale and volume interpolators with unscaled time
 * and redraws the loading bar every frame. OnSkip only raises IsSkip, which CallWait polls and
 * answers by calling End.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Caution : ClassBase {

    // サウンド関連
    public AudioSource CautionCall;            // 注意喚起を流すAudioSource
    public AudioClip Bom;               //音声クリップ

    public UILabel CautionTitle;
    public UILabel CautionMain;
    public UILabel CautionSub;
    public UILabel CautionSub2;
    public UI2DSprite LoadingBar;

    public GameObject ScaleTree;

    public Opening mOpening;

    /// <summary>
    /// Drives CautionCall's volume; Update copies its value to the source while it is running.
    /// </summary>
    cInter Vol = new cInter();

    cInter Scale = new cInter();

    /// <summary>
    /// Realtime mark shared by Show and CallWait; CallWait measures its waits from the value Show
    /// leaves here.
    /// </summary>
    float r;

    /// <summary>
    /// Seconds to hold the screen, at least 3; it keeps its value between Show calls, so a call
    /// with no voice clip reuses the previous clip's length when that was 3 or more.
    /// </summary>
    float wait_time = 3;

    Vector3 v;

    public bool IsSkip = false;

    //-------------------------------------------
    //						一般メソッド	
    //-------------------------------------------
    // 初期化
    public void Awake()
    {
        CautionTitle.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 300);
        CautionMain.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 301);
        CautionSub.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 302);
        CautionSub2.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 303);
    }

    public IEnumerator Show(AudioClip caution_vo, bool is_all = true)
    {
        gameObject.SetActive(true);
        // ScaleTree stays hidden for one frame so it does not appear before the scale
        // interpolation is set up.
        ScaleTree.gameObject.SetActive(false);
        IsSkip = false;
        FadeIn(0, false);
        mOpening.mOPFade.NormFadeOut(0);
        yield return null;
        ScaleTree.gameObject.SetActive(true);
        // Update advances this interpolator and applies it through UpdateScale; the loop below
        // only waits until it reports stopped.
        Scale.Set(cInter.eInter.eFlat, 2, 1, 0.5f);
        UpdateScale();
        while (!Scale.IsStop())
        {
            yield return null;
        }
        SingletonMonoBehaviour<cGameMgr>.Instance.PlaySysSE(Bom);
        r = Time.realtimeSinceStartup;
        // Loading starts only when no train organisation array exists or it is empty, so a repeat
        // Show does not reload.
        if (null == SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg || 0 == SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length)
        {
            // 読み込みを開始する
            SingletonMonoBehaviour<cGameMgr>.Instance.LoadOPRail();
        }

        // 少し待って、処理を戻す
        while (Time.realtimeSinceStartup - r < 0.5f)
        {
            yield return null;
        }

        if (null != caution_vo)
        {
            Vol.Set(1);
            CautionCall.volume = Vol.Get();
            CautionCall.PlayOneShot(caution_vo);
            wait_time = caution_vo.length;
        }
        // Voice length sets the hold time but never below 3 seconds: a 2.2 s clip gives 3, a 5 s
        // clip gives 5.
        if (wait_time < 3)
        {
            wait_time = 3;
        }

        // The mark is reset before the loading wait, so loading time counts toward wait_time: a 5
        // s clip and 2 s of loading leave about 3 s for CallWait.
        r = Time.realtimeSinceStartup;
        // 読み込み完了するまで待機
        while (SingletonMonoBehaviour<cGameMgr>.Instance.WaitOP)
        {
            yield return null;
        }
        // Skip requests made while loading are discarded, so skipping only takes effect once
        // CallWait is polling.
        IsSkip = false;

        // With is_all false the caller must start CallWait itself, which relies on r and wait_time
        // set above.
        if (is_all)
        {
            yield return StartCoroutine(CallWait());
        }
    }
    public IEnumerator CallWait()
    {
        while (Time.realtimeSinceStartup - r < wait_time)
        {
            if (IsSkip)
            {
                // A skip during the hold fades the voice out over half a second instead of cutting
                // it off, then ends at once.
                Vol.Set(cInter.eInter.eFlat, 0, 0.5f);
                End();
                yield break;
            }
            yield return null;
        }
        // After the hold the screen fades to black and is held for one more second, during which a
        // skip still ends early.
        mOpening.mOPFade.NormFadeIn(1, Color.black);
        r = Time.realtimeSinceStartup;
        // 1秒後　遷移させる
        while ((Time.realtimeSinceStartup - r) < 1)
        {
            if (IsSkip)
            {
                End();
                yield break;
            }
            yield return null;
        }
    }


    private void UpdateScale()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.SetScale(ScaleTree.transform,Scale);
    }
    private void Update()
    {
        if (!Scale.IsStop())
        {
            Scale.UpDate(Time.unscaledDeltaTime);
            UpdateScale();
        }
        if (!Vol.IsStop())
        {
            Vol.UpDate(Time.unscaledDeltaTime);
            CautionCall.volume = Vol.Get();
        }

        if (null != SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain)
        {
            // Fill is trains created over trains selected: 3 of 6 created gives 0.5.
            LoadingBar.fillAmount = SingletonMonoBehaviour<cGameMgr>.Instance.CreatedOPTrainCnt / (float)SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length;
        }
        else
        {
            LoadingBar.fillAmount = 0;
        }
        // The bar hides itself once loading reaches full.
        LoadingBar.gameObject.SetActive(LoadingBar.fillAmount < 1);
    }

    public void OnSkip()
    {
        IsSkip = true;
    }

    /// <summary>
    /// Used both by skips and by callers; it fades out only if no fade is already running, and it
    /// sets IsSkip so a running CallWait also stops.
    /// </summary>
    public void End()
    {
        FadeIn(0, false);
        if (!mOpening.mOPFade.IsFade())
        {
            mOpening.mOPFade.NormFadeOut(0);
        }
        IsSkip = true;
        SingletonMonoBehaviour<cGameMgr>.Instance.StopSE();
    }
}
