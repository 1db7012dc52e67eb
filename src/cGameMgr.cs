/*
 * Acts as the game-wide manager: it holds references to the scene, UI, sound, input and data
 * managers and forwards calls to them, mostly delegating without logic of its own. Two-player
 * features are handled in pairs, index 0 for the first screen and any other index for the second,
 * with the second side often touched only when IsBtlMode() is true. Shared runtime state lives
 * here, such as fog and volume interpolators, manager flags and pad counts, so per-frame steps
 * like UpdateFog, UpdateMasterVol and ChkPad need DeltaTime to be set first. Progress is saved to
 * and loaded from a binary file with a fixed 24-byte header followed by four data blocks in a set
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;

public partial class cGameMgr : SingletonMonoBehaviour<cGameMgr>
{
    //runtime
    public GameObject RootGameObject;
    public bool IsUseLiveSplit;
    /// <summary>
    /// Static, so one LiveSplit instance is shared by every cGameMgr and survives
    /// UseLiveSplit(true) being called again.
    /// </summary>
    public static LiveSplit mLiveSplit;
    public bool IsUseMod;
    public string mod_ver;
	public bool IsKB;
	public bool IsShojaku;
	public bool IsOP;
    public int MuseumStage;
    public bool StopTrainSound;

    public string DataPath;
    public bool IsInit;
	public AudioListener mListener;
	public Text mText;
	public Controll mControll;
	AsyncOperation Async;
	public DataMgr mDataMgr;
	public MaterialMgr mMaterialMgr;
	public VirtualSound mVirtualSound;

	public cSoundMgr SoundMgr;

	public ComicMgr mComicMgr;
	public cAssetLoader Loader;

	public SceneMgr mSceneMgr;

	public StationName StName;
	public StationName StName2P;

	public WinUI mWinUI;
	public FVT_Mgr FVTMgr;
	public TrainUI TrainUI;
	public TrainUI TrainUI2P;
	public cLineWorkParticle mLineWork;

	public MdlMgr mMdlMgr;
	public RailMgr mRailMgr;
	public AmbMgr mAmbMgr;
	public StageTblMgr mStageTblMgr;

	public MsgWnd mMsgWnd;
	public MsgWnd mMsgWnd2P;
	public InfoMsgMgr mInfoMsgMgr;

	public ScreeenCapture mScreeenCapture;

	public bool FrontCamChk;

	public Opening mOpening;
	public StaffRoll mStaffRoll;

	public GameObject TitleTree;

	public MenuSceneMgr mMenuSceneMgr;

	public UIRoot mUIRoot;

	public YakeiDoom mYakei;
	public YakeiDoom mYakei2P;

	public MainCamera mMainCamera;

	public YNWnd mPauseUI;
	public Transform PauseTree;

    /// <summary>
    /// Set once the pause menu's end-battle path starts, so a repeated Yes press does not start a
    /// second fade; cleared only in RemoveGamePause.
    /// </summary>
    bool _is_btlend;

	//system
	public RailLine TopRail;

	public TrainOrg[] mTrainOrg;

	public RailPosChecker mRailPosChecker;

	public MathRuler mMathRuler;
	public LengthChecker LenChkPrefab;
	public TrackSpring TrackSpringPrefab;

	public bool PlayedBGM;

	public bool IsOutofSight;

	//System
	Material SkyBoxMat;
	Cubemap SkyCube;
	/// <summary>
	/// XInputCnt, DPadCnt and AllPadCnt are refreshed by ChkPadCnt, with DPadCnt always derived as
	/// AllPadCnt minus XInputCnt; the old_ fields keep the previous counts for change detection.
	/// </summary>
	public int XInputCnt;
	public int DPadCnt;
	public int AllPadCnt;
	int old_all;
	int old_x;
	int old_d;
	/// <summary>
	/// Countdown in seconds until the next pad recount; starts at zero, so the first ChkPad call
	/// counts at once.
	/// </summary>
	float chk_time;
	public int ResoRefIndex;
	public int DrawDistanceIndex;
	Vector3 yakei_scale;
	public int MeterIndex;
	public int MenuBGMIndex;

    public FadeEntity mFade;

    public GameObject SceneTree;
    public GameObject Scene4KTree;

    public UITexture SceneTex;

    public GameObject SceneUITree;
	public Camera UICamera;

    public GameObject TrainUITree;
	public GameObject FVTTree;

	public LoadingBar mLoadingBar;
	public LoadURLMgr mLoadURLMgr;

	//game
	public MenuModeSelect._MenuMode GameMode;
	public Define.eStory SelectStory;
	public Define.eOrg[] SelTrain;
	public int[] SelTrainColor;

    public TrainAura mTrainAura;
	public BodyHitEffect BodyHitParticle;
	public BodyFireParticleEntity BodyFireParticle;
	public Panta PantaSparkParticle;
	public TrackFirePrefab TrackFire_L;
	public TrackFirePrefab TrackFire_R;
	public TrackBom mTrackBomPrefab;

	public Vector2 FireOffset;

	public bool Is2Screen;

	public string LoadStage_AssetName;
	public string LoadStage_Name;
	bool no_pause;

	public BGM TokyoNight;
	public BGM GN_Deki;
	public bool is_load_kq;
	public bool is_load_deki;
	public float StageBGMTime;
	BGMPlayer StageBGMPlayer;
	bool play_tokyo;
	BGMPlayer PlayKQ;
	bool play_deki;
	BGMPlayer PlayGN;
	float bgm_vol_rec_time;
	float bgm_vol_rec_chk;
	string async_load_bgm;

	bool is_jr2000;
	bool is_kq2100;
	bool is_4050;
	bool is_mu;
	bool is_uv;
	bool is_deki;

	public bool IsVSync;

	//cSystem
	public int Langage;
	public float UIBlockTime;
	System.Action BlockedCB;
	public float DeltaTime;
	public float FlyCamTime;
	public TrainBody ClashTrainBody;
	public float FlyCamTime2P;
	public TrainBody ClashTrainBody2P;
	float rate;
	float now_rate;
	public int RateCnt;
	public Vector3 ClashCamOffset;
	public Vector3 ClashCamOffset2P;

	System.Action StageLoadCompCB;

	public int CreatedOPTrainCnt;

	bool IsNarrow;
	bool IsRectTrain;

	public bool WaitOP;
	bool AppEnd;

	public RenderTexture m_ColorTex;
	public RenderTexture m_DepthTex;
	public RenderTexture m_LastTex;
	public RenderTexture mBtlColorTex;

	public Material BtlTexMat;

	Vector3 v;
	DissolveBox DissolveBoxPrefab;
	Vector3 BoundMin;
	Vector3 BoundMax;
	Bounds BoundData;
	Matrix4x4 TRS;

	public Texture BoundTex;
	public Texture EdgeTexture;

	//save / option
	public SaveData mSaveData = new SaveData();
	/// <summary>
	/// One entry per player pad; GetKey, GetKeyUp, GetKeyDown, GetXInput and UpdateXInput
	/// range-check the index against this length, while the axis accessors index it directly.
	/// </summary>
	public KeyData[] mKeyData = new KeyData[2];
	public int DataVer;
	public bool ShowComic;
	public int ScreenMax;
	public int HumanCnt = 1;
	public int SmokeIndex;
	public int Hurigana_Lang;

	//volume
	public cInter MasterBGMVol = new cInter();
	public cInter MasterSEVol = new cInter();
	public cInter BGMVol = new cInter();
	public cInter SEVol = new cInter();
	public cInter RainVol = new cInter();
	public cInter Humikiri_Vol = new cInter();
	public float MasterRainVol = 1f;
	public float MasterTalkVol = 1f;
	public float MasterClashVol = 1f;
	public float MasterTarbinVol = 1f;
	public float MasterKQVol = 1f;
	public float MasterUVVol = 1f;
	public float sound_vol = 1f;
	public float humikiri_vol = 1f;
	public float BtlSEVol = 1f;

	//fog
	public bool IsFog;
	public float FogDensity;
	public float LongFogDensity;
	/// <summary>
	/// FogInter and LongFogInter are started together by InitFog and ChangeFog, and SetFog copies
	/// their current values into FogDensity and LongFogDensity.
	/// </summary>
	public cInter FogInter = new cInter();
	public cInter LongFogInter = new cInter();
	public cInter BlindFogDensityInter = new cInter();
	public cInter BlindFogDensityInter2P = new cInter();

	//update
	public cBit32 MgrFlg = new cBit32();
	public float MgrUpdate;
	public float MgrUpdate_FPS;
	public float FramePer;
	public float PerTime;
	public cInter MgrUpdatePer = new cInter();
	public cInter m_Fire_UV = new cInter();
	public bool Option_FrameLoop = true;
	public bool TrainUpdate;

	//stage
	public int[] BtlPoint = new int[3];
	public int WinTrain = -1;
	public int ResetRailNo = -1;
	public List<TrainAura> CreatedTrainAura = new List<TrainAura>();
	public System.Action<bool> LoadStageComp;
	public System.Action<string, MoterSound> LoadMoterComp;
	public System.Action<string, BGM> LoadBGMComp;
	public List<string> StageBGMName = new List<string>();
	public List<BGM> mStageBGM = new List<BGM>();
	public int PlayedStageBGMNo = -1;

	//disc / music
	public int TrackInfoVer;
	public List<CD_Track_Info> mCD_Track_InfoList = new List<CD_Track_Info>();
	public List<DD_Data> mDD_DataList = new List<DD_Data>();
	public List<uint> SaveMusicList = new List<uint>();
	public List<uint> OpenCDList = new List<uint>();

	//table
	public List<TrainTbl> mTrainTbl = new List<TrainTbl>();
	public List<StoryTbl> mStoryTbl = new List<StoryTbl>();
	public List<SysMsgTbl> mSysMsgTbl = new List<SysMsgTbl>();
	public List<int> mBaseLoadComic = new List<int>();
	public List<MusicTbl> mMusicList = new List<MusicTbl>();
	public FileTbl mDLTbl;

	/// <summary>
	/// Counts consecutive version data files starting at ver101 and registers each one found as a
	/// data directory; the first gap stops the scan. For example, with ver101.sub and ver102.sub
	/// present and ver103.sub missing, both directories are added and DataVer becomes 103 - 101 =
	/// 2.
	/// </summary>
	public void ChkVerPath()
	{
		int i = 101;

		for (i = 101; i < 1000; i++)
		{
			if (File.Exists(GetAppPath() + "/InGameData/ver" + i + ".sub"))
			{
				Loader.AddDataDir("ver" + i);
			}
			else
			{
				// i - 101 is the number of files found before the gap, so DataVer is 0 when
				// ver101.sub itself is missing.
				DataVer = i - 101;
                break;
			}
		}
	}

    /// <summary>
    /// Turning on creates and initialises the shared LiveSplit only if none exists yet; turning off
    /// just drops the static reference.
    /// </summary>
    public void UseLiveSplit(bool flg)
    {
        IsUseLiveSplit = flg;

        if(IsUseLiveSplit)
        {
            if(mLiveSplit == null)
            {
                mLiveSplit = new LiveSplit();
                mLiveSplit.Create();
            }
        }
        else
        {
            if(mLiveSplit != null)
            {
                mLiveSplit = null;
            }
        }
    }

    public LiveSplit pLiveSplit()
    {
        return mLiveSplit;
    }

	/// <summary>
	/// Both feature flags are reset first, so a missing marker file leaves them off; the mod flag
	/// follows only from the presence of use_mod.txt.
	/// </summary>
	void ChkModFile()
	{
		IsUseMod = false;
        IsUseLiveSplit = false;

		if (System.IO.File.Exists(GetAppPath() + "/InGameData/use_mod.txt"))
		{
			IsUseMod = true;
		}

        // When the ja-JP marker file exists, the current thread's culture is switched, which
        // changes how later number and date formatting behaves.
        if (System.IO.File.Exists(GetAppPath() + "/InGameData/ja-JP.txt"))
		{
			CultureInfo Culture = new CultureInfo("ja-JP");
			CultureInfo.CurrentCulture = Culture;
		}
	}

	/// <summary>
	/// ChkKB and ChkShojaku each set their flag from a comparison of the local clock against a
	/// fixed date, so the result changes on its own once that date passes.
	/// </summary>
	void ChkKB()
	{
		DateTime dt = new DateTime(2021, 4, 1);


		IsKB = DateTime.Now >= dt;
	}

	void ChkShojaku()
	{
		DateTime dt = new DateTime(2022, 4, 1);


		IsShojaku = DateTime.Now >= dt;
	}

	public void ShowText(string str)
	{
		mText.text = str;
	}

	/// <summary>
	/// Screen 0's light camera is always reset; screen 1's only in battle mode, since that is when
	/// a second scene camera is in use. UpdateBluer follows the same rule.
	/// </summary>
	public void InitFlashObjectWaitTime()
	{
        mSceneMgr.GetSceneCamList(0).mLightCamera.InitFlashObjectWaitTime();

        if(IsBtlMode())
        {
            mSceneMgr.GetSceneCamList(1).mLightCamera.InitFlashObjectWaitTime();
        }
	}

	public void UpdateBluer(float p)
	{
        mSceneMgr.GetSceneCamList(0).mLightCamera.MBPower = p;

        if(IsBtlMode())
        {
            mSceneMgr.GetSceneCamList(1).mLightCamera.MBPower = p;
        }
	}

	void UpdateLightTex()
	{
        mSceneMgr.GetSceneCamList(0).mLightCamera.UpdateLightTex();
	}

	public AudioSource AddVirtualSound(AudioSource p)
	{
		return mVirtualSound.AddST(p);
	}

	/// <summary>
	/// Reports true when no WinUI exists, so callers treat a missing win screen as already shown.
	/// </summary>
	public bool IsShowWin()
	{
		if (mWinUI == null)
		{
			return true;
		}
		else
		{
			return mWinUI.gameObject.activeInHierarchy;
		}
	}

	public void ShowWin()
	{
		if (mWinUI != null)
		{
			mWinUI.Show();
		}
	}

	/// <summary>
	/// Any index other than 0, including negatives, selects the second-player object; pTrainUI,
	/// SetTrainUI and pYakeiDoom follow the same rule.
	/// </summary>
	public StationName pStName(int index)
	{
		if (index == 0)
		{
			return StName;
		}
		else
		{
			return StName2P;
		}
	}

	/// <summary>
	/// Remove is called on each TrainUI before its GameObject is destroyed, and the field is nulled
	/// so the per-frame update helpers skip it afterwards.
	/// </summary>
	void DestroyTrainUI()
	{
		if (TrainUI != null)
		{
			TrainUI.Remove();
			Destroy(TrainUI.gameObject);
			TrainUI = null;
		}

		if (TrainUI2P != null)
		{
			TrainUI2P.Remove();
			Destroy(TrainUI2P.gameObject);
			TrainUI2P = null;
		}
	}

	public TrainUI pTrainUI(int index)
	{
		if (index == 0)
		{
			return TrainUI;
		}
		else
		{
			return TrainUI2P;
		}
	}

	void SetTrainUI(int index, TrainUI p)
	{
		if (index == 0)
		{
			TrainUI = p;
		}
		else
		{
			TrainUI2P = p;
		}
	}

	/// <summary>
	/// Updates both players' train UI; each side is skipped while its TrainUI is null, so this is
	/// harmless in single-player mode.
	/// </summary>
	void UpdateTrainUI(float t)
	{
		UpdateTrainUI(0, t);
		UpdateTrainUI(1, t);
	}

	void UpdateTrainUI(int index, float t)
	{
		if (pTrainUI(index) != null)
		{
			pTrainUI(index).UI_Update(t);
		}
	}

	void UpdateTrainSound(float t)
	{
		UpdateTrainSound(0, t);
		UpdateTrainSound(1, t);
	}

	void UpdateTrainSound(int index, float t)
	{
		if (pTrainUI(index) != null)
		{
			pTrainUI(index).UpdateSound(t);
		}
	}

	void UpdateTrainIcon(float t)
	{
		UpdateTrainIcon(0, t);
		UpdateTrainIcon(1, t);
	}

	/// <summary>
	/// Position is updated before the icon so the icon is drawn from the current frame's position.
	/// </summary>
	void UpdateTrainIcon(int index, float t)
	{
		if (pTrainUI(index) != null)
		{
			pTrainUI(index).UIPosUpdate(t);
			pTrainUI(index).UpdateTrainIcon();
		}
	}

	/// <summary>
	/// Looks up the message by type and index and shows the entry for the current Langage for 3
	/// seconds; nothing is shown when the lookup returns null.
	/// </summary>
	public void SetMsg(Define.eSysMsgType msg_type, int msg_index)
	{
		SysMsgTbl p = SearchSysMsg((int)msg_type, msg_index);

		if (p != null)
		{
			mInfoMsgMgr.Set(p.Msg[Langage], Color.white, 3, p.IconName);
		}
	}

	/// <summary>
	/// Rejects null or empty text and cuts longer text to 60 characters, so a 75-character string
	/// shows as its first 60; returns whether a message was queued.
	/// </summary>
	public bool SetMsg(string str, float t)
	{
		if (str == null || 0 >= str.Length)
		{
			return false;
		}

		try
		{
			if (60 < str.Length)
			{
				str = str.Substring(0, 60);
			}
		}
		catch
		{
			return false;
		}

		mInfoMsgMgr.Set(str, Color.white, t, null);
		return true;
	}

    /// <summary>
    /// Widths up to 1920 place the scene texture under the normal tree and hide the 4K tree; a
    /// 2560-wide screen uses the 4K tree instead.
    /// </summary>
    public void ChangeResolution()
    {
        if(Screen.width <= 1920)
        {
            InitTransform(SceneTree.transform, SceneTex.transform);
            Scene4KTree.gameObject.SetActive(false);
        }
        else
        {
            InitTransform(Scene4KTree.transform, SceneTex.transform);
            Scene4KTree.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// The second-player dome is also told it belongs to player two, while the first-player slot is
	/// assigned as is.
	/// </summary>
	void SetYakei(int index, YakeiDoom p)
	{
		if (index == 0)
		{
			mYakei = p;
		}
		else
		{
			mYakei2P = p;

			if (mYakei2P != null)
			{
				mYakei2P.Set2P();
			}
		}
	}

	public YakeiDoom pYakeiDoom(int index)
	{
		if (index == 0)
		{
			return mYakei;
		}
		else
		{
			return mYakei2P;
		}
	}

	/// <summary>
	/// Steps each player's dome that exists, using the frame's MgrUpdate value.
	/// </summary>
	void UpdateYakei()
	{
		int i;

		for (i = 0; i < 2; i++)
		{
			if (pYakeiDoom(i) != null)
			{
				pYakeiDoom(i).UpdateYakei(MgrUpdate);
			}
		}
	}

	public GameObject MgrInstantiate(GameObject p)
	{
		return mDataMgr.MgrInstantiate(p);
	}

	public T MgrInstantiate<T>(UnityEngine.Object p) where T : class
	{
		return mDataMgr.MgrInstantiate<T>(p);
	}

	public void RemoveInstantiateGameObject()
	{
		mDataMgr.RemoveInstantiateGameObject();
	}

	public RenderTexture CreateRenderTex(int w, int h, int depth, RenderTextureFormat format)
	{
		return mDataMgr.CreateRenderTex(w, h, depth, format);
	}

	//テクスチャ破棄 (RenderTexture / Texture2D)
	public void DestroyTex(Texture tex)
	{
		if (tex != null)
		{
			Destroy(tex);
		}
	}

	/// <summary>
	/// Each texture goes through the single-texture overload, so null entries are skipped, and the
	/// list is emptied afterwards so it holds no destroyed references.
	/// </summary>
	public void DestroyTex(List<Texture2D> list)
	{
		if (list == null) { return; }
		for (int i = 0; i < list.Count; i++)
		{
			DestroyTex(list[i]);
		}
		list.Clear();
	}

	/// <summary>
	/// IndexTex entries are released through their own Remove rather than Destroy.
	/// </summary>
	public void DestroyTex(List<IndexTex> list)
	{
		if (list == null) { return; }
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null)
			{
				list[i].Remove();
			}
		}
		list.Clear();
	}

	//スプライト破棄
	public void DestroySprite(Sprite sp)
	{
		if (sp != null)
		{
			Destroy(sp);
		}
	}

	public void DestroySprite(List<Sprite> list)
	{
		if (list == null) { return; }
		for (int i = 0; i < list.Count; i++)
		{
			DestroySprite(list[i]);
		}
		list.Clear();
	}

	//マテリアル破棄
	public void RemoveMat(Material mat)
	{
		if (mat != null)
		{
			Destroy(mat);
		}
	}

	public void RemoveMat(List<Material> list)
	{
		if (list == null) { return; }
		for (int i = 0; i < list.Count; i++)
		{
			RemoveMat(list[i]);
		}
		list.Clear();
	}

	/// <summary>
	/// Unlike the List overload, the array is left as it is after its materials are destroyed.
	/// </summary>
	public void RemoveMat(Material[] list)
	{
		if (list == null) { return; }
		for (int i = 0; i < list.Length; i++)
		{
			RemoveMat(list[i]);
		}
	}

	//マテリアルを全部複製して mat_index のテクスチャを差し替える (戻り値は RemoveMat で破棄)
	public Material[] ChangeMatTex(Renderer ren, Texture tex, int mat_index)
	{
		if (ren == null)
		{
			return null;
		}
		// Every slot is copied, not only mat_index, so the renderer stops sharing any material
		// with other renderers; the caller owns the returned copies. An out-of-range mat_index
		// still installs the copies but changes no texture.
		Material[] mats = ren.sharedMaterials;
		Material[] ret = new Material[mats.Length];
		for (int i = 0; i < mats.Length; i++)
		{
			ret[i] = mats[i] != null ? Instantiate(mats[i]) : null;
		}
		if (mat_index >= 0 && mat_index < ret.Length && ret[mat_index] != null)
		{
			ret[mat_index].SetTexture(Define.Shader_MainTex, tex);
		}
		ren.sharedMaterials = ret;
		return ret;
	}

	//雨窓用: 直前の画面
	public void SetLastTex(Material mat)
	{
		if (mat != null)
		{
			mat.SetTexture(Shader.PropertyToID("_LastTex"), GetBtlTex());
		}
	}

	//雨窓用: 列車を青で描いたマスク (メインカメラの色)
	public void SetBlueMaskTex(Material mat)
	{
		if (mat != null)
		{
			mat.SetTexture(Shader.PropertyToID("_BlueMaskTex"), m_ColorTex);
		}
	}

	/// <summary>
	/// Yes/No labels and the prompt come from system message group 2, entries 6, 7 and 5; Yes leads
	/// to OnBtlEnd and No to ClosePause, and the third button is hidden.
	/// </summary>
	public void OpenPause()
	{
		if (mPauseUI == null)
		{
			return;
		}

        mPauseUI.YesBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 6);
        mPauseUI.NoBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 7);

        if (mPauseUI.OtherBtn != null)
		{
			mPauseUI.OtherBtn.gameObject.SetActive(false);
		}

		mPauseUI.Show(SearchSysMsgString(2, 5), OnBtlEnd, ClosePause, null);
	}

	/// <summary>
	/// Locks the pause window, starts a half-second fade-out and BGM fade together, then hands off
	/// to a coroutine that switches to the menu once the fade finishes.
	/// </summary>
	void OnBtlEnd()
	{
		if (mPauseUI == null)
		{
			return;
		}

        if (_is_btlend) return;

        _is_btlend = true;

		mPauseUI.DeActiveMode();

		FadeOut(0.5f);
        StopAllBGM(0.5f);

        StartCoroutine(WaitFade_ToMenu());
    }

    /// <summary>
    /// Polls once per frame until the fade's alpha interpolator stops, so toMenu runs only after
    /// the screen is fully faded.
    /// </summary>
    IEnumerator WaitFade_ToMenu()
    {
        while (!mFade.FadeAlpha.IsStop())
        {
            yield return null;
        }

        toMenu();
    }

    public void ClosePause()
	{
		if (mPauseUI == null)
		{
			return;
		}

		mPauseUI.Hide();
	}

	/// <summary>
	/// Created lazily once and kept inactive until OpenPause shows it; RemoveGamePause destroys it
	/// immediately and clears the end-battle guard so the next battle can end again.
	/// </summary>
	public void CreateGamePause()
	{
		if (mPauseUI == null)
		{
			mPauseUI = CreateObject("Prefab/PauseWnd", PauseTree).GetComponent<YNWnd>();
			mPauseUI.gameObject.SetActive(false);
		}
	}

	void RemoveGamePause()
	{
		if (mPauseUI != null)
		{
			mPauseUI.Remove();
			DestroyImmediate(mPauseUI.gameObject);
			mPauseUI = null;
		}

        _is_btlend = false;
	}

	public Vector3 MathCenterPos(Vector3 start_pos, Vector3 end_pos)
	{
		return mMathRuler.MathCenterPos(start_pos, end_pos);
	}

	public Transform MathOffsetPos(Transform start_t, Vector3 offset)
	{
		return mMathRuler.MathOffsetPos(start_t, offset);
	}

	/// <summary>
	/// LengthChecker and TrackSpring are each instantiated once under this object and left
	/// inactive, serving as templates.
	/// </summary>
	void CreateLengthChecker()
	{
		if (LenChkPrefab == null)
		{
			LenChkPrefab = CreateObject("Prefab/LengthChecker", transform).GetComponent<LengthChecker>();
			LenChkPrefab.gameObject.SetActive(false);
		}
	}

	void CreateTrackSpring()
	{
		if (TrackSpringPrefab == null)
		{
			TrackSpringPrefab = CreateObject("Prefab/TrackSpring", transform).GetComponent<TrackSpring>();
			TrackSpringPrefab.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// KQ sound counts as on only when the save option enables it and the KQ sound data has been
	/// loaded.
	/// </summary>
	public bool IsKQSound()
	{
		return mSaveData.IsKQSound() && is_load_kq;
	}

	/// <summary>
	/// Chooses the horn by the train's formation type; JR223, Mu2000, Pano, K800/K80 and H2300 each
	/// have their own call, and any other type plays nothing.
	/// </summary>
	public void Play223Hone(int train_index)
	{
		TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(train_index);

		if (org != null)
		{
			if (org.mBtlTrain.OrgInfo.Org == Define.eOrg.JR223)
			{
                mTrainOrg[train_index].Play223Hone();
			}
			else if (org.mBtlTrain.OrgInfo.Org == Define.eOrg.Mu2000)
			{
                mTrainOrg[train_index].PlayMuHone();
			}
			else if (org.mBtlTrain.OrgInfo.Org == Define.eOrg.Pano)
			{
                mTrainOrg[train_index].PlayPanoHone();
            }
			else if (org.mBtlTrain.OrgInfo.Org == Define.eOrg.K800 || org.mBtlTrain.OrgInfo.Org == Define.eOrg.K80)
			{
                mTrainOrg[train_index].PlayK800Hone();
            }
			else if (org.mBtlTrain.OrgInfo.Org == Define.eOrg.H2300)
			{
                mTrainOrg[train_index].PlayH2300Hone();
            }
		}
	}

	/// <summary>
	/// Each master volume is stepped only while its interpolator is still moving, unless is_abs
	/// forces a refresh; talk, voice and system SE volumes are pushed only on a forced refresh.
	/// </summary>
	public void UpdateMasterVol(bool is_abs = false)
	{
		//bgm
		if(is_abs || !MasterBGMVol.IsStop())
		{
			MasterBGMVol.UpDate(DeltaTime);
			SoundMgr.UpdateBGMVol();
		}

		//se
		if(is_abs || !MasterSEVol.IsStop())
		{
			MasterSEVol.UpDate(DeltaTime);
			SoundMgr.UpdateSEVol(MasterSEVol.Get());
		}

        if (is_abs)
        {
            mComicMgr.SetVol(MasterTalkVol);
            SoundMgr.SetVoVol(MasterTalkVol);
            SoundMgr.SetSysSEVol(MasterTalkVol);
        }
	}

	void InitSound()
	{
		BGMVol.Set(1);
		SEVol.Set(1);
		RainVol.Set(1);
		Humikiri_Vol.Set(1);
	}

	/// <summary>
	/// InCam and OutCam first reconfigure every train's track sound for the new camera state, then
	/// switch the camera and recheck the effect for that screen.
	/// </summary>
	public bool IsOutCamFlg(int screen_no)
	{
		return mSceneMgr.IsOutCamFlg(screen_no);
	}

	public void InCam(int screen_no)
	{
        if (mTrainOrg != null)
        {
            for (int i = 0; i < mTrainOrg.Length; i++)
            {
                mTrainOrg[i].SetUpTrackSound();
            }
        }
        mSceneMgr.InCam(screen_no);
		mSceneMgr.ChkTransamEffect(screen_no);
	}

	public void OutCam(int screen_no)
	{
		if(mTrainOrg != null)
		{
			for(int i = 0; i < mTrainOrg.Length; i++)
			{
				mTrainOrg[i].SetActiveTrackSound(true, false);
			}
		}
		mSceneMgr.OutCam(screen_no);
		mSceneMgr.ChkTransamEffect(screen_no);
	}

    public void SetMgrFlg(uint flg, bool b = true)
    {
        MgrFlg.SetFlg(flg, b);
    }

    public bool FlgChk(uint flg)
    {
        return MgrFlg.ChkFlg(flg);
    }

    /// <summary>
    /// Picks the skybox from IsOP, applies black exponential-squared fog, then refreshes
    /// environment lighting so ambient light follows the new skybox.
    /// </summary>
    public void InitFogDensity()
    {
        IsFog = true;

		SkyBoxMat = null;
        SkyCube = null;

		UpdateResoRef();

		if (IsOP)
		{
			SkyBoxMat = Resources.Load<Material>("Sky/Space_Nebula_Red");
		}
		else
		{
			SkyBoxMat = Resources.Load<Material>("Sky/FantasySky_Night1");
		}

		RenderSettings.skybox = SkyBoxMat;

		InitFog(Color.black);

		DynamicGI.UpdateEnvironment();
	}

	/// <summary>
	/// Resets both fog interpolators to fixed start densities and copies them into the public
	/// fields at once.
	/// </summary>
	public void InitFog(Color fog_color)
	{
		RenderSettings.fog = IsFog;
		RenderSettings.fogMode = FogMode.ExponentialSquared;
		RenderSettings.fogColor = fog_color;

		FogInter.Set(0.005f);
		LongFogInter.Set(0.001f);

		SetFog();
	}

	/// <summary>
	/// The long fog is stepped together with the normal fog and only while the normal one is still
	/// moving; ChangeFog starts both with the same duration, so they finish together.
	/// </summary>
	void UpdateFog(float t)
	{
		if(!FogInter.IsStop())
		{
			FogInter.UpDate(t);
			LongFogInter.UpDate(t);

			SetFog();
		}
	}

	public void SetFog()
	{
		FogDensity = FogInter.Get();
		LongFogDensity = LongFogInter.Get();
	}

    /// <summary>
    /// Starts both fog densities moving toward the new targets over t seconds; the public values
    /// change only as UpdateFog steps them.
    /// </summary>
    public void ChangeFog(float fog, float longfog, float t)
    {
        FogInter.Set(cInter.eInter.eSub, fog, t);
        LongFogInter.Set(cInter.eInter.eSub, longfog, t);

		SetFog();
    }

	/// <summary>
	/// A negative power selects the default 0.08. The chosen screen's interpolator is started and
	/// its blind camera, if present, receives the interpolator's current value.
	/// </summary>
	public void ChangeBlindFogDensity(float pow, float t, int screen_no = 0)
    {
		if(pow < 0.0f)
		{
			pow = 8.0f * 0.01f;
		}

		if(screen_no == 0)
		{
			BlindFogDensityInter.Set(cInter.eInter.eSub, pow, t);

			if(mSceneMgr.GetSceneCamList(0).mBlindCamera != null)
			{
				mSceneMgr.GetSceneCamList(0).mBlindCamera.BlindFogDensity = BlindFogDensityInter.Get();
			}
		}
		else
		{
			BlindFogDensityInter2P.Set(cInter.eInter.eSub, pow, t);

			if(mSceneMgr.GetSceneCamList(1).mBlindCamera != null)
			{
				mSceneMgr.GetSceneCamList(1).mBlindCamera.BlindFogDensity = BlindFogDensityInter2P.Get();
			}
		}
    }

    /// <summary>
    /// Counts down by DeltaTime and recounts pads every 5 seconds, showing menu message 91 when any
    /// count changed; with a DeltaTime of 0.016, that is about every 313 frames.
    /// </summary>
    public void ChkPad()
    {
        if(0.0f < chk_time)
        {
            chk_time -= DeltaTime;
        }

        if(chk_time <= 0.0f)
        {
            chk_time = 5.0f;

            if(ChkPadCnt())
            {
                SetMsg(Define.eSysMsgType.MenuMsg, 91);
            }
        }
    }

    /// <summary>
    /// For example, 3 connected joysticks of which 1 is XInput gives AllPadCnt 3, XInputCnt 1 and
    /// DPadCnt 2. An exception leaves the counts at their last values, so that check reports no
    /// change.
    /// </summary>
    bool ChkPadCnt()
    {
        old_all = AllPadCnt;
        old_x = XInputCnt;
        old_d = DPadCnt;

        try
        {
            AllPadCnt = Input.GetJoystickNames().Length;
            XInputCnt = mKeyData[0].GetPadCnt();
            DPadCnt = AllPadCnt - XInputCnt;
        }
        catch
        {
        }

        if(AllPadCnt != old_all || XInputCnt != old_x || DPadCnt != old_d)
        {
            return true;
        }

        return false;
    }

    void InitAxisConfig(int pad_index = 0)
	{
        mKeyData[pad_index].InitAxisConfig();
	}

	public bool GetAxisChk(int pad_index, int axis_index)
	{
		return mKeyData[pad_index].GetAxisChk(axis_index);
	}

	/// <summary>
	/// Negative or too-large pad indices do nothing here, and GetXInput returns eKeyList.MAX for
	/// them.
	/// </summary>
	public void UpdateXInput(int pad_index)
	{
        if (pad_index < 0 || pad_index >= mKeyData.Length)
        {
            return;
        }

        mKeyData[pad_index].UpdateXInput(pad_index);
	}

	public XInputDotNetPure.eKeyList GetXInput(int pad_index)
	{
        if (pad_index < 0 || pad_index >= mKeyData.Length)
        {
			return XInputDotNetPure.eKeyList.MAX;
        }

		return mKeyData[pad_index].GetXInput(pad_index);
	}

	public bool GetKey(int pad_index, KeyData.eKey key)
	{
		if (pad_index < 0 || pad_index >= mKeyData.Length)
		{
			return false;
		}

		return mKeyData[pad_index].GetKey(pad_index, key);
	}

	public bool GetKeyUp(int pad_index, KeyData.eKey key)
	{
		if (pad_index < 0 || pad_index >= mKeyData.Length)
		{
			return false;
		}

		return mKeyData[pad_index].GetKeyUp(pad_index, key);
	}

	public bool GetKeyDown(int pad_index, KeyData.eKey key)
	{
		if (pad_index < 0 || pad_index >= mKeyData.Length)
		{
			return false;
		}

		return mKeyData[pad_index].GetKeyDown(pad_index, key);
	}

	public void SetCamLAxis(int pad_index, bool flg)
	{
        mKeyData[pad_index].SetCamLAxis(flg);
	}

    public void SetCamRAxis(int pad_index, bool flg)
    {
        mKeyData[pad_index].SetCamRAxis(flg);
    }

	public bool GetCamLAxis(int pad_index)
	{
		return mKeyData[pad_index].GetCamLAxis();
	}

	public bool GetCamRAxis(int pad_index)
	{
		return mKeyData[pad_index].GetCamRAxis();
	}

	/// <summary>
	/// Reports the camera-left axis state only while the pad's IsLeftKey flag is set, and false
	/// otherwise; IsCamRAxis mirrors this with IsRightKey.
	/// </summary>
	public bool IsCamLAxis(int pad_index)
	{
		if (mKeyData[pad_index].IsLeftKey)
		{
			return mKeyData[pad_index].GetCamLAxis();
		}
		
		return false;
	}

	public bool IsCamRAxis(int pad_index)
	{
		if (mKeyData[pad_index].IsRightKey)
		{
			return mKeyData[pad_index].GetCamRAxis();
		}
		
		return false;
	}

	public void SetAxisChk(int pad_index, int axis_index, bool flg)
	{
		mKeyData[pad_index].SetAxisChk(axis_index, flg);
	}

	public bool GetAxisX(int pad_index, int axis_index)
	{
		return mKeyData[pad_index].GetAxisX(axis_index);
	}

	public void SetAxisX(int pad_index, int axis_index, bool flg)
	{
        mKeyData[pad_index].SetAxisX(axis_index, flg);
	}

	public bool GetAxisY(int pad_index, int axis_index)
	{
		return mKeyData[pad_index].GetAxisY(axis_index);
	}

	public void SetAxisY(int pad_index, int axis_index, bool flg)
	{
		mKeyData[pad_index].SetAxisY(axis_index, flg);
	}

    public bool GetAxisXD(int pad_index, int axis_index)
    {
        return mKeyData[pad_index].GetAxisXD(axis_index);
    }

    public void SetAxisXD(int pad_index, int axis_index, bool flg)
    {
        mKeyData[pad_index].SetAxisXD(axis_index, flg);
    }

	/// <summary>
	/// Stores the flag and shows or hides the message window views and the FVT tree; the
	/// second-player window is touched only in battle mode.
	/// </summary>
	public void SetShowComic(bool flg)
	{
		ShowComic = flg;

		if(mMsgWnd != null)
		{
			mMsgWnd.ViewTree.SetActive(flg);
		}

		if(IsBtlMode() && mMsgWnd2P != null)
		{
            mMsgWnd2P.ViewTree.SetActive(flg);
        }

		if(FVTMgr != null)
		{
			FVTMgr.FVTTree.gameObject.SetActive(flg);
		}
	}

    /// <summary>
    /// Indices 0 to 5 map to 64 times a power of two, so 3 gives 64 * 8 = 512; any other index
    /// falls back to 256.
    /// </summary>
    public void UpdateResoRef()
    {
        switch(ResoRefIndex)
        {
            case 0:
            RenderSettings.defaultReflectionResolution = 64;
            break;

            case 1:
            RenderSettings.defaultReflectionResolution = 128;
            break;

            case 2:
            RenderSettings.defaultReflectionResolution = 256;
            break;

            case 3:
            RenderSettings.defaultReflectionResolution = 512;
            break;

            case 4:
            RenderSettings.defaultReflectionResolution = 1024;
            break;

            case 5:
            RenderSettings.defaultReflectionResolution = 2048;
            break;

            default:
            RenderSettings.defaultReflectionResolution = 256;
            break;
        }
    }

	/// <summary>
	/// Each index sets night-dome scale, fog densities and camera far distance together, from 500
	/// at index 0 to 2500 at index 5; an unknown index uses index 2's values.
	/// </summary>
	public void UpdateDrawDistance()
	{
		switch(DrawDistanceIndex)
		{
			case 0:
			yakei_scale = new Vector3(0.2f, 0.2f, 0.2f);
			FogDensity = 0.005f;
			LongFogDensity = 0.003f;
			mSceneMgr.SetFar(500.0f);
			break;

			case 1:
			yakei_scale = new Vector3(0.3f, 0.3f, 0.3f);
			FogDensity = 0.005f;
			LongFogDensity = 0.0025f;
            mSceneMgr.SetFar(800.0f);
			break;

			case 2:
			yakei_scale = new Vector3(0.4f, 0.4f, 0.4f);
			FogDensity = 0.005f;
			LongFogDensity = 0.0015f;
            mSceneMgr.SetFar(1200.0f);
			break;

			case 3:
			yakei_scale = new Vector3(0.6f, 0.6f, 0.6f);
			FogDensity = 0.005f;
			LongFogDensity = 0.001f;
            mSceneMgr.SetFar(1600.0f);
			break;

			case 4:
			yakei_scale = new Vector3(0.8f, 0.8f, 0.8f);
			FogDensity = 0.005f;
			LongFogDensity = 0.001f;
			mSceneMgr.SetFar(2000.0f);
			break;

			case 5:
			yakei_scale = Vector3.one;
			FogDensity = 0.005f;
			LongFogDensity = 0.001f;
			mSceneMgr.SetFar(2500.0f);
            break;

			default:
			yakei_scale = new Vector3(0.4f, 0.4f, 0.4f);
			FogDensity = 0.005f;
			LongFogDensity = 0.0015f;
            mSceneMgr.SetFar(1200.0f);
			break;
		}
	}

	/// <summary>
	/// Marks the story open in the save data and, if asked, shows its entry from system message
	/// group 1, keyed by the story value.
	/// </summary>
	public void OpenStory(Define.eStory story, bool is_sys_msg = false)
	{
		mSaveData.SetOpenStory(story);

		if(is_sys_msg)
		{
			SysMsgTbl p = SearchSysMsg(1, (int)story);

			if (p != null)
			{
				mInfoMsgMgr.Set(p.Msg[Langage], Color.white, 3, p.IconName);
			}
		}
	}

	public void ClearStory(Define.eStory story)
	{
		mSaveData.SetClearStory(story);
	}

	public void OpenTrain(Define.eOrg org)
	{
		mSaveData.OpenTrain(org);
	}

	/// <summary>
	/// Group 0 of the system message table is keyed by the train's formation value.
	/// </summary>
	public void UseTrain(Define.eOrg org, bool is_sys_msg = false)
	{
		mSaveData.UseTrain(org);

		if(is_sys_msg)
		{
			SysMsgTbl p = SearchSysMsg(0, (int)org);

			if (p != null)
			{
				mInfoMsgMgr.Set(p.Msg[Langage], Color.white, 3, p.IconName);
			}
		}
	}

	/// <summary>
	/// Writes a 16-byte tag, one random byte and seven more random bytes, the first of them between
	/// 0 and 8, for a 24-byte header, then the four progress blocks; Load reads the blocks back in
	/// this order.
	/// </summary>
	public bool Save()
	{
		byte[] buf;

		try
		{
			buf = null;

			System.IO.FileStream fs0 = System.IO.File.Create(GetAppPath() + "/SystemSS.dat");
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs0);

			bw.Write(Encry.s_to_byte("DEN5_SYS", 16));

			// UnityEngine.Random.Range with integers excludes the upper bound, so each byte is
			// between 3 and 249.
			bw.Write((byte)UnityEngine.Random.Range(3, 250));

			int i;

			buf = new byte[7];
			for (i = 0; i < buf.Length; i++)
			{
				buf[i] = (byte)UnityEngine.Random.Range(3, 250);
			}
			buf[0] = (byte)UnityEngine.Random.Range(0, 9);

			bw.Write(buf);

			Write(bw, mSaveData.GetOpenStory());
			Write(bw, mSaveData.GetClearStory());
			Write(bw, mSaveData.GetOpenTrain());
			Write(bw, mSaveData.GetUseTrain());

			bw.Flush();
			bw.Close();

			fs0.Close();

			return true;
		}
		catch (System.Exception e)
		{
			Debug.LogError(e.ToString());
		}

		return false;
	}

	/// <summary>
	/// Resets the save data first, so a missing file leaves the defaults in place and still returns
	/// true.
	/// </summary>
	public bool Load()
	{
		try
		{
			mSaveData.Init();

			if(Loader.FileChk(GetAppPath() + "/SystemSS.dat"))
			{
				using (System.IO.FileStream fs0 = System.IO.File.OpenRead(GetAppPath() + "/SystemSS.dat"))
				using (System.IO.BinaryReader br0 = new System.IO.BinaryReader(fs0))
				{
					// Skips the same 16 + 1 + 7 = 24 header bytes that Save writes before the
					// first block.
					br0.ReadBytes(16);
					br0.ReadByte();
					br0.ReadBytes(7);

					mSaveData.SetOpenStory(Load(br0));
					mSaveData.SetClearStory(Load(br0));
					mSaveData.SetOpenTrain(Load(br0));
					mSaveData.SetUseTrain(Load(br0));

					br0.Close();

					fs0.Close();
				}
			}

			return true;
		}
		catch (System.Exception e)
		{
			Debug.LogError(e.ToString());
		}

		// Reached only after an exception: the file is rewritten from whatever mSaveData holds at
		// that point, and the result of that write is returned.
		return Save();
	}
}
