/*
 * Builds train formations over several frames, moves the game between the opening, the menu and
 * quitting, and sets up or tears down the per-screen night-sky dome. It also parses text tables,
 * keeps the battle-mode split-screen render texture, and supplies small transform setters.
 * __CreateTrain fills each body's tracks, models and pantographs in a fixed order and sets
 * IsCreateComp only at the end. _tomenu and _toop both release comic resources before game
 * resources, then load the next scene prefab asynchronously. The position, rotation and scale
 * helpers all read into the shared field v, change some components and write the whole value back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class cGameMgr : SingletonMonoBehaviour<cGameMgr>
{
    /// <summary>
    /// Coroutine that assembles train t. After each phase it yields one frame if 16 ms or more of
    /// real time has passed, so a long build is spread across frames. Later phases index arrays
    /// that earlier phases fill, so the phase order must stay as it is.
    /// </summary>
    IEnumerator __CreateTrain(TrainOrg t, int train_index)
    {
        // now_time is reset after every yield, so each 0.016 s check measures only the work done
        // since the last frame break, about one frame at 60 fps.
        float now_time = Time.realtimeSinceStartup;
        int index = 0;

        CreateLengthChecker();
        CreateTrackSpring();

        // Both arrays are sized by OrgCnt. The loops below index BodyList by list position, so
        // each per-body index list must have no more than OrgCnt entries.
        t.BodyList = new TrainBody[t.mBtlTrain.OrgInfo.OrgCnt];
        t.LideOnPlayTime = new float[t.mBtlTrain.OrgInfo.OrgCnt];

        if (Time.realtimeSinceStartup - now_time >= 0.016f)
        {
            yield return null;
            now_time = Time.realtimeSinceStartup;
        }

        for (int i = 0; i < t.mBtlTrain.OrgInfo.BodyIndexList.Length; i++)
        {
            TrainBody tb = CreateTrainBody(t, i);
            InitTransform(t.transform, tb.transform);
            t.BodyList[i] = tb;
        }

        if (Time.realtimeSinceStartup - now_time >= 0.016f)
        {
            yield return null;
            now_time = Time.realtimeSinceStartup;
        }

        // Position i in BodyMdlIndexList is also used as the body index, so the i-th model data
        // goes onto the i-th body. Pantographs below follow the same rule.
        for (int i = 0; i < t.mBtlTrain.OrgInfo.BodyMdlIndexList.Length; i++)
        {
            CreateBodyData(t, i, t.BodyList[i]);
        }

        if (Time.realtimeSinceStartup - now_time >= 0.016f)
        {
            yield return null;
            now_time = Time.realtimeSinceStartup;
        }

        for (int i = 0; i < t.mBtlTrain.OrgInfo.PantaIndexList.Length; i++)
        {
            CreatePanta(t, i, t.BodyList[i]);
        }

        if (Time.realtimeSinceStartup - now_time >= 0.016f)
        {
            yield return null;
            now_time = Time.realtimeSinceStartup;
        }

        // Tracks are stored as one flat list with track_cnt slots per body. Entry i goes to body i
        // / track_cnt, slot i % track_cnt. Example: with track_cnt 2, i = 5 goes to body 2, slot
        // 1.
        int track_cnt = t.mBtlTrain.OrgInfo.pNotch_Info.TrackCnt;
        for (int i = 0; i < t.mBtlTrain.OrgInfo.TrackIndexList.Length; i++)
        {
            index = t.mBtlTrain.OrgInfo.TrackIndexList[i];
            GameObject o = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[index]);
            TrainTrack tt = MgrInstantiate(o).GetComponent<TrainTrack>();
            // Rail width is 1.8 when narrow track is set and 2.3 otherwise. The drift tracks
            // further down use the same choice.
            if (IsNarrowTrack())
            {
                tt.SetRailW(1.8f);
            }
            else
            {
                tt.SetRailW(2.3f);
            }
            tt.name = tt.name + i.ToString();
            tt.gameObject.SetActive(true);
            tt.transform.parent = t.BodyList[i / track_cnt].transform;
            t.BodyList[i / track_cnt].m_Track[i % track_cnt] = tt;
            tt.ParentBody = t.BodyList[i / track_cnt];
            // Slot 0 supplies the body's front drift points and every other slot writes the back
            // ones. With more than two slots per body, the last slot's values are the ones kept.
            if ((i % track_cnt) == 0)
            {
                tt.ParentBody.DriftFR = tt.DriftFR;
                tt.ParentBody.DriftFL = tt.DriftFL;
            }
            else
            {
                tt.ParentBody.DriftBR = tt.DriftBR;
                tt.ParentBody.DriftBL = tt.DriftBL;
            }
        }

        if (Time.realtimeSinceStartup - now_time >= 0.016f)
        {
            yield return null;
            now_time = Time.realtimeSinceStartup;
        }

        string mdl_name = "";
        // Needs m_Track to be filled by the loop above, because each model is parented under an
        // existing track's MdlTree using the same i / track_cnt mapping.
        for (int i = 0; i < t.mBtlTrain.OrgInfo.TrackMdlIndexList.Length; i++)
        {
            index = t.mBtlTrain.OrgInfo.TrackMdlIndexList[i];
            // Narrow track takes its model name from LowTrackMdlName, wide track from
            // TrackMdlName, both looked up with the same index.
            if (IsNarrowTrack())
            {
                mdl_name = t.mBtlTrain.OrgInfo.pNotch_Info.LowTrackMdlName[index];
            }
            else
            {
                mdl_name = t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[index];
            }

            GameObject o = mDataMgr.GetLoadData(mdl_name);
            TrackMdlData mdl = MgrInstantiate(o).GetComponent<TrackMdlData>();
            mdl.gameObject.SetActive(true);
            mdl.Create();
            InitTransform(t.BodyList[i / track_cnt].m_Track[i % track_cnt].MdlTree.transform, mdl.transform);
            t.BodyList[i / track_cnt].m_Track[i % track_cnt].mTrackMdlData = mdl;
        }

        if (Time.realtimeSinceStartup - now_time >= 0.016f)
        {
            yield return null;
            now_time = Time.realtimeSinceStartup;
        }

        // Init runs only after all bodies, tracks and models exist. Sound is attached for train 0,
        // and also for train 1 in battle mode.
        t.Init(train_index, true);
        if (train_index == 0 || (IsBtlMode() && train_index == 1))
        {
            SetTrainSound(t, train_index);
        }

        // Uses BodyList[0], so a formation with zero bodies would fail at this point.
        t.BodyList[0].CreateCamTarget();

        if (Time.realtimeSinceStartup - now_time >= 0.016f)
        {
            yield return null;
            now_time = Time.realtimeSinceStartup;
        }

        // Each body also gets its own drift track, always built from TrackName[0] and marked
        // IsDriftTrack. It is stored apart from m_Track.
        for (int body_index = 0; body_index < t.BodyList.Length; body_index++)
        {
            GameObject o = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[0]);
            TrainTrack drift_track = MgrInstantiate(o).GetComponent<TrainTrack>();
            if (IsNarrowTrack())
            {
                drift_track.SetRailW(1.8f);
            }
            else
            {
                drift_track.SetRailW(2.3f);
            }
            drift_track.name = "DriftTrack" + body_index;
            InitTransform(t.BodyList[body_index].transform, drift_track.transform);
            drift_track.IsDriftTrack = true;
            t.BodyList[body_index].DriftTrack = drift_track;

            // A one-track body has no back track. Otherwise slots 0 and 1 are linked both ways and
            // numbered, which assumes m_Track[1] was filled above.
            if (t.IsOneTrack())
            {
                t.BodyList[body_index].m_Track[0].BackTrack = null;
            }
            else
            {
                t.BodyList[body_index].m_Track[0].BackTrack = t.BodyList[body_index].m_Track[1];
                t.BodyList[body_index].m_Track[1].ParentTrack = t.BodyList[body_index].m_Track[0];
                t.BodyList[body_index].m_Track[1].TrackIndex = 1;
            }
            t.BodyList[body_index].m_Track[0].TrackIndex = 0;
            t.BodyList[body_index].InitTrackParam();

            // Each pantograph checks two wheels: the front wheel of the track it sits on and that
            // wheel's PrevWheel.
            if (t.BodyList[body_index].m_Panta != null)
            {
                t.BodyList[body_index].m_Panta.CreatePanta();
                for (int p_index = 0; p_index < t.BodyList[body_index].m_Panta.mPanta.Length; p_index++)
                {
                    int t_index = t.BodyList[body_index].m_Panta.TrackIndex[p_index];
                    List<TrainWheel> l = new List<TrainWheel>();
                    l.Add(t.BodyList[body_index].m_Track[t_index].FrontWheel);
                    l.Add(t.BodyList[body_index].m_Track[t_index].FrontWheel.PrevWheel);
                    t.BodyList[body_index].m_Panta.mPanta[p_index].ChkWheel = l.ToArray();
                }
            }
        }

        t.LoadAssetBundle();

        // Layer ids are looked up by name. Unity returns -1 for a layer name that is not defined.
        int body_mdl_layer = LayerMask.NameToLayer("TrainMdl");
        int body_long_layer = LayerMask.NameToLayer("LongScene");
        for (int i = 0; i < t.BodyList.Length; i++)
        {
            t.BodyList[i].CreateChangeLayerList(body_mdl_layer);
            t.BodyList[i].CreateLongChangeLayerList(body_long_layer);
            t.BodyList[i].TrainOrgCreateComp();
        }

        t.SetBodyColor(0);

        // Set last, so any code that polls IsCreateComp sees the train only once every part and
        // the asset bundle are in place.
        t.IsCreateComp = true;
    }

    /// <summary>
    /// Borrows the sound object from that index's train UI. When there is no UI, mTrainSound is
    /// left as it was.
    /// </summary>
    void SetTrainSound(TrainOrg t, int train_index)
    {
        if (pTrainUI(train_index) != null)
        {
            t.mTrainSound = pTrainUI(train_index).mTrainSound;
        }
    }

    /// <summary>
    /// Passing true hides the main camera and the line work and forwards the flag to the virtual
    /// sound. Passing false shows them again.
    /// </summary>
    public void Stop3D(bool flg)
    {
        mMainCamera.gameObject.SetActive(!flg);
        mLineWork.gameObject.SetActive(!flg);
        mVirtualSound.Stop3D(flg);
    }

    /// <summary>
    /// Does nothing for an invalid train number. GetTrainOrg has already logged the error in that
    /// case.
    /// </summary>
    public void SetTrainFlg(int train_no, ulong train_flg, bool flg)
    {
        TrainOrg t = GetTrainOrg(train_no);
        if (t != null)
        {
            t.mBtlTrain.SetFlg(train_flg, flg);
        }
    }

    /// <summary>
    /// Places the train at position p on the chosen rail line. The rail and position are set before
    /// InitPos, which works from them. A missing line is logged and the train stays where it is.
    /// </summary>
    public void ToRail(int train_no, int rail, int rail_no, float p)
    {
        TrainOrg t = GetTrainOrg(train_no);

        if (t != null && mRailMgr != null)
        {
            RailLine tmp = mRailMgr.GetRailLine(rail, rail_no);

            if (tmp != null)
            {
                t.SetTopRail = tmp;
                t.SetRailPos = p;
                t.InitPos();
            }
            else
            {
                Debug.LogError("RailLine!!");
            }
        }
        else
        {
            // This message is also logged when the train exists but the rail manager is null.
            Debug.Log("ToRail " + rail + "/" + rail_no + " org Null!!");
        }
    }

    /// <summary>
    /// Returns null and logs the array length, or 0 when there is no array, for any train number
    /// outside 0..Length-1.
    /// </summary>
    public TrainOrg GetTrainOrg(int train_no)
    {
        if (mTrainOrg == null || train_no < 0 || train_no >= mTrainOrg.Length)
        {
            Debug.LogError("GetTrainOrg!! " + train_no + "/" + (mTrainOrg != null ? mTrainOrg.Length : 0));
            return null;
        }

        return mTrainOrg[train_no];
    }

    /// <summary>
    /// Removes any existing domes first, then builds one for screen 0, and one for screen 1 only in
    /// battle mode.
    /// </summary>
    public void CreateYakei()
    {
        DestroyYakei();

        CreateYakei(0);

        if (IsBtlMode())
        {
            CreateYakei(1);
        }
    }

    /// <summary>
    /// The prefab is created under this manager, set as that screen's camera sky object, registered
    /// through SetYakei and read back through pYakeiDoom before scaling. Nothing happens when the
    /// screen has no camera list.
    /// </summary>
    void CreateYakei(int index)
    {
        if (mSceneMgr.GetSceneCamList(index) != null)
        {
            GameObject prefab = CreateObject("Prefab/TQ_Yakei", transform);
            mSceneMgr.GetSceneCamList(index).mMainCamera.SkyObject = prefab;
            SetYakei(index, prefab.GetComponent<YakeiDoom>());

            YakeiDoom yakei = pYakeiDoom(index);
            yakei.transform.localScale = yakei_scale;

            //初期配置
            InitYakei(yakei);
        }
    }

    /// <summary>
    /// Only RainList entries with a negative rail_no are applied here. Event types 100, 101 and 102
    /// go to SetCityPos, SetCityScale and SetMountPos. Other types are ignored.
    /// </summary>
    void InitYakei(YakeiDoom p)
    {
        for (int i = 0; i < mComicMgr.RainList.Count; i++)
        {
            if ((mComicMgr.RainList[i].rail_no < 0))
            {
                if (mComicMgr.RainList[i].event_type == 100)
                {
                    p.SetCityPos(mComicMgr.RainList[i]);
                }
                else if (mComicMgr.RainList[i].event_type == 101)
                {
                    p.SetCityScale(mComicMgr.RainList[i]);
                }
                else if (mComicMgr.RainList[i].event_type == 102)
                {
                    p.SetMountPos(mComicMgr.RainList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Always checks both screens. It destroys the sky object immediately and clears the camera's
    /// reference and the registered dome.
    /// </summary>
    public void DestroyYakei()
    {
        for (int i = 0; i < 2; i++)
        {
            if (mSceneMgr.GetSceneCamList(i) != null)
            {
                DestroyImmediate(mSceneMgr.GetSceneCamList(i).mMainCamera.SkyObject);
                mSceneMgr.GetSceneCamList(i).mMainCamera.SkyObject = null;
                SetYakei(i, null);
            }
        }
    }

    /// <summary>
    /// The light, reflected-light and dust cameras are always switched on or off together,
    /// following the saved light-effect setting.
    /// </summary>
    public void ChangeCamEffect()
    {
        if (mSaveData.IsLightEffect())
        {
            mSceneMgr.LightCam.enabled = true;
            mSceneMgr.RefLightCam.enabled = true;
            mSceneMgr.DustCam.enabled = true;
        }
        else
        {
            mSceneMgr.LightCam.enabled = false;
            mSceneMgr.RefLightCam.enabled = false;
            mSceneMgr.DustCam.enabled = false;
        }
    }

    public void SetNarrowTrack(bool flg)
    {
        IsNarrow = flg;
    }

    public bool IsNarrowTrack()
    {
        return IsNarrow;
    }

    public void SetRectTrain(bool flg)
    {
        IsRectTrain = flg;
    }

    public bool IsTrainRect()
    {
        return IsRectTrain;
    }

    /// <summary>
    /// Reads t.text, so t itself must not be null.
    /// </summary>
    public string[] ReadTblLine(TextAsset t)
    {
        return ReadTblLine(t.text);
    }

    /// <summary>
    /// Splits on CR or LF with empty pieces dropped, then keeps lines longer than one character
    /// that do not start with "//". Example: "a\r\n//x\r\nbc" gives ["bc"]. "a" is dropped for
    /// being one character, and "//x" is a comment.
    /// </summary>
    public string[] ReadTblLine(string t)
    {
        if (t == null)
        {
            Debug.LogError("ReadTblLine Err!!");
            return null;
        }

        var param_line = t.Split(new string[] { "\r","\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        List<string> li = new List<string>();
        for (int i = 0; i < param_line.Length; i++)
        {
            string str = param_line[i];
            if (str.Length > 1 && !str.StartsWith("//"))
            {
                li.Add(str);
            }
        }

        return li.ToArray();
    }

    /// <summary>
    /// Splits lines on LF only, applies the same length and "//" filter to each raw line, then
    /// splits each kept line on CR and tab and flattens all cells into one array. Example:
    /// "1\t2\r\n3\t4" gives ["1","2","3","4"]. Because the trailing CR still counts toward the
    /// length, "a\r" passes the filter here where ReadTblLine would drop "a". A null input returns
    /// null without logging.
    /// </summary>
    public string[] ReadTbl(string t)
    {
        if (t == null)
        {
            return null;
        }
        var li_line = t.Split('\n');
        List<string> li = new List<string>();

        for (int i = 0; i < li_line.Length; i++)
        {
            string str = li_line[i];
            if (str.Length > 1 && !str.StartsWith("//"))
            {
                var param = str.Split(new string[] { "\r", "\t" }, System.StringSplitOptions.RemoveEmptyEntries);
                li.AddRange(param);
            }
        }

        li_line = null;
        return li.ToArray();
    }

    /// <summary>
    /// Waits t seconds of real time, so Time.timeScale has no effect. When t is zero or less it
    /// ends without yielding.
    /// </summary>
    public IEnumerator WaitTime(float t)
    {
        float time = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - time < t)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Tears down the per-stage objects: name labels and UI, rails, screen 0's two effect cameras,
    /// the particle prefabs, leftover instantiated objects, the sky domes, pause and aura objects,
    /// the trains, and virtual sound.
    /// </summary>
    void DestroyGameObject()
    {
        DestroyStName();
        DestroyWinUI();
        DestroyTrainUI();

        if (mRailMgr != null)	mRailMgr.Remove();
        mSceneMgr.GetSceneCamList(0).mMainCamera.RemoveEffectCamera(0);
        mSceneMgr.GetSceneCamList(0).mMainCamera.RemoveEffectCamera(1);

        if (mTrackBomPrefab != null)
        {
            DestroyImmediate(mTrackBomPrefab.gameObject);
            mTrackBomPrefab = null;
        }

        if (BodyHitParticle != null)
        {
            DestroyImmediate(BodyHitParticle.gameObject);
            BodyHitParticle = null;
        }

        if (BodyFireParticle != null)
        {
            DestroyImmediate(BodyFireParticle.gameObject);
            BodyFireParticle = null;
        }

        if (PantaSparkParticle != null)
        {
            DestroyImmediate(PantaSparkParticle.gameObject);
            PantaSparkParticle = null;
        }

        if (TrackFire_L != null)
        {
            DestroyImmediate(TrackFire_L.gameObject);
            TrackFire_L = null;
        }

        if (TrackFire_R != null)
        {
            DestroyImmediate(TrackFire_R.gameObject);
            TrackFire_R = null;
        }

        RemoveInstantiateGameObject();
        DestroyYakei();

        RemoveGamePause();
        RemovedTrainAura();
        DestroyTrainOrg();
        mVirtualSound.Remove();
    }

    /// <summary>
    /// Uses deferred Destroy, unlike the DestroyImmediate calls in DestroyGameObject.
    /// </summary>
    void DestroyStName()
    {
        if (StName != null)
        {
            Destroy(StName.gameObject);
            StName = null;
        }

        if (StName2P != null)
        {
            Destroy(StName2P.gameObject);
            StName2P = null;
        }
    }

    void DestroyWinUI()
    {
        if (mWinUI != null)
        {
            Destroy(mWinUI.gameObject);
            mWinUI = null;
        }
    }

    /// <summary>
    /// Clears the data manager's battle-train data first, then destroys every non-null train object
    /// and drops the array.
    /// </summary>
    void DestroyTrainOrg()
    {
        mDataMgr.ClearBtlTrainOrg();

        if (mTrainOrg != null)
        {
            for (int i = 0; i < mTrainOrg.Length; i++)
            {
                if (mTrainOrg[i] != null)
                {
                    Destroy(mTrainOrg[i].gameObject);
                }
            }
            mTrainOrg = null;
        }
    }

    void ReleaseComicRes()
    {
        ReleaseStageBGM();
        StageBGMName.Clear();
        if (mStageTblMgr != null)
        {
            mStageTblMgr.Remove();
        }
        mComicMgr.Remove();
    }

    /// <summary>
    /// Resets the manager flags and the data, scene, rail, ambient and model managers before
    /// destroying objects, and ends with a forced garbage collection. mRailMgr is used without a
    /// null check here.
    /// </summary>
    void ReleaseGameRes()
    {
        MgrFlg.Init();

        mDataMgr.Remove();
        mSceneMgr.Init();
        mRailMgr.DeleteKoukoku();
        mRailMgr.DeleteRailList();
        mAmbMgr.DeleteAmbList();
        mMdlMgr.DeleteMdlList();

        if (FVTMgr != null)
        {
            FVTMgr.Remove();
        }
        DestroyGameObject();

        //道路ブロックのリストをクリア
        if (mRailMgr.mRailBlockMgr != null)
        {
            mRailMgr.mRailBlockMgr.ClearMover();
        }

        GC.Collect();
    }

    void InitRain(int screen_index)
    {
        mSceneMgr.InitRain(screen_index);
        mSceneMgr.SetScriptRain(screen_index, false);
    }

    /// <summary>
    /// no_pause stays true until CreateMenuComp clears it, once the menu prefab has loaded.
    /// </summary>
    public void toMenu()
    {
        if (mLiveSplit != null)
        {
            mLiveSplit.StopStory();
        }
        no_pause = true;
        StartCoroutine(_tomenu());
    }

    /// <summary>
    /// Waits for the fade to finish, resets time scale and effects, releases all stage, comic and
    /// material resources, unloads unused assets, and then loads the menu prefab with
    /// CreateMenuComp as its callback.
    /// </summary>
    IEnumerator _tomenu()
    {
        // A zero-length fade-out is started only if no fade is already running, so a fade begun by
        // the caller is left to finish.
        if (!mFade.IsFade())
        {
            FadeOut(0f);
        }

        while (!mFade.IsFadeStop())
        {
            yield return null;
        }

        MgrUpdatePer.Set(1f);
        Time.timeScale = 1f;
        mComicMgr.mScriptEngine.EndBlindAtk(0f, 0);
        mLineWork.SetLinePer(-1, 0f);
        mLineWork.ChangeBtlMode(false);
        InitRain(0);
        InitRain(1);
        SoundMgr.AllStop();

        // Waits one frame before removing the opening and staff-roll objects.
        yield return null;

        if (mOpening != null)
        {
            mOpening.Remove();
            DestroyImmediate(mOpening.gameObject);
            mOpening = null;
        }

        if (mStaffRoll != null)
        {
            mStaffRoll.Remove();
            DestroyImmediate(mStaffRoll.gameObject);
            mStaffRoll = null;
        }

        ReleaseComicRes();
        ReleaseGameRes();

        mMaterialMgr.RemoveMat();
        mMaterialMgr.RemoveTex();
        mMaterialMgr.RemoveSprite();
        mMaterialMgr.RemoveAssetBundle();
        Loader.UnLoadAll();

        IsOP = false;
        SetRectTrain(false);
        TrainUpdate = true;
        InitFogDensity();
        mRailMgr.BlockTree.position = Vector3.zero;
        SetLocalRotY(mListener.transform, 0f);

        System.GC.Collect();

        mMsgWnd.SetMenuMode();
        if (mMsgWnd2P != null)
        {
            mMsgWnd2P.gameObject.SetActive(false);
        }
        StopTrainSound = true;

        for (int screen = 0; screen < 2; screen++)
        {
            mSceneMgr.GetSceneCamList(screen).mSkyObjectCam.ShowSkyBlackBox(false);
            mSceneMgr.GetSceneCamList(screen).InitBloom();
        }

        mSceneMgr.To1Screen();
        DestroyBtlTex();
        Shader.DisableKeyword("BTLMODE");
        GameMode = MenuModeSelect._MenuMode.eStory;

        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SetFar(2500f);

        Debug.Log("UnloadUnusedAssets Start");

        // Waits a frame so the objects destroyed with Destroy above are gone before
        // UnloadUnusedAssets looks for unreferenced assets.
        yield return null;
        var unload_async = Resources.UnloadUnusedAssets();
        while (!unload_async.isDone)
        {
            yield return null;
        }

        System.GC.Collect();

        yield return null;

        yield return StartCoroutine(CreateObjectAsync("Prefab/MenuScene", CreateMenuComp));
    }

    /// <summary>
    /// Callback for the menu prefab: re-enables pausing, keeps the MenuSceneMgr, clears null
    /// texture entries and starts the menu build coroutine.
    /// </summary>
    void CreateMenuComp(GameObject obj)
    {
        no_pause = false;
        mMenuSceneMgr = obj.GetComponent<MenuSceneMgr>();
        mMaterialMgr.TexNullRemove();
        StartCoroutine(mMenuSceneMgr.Create());
    }

    /// <summary>
    /// Ignored while any fade is running, so repeated requests during a transition start only one.
    /// </summary>
    public void MenuToOP()
    {
        if (mFade.IsFade())
        {
            return;
        }

        StartCoroutine(_MenuToOP());
    }

    /// <summary>
    /// Fades out over 1 s, then resets sound and drops the title-call clip and asset bundle before
    /// going to the opening.
    /// </summary>
    IEnumerator _MenuToOP()
    {
        ChangeFadeBKSprite();
        FadeOut(1f);
        while (!mFade.IsFadeStop())
        {
            yield return null;
        }
        InitSound();
        RemoveAudioClip(SoundMgr.TitleCallVo);
        RemoveAB(SoundMgr.TitleCall, true);
        DeActiveURLMgr();
        toOP();
    }

    /// <summary>
    /// Releases resources right away in the caller's frame, then starts the coroutine that builds
    /// the opening.
    /// </summary>
    public void toOP()
    {
        ReleaseComicRes();
        ReleaseGameRes();

        StartCoroutine(_toop());
    }

    /// <summary>
    /// Resets rain, sky boxes and the train-rect flag, builds the rail scene, and only then sets
    /// WaitOP and loads the OP prefab.
    /// </summary>
    IEnumerator _toop()
    {
        IsOP = true;

        InitRain(0);
        InitRain(1);
        mSceneMgr.StopRain(0);
        mSceneMgr.StopRain(1);
        SetRectTrain(false);
        mSceneMgr.GetSceneCamList(0).mSkyObjectCam.ShowSkyBlackBox(false);
        mSceneMgr.GetSceneCamList(1).mSkyObjectCam.ShowSkyBlackBox(false);
        StageBGMName.Clear();

        yield return StartCoroutine(CreateRailScene());

        WaitOP = true;

        yield return StartCoroutine(CreateObjectAsync("Prefab/OP", CreateOPComp));
    }

    /// <summary>
    /// Shows the loading screen and sets a callback for this stage load; _OPLoadStageComp clears it
    /// when it runs.
    /// </summary>
    public void LoadOPRail()
    {
        mFade.ShowLoading();
        LoadStageComp = (flg) => { _OPLoadStageComp(flg); };
        LoadStage(Loader.LoadString("op_rail", "stagedata"));
    }

    /// <summary>
    /// A failed load is logged and stops here. On success the old rail, ambient and model lists are
    /// dropped, and CreateOPTrain is set as the completion callback before _CreateStage starts.
    /// </summary>
    void _OPLoadStageComp(bool flg)
    {
        LoadStageComp = null;
        if (!flg)
        {
            Debug.LogError("_LoadStageComp Err!!");
            return;
        }

        mRailMgr.DeleteRailList();
        mAmbMgr.DeleteAmbList();
        mMdlMgr.DeleteMdlList();
        System.GC.Collect();

        StageLoadCompCB = CreateOPTrain;
        StartCoroutine(_CreateStage());
    }

    void CreateOPComp(GameObject obj)
    {
        InitTransform(TitleTree.transform, obj.transform);
        mOpening = obj.GetComponent<Opening>();
        mOpening.Create();
    }

    /// <summary>
    /// The staff roll is instantiated only once and its Prog is reset only then. Create is called
    /// on every call, including repeat calls on an existing instance.
    /// </summary>
    public void CreateStaffroll()
    {
        if (mStaffRoll == null)
        {
            mStaffRoll = CreateObject("Prefab/ED").GetComponent<StaffRoll>();
            InitTransform(TitleTree.transform, mStaffRoll.transform);
            mStaffRoll.Prog = 0;
        }

        mStaffRoll.Create();
    }

    /// <summary>
    /// AppEnd makes this run only once: a 1 s fade and BGM fade, then Application.Quit after the
    /// fade stops.
    /// </summary>
    public void GameEnd()
    {
        if (AppEnd)	return;

        AppEnd = true;
        StartCoroutine(_GameEnd());
    }

    IEnumerator _GameEnd()
    {
        FadeOut(1f);
        StopAllBGM(1f);
        while (!mFade.IsFadeStop())
        {
            yield return null;
        }

        Application.Quit();
    }

    /// <summary>
    /// Hooks ProgressProc into the rail manager's load progress. Does nothing when there is no rail
    /// manager.
    /// </summary>
    public void AddLoadProgress()
    {
        if (mRailMgr == null)	return;
        mRailMgr.LoadProgress = ProgressProc;
    }

    /// <summary>
    /// In battle mode the colour texture is full screen width and half height, for example 1920x540
    /// on a 1920x1080 screen. It is rebuilt only when its size no longer matches. Outside battle
    /// mode it is destroyed.
    /// </summary>
    void ChkBtlTex()
    {
        if (IsBtlMode())
        {
            if (mBtlColorTex == null || mBtlColorTex.width != Screen.width || mBtlColorTex.height != (int)(Screen.height * 0.5f))
            {
                DestroyBtlTex();
                mBtlColorTex = CreateRenderTex(Screen.width, (int)(Screen.height * 0.5f), 0, RenderTextureFormat.ARGB32);
                mBtlColorTex.Create();
            }
            mSceneMgr.SceneCam1P.mMainCamera.CreateBtlModeTex();
        }
        else
        {
            DestroyBtlTex();
        }
    }


    void DestroyBtlTex()
    {
        DestroyTex(mBtlColorTex);
        mSceneMgr.SceneCam1P.mMainCamera.DestroyBtlModeTex();
    }

    /// <summary>
    /// Returns the split-screen texture in battle mode and the last scene texture otherwise.
    /// </summary>
    RenderTexture GetBtlTex()
    {
        if (IsBtlMode())
        {
            return mBtlColorTex;
        }
        return m_LastTex;
    }

    /// <summary>
    /// Screen 0 uses shader offset 0.5 and any other screen uses 0. The offset is set only in
    /// battle mode, but the blit from the last scene texture into the battle texture runs in every
    /// mode.
    /// </summary>
    public void UpdateBtlTex(int screen)
    {
        if (IsBtlMode())
        {
            if (screen == 0)
            {
                BtlTexMat.SetFloat(Define.Shader_ScreenOffset, 0.5f);
            }
            else
            {
                BtlTexMat.SetFloat(Define.Shader_ScreenOffset, 0f);
            }
        }
        Graphics.Blit(m_LastTex, mBtlColorTex, BtlTexMat);
    }

    public RenderTexture GetSceneTex()
    {
        return m_LastTex;
    }

    /// <summary>
    /// Sets the bar to now/all with 0.1 as the second argument. For example, 3 of 12 gives 0.25.
    /// </summary>
    void ProgressProc(string s, int now, int all)
    {
        mLoadingBar.SetLabel(s);
        mLoadingBar.Set((float)now / (float)all, 0.1f);
    }

    /// <summary>
    /// Converts a speed by dividing by 60 and scaling by 1.11, so 60 becomes 1.11. ToKm below is
    /// the exact inverse.
    /// </summary>
    public float DSpeed(float speed)
    {
        return (speed / 60.0f) * 1.11f;
    }

    public float ToKm(float speed)
    {
        return speed * 60.0f / 1.11f;
    }

    /// <summary>
    /// Reparents child and resets its local scale, position and rotation to identity, so it sits
    /// exactly on the parent's origin.
    /// </summary>
    public void InitTransform(Transform parent, Transform child)
    {
        child.parent = parent;
        child.localScale = Vector3.one;
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Because localPosition returns a copy, these setters change the copy in v and assign it back.
    /// Components that are not named keep their current values.
    /// </summary>
    public void SetPosX(Transform t, cInter pos)
    {
        v = t.localPosition;
        v.x = pos.Get();
        t.localPosition = v;
    }

    /// <summary>
    /// Both axes are scaled by the same interpolated value. For example, x = 2, y = -1 and Get() =
    /// 3 give a local position of (6, -3), with z unchanged.
    /// </summary>
    public void SetPos(Transform t, cInter pos, float x, float y)
    {
        v = t.localPosition;
        v.x = x * pos.Get();
        v.y = y * pos.Get();
        t.localPosition = v;
    }

    public void SetPosY(Transform t, cInter pos)
    {
        v = t.localPosition;
        v.y = pos.Get();
        t.localPosition = v;
    }

    public void SetPosY(Transform t, cListInter pos_y)
    {
        v = t.localPosition;
        v.y = pos_y.Get();
        t.localPosition = v;
    }

    //止まっていなければ進めて true
    public bool UpdateInter(cInter p, float t)
    {
        if (p.IsStop())
        {
            return false;
        }
        p.UpDate(t);
        return true;
    }

    //選択肢を 1 つ足す (param が値)
    public void SetSelTree(List<SelectEntity> list, int param)
    {
        // Adds a new entry whose only parameter is param, at the end of the list.
        SelectEntity e = new SelectEntity();
        e.Param.Add(param);
        list.Add(e);
    }

    public void SetLocalPos(Transform t, Vector3 pos)
    {
        t.localPosition = pos;
    }

    public void SetLocalPos(Transform t, float x, float y, float z)
    {
        v = t.localPosition;
        v.x = x;
        v.y = y;
        v.z = z;
        t.localPosition = v;
    }

    public void SetLocalPosX(Transform t, float x)
    {
        v = t.localPosition;
        v.x = x;
        t.localPosition = v;
    }

    public void SetLocalPosY(Transform t, float y)
    {
        v = t.localPosition;
        v.y = y;
        t.localPosition = v;
    }

    public void SetLocalPosZ(Transform t, float z)
    {
        v = t.localPosition;
        v.z = z;
        t.localPosition = v;
    }

    public void AddLocalPosZ(Transform t, float z)
    {
        v = t.localPosition;
        v.z += z;
        t.localPosition = v;
    }

    /// <summary>
    /// Reads the current Euler angles and then overwrites all three, so the result depends only on
    /// x, y and z.
    /// </summary>
    public void SetLocalRot(Transform t, float x, float y, float z)
    {
        v = t.localRotation.eulerAngles;
        v.x = x;
        v.y = y;
        v.z = z;
        t.localRotation = Quaternion.Euler(v);
    }

    public void SetLocalRotY(Transform t, cInter rot)
    {
        v = t.localRotation.eulerAngles;
        v.y = rot.Get();
        t.localRotation = Quaternion.Euler(v);
    }

    public void SetLocalRotY(Transform t, float y)
    {
        v = t.localRotation.eulerAngles;
        v.y = y;
        t.localRotation = Quaternion.Euler(v);
    }

    /// <summary>
    /// With is_zero, the y and z angles are cleared first, leaving a pure x rotation of Get() plus
    /// offset.
    /// </summary>
    public void SetLocalRotX(Transform t, cInter rot, float offset, bool is_zero = false)
    {
        v = t.localRotation.eulerAngles;
        if (is_zero)
        {
            v.y = 0;
            v.z = 0;
        }
        v.x = rot.Get() + offset;
        t.localRotation = Quaternion.Euler(v);
    }

    public void SetRotZ(Transform t, cListInter rot, float offset)
    {
        v = t.localRotation.eulerAngles;
        v.z = rot.Get() + offset;
        t.localRotation = Quaternion.Euler(v);
    }

    /// <summary>
    /// dir multiplies the sum, so -1 mirrors the angle. For example, Get() 10 and offset 5 give
    /// -15.
    /// </summary>
    public void SetRotZ(Transform t, cListInter rot, float offset, int dir)
    {
        v = t.localRotation.eulerAngles;
        v.z = (rot.Get() + offset) * dir;
        t.localRotation = Quaternion.Euler(v);
    }

    /// <summary>
    /// Copies the parent's local scale, not its world (lossy) scale.
    /// </summary>
    public void SetLocalScale(Transform t, Transform parent)
    {
        v = parent.localScale;
        t.localScale = v;
    }

    public void SetLocalScale(Transform t, float x, float y, float z)
    {
        v = t.localScale;
        v.x = x;
        v.y = y;
        v.z = z;
        t.localScale = v;
    }

    /// <summary>
    /// Sets x and y to the same value and leaves z as it was.
    /// </summary>
    public void SetScale(Transform t, cInter scale)
    {
        v = t.localScale;
        v.x = scale.Get();
        v.y = v.x;
        t.localScale = v;
    }

    public void SetScaleX(Transform t, cInter scale)
    {
        v = t.localScale;
        v.x = scale.Get();
        t.localScale = v;
    }

    public void SetScaleX(Transform t, float x)
    {
        v = t.localScale;
        v.x = x;
        t.localScale = v;
    }

    public void SetScaleX(Transform t, cListInter scale)
    {
        v = t.localScale;
        v.x = scale.Get();
        t.localScale = v;
    }

    public void SetScaleY(Transform t, cInter scale)
    {
        v = t.localScale;
        v.y = scale.Get();
        t.localScale = v;
    }

    public void SetScaleY(Transform t, cListInter scale)
    {
        v = t.localScale;
        v.y = scale.Get();
        t.localScale = v;
    }

    public void SetScaleZ(Transform t, cInter scale)
    {
        v = t.localScale;
        v.z = scale.Get();
        t.localScale = v;
    }

    /// <summary>
    /// Each of x, y and z is set from its own Get() call.
    /// </summary>
    public void SetScaleAll(Transform t, cListInter scale)
    {
        v = t.localScale;
        v.x = scale.Get();
        v.y = scale.Get();
        v.z = scale.Get();
        t.localScale = v;
    }

}
