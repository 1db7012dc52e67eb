/*
 * Loads face sprites and voice clips for a list of entry numbers, builds one FVT cut-in object per
 * entry under FVTTree, and drives their start, stop, update and message-window text. Create must
 * run first: it makes the template FVT and fills mFVTData through OpenFVT, optionally overriding
 * texts with OpenModFVT, and every lookup depends on that table. LoadFVT then fills FaceSprite and
 * VoiceList and calls AddFVT, which pairs each data row with its sprite and clip by number.
 * StartFVT, IsStop and StopFVT find entries in FVTList by number and message-window index, and
 * Remove destroys everything and unloads the four asset bundles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FVT_Mgr : ClassBase
{
    public enum _eFVT
    {
        Norm,
        Shake,
        Btm,
        Btm_Left,
    }

    /// <summary>
    /// Bit flags packed into a ulong; in this class only START and END are tested, through
    /// FVT.ChkFlg, and an entry counts as running while START is set and END is not.
    /// </summary>
    public const ulong FTV_FLG_NONE = 0;
    public const ulong FTV_FLG_START = 1UL << 0;
    public const ulong FTV_FLG_END = 1UL << 1;
    public const ulong FTV_FLG_END_WAIT = 1UL << 2;
    public const ulong FTV_FLG_INHERIT_WAIT = 1UL << 3;
    public const ulong FTV_FLG_INHERIT = 1UL << 4;   //引き継ぎ
    public const ulong FTV_FLG_SHAKE = 1UL << 5;
    public const ulong FTV_FLG_TIMESCALE = 1UL << 6;    //タイムスケール影響を受けない

    /// <summary>
    /// Parent transform for the template and for every clone made by CreateFVT.
    /// </summary>
    public Transform FVTTree;
    /// <summary>
    /// Template that CreateFVT clones; it is created once and kept inactive.
    /// </summary>
    public FVT mFVT;

    //----------------------------------
    [Button(nameof(DebugLoadStart), "読込開始")]
    public int loadstart;

    /// <summary>
    /// One element per created FVT; the same FvtNo can appear twice, once with MsgWndIndex 0 and
    /// once with 1.
    /// </summary>
    public List<FVT> FVTList = new List<FVT>();
    public List<int> debug_fvt_list = new List<int>();

    /// <summary>
    /// Passed as the previous cut-in only by DebugStart.
    /// </summary>
    public FVT OldFVT;

    public int debug_fvt_no = 0;

    [Button(nameof(DebugStart), "カットイン")]
    public int debugstart;

    [Button(nameof(DebugEnd), "消去")]
    public int debugend;

    //----------------------------------

    public FVTData[] mFVTData;
    /// <summary>
    /// Filled by LoadFVT with one element per found data row, including rows with a negative FaceNo
    /// whose SP stays null.
    /// </summary>
    public List<FVTSprite> FaceSprite = new List<FVTSprite>();
    /// <summary>
    /// Only holds voices with VoiceNo of 0 or more that were loaded while the vo bundle was
    /// present.
    /// </summary>
    public List<FVTVoice> VoiceList = new List<FVTVoice>();

    //MsgWndへのアクセスを共通化(1P/2P)
    MsgWnd pMsgWnd(int index)
    {
        // Outside battle mode every index, including 1, maps to the shared 1P window.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
        {
            if (index == 1)
                return SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd2P;
        }
        return SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd;
    }

    //---------------------------------------------
    void DebugLoadStart()
    {
        StartCoroutine(_DebugLoadStart());
    }
    IEnumerator _DebugLoadStart()
    {
        // A null message list means AddFVT never creates second-window copies here.
        yield return StartCoroutine(LoadFVT(debug_fvt_list, null));
    }

    void DebugStart()
    {
        // Index 0 gives the face a depth of 30.
        AddFVT(0, debug_fvt_no, null);
        StartFVT(debug_fvt_no, 0.5f, OldFVT);
    }

    void DebugEnd()
    {
        // Ends every active entry with the same 0.5 value StopFVT uses for a single entry.
        for (int i = 0; i < FVTList.Count; ++i)
        {
            if (FVTList[i].gameObject.activeSelf)
            {
                FVTList[i].EndFVT(false, 0.5f);
            }
        }

        // Hides only the 1P window, not the 2P one.
        SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.Hide();
    }

    //---------------------------------------
    FVTData SearchFVTData(int fvt_no)
    {
        // Linear scan, first match wins; returns null when the number is absent from the table
        // built by OpenFVT.
        for (int i = 0; i < mFVTData.Length; ++i)
        {
            if (mFVTData[i].FVTNo == fvt_no)
            {
                return mFVTData[i];
            }
        }

        return null;
    }
    Sprite SearchFaceSprite(int face_no)
    {
        // Returns the first sprite with this number, which is null for rows whose FaceNo was
        // negative.
        for (int i = 0; i < FaceSprite.Count; ++i)
        {
            if (FaceSprite[i].FaceNo == face_no)
            {
                return FaceSprite[i].SP;
            }
        }

        return null;
    }
    void ClearFace()
    {
        for (int i = 0; i < FaceSprite.Count; ++i)
        {
            if (FaceSprite[i] != null)
            {
                // SP is nulled after destruction so the FVTSprite finalizer does not destroy the
                // same sprite again.
                DestroyImmediate(FaceSprite[i].SP);
                FaceSprite[i].SP = null;
                FaceSprite[i] = null;
            }
        }
        FaceSprite.Clear();
    }
    AudioClip SearchVoice(int voice_no)
    {
        for (int i = 0; i < VoiceList.Count; ++i)
        {
            if (VoiceList[i].VoiceNo == voice_no)
            {
                return VoiceList[i].Vo;
            }
        }

        return null;
    }
    void ClearVoice()
    {
        for (int i = 0; i < VoiceList.Count; ++i)
        {
            if (VoiceList[i] != null && VoiceList[i].Vo != null)
            {
                VoiceList[i] = null;
            }
        }
        // Clips are not destroyed here; the list is only emptied.
        VoiceList.Clear();
    }
    public void Remove()
    {
        for (int i = 0; i < FVTList.Count; ++i)
        {
            if (FVTList[i] != null)
            {
                // Each FVT's own Remove runs before its GameObject is destroyed.
                FVTList[i].Remove();
                DestroyImmediate(FVTList[i].gameObject);
                FVTList[i] = null;
            }
        }
        FVTList.Clear();

        // Sprites and voices are cleared after the FVTs that used them are gone.
        ClearFace();
        ClearVoice();

        // Bundle unloading is skipped when cGameMgr or its Loader is null.
        if (SingletonMonoBehaviour<cGameMgr>.Instance != null)
        {
            if (SingletonMonoBehaviour<cGameMgr>.Instance.Loader != null)
            {
                SingletonMonoBehaviour<cGameMgr>.Instance.Loader.UnloadAssetBundle("face");
                SingletonMonoBehaviour<cGameMgr>.Instance.Loader.UnloadAssetBundle("face2");
                SingletonMonoBehaviour<cGameMgr>.Instance.Loader.UnloadAssetBundle("vo");
                SingletonMonoBehaviour<cGameMgr>.Instance.Loader.UnloadAssetBundle("vo2");
            }
        }
    }
    void OnDestroy()
    {
        Remove();
    }
    public IEnumerator LoadFVT(List<int> fvt_list, List<int> msg_index_list)
    {
        // Start of the frame-time budget used to spread loading over several frames.
        float t1 = Time.realtimeSinceStartup;

        // Face sprites are cleared even when the list is empty; VoiceList is not cleared here.
        ClearFace();

        if (fvt_list.Count <= 0) yield break;

        // Each bundle is fetched once and shared by all rows of this load.
        AssetBundle face_asset = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle("face");
        AssetBundle face2_asset = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle("face2");
        AssetBundle vo_asset = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle("vo");
        AssetBundle vo2_asset = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle("vo2");

        //------------------------------------------------------
        int i;
        for (i = 0; i < fvt_list.Count; ++i)
        {
            FVTData d = SearchFVTData(fvt_list[i]);
            // A missing row is logged and skipped, so FaceSprite and VoiceList can end up shorter
            // than fvt_list; AddFVT logs the same number again later.
            if (d == null)
            {
                Debug.LogError("fvt_data null!! " + fvt_list[i]);
                continue;
            }
            //face
            FVTSprite fs = new FVTSprite();
            fs.FaceNo = d.FaceNo;
            // A negative FaceNo still adds an entry, with a null sprite.
            if (d.FaceNo >= 0)
            {
                // Numbers below 3500 come from face2, others from face or, when that bundle is
                // missing, by direct load; FaceNo 12 becomes "face012", while 3600 stays
                // "face3600" since D3 only pads to three digits.
                if (d.FaceNo < 3500)
                {
                    fs.SP = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(face2_asset, "face" + d.FaceNo.ToString("D3"), FilterMode.Bilinear, Define.PIVOT_CENTER);
                }
                else if (face_asset != null)
                {
                    fs.SP = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(face_asset, "face" + d.FaceNo.ToString("D3"), FilterMode.Bilinear, Define.PIVOT_CENTER);
                }
                else
                {
                    fs.SP = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite_Direct("face", "face" + d.FaceNo.ToString("D3"), FilterMode.Bilinear, Define.PIVOT_CENTER);
                }
            }
            FaceSprite.Add(fs);

            // Yields a frame once more than 16 ms of real time have passed since the last yield,
            // then restarts the timer.
            if (Time.realtimeSinceStartup - t1 > 0.016f)
            {
                yield return null;
                t1 = Time.realtimeSinceStartup;
            }

            //voice
            FVTVoice vo = new FVTVoice();
            vo.VoiceNo = d.VoiceNo;
            // A voice is not added at all when its number is negative or the vo bundle is absent,
            // even for numbers that would load from vo2.
            if (vo.VoiceNo >= 0 && vo_asset != null)
            {
                // 2319 loads from vo although it is below 3500; other numbers below 3500 and 3922
                // to 3924 load from vo2, the rest from vo.
                if (d.VoiceNo == 2319)
                {
                    vo.Vo = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadAudioClip(vo_asset, "vo" + d.VoiceNo.ToString("D3"));
                }
                else if (d.VoiceNo < 3500 || d.VoiceNo == 3922 || d.VoiceNo == 3923 || d.VoiceNo == 3924)
                {
                    vo.Vo = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadAudioClip(vo2_asset, "vo" + d.VoiceNo.ToString("D3"));
                }
                else
                {
                    vo.Vo = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadAudioClip(vo_asset, "vo" + d.VoiceNo.ToString("D3"));
                }
                VoiceList.Add(vo);
            }

            if (Time.realtimeSinceStartup - t1 > 0.016f)
            {
                yield return null;
                t1 = Time.realtimeSinceStartup;
            }
        }

        // Unload(false) releases the bundles but keeps the sprites and clips already loaded from
        // them.
        if (face_asset != null)
        {
            face_asset.Unload(false);
        }
        if (face2_asset != null)
        {
            face2_asset.Unload(false);
        }
        if (vo_asset != null)
        {
            vo_asset.Unload(false);
        }
        if (vo2_asset != null)
        {
            vo2_asset.Unload(false);
        }

        // AddFVT only reads the already filled FaceSprite and VoiceList, so it can run after the
        // bundles are unloaded; the position i sets the face depth.
        for (i = 0; i < fvt_list.Count; ++i)
        {
            AddFVT(i, fvt_list[i], msg_index_list);
            if (Time.realtimeSinceStartup - t1 > 0.016f)
            {
                yield return null;
                t1 = Time.realtimeSinceStartup;
            }
        }
    }
    public void AddFVT(int index, int fvt_no, List<int> msg_index_list)
    {
        // The entry gets a second-window copy only when its number appears in msg_index_list.
        bool is_memo_open = false;
        if (msg_index_list != null)
        {
            is_memo_open = msg_index_list.Contains(fvt_no);
        }

        //既にFVTが生成済みだった場合はスキップ
        bool is_new_create = true;
        // The index-0 lookup runs without fallback; no entry creates index 0, an existing unlisted
        // entry returns, a listed one without an index-1 copy gets that copy, and one with both
        // returns.
        if (SearchFVT(fvt_no, 0, false) != null)
        {
            if (is_memo_open)
            {
                is_new_create = false;
                if (SearchFVT(fvt_no, 1, false) != null)
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        FVTData d = SearchFVTData(fvt_no);
        if (d == null)
        {
            Debug.LogError("fvt_data null!! " + fvt_no);
            return;
        }
        FVT fvt = CreateFVT();
        // Sprite and voice lookups can return null when loading skipped them.
        fvt.Create(d, SearchFaceSprite(d.FaceNo), SearchVoice(d.VoiceNo));
        // Faces stack in list order, e.g. index 2 gives depth 32.
        fvt.FaceTex.depth = 30 + index;
        if (is_new_create == false)
        {
            // The copy is named with "_2" and bound to message window 1.
            fvt.MsgWndIndex = 1;    //追加分
            fvt.name = fvt.name + "_2";
        }

        FVTList.Add(fvt);
    }
    public FVT SearchFVT(int fvt_no, int msg_wnd_index = 0, bool is_search = true)
    {
        // Negative numbers never match.
        if (fvt_no < 0) return null;

        for (int i = 0; i < FVTList.Count; ++i)
        {
            if (FVTList[i].FvtNo == fvt_no)
            {
                // A negative msg_wnd_index matches an entry with this number in any window.
                if ((msg_wnd_index >= 0 && FVTList[i].MsgWndIndex == msg_wnd_index) || (msg_wnd_index < 0))
                {
                    return FVTList[i];
                }
            }
        }

        //見つからなかった場合
        if ((is_search == true) && (msg_wnd_index >= 0))
        {
            return SearchFVT(fvt_no, -1);
        }

        return null;
    }
    /// <summary>
    /// Among running entries, clears VoPlayer on those whose player is not playing and is the same
    /// AudioSource as p.
    /// </summary>
    void SearchStopAudio(AudioSource p)
    {
        for (int i = 0; i < FVTList.Count; ++i)
        {
            if (FVTList[i].ChkFlg(FTV_FLG_START) && !FVTList[i].ChkFlg(FTV_FLG_END))
            {
                if (FVTList[i].VoPlayer != null && !FVTList[i].VoPlayer.isPlaying)
                {
                    if (FVTList[i].VoPlayer.Equals(p))
                    {
                        FVTList[i].VoPlayer = null;
                    }
                }
            }
        }
    }

    //-------------------------
    public void StartFVT(int fvt_no, int prev_no, int msg_wnd_index = 0)
    {
        FVT prev = null;
        // A negative prev_no means no previous cut-in; otherwise the previous entry must exist or
        // the start is aborted.
        if (prev_no >= 0)
        {
            prev = SearchFVT(prev_no, msg_wnd_index);
            if (prev == null)
            {
                Debug.LogError(prev_no + " StartFVT!!");
                return;
            }
        }
        // Always starts with a cut-in speed of 0.5.
        StartFVT(fvt_no, 0.5f, prev, msg_wnd_index);
    }
    public void StopFVT(int fvt_no, bool flg, int msg_wnd_index = 0)
    {
        // A negative number stops every running entry in both windows with 0 instead of 0.5.
        if (fvt_no < 0)
        {
            //全ストップ
            for (int i = 0; i < FVTList.Count; ++i)
            {
                if (FVTList[i].ChkFlg(FTV_FLG_START) && !FVTList[i].ChkFlg(FTV_FLG_END))
                {
                    FVTList[i].EndFVT(flg, 0f);
                }
            }
            return;
        }

        FVT p = SearchFVT(fvt_no, msg_wnd_index);
        if (p == null)
        {
            Debug.LogError("StopFVT!!");
            return;
        }
        p.EndFVT(flg, 0.5f);
    }
    public bool IsStop(int fvt_no, int msg_wnd_index = 0)
    {
        // Missing or never-started entries log and return false, so callers keep waiting on them.
        FVT cp = SearchFVT(fvt_no, msg_wnd_index);
        if (cp == null)
        {
            Debug.LogError("IsStop!!");
            return false;
        }

        if (!cp.ChkFlg(FTV_FLG_START))
        {
            Debug.LogError(cp.FvtNo + " NoStart");
            return false;
        }

        //音声が鳴ってるか
        if (cp.IsPlayVoice())
        {
            // A playing voice keeps the entry from counting as finished.
            return false;
        }

        // With no message, the entry finishes as soon as its voice stops.
        if (cp.Msg == null || cp.Msg.Length <= 0)
        {
            return true;
        }

        // The first poll after the voice stops shows the hidden window and returns false; later
        // polls report the window's IsEnd.
        if (false == pMsgWnd(msg_wnd_index).ShowFlg)
        {
            pMsgWnd(msg_wnd_index).Show();
            return false;
        }

        return pMsgWnd(msg_wnd_index).IsEnd();      //メッセージが全て表示されたか
    }
    void StartFVT(int fvt_no, float cutin_speed, FVT prev, int msg_wnd_index = 0)
    {
        // Uses the fallback lookup, so a missing window-1 copy resolves to the index-0 entry.
        FVT p = SearchFVT(fvt_no, msg_wnd_index);
        if (p == null)
        {
            Debug.LogError("FVT Null!!" + fvt_no);
            return;
        }
        p.StartFVT(cutin_speed, prev, msg_wnd_index);

        // The message text goes to the window chosen by msg_wnd_index, in whatever form p.Msg
        // holds.
        pMsgWnd(msg_wnd_index).SetMsg(p.Msg);
        if (p.VoPlayer != null)
        {
            // Runs after StartFVT so the VoPlayer assigned there is the one compared.
            SearchStopAudio(p.VoPlayer);
        }
    }

    //スキル確認でストップボタン押下→タイムスケールに依存しないとする
    public void SetNoTimeScale(int fvt_no, int msg_wnd_index = 0)
    {
        // Same lookup with fallback as StartFVT.
        FVT p = SearchFVT(fvt_no, msg_wnd_index);
        if (p == null)
        {
            Debug.LogError("FVT Null!!" + fvt_no);
            return;
        }
        p.SetNoTimeScale();
    }

    //FVT生成
    public void Create(cGameMgr mgr)
    {
        // The template is built only once; later calls reuse it but reread the data tables.
        if (mFVT == null)
        {
            mFVT = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/FVT").GetComponent<FVT>();
            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(FVTTree, mFVT.transform);
            mFVT.gameObject.SetActive(false);
        }
        OpenFVT();
        // Mod texts are applied after the base table, since OpenModFVT looks rows up in mFVTData.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsUseMod)
        {
            OpenModFVT();
        }
    }
    FVT CreateFVT()
    {
        // Clones the template and places the clone under FVTTree.
        FVT Obj = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<FVT>(mFVT);
        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(FVTTree, Obj.transform);
        return Obj;
    }

    //---------------------------------------
    public void UpdateFVT(float t)
    {
        for (int i = 0; i < FVTList.Count; ++i)
        {
            // Skips null and inactive entries.
            if (FVTList[i] != null && FVTList[i].gameObject.activeSelf)
            {
                FVTList[i].UpdateFVT(t);
            }
        }
    }

    //----------------------------------
    public void OpenFVT()
    {
        string str = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString("fvt", "fvt_data");

        string[] tbl = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTblLine(str);

        //カテゴリカウント
        int no = -1;
        // Finds the header line containing "fvt_cnt:"; data rows follow it.
        for (int i = 0; i < tbl.Length; ++i)
        {
            if (tbl[i].Contains("fvt_cnt:"))
            {
                no = i;
                break;
            }
        }
        // The header's second field is the declared row count; a mismatch with the line count
        // minus one is logged but the declared count is still used.
        string[] cnt_tbl = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(tbl[no]);
        int tbl_size = int.Parse(cnt_tbl[1]);
        if (tbl_size != tbl.Length - 1)
        {
            Debug.LogError("fvt_cnt:" + tbl_size + "line:" + (tbl.Length - 1));
        }

        mFVTData = new FVTData[tbl_size];

        int i2 = 0;
        for (int i = 0; i < tbl_size; ++i)
        {
            i2 = 0;
            mFVTData[i] = new FVTData();
            // Row i is read from the line at no + 1 + i.
            string[] t = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(tbl[no + 1 + i]);
            // The first six fields, number, face and rect x, y, width and height, are parsed
            // outside the try, so a bad value there throws out of OpenFVT.
            mFVTData[i].FVTNo = int.Parse(t[i2++]);
            mFVTData[i].FaceNo = int.Parse(t[i2++]);
            mFVTData[i].r.x = float.Parse(t[i2++]);
            mFVTData[i].r.y = float.Parse(t[i2++]);
            mFVTData[i].r.width = float.Parse(t[i2++]);
            mFVTData[i].r.height = float.Parse(t[i2++]);
            // Optional fields follow; a parse failure logs the row and leaves the remaining fields
            // at their defaults.
            try
            {
                if (t.Length > i2)
                {
                    mFVTData[i].Effect = int.Parse(t[i2++]);
                }
                else
                {
                    Debug.LogError(i + "Err");
                }
                // A missing voice column becomes -1, which LoadFVT treats as no voice.
                if (t.Length > i2)
                    mFVTData[i].VoiceNo = int.Parse(t[i2++]);
                else
                    mFVTData[i].VoiceNo = -1;

                //text
                if (t.Length > i2)
                {
                    mFVTData[i].Str = t[i2++];
                    // "<BR>" markers become line breaks, so "a<BR>b" shows as two lines.
                    mFVTData[i].Str = mFVTData[i].Str.Replace("<BR>", "\n");
                }
            }
            catch
            {
                Debug.LogError(i + "Err");
            }
        }
    }
    public void OpenModFVT()
    {
        // Any failure in the mod table shows system message 204 instead of throwing.
        try
        {
            string str = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString("mod", "fvt_data");

            string[] tbl = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTblLine(str);

            //カテゴリカウント
            int no = -1;
            for (int i = 0; i < tbl.Length; ++i)
            {
                if (tbl[i].Contains("fvt_cnt:"))
                {
                    no = i;
                    break;
                }
            }
            string[] cnt_tbl = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(tbl[no]);
            int tbl_size = int.Parse(cnt_tbl[1]);
            if (tbl_size != tbl.Length - 1)
            {
                Debug.LogError("fvt_cnt:" + tbl_size + "line:" + (tbl.Length - 1));
            }

            int i2 = 0;
            for (int i = 0; i < tbl_size; ++i)
            {
                i2 = 0;
                string[] t = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(tbl[no + 1 + i]);
                int FVTno = int.Parse(t[i2++]);

                // Only rows whose number already exists in mFVTData are changed; unknown numbers
                // and rows without a text column leave the table as it was.
                FVTData p = SearchFVTData(FVTno);
                if (p != null)
                {
                    if (t.Length > i2)
                    {
                        p.Str = null;
                        p.Str = t[i2++];
                        p.Str = p.Str.Replace("<BR>", "\n");
                    }
                }
            }
        }
        catch
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 204);
        }
    }
}

//フェイスボイステキストデータ
public class FVTData
{
    public int FVTNo;
    public int FaceNo;
    /// <summary>
    /// Filled from columns three to six of the table row.
    /// </summary>
    public Rect r;
    /// <summary>
    /// Stays 0 when the row has no effect column.
    /// </summary>
    public int Effect;
    /// <summary>
    /// Set to -1 when the row has no voice column.
    /// </summary>
    public int VoiceNo;
    public string Str;
}
public class FVTSprite
{
    public Sprite SP;
    public int FaceNo;
    /// <summary>
    /// Destroys a sprite still held when the object is collected; ClearFace nulls SP first to skip
    /// this.
    /// </summary>
    ~FVTSprite()
    {
        if (SP != null)
        {
            UnityEngine.Object.DestroyImmediate(SP);
            SP = null;
        }
    }
}
public class FVTVoice
{
    public AudioClip Vo;
    public int VoiceNo;
}
