/*
 * Loads a stage's script and event data and then runs the manager's per-frame and late-frame
 * updates. In play mode, LoadStage(string) opens the stage table and starts a coroutine chain:
 * swap the fade sprite, fade to opaque, then fill the comic manager from the table. Event lists
 * are filtered by game mode and by the selected trains before comic data is loaded and
 * LoadStageComp is called. Each frame, Update scales the unscaled delta by the interpolated game
 * speed into MgrUpdate, and UpdateTrainOrg splits it into fixed steps of 0.0166 s. LateUpdate
 * repeats the same stepping for train late updates and then drives the cameras. MgrUpdate, rate,
 * FramePer and MgrUpdate_FPS are shared fields that these steps overwrite as they go.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using static Define;

public partial class cGameMgr : SingletonMonoBehaviour<cGameMgr>
{
    /// <summary>
    /// Waits for the shared Loader to go idle, then loads one motor sound and runs LoadMoterComp
    /// once. The callback is cleared afterwards, so a caller must set it again before each load.
    /// </summary>
    private System.Collections.IEnumerator loadmoter(string file_name, string tbl_name, string clip_name, MoterSound moter)
    {
        // realtimeSinceStartup ignores Time.timeScale, so the 3 second timeout still holds while
        // game speed is slowed or zero.
        float waitStart = Time.realtimeSinceStartup;
        while (Loader.IsLoad)
        {
            if ((Time.realtimeSinceStartup - waitStart) >= 3.0f)
            {
                Debug.LogError("IsLoad Err!!");
                break;
            }
            yield return null;
        }
        
        // Reached both when the loader goes idle and when the timeout breaks the wait.
        Loader.LoadMoterSound(file_name, tbl_name, clip_name, moter);
        // One frame passes between the load call and the completion callback.
        yield return null;

        if (LoadMoterComp != null)
        {
            LoadMoterComp(file_name, moter);
        }
        LoadMoterComp = null;
    }

    /// <summary>
    /// The order matters: the fade sprite is replaced before the fade starts, and loading begins
    /// only once the fade has stopped, so the work happens behind the finished fade. _loadstage is
    /// started rather than awaited, so this coroutine ends as soon as loading begins.
    /// </summary>
    private System.Collections.IEnumerator LoadStage()
    {
        yield return StartCoroutine(LoadFadeImg());
        FadeOut(1.0f);
        while (!mFade.IsFadeStop())
        {
            yield return null;
        }
        StartCoroutine(_loadstage());
    }

    /// <summary>
    /// Only the first entry of FadeImageList is used; a null list leaves the current fade sprite in
    /// place.
    /// </summary>
    private System.Collections.IEnumerator LoadFadeImg()
    {
        if (mStageTblMgr.FadeImageList != null)
        {
            yield return ChangeFadeSprite(mStageTblMgr.FadeImageList[0].ab, mStageTblMgr.FadeImageList[0].res_name);
        }
    }

    /// <summary>
    /// Builds the comic manager's data for the current stage from mStageTblMgr and finishes by
    /// calling LoadStageComp(true).
    /// </summary>
    private System.Collections.IEnumerator _loadstage()
    {
        // Real-time start mark for the one-frame budget check further down.
        float time = Time.realtimeSinceStartup;
        yield return StartCoroutine(LoadStageBGM());
        CreateStationNameMgr();

        if (IsBtlMode())
            CreateWinUI();

        // Station, rain and dosan groups are each initialised and then filled from the matching
        // table list, in table order.
        mComicMgr.InitStationData();
        for (int i = 0; i < mStageTblMgr.StationDataList.Length; ++i)
        {
            mComicMgr.AddStationData(mStageTblMgr.StationDataList[i]);
        }

        mComicMgr.InitRainData();
        for (int i = 0; i < mStageTblMgr.RainDataList.Length; ++i)
        {
            mComicMgr.AddRainData(mStageTblMgr.RainDataList[i]);
        }

        mComicMgr.InitDosanData();
        for (int i = 0; i < mStageTblMgr.DosanList.Length; ++i)
        {
            mComicMgr.AddDosanData(mStageTblMgr.DosanList[i]);
        }

        mComicMgr.InitLoadComicData();
        mComicMgr.InitCPUData();

        // Reset before ChkSelTrain because that method returns early without touching the flags
        // when SelTrain is null or empty; without this, flags from the previous stage would carry
        // over.
        is_jr2000 = false;
        is_kq2100 = false;
        is_4050   = false;
        is_mu     = false;
        is_uv     = false;
        is_deki   = false;

        ChkSelTrain();

        // In free-run and battle modes only a few event types are queued: 3 and 5 in free run, 3
        // and 6 in battle. Base events are then added by LoadScriptData. CPU data is not added on
        // this path.
        if (IsFreeRunMode() || IsBtlMode())
        {
            for (int z = 0; z < mStageTblMgr.EventDataList.Length; ++z)
            {
                if (IsFreeRunMode())
                {
                    // フリーラン：スライド、キー入力
                    if (mStageTblMgr.EventDataList[z].event_type==3 || mStageTblMgr.EventDataList[z].event_type==5)
                    {
                        mComicMgr.AddLoadComicData(mStageTblMgr.EventDataList[z]);
                    }
                }
                else if (IsBtlMode())
                {
                    // コンテスト：スライド、CPU設定
                    if (mStageTblMgr.EventDataList[z].event_type == 3 || mStageTblMgr.EventDataList[z].event_type == 6)
                    {
                        mComicMgr.AddLoadComicData(mStageTblMgr.EventDataList[z]);
                    }
                }
            }
            LoadScriptData();
        }
        else
        {
            // Story and other modes queue every table event the script engine does not already
            // hold. Base events are skipped for the opening and museum, and CPU entries are always
            // added.
            for (int i = 0; i < mStageTblMgr.EventDataList.Length; ++i)
            {
                if (mComicMgr.mScriptEngine.SearchEventData(mStageTblMgr.EventDataList[i].event_no)==null)
                {
                    mComicMgr.AddLoadComicData(mStageTblMgr.EventDataList[i]);
                }
            }

            if (IsOP==false && IsMusiumMode()==false)
            {
                LoadScriptData();
            }
            for (int i = 0; i < mStageTblMgr.CpuDataList.Length; ++i)
            {
                mComicMgr.AddCPUData(mStageTblMgr.CpuDataList[i]);
            }
        }

        // If this frame has already spent more than about one 60 fps frame (16 ms) of real time,
        // yield once before the heavy comic loading starts.
        if (Time.realtimeSinceStartup - time>0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        // Comic data is loaded, then started, then one more frame passes before completion is
        // reported. LoadStageComp is not cleared here.
        yield return StartCoroutine(mComicMgr._LoadComicData());
        yield return StartCoroutine(mComicMgr._LoadStart());
        yield return null;

        if (LoadStageComp!=null)
        {
            LoadStageComp(true);
        }
    }

    /// <summary>
    /// Relies on the is_* flags set by ChkSelTrain, so it must run after it, as _loadstage does. A
    /// TrackBom instance is created under this transform only once, stays inactive, and only when
    /// is_uv is set.
    /// </summary>
    void LoadScriptData()
    {
        if (is_uv && mTrackBomPrefab==null)
        {
            mTrackBomPrefab = CreateObject("Prefab/Particle/TrackBom", transform).GetComponent<TrackBom>();
            mTrackBomPrefab.gameObject.SetActive(false);
        }
        for (int z = 0; z < mBaseLoadComic.Count; ++z)
        {
            // Base event numbers already known to the script engine are skipped. The rest are
            // queued only if IsUseEvent accepts them, as an event_data with just event_no filled
            // in.
            if(mComicMgr.mScriptEngine.SearchEventData(mBaseLoadComic[z])==null)
            {
                if (IsUseEvent(mBaseLoadComic[z]))
                {
                    event_data ev = new event_data();
                    ev.event_no = mBaseLoadComic[z];
                    mComicMgr.AddLoadComicData(ev);
                }
            }
        }
    }

    // 使用する列車のフラグをON
    void ChkSelTrain()
    {
        // Each flag becomes true if its train is in slot 0 or 1; is_deki also checks slot 2, and
        // is_kq2100 accepts either KQ2199 or KQ21XX. Example: SelTrain = {JR2000, Deki} gives
        // is_jr2000 true from slot 0, is_deki true from slot 1, and all other flags false.
        if (SelTrain == null || SelTrain.Length == 0)
            return;

        is_uv = SelTrain[0] == eOrg.Arban21000R;
        if (SelTrain.Length>1 && !is_uv)
        {
            is_uv = SelTrain[1] == eOrg.Arban21000R;
        }
        is_jr2000 = SelTrain[0] == eOrg.JR2000;
        if (SelTrain.Length > 1 && !is_jr2000)
        {
            is_jr2000 = SelTrain[1] == eOrg.JR2000;
        }
        is_4050 = SelTrain[0] == eOrg.H4050;
        if (SelTrain.Length > 1 && !is_4050)
        {
            is_4050 = SelTrain[1] == eOrg.H4050;
        }
        is_mu = SelTrain[0] == eOrg.Mu2000;
        if (SelTrain.Length > 1 && !is_mu)
        {
            is_mu = SelTrain[1] == eOrg.Mu2000;
        }
        is_kq2100 = SelTrain[0] == eOrg.KQ2199;
        if (is_kq2100 == false)
            is_kq2100 = SelTrain[0] == eOrg.KQ21XX;
        if (SelTrain.Length > 1 && !is_kq2100)
        {
            is_kq2100 = SelTrain[1] == eOrg.KQ2199;
            if (is_kq2100 == false)
                is_kq2100 = SelTrain[1] == eOrg.KQ21XX;
        }
        is_deki = SelTrain[0] == eOrg.Deki;
        if(!is_deki && SelTrain.Length>1)
        {
            is_deki = SelTrain[1] == eOrg.Deki;
        }
        if(!is_deki && SelTrain.Length>2)
        {
            is_deki = SelTrain[2] == eOrg.Deki;
        }
    }

    //指定されたイベントを使用するか
    bool IsUseEvent(int event_no)
    {
        // The four numbers here are accepted whatever trains are selected, while 2993 and 2994 are
        // accepted only in battle mode. Any other number is accepted only if a selected train's
        // range contains it. Example: 46035 with is_uv set falls in 46030–46041 and returns true;
        // without that train it returns false.
        if (event_no == 2900 || event_no == 2990 || event_no == 2991 || event_no == 2992)
            return true;

        if (event_no == 2993 || event_no == 2994)
        {
            return IsBtlMode();
        }

        if (is_jr2000 && (IsJR2000Event(event_no)))
            return true;
        if (is_kq2100 && IsKQEvent(event_no))
            return true;
        if (is_4050 && Is4050Event(event_no))
            return true;
        if (is_mu && IsMuEvent(event_no))
            return true;
        if (is_uv && IsUVEvent(event_no))
            return true;
        if (is_deki && IsDekiEvent(event_no))
            return true;

        return false;
    }
    
    /// <summary>
    /// Ranges in this and the following train checks are inclusive at both ends.
    /// </summary>
    private bool IsDekiEvent(int event_no)
    {
        if (event_no >= 37000 && event_no <= 37023) return true;
        if (event_no >= 46060 && event_no <= 46075) return true;
        return false;
    }

    private bool Is4050Event(int event_no)
    {
        if (event_no >= 36996 && event_no <= 36999) return true;
        if (event_no >= 46010 && event_no <= 46013) return true;

        return false;
    }

    private bool IsMuEvent(int event_no)
    {
        if (event_no >= 36993 && event_no <= 36995) return true;
        if (event_no >= 46015 && event_no <= 46017) return true;

        return false;
    }

    private bool IsJR2000Event(int event_no)
    {
        // Only the single number 3997 plus the two-number range 46020–46021 match.
        if (event_no == 3997) return true;
        if( event_no >= 46020 && event_no <= 46021) return true;

        return false;
    }

    private bool IsUVEvent(int event_no)
    {
        if (event_no >= 21000 && event_no <= 21011) return true;
        if (event_no >= 46030 && event_no <= 46041) return true;
        return false;
    }

    private bool IsKQEvent(int event_no)
    {
        if (event_no >= 21990 && event_no <= 21993) return true;
        if (event_no >= 46050 && event_no <= 46053) return true;

        return false;
    }

    /// <summary>
    /// If Open fails, only LoadStageComp(false) runs. In play mode the callback here fires with
    /// true right after the coroutine starts, before loading finishes, and _loadstage fires it
    /// again with true when done.
    /// </summary>
    public void LoadStage(string t)
    {
        bool sts = mStageTblMgr.Open(t);
        if (sts == true)
        {
            if (Application.isPlaying)
            {
                StartCoroutine(LoadStage());
            } else
            {
                // Outside play mode the load is synchronous: the story is set, every table event
                // is queued unfiltered, the FVT lists are cleared and LoadStart_FromEditer starts
                // the script.
                SetStory(MenuModeSelect._MenuMode.eStory, mStageTblMgr.Story);
                mComicMgr.InitLoadComicData();

                for (int i = 0; i < mStageTblMgr.EventDataList.Length; ++i)
                {
                    mComicMgr.AddLoadComicData(mStageTblMgr.EventDataList[i]);
                }
                mComicMgr.FVTList.Clear();
                mComicMgr.MsgIndexFVTList.Clear();
                mComicMgr.LoadStart_FromEditer();
            }
        }

        if (LoadStageComp != null)
        {
            LoadStageComp(sts);
        }
    }

    public void SetLang(int lang)
    {
        Langage = lang;
    }

    public void SetHuriganaLang(int lang)
    {
        Hurigana_Lang = lang; // 0が日本語
    }

    public bool IsHuriganaJP()
    {
        return Hurigana_Lang == 0;
    }

    /// <summary>
    /// A value of 1 turns Unity's vSync off and caps the frame rate at 60 through targetFrameRate,
    /// and IsVSync records this choice. Any other value enables vSync on every vblank and returns
    /// targetFrameRate to the platform default (-1).
    /// </summary>
    public void SetFrameRate(int sync)
    {
        if (sync == 1)
        {
            IsVSync = true;
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 60;
        }
        else
        {
            IsVSync = false;
            QualitySettings.vSyncCount = 1;
            Application.targetFrameRate = -1;
        }
    }

    /// <summary>
    /// Only ever lengthens the remaining block time. Example: with 0.5 s left, a call with 0.2
    /// leaves 0.5.
    /// </summary>
    public void SetUIBlockTime(float t = 0.2f)
    {
        if (UIBlockTime < t)
            UIBlockTime = t;
    }

    /// <summary>
    /// Only one callback may be pending; a second call while one waits is logged and dropped. The
    /// callback runs from UpdateMgr when UIBlockTime reaches zero, which may be later than t if a
    /// longer block was already running.
    /// </summary>
    public void UIBlockedCall(float t, Action cb)
    {
        if (BlockedCB != null)
        {
            Debug.LogError("BlockedCB!!");
            return;
        }
        SetUIBlockTime(t);
        BlockedCB = cb;
    }

    /// <summary>
    /// Caps the ratio at 1, with no lower bound.
    /// </summary>
    void SetFramePer(float p)
    {
        FramePer = p;
        if (FramePer > 1f)
            FramePer = 1f;
    }

    public float GameSpeed()
    {
        return MgrUpdatePer.Get();
    }

    /// <summary>
    /// A positive true_time starts a countdown in UpdateMgr that calls ChangeSpeed(1, 0.5, -1) when
    /// it expires, easing back to normal speed. The -1 stops any further countdown. timeScale takes
    /// the current interpolated value and keeps following it as UpdateMgr advances MgrUpdatePer.
    /// </summary>
    public void ChangeSpeed(float to, float frame, float true_time)
    {
        PerTime = true_time;
        MgrUpdatePer.Set(cInter.eInter.eFlat, to, frame);
        Time.timeScale = (float)MgrUpdatePer.Get();
    }

    /// <summary>
    /// Train number 0 uses the first-player slot, and any other number uses the 2P slot. The
    /// matching screen index is passed to ChkTransamEffect when the fly cam starts.
    /// </summary>
    public void SetFryCam(TrainBody p, float t)
    {
        int index = 0;
        if (p.mParentOrg.TrainNo == 0)
        {
            ClashTrainBody = p;
            FlyCamTime = t;
        }
        else
        {
            ClashTrainBody2P = p;
            FlyCamTime2P = t;
            index = 1;
        }

        mSceneMgr.ChkTransamEffect(index);
    }

    public bool IsUpdateFryCam(int train_no)
    {
        // Only train numbers 0 and 1 can report an active fly cam.
        return (train_no == 0 && FlyCamTime > 0f) || (train_no == 1 && FlyCamTime2P > 0f);
    }

    /// <summary>
    /// ChkTransamEffect is called again the one time the timer crosses zero. Any train_no other
    /// than 0 counts down the 2P timer.
    /// </summary>
    void UpdateFryCam(int train_no, float t)
    {
        if(train_no==0)
        {
            if (FlyCamTime > 0f)
            {
                FlyCamTime -= t;
                if (FlyCamTime <= 0f)
                {
                    mSceneMgr.ChkTransamEffect(0);
                }
            }
        } else
        {
            if (FlyCamTime2P > 0f)
            {
                FlyCamTime2P -= t;
                if (FlyCamTime2P <= 0f)
                {
                    mSceneMgr.ChkTransamEffect(1);
                }
            }
        }
    }

    TrainBody pClashTrain(int index)
    {
        // Any index other than 0 returns the 2P body.
        if (index == 0)
            return ClashTrainBody;

        return ClashTrainBody2P;
    }

    public bool IsScCam()
    {
		// True while a fly cam runs on either screen or a script camera runs on screen 0; the
		// screen 1 script camera counts only in battle mode.
		return (mComicMgr != null && mComicMgr.mScriptEngine.IsScriptCam (0)) || IsUpdateFryCam(0) || IsUpdateFryCam(1) || (IsBtlMode() && mComicMgr != null && mComicMgr.mScriptEngine.IsScriptCam (1));
    }

    /***** MAIN *****/
    void Update()
    {
        // Exceptions are logged instead of rethrown, so a failure in one frame does not stop later
        // frames from updating.
        try
        {
            UpdateMgr();
        }
        catch(Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    void UpdateMgr()
    {
        // A pending rail reset, marked by a non-negative ResetRailNo, is handled before anything
        // else this frame.
        if (ResetRailNo >= 0)
        {
            ResetRailMgrPos(-1);
        }

        // ---Managerの処理更新---
        DeltaTime = Time.unscaledDeltaTime;
        // With frame looping on, one long frame is capped at 0.5 s, which limits UpdateTrainOrg to
        // about 31 fixed steps (0.5 / 0.0166).
        if (Option_FrameLoop && DeltaTime > 0.5f)
        {
            DeltaTime = 0.5f;
        }
        MgrUpdate = DeltaTime;

        if (mLiveSplit != null)
        {
            mLiveSplit.UpdateTime();
        }

        // Example: at 30 fps MgrUpdate is about 0.0333, giving about 0.5; at 120 fps the ratio of
        // about 2 is clamped to 1.
        SetFramePer(0.0166f / MgrUpdate);

        //Wait UpDate
        if (UIBlockTime > 0)
        {
            // The block timer counts in unscaled time, so game speed does not stretch it.
            UIBlockTime -= MgrUpdate;
            if (UIBlockTime <= 0f)
            {
                if (BlockedCB != null)
                {
                    BlockedCB();
                    BlockedCB = null;
                }
            }
        }
        if (PerTime > 0f)
        {
            // The speed-restore countdown also runs on unscaled time.
            PerTime -= MgrUpdate;
            if (PerTime <= 0f)
            {
                ChangeSpeed(1f, 0.5f, -1f);
            }
        }

        if (IsOP && mRailMgr.mRailBlockMgr != null)
        {
            // During the opening, rail block positions advance with the unscaled delta.
            mRailMgr.mRailBlockMgr.UpdateBlockPos(DeltaTime);
        }

        if (mSceneMgr != null)
        {
            mSceneMgr.SceneMgrUpdate(MgrUpdate);
        }
        UpdateMasterVol(false);

        if (AppEnd == false && mControll != null)
        {
            mControll.UpdateAxis();
            mControll.ControllUpdate(MgrUpdate);
        }

        // ポーズ画面の表示
        if (IsOP == false && no_pause == false && mPauseUI != null && mControll.KeyBord_Escape > 0 && mPauseUI.gameObject.activeSelf == false)
        {
            // Requires no open pause screen, an Escape press and pausing to be allowed outside the
            // opening.
            OpenPause();
        }

        //ポーズ中
        if (mPauseUI != null && mPauseUI.gameObject.activeSelf)
        {
            // While paused, timeScale is forced to 1 and only the train UI and fire animation
            // advance. The speed interpolation is frozen and MgrUpdate stays unscaled.
            Time.timeScale = 1.0f;
            UpdateTrainUI(0);
            // 炎のみ
            m_Fire_UV.UpDate(DeltaTime);
            FireOffset.y = -m_Fire_UV.Get();
        }
        // 記録情報表示中
        else if (pTrainUI(0) != null && pTrainUI(0).RecordUITree.activeSelf)
        {
            // The record display is handled the same way as the pause screen.
            Time.timeScale = 1.0f;
            UpdateTrainUI(0);
            // 炎のみ
            m_Fire_UV.UpDate(DeltaTime);
            FireOffset.y = -m_Fire_UV.Get();
        }
        else
        {
            // MgrUpdate becomes game-scaled time. Example: speed 0.5 at 60 fps gives 0.0166 × 0.5
            // = 0.0083 and MgrUpdate_FPS 0.5.
            if (!MgrUpdatePer.IsStop())
            {
                MgrUpdatePer.UpDate(MgrUpdate);
                Time.timeScale = MgrUpdatePer.Get();
            }
            MgrUpdate *= MgrUpdatePer.Get();
            MgrUpdate_FPS = MgrUpdate*60F;

            if (IsUpdateFryCam(0))
            {
                UpdateFryCam(0, MgrUpdate);
            }
            if (IsUpdateFryCam(1))
            {
                UpdateFryCam(1, MgrUpdate);
            }

            // ---Effectsの処理更新---
            if (MgrUpdate < 0.002f)
                m_Fire_UV.UpDate(0.002f);
            else
                m_Fire_UV.UpDate(MgrUpdate);
            // The fire animation above advances by at least 0.002 s per frame, so it keeps moving
            // when game speed is near zero. FireOffset.y takes its negated value.
            FireOffset.y = -m_Fire_UV.Get();

            // ステージBGMの録音チェック
            ChkStageBGMRec();

            // ---BGMの処理更新---
            if (!BGMVol.IsStop())
            {
                // Volume fades use the unscaled delta, so they keep real-time pace under slow
                // motion.
                BGMVol.UpDate(DeltaTime);
            }
            if (!SEVol.IsStop())
            {
                SEVol.UpDate(DeltaTime);
            }
            if (!Humikiri_Vol.IsStop())
            {
                Humikiri_Vol.UpDate(DeltaTime);
            }

            // Combined sound volume is the product of the BGM, SE, master SE and battle SE
            // factors; the crossing volume then scales SoundVol() by its own fade.
            sound_vol = GetBGMVol() * GetSEVol() * MasterSEVol.Get() * BtlSEVol;
            humikiri_vol = SoundVol() * Humikiri_Vol.Get();

            if (!RainVol.IsStop())
            {
                RainVol.UpDate(DeltaTime);
            }

            UpdateFog();

            // Effect Camera
            mSceneMgr.UpdateEffectCam(DeltaTime);

            // ---TrainOrgの更新---
            if (MgrUpdate > 0)
            {
                // Skipped when game speed is zero, which freezes trains and the rail block check.
                UpdateTrainOrg();
                if (mRailMgr != null && mRailMgr.mRailBlockMgr != null)
                {
                    mRailMgr.mRailBlockMgr.Chk();
                }
            }

            if(mStaffRoll==null && pTrainUI(0) != null)
            {
                // Flag 2 selects the full train sound and UI update, and otherwise only the train
                // icon updates. Nothing here runs during the staff roll.
                if (FlgChk(2u))
                {
                    UpdateTrainSound(MgrUpdate);
                    UpdateTrainUI(MgrUpdate);
                } else
                {
                    UpdateTrainIcon(MgrUpdate);
                }
            }
        }

        // Runs in every branch, including pause, with the possibly scaled MgrUpdate.
        UpdateFog(MgrUpdate);
        // Fades use unscaled time, so they finish even while paused or slowed.
        mFade.FadeUpdate(DeltaTime);
        if (mInfoMsgMgr != null)
        {
            mInfoMsgMgr.UpdateMsg(DeltaTime);
        }
        if (FrontCamChk)
        {
            // The front camera renders only while a fade, an info message or the pause screen
            // needs it.
            mFade.mCamera.enabled = mFade.IsCam() || mInfoMsgMgr.IsCam() || (mPauseUI != null && mPauseUI.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Each screen's blind-fog interpolation advances on unscaled time. Its value is pushed to that
    /// screen's blind camera only when one exists, but the interpolation keeps advancing either
    /// way.
    /// </summary>
    void UpdateFog()
    {
        if (!BlindFogDensityInter.IsStop())
        {
            BlindFogDensityInter.UpDate(DeltaTime);

            if (mSceneMgr.GetSceneCamList(0).mBlindCamera != null)
            {
                mSceneMgr.GetSceneCamList(0).mBlindCamera.BlindFogDensity = BlindFogDensityInter.Get();
            }
        }
        if (!BlindFogDensityInter2P.IsStop())
        {
            BlindFogDensityInter2P.UpDate(DeltaTime);
            if (mSceneMgr.GetSceneCamList(1).mBlindCamera != null)
            {
                mSceneMgr.GetSceneCamList(1).mBlindCamera.BlindFogDensity = BlindFogDensityInter2P.Get();
            }
        }
    }

    /// <summary>
    /// Splits MgrUpdate into fixed 0.0166 s steps when Option_FrameLoop is on. Example: MgrUpdate
    /// 0.04 gives steps of 0.0166, 0.0166 and 0.0068, with RateCnt 0, 1 and 2. Without frame
    /// looping there is one step of the full MgrUpdate. The 9999 bound only caps the loop.
    /// </summary>
    void UpdateTrainOrg()
    {
        RateCnt = 0;
        rate = MgrUpdate;
        //Update
        if (mTrainOrg != null && TrainUpdate)
        {
            for (int i = 0; i < mTrainOrg.Length; i++)
            {
                if (mTrainOrg[i] != null)
                {
                    // FrameStart runs once per frame, before any step.
                    mTrainOrg[i].FrameStart();
                }
            }
        }

        for (int cnt = 0; cnt < 9999; ++cnt)
        {
            // フレームのばらつきを抑える為に固定更新
            if (Option_FrameLoop)
            {
                if (rate > 0.0166f)
                {
                    now_rate = 0.0166f;
                } else
                {
                    now_rate = rate;
                }
            }
            else
            {
                now_rate = rate;
            }

            MgrUpdate_FPS = now_rate * 60f;
            // Per step, FramePer is the step's share of a 60 fps frame, so a short final step of
            // 0.0068 gives about 0.41.
            SetFramePer(now_rate / 0.0166f);

            // コントローラーの同期更新
            if (mControll != null)
            {
                mControll.Update_Sync(now_rate);
            }
            // スクリプトの同期更新
            if (mComicMgr != null)
            {
                mComicMgr.UpdateScript(now_rate);
            }

            if (mMsgWnd != null)
            {
                // Dividing by game speed turns scaled time back into real time, so text windows
                // keep their pace. Example: speed 0.5 with a step of 0.0083 gives 0.0166.
                mMsgWnd.Sync(now_rate / GameSpeed());
            }
            if (IsBtlMode() && mMsgWnd2P != null)
            {
                mMsgWnd2P.Sync(now_rate / GameSpeed());
            }
            if (FVTMgr != null)
            {
                FVTMgr.UpdateFVT(now_rate / GameSpeed()); //文字ウィンドウ
            }
            
            // TrainORGの同期更新
            if (mTrainOrg != null && TrainUpdate)
            {
                for (int i = 0; i < mTrainOrg.Length; i++)
                {
                    if (mTrainOrg[i] != null)
                    {
                        mTrainOrg[i].StartUpdate(now_rate);

                        // Speed is saved only during the first step of each frame.
                        if (RateCnt == 0)
                            mTrainOrg[i].SpeedSave();
                    }
                }
            }

            if (Option_FrameLoop == false)
            {
                break;
            }

            // rate always drops by a full 0.0166 even when the step was shorter, which is what
            // ends the loop after the remainder step.
            rate -= 0.0166f;
            if (rate <= 0)
                break;

            RateCnt += 1;
        }

        // Frame-wide values are restored after stepping, before the one unstepped body update with
        // the full MgrUpdate.
        MgrUpdate_FPS = MgrUpdate * 60f;
        SetFramePer(MgrUpdate / 0.0166f);

        if (mTrainOrg != null && TrainUpdate)
        {
            for (int i = 0; i < mTrainOrg.Length; i++)
            {
                if (mTrainOrg[i] != null)
                {
                    // 固定更新以外の更新
                    mTrainOrg[i].BodyUpdate_NoSync(MgrUpdate);
                }
            }
        }
    }

    // Update Last
    void LateUpdate()
    {
        try
        {
            // Same logging wrapper as Update, for the late-frame work.
            LateUpdateMgr();
        }
        catch( Exception e )
        {
            Debug.LogError( e.ToString() );
        }
    }

    void LateUpdateMgr()
    {
        ///***** MAIN *****/
        // ---OTの処理更新---
        mVirtualSound.VirtualSoundUpdate();

        // Virtual sound updates every frame. In menu scenes trains and effects update without
        // cameras. During the staff roll nothing else runs. Otherwise trains, cameras and effects
        // update only while no pause screen is shown, with screen 1's camera added in two-screen
        // mode.
        if (mMenuSceneMgr != null)
        {
            UpdateOrg();
            UpdateEffect();
        } 
        else if(mStaffRoll != null)
        {
            return;
        }
        else if (mPauseUI == null || (mPauseUI != null && mPauseUI.gameObject.activeSelf == false))
        {
            UpdateOrg();
            UpdateCam(0);
            if(Is2Screen)
                UpdateCam(1);
            UpdateEffect();
        }
    }

    void UpdateCam(int screen_no)
    {
        // Camera priority is fly cam, then script camera, then the normal train camera.
        if (IsUpdateFryCam(screen_no))
        {
            UpdateFlyCam(screen_no);
        }
        else if (mComicMgr != null && mComicMgr.mScriptEngine.IsScriptCam(screen_no))
        {
            mComicMgr.UpdateScriptCam(screen_no, MgrUpdate);
            UpdateScriptCam(screen_no);
        }
        else
        {
            UpdateTrainCam(screen_no);
        }
    }

    ///***** TrainOrg *****/
    void UpdateOrg()
    {
        //LateUpdate
        if (mTrainOrg != null && TrainUpdate)
        {
            // Mirrors UpdateTrainOrg's stepping for the late pass, but here every train runs each
            // step before the next step begins.
            rate = MgrUpdate;
            for (int cnt = 0; cnt < 9999; ++cnt)
            {
                for (int i = 0; i < mTrainOrg.Length; i++)
                {
                    if (mTrainOrg[i] != null)
                    {
                        // 固定更新
                        if (Option_FrameLoop)
                        {
                            if (rate > 0.0166f)
                            {
                                MgrUpdate_FPS = 0.996f;
                                SetFramePer(1f);
                                mTrainOrg[i].LateUpdateProc_Sync(0.0166f);
                            } else
                            {
                                MgrUpdate_FPS = rate * 60f;
                                SetFramePer(rate / 0.0166f);
                                mTrainOrg[i].LateUpdateProc_Sync(rate);
                            }
                        }
                        else
                        {
                            MgrUpdate_FPS = rate * 60f;
                            // Assigned directly rather than through SetFramePer, so this value is
                            // not clamped to 1.
                            FramePer = rate / 0.0166f;
                            mTrainOrg[i].LateUpdateProc_Sync(rate);
                        }
                    }
                }

                if (Option_FrameLoop == false)
                {
                    break;
                }

                rate -= 0.0166f;
                if (rate <= 0f)
                    break;
            }

            // 固定更新以外
            MgrUpdate_FPS = MgrUpdate * 60f;
            // After stepping, each train gets one unstepped late update with the full MgrUpdate.
            SetFramePer(0.0166f / MgrUpdate);
            for (int i = 0; i < mTrainOrg.Length; i++)
            {
                if (mTrainOrg[i] != null)
                {
                    mTrainOrg[i].LateUpdateProc(MgrUpdate);
                }
            }

            if (mTrainOrg != null && mTrainOrg.Length != 0)
            {
                // Rain follows the first train on screen 0, and the second train on screen 1 only
                // in battle mode with at least two trains.
                mSceneMgr.UpdateRain(0, mTrainOrg[0]);
                if (IsBtlMode() && mTrainOrg.Length > 1)
                {
                    mSceneMgr.UpdateRain(1, mTrainOrg[1]);
                }
            }
        }
    }

    void UpdateEffect()
    {
        // ---lightTexの描く更新---
        UpdateLightTex();

        // ---夜景演出の更新---
        UpdateYakei();
    }

    //フェードイン用
    public void FadeIn(Color col, cInter.eInter inter, float t)
    {
        // Colour and interpolation type are ignored; only the target alpha of 0 and duration t are
        // used.
        SetFadeAlpha(0f, t);
    }

    //フェードイン用
    public void FadeIn(float t)
    {
        SetFadeAlpha(0f, t);
    }

    //フェードアウト用
    public void FadeOut(Color col, cInter.eInter inter, float t)
    {
        // Colour and interpolation type are ignored here as well; the fade goes to alpha 1 over t.
        SetFadeAlpha(1f, t);
    }

    //フェードアウト用
    public void FadeOut(float t)
    {
        SetFadeAlpha(1f, t);
    }

    //フェードアウト用 (1秒)
    public void FadeOut()
    {
        FadeOut(1.0f);
    }

    void SetFadeAlpha(float alpha, float t)
    {
        // Every fade reseeds Unity's random generator from the current millisecond, so the seed is
        // always between 0 and 999.
        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond); // 乱数初期化
        // A flat interpolation toward alpha over t seconds, applied at once so the current frame
        // already reflects the new target.
        mFade.FadeAlpha.Set(cInter.eInter.eFlat, alpha, t);
        mFade.UpdateFadeAlpha();
    }

    //シーン遷移
    public void LoadScene(string scene)
    {
        StartCoroutine(LoadSceneAsync(scene));
    }

    //指定されたシーン名へ非同期遷移
    IEnumerator LoadSceneAsync(string scene)
    {
        // The operation is kept in the Async field. A coroutine that yields an AsyncOperation
        // resumes once that operation is done.
        Async = SceneManager.LoadSceneAsync(scene);
        yield return Async;

        if (Async != null)
        {
            Async.allowSceneActivation = true;
            //シーンが完全にロードされるまで待つ
            while (!Async.isDone)
            {
                yield return null;
            }
        }
    }

    public void AddFlashObject(FlashObject obj)
    {
        // Does nothing outside play mode; otherwise registers with screen 0's light camera.
        if (Application.isPlaying == false)
            return;
        mSceneMgr.GetSceneCamList(0).mLightCamera.AddFlashObject(obj);
    }

    public void AddFlashCanvas(FlashObject obj)
    {
        // A null object is logged and ignored. Otherwise the object and each FlashList entry bind
        // to screen 0's light camera, and FlashList2P entries bind to screen 1's only in battle
        // mode.
        if (obj == null)
        {
            Debug.LogError("AddFlashCanvas Null!!");
            return;
        }

        obj.SetUp(mSceneMgr.GetSceneCamList(0).mLightCamera);
        for (int i = 0; i < obj.FlashList.Length; ++i)
        {
            obj.FlashList[i].SetUp(mSceneMgr.GetSceneCamList(0).mLightCamera);
        }
        if (IsBtlMode() && obj.FlashList2P != null)
        {
            for (int i = 0; i < obj.FlashList2P.Length; ++i)
            {
                obj.FlashList2P[i].SetUp(mSceneMgr.GetSceneCamList(1).mLightCamera);
            }
        }
    }

    // Flash情報の更新
    public void SearchFlashObject()
    {
        // Flash objects come from every rail and then every ambient object. Null entries are
        // logged but still added to the list and skipped later. With light effects enabled each
        // object is registered as both flash object and canvas; otherwise every non-null one is
        // deactivated.
        List<FlashObject> flash_obj = new List<FlashObject>();

        for (int i = 0; i < mRailMgr.RailList.Count; ++i)
        {
            if(mRailMgr.RailList[i].mFlashObject!=null && mRailMgr.RailList[i].mFlashObject.Length>0)
            {
                for (int j = 0; j < mRailMgr.RailList[i].mFlashObject.Length; ++j)
                {
                    if (mRailMgr.RailList[i].mFlashObject[j]==null)
                    {
                        Debug.LogError(mRailMgr.RailList[i].name + " flash null!! " + j);
                    }
                }

                flash_obj.AddRange(mRailMgr.RailList[i].mFlashObject);
            }
        }
        for (int i = 0; i < mAmbMgr.AmbList.Count; ++i)
        {
            if(mAmbMgr.AmbList[i].mFlashObject!=null && mAmbMgr.AmbList[i].mFlashObject.Length>0)
            {
                for (int j = 0; j < mAmbMgr.AmbList[i].mFlashObject.Length; ++j)
                {
                    if (mAmbMgr.AmbList[i].mFlashObject[j] == null)
                    {
                        Debug.LogError(mAmbMgr.AmbList[i].name + " flash null!! " + j);
                    }
                }

                flash_obj.AddRange(mAmbMgr.AmbList[i].mFlashObject);
            }
        }

        if (mSaveData.IsLightEffect())
        {
            for (int i=0; i< flash_obj.Count; ++i)
            {
                if(flash_obj[i] == null)
                {
                    Debug.LogError("FlashObj Null!! " + i);
                    continue;
                }
                AddFlashObject(flash_obj[i]);
                AddFlashCanvas(flash_obj[i]);
            }
        }
        else
        {
            for (int i = 0; i < flash_obj.Count; ++i)
            {
                if (flash_obj[i] != null)
                    flash_obj[i].gameObject.SetActive(false);
            }
        }
    }

    //列車情報の再更新
    public void ResetTrainOrg()
    {
        // Replaces the train list with the battle train set from mDataMgr; CreateTrainOrg must run
        // afterwards to set it up.
        mTrainOrg = mDataMgr.GetBtlTrainOrg();
    }

    //列車情報の生成
    public void CreateTrainOrg()
    {
        AudioListener.volume = 1; //復活

        // Nothing is set up when there are no trains, although the listener volume has already
        // been restored.
        if (mTrainOrg == null || mTrainOrg.Length == 0)
        {
            Debug.LogError("No TrainOrg");
            return;
        }

        // Colours are applied by index while SelTrainColor has entries. Example: two trains and
        // one colour means only train 0 is recoloured.
        for (int i = 0; i < mTrainOrg.Length; ++i)
        {
            mTrainOrg[i].IsBlockCheker = false;
            mTrainOrg[i].SetUpTrackSound();

            if (SelTrainColor  != null && i< SelTrainColor.Length)
            {
                mTrainOrg[i].SetBodyColor(SelTrainColor[i]);
            }
        }
        // Block checking is cleared on every train and then enabled only on train 0, plus train 1
        // in battle mode.
        mTrainOrg[0].IsBlockCheker = true;
        if (IsBtlMode() && mTrainOrg.Length>1)
        {
            mTrainOrg[1].IsBlockCheker = true;
        }

        // 各種チェッカーのtrain情報を更新
        mComicMgr.mScriptEngine.mEventCheckerMgr.SetTrain(mTrainOrg);
        mComicMgr.mScriptEngine.mRainCheckerMgr.SetTrain(mTrainOrg);
        mComicMgr.mScriptEngine.mCpuCheckerMgr.SetTrain(mTrainOrg);
        mRailMgr.mRailBlockMgr.BlockReset();
        // Blocks are reset and the first train's block is set from the block of the rail line
        // under its lead body.
        mRailMgr.mRailBlockMgr.ChangeBlock(0, mTrainOrg[0].Dir, mTrainOrg[0].GetTopTrainBody().GetTopRailLine().Parent.BlockNo, true, -1, 1, 3);

        // 開始予告でSEを流せるように
        if (IsBtlMode())
        {
            if (mTrainOrg.Length > 1)
                mRailMgr.mRailBlockMgr.ChangeBlock(1, mTrainOrg[1].Dir, mTrainOrg[1].GetTopTrainBody().GetTopRailLine().Parent.BlockNo, true, -1, 1, 3);
            mVirtualSound.BtlModeSetup();
        }

        //トレインUI生成
        if (pTrainUI(0)!=null)
        {
            pTrainUI(0).SetTrain(mTrainOrg[0]);
        }
        if (pTrainUI(1)!=null && mTrainOrg.Length>1)
        {
            pTrainUI(1).SetTrain(mTrainOrg[1]);
        }

        // Train UIs are bound to their trains before the CPU is set up.
        mControll.SetCPU(); // mTrainOrg置き換えのためControllの初期化完了後呼び出してます

        if (mTrainOrg.Length >= 2)
        {
            StoryTbl st = SearchStoryTbl(SelectStory);
            // && binds tighter than ||, so the test is a rain story with a table entry, or any of
            // the three named stories. With two or more trains, each train's rain splash uses the
            // other train's splash checker: train 0's lead body gets train 1's lead checker, and
            // every body of train 1 gets train 0's lead checker, with 64 passed in each case.
            if (st != null && st.IsRain > 0 || SelectStory==eStory.eTQ300 || SelectStory==eStory.eTQ8500 || SelectStory==eStory.eTQ8500Last)
            {
                mTrainOrg[0].GetTopTrainBody().mTrainBodyData.CreateRainSplush(64, mTrainOrg[1].GetTopTrainBody().mTrainBodyData.mRainSplushChecker);
                for (int i = 0; i < mTrainOrg[1].BodyList.Length; ++i)
                {
                    mTrainOrg[1].BodyList[i].mTrainBodyData.CreateRainSplush(64, mTrainOrg[0].GetTopTrainBody().mTrainBodyData.mRainSplushChecker);
                }
            }
        }
    }
}
