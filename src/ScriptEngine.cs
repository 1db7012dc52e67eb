/*
 * Runs the comic and event scripts owned by ParentMgr one command at a time. Each command becomes
 * calls on the game manager singleton, the trains, the two script cameras or this component's own
 * fades. UpdateScript is the per-frame entry point: it ticks the checker managers and reads the
 * skip and speed keys. It then calls Put for every started, unfinished script line, and Put runs
 * commands through UpDateScript until one reports that it must wait. A finished command calls Inq
 * to step its line forward and returns false to continue in the same frame; a waiting command
 * returns true to hold the line until a later frame. Screen 0 and screen 1 have paired fields,
 * picked by index 0 or any other value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script処理.
/// </summary>
public class ScriptEngine : ClassBase {

	/// <summary>
	/// 親.
	/// </summary>
	public ComicMgr ParentMgr;

	/// <summary>
	/// カメラ管理１.
	/// </summary>
	public ScriptCam mScriptCam;
	/// <summary>
	/// カメラ管理２(2P用).
	/// </summary>
	public ScriptCam mScriptCam2P;

    /// <summary>
    /// イベントチェック.
    /// </summary>
    public EventCheckerMgr mEventCheckerMgr;
    /// <summary>
    /// 停車チェック.
    /// </summary>
    public StationCheckerMgr mStationCheckerMgr;
    /// <summary>
    /// 停車チェック.
    /// </summary>
    public EventCheckerMgr mCpuCheckerMgr;
	/// <summary>
	/// イベントチェック.
	/// </summary>
	public EventCheckerMgr mRainCheckerMgr;

    /// <summary>
    /// 一時置き場.
    /// </summary>
    public Transform[] RailBuffPos;
    /// <summary>
    /// Runs parallel to RailBuffPos. Command 248 stores the copied rail line transform in
    /// RailBuffPos[N] and that line's parent Rail here. Command 316 later reads the BlockNo of the
    /// same slot, so 248 must run for a slot before 316 uses it.
    /// </summary>
    public Rail[] BuffPosRail;

	/// <summary>
	/// ユーザー操作で進行を止めるフラグ.
	/// </summary>
	public bool PushWait;
	/// <summary>
	/// ユーザー操作フラグ.
	/// </summary>
	public bool PushBtn;
	/// <summary>
	/// SKIP操作フラグ.
	/// </summary>
	public bool SkipBtn;
	/// <summary>
	/// Command 500 advances only while this is true. Inq clears it every time any line advances, so
	/// it has to be set again before each further 500 can pass.
	/// </summary>
	public bool InqWait;
	/// <summary>
	/// Inq sets this when the Speed key is still held and the next command waits for a press (60,
	/// or 74 with param[4] 0). UpdateScript then throws away the first release, so the press that
	/// ended the previous step does not also end the next wait.
	/// </summary>
	public bool BtnNutoralWait;
	/// <summary>
	/// Holds the line that is blocked on command 505 until LoadTrainComp runs. Only one load is
	/// requested while this is non-null, and Inq resets it to null when a line advances.
	/// </summary>
	public ScriptLine CompWaitLine;

	/// <summary>
	/// スクリプトプレイフラグ.
	/// </summary>
	public ulong ScriptEngineFlg = 0;

	/// <summary>
	/// BG.
	/// </summary>
	public cInter BGAlpha = new cInter();
	/// <summary>
	/// While BGAlpha is running, UpdateScript copies its value into this sprite's alpha every
	/// frame. Commands 56, 63 and 291 drive its visibility, fade and colour.
	/// </summary>
	public UI2DSprite BG;

	/// <summary>
	/// カメラアクション対象のトレインNO.
	/// </summary>
	public int ScCamTrain = -1;
	/// <summary>
	/// 作成中リスト.
	/// </summary>
	public List<ScriptTrain> mScriptTrainList = new List<ScriptTrain>();

	/// <summary>
	/// UpdateBluer passes this value to the manager's blur and ten times the value to line work. A
	/// target of 0.5 therefore gives a line percentage of 5.
	/// </summary>
	private cInter BluerPow = new cInter();
	/// <summary>
	/// UpdateAMBBox writes this value into the alpha of the colour sent to the sky object camera of
	/// screen 0; the 2P field does the same for screen 1. Awake starts both at 0.
	/// </summary>
	private cInter AMBBlackBoxAlpha = new cInter();
	private cInter AMBBlackBoxAlpha2P = new cInter();
	/// <summary>
	/// カメラアクション時の画面ブレ.
	/// </summary>
	public cInter BlindAtkPer = new cInter();
	/// <summary>
	/// Screen 1 counterpart of BlindAtkPer. Awake starts both at 1, StartBlindAtk moves the value
	/// toward 0 and EndBlindAtk moves it back to 1.
	/// </summary>
	public cInter BlindAtkPer2P = new cInter();

	/// <summary>
	/// Records whether screen 0 rain was running just before command 479 forced rain on or off.
	/// </summary>
	public bool Bk_Scene_Rain;

	/// <summary>
	/// 専用Audio.
	/// </summary>
	public AudioSource mScriptAudio;
	/// <summary>
	/// Selects the train whose top body position mScriptAudio is placed at every frame, through
	/// mVirtualSound.MathPos. A value of -1 (set by Awake and by command 497), or any index outside
	/// mTrainOrg, turns the tracking off.
	/// </summary>
	public int AudioTrainNo = -1;

	/// <summary>
	/// Holds one entry per train index with that train's 16384 flag, taken when command 563 put
	/// every train to sleep. Command 564 restores the trains from it and clears it. Command 126
	/// overwrites an entry when that entry exists.
	/// </summary>
	public List<bool> SleepBackup = new List<bool>();

	/// <summary>
	/// Tracks the progress of command 567 across train indices 0 and 1. A value of -1 means no
	/// sequence is running, and End resets it.
	/// </summary>
	public int story_engine_index = -1;

	/// <summary>
	/// TQ7300アウトランプ用.
	/// </summary>
	public Vector3 SCOutrunPos;
	/// <summary>
	/// Command 548 fills this together with SCOutrunPos. param[2] and param[3] give x and y of the
	/// position, param[4] gives the z rotation, and every other component is zeroed.
	/// </summary>
	public Vector3 SCOutrunRot;

	/// <summary>
	/// CreateTakmis creates this on demand and leaves it hidden. While it exists, UpdateCam moves
	/// it to the active camera every frame; End destroys it.
	/// </summary>
	public CamFrontTakmis mCamFrontTakmis;
	/// <summary>
	/// The attribute refers to the private _Takmis method, which sets the camera-front effect alpha
	/// to 1 over a time of 1 using eSub.
	/// </summary>
	[Button("_Takmis", "タクミサイル")]
	public int _takmis;


	/// <summary>
	/// Per-screen turbine models. CreateTarbine builds them on demand, UpdateScript ticks them only
	/// while they are active in the hierarchy, command 564 hides them and End destroys them.
	/// </summary>
	public TarbineMdl mTarbine;
	public TarbineMdl mTarbine2P;
	/// <summary>
	/// The attribute refers to the private _Tarbine method, which starts the screen 0 turbine.
	/// </summary>
	[Button("_Tarbine", "ガスタービン")]
	public int _tarbine;
	/// <summary>
	/// Holds the voice number chosen by command 565. A value of -1 means none is playing, which is
	/// how 565 tells its first call from later polls; commands 563 and 566 reset it.
	/// </summary>
	public int tarbine_fvt;
	/// <summary>
	/// Scratch value for a train's top rail, written by commands 508 and 555 just before they
	/// compare it.
	/// </summary>
	private int rail;

	/// <summary>
	/// プレイ中のScriptDataを返す.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <returns></returns>
	public ScriptCam pScriptCam(int index){
		// Any index other than 0 selects the 2P camera, so 1, -1 and 5 all return mScriptCam2P.
		if (index == 0) {
			return mScriptCam;
		} else {
			return mScriptCam2P;
		}
	}
	/// <summary>
	/// Uses the same 0/other split as pScriptCam. Returns true when the selected camera's type is
	/// eCam_2Train.
	/// </summary>
	public bool Is2TrainCam(int train_index){
		if (train_index == 0) {
			return mScriptCam.CamType == ScriptCam._eCamType.eCam_2Train;
		} else {
			return mScriptCam2P.CamType == ScriptCam._eCamType.eCam_2Train;
		}
	}


	/// <summary>
	/// 当たった体.
	/// </summary>
	private TrainBody AmbHitTrainBody;
	private TrainCollision AmbHitTrainBodyCol;

	/// <summary>
	/// 外部から当たった体の情報を反映(SetScript.BodyHitから実行される).
	/// </summary>
	/// <param name="body">.</param>
	/// <param name="hit_body">.</param>
	public bool BodyHit(TrainBody body, TrainCollision hit_body){
		// Stores the hit so command 555 can inspect it on its next poll. Inq and InitHitBody clear
		// it, so a hit only counts for the command that is current when it arrives. Always returns
		// false.
		AmbHitTrainBody = body;
		AmbHitTrainBodyCol = hit_body;
		return false;
	}

	/// <summary>
	/// フラグの条件を変えて処理する関数.
	/// </summary>
	/// <param name="flg"></param>
	/// <param name="b"></param>
	public void SetFlg(ulong flg, bool b = true){
		// Sets or clears every bit of flg. For example, SetFlg(8) followed by SetFlg(8192) leaves
		// 8200, and SetFlg(8, false) then brings the value back to 8192.
		if(b == true){ ScriptEngineFlg |= flg; }
		else{ ScriptEngineFlg &= ~flg; }
	}
	/// <summary>
	/// フラグがたっているか.
	/// </summary>
	/// <param name="flg"></param>
	public bool ChkFlg(ulong flg)
	{ return ((ScriptEngineFlg & flg) != 0); }

	/// <summary>
	/// Screen 0 uses bit 8 of ScriptEngineFlg and every other screen uses bit 8192. SetScriptCam
	/// and EndScriptCam write the same bits.
	/// </summary>
	public bool IsScriptCam(int screen_no){
		if (screen_no == 0) {
			return ChkFlg(8);
		} else {
			return ChkFlg(8192);
		}
	}
	public void SetScriptCam(int screen_no){
		if (screen_no == 0) {
			SetFlg(8, true);
		} else {
			SetFlg(8192, true);
		}
	}
	public void EndScriptCam(int screen_no){
		if (screen_no == 0) {
			SetFlg(8, false);
		} else {
			SetFlg(8192, false);
		}
	}

	/// <summary>
	/// Clears the creation list, shows BG at full alpha and builds the four checker managers before
	/// UpdateScript can use them. The blind values (1) and box alphas (0) are set to their resting
	/// values and pushed to both screens at once, so the scene is correct before the first
	/// interpolation step.
	/// </summary>
	void Awake()
	{
		mScriptTrainList.Clear();

		BG.gameObject.SetActive(true);
		BGAlpha.Set(1.0f);
		CreateEventCheckMgr();
		CreateRainCheckMgr();
		CreateStationCheckMgr();
		CreateCPUCheckMgr();

		BlindAtkPer.Set(1.0f);
		BlindAtkPer2P.Set(1.0f);
		UpdateBlindAtk(0);
		UpdateBlindAtk(1);

		ChangeAMBBkBox(0, 0.0f);
		ChangeAMBBkBox(1, 0.0f);
		UpdateAMBBox(0);
		UpdateAMBBox(1);

		AudioTrainNo = -1;
	}

	/// <summary>
	/// BGを非表示にする.
	/// </summary>
	public void HideBG(){
		BG.gameObject.SetActive(false);
	}

	/// <summary>
	/// Scriptの終了.
	/// </summary>
	public void End() {
		// Clears the scripted speed entries and camera state first, then destroys the effect
		// objects that were created on demand. Their create methods check for null, so a later
		// script that needs them builds them again.
		RemoveScriptTrain();
		ResetTransform();

		if (mCamFrontTakmis != null) {
			GameObject.DestroyImmediate(mCamFrontTakmis.gameObject);
		}
		if (mTarbine != null) {
			GameObject.DestroyImmediate(mTarbine.gameObject);
		}
		if (mTarbine2P != null) {
			GameObject.DestroyImmediate(mTarbine2P.gameObject);
		}

		story_engine_index = -1;
	}

	/// <summary>
	/// Ends script camera mode on both ScriptCam objects. It then makes one InitTransform call per
	/// RailBuffPos slot, passing this component's transform together with that slot.
	/// </summary>
	public void ResetTransform(){
		pScriptCam(0).EndScriptCam();
		pScriptCam(1).EndScriptCam();
		for (int i = 0; i < RailBuffPos.Length; i++) {
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, RailBuffPos[i].transform);
		}
	}
	/// <summary>
	/// Drops every ScriptTrain entry, so UpdateScript stops re-applying scripted speeds; the trains
	/// themselves are not otherwise touched here.
	/// </summary>
	public void RemoveScriptTrain()
	{
		for (int i = 0; i < mScriptTrainList.Count; i++) {
			if(mScriptTrainList[i] != null){
				mScriptTrainList[i] = null;
			}
		}
		mScriptTrainList.Clear();
	}


	/// <summary>
	/// カメラ演出時の画面ブレ開始.
	/// </summary>
	/// <param name="t"></param>
	public void StartBlindAtk(float t, int screen_no = 0){
		// Starts interpolating the chosen screen's blind value toward 0 over t using eSub, and
		// applies the current value at once. UpdateBlindPer continues the interpolation each
		// frame.
		if (screen_no == 0) {
			BlindAtkPer.Set(cInter.eInter.eSub, 0, t);
		} else {
			BlindAtkPer2P.Set(cInter.eInter.eSub, 0, t);
		}
		UpdateBlindAtk(screen_no);
	}
	/// <summary>
	/// カメラ演出時の画面ブレ終了.
	/// </summary>
	/// <param name="t"></param>
	public void EndBlindAtk(float t, int screen_no = 0){
		// Works like StartBlindAtk but moves toward 1, the resting value set in Awake.
		if (screen_no == 0) {
			BlindAtkPer.Set(cInter.eInter.eSub, 1, t);
		} else {
			BlindAtkPer2P.Set(cInter.eInter.eSub, 1, t);
		}
		UpdateBlindAtk(screen_no);
	}

    /// <summary>
    /// EventChkerManagerを作る.
    /// </summary>
    public void CreateEventCheckMgr()
    {
        // Each checker is created from a prefab under this transform only when the field is null,
        // so repeated calls add no duplicates. The event, rain and CPU checkers share the
        // EventCheckerMgr prefab and differ only in which update method UpdateScript calls on
        // them.
        if (mEventCheckerMgr == null)
        {
            mEventCheckerMgr = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/EventCheckerMgr", transform).GetComponent<EventCheckerMgr>();
        }
    }
    public void CreateCPUCheckMgr()
    {
        if (mCpuCheckerMgr == null)
        {
            mCpuCheckerMgr = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/EventCheckerMgr", transform).GetComponent<EventCheckerMgr>();
        }
    }
	public void CreateRainCheckMgr()
	{
		if (mRainCheckerMgr == null)
		{
			mRainCheckerMgr = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/EventCheckerMgr", transform).GetComponent<EventCheckerMgr>();
		}
	}
    /// <summary>
    /// StationCheckerMgrの作成.
    /// </summary>
    public void CreateStationCheckMgr()
    {
        // CreateStationNameMgr is called on every call, before the null check, so it runs even
        // when the station checker already exists.
        SingletonMonoBehaviour<cGameMgr>.Instance.CreateStationNameMgr();
        if (mStationCheckerMgr == null)
        {
            mStationCheckerMgr = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/StationChkMgr", transform).GetComponent<StationCheckerMgr>();
        }
    }

	/// <summary>
	/// CreateTarbine has to run first: it instantiates the model if needed and calls Create for the
	/// screen before TarbineStart is called.
	/// </summary>
	private void StartTarbine(int screen_no = 0){
		CreateTarbine(screen_no);
		pTarbineMdl(screen_no).TarbineStart();
	}
	/// <summary>
	/// Starts the screen 0 turbine; the Button attribute on _tarbine refers to this method.
	/// </summary>
	private void _Tarbine(){
		StartTarbine(0);
	}

	private void _Takmis(){
		SetTakmisAlpha(1.0f, 1.0f, cInter.eInter.eSub);
	}

	/// <summary>
	/// Index 0 selects mTarbine and any other index selects mTarbine2P. The result is null until
	/// CreateTarbine has built that model.
	/// </summary>
	private TarbineMdl pTarbineMdl(int index){
		if (index == 0) {
			return mTarbine;
		} else {
			return mTarbine2P;
		}
	}
	/// <summary>
	/// New models start inactive. Create is called on every call, including when the model already
	/// existed.
	/// </summary>
	private void CreateTarbine(int screen_no = 0){
		if (screen_no == 0) {
			if (mTarbine == null) {
				mTarbine = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/TarbineMdl", transform).GetComponent<TarbineMdl>();
				mTarbine.gameObject.SetActive(false);
			}
			mTarbine.Create(screen_no);
		} else {
			if (mTarbine2P == null) {
				mTarbine2P = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/TarbineMdl", transform).GetComponent<TarbineMdl>();
				mTarbine2P.gameObject.SetActive(false);
			}
			mTarbine2P.Create(screen_no);
		}
	}
	/// <summary>
	/// Returns early when the effect already exists, so SetTakmisAlpha and SetTakmisPos can call
	/// this freely. A new instance starts inactive.
	/// </summary>
	private void CreateTakmis(){
		if (mCamFrontTakmis != null) {
			return;
		}
		mCamFrontTakmis = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/CamFrontEffectTak", transform).GetComponent<CamFrontTakmis>();
		mCamFrontTakmis.gameObject.SetActive(false);
	}
	private void SetTakmisAlpha(float a, float t, cInter.eInter inter){
		if (mCamFrontTakmis == null) {
			CreateTakmis();
		}
		mCamFrontTakmis.SetAlpha(inter, a, t);
	}
	private void SetTakmisPos(cInter.eInter inter, float x, float y, float z, float t){
		if (mCamFrontTakmis == null) {
			CreateTakmis();
		}
		mCamFrontTakmis.SetPos(inter, x, y, z, t);
	}

	/// <summary>
	/// Scriptの更新.
	/// </summary>
	public void UpdateScript(float t) {
		// The turbines advance with the manager's DeltaTime rather than t. They are ticked before
		// the ParentMgr check, so they keep animating even when there is no comic list.
		if(pTarbineMdl(0) != null && pTarbineMdl(0).gameObject.activeInHierarchy) {
			pTarbineMdl(0).UpdateTarbine(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
		}
		if(pTarbineMdl(1) != null && pTarbineMdl(1).gameObject.activeInHierarchy) {
			pTarbineMdl(1).UpdateTarbine(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
		}

		// Without a parent or a comic list nothing else runs this frame: no checkers, no input
		// handling, no scripts and no fades.
		if(ParentMgr == null || ParentMgr.ComicList == null) {
			return;
		}

		//入力対応イベントチェック
		if(SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(2)
			&& SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0) != null){
			// This block runs only while the manager's flag 2 is set and train 0 exists. The
			// station check for train 1 is made only in battle mode.
			mEventCheckerMgr.EventChkUpdate(t);
			mStationCheckerMgr.StationChk(0, t, SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0).GetTop());
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode()) {
				mStationCheckerMgr.StationChk(1, t, SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(1).GetTop());
			}
			mRainCheckerMgr.RainChkUpdate(t);
			mCpuCheckerMgr.CPUChkUpdate(t);

			// The range check keeps an AudioTrainNo of -1 from being used as an index. The script
			// audio is moved to the top body of that train every frame.
			if (AudioTrainNo >= 0 && AudioTrainNo < SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length) {
				SingletonMonoBehaviour<cGameMgr>.Instance.mVirtualSound.MathPos(mScriptAudio, SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(AudioTrainNo).GetTopTrainBody().BodyPos.transform.position);
			}
		}

		//ボタン.
		if (SingletonMonoBehaviour<cGameMgr>.Instance.RateCnt == 0 && SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData != null && SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData.Length > 0 && SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[0] != null) {
			
			// Keys are read only when RateCnt is 0 and player 0's key data exists. Skip is tested
			// first. Otherwise the Speed key works over two frames: a key-down sets PushWait, and
			// a later key-up while PushWait is set becomes PushBtn for the commands that wait on a
			// press.
			SkipBtn = SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyUp(0, KeyData.eKey.Skip);
			if(SkipBtn) {
				SkipProc(t);
			} else if (PushWait) {
				PushBtn = SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyUp(0, KeyData.eKey.Speed);
				// Here the release that BtnNutoralWait marked as left over from the previous step
				// is used up, so PushBtn stays false and the wait it would have ended keeps
				// waiting.
				if(PushBtn && BtnNutoralWait){
					BtnNutoralWait = false;
					PushBtn = false;
				}
			} else {
				PushWait = SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyDown(0, KeyData.eKey.Speed);
			}
		}

		//すべてのScriptの更新.
		for (int i = 0; i < ParentMgr.ComicList.Count; i++) {
			// Only loaded, started and unfinished lines run, in ComicList order. A line earlier in
			// the list therefore sees state changed by a later line only on the next frame.
			if (ParentMgr.ComicList[i].sc != null && ParentMgr.ComicList[i].sc.IsLoad
				&& ParentMgr.ComicList[i].IsStart && !ParentMgr.ComicList[i].IsEnd) {
				Put (ParentMgr.ComicList[i], t);
			}
		}

		// PushBtn lasts for exactly one pass over the lines. Once every line has had the chance to
		// react, PushWait and PushBtn are both cleared so the press is not seen again next frame.
		if (PushBtn) { InitBtnWait(); }

		//作成中リストの更新.
		for (int i = 0; i < mScriptTrainList.Count; i++) {
			// An entry is kept only while its train still reports IsScriptSpeed. Its interpolated
			// speed is then applied through SetAdd every frame, even after the interpolation has
			// stopped. Removing at i and then stepping i back keeps the next entry from being
			// skipped.
			if (mScriptTrainList [i] != null && mScriptTrainList [i].org.mBtlTrain.IsScriptSpeed() == true) {
				if (mScriptTrainList [i].speed.IsStop() == false) {
					mScriptTrainList [i].speed.UpDate (t);
				}
				mScriptTrainList [i].org.mBtlTrain.SetAdd (mScriptTrainList [i].speed.Get (), 0.0f);
			} else {
				mScriptTrainList.RemoveAt (i);
				i--;
			}
		}

		//ブルームの更新
		if (BluerPow.IsStop() == false) {
			BluerPow.UpDate(t);
			UpdateBluer();
		}
		if (BGAlpha.IsStop() == false) {
			BGAlpha.UpDate(t);
			BG.alpha = BGAlpha.Get();
		}
		// The blind and box values follow the same pattern for each screen, in UpdateBlindPer and
		// UpdateAmbAlpha.
		UpdateBlindPer(t);
		UpdateAmbAlpha(t);
	}
	private void UpdateBlindPer(float t){
		if (BlindAtkPer.IsStop() == false) {
			BlindAtkPer.UpDate(t);
			UpdateBlindAtk(0);
		}
		if (BlindAtkPer2P.IsStop() == false) {
			BlindAtkPer2P.UpDate(t);
			UpdateBlindAtk(1);
		}
	}
	private void UpdateAmbAlpha(float t){
		if (AMBBlackBoxAlpha.IsStop() == false) {
			AMBBlackBoxAlpha.UpDate(t);
			UpdateAMBBox(0);
		}
		if (AMBBlackBoxAlpha2P.IsStop() == false) {
			AMBBlackBoxAlpha2P.UpDate(t);
			UpdateAMBBox(1);
		}
	}
	/// <summary>
	/// Index 0 targets screen 0 and any other index targets screen 1. With the default time of 0
	/// the target is reached at once and applied by the UpdateAMBBox call. Command 592 passes
	/// param[0], param[1] and param[2] as the index, alpha and time.
	/// </summary>
	public void ChangeAMBBkBox(int index, float to, float t = 0){
		if (index == 0) {
			AMBBlackBoxAlpha.Set(cInter.eInter.eSub, to, t);
		} else {
			AMBBlackBoxAlpha2P.Set(cInter.eInter.eSub, to, t);
		}
		UpdateAMBBox(index);
	}

	private void UpdateBluer(){
		SingletonMonoBehaviour<cGameMgr>.Instance.UpdateBluer(BluerPow.Get());
		SingletonMonoBehaviour<cGameMgr>.Instance.mLineWork.SetLinePer(0, BluerPow.Get() * 10.0f);
	}

	/// <summary>
	/// スキップボタンが押された時の処理.
	/// </summary>
	/// <param name="t"></param>
	private void SkipProc(float t)
	{
		// Only lines with IsSkip set take part. Each such line jumps to the next command 72 at or
		// after its current index and runs Put from there in this same frame, so that 72 executes
		// and turns IsSkip off. A line with no 72 ahead is logged and left where it was.
		for (int i = 0; i < ParentMgr.ComicList.Count; i++) {
			if (ParentMgr.ComicList[i].sc != null && ParentMgr.ComicList[i].sc.IsLoad
				&& ParentMgr.ComicList[i].IsStart && !ParentMgr.ComicList[i].IsEnd 
				&& ParentMgr.ComicList[i].IsSkip) {
				int cmd_no = SearchCmdNext(ParentMgr.ComicList[i], 72);
				if (cmd_no >= 0) {
					ParentMgr.ComicList[i].PutScliptNo = cmd_no;
					Put(ParentMgr.ComicList[i], t);
				} else {
					Debug.LogError(ParentMgr.ComicList[i].name + " NoSkipPoint!!");
				}
			}
		}
		SkipBtn = false;
	}

	/// <summary>
	/// カメラ更新.
	/// </summary>
	public void UpdateScriptCam(int train_no, float t){
		pScriptCam(train_no).CamUpdate(t);
	}

	/// <summary>
	/// Runs up to 100 commands of one line per call. UpDateScript returns true when the line must
	/// wait or is out of range, and false when it advanced or jumped, so up to 100 instant commands
	/// can run in one frame. An exception logs the failing command and ends the line rather than
	/// retrying it every frame. sc_line.UpdateScript runs after the loop in every case.
	/// </summary>
	private void Put(ScriptLine sc_line, float t) {
		for (int c = 0; c < 100; c++) {
			try {
				if (UpDateScript (sc_line, t)) {
					break;
				}
			} catch (System.Exception ex) {
				// After an Inq the index can be past the end, so the command itself is printed
				// only while the index is still inside the list.
				int point = sc_line.PutScliptNo;
				if (point < sc_line.sc.ScriptCmdList.Length) {
					Debug.LogError (sc_line.name + "cmd:" + point + " " + sc_line.sc.ScriptCmdList [point].cmd.ToString () + " " + ex.ToString ());
				} else {
					Debug.LogError (sc_line.name + "cmd:" + point + " " + ex.ToString ());
				}
				sc_line.End ();
				break;
			}
		}
		sc_line.UpdateScript (t);
	}

	/// <summary>
	/// Every command that finishes calls this. It clears the per-command state so the next command
	/// starts fresh (WaitTime 0, no SE, voice or wait-script state, no stored hit) and then moves
	/// to the next index. InqWait and CompWaitLine are engine-wide, so any line advancing clears
	/// them for all lines.
	/// </summary>
	private void Inq(ScriptLine sc_line){
		InqWait = false;
		CompWaitLine = null;
		sc_line.WaitTime = 0;
		sc_line.WaitSkipFlg = false;
		sc_line.PlaySEFlg = false;
		sc_line.ChkAudioPlayer = null;
		sc_line.EndWaitScript = null;
		sc_line.Play_FVT = -1;
		sc_line.PutScliptNo++;
		InitHitBody();
		// Past the end there is nothing to look ahead at; UpDateScript returns true there on its
		// next call.
		if (sc_line.PutScliptNo < 0 || sc_line.sc == null || sc_line.PutScliptNo >= sc_line.sc.ScriptCmdList.Length) { return; }
		// If Speed is still held and the command that is now current waits for a press, the coming
		// release is marked to be ignored (see UpdateScript).
		if (SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(0, KeyData.eKey.Speed)) {
			ScriptCmdData sc = sc_line.sc.ScriptCmdList [sc_line.PutScliptNo];
			if (sc.cmd == 60 || (sc.cmd == 74 && (int)sc.cmd_param[4] == 0)) {
				BtnNutoralWait = true;
			}
		}
	}
	private void InitBtnWait(){
		PushWait = false;
		PushBtn = false;
	}

	/// <summary>
	/// コマンド毎の更新処理.
	/// </summary>
	private bool UpDateScript(ScriptLine sc_line, float t) {
		// Returns true to stop this line for the frame and false to let Put run the next command.
		// Most cases call Inq and return false. Waiting cases return true without Inq, so the same
		// command is polled again next frame. Jump cases move PutScliptNo through GotoLabel,
		// ReturnLabel or SearchCmdNext.
		if (sc_line.PutScliptNo < 0 || sc_line.sc == null || sc_line.PutScliptNo >= sc_line.sc.ScriptCmdList.Length) { return true; }
		ScriptCmdData sc = sc_line.sc.ScriptCmdList [sc_line.PutScliptNo];

		// A press while a button target from command 524 is pending sends the line to that label
		// before the current command runs. If the command after the label is a press wait (60),
		// that wait is passed as well and the press is used up, so one press never satisfies two
		// waits.
		if (PushBtn && sc_line.BtnGotoNo > 0) {
			GotoLabel (sc_line, sc_line.BtnGotoNo.ToString ());
			sc_line.BtnGotoNo = -1;
			if (sc_line.sc.ScriptCmdList [sc_line.PutScliptNo].cmd == 60) {
				Inq (sc_line);
				InitBtnWait ();
			}
			// sc is loaded again because the jump changed the index.
			sc = sc_line.sc.ScriptCmdList [sc_line.PutScliptNo];
		}

		short cmd = sc.cmd;
		switch (cmd) {
		// End is followed by break, which reaches the final return true, so the line stops for
		// this frame.
		case 57:  //eScriptCmdList.eSCR_END_SCRIPT:
			sc_line.End ();
			break;
		case 30:  //eScriptCmdList.eSCR_BTL_START:
			SingletonMonoBehaviour<cGameMgr>.Instance.BtlStart();
			Inq(sc_line);
			return false;
		case 31:  //eScriptCmdList.eSCR_BTL_END:
			SingletonMonoBehaviour<cGameMgr>.Instance.BtlEnd();
			Inq(sc_line);
			return false;
		case 492:  //eScriptCmdList.eSCR_USJ_GOAL_TANUKI:
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsStoryMode()) {
				StartScript(SearchScriptType(Define.eEventType.GoalEvent));
			}
			Inq (sc_line);
			return false;
		case 269:  //eScriptCmdList.eSCR_START_BGM:
			// When train 0 is a KQ2199 or KQ21XX, stage BGM 0 is not started while IsKQSound and
			// flag 2 are both true. The command still advances in that case.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length > 0) {
				if (SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg (0).mBtlTrain.OrgInfo.Org == Define.eOrg.KQ2199 || SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0).mBtlTrain.OrgInfo.Org == Define.eOrg.KQ21XX) {
					if ((int)sc.cmd_param[0] == 0 && SingletonMonoBehaviour<cGameMgr>.Instance.IsKQSound() && SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(2)) {
						Inq(sc_line);
						return false;
					}
				}
			}
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayStageBGM((int)sc.cmd_param[0]);
			Inq (sc_line);
			return false;
		case 470:  //eScriptCmdList.eSCR_START_BGM_OFS:
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayStageBGM((int)sc.cmd_param[0], sc.cmd_param[1]);
			Inq (sc_line);
			return false;
		case 80:  //eScriptCmdList.eSCR_BGM_VOLUME:
			// param[0] is a volume in hundredths and param[1] a time in sixtieths, so 50 and 30
			// give 0.5 over 0.5. param[2] is passed first as the target.
			SingletonMonoBehaviour<cGameMgr>.Instance.ChangeStageBGMVol((int)sc.cmd_param[2], sc.cmd_param[0] / 100.0f, sc.cmd_param[1] / 60.0f);
			Inq (sc_line);
			return false;
		case 560:  //eScriptCmdList.eSCR_BGM_PAUSE:
			SingletonMonoBehaviour<cGameMgr>.Instance.PauseBGMVol((int)sc.cmd_param[0], (int)sc.cmd_param[1]);
			Inq (sc_line);
			return false;
		case 482:  //eScriptCmdList.eSCR_SE_VOLUME:
			SingletonMonoBehaviour<cGameMgr>.Instance.ChangeSEVol(sc.cmd_param[0] / 100.0f, sc.cmd_param[1] / 60.0f, (cInter.eInter)sc.cmd_param[2]);
			Inq (sc_line);
			return false;
		case 532:  //eScriptCmdList.eSCR_SE_VOLUME_HUMIKIRI:
			SingletonMonoBehaviour<cGameMgr>.Instance.SetHumikiriVol((cInter.eInter)sc.cmd_param[2], sc.cmd_param[0] / 100.0f, sc.cmd_param[1] / 60.0f);
			Inq (sc_line);
			return false;
		case 299:  //eScriptCmdList.eSCR_STOP_BGM:
			SingletonMonoBehaviour<cGameMgr>.Instance.StopStageBGM((int)sc.cmd_param[0], sc.cmd_param[1] / 60.0f);
			Inq (sc_line);
			return false;
		case 67:  //eScriptCmdList.eSCR_WAIT_TIME:
			// param[0] is in sixtieths, so 90 gives a WaitTime of 1.5. A WaitTime of 0 means the
			// wait has not started: the first call loads it, and a zero or negative value advances
			// at once. Each call subtracts t divided by GameSpeed(). With t at 0.02 and GameSpeed
			// at 2 the value drops by 0.01 per call, so 1.5 takes 150 calls.
			if (sc_line.WaitTime <= 0) {
				sc_line.WaitTime = sc.cmd_param [0] / 60.0f;
				if(sc_line.WaitTime <= 0){
					Inq (sc_line);
					return false;
				}
			}
			if(sc_line.WaitTime >= 0){
				sc_line.WaitTime -= t / SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed();
				if(sc_line.WaitTime <= 0){
					Inq (sc_line);
					return false;
				}
			}
			return true;
		case 89:  //eScriptCmdList.eSCR_COMIC_SPEED:
			SingletonMonoBehaviour<cGameMgr>.Instance.ChangeSpeed(sc.cmd_param[0], sc.cmd_param[1]/60.0f, sc.cmd_param[2]);
			Inq (sc_line);
			return false;
		case 439:  //eScriptCmdList.eSCR_HUD:  //ホログラム表示.
			// Sets manager flag 32768, as the camera commands do, then shows or hides the HUD over
			// param[1]/60. This applies to screen 0 and, when it exists, screen 1.
			SingletonMonoBehaviour<cGameMgr>.Instance.SetMgrFlg(32768, true);
			float hud_t = sc.cmd_param[1]/60.0f;
			if (sc.cmd_param[0] > 0) {
				SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(0).ShowUI(hud_t);
				if (SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(1) != null) {
					SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(1).ShowUI(hud_t);
				}
			} else {
				SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(0).HideUI(hud_t);
				if (SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(1) != null) {
					SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(1).HideUI(hud_t);
				}
			}
			Inq(sc_line);
			return false;
		case 556:  //eScriptCmdList.eSCR_IS_TAILER_BTL:  //タイム表示中はすぎない.
			// Returns true in every branch, so this line's frame always ends here. The first call
			// shows the battle win window, or the record UI outside battle, and advances. If it is
			// already showing, the line stays on this command.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode()) {
				if(SingletonMonoBehaviour<cGameMgr>.Instance.IsShowWin() == false){
					SingletonMonoBehaviour<cGameMgr>.Instance.ShowWin();
					Inq(sc_line);

				}
				return true;
			} else {
				if(SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(0).RecordUITree.activeSelf == false){
					SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(0).ShowRecord();
					Inq(sc_line);
				}
				return true;
			}
		case 460:  //eScriptCmdList.eSCR_IN_CAM:
			SingletonMonoBehaviour<cGameMgr>.Instance.SetMgrFlg(32768, true);
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg != null && SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length > 0) {
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg [0].CamModeChange (3);
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg [0].UpdateTrainCam (SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SceneCam1P.mMainCamera.ThisCam);
				if(SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode()){
					SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg [1].CamModeChange (3);
					SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg [1].UpdateTrainCam (SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SceneCam2P.mMainCamera.ThisCam);
				}
			}
			Inq (sc_line);
			return false;
		case 548:  //eScriptCmdList.eSCR_TQ7300_OWNER:  //TQ7300の車両にアウトラン起動を設定.
			// Stores the outrun pose in SCOutrunPos and SCOutrunRot. The train in param[0] gets
			// its outrun light, and body param[1] gets the outrun flag only when that index is
			// below BodyList.Length.
			SCOutrunPos = Vector3.zero;
			SCOutrunPos.x = sc.cmd_param[2];
			SCOutrunPos.y = sc.cmd_param[3];
			SCOutrunRot = Vector3.zero;
			SCOutrunRot.z = sc.cmd_param[4];
			TrainOrg tq_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			if (tq_org != null) {
				tq_org.SetOutRunLight();
				int tq_index = (int)sc.cmd_param[1];
				if (tq_index < tq_org.BodyList.Length) {
					tq_org.BodyList[tq_index].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_SCRIPT_OUTRUN, true);
				}
			}
			Inq(sc_line);
			return false;
		case 419:  //eScriptCmdList.eSCR_REAR_WIPER_INIT:  //リアワイパーの状態を動いている途中から止まっていない所から
			TrainOrg wiper_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			if(wiper_org != null){
				wiper_org.SetWiper(false);
			}
			Inq (sc_line);
			return false;
		case 499:  //eScriptCmdList.eSCR_TRAIN_UPDATE:
			SingletonMonoBehaviour<cGameMgr>.Instance.SetMgrFlg(4, sc.cmd_param[0] > 0 ? true : false);
			Inq (sc_line);
			return false;
		case 298:  //eScriptCmdList.eSCR_STOP_SOUND_3D:
			SingletonMonoBehaviour<cGameMgr>.Instance.Stop3D(sc.cmd_param[0] > 0 ? true : false);
			Inq (sc_line);
			return false;
		case 590:  //eScriptCmdList.eSCR_BTL_WND:
			ParentMgr.SetBtlTree((int)sc.cmd_param[0], sc_line);
			Inq(sc_line);
			return false;
		case 591:
			sc_line.SetMsgWndIndex((int)sc.cmd_param[0]);
			Inq(sc_line);
			return false;

		case 153:  //eScriptCmdList.eSCR_BLUEWORK_INIT:  //ブルーワーク動線の描画位置の初期化.
			BluerPow.Set (0);
			UpdateBluer();
			Inq (sc_line);
			return false;
		case 154:  //eScriptCmdList.eSCR_BLUEWORK_FADE:  //ブルーワーク動線をだんだん現す.
			// param[1] is in tenths, so 0 to 9 gives 0 to 0.9; the time is param[2]/60 and the
			// curve is param[3]. UpdateBluer applies the starting value now, and UpdateScript
			// continues the fade.
			BluerPow.Set((cInter.eInter)sc.cmd_param [3], sc.cmd_param [1]/10.0f, sc.cmd_param [2]/60.0f); //0-9
			UpdateBluer();
			Inq (sc_line);
			return false;

		case 54:  //eScriptCmdList.eSCR_BLOCK:  //固定カメラ
			// param[3] is optional; shorter command data falls back to 0.
			int no_zero = 0;
			if(sc.cmd_param.Length > 3){ no_zero = (int)sc.cmd_param[3]; }
			sc_line.SetSceneTx ((int)sc.cmd_param [0], sc.cmd_param [1], sc.cmd_param [2], no_zero);
			Inq (sc_line);
			return false;
		case 59:  //eScriptCmdList.eSCR_ERASE_BLOCK:  //削除
			// Erasing reuses SetSceneTx with -1 for both values and for the last argument.
			sc_line.SetSceneTx ((int)sc.cmd_param [0], -1.0f, -1.0f, -1);
			Inq (sc_line);
			return false;
		case 171:  //eScriptCmdList.eSCR_NO_RUN:  //動かない.
			SingletonMonoBehaviour<cGameMgr>.Instance.SetTrainFlg((int)sc.cmd_param[0], 131072, sc.cmd_param[1] > 0);
			Inq (sc_line);
			return false;
		case 126:  //eScriptCmdList.eSCR_SLEEP_TRAIN:  //強制停車.
			// The flag is set through the manager and the train is put to sleep directly. The
			// SleepBackup entry is overwritten when one exists (after 563 and before 564), so 564
			// restores this newer state instead of the older one.
			SingletonMonoBehaviour<cGameMgr>.Instance.SetTrainFlg((int)sc.cmd_param[0], 16384, sc.cmd_param[1] > 0);
			TrainOrg te_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			if (te_org != null) {
				te_org.Sleep(sc.cmd_param[1] > 0);
			}
			try{
			if (SleepBackup.Count > (int)sc.cmd_param [0]) {
				SleepBackup [(int)sc.cmd_param [0]] = sc.cmd_param [1] > 0;
			} }catch{
				Debug.LogError("SLEEP_TRAIN Err!!" + SleepBackup.Count);
			}
			Inq (sc_line);
			return false;
		case 505:  //eScriptCmdList.eSCR_LOAD_BTL_TRAIN:
			// The load is requested only once, when no line is waiting. Every call returns true,
			// and LoadTrainComp advances the line through CompWaitLine. If another line already
			// holds CompWaitLine, this line just waits.
			if (CompWaitLine == null) {
				CompWaitLine = sc_line;
				SingletonMonoBehaviour<cGameMgr>.Instance.LoadBtlTrain ((Define.eOrg)sc.cmd_param [1], (int)sc.cmd_param [0], LoadTrainComp);
			}
			return true;
		case 563:  //eScriptCmdList.eSCR_START_TARBINE:  //ガスタービン.
			// param[0] picks the turbine screen, 0 when absent. Outside battle mode each train's
			// current 16384 flag is backed up before the train is put to sleep. Missing trains get
			// false, so SleepBackup indices match train indices. Train updates are then switched
			// off.
			int tb_id = 0;
			if (sc.cmd_param.Length > 0) { tb_id = (int)sc.cmd_param [0]; }
			tarbine_fvt = -1;
			SleepBackup.Clear();
			if(SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode() == false){
				for (int i = 0; i < SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length; i++) {
					TrainOrg to = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg (i);
					if (to != null) {
						SleepBackup.Add (to.mBtlTrain.ChkFlg (16384));
						to.Sleep (true);
					} else {
						SleepBackup.Add (false);
					}
				}
				SingletonMonoBehaviour<cGameMgr>.Instance.TrainUpdate = false;
			}
			StartTarbine(tb_id);
			Inq(sc_line);
			return false;
		case 564:  //eScriptCmdList.eSCR_END_TARBINE:
			int tb_id2 = 0;
			if (sc.cmd_param.Length > 0) { tb_id2 = (int)sc.cmd_param [0]; }
			// Restores each train's flag and sleep state from SleepBackup by index, then hides the
			// turbine. An index error is caught and logged. Train updates are switched back on and
			// the backup is cleared whatever happened.
			try{
				if(SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode() == false){
					for (int i = 0; i < SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length; i++) {
						SingletonMonoBehaviour<cGameMgr>.Instance.SetTrainFlg (i, 16384, SleepBackup [i]);
						TrainOrg to = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg (i);
						if (to != null) {
							to.Sleep (SleepBackup [i]);
						}
					}
				}
				if (pTarbineMdl (tb_id2) != null) {
					pTarbineMdl(tb_id2).Hide ();
				}
			}catch{
				Debug.LogError("END_TARBINE Err!!" + SleepBackup.Count);
			}
			SleepBackup.Clear();
			SingletonMonoBehaviour<cGameMgr>.Instance.TrainUpdate = true;
			// Train 0 then gets its turbine smoke and, when it is a block checker, a fresh block
			// check.
			TrainOrg htc_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0);
			if (htc_org != null) {
				htc_org.TarbinSmoke();
				if (htc_org.IsBlockCheker) {
					htc_org.BlockCheck();
				}
			}
			Inq(sc_line);
			return false;
		case 378:  //eScriptCmdList.eSCR_START_TARBINE_EG27:  //G27互換エンジン.
			// Deki trains run StoryGN; every other train starts its turbine with factor 1.2.
			TrainOrg eg_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			if (eg_org != null) {
				if (eg_org.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki) {
					eg_org.StoryGN();
				} else {
					eg_org.TarbinStart (1.2f);
				}
			}
			Inq (sc_line);
			return false;
		case 572:  //eScriptCmdList.eSCR_UV_BTL:  //限界突破.
			TrainOrg uv_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			if (uv_org != null) {
				if (sc.cmd_param[1] > 0) {
					if (SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(uv_org.TrainNo) != null) {
						// The target speed is 180 plus 10 per RB26Cnt, capped at 200: a count of 1
						// gives 190, and a count of 3 gives 210, which becomes 200. Only a train
						// slower than the target is accelerated, over (target - current) / 40, so
						// going from 120 to 190 takes 70/40 = 1.75. RB26Cnt is read again after
						// UseRB26 for the turbine factor, 1.0 plus 0.15 per count.
						float speed = 180 + SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(uv_org.TrainNo).mUVFire.RB26Cnt * 10.0f;
						if (speed > 200) { speed = 200; }
						if(SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(uv_org.GetSpeed()) < speed){
							float ts = (speed - SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(uv_org.GetSpeed())) / 40;
							SetTrainSpeed(uv_org, SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(speed), cInter.eInter.eAdd, ts);
						}
						SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(uv_org.TrainNo).mUVFire.UseRB26();
						uv_org.TarbinStart (1.0f + SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(uv_org.TrainNo).mUVFire.RB26Cnt * 0.15f);
						uv_org.mBtlTrain.SetFlg (0x008000, true);
						SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(uv_org.TrainNo).mTrainSound.UV_Play ();
					}
				} else {
					// A param[1] of 0 or less undoes the boost: the turbine ends, flag 0x008000 is
					// cleared, the UV state is reset and its sound stops.
					if (SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(uv_org.TrainNo) != null) {
						uv_org.TarbinEnd ();
						uv_org.mBtlTrain.SetFlg (0x008000, false);
						SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI (uv_org.TrainNo).mUVFire.ResetUV ();
						SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(uv_org.TrainNo).mTrainSound.UV_Stop ();
					}
				}
			}
			Inq (sc_line);
			return false;
		case 155:  //eScriptCmdList.eSCR_TRACK_BOMB:  //線路爆弾.
			TrainOrg tb_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg ((int)sc.cmd_param [0]);
			if (tb_org != null) {
				SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(tb_org.TrainNo).mTrainSound.UV_Stop ();
				tb_org.TrackBomb ((int)sc.cmd_param [1]);
			}
			Inq (sc_line);
			return false;
		case 571: //eScriptCmdList.eSCR_223_HONE:  //223阻害.
			SingletonMonoBehaviour<cGameMgr>.Instance.Play223Hone((int)sc.cmd_param[0]);
			Inq (sc_line);
			return false;
		case 573:  //eScriptCmdList.eSCR_PLAY_COMP_SE:  //特定歌手のサウンドを再生
			TrainOrg se_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg ((int)sc.cmd_param [0]);
			if (se_org != null) {
				se_org.PlaySE((int)sc.cmd_param [1], (int)sc.cmd_param [2]);
			}
			Inq (sc_line);
			return false;
		case 574:  //eScriptCmdList.eSCR_TMR_WIN:  //難易度が低いカウンター勝利.
			// Only train 0 is checked, and Win is called only when it is an H2300 or an AE86.
			TrainOrg win_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg (0);
			if (win_org != null) {
				if(win_org.mBtlTrain.OrgInfo.Org == Define.eOrg.H2300
					|| win_org.mBtlTrain.OrgInfo.Org == Define.eOrg.AE86){ win_org.Win (); }
			}
			Inq (sc_line);
			return false;
		case 575:  //eScriptCmdList.eSCR_DEKI_BACK_OPEN:  //出吉リアウィング.
			// Each of the Deki commands that follow acts only when the train in param[0] exists
			// and is a Deki; otherwise the command just advances.
			TrainOrg do_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg ((int)sc.cmd_param [0]);
			if (do_org != null) { if(do_org.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki){do_org.Deki_BackOpen (sc.cmd_param [1]);} }
			Inq (sc_line);
			return false;
		case 576:  //eScriptCmdList.eSCR_DEKI_GN_MOVE:  //出吉GN.
			TrainOrg ds_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg ((int)sc.cmd_param [0]);
			if (ds_org != null) { if(ds_org.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki){ds_org.Deki_GN_Move (sc.cmd_param [1]);} }
			Inq (sc_line);
			return false;
		case 577:  //eScriptCmdList.eSCR_DEKI_TAMIYA_START:  //出吉高速タミヤ起動.
			TrainOrg da_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg ((int)sc.cmd_param [0]);
			if (da_org != null) { if(da_org.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki){da_org.Deki_TamiyaStart (sc.cmd_param [1]);} }
			Inq (sc_line);
			return false;
		case 578:  //eScriptCmdList.eSCR_DEKI_GN_START:  //出吉GN起動.
			TrainOrg dg_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg ((int)sc.cmd_param [0]);
			if (dg_org != null) { if(dg_org.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki){dg_org.Deki_GN_Start (sc.cmd_param [1]);} }
			Inq (sc_line);
			return false;
		case 583:  //eScriptCmdList.eSCR_DEKI_GN_END:  //出吉GN停止.
			TrainOrg ng_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg ((int)sc.cmd_param [0]);
			if (ng_org != null) { if(ng_org.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki){ng_org.Deki_GN_End (sc.cmd_param [1]);} }
			Inq (sc_line);
			return false;
		case 580:  //eScriptCmdList.eSCR_DEKI_TRANSAM:  //出吉のトランザム使用表示をオンオフする.
			TrainOrg dt_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg ((int)sc.cmd_param [0]);
			if (dt_org != null) { if(dt_org.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki){dt_org.Deki_UseTransam (sc.cmd_param [1]);} }
			Inq (sc_line);
			return false;
		case 581:  //eScriptCmdList.eSCR_DEKI_FRONT_OPEN:  //出吉フロントカバーOPEN.
			TrainOrg dfo_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg ((int)sc.cmd_param [0]);
			if (dfo_org != null) { if(dfo_org.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki){dfo_org.Deki_FrontOpen (sc.cmd_param [1]);} }
			Inq (sc_line);
			return false;
		case 582:  //eScriptCmdList.eSCR_PLAYER_ENGINE_STOP:  //プレーヤーのエンジン停止.
			// Advances without any other effect.
			Inq (sc_line);
			return false;
		case 565:  //eScriptCmdList.eSCR_PLAY_FVT:  //vスプレンダー.
			// On the first call (tarbine_fvt is -1) the voice is param[2] in free-run or battle
			// mode, param[1] for the stories eTQ5050, eTQ8500 and eTQ8500Last, and param[0]
			// otherwise; it is played and the line waits. Later calls poll IsStopFVT. Once it
			// reports stopped, WaitTime is either armed with 0.5 or counted down (scaled by
			// GameSpeed). When it runs out, the voice is stopped and the line advances.
			if (tarbine_fvt < 0) {
				if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFreeRunMode () || SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode ()) {
					tarbine_fvt = (int)sc.cmd_param [2];
				} else {
					tarbine_fvt = (int)sc.cmd_param [0];
					if (SingletonMonoBehaviour<cGameMgr>.Instance.SelectStory == Define.eStory.eTQ5050
						|| SingletonMonoBehaviour<cGameMgr>.Instance.SelectStory == Define.eStory.eTQ8500
						|| SingletonMonoBehaviour<cGameMgr>.Instance.SelectStory == Define.eStory.eTQ8500Last) {
						tarbine_fvt = (int)sc.cmd_param [1];
					}
				}
				PlayFVT (tarbine_fvt, -1, sc_line.MsgWndIndex);
				return true;
			} else {
				if (IsStopFVT (tarbine_fvt, sc_line.MsgWndIndex)) {
					if (sc_line.WaitTime < 0) {
						sc_line.WaitTime = 0.5f;
						return true;
					} else {
						sc_line.WaitTime -= t / SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed();
						if (sc_line.WaitTime <= 0.0f) {
							StopFVT (tarbine_fvt, true, sc_line.MsgWndIndex);
							Inq (sc_line);
							return false;
						}
					}
				}
				return true;
			}
		case 566:  //eScriptCmdList.eSCR_RESET_FVT:  //vスプレンダーリセット.
			// Stops the voice with false rather than true and forgets it, so the next 565 picks a
			// voice again.
			if (tarbine_fvt >= 0) {
				StopFVT (tarbine_fvt, false, sc_line.MsgWndIndex);
			}
			tarbine_fvt = -1;
			Inq (sc_line);
			return false;
		case 569:  //eScriptCmdList.eSCR_TURBO_MODE:  //特殊演出.
			// param[1] names the train for Turbo and defaults to 0. With param[0] 0, stage BGM is
			// stopped over 3 only when the save data's IsTokyo is true. With 1, Turbo is applied
			// and PlayTokyoNight runs under the same check. With 2, only Turbo is applied.
			int turbo_org = 0;
			if (sc.cmd_param.Length > 1) {
				turbo_org = (int)sc.cmd_param [1];
			}
			if ((int)sc.cmd_param [0] == 0) {  //セミレギュラー東京がビンフォワードすれ違った時.
				if(SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsTokyo() == true){
					SingletonMonoBehaviour<cGameMgr>.Instance.StopStageBGM (-1, 3.0f);
				}
			} else if ((int)sc.cmd_param [0] == 1) {  //シネマライナー.
				Turbo (turbo_org);
				if(SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsTokyo() == true){
					SingletonMonoBehaviour<cGameMgr>.Instance.PlayTokyoNight ();
				}
			} else if ((int)sc.cmd_param [0] == 2) {  //GP-4.
				Turbo (turbo_org);
			}
			Inq (sc_line);
			return false;
		case 579:  //eScriptCmdList.eSCR_HIDE_SOUND:  //消す.
			// Every branch acts only when IsGNSound is true. Mode 0 reads the stage BGM time and
			// stops the BGM over 3; modes 1, 2 and 3 call PlayGNDeki, StopGNDeki and GNSoundRec.
			if ((int)sc.cmd_param [0] == 0) {  //GN SE.
				if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsGNSound() == true) {
					SingletonMonoBehaviour<cGameMgr>.Instance.GetStageBGMTime();
					SingletonMonoBehaviour<cGameMgr>.Instance.StopStageBGM (-1, 3.0f);
				}
			} else if ((int)sc.cmd_param [0] == 1) {  //GN Deki SE.
				if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsGNSound() == true) {
					SingletonMonoBehaviour<cGameMgr>.Instance.PlayGNDeki ();
				}
			} else if ((int)sc.cmd_param [0] == 2) {  //GN Deki SE.
				if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsGNSound() == true) {
					SingletonMonoBehaviour<cGameMgr>.Instance.StopGNDeki ();
				}
			} else if ((int)sc.cmd_param [0] == 3) {  //GN Deki SE.
				if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsGNSound() == true) {
					SingletonMonoBehaviour<cGameMgr>.Instance.GNSoundRec ();
				}
			}
			Inq (sc_line);
			return false;
		case 592:  //eScriptCmdList.eSCR_AMB_BLACKBOX:
			ChangeAMBBkBox((int)sc.cmd_param[0], sc.cmd_param[1], sc.cmd_param[2]);
			Inq (sc_line);
			return false;
		case 570:  //eScriptCmdList.eSCR_BACK_GOTO:  //前に戻る.
			// Jumps without an Inq of its own, because GotoLabel moves past the label. Story mode
			// uses param[0] when Is2000Btl is true and param[1] otherwise; every other mode uses
			// param[2].
			if(SingletonMonoBehaviour<cGameMgr>.Instance.IsStoryMode() == true){
				if(SingletonMonoBehaviour<cGameMgr>.Instance.Is2000Btl() == true){
					GotoLabel(sc_line, ((int)sc.cmd_param[0]).ToString());
					return false;
				}
				GotoLabel(sc_line, ((int)sc.cmd_param[1]).ToString());
				return false;
			}
			GotoLabel(sc_line, ((int)sc.cmd_param[2]).ToString());
			return false;
		case 504:  //eScriptCmdList.eSCR_CHANGE_MAT_COLOR:  //マテリアルの色変更.
			TrainOrg cmc_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			if(cmc_org != null){
				cmc_org.SetBodyColor((int)sc.cmd_param[1]);
			}
			Inq(sc_line);
			return false;
		case 397:  //eScriptCmdList.eSCR_WHEEL_DARK:
			SingletonMonoBehaviour<cGameMgr>.Instance.SetTrainFlg((int)sc.cmd_param[0], 8388608, sc.cmd_param[1] > 0);
			Inq (sc_line);
			return false;
		case 557:  //eScriptCmdList.eSCR_FITBIGORG:
			TrainOrg fitorg = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (fitorg != null) {
				fitorg.SetFitPer(sc.cmd_param[1]);
			}
			Inq (sc_line);
			return false;
		case 125:  //eScriptCmdList.eSCR_TO_RAIL:  //線路ID指定で移動.
			// The fourth argument is param[3] when present and 0 otherwise.
			if(sc.cmd_param.Length > 3){
				SingletonMonoBehaviour<cGameMgr>.Instance.ToRail((int)sc.cmd_param [0], (int)sc.cmd_param [1], (int)sc.cmd_param [2], sc.cmd_param[3]);
			}else{
				SingletonMonoBehaviour<cGameMgr>.Instance.ToRail((int)sc.cmd_param [0], (int)sc.cmd_param [1], (int)sc.cmd_param [2], 0);
			}
			Inq (sc_line);
			return false;
		case 115:  //eScriptCmdList.eSCR_SPEED:  //停止.  //経過速度設定(表示にのみ).
			// The target goes through DSpeed, and the time is param[2]/60. SetTrainSpeed starts
			// the interpolation from the train's current speed, and UpdateScript keeps applying
			// it.
			TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org != null) {
				SetTrainSpeed(org, SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(sc.cmd_param [1]),
					(cInter.eInter)sc.cmd_param [3], sc.cmd_param [2] / 60.0f);
			}
			Inq (sc_line);
			return false;
		case 184:  //eScriptCmdList.eSCR_SPEED_INIT:  //経過速度初期化.
			TrainOrg org184 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org184 != null) {
				// Removes every entry for this train number from mScriptTrainList, stepping back
				// after each removal, and clears CPU flag 16. This ends scripted speed for that
				// train.
				for (int i = 0; i < mScriptTrainList.Count; i++) {
					if (mScriptTrainList [i].org.TrainNo == org184.TrainNo) {
						mScriptTrainList.RemoveAt (i);
						i--;
					}
				}
				org184.mBtlTrain.SetCPUFlg(16, false);
			}
			Inq (sc_line);
			return false;
		case 140:  //eScriptCmdList.eSCR_CHK_TRAIN_SPEED_U:  //速度上昇チェック.
			// Advances as soon as the train's speed in km is above param[2]. With param[3] > 0 it
			// also times out after param[3]/60 and jumps to the 142 whose param[0] equals this
			// command's param[0], so nested checks can each have their own end. With param[3] at 0
			// it waits without a limit. Unlike 67, the countdown uses t without dividing by
			// GameSpeed.
			TrainOrg org140 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [1]);
			if (org140 != null && SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(org140.GetSpeed()) > sc.cmd_param [2]) {
				Inq (sc_line);
				return false;
			}
			if (sc.cmd_param [3] > 0) {
				if (sc_line.WaitTime <= 0) {
					sc_line.WaitTime = sc.cmd_param [3] / 60.0f;
				}
				sc_line.WaitTime -= t;
				if (sc_line.WaitTime <= 0) {
					float[] f = new float[1];
					f [0] = sc.cmd_param [0];
					int a = SearchCmdNext (sc_line, 142, f);
					if (a >= 0) {
						sc_line.PutScliptNo = a;
						Inq (sc_line);
						return false;
					} else {
						Debug.LogError ("END_CHK_TRAIN_SPEED_U Err");
					}
				}
			}
			return true;
		case 141:  //eScriptCmdList.eSCR_CHK_TRAIN_SPEED_D:  //速度下降チェック.
			// Mirror of 140 for falling speed; the timeout goes to the matching 143.
			TrainOrg org141 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [1]);
			if (org141 != null && SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(org141.GetSpeed()) < sc.cmd_param [2]) {
				Inq (sc_line);
				return false;
			}
			if (sc.cmd_param [3] > 0) {
				if (sc_line.WaitTime <= 0) {
					sc_line.WaitTime = sc.cmd_param [3] / 60.0f;
				}
				sc_line.WaitTime -= t;
				if (sc_line.WaitTime <= 0) {
					float[] f = new float[1];
					f [0] = sc.cmd_param [0];
					int a = SearchCmdNext (sc_line, 143, f);
					if (a >= 0) {
						sc_line.PutScliptNo = a;
						Inq (sc_line);
						return false;
					} else {
						Debug.LogError ("END_CHK_TRAIN_SPEED_D Err");
					}
				}
			}
			return true;
		case 142:  //eScriptCmdList.eSCR_END_CHK_TRAIN_SPEED_U:  //速度上昇チェック終了.
			// Reached through normal flow once the check has passed; these end markers only
			// advance.
			Inq (sc_line);
			return false;
		case 143:  //eScriptCmdList.eSCR_END_CHK_TRAIN_SPEED_D:  //速度下降チェック終了.
			Inq (sc_line);
			return false;
		case 409:
			// Only train 0's direction turns the rain. A param[1] above 0 resets RainDirTree to
			// identity; otherwise it is rotated 180 around y. Screen 1 follows only in battle
			// mode.
			TrainOrg otdir = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (otdir != null) {
				otdir.SetDir((int)sc.cmd_param [1]);
			}
			if ((int)sc.cmd_param [0] == 0) {
				if((int)sc.cmd_param [1] > 0){
					SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).RainDirTree.localRotation = Quaternion.identity;
					if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode()) {
						SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(1).RainDirTree.localRotation = Quaternion.identity;
					}
				}else{
					SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).RainDirTree.localRotation = Quaternion.Euler(0, 180, 0);
					if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode()) {
						SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(1).RainDirTree.localRotation = Quaternion.Euler(0, 180, 0);
					}
				}
			}
			Inq (sc_line);
			return false;
		case 521:  //eScriptCmdList.eSCR_TRAIN_SEEKONRAIL:  //オンレール判定機能付き横並び.
			TrainOrg org521 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org521 != null) {
				// Places train param[1] on the rail, bone and position of train param[0]. It then
				// copies the leading train's Add and AddPer values, so the two trains run side by
				// side.
				RailPos rp = org521.GetPos();
				SingletonMonoBehaviour<cGameMgr>.Instance.ToRail((int)sc.cmd_param [1], rp.r.Parent.RailIndex, rp.r.BoneNo, rp.p);
				TrainOrg org521s = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [1]);
				if (org521s != null) {
					float speed = org521s.GetSpeed();
					org521s.mBtlTrain.SetAdd(org521.mBtlTrain.GetAdd(), 0.0f);
					org521s.mBtlTrain.SetAddPer(org521.mBtlTrain.GetAddPer(), 0.1f);
				}
			}
			Inq (sc_line);
			return false;
		case 522:  //eScriptCmdList.eSCR_TRAIN_COLLIDER:  //当たり判定機能変更.
			TrainOrg org522 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org522 != null) {
				org522.SetTrainCol(sc.cmd_param [1] > 0 ? true : false);
			}
			Inq (sc_line);
			return false;
		case 523:  //eScriptCmdList.eSCR_CHANGE_CPU_WINDOW:
			// Gives the CPU root the train in param[0] and switches that train to CPU control. A
			// null train is stored but not switched.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null) {
				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mCPUTrain = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
				if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mCPUTrain != null) {
					SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mCPUTrain.mBtlTrain.m_Controll = BtlTrain.eControll.eCONT_CPU;
				}
			}
			Inq (sc_line);
			return false;
		case 195:  //eScriptCmdList.eSCR_IF_NOT_ORG_GOTO:  //車両チェック.
			TrainOrg org195 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org195 != null) {
				// Jumps to label param[2] when the train's org equals param[1]; a param[1] of 9
				// also matches K80, AE86 and Deki. A missing or non-matching train jumps to
				// param[3].
				if (org195.mBtlTrain.OrgInfo.Org == (Define.eOrg)sc.cmd_param [1] 
					|| (org195.mBtlTrain.OrgInfo.Org == Define.eOrg.K80 && (int)sc.cmd_param [1] == 9)
					|| (org195.mBtlTrain.OrgInfo.Org == Define.eOrg.AE86 && (int)sc.cmd_param [1] == 9)
					|| (org195.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki && (int)sc.cmd_param [1] == 9)){
					GotoLabel (sc_line, ((int)sc.cmd_param [2]).ToString ());
					return false;
				}
			}
			GotoLabel (sc_line, ((int)sc.cmd_param [3]).ToString ());
			return false;
		case 585:  //eScriptCmdList.eSCR_SINGLE_CHECK:  //単車チェック.
			TrainOrg sc585 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			// A missing train counts as not IsOneTrack and takes label param[2].
			if (sc585 != null && sc585.IsOneTrack()) {
				GotoLabel(sc_line, ((int)sc.cmd_param[1]).ToString());
			} else {
				GotoLabel(sc_line, ((int)sc.cmd_param[2]).ToString());
			}
			return false;
		case 480:  //eScriptCmdList.eSCR_TRAIN_CPU_PLUS:  //指定CPUを諦めない.
			TrainOrg org480 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org480 != null) {
				// The sign of param[1] picks the CPU flags: positive sets 4 and clears 2, negative
				// sets 2 and clears 4, and zero clears both.
				if (sc.cmd_param [1] > 0) {
					org480.mBtlTrain.SetCPUFlg(2, false);
					org480.mBtlTrain.SetCPUFlg(4, true);
				} else if(sc.cmd_param [1] < 0) {
					org480.mBtlTrain.SetCPUFlg(2, true);
					org480.mBtlTrain.SetCPUFlg(4, false);
				} else {
					org480.mBtlTrain.SetCPUFlg(2, false);
					org480.mBtlTrain.SetCPUFlg(4, false);
				}
			}
			Inq (sc_line);
			return false;
		case 455:  //eScriptCmdList.eSCR_DOOR_STATE_RESET:  //ドアの状態リセット(自分).
			Inq(sc_line);
			return false;
		case 474:  //eScriptCmdList.eSCR_TEXTURERE_PLACE:  //テクスチャ変更.
			TrainOrg otexp = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			if (otexp != null) {
				otexp.ChangeForTex((int)sc.cmd_param[1]);
			}
			Inq (sc_line);
			return false;
		case 540:  //eScriptCmdList.eSCR_KAISO_TO_DUEL:  //業走から決闘に移行.
			TrainOrg orgKaiso = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			if (orgKaiso != null) {
				orgKaiso.KaisoToDuel();
			}
			Inq(sc_line);
			return false;
		case 549:  //eScriptCmdList.eSCR_CREATE_EFF_FORCAM:  //
			CreateTakmis();
			Inq(sc_line);
			return false;
		case 550:  //eScriptCmdList.eSCR_ADD_EFF_FORCAM_POS:  //
			SetTakmisPos((cInter.eInter)sc.cmd_param[4], sc.cmd_param[0], sc.cmd_param[1], sc.cmd_param[2], sc.cmd_param[3]);
			Inq(sc_line);
			return false;
		case 551:  //eScriptCmdList.eSCR_ADD_EFF_FORCAM_ALPHA:  //
			SetTakmisAlpha(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)sc.cmd_param[2]);
			Inq(sc_line);
			return false;
		case 552:  //eScriptCmdList.eSCR_HC_FRONT_DOOR:
			TrainOrg htc_org2 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			if (htc_org2 != null) {
				htc_org2.FrontDoor((int)sc.cmd_param[1] > 0, sc.cmd_param[2], (cInter.eInter)sc.cmd_param[3]);
			}
			Inq (sc_line);
			return false;

		case 307:  //eScriptCmdList.eSCR_GIVEUP_CPU:
			TrainOrg org307 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			if (org307 != null) {
				org307.mBtlTrain.SetCPUFlg(1, sc.cmd_param[1] > 0 ? true : false);
			}
			Inq (sc_line);
			return false;
		case 198:  //eScriptCmdList.eSCR_WAIT_TRAIN_ON:
			// WaitRail is given bone -1, which accepts any bone. On timeout (param[2]/60) the line
			// moves to the 189 with a matching param[0] and then past it. If no such 189 exists,
			// the line simply moves past this command.
			if (WaitRail ((int)sc.cmd_param [0], (int)sc.cmd_param [1], -1)) {
				Inq (sc_line);
				return false;
			} else {
				if (sc.cmd_param [2] > 0) {
					if (sc_line.WaitTime <= 0) {
						sc_line.WaitTime = sc.cmd_param [2] / 60.0f;
					}
					sc_line.WaitTime -= t;
					if (sc_line.WaitTime <= 0) {
						float[] f = new float[1];
						f [0] = sc.cmd_param [0];
						int a = SearchCmdNext (sc_line, 189, f);
						if (a >= 0) {
							sc_line.PutScliptNo = a;
						}
						Inq (sc_line);
						return false;
					}
				}
				return true;
			}
		case 481:
			// Waits without a timeout until the train is on one of up to four rails; a negative
			// train number checks trains 0, 1 and 2. Negative rail numbers are ignored.
			if (WaitRailMore ((int)sc.cmd_param [0], (int)sc.cmd_param [1], (int)sc.cmd_param [2], (int)sc.cmd_param [3], (int)sc.cmd_param [4])) {
				Inq (sc_line);
				return false;
			} else {
				return true;
			}
		case 568:  //eScriptCmdList.eSCR_SELECT_GOTO:
			// Collects the positive labels among param[0] to param[3]. Random.Range with an int
			// upper bound excludes that bound, so with labels 10 and 20 act is 0 or 1 with equal
			// chance. With no positive label the command just advances.
			List<int> list = new List<int> ();
			for (int i = 0; i < 4; i++) {
				if (sc.cmd_param [i] > 0) {
					list.Add ((int)sc.cmd_param [i]);
				}
			}
			if (list.Count <= 0) {
				Inq (sc_line);
				return false;
			}
			int act = Random.Range (0, list.Count);
			GotoLabel (sc_line, list [act].ToString ());
			return false;
		case 508:  //eScriptCmdList.eSCR_WAIT_RAIL_SELECT:
			TrainOrg org508 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org508 != null) {
				// Pairs (1,2), (3,4) and so on up to (11,12) are a rail number and a label. The
				// first pair whose rail matches the train's top rail wins. param[13] > 0 adds a
				// timeout that goes to the 189 with a matching param[0]. A missing train goes
				// straight to the timeout logic.
				rail = org508.GetTopTrainBody ().GetTopRail ();
				if (rail == (int)sc.cmd_param [1]) {
					GotoLabel (sc_line, ((int)sc.cmd_param [2]).ToString ());
					return false;
				}
				if (rail == (int)sc.cmd_param [3]) {
					GotoLabel (sc_line, ((int)sc.cmd_param [4]).ToString ());
					return false;
				}
				if (rail == (int)sc.cmd_param [5]) {
					GotoLabel (sc_line, ((int)sc.cmd_param [6]).ToString ());
					return false;
				}
				if (rail == (int)sc.cmd_param [7]) {
					GotoLabel (sc_line, ((int)sc.cmd_param [8]).ToString ());
					return false;
				}
				if (rail == (int)sc.cmd_param [9]) {
					GotoLabel (sc_line, ((int)sc.cmd_param [10]).ToString ());
					return false;
				}
				if (rail == (int)sc.cmd_param [11]) {
					GotoLabel (sc_line, ((int)sc.cmd_param [12]).ToString ());
					return false;
				}
			}
			if (sc.cmd_param [13] > 0) {
				if (sc_line.WaitTime <= 0) {
					sc_line.WaitTime = sc.cmd_param [13] / 60.0f;
				}
				sc_line.WaitTime -= t;
				if (sc_line.WaitTime <= 0) {
					float[] f = new float[1];
					f [0] = sc.cmd_param [0];
					int a = SearchCmdNext (sc_line, 189, f);
					if (a >= 0) {
						sc_line.PutScliptNo = a;
					}
					Inq (sc_line);
					return false;
				}
			}
			return true;
		case 188:  //eScriptCmdList.eSCR_WAIT_TRAIN_OUT:
			// Works like 198, but bone param[2] must also match, and param[3] is the timeout.
			if (WaitRail ((int)sc.cmd_param [0], (int)sc.cmd_param [1], (int)sc.cmd_param [2])) {
				Inq (sc_line);
				return false;
			} else {
				if (sc.cmd_param [3] > 0) {
					if (sc_line.WaitTime <= 0) {
						sc_line.WaitTime = sc.cmd_param [3] / 60.0f;
					}
					sc_line.WaitTime -= t;
					if (sc_line.WaitTime <= 0) {
						float[] f = new float[1];
						f [0] = sc.cmd_param [0];
						int a = SearchCmdNext (sc_line, 189, f);
						if (a >= 0) {
							sc_line.PutScliptNo = a;
						}
						Inq (sc_line);
						return false;
					}
				}
				return true;
			}
		case 189:  //eScriptCmdList.eSCR_WAIT_END:
			// End marker for the rail waits; reached through normal flow it only advances.
			Inq (sc_line);
			return false;
		case 509:  //eScriptCmdList.eSCR_TRAIN_AURA:  //円形オーラ.
			TrainOrg org509 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org509 != null) {
				org509.CreateTrainAura ();
			}
			Inq(sc_line);
			return false;
		case 510:  //eScriptCmdList.eSCR_AURA_CNT:  //円形オーラ.
			TrainOrg org510 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org510 != null) {
				org510.SetTrainAura(sc.cmd_param[1], sc.cmd_param[2]);
			}
			Inq (sc_line);
			return false;

		case 452:  //eScriptCmdList.eSCR_JUMP:  //車体の制御情報を移動.
			TrainOrg org452 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org452 != null) {
				org452.SetTrainJump(0, sc.cmd_param [1], sc.cmd_param[2]);
			}
			Inq (sc_line);
			return false;
		case 511:  //eScriptCmdList.eSCR_TRAIN_LJPER:  //レール跳躍の発生確率高くする.
			TrainOrg org511 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org511 != null) {
				org511.SetTrainLvJumpPer(sc.cmd_param [1]);
			}
			Inq (sc_line);
			return false;
		
		case 300:  //eScriptCmdList.eSCR_CHANGE_BOGIE:  //ボギー変更.
			TrainOrg org300 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org300 != null) {
				for(int i=0 ; i < org300.BodyList.Length ; i++){
					org300.BodyList[i].Set_UpDown(sc.cmd_param [1], false);
				}
			}
			Inq (sc_line);
			return false;
		case 308:  //eScriptCmdList.eSCR_WHEEL_FIRE:  //車輪からの火花.
			TrainOrg org308 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if(org308 != null){
				for(int i=0 ; i < org308.BodyList.Length ; i++){
					org308.BodyList[i].SetWheelFire_L(sc.cmd_param[1]);
					org308.BodyList[i].SetWheelFire_R(sc.cmd_param[1]);
				}
			}
			Inq (sc_line);
			return false;
		case 438:  //eScriptCmdList.eSCR_SPARK:  //スパークするやーつ.
			TrainOrg org438 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org438 != null) { org438.SetKatarin(sc.cmd_param [1], sc.cmd_param [2]/60.0f, (cInter.eInter)sc.cmd_param [3]); }
			Inq (sc_line);
			return false;
		case 123:  //eScriptCmdList.eSCR_WHEEL_FIRE_OUT:  //ギャリギャリ音ストップ.
			TrainOrg org123 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if(org123 != null){
				org123.ChkLeft_Rail(0, 0, true);
			}
			Inq (sc_line);
			return false;
		case 122:  //eScriptCmdList.eSCR_WHEEL_FIRE_OUT_R:  //ギャリギャリ音ストップ.
			TrainOrg org122 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if(org122 != null){
				org122.ChkRight_Rail(0, 0, true);
			}
			Inq (sc_line);
			return false;
		case 199:  //eScriptCmdList.eSCR_WHEEL_FIRE_OUT_RF:  //ギャリギャリ音ストップ.
			TrainOrg org199 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if(org199 != null){
				if((int)sc.cmd_param [1] > 0){
					org199.ChkRight_Rail(0, 1, true);
				}else if((int)sc.cmd_param [1] < 0){
					org199.ChkLeft_Rail(0, 1, true);
				}
			}
			Inq (sc_line);
			return false;
		case 396:  //eScriptCmdList.eSCR_SOUND_BTL_START:
			Inq (sc_line);
			return false;
		case 477:  //eScriptCmdList.eSCR_TRAINUPDATE:
			// A param[0] of 0 switches train updates on; any other value switches them off.
			SingletonMonoBehaviour<cGameMgr>.Instance.TrainUpdate = sc.cmd_param[0] == 0;
			Inq (sc_line);
			return false;
		case 412:  //eScriptCmdList.eSCR_SET_USE_RAIN:
			SingletonMonoBehaviour<cGameMgr>.Instance.SetMgrFlg(8, sc.cmd_param[0] > 0 ? true : false);
			Inq(sc_line);
			return false;

		case 58:  //eScriptCmdList.eSCR_CAMERA_OUT:
			// param[1] picks the screen, 0 when absent. A param[0] above 0 enters script camera
			// mode and lowers rain volume to 0.75; otherwise camera mode ends and the volume goes
			// back to 1.0. The flag is set before OutCam and cleared before InCam, since OutCam
			// and InCam re-apply the blind value.
			int cam_out_zero = 0;
			if (sc.cmd_param.Length > 1) { cam_out_zero = (int)sc.cmd_param [1]; }
			if (sc.cmd_param [0] > 0) {
				SetScriptCam(cam_out_zero);
				SingletonMonoBehaviour<cGameMgr>.Instance.RainVol.Set (cInter.eInter.eFlat, 0.75f, 0.5f);
				OutCam (cam_out_zero);
			} else {
				EndScriptCam(cam_out_zero);
				SingletonMonoBehaviour<cGameMgr>.Instance.RainVol.Set (cInter.eInter.eFlat, 1.0f, 0.5f);
				InCam (cam_out_zero);
			}
			Inq (sc_line);
			return false;
		case 315:  //eScriptCmdList.eSCR_CAMERA_BLIND_POINT:
			int cam_blp_zero = 0;
			if (sc.cmd_param.Length > 2) { cam_blp_zero = (int)sc.cmd_param [2]; }
			// Commands 315, 272 and 282 share the same setup: rain volume to 0.75, OutCam,
			// ScCamTrain back to -1 so UpdateCam uses the script camera again, and the screen flag
			// set. The screen comes from an optional trailing parameter.
			SingletonMonoBehaviour<cGameMgr>.Instance.RainVol.Set (cInter.eInter.eFlat, 0.75f, 0.5f);
			OutCam (cam_blp_zero);
			ScCamTrain = -1;
			SetScriptCam(cam_blp_zero);
			pScriptCam(cam_blp_zero).SetCam ((int)sc.cmd_param [0], (int)sc.cmd_param [1]);
			Inq (sc_line);
			return false;
		case 272:  //eScriptCmdList.eSCR_CAMERA_LENGTH:
			int cam_le_zero = 0;
			// The screen comes from param[11]. The two vectors are param[2] to param[4] and
			// param[7] to param[9], and fixed values 0.5 and 0.0 are passed last.
			if (sc.cmd_param.Length > 11) { cam_le_zero = (int)sc.cmd_param [11]; }
			SingletonMonoBehaviour<cGameMgr>.Instance.RainVol.Set (cInter.eInter.eFlat, 0.75f, 0.5f);
			OutCam (cam_le_zero);
			ScCamTrain = -1;
			SetScriptCam(cam_le_zero);
			pScriptCam(cam_le_zero).SetCam ((int)sc.cmd_param [0], (int)sc.cmd_param [5], sc.cmd_param [1], sc.cmd_param [6],
				new Vector3 (sc.cmd_param [2], sc.cmd_param [3], sc.cmd_param [4]),
				new Vector3 (sc.cmd_param [7], sc.cmd_param [8], sc.cmd_param [9]), 0.5f, 0.0f);
			Inq (sc_line);
			return false;
		case 282:  //eScriptCmdList.eSCR_CAMERA_FIXED_ALL:
			int cam_fi_zero = 0;
			if (sc.cmd_param.Length > 0) { cam_fi_zero = (int)sc.cmd_param [0]; }
			SingletonMonoBehaviour<cGameMgr>.Instance.RainVol.Set (cInter.eInter.eFlat, 0.75f, 0.5f);
			OutCam (cam_fi_zero);
			ScCamTrain = -1;
			SetScriptCam(cam_fi_zero);
			pScriptCam(cam_fi_zero).SetKoteiCam ();
			Inq (sc_line);
			return false;
		case 478:  //eScriptCmdList.eSCR_CAMERA_SET_BLEND:
			int cam_blend_zero = 0;
			// The camera tweaks that follow (478, 274, 275, 483, 501, 537) take the screen from an
			// optional trailing parameter and leave the script camera flag alone.
			if (sc.cmd_param.Length > 3) { cam_blend_zero = (int)sc.cmd_param [3]; }
			pScriptCam(cam_blend_zero).SetKoteiBlend(sc.cmd_param [0], sc.cmd_param [1] / 60.0f, (cInter.eInter)sc.cmd_param [2]);
			Inq (sc_line);
			return false;
		case 274:  //eScriptCmdList.eSCR_CAMERA_CHANGER:
			int cam_chp_zero = 0;
			if (sc.cmd_param.Length > 3) { cam_chp_zero = (int)sc.cmd_param [3]; }
			pScriptCam(cam_chp_zero).SetCamPer ((cInter.eInter)sc.cmd_param [1], sc.cmd_param [0], sc.cmd_param [2]/60.0f);
			Inq (sc_line);
			return false;
		case 275:  //eScriptCmdList.eSCR_TARGET_CHANGER:
			int tar_chp_zero = 0;
			if (sc.cmd_param.Length > 3) { tar_chp_zero = (int)sc.cmd_param [3]; }
			pScriptCam(tar_chp_zero).SetCamTargetPer((cInter.eInter)sc.cmd_param [1], sc.cmd_param [0], sc.cmd_param [2]/60.0f);
			Inq (sc_line);
			return false;
		case 483:  //eScriptCmdList.eSCR_TARGET_TRACK:
			int cam_track = 0;
			if (sc.cmd_param.Length > 3) { cam_track = (int)sc.cmd_param [3]; }
			pScriptCam(cam_track).SetTargetTrack((int)sc.cmd_param [0], (int)sc.cmd_param [1], (int)sc.cmd_param [2]);
			Inq (sc_line);
			return false;
		case 501:  //eScriptCmdList.eSCR_CAMERA_CTYPE:
			int cam_ctype = 0;
			if (sc.cmd_param.Length > 2) { cam_ctype = (int)sc.cmd_param [2]; }
			pScriptCam(cam_ctype).ChangeCam ((int)sc.cmd_param [0], (int)sc.cmd_param [1]);
			Inq (sc_line);
			return false;
		case 537:  //eScriptCmdList.eSCR_CAMERA_CBODY:
			int cam_cbody = 0;
			if (sc.cmd_param.Length > 2) { cam_cbody = (int)sc.cmd_param [2]; }
			pScriptCam(cam_cbody).ChangeCamBody((int)sc.cmd_param [0], (int)sc.cmd_param [1], true);
			Inq (sc_line);
			return false;
		
		case 468:  //eScriptCmdList.eSCR_CAMERA_ATK: //カメラアクション画面ブレ.
			// The train's own blind effect is always set. The engine's blind value changes only
			// when param[0] is 0, so only screen 0 is affected here.
			TrainOrg org468 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org468 != null) {
				org468.BlindAtk(sc.cmd_param[1] > 0 ? true : false, sc.cmd_param [2]);
			}
			if ((int)sc.cmd_param[0] == 0) {
				if (sc.cmd_param[1] > 0) {
					StartBlindAtk(sc.cmd_param [2], (int)sc.cmd_param[0]);
				} else {
					EndBlindAtk(sc.cmd_param [2], (int)sc.cmd_param[0]);
				}
			}
			Inq (sc_line);
			return false;

		case 490:  //eScriptCmdList.eSCR_CABIN_FLASH_START:  //キャビンライト.
			TrainOrg org490 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org490 != null) {
				org490.ShowInLight(sc.cmd_param [1]);
			}
			Inq (sc_line);
			return false;
		case 489:  //eScriptCmdList.eSCR_CABIN_FLASH_START_TO:  //キャビンライト.
			TrainOrg org489 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org489 != null) {
				org489.ShowLight(sc.cmd_param [1]);
			}
			// Also ends the blind effect for the screen in param[0] (any non-zero value means
			// screen 1), over param[1].
			EndBlindAtk(sc.cmd_param[1], (int)sc.cmd_param[0]);
			Inq (sc_line);
			return false;
		case 517:  //eScriptCmdList.eSCR_CABIN_FLASH_END_TO:  //キャビンライト.
			TrainOrg org517 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org517 != null) {
				org517.HideLight(sc.cmd_param [1]);
			}
			Inq (sc_line);
			return false;
		case 453:  //eScriptCmdList.eSCR_CABIN_FLASH_SET_TO:  //キャビンライト.
			TrainOrg org453 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org453 != null) {
				// A param[1] of 0 calls HideLight and HideInLight; 1 calls HideLight and
				// ShowInLight; 2 calls ShowLight and ShowInLight. Any other value changes nothing.
				if((int)sc.cmd_param[1] == 0){
					org453.HideLight(sc.cmd_param [2]);
					org453.HideInLight(sc.cmd_param [2]);
				}else if ((int)sc.cmd_param[1] == 1) {
					org453.HideLight(sc.cmd_param [2]);
					org453.ShowInLight(sc.cmd_param [2]);
				}else if ((int)sc.cmd_param[1] == 2) {
					org453.ShowLight(sc.cmd_param [2]);
					org453.ShowInLight(sc.cmd_param [2]);
				}
			}
			Inq (sc_line);
			return false;
		case 484:  //eScriptCmdList.eSCR_DEKI_NO39_FIRE:  //出吉39号タンク火災初期状態.
			TrainOrg org484 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org484 != null) {
				if (org484.BodyList[0].mTrainBodyData.D37_Decal != null) { org484.BodyList[0].mTrainBodyData.D37_Decal.SetActive(true); }
			}
			Inq (sc_line);
			return false;
		case 485:  //eScriptCmdList.eSCR_DEKI_NO38_FIRE:  //出吉38号タンク火災初期状態.
			TrainOrg org485 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org485 != null) {
				// When the smoke object exists, the hit particle is moved to it and played, and
				// ChkFireStop is set to 0.1.
				if (org485.BodyList[0].mTrainBodyData.D39_Decal != null) {
					org485.BodyList[0].mTrainBodyData.D39_Decal.SetActive(true);
					if (org485.BodyList[0].mTrainBodyData.D39_Smoke != null) {
						org485.BodyList[0].mTrainBodyData.BodyHitParticle.transform.position = org485.BodyList [0].mTrainBodyData.D39_Smoke.transform.position;
						org485.BodyList[0].mTrainBodyData.BodyHitParticle.Play();
						org485.BodyList [0].ChkFireStop = 0.1f;
					}
				}
			}
			Inq (sc_line);
			return false;
		case 494:  //eScriptCmdList.eSCR_DEKI_NO38_FIREUSE:  //出吉38号タンク火災.
			TrainOrg org494 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org494 != null) {
				// A param[1] above 0 starts the fire state: the flag, the light when present, and
				// the fire particle under FireTree when present. Otherwise the state is stopped
				// and the hit particle plays at D39_Smoke.
				if ((int)sc.cmd_param [1] > 0) {
					org494.BodyList [0].mTrainBodyData.IsD39Fire = true;
					if (org494.BodyList[0].mTrainBodyData.FireLight != null) { org494.BodyList[0].mTrainBodyData.FireLight.enabled = true; }
					if (org494.BodyList [0].mTrainBodyData.FireTree != null) {
						SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(org494.BodyList[0].mTrainBodyData.FireTree, org494.BodyList[0].mTrainBodyData.BodyFireParticle.transform);
					}
					org494.BodyList [0].mTrainBodyData.PlayFireParticle();
				} else {
					org494.BodyList [0].mTrainBodyData.IsD39Fire = false;
					if (org494.BodyList[0].mTrainBodyData.FireLight != null) { org494.BodyList[0].mTrainBodyData.FireLight.enabled = false; }
					org494.BodyList[0].mTrainBodyData.StopFireParticle();
					if (org494.BodyList[0].mTrainBodyData.D39_Smoke != null) {
						org494.BodyList[0].mTrainBodyData.BodyHitParticle.transform.position = org494.BodyList [0].mTrainBodyData.D39_Smoke.transform.position;
						org494.BodyList[0].mTrainBodyData.BodyHitParticle.Play();
						org494.BodyList [0].ChkFireStop = 0.1f;
					}
				}
			}
			Inq (sc_line);
			return false;
		case 554:  //eScriptCmdList.eSCR_DEKI_39RED:  //出吉38号タンク火災.
			TrainOrg org554 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org554 != null) {
				// Same as 494, except that the stop puff plays at D37_Smoke.
				if ((int)sc.cmd_param [1] > 0) {
					org554.BodyList [0].mTrainBodyData.IsD39Fire = true;
					if (org554.BodyList[0].mTrainBodyData.FireLight != null) { org554.BodyList[0].mTrainBodyData.FireLight.enabled = true; }
					if (org554.BodyList [0].mTrainBodyData.FireTree != null) {
						SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(org554.BodyList[0].mTrainBodyData.FireTree, org554.BodyList[0].mTrainBodyData.BodyFireParticle.transform);
					}
					org554.BodyList [0].mTrainBodyData.PlayFireParticle();
				} else {
					org554.BodyList [0].mTrainBodyData.IsD39Fire = false;
					if (org554.BodyList[0].mTrainBodyData.FireLight != null) { org554.BodyList[0].mTrainBodyData.FireLight.enabled = false; }
					org554.BodyList[0].mTrainBodyData.StopFireParticle();
					if (org554.BodyList[0].mTrainBodyData.D37_Smoke != null) {
						org554.BodyList[0].mTrainBodyData.BodyHitParticle.transform.position = org554.BodyList [0].mTrainBodyData.D37_Smoke.transform.position;
						org554.BodyList[0].mTrainBodyData.BodyHitParticle.Play();
						org554.BodyList [0].ChkFireStop = 0.1f;
					}
				}
			}
			Inq (sc_line);
			return false;
		case 535:  //eScriptCmdList.eSCR_TO_920:  //出吉920初期化.
			TrainOrg org535 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org535 != null) {
				org535.To920();
			}
			Inq (sc_line);
			return false;
		case 496:  //eScriptCmdList.eSCR_PLAY_SE_TRAIN:  //鉄道特有の音を再生.
			// Setting AudioTrainNo makes UpdateScript keep moving mScriptAudio to that train. The
			// clip is entry param[1] of this line's SE list.
			AudioTrainNo = (int)sc.cmd_param[0];
			mScriptAudio.PlayOneShot(sc_line.sc.SEList[(int)sc.cmd_param [1]]);
			Inq (sc_line);
			return false;
		case 497:  //eScriptCmdList.eSCR_STOP_SE_3D:  //鉄道特有の音を停止.
			AudioTrainNo = -1;
			mScriptAudio.Stop();
			Inq (sc_line);
			return false;
		case 502:  //eScriptCmdList.eSCR_STOP_TRAIN_SOUND:
			SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound = sc.cmd_param[0] > 0;
			Inq (sc_line);
			return false;
		case 486:  //eScriptCmdList.eSCR_DEKI_NO39OPEN:
			TrainOrg org486 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org486 != null) {
				if(org486.BodyList[0].mTrainBodyData.D39_Decal != null && org486.BodyList[0].mTrainBodyData.D39_Decal.activeInHierarchy){
					org486.BodyList[0].mTrainBodyData.D39_Smoke.Play();
				}
				if(org486.BodyList[0].mTrainBodyData.D37_Decal != null && org486.BodyList[0].mTrainBodyData.D37_Decal.activeInHierarchy){
					org486.BodyList[0].mTrainBodyData.D37_Smoke.Play();
				}
			}
			Inq (sc_line);
			return false;

		case 157:  //eScriptCmdList.eSCR_ADD_BTL_POINTX:  //指定センサーを通ったらポイント追加.
			SingletonMonoBehaviour<cGameMgr>.Instance.AddBtlPoint((int)sc.cmd_param [0], (int)sc.cmd_param [1]);
			Inq (sc_line);
			return false;
		case 158:  //eScriptCmdList.eSCR_CHK_BTL_POINTX: //指定センサーを通過ならば.
		case 160:  //eScriptCmdList.eSCR_CHK_BTL_POINTX_MIN:
			// Advances once ChkBtlPoint passes. Otherwise NextChkPoint may move the index, without
			// Inq, to the next 159, 160 or 161 with the same param[0], and returning false lets
			// Put run that command at once. If nothing is found, the line waits.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.ChkBtlPoint ((int)sc.cmd_param [0], (int)sc.cmd_param [1])) {
				Inq (sc_line);
				return false;
			}
			if (NextChkPoint(sc, sc_line)) { return false; }
			return true;
		case 161:  //eScriptCmdList.eSCR_CHK_BTL_POINT_END:
			Inq (sc_line);
			return false;
		case 312:  //eScriptCmdList.eSCR_CHK_RAIL_TAREA:  //時間制限付きチェック(レール条件).
			TrainOrg org312 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org312 != null) {
				// The time limit is param[2]/60. param[1] picks the test: 3 passes when GetHuriko
				// is non-zero, 4 when either of two flag groups is set, 8 on the right one-wheel
				// drift flag, and 9 when neither jump flag is set. A pass jumps to param[3]; the
				// time limit or a missing train jumps to param[4].
				if (sc_line.WaitTime <= 0) {
					sc_line.WaitTime = sc.cmd_param [2] / 60.0f;
				}
				if ((int)sc.cmd_param [1] == 3) {
					if (org312.GetTopTrainBody ().GetHuriko () != 0) {
						GotoLabel (sc_line, ((int)sc.cmd_param [3]).ToString ());
						return false;
					}
				}
				if ((int)sc.cmd_param [1] == 4) {
					if (org312.GetTopTrainBody ().ChkBtlFlg (TrainBody.eTrailBtlFlg.eTBF_CNG_F_TRACK, TrainBody.eTrailBtlFlg.eTBF_CNG_B_TRACK, TrainBody.eTrailBtlFlg.eTBF_DRIFT)) {
						GotoLabel (sc_line, ((int)sc.cmd_param [3]).ToString ());
						return false;
					}
				}
				if ((int)sc.cmd_param [1] == 4) {
					if (org312.GetTopTrainBody ().ChkBtlFlg (TrainBody.eTrailBtlFlg.eTBF_1TRACK_DRIFT_L, TrainBody.eTrailBtlFlg.eTBF_1TRACK_DRIFT_R)) {
						GotoLabel (sc_line, ((int)sc.cmd_param [3]).ToString ());
						return false;
					}
				}
				if ((int)sc.cmd_param [1] == 8) {
					if (org312.GetTopTrainBody ().ChkBtlFlg (TrainBody.eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R)) {
						GotoLabel (sc_line, ((int)sc.cmd_param [3]).ToString ());
						return false;
					}
				}
				if ((int)sc.cmd_param [1] == 9) {
					if (!org312.GetTopTrainBody ().ChkBtlFlg (TrainBody.eTrailBtlFlg.eTBF_JMP_F_TRACK)
						&& !org312.GetTopTrainBody ().ChkBtlFlg (TrainBody.eTrailBtlFlg.eTBF_JMP_B_TRACK)) {
						GotoLabel (sc_line, ((int)sc.cmd_param [3]).ToString ());
						return false;
					}
				}
				sc_line.WaitTime -= t;
				if (sc_line.WaitTime <= 0) {
					GotoLabel (sc_line, ((int)sc.cmd_param [4]).ToString ());
					return false;
				}
			} else {
				GotoLabel (sc_line, ((int)sc.cmd_param [4]).ToString ());
				return false;
			}
			return true;
		case 488:  //eScriptCmdList.eSCR_WAIT_KEY_PRESS_LEFT:
			// The sign of param[0] chooses left (below 0) or right (above 0), tested on player 0's
			// digital pad, both sticks or the keyboard; a match jumps to param[2]. A param[1]
			// above 0 adds a timeout that jumps to param[3]. With param[1] at 0 the line waits
			// forever, and with param[0] at 0 only the timeout can end it.
			if (sc.cmd_param [0] < 0) {
				if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis [0].Digital.x < 0
					|| SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis [0].Left.x < 0
					|| SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis [0].Right.x < 0
					|| SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordX < 0) {
					GotoLabel (sc_line, ((int)sc.cmd_param [2]).ToString ());
					return false;
				}
			} else if (sc.cmd_param [0] > 0) {
				if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis [0].Digital.x > 0
					|| SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis [0].Left.x > 0
					|| SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis [0].Right.x > 0
					|| SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordX > 0) {
					GotoLabel (sc_line, ((int)sc.cmd_param [2]).ToString ());
					return false;
				}
			}
			if (sc.cmd_param [1] > 0) {
				if (sc_line.WaitTime <= 0) {
					sc_line.WaitTime = sc.cmd_param [1] / 60.0f;
				}
				sc_line.WaitTime -= t;
				if (sc_line.WaitTime <= 0) {
					GotoLabel (sc_line, ((int)sc.cmd_param [3]).ToString ());
					return false;
				}
			}
			return true;
		case 529:  //eScriptCmdList.eSCR_INIT_TQ5000_SCENE:  //TQ5000の構内。
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.CreateTQ5000Prefab();
			Inq (sc_line);
			return false;
		case 530:  //eScriptCmdList.eSCR_FLERGMENT_EFFECT:  //特殊効果をつける。
			TrainOrg org530 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org530 != null) {
				org530.SetFlagmentEffect();
			}
			Inq (sc_line);
			return false;
		case 531:  //eScriptCmdList.eSCR_TQ5000_FLAG_POS:  //風の旗のポジション。
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeTQ5000FlagPos(sc.cmd_param[0], sc.cmd_param[1]/60.0f, (cInter.eInter)sc.cmd_param[2]);
			Inq (sc_line);
			return false;
		case 512:  //eScriptCmdList.eSCR_INIT_EFF_CAM:
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.CreateEffectCamera();
			Inq (sc_line);
			return false;
		case 513:  //eScriptCmdList.eSCR_CHANGE_EFF_CAM:
			TrainOrg org513 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org513 != null) {
				org513.ChangeEffectAll();
			}
			Inq (sc_line);
			return false;
		case 534:  //eScriptCmdList.eSCR_CHANGE_NORMAL:
			TrainOrg org534 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org534 != null) {
				org534.ChangeNormal();
			}
			Inq (sc_line);
			return false;
		case 533:  //eScriptCmdList.eSCR_CHANGE_EFF_TYPE:
			TrainOrg org533 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org533 != null) {
				org533.ChangeEffect((int)sc.cmd_param [1]);
			}
			Inq (sc_line);
			return false;
		case 542:  //eScriptCmdList.eSCR_TRAIN_POSUPDATE:
			TrainOrg org542 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org542 != null) {
				org542.IsPosUpdate = (sc.cmd_param [1] > 0);
			}
			Inq (sc_line);
			return false;
		case 514:  //eScriptCmdList.eSCR_CHANGE_FOG_DENSITY:
			int fog_d_zero = 0;
			// The scene effect commands 514 to 528 take an optional screen index from param[3],
			// defaulting to 0.
			if (sc.cmd_param.Length > 3) { fog_d_zero = (int)sc.cmd_param [3]; }
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectFogDensity(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)sc.cmd_param[2], fog_d_zero);
			Inq (sc_line);
			return false;
		case 515:  //eScriptCmdList.eSCR_CHANGE_FOG_COLOR:
			int fog_c_zero = 0;
			if (sc.cmd_param.Length > 3) { fog_c_zero = (int)sc.cmd_param [3]; }
			// Channels are in 255ths, so 255, 128, 0 gives 1, about 0.5 and 0.
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectFogColor(sc.cmd_param[0] / 255.0f, sc.cmd_param[1] / 255.0f, sc.cmd_param[2] / 255.0f, fog_c_zero);
			Inq (sc_line);
			return false;
		case 516:  //eScriptCmdList.eSCR_CHANGE_CAM_COLOR:
			int cam_c_zero = 0;
			if (sc.cmd_param.Length > 3) { cam_c_zero = (int)sc.cmd_param [3]; }
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectCamAlpha(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)sc.cmd_param[2], cam_c_zero);
			Inq (sc_line);
			return false;
		case 518:  //eScriptCmdList.eSCR_USE_EFF_CAM:
			int use_ec_zero = 0;
			if (sc.cmd_param.Length > 1) { use_ec_zero = (int)sc.cmd_param [1]; }
			if (sc.cmd_param [0] > 0) {
				SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.UseEffectCamera(use_ec_zero);
			} else {
				SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.EndEffectCamera(use_ec_zero);
			}
			Inq (sc_line);
			return false;
		case 519:  //eScriptCmdList.eSCR_USE_EFF_CAM_RGB:
			int use_ecr_zero = 0;
			if (sc.cmd_param.Length > 1) { use_ecr_zero = (int)sc.cmd_param [1]; }
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.UseEffectCameraRGB(sc.cmd_param[0] > 0 ? true : false, use_ecr_zero);
			Inq (sc_line);
			return false;
		case 520:  //eScriptCmdList.eSCR_CHANGE_EFF_CAM_RGB:
			int rgb_zero = 0;
			if (sc.cmd_param.Length > 3) { rgb_zero = (int)sc.cmd_param [3]; }
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectCamRGBScale(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)sc.cmd_param[2], rgb_zero);
			Inq (sc_line);
			return false;
		case 526:  //eScriptCmdList.eSCR_CHANGE_CAM_NOISE:
			int cn_zero = 0;
			if (sc.cmd_param.Length > 3) { cn_zero = (int)sc.cmd_param [3]; }
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectCamNoise(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)sc.cmd_param[2], cn_zero);
			Inq (sc_line);
			return false;
		case 527:  //eScriptCmdList.eSCR_CHANGE_CAM_GRITCH:
			int g_zero = 0;
			if (sc.cmd_param.Length > 3) { g_zero = (int)sc.cmd_param [3]; }
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectGritch(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)sc.cmd_param[2], g_zero);
			Inq (sc_line);
			return false;
		case 528:  //eScriptCmdList.eSCR_CHANGE_CAM_BLOCKNOISE:
			int ecbn_zero = 0;
			if (sc.cmd_param.Length > 3) { ecbn_zero = (int)sc.cmd_param [3]; }
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectCamBlockNoise(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)sc.cmd_param[2], ecbn_zero);
			Inq (sc_line);
			return false;
		case 491:  //eScriptCmdList.eSCR_CHANGE_BLIND_FOGDENSITY:  //サービスがリーマーンするフォグ.
			int bfog_zero = 0;
			if (sc.cmd_param.Length > 2) { bfog_zero = (int)sc.cmd_param [2]; }
			SingletonMonoBehaviour<cGameMgr>.Instance.ChangeBlindFogDensity(sc.cmd_param[0], sc.cmd_param[1], bfog_zero);
			Inq (sc_line);
			return false;
		case 487:  //eScriptCmdList.eSCR_LINE_NEXT_CHANGE:
			// NextSort is applied to rail param[0] only when both the rail manager and that rail
			// exist.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr != null) {
				Rail nr = SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail((int)sc.cmd_param[0]);
				if (nr != null) {
					nr.NextSort((int)sc.cmd_param[1]);
				}
			}
			Inq (sc_line);
			return false;
		case 472:  //eScriptCmdList.eSCR_CAMERA_CHANGEBONE:  //カメラを指定ボーンに移動.
			int cam_cb_zero = 0;
			if (sc.cmd_param.Length > 2) { cam_cb_zero = (int)sc.cmd_param [2]; }
			// Unlike the other camera commands, this one uses InCam and rain volume 1.0. It sets
			// ScCamTrain so UpdateCam follows that train's own camera. A param[1] of 0 selects
			// camera mode 0 and 1 selects mode 3.
			SingletonMonoBehaviour<cGameMgr>.Instance.RainVol.Set (cInter.eInter.eFlat, 1.0f, 0.5f);
			InCam (cam_cb_zero);
			SetScriptCam(cam_cb_zero);
			ScCamTrain = (int)sc.cmd_param [0];
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg == null || SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length < ScCamTrain) {
				Debug.Log ("TrainErr!!");
				sc_line.End ();
				return true;
			}
			if ((int)sc.cmd_param [1] == 0) {
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg [ScCamTrain].CamModeChange (0);
			} else if ((int)sc.cmd_param [1] == 1) {
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg [ScCamTrain].CamModeChange (3);
			}
			Inq (sc_line);
			return false;
		case 276:  //eScriptCmdList.eSCR_CAMERA_CLENGTH:  //カメラの最大値を推移.
			int camlen_zero = 0;
			if(sc.cmd_param.Length > 4){ camlen_zero = (int)sc.cmd_param [4]; }
			pScriptCam(camlen_zero).ChangeLength((int)sc.cmd_param [0], (cInter.eInter)sc.cmd_param [2], (int)sc.cmd_param [1], (int)sc.cmd_param [3]/60.0f);
			Inq (sc_line);
			return false;
		case 277:  //eScriptCmdList.eSCR_CAMERA_COFFSET:  //カメラのオフセットを推移.
			int camofs_zero = 0;
			if(sc.cmd_param.Length > 6){ camofs_zero = (int)sc.cmd_param [6]; }
			// Takes the index from param[0], the curve from param[4], the vector from param[1] to
			// param[3], the time from param[5]/60 and the screen from param[6]; 301 uses the same
			// layout for the target.
			pScriptCam(camofs_zero).SetOffset((int)sc.cmd_param [0], (cInter.eInter)sc.cmd_param [4],
				new Vector3(sc.cmd_param [1], sc.cmd_param[2], sc.cmd_param[3]), sc.cmd_param [5] / 60.0f);
			Inq (sc_line);
			return false;
		case 301:  //eScriptCmdList.eSCR_CAMERA_TOFFSET:  //ターゲットのオフセットを推移.
			int camtofs_zero = 0;
			if(sc.cmd_param.Length > 6){ camtofs_zero = (int)sc.cmd_param [6]; }
			pScriptCam(camtofs_zero).SetTargetOffset((int)sc.cmd_param [0], (cInter.eInter)sc.cmd_param [4],
				new Vector3(sc.cmd_param [1], sc.cmd_param[2], sc.cmd_param[3]), sc.cmd_param [5] / 60.0f);
			Inq (sc_line);
			return false;
		case 248:  //eScriptCmdList.eSCR_CAMERALINE_COPYBUFFER:  //線路データからカメラ情報コピー.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr != null) {
				// Copies the rail line's transform into RailBuffPos[param[2]] and records its
				// parent Rail at the same slot of BuffPosRail, for use by 316.
				RailLine rl = SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRailLine((int)sc.cmd_param [0], (int)sc.cmd_param [1]);
				if (rl != null) {
					SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(rl.transform, RailBuffPos[(int)sc.cmd_param [2]]);
					BuffPosRail[(int)sc.cmd_param [2]] = rl.Parent;
				} else {
					Debug.LogError("RailLine None!!");
				}
			} else {
				Debug.LogError("RailMgr Null!!");
			}
			Inq (sc_line);
			return false;
		case 316:  //eScriptCmdList.eSCR_CAMERA_COSTUM:  //カメラのポイントを設定.
			int camcst_zero = 0;
			if(sc.cmd_param.Length > 6){ camcst_zero = (int)sc.cmd_param [6]; }
			// Places the fixed camera relative to RailBuffPos[param[0]]. It then changes the rail
			// block of that slot's rail for train 0, or for train 1 when train 0 has flag 16384.
			// The direction is taken from that train, or is 1 when no train is found.
			pScriptCam(camcst_zero).SetKoteiCamPos((cInter.eInter)sc.cmd_param [5],
				new Vector3(sc.cmd_param [1], sc.cmd_param[2], sc.cmd_param[3]), sc.cmd_param [4]/60.0f, RailBuffPos[(int)sc.cmd_param [0]]);
			int cst_dir = 1;
			TrainOrg cst_torg = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0);
			if(cst_torg != null && cst_torg.mBtlTrain.ChkFlg(16384)){
				cst_torg = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(1);
			}
			if(cst_torg == null){
				cst_torg = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0);
			}
			if(cst_torg != null){
				cst_dir = cst_torg.Dir;
			}
			SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.mRailBlockMgr.ChangeBlock(cst_torg.TrainNo, cst_dir
				, BuffPosRail[(int)sc.cmd_param [0]].BlockNo, true, 
				-1, 1, 3);
			Inq (sc_line);
			return false;
		case 506:  //eScriptCmdList.eSCR_RAIL_BLOCK_SET:
			SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.mRailBlockMgr.BlockSet((int)sc.cmd_param [0], (int)sc.cmd_param [1] > 0 ? true : false);
			Inq (sc_line);
			return false;
		case 543:  //eScriptCmdList.eSCR_RAIL_BLOCK_MOVE:
			SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.mRailBlockMgr.MoveBlock((int)sc.cmd_param[0]
				, (cInter.eInter)sc.cmd_param[1]
				, sc.cmd_param[2], sc.cmd_param[3], sc.cmd_param[4], sc.cmd_param[5]);
			Inq (sc_line);
			return false;
		case 507:  //eScriptCmdList.eSCR_RAIL_FLASH_SET:
			SingletonMonoBehaviour<cGameMgr>.Instance.InitFlashObjectWaitTime();
			Inq (sc_line);
			return false;
		case 250:  //eScriptCmdList.eSCR_CAMERA_TCOSTUM:  //カメラターゲットのポイントを設定.
			int camtcst_zero = 0;
			if(sc.cmd_param.Length > 6){ camtcst_zero = (int)sc.cmd_param [6]; }
			pScriptCam(camtcst_zero).SetKoteiCamTargetPos((cInter.eInter)sc.cmd_param [5],
				new Vector3(sc.cmd_param [1], sc.cmd_param[2], sc.cmd_param[3]), sc.cmd_param [4]/60.0f, RailBuffPos[(int)sc.cmd_param [0]]);
			Inq (sc_line);
			return false;
		case 476:  //eScriptCmdList.eSCR_HC_RAIN_BELL_VOL:
			TrainOrg org476 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org476 != null && org476.mTrainSound != null) {
				org476.mTrainSound.RainSE(sc.cmd_param[1]/100.0f, sc.cmd_param[2]/60.0f);
			}
			Inq (sc_line);
			return false;
		case 479:  //eScriptCmdList.eSCR_RAIN_STOP:
			int rain_zero = 0;
			// Acts on screen 0 only. A negative param[0] hands rain back to the scene and starts
			// or stops it according to IsStartRain. A param[0] of 0 records the current state in
			// Bk_Scene_Rain and forces rain off; a positive value records it and forces rain on.
			if(sc.cmd_param[0] < 0){
				SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SetScriptRain(rain_zero, false);
				if(SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsStartRain(rain_zero)){
					SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StartRain(rain_zero);
				} else {
					SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StopRain(rain_zero);
				}
			} else if(sc.cmd_param[0] == 0){
				Bk_Scene_Rain = SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsStartRain(rain_zero);
				SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StopRain(rain_zero);
				SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SetScriptRain(rain_zero, true);
			} else {
				Bk_Scene_Rain = SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsStartRain(rain_zero);
				SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StartRain(rain_zero);
				SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SetScriptRain(rain_zero, true);
			}
			Inq (sc_line);
			return false;
		case 493:  //eScriptCmdList.eSCR_USE_RAIN:
			// Manager flag 1 follows param[0]. When rain is enabled in the save data, both screen
			// cameras switch rain, and every active ambient object starts or stops its particles.
			SingletonMonoBehaviour<cGameMgr>.Instance.SetMgrFlg(1, sc.cmd_param[0] > 0 ? true : false);
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsRain() == true) {
				SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(0).mMainCamera.SetRainCam(sc.cmd_param[0] > 0 ? true : false);
				SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(1).mMainCamera.SetRainCam(sc.cmd_param[0] > 0 ? true : false);
				if(sc.cmd_param[0] > 0){
					for(int j = 0; j < SingletonMonoBehaviour<cGameMgr>.Instance.mAmbMgr.AmbList.Count; j++){
						if(SingletonMonoBehaviour<cGameMgr>.Instance.mAmbMgr.AmbList[j].gameObject.activeInHierarchy){
							SingletonMonoBehaviour<cGameMgr>.Instance.mAmbMgr.AmbList[j].StartParticle();
						}
					}
				}else{
					for(int j = 0; j < SingletonMonoBehaviour<cGameMgr>.Instance.mAmbMgr.AmbList.Count; j++){
						if(SingletonMonoBehaviour<cGameMgr>.Instance.mAmbMgr.AmbList[j].gameObject.activeInHierarchy){
							SingletonMonoBehaviour<cGameMgr>.Instance.mAmbMgr.AmbList[j].StopParticle();
						}
					}
				}
			}
			Inq(sc_line);
			return false;
		case 475:  //eScriptCmdList.eSCR_TRAIN_BLKCHK:
			TrainOrg org475 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org475 != null) {
				org475.IsBlockCheker = ((int)sc.cmd_param[1] > 0);
				if (org475.IsBlockCheker) {
					org475.BlockCheck ();
				} else {
					SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.mRailBlockMgr.InitChangeBlock((int)sc.cmd_param [0]);
				}
			}
			Inq (sc_line);
			return false;
		case 586:  //eScriptCmdList.eSCR_TRAIN_BLKSET:
			TrainOrg org586 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org586 != null) {
				org586.BlockCheck();
			}
			Inq(sc_line);
			return false;
		case 587:  //eScriptCmdList.eSCR_JUMP_STATE:
			// In battle mode, a WinTrain of 1 starts script param[0] and a WinTrain of 0 starts
			// script param[1]; this line then ends itself. Outside battle the command only
			// advances.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode()) {
				if (SingletonMonoBehaviour<cGameMgr>.Instance.WinTrain == 1) {
					StartScript((int)sc.cmd_param [0]);
				} else if (SingletonMonoBehaviour<cGameMgr>.Instance.WinTrain == 0) {
					StartScript((int)sc.cmd_param [1]);
				}
				EndScript(sc_line.sc.ScriptNo);
				return false;
			} else {
				Inq(sc_line);
				return false;
			}
		case 589:  //eScriptCmdList.eSCR_NO_RUN_EVENT:
			TrainOrg org589 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org589 != null) {
				SingletonMonoBehaviour<cGameMgr>.Instance.NoRun(org589);
			}
			Inq (sc_line);
			return false;
		case 588:  //eScriptCmdList.eSCR_JUMP_END_POS:
			// Always returns true. In battle it advances only on the call that opens the win
			// window; outside battle it advances at once.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode()) {
				if (!SingletonMonoBehaviour<cGameMgr>.Instance.IsShowWin()) {
					SingletonMonoBehaviour<cGameMgr>.Instance.ShowWin();
					Inq(sc_line);
				}
			} else {
				Inq(sc_line);
			}
			return true;
		case 555:  //eScriptCmdList.eSCR_CPU_DOWN: //不具合.
			// Watches train param[0] with a limit of param[2]/60, scaled by GameSpeed; running out
			// jumps to label param[8], as does reaching rail param[3]. A hit stored by BodyHit
			// counts only for body param[1] of train param[0]. Its collider side picks the label:
			// Back param[7], Right param[6], Left param[5], Top param[4]. Hits on any other body
			// are thrown away.
			if (sc_line.WaitTime <= 0) {
				sc_line.WaitTime = sc.cmd_param [2] / 60.0f;
			}
			sc_line.WaitTime -= t / SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed();
			if (sc_line.WaitTime <= 0) {
				GotoLabel (sc_line, ((int)sc.cmd_param [8]).ToString ());
				return false;
			} else {
				TrainOrg org555 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg ((int)sc.cmd_param [0]);
				if (org555 != null) {
					rail = org555.GetTopTrainBody ().GetTopRail ();
					if (rail == (int)sc.cmd_param [3]) {
						GotoLabel (sc_line, ((int)sc.cmd_param [8]).ToString ());
						return false;
					}
				}
				if (AmbHitTrainBody == null || AmbHitTrainBodyCol == null) {
					return true;
				}
				if (AmbHitTrainBody.mParentOrg.TrainNo != (int)sc.cmd_param [0]) {
					InitHitBody ();
					return true;
				}
				if (AmbHitTrainBody.m_OrgNo != (int)sc.cmd_param [1]) {
					InitHitBody ();
					return true;
				}
				if (AmbHitTrainBodyCol.ColliderType == TrainBody.eTrainCollider.Back) {
					GotoLabel (sc_line, ((int)sc.cmd_param [7]).ToString ());
					return false;
				} else if (AmbHitTrainBodyCol.ColliderType == TrainBody.eTrainCollider.Right) {
					GotoLabel (sc_line, ((int)sc.cmd_param [6]).ToString ());
					return false;
				} else if (AmbHitTrainBodyCol.ColliderType == TrainBody.eTrainCollider.Left) {
					GotoLabel (sc_line, ((int)sc.cmd_param [5]).ToString ());
					return false;
				} else if (AmbHitTrainBodyCol.ColliderType == TrainBody.eTrainCollider.Top) {
					GotoLabel (sc_line, ((int)sc.cmd_param [4]).ToString ());
					return false;
				}
				return true;
			}

		case 76:  //eScriptCmdList.eSCR_THIS_BGM_START:
			// BGM ids are ScriptNo*100 plus the BGM number, so script 37 with BGM 2 uses id 3702;
			// commands 78 and 77 address the same id. A negative param[1] is passed as true.
			int bgm_no = (int)sc.cmd_param[0];
			ScriptBGM sbgm = sc_line.sc.GetBGM (bgm_no);
			if (sbgm != null) {
				SingletonMonoBehaviour<cGameMgr>.Instance.PlayBGM (sc_line.sc.ScriptNo * 100 + bgm_no, sbgm.BGMData, sc.cmd_param [1] < 0, sc.cmd_param [2]);
			}
			Inq (sc_line);
			return false;
		case 78:  //eScriptCmdList.eSCR_THIS_BGM_VOL_SET:
			int vbgm_no = (int)sc.cmd_param[0];
			SingletonMonoBehaviour<cGameMgr>.Instance.ChangeBGMVol (sc_line.sc.ScriptNo * 100 + vbgm_no, sc.cmd_param [1] / 100.0f, sc.cmd_param [2] / 60.0f);
			Inq (sc_line);
			return false;
		case 77:  //eScriptCmdList.eSCR_THIS_BGM_STOP:
			int bgm_no2 = (int)sc.cmd_param[0];
			SingletonMonoBehaviour<cGameMgr>.Instance.StopBGM (sc_line.sc.ScriptNo * 100 + bgm_no2, sc.cmd_param [1] / 60.0f);
			Inq (sc_line);
			return false;
		case 473:  //eScriptCmdList.eSCR_BGM_START:
			// Uses the same id scheme, but for the script numbered param[0], found through
			// SearchScript. Nothing plays when that script or its BGM is missing.
			int sc_no = (int)sc.cmd_param[0];
			int bgm_no3 = (int)sc.cmd_param[1];
			ScriptLine sc_line3 = SearchScript (sc_no);
			if (sc_line3 != null) {
				ScriptBGM sbgm3 = sc_line3.sc.GetBGM (bgm_no3);
				if (sbgm3 != null) {
					SingletonMonoBehaviour<cGameMgr>.Instance.PlayBGM (sc_line3.sc.ScriptNo * 100 + bgm_no3, sbgm3.BGMData, sc.cmd_param [2] < 0, sc.cmd_param [3]);
				}
			}
			Inq (sc_line);
			return false;
		case 503:  //eScriptCmdList.eSCR_BGM_START_OFS:
			int sc6_no = (int)sc.cmd_param[0];
			int bgm6_no = (int)sc.cmd_param[1];
			ScriptLine sc6_line = SearchScript (sc6_no);
			if (sc6_line != null) {
				ScriptBGM sbgm6 = sc6_line.sc.GetBGM (bgm6_no);
				if (sbgm6 != null) {
					SingletonMonoBehaviour<cGameMgr>.Instance.PlayBGM (sc6_line.sc.ScriptNo * 100 + bgm6_no, sbgm6.BGMData, sc.cmd_param [2] < 0, sc.cmd_param [3], sc.cmd_param [4]);
				}
			}
			Inq (sc_line);
			return false;
		case 458:  //eScriptCmdList.eSCR_BGM_VOLSET:
			int sc4_no = (int)sc.cmd_param[0];
			int bgm4_no = (int)sc.cmd_param[1];
			ScriptLine sc4_line = SearchScript (sc4_no);
			if (sc4_line != null) {
				SingletonMonoBehaviour<cGameMgr>.Instance.ChangeBGMVol (sc4_line.sc.ScriptNo * 100 + bgm4_no, sc.cmd_param [2] / 100.0f, sc.cmd_param [3] / 60.0f);
			}
			Inq (sc_line);
			return false;
		case 440:  //eScriptCmdList.eSCR_BGM_STOP:
			int sc5_no = (int)sc.cmd_param[0];
			int bgm5_no = (int)sc.cmd_param[1];
			ScriptLine sc5_line = SearchScript (sc5_no);
			if (sc5_line != null) {
				SingletonMonoBehaviour<cGameMgr>.Instance.StopBGM (sc5_line.sc.ScriptNo * 100 + bgm5_no, sc.cmd_param [2] / 60.0f);
			}
			Inq (sc_line);
			return false;

		case 74:  //eScriptCmdList.eSCR_PLAY_COMIC_SE:
			// An out-of-range SE index is logged and skipped. The first call plays the SE and
			// advances at once when param[3] is 0. With param[3] above 0, later calls wait until
			// the player found by IsSEPlay stops. With param[4] at 0, a press stops the SE,
			// advances, also passes a following 60, and uses up the press.
			if (sc_line.sc.SEList == null || sc_line.sc.SEList.Count <= (int)sc.cmd_param [0]) {
				Debug.LogError (sc_line.sc.ScriptNo + " PlayComicSE!!");
				Inq (sc_line);
				return false;
			}
			if (sc_line.PlaySEFlg == false) {
				sc_line.PlaySEFlg = true;
				ParentMgr.PlaySE(sc_line.sc.ScriptNo, (int)sc.cmd_param [0], sc_line.sc.SEList [(int)sc.cmd_param [0]]);
				if ((int)sc.cmd_param [3] == 0) {
					Inq (sc_line);
					return false;
				}
			} else {
				if ((int)sc.cmd_param [4] == 0 && PushBtn) {
					ParentMgr.StopSE(sc_line.sc.ScriptNo, (int)sc.cmd_param[0]);
					Inq (sc_line);
					if (sc_line.sc.ScriptCmdList [sc_line.PutScliptNo].cmd == 60) { Inq (sc_line); }
					InitBtnWait ();
					return false;
				}
				if ((int)sc.cmd_param [3] > 0) {
					if (sc_line.ChkAudioPlayer == null) {  //PlayTimeが0になる為.
						if (ParentMgr.IsSEPlay (sc_line.sc.ScriptNo, (int)sc.cmd_param [0], out sc_line.ChkAudioPlayer) == false) {
							Inq (sc_line);  //保険.
							return false;
						}
					} else if (sc_line.ChkAudioPlayer.Player.isPlaying == false) {
						Inq (sc_line);
						return false;
					}
				}
			}
			return true;
		case 75:  //eScriptCmdList.eSCR_STOP_COMIC_SE:
			ParentMgr.StopSE (sc_line.sc.ScriptNo, (int)sc.cmd_param [0]);
			Inq (sc_line);
			return false;
		case 392:  //eScriptCmdList.eSCR_STOP_COMIC_SE_ALL:
			ParentMgr.StopAllSE ();
			Inq (sc_line);
			return false;
		case 73:  //eScriptCmdList.eSCR_SKIP_ON:  //スキップを可能にする.
			sc_line.IsSkip = sc.cmd_param [0] > 0 ? true : false;
			Inq (sc_line);
			return false;
		case 72:  //eScriptCmdList.eSCR_SKIP_OFF:  //スキップを不可能にする.
			sc_line.IsSkip = false;
			Inq (sc_line);
			return false;

		case 498:  //eScriptCmdList.eSCR_CHANGE_FADE_BK:
			// A negative param[0] calls ChangeFadeBKSprite. Otherwise the sprite name is fade_d
			// followed by the number, so 3 gives fade_d3.
			if (sc.cmd_param [0] < 0) {
				SingletonMonoBehaviour<cGameMgr>.Instance.ChangeFadeBKSprite ();
			} else {
				SingletonMonoBehaviour<cGameMgr>.Instance.ChangeFadeSprite ("fade_d" + (int)sc.cmd_param [0]);
			}
			Inq (sc_line);
			return false;
		case 113:  //eScriptCmdList.eSCR_FADE_MODE:  //フェードモード.
			// Colour channels are param[1] to param[3] as given, not divided by 255 as in 291. A
			// param[0] of 0 fades in and any other value fades out, over param[4]/60.
			Color col = new Color (sc.cmd_param [1], sc.cmd_param [2], sc.cmd_param [3], 1.0f);
			if ((int)sc.cmd_param [0] == 0) {
				SingletonMonoBehaviour<cGameMgr>.Instance.FadeIn (col, cInter.eInter.eFlat, sc.cmd_param [4] / 60.0f);
			} else {
				SingletonMonoBehaviour<cGameMgr>.Instance.FadeOut (col, cInter.eInter.eFlat, sc.cmd_param [4] / 60.0f);
			}
			Inq (sc_line);
			return false;
		case 33:  //eScriptCmdList.eSCR_CHANGE_SCENE:  //メニューに戻る.
			// ChangeScene fades out and waits for the fade before going to the menu; this line
			// keeps advancing in the meantime.
			StartCoroutine(ChangeScene());
			Inq (sc_line);
			return false;

		case 60:  //eScriptCmdList.eSCR_WAIT_SELECT:  //ユーザー操作で進行を止める.
			// Waits for a press; passing the wait also drops any pending button target.
			if (PushBtn) {
				sc_line.BtnGotoNo= -1;
				Inq (sc_line);
				InitBtnWait ();
				return false;
			}
			return true;
		case 524:  //eScriptCmdList.eSCR_BTN_GOTO:  //ボタンを押した時の反応.
			// Stores a label that the next press jumps to; UpDateScript checks it at the top.
			// Reaching that label through normal flow (193) clears it.
			sc_line.BtnGotoNo = (int)sc.cmd_param [0];
			Inq (sc_line);
			return false;
		case 500:  //eScriptCmdList.eSCR_WAIT_INQ:  //Inqウエイト開始.
			if (InqWait) {
				Inq (sc_line);
				return false;
			}
			return true;
		case 61:  //eScriptCmdList.eSCR_MOVE_SCROLL:  //移動.
			// The comic commands that follow pass their values on to the line or to ParentMgr.
			// Times are in sixtieths and alphas in 255ths, so an alpha of 128 is about 0.5.
			sc_line.SetEyePos (new Vector3 (sc.cmd_param [0], sc.cmd_param [1], 0), sc.cmd_param [2] / 60.0f, (cInter.eInter)sc.cmd_param [3]);
			Inq (sc_line);
			return false;
		case 62:  //eScriptCmdList.eSCR_ZOOM_SCROLL:  //拡大.
			sc_line.SetZoom (sc.cmd_param [0], sc.cmd_param [1] / 60.0f, (cInter.eInter)sc.cmd_param [2]);
			Inq (sc_line);
			return false;
		case 50:  //eScriptCmdList.eSCR_GET_COMIC: //表示.
			sc_line.SetComic ((int)sc.cmd_param [0], (int)sc.cmd_param [1]);
			Inq (sc_line);
			return false;
		case 51:  //eScriptCmdList.eSCR_SET_COMIC_POS: //位置.
			sc_line.SetComicPos ((int)sc.cmd_param [0], sc.cmd_param [1], sc.cmd_param [2], sc.cmd_param [3] / 60.0f, (cInter.eInter)sc.cmd_param [4]);
			Inq (sc_line);
			return false;
		case 52:  //eScriptCmdList.eSCR_SET_COMIC_ALPHA: //透明度.
			sc_line.SetComicAlpha ((int)sc.cmd_param [0], sc.cmd_param [1] / 255.0f, sc.cmd_param [2] / 255.0f, sc.cmd_param [3] / 60.0f, (cInter.eInter)sc.cmd_param [4]);
			Inq (sc_line);
			return false;
		case 190:  //eScriptCmdList.eSCR_SET_COMIC_SCALE:  //拡縮.
			sc_line.SetComicScale ((int)sc.cmd_param [0], sc.cmd_param [1], sc.cmd_param [2], sc.cmd_param [3] / 60.0f, (cInter.eInter)sc.cmd_param [4]);
			Inq (sc_line);
			return false;
		case 163:  //eScriptCmdList.eSCR_SET_COMIC_SHAKE:  //振動.
			sc_line.SetComicShake ((int)sc.cmd_param [0], sc.cmd_param [1] > 0 ? true : false);
			Inq (sc_line);
			return false;
		case 553:  //eScriptCmdList.eSCR_SET_COMIC_OFSDP:  //コマ座標のオフセットの深平さ.
			sc_line.KomaOffsetDepth = (int)sc.cmd_param [0];
			Inq (sc_line);
			return false;
		case 525:  //eScriptCmdList.eSCR_SET_COMIC_USETIMESCALE:  //1Pでもスロー.
			sc_line.SetNoTimeScale ((int)sc.cmd_param [0], sc.cmd_param [1] > 0 ? true : false);
			Inq (sc_line);
			return false;
		case 544:  //eScriptCmdList.eSCR_SET_COMIC_LIGHT:  //ライト設定.
			if ((int)sc.cmd_param [2] <= 0) {
				sc_line.SetLight ((int)sc.cmd_param [0], sc.cmd_param [1] > 0 ? true : false);
			} else {
				sc_line.SetLightOver ((int)sc.cmd_param [0], sc.cmd_param [1] > 0 ? true : false);
			}
			Inq (sc_line);
			return false;
		case 558:  //eScriptCmdList.eSCR_COMIC_LIGHTPARTICLE:  //パーティクル生成.
			ParentMgr.CreateComicLightParticle();
			Inq (sc_line);
			return false;
		case 559:  //eScriptCmdList.eSCR_COMIC_LIGHTSET_P:  //パーティクル設定.
			sc_line.SetComicParticle((int)sc.cmd_param[0], sc.cmd_param[1] > 0 ? true : false);
			Inq (sc_line);
			return false;
		case 561:  //eScriptCmdList.eSCR_COMIC_KAKAPO_SET:  //カカポ振動完了設定.
			ParentMgr.SetKakapo_Len(sc.cmd_param[0], (cInter.eInter)sc.cmd_param[2], sc.cmd_param[1]);
			ParentMgr.SetKakapo_Angle(sc.cmd_param[3], (cInter.eInter)sc.cmd_param[5], sc.cmd_param[4]);
			Inq (sc_line);
			return false;
		case 562:  //eScriptCmdList.eSCR_COMIC_KAKAPO:  //カカポ振動設定.
			sc_line.SetComicKakapo((int)sc.cmd_param[0], sc.cmd_param[1] > 0 ? true : false);
			Inq (sc_line);
			return false;

		case 53:  //eScriptCmdList.eSCR_WAIT_COMIC_ANIME: //アニメウエイト.
			if (sc_line.ChkKomaAnime ((int)sc.cmd_param [0])) {
				Inq (sc_line);
				return false;
			}
			return true;
		case 79:  //eScriptCmdList.eSCR_ERASE_COMIC: //全削除.
			sc_line.HideAllComic ();
			Inq (sc_line);
			return false;
		case 332:  //eScriptCmdList.eSCR_CHK_STORY_MSG: //ストーリーメッセージ.
			// Story mode jumps to param[1] and other modes to param[0]. Commands 414 and 415 below
			// give param[0] to the battle case (415 also to free-run).
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsStoryMode()) {
				GotoLabel (sc_line, ((int)sc.cmd_param [1]).ToString ());
				return false;
			} else {
				GotoLabel (sc_line, ((int)sc.cmd_param [0]).ToString ());
				return false;
			}
		case 414:  //eScriptCmdList.eSCR_CHK_STORY_BTL: //ストーリー.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode()) {
				GotoLabel (sc_line, ((int)sc.cmd_param [0]).ToString ());
				return false;
			} else {
				GotoLabel (sc_line, ((int)sc.cmd_param [1]).ToString ());
				return false;
			}
		case 415:  //eScriptCmdList.eSCR_CHK_FREERUN_SPB: //フリースペンタイムボックス.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFreeRunMode() || SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode()) {
				GotoLabel (sc_line, ((int)sc.cmd_param [0]).ToString ());
				return false;
			} else {
				GotoLabel (sc_line, ((int)sc.cmd_param [1]).ToString ());
				return false;
			}

		case 105:  //eScriptCmdList.eSCR_CHK_JUMPGOTO: //指定番号の車体が車両演出.
			// Advances when WinTrain equals param[0]; otherwise it skips to the next 106 and past
			// it.
			if(SingletonMonoBehaviour<cGameMgr>.Instance.WinTrain == (int)sc.cmd_param[0]){
				Inq(sc_line);
				return false;
			}
			int jumpgoto = SearchCmdNext(sc_line, 106);
			if(jumpgoto >= 0){
				sc_line.PutScliptNo = jumpgoto;
				Inq(sc_line);
				return false;
			}
			return false;
		case 106:  //eScriptCmdList.eSCR_CHK_GOTOEND:  //基地外.
			Inq(sc_line);
			return false;
		case 164:  //eScriptCmdList.eSCR_OPEN_LOGO:  //ロゴ表示.
			SingletonMonoBehaviour<cGameMgr>.Instance.OpenStory((Define.eStory)sc.cmd_param[0], false);
			Inq(sc_line);
			return false;
		case 165:  //eScriptCmdList.eSCR_CLEAR_LOGO:  //ロゴ獲得.
			SingletonMonoBehaviour<cGameMgr>.Instance.ClearStory((Define.eStory)sc.cmd_param[0]);
			Inq(sc_line);
			return false;
		case 166:  //eScriptCmdList.eSCR_OPEN_CAR:  //車開放.
			SingletonMonoBehaviour<cGameMgr>.Instance.UseTrain((Define.eOrg)sc.cmd_param[0], false);
			Inq(sc_line);
			return false;
		case 167:  //eScriptCmdList.eSCR_END_JUDGE:  //メニューに戻る.
			if(SingletonMonoBehaviour<cGameMgr>.Instance.pLiveSplit() != null){
				SingletonMonoBehaviour<cGameMgr>.Instance.pLiveSplit().StopBtl();
			}
			SingletonMonoBehaviour<cGameMgr>.Instance.Save();
			Inq(sc_line);
			return false;
		case 56:  //eScriptCmdList.eSCR_BG_OUT: //BGオフ.
			// Shows or hides BG and sets its alpha straight to 1.
			BG.gameObject.SetActive (sc.cmd_param [0] > 0);
			BGAlpha.Set (1.0f);
			BG.alpha = BGAlpha.Get ();
			Inq (sc_line);
			return false;
		case 63:  //eScriptCmdList.eSCR_BG_SET: //BGフェード.
			BG.gameObject.SetActive (true);
			// The alpha is in 255ths and the time in sixtieths, so 255 and 30 fade to 1 over 0.5.
			// Command 64 then waits until the fade stops.
			BGAlpha.Set((cInter.eInter)sc.cmd_param [2], sc.cmd_param [0] / 255.0f, sc.cmd_param [1] / 60.0f);
			BG.alpha = BGAlpha.Get ();
			Inq (sc_line);
			return false;
		case 64:  //eScriptCmdList.eSCR_BG_WAIT: //ウエイト.
			if (BGAlpha.IsStop ()) {
				Inq (sc_line);
				return false;
			}
			return true;

		case 162:  //eScriptCmdList.eSCR_START_SCRIPT:  //スクリプトを起動.
			StartScript((int)sc.cmd_param [0]);
			Inq (sc_line);
			return false;
		case 194:  //eScriptCmdList.eSCR_START_SCRIPT_SAME:  //スクリプトを起動(後続処理無し).
			// Jumps within this script to the label named by the script number. A number equal to
			// this script's own number is logged, and the line waits on this command.
			if (sc_line.sc.ScriptNo == (int)sc.cmd_param [0]) {
				Debug.LogError("自身を呼び出し");
				return true;
			}
			GotoLabel(sc_line, ((int)sc.cmd_param[0]).ToString());
			return false;
		case 295:  //eScriptCmdList.eSCR_RETURN_LABEL:  //スクリプト内の指定位置へ移動.
			// Searches backwards from the current command, which allows loops.
			ReturnLabel(sc_line, sc.cmd_param [0].ToString ());
			return false;
		case 290:  //eScriptCmdList.eSCR_WAIT_END_SCRIPT:  //指定スクリプトの終了を待つ.
			// The target is looked up once and kept in EndWaitScript. The line advances when the
			// target has ended or was never started; while the target is not found, the lookup
			// repeats every frame.
			if (sc_line.EndWaitScript == null) {
				sc_line.EndWaitScript = SearchScript ((int)sc.cmd_param [0]);
			}
			if ((sc_line.EndWaitScript != null && sc_line.EndWaitScript.IsEnd)
				|| (sc_line.EndWaitScript != null && !sc_line.EndWaitScript.IsStart)) {
				Inq (sc_line);
				return false;
			} else {
				return true;
			}
		case 187:  //eScriptCmdList.eSCR_END_SCRIPT:  //スクリプト終了.
			EndScript ((int)sc.cmd_param [0]);
			Inq (sc_line);
			return false;

		case 109:  //eScriptCmdList.eSCR_START_TLINE:  //時間計測開始.
			StartTimeLine (sc_line);
			Inq (sc_line);
			return false;
		case 111:  //eScriptCmdList.eSCR_WAIT_TLINE:  //時間待ち.
			// GetTimeLine counts real seconds since command 109 and multiplies by 60, ignoring
			// time scale. After 1.5 s it reads 90, so a param[0] of 90 waits about 1.5 s.
			if (GetTimeLine(sc_line) >= sc.cmd_param [0]) {
				Inq (sc_line);
				return false;
			} else {
				return true;
			}
		case 291:  //eScriptCmdList.eSCR_BG_COLOR: //色設定.
			// Channels are in 255ths, so 255, 128, 0 gives 1, about 0.5 and 0.
			Color bgc = new Color (sc.cmd_param [0]/255.0f, sc.cmd_param [1]/255.0f, sc.cmd_param [2]/255.0f);
			BG.color = bgc;
			Inq (sc_line);
			return false;

		case 252:  //eScriptCmdList.eSCR_WAIT_FULLVOICE:  //フルボイス待ち.
			// The first call plays voice param[0], passing param[1] as prev, and waits. Once the
			// voice is stopped, BGM recheck gets 2 and a short delay is armed or counted down. The
			// line then calls StopFVT with message window 0 and advances.
			if (sc_line.Play_FVT < 0) {
				sc_line.Play_FVT = (int)sc.cmd_param [0];
				PlayFVT (sc_line.Play_FVT, (int)sc.cmd_param [1], sc_line.MsgWndIndex);
				return true;
			} else {
				if (IsStopFVT (sc_line.Play_FVT, sc_line.MsgWndIndex)) {
					if (sc_line.WaitTime < 0) {
						SingletonMonoBehaviour<cGameMgr>.Instance.AddStageBGMRecChk(2.0f);
						sc_line.WaitTime = 0.5f;
						return true;
					} else {
						sc_line.WaitTime -= t / SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed();
						if (sc_line.WaitTime <= 0.0f) {
							StopFVT (sc_line.Play_FVT, true, 0);
							Inq (sc_line);
							return false;
						}
					}
				}
				return true;
			}
		case 68:  //eScriptCmdList.eSCR_PLAY_FVT:  //フルボイス起動.
			PlayFVT ((int)sc.cmd_param [0], -1, sc_line.MsgWndIndex);
			Inq (sc_line);
			return false;
		case 69:  //eScriptCmdList.eSCR_IS_STOP_FVT:  //フルボイス再生終了確認.
			if (IsStopFVT ((int)sc.cmd_param [0], sc_line.MsgWndIndex)) {
				Inq (sc_line);
				return false;
			} else {
				return true;
			}
		case 71:  //eScriptCmdList.eSCR_FVT_OUT_FADE:  //フルボイスフェードアウト起動.
			StopFVT((int)sc.cmd_param[0], false, sc_line.MsgWndIndex);
			Inq (sc_line);
			return false;
		case 395:  //eScriptCmdList.eSCR_FVT_OUT:  //フルボイス停止.
			StopFVT((int)sc.cmd_param[0], true, sc_line.MsgWndIndex);
			Inq (sc_line);
			return false;
		case 536:
			SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr.SetNoTimeScale((int)sc.cmd_param[0], sc_line.MsgWndIndex);
			Inq (sc_line);
			return false;

		case 70:  //eScriptCmdList.eSCR_HIDE_MSGWND:  //メッセージウインドウを非表示.
			// In battle mode, with a non-zero window index and an existing 2P window, the 2P
			// window is hidden; otherwise the main window is hidden.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode () && sc_line.MsgWndIndex != 0 && SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd2P != null) {
				SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd2P.Hide ();
			} else {
				SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.Hide ();
			}
			Inq (sc_line);
			return false;
		case 81:  //eScriptCmdList.eSCR_END_PRINCE2_COMIC:  //以下のコマンドはver5.25で非対応となったので、絶対に当たらない場所である81に移した.
			Debug.LogError ("未使用コマンド");
			Inq (sc_line);
			return false;

		case 379:  //eScriptCmdList.eSCR_ENGINE_START:
			TrainOrg org379 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org379 != null) {
				org379.EngineStart();
			}
			Inq (sc_line);
			return false;
		case 413:  //eScriptCmdList.eSCR_ENGINE_STOP:
			TrainOrg org413 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param [0]);
			if (org413 != null) {
				org413.EngineStop();
			}
			Inq (sc_line);
			return false;
		case 567:  //eScriptCmdList.eSCR_ENGINE_START_AST:  //下位互換.
			//下位互換を先にして
			if (sc_line.WaitTime <= 0) {
				// Walks train indices 0 and 1. A JR2000 train gets EngineStart and a 2 s pause,
				// scaled by GameSpeed; other trains get no pause. After index 1, or at a missing
				// train, the index returns to -1 and the line advances. Until then the command
				// returns true every frame.
				if (story_engine_index <= 0) {
					story_engine_index = 0;
				}
				TrainOrg org567dw = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)story_engine_index);
				if (org567dw != null && org567dw.mBtlTrain.OrgInfo.Org == Define.eOrg.JR2000) {
					org567dw.EngineStart();
					sc_line.WaitTime = 2.0f;
				} else {
					sc_line.WaitTime = 0.0f;
				}
			}
			if (sc_line.WaitTime >= 0) {
				sc_line.WaitTime -= t / SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed();
				if (sc_line.WaitTime <= 0) {
					//次の番号に移動.
					story_engine_index++;
					if (story_engine_index >= 2) {
						//終了.
						story_engine_index = -1;
						Inq (sc_line);
						return false;
					} else {
						TrainOrg org567 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)story_engine_index);
						if (org567 == null) {
							story_engine_index = -1;
							Inq (sc_line);
							return false;
						} else if (org567 != null && org567.mBtlTrain.OrgInfo.Org == Define.eOrg.JR2000) {
							org567.EngineStart();
							sc_line.WaitTime = 2.0f;
						}
					}
				}
			}
			return true;
		case 584:  //eScriptCmdList.eSCR_DEKI_START_ENGINE:  //出吉のエンジン起動をさせる.
			TrainOrg sti_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			if (sti_org != null && sti_org.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki) {
				// Acts only on Deki trains. Type 0 runs StoryGN, type 1 starts script 37003, and
				// any other type does nothing.
				int deki_type = (int)sc.cmd_param[1];
				switch (deki_type)
				{
				case 0:
					sti_org.StoryGN();
					break;
				case 1:
					StartScript(37003);
					break;
				default:
					break;
				}
			}
			Inq(sc_line);
			return false;

		case 82:  //eScriptCmdList.eSCR_CPU_CTRL:  //CPUの挙動止める.
			// param[1] is the CPU mode and param[2] to param[6] are five maximum speeds. They are
			// applied to every existing train from index HumanCnt up to the end of mTrainOrg.
			Define.eCPU cpu_type = (Define.eCPU)(int)sc.cmd_param [1];
			float[] cpu_maxspeed = new float[5];
			for (int i = 0; i < 5; i++) {
				cpu_maxspeed [i] = sc.cmd_param [2 + i];
			}
			for (int i = SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt; i < SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length; i++) {
				TrainOrg cpu_org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(i);
				if (cpu_org != null) {
					cpu_org.mBtlTrain.SetCPUMode (cpu_type, cpu_maxspeed);
				}
			}
			Inq (sc_line);
			return false;
		case 495:  //eScriptCmdList.eSCR_SET_CPU_MAXSPEED:  //TQ5000の挙動パラメータ.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll != null
				&& SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null) {
					SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.SetSpdMax(sc.cmd_param[0], sc.cmd_param[1]);
			}
			Inq (sc_line);
			return false;
		case 442:  //eScriptCmdList.eSCR_CPU_BREAKE_ADD:  //前車間距離調整.
			TrainOrg org442 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
			if (org442 != null) {
				org442.mBtlTrain.SetCpuBreake(sc.cmd_param[1]);
			}
			Inq (sc_line);
			return false;
		case 85:  //eScriptCmdList.eSCR_CHK_CPU_POS:
			// The time limit is param[2]/60. The line advances when param[0] is 0 and the CPU is
			// at eTP_Btm, or when param[0] is 1 and its position is 0. On timeout it jumps to the
			// 86 whose param[0] equals this command's param[1]. Without a CPU root, only the
			// timeout can end it.
			if (sc_line.WaitTime <= 0) {
				sc_line.WaitTime = sc.cmd_param [2] / 60.0f;
			}
			if(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null){
				if (sc.cmd_param [0] == 0 && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mTrainPos == Define.eTrainBtlPos.eTP_Btm) {
					Inq (sc_line);
					return false;
				}else if (sc.cmd_param [0] == 1 && (int)SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mTrainPos == 0) {
					Inq (sc_line);
					return false;
				}
			}
			if(sc_line.WaitTime >= 0){ 
				sc_line.WaitTime -= t;
				if(sc_line.WaitTime <= 0){
					float[] f = new float[1];
					f[0] = sc.cmd_param [1];
					int a = SearchCmdNext(sc_line, 86, f);
					if(a >= 0){
						sc_line.PutScliptNo = a;
						Inq(sc_line);
						return false;
					}
				}
			}
			return true;
		case 83:  //eScriptCmdList.eSCR_CHK_CPU_LEN:
			// Advances once the CPU root's train_len is below param[0]; the timeout goes to the 84
			// whose param[0] equals this command's param[1].
			if (sc_line.WaitTime <= 0) {
				sc_line.WaitTime = sc.cmd_param [2] / 60.0f;
			}
			if(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null
				&& SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.train_len < sc.cmd_param [0]){
				Inq (sc_line);
				return false;
			}
			if(sc_line.WaitTime >= 0){ 
				sc_line.WaitTime -= t;
				if(sc_line.WaitTime <= 0){
					float[] f = new float[1];
					f[0] = sc.cmd_param [1];
					int a = SearchCmdNext(sc_line, 84, f);
					if(a >= 0){
						sc_line.PutScliptNo = a;
						Inq(sc_line);
						return false;
					}
				}
			}
			return true;
		case 441:  //eScriptCmdList.eSCR_ST_NAME_SET:  //駅名を設定.
			SingletonMonoBehaviour<cGameMgr>.Instance.SetStation((int)sc.cmd_param[1]);
			Inq(sc_line);
			return false;
		case 541:  //eScriptCmdList.eSCR_ST_NAME_SET_TYPE:  //駅名を設定.
			SingletonMonoBehaviour<cGameMgr>.Instance.ShowStation(0, (int)sc.cmd_param[0]);
			Inq(sc_line);
			return false;
		case 545:  //eScriptCmdList.eSCR_STAFF_CREATE:  //スタッフロール.
			SingletonMonoBehaviour<cGameMgr>.Instance.CreateStaffroll();
			Inq(sc_line);
			return false;
		case 546:  //eScriptCmdList.eSCR_STAFF_START:  //スタッフロール.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mStaffRoll != null) {
				if((int)sc.cmd_param[0] == 0){
					SingletonMonoBehaviour<cGameMgr>.Instance.mStaffRoll.Create();
				}else if((int)sc.cmd_param[0] == 1){
					SingletonMonoBehaviour<cGameMgr>.Instance.mStaffRoll.Show();
				}else if((int)sc.cmd_param[0] == 2){
					SingletonMonoBehaviour<cGameMgr>.Instance.mStaffRoll.ShowLogo();
				}
			}
			Inq(sc_line);
			return false;
		case 547:  //eScriptCmdList.eSCR_STAFF_WAIT:  //スタッフロール.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mStaffRoll != null && SingletonMonoBehaviour<cGameMgr>.Instance.mStaffRoll.IsEnd()) {
				Inq(sc_line);
				return false;
			}
			return true;
		case 84:
		case 86:
			// End markers of 83 and 85; reached through normal flow they only advance.
			Inq(sc_line);
			return false;
		case 193:  //eScriptCmdList.eSCR_LABEL:  //ラベル.
			// A label clears the pending button target when it is that target, so a later press no
			// longer redirects the line.
			if ((int)sc.cmd_param [0] == sc_line.BtnGotoNo) { sc_line.BtnGotoNo = -1; }
			Inq (sc_line);
			return false;
		case 538:  //eScriptCmdList.eSCR_ADD_BTN_POINT:  //ポイント追加.
			sc_line.AddPoint((int)sc.cmd_param[0]);
			Inq (sc_line);
			return false;
		case 539:  //eScriptCmdList.eSCR_CHK_BTN_POINT:  //ポイントチェック.
			// Looks up script param[0] and jumps to param[2] when its ScPoint is at least
			// param[1], otherwise to param[3]. A missing script only advances.
			ScriptLine s_sc = SearchScript((int)sc.cmd_param[0]);
			if (s_sc != null) {
				if (s_sc.ScPoint >= (int)sc.cmd_param[1]) {
					GotoLabel(sc_line, ((int)sc.cmd_param[2]).ToString());
				} else {
					GotoLabel(sc_line, ((int)sc.cmd_param[3]).ToString());
				}
				return false;
			}
			Inq (sc_line);
			return false;
		default:
			// Unknown command numbers are passed over, but returning true ends this line's
			// commands for the frame, so each one costs a frame.
			Inq(sc_line);
			return true;
		}
		return true;
	}
		
	/// <summary>
	/// オンレールチェック.
	/// </summary>
	/// <returns><c>true</c>, if rail was waited, <c>false</c> otherwise.</returns>
	private bool WaitRail(int train_no, int rail_no, int bone_no){
		// A negative train number means any of trains 0 and 1, plus train 2 when more than two
		// trains exist. A negative bone accepts any bone on the rail.
		if (train_no < 0) {
			if (WaitRail (0, rail_no, bone_no)) {
				return true;
			}
			if (WaitRail (1, rail_no, bone_no)) {
				return true;
			}
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length > 2) {
				if (WaitRail (2, rail_no, bone_no)) {
					return true;
				}
			}
		} else {
			TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg (train_no);
			if (org != null) {
				if (org.GetTopTrainBody ().GetTopRail () == rail_no) {
					if (bone_no < 0) {
						return true;
					} else if (bone_no >= 0) {
						if (org.GetTopTrainBody ().GetTopRailLine ().BoneNo == bone_no) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// オンレールチェック.
	/// </summary>
	/// <returns><c>true</c>, if rail was waited, <c>false</c> otherwise.</returns>
	private bool WaitRailMore(int train_no, int rail_no0, int rail_no1, int rail_no2, int rail_no3){
		if (train_no < 0) {
			if (WaitRailMore (0, rail_no0, rail_no1, rail_no2, rail_no3)) {
				return true;
			}
			if (WaitRailMore (1, rail_no0, rail_no1, rail_no2, rail_no3)) {
				return true;
			}
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length > 2) {
				if (WaitRailMore (2, rail_no0, rail_no1, rail_no2, rail_no3)) {
					return true;
				}
			}
		} else {
			TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg (train_no);
			if (org != null) {
				if ((rail_no0 >= 0 && org.GetTopTrainBody ().GetTopRail () == rail_no0)
					|| (rail_no1 >= 0 && org.GetTopTrainBody ().GetTopRail () == rail_no1)
					|| (rail_no2 >= 0 && org.GetTopTrainBody ().GetTopRail () == rail_no2)
					|| (rail_no3 >= 0 && org.GetTopTrainBody ().GetTopRail () == rail_no3)) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// カメラの更新.
	/// </summary>
	public void UpdateCam(int index, Camera cam){
		// A ScCamTrain of 0 or more (set by 472) hands the camera to that train; otherwise the
		// screen's ScriptCam drives it. The camera-front effect copies the camera's position and
		// rotation every frame.
		if(ScCamTrain >= 0){
			SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg [ScCamTrain].UpdateTrainCam (cam);
		}else{
			pScriptCam(index).UpdateCam (cam);
		}
		if (mCamFrontTakmis != null) {
			mCamFrontTakmis.gameObject.transform.position = cam.gameObject.transform.position;
			mCamFrontTakmis.gameObject.transform.rotation = cam.gameObject.transform.rotation;
			mCamFrontTakmis.TakUpdate(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
		}
	}

	/// <summary>
	/// 当たり判定を初期化する.
	/// </summary>
	private void InitHitBody(){
		AmbHitTrainBody = null;
		AmbHitTrainBodyCol = null;
	}

	/// <summary>
	/// 条件にあう種類のScriptを探す.
	/// </summary>
	/// <returns>The script type.</returns>
	/// <param name="event_type">Event Type.</param>
	public int SearchScriptType(Define.eEventType event_type){
		// Returns the event_no of the first loaded entry with that event type, or -1 with an error
		// log.
		for (int i = 0; i < ParentMgr.LoadComicList.Count; i++) {
			if (ParentMgr.LoadComicList[i].event_type == (int)event_type) {
				return ParentMgr.LoadComicList [i].event_no;
			}
		}
		Debug.LogError ("SearchScriptType!! " + event_type.ToString ());
		return -1;
	}

	/// <summary>
	/// Returns the first LoadComicList entry whose event_no matches, or null.
	/// </summary>
	public event_data SearchEventData(int script_no){
		for (int i = 0; i < ParentMgr.LoadComicList.Count; i++) {
			if (ParentMgr.LoadComicList [i].event_no == script_no) {
				return ParentMgr.LoadComicList [i];
			}
		}
		return null;
	}

	/// <summary>
	/// 条件にあう番号のScriptを探す.
	/// </summary>
	/// <returns>The script.</returns>
	/// <param name="script_no">Script no.</param>
	public ScriptLine SearchedSC;
	/// <summary>
	/// SearchedSC caches the last hit, so repeated lookups of the same number skip the scan. The
	/// scan covers ComicList in order, and the first match wins.
	/// </summary>
	public ScriptLine SearchScript(int script_no){
		if (SearchedSC != null && SearchedSC.sc.ScriptNo == script_no) {
			return SearchedSC;
		} else {
			for (int i = 0; i < ParentMgr.ComicList.Count; i++) {
				if (ParentMgr.ComicList [i].sc.ScriptNo == script_no) {
					SearchedSC = ParentMgr.ComicList[i];
					return ParentMgr.ComicList[i];
				}
			}
		}
		Debug.LogError ("SearchScript!! " + script_no);
		return null;
	}
	/// <summary>
	/// スクリプトを起動させる.
	/// </summary>
	/// <param name="script_no"></param>
	public void StartScript(int script_no){
		ScriptLine script_line = SearchScript (script_no);
		if (script_line != null) {
			script_line.StartScript ();
		}
	}

	/// <summary>
	/// スクリプトを終了させる.
	/// </summary>
	/// <param name="script_no"></param>
	public void EndScript(int script_no){
		ScriptLine script_line = SearchScript (script_no);
		if (script_line != null) {
			script_line.End();
		}
	}

	/// <summary>
	/// 指定チェックポイントを秒したSCに移動.
	/// </summary>
	private bool NextChkPoint(ScriptCmdData sc, ScriptLine sc_line){
		// The scan starts at the current index. The first 159, 160 or 161 whose param[0] equals
		// this command's param[0] becomes current, without Inq, so it runs next.
		for(int i = sc_line.PutScliptNo ; i < sc_line.sc.ScriptCmdList.Length ; i++){
			if((sc_line.sc.ScriptCmdList[i].cmd == 159 && sc_line.sc.ScriptCmdList [i].cmd_param [0] == (int)sc.cmd_param [0])
				|| (sc_line.sc.ScriptCmdList[i].cmd == 160 && sc_line.sc.ScriptCmdList [i].cmd_param [0] == (int)sc.cmd_param [0])
				|| (sc_line.sc.ScriptCmdList[i].cmd == 161 && sc_line.sc.ScriptCmdList [i].cmd_param [0] == (int)sc.cmd_param [0])){
				sc_line.PutScliptNo = i;
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 指定ラベルに移動する.
	/// </summary>
	private void GotoLabel(ScriptLine sc_line, string label){
		// Scans forward only, from the current command, for a label (193) whose first string
		// equals label; a param of 12 is compared as "12". The index is set to the label, and Inq
		// moves past it and clears the wait state. A missing label is logged, and the index is not
		// moved.
		for(int i = sc_line.PutScliptNo ; i < sc_line.sc.ScriptCmdList.Length ; i++){
			if(sc_line.sc.ScriptCmdList[i].cmd == 193 && sc_line.sc.ScriptCmdList [i].pStr [0] == label){
				sc_line.PutScliptNo = i;
				Inq (sc_line);
				return;
			}
		}
		Debug.LogError(sc_line.sc.ScriptNo + " No Label!!" + label);
	}
	private void ReturnLabel(ScriptLine sc_line, string label){
		// Works like GotoLabel but scans backwards down to index 0.
		for(int i = sc_line.PutScliptNo ; i >= 0 ; i--){
			if(i < 0){ break; }
			if(sc_line.sc.ScriptCmdList[i].cmd == 193 && sc_line.sc.ScriptCmdList [i].pStr [0] == label){
				sc_line.PutScliptNo = i;
				Inq (sc_line);
				return;
			}
		}
		Debug.LogError(sc_line.sc.ScriptNo + " No Label!!" + label);
	}
	private int SearchCmdNext(ScriptLine sc_line, int cmd, float[] p = null){
		// Finds the first command numbered cmd at or after the current index. When p is given,
		// that command's first p.Length params must also equal p. Returns -1 when none is found.
		for(int i = sc_line.PutScliptNo ; i < sc_line.sc.ScriptCmdList.Length ; i++){
			if(sc_line.sc.ScriptCmdList[i].cmd == cmd){
				if(p == null){
					return i;
				}else{
					bool flg = true;
					for(int j=0;j<p.Length;j++){
						if(sc_line.sc.ScriptCmdList [i].cmd_param [j] != p[j]){
							flg = false;
							break;
						}
					}
					if (flg) {
						return i;
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// 速度を指定.
	/// </summary>
	private void SetTrainSpeed(TrainOrg org, float speed, cInter.eInter inter, float t){
		// Reuses the entry for this train number when one exists, restarting its interpolation
		// from the train's current speed to the target over t; otherwise it creates a new entry.
		// The starting value is applied at once, and UpdateScript continues from there.
		for(int i=0 ; i < mScriptTrainList.Count ; i++){
			if(mScriptTrainList[i].org.TrainNo == org.TrainNo){
				mScriptTrainList[i].speed.Set(inter, org.GetSpeed(), speed, t);
				mScriptTrainList[i].org.mBtlTrain.SetAdd(mScriptTrainList[i].speed.Get(), 0);
				return;
			}
		}
		ScriptTrain st = new ScriptTrain(org);
		st.speed.Set(inter, org.GetSpeed(), speed, t);
		mScriptTrainList.Add(st);
		st.org.mBtlTrain.SetAdd(st.speed.Get(), 0);
	}

	private void StartTimeLine(ScriptLine sc_line){
		sc_line.mTimeLine = Time.realtimeSinceStartup;
	}
	/// <summary>
	/// Real time elapsed since StartTimeLine, multiplied by 60.
	/// </summary>
	private float GetTimeLine(ScriptLine sc_line){
		return (Time.realtimeSinceStartup - sc_line.mTimeLine) * 60.0f;
	}

	/// <summary>
	/// フルボイス再生.
	/// </summary>
	private void PlayFVT(int fvt_no, int prev = -1, int msg_wnd_index = 0){
		SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr.StartFVT(fvt_no, prev, msg_wnd_index);
		SingletonMonoBehaviour<cGameMgr>.Instance.AddStageBGMRecChk(1.0f);
	}
	private void StopFVT(int fvt_no, bool flg, int msg_wnd_index = 0){
		SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr.StopFVT(fvt_no, flg, msg_wnd_index);
	}
	private bool IsStopFVT(int fvt_no, int msg_wnd_index = 0){
		return SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr.IsStop(fvt_no, msg_wnd_index);
	}

	/// <summary>
	/// 演出カメラ終了.
	/// </summary>
	private void InCam(int screen_no = 0){
		// Both camera switches re-apply the blind value, because UpdateBlindAtk depends on the
		// out-camera flag.
		SingletonMonoBehaviour<cGameMgr>.Instance.InCam(screen_no);
		UpdateBlindAtk(screen_no);
	}
	/// <summary>
	/// 演出カメラ開始.
	/// </summary>
	private void OutCam(int screen_no = 0){
		SingletonMonoBehaviour<cGameMgr>.Instance.OutCam(screen_no);
		UpdateBlindAtk(screen_no);
	}
	/// <summary>
	/// 演出カメラ処理でブレを走らせている.
	/// </summary>
	private float blind_per;
	/// <summary>
	/// While the screen is in out-camera mode, the bloom value is forced to 1 whatever the blind
	/// interpolation says; otherwise the interpolated value is used.
	/// </summary>
	private void UpdateBlindAtk(int screen_no = 0){
		if (!SingletonMonoBehaviour<cGameMgr>.Instance.IsOutCamFlg(screen_no)) {
			if (screen_no == 0) {
				blind_per = BlindAtkPer.Get();
			} else {
				blind_per = BlindAtkPer2P.Get();
			}
		} else {
			blind_per = 1.0f;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(screen_no).SetLightBloom(blind_per);
	}
	private Color AMB_BOX_Color = Color.clear;
	/// <summary>
	/// Reuses one Color, which starts clear so its rgb is 0, and changes only its alpha.
	/// </summary>
	private void UpdateAMBBox(int index){
		if (index == 0) {
			AMB_BOX_Color.a = AMBBlackBoxAlpha.Get();
		} else {
			AMB_BOX_Color.a = AMBBlackBoxAlpha2P.Get();
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetSceneCamList(index).mSkyObjectCam.SetColor(AMB_BOX_Color);
	}

	/// <summary>
	/// シーン変更(メニューに戻る).
	/// </summary>
	/// <returns>The scene.</returns>
	IEnumerator ChangeScene(){
		// Polls once per frame until the fade alpha interpolator stops, then calls toMenu.
		SingletonMonoBehaviour<cGameMgr>.Instance.FadeOut();
		while (!SingletonMonoBehaviour<cGameMgr>.Instance.mFade.FadeAlpha.IsStop()) {
			yield return null;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.toMenu();
	}

	/// <summary>
	/// 読み込み完了.
	/// </summary>
	/// <param name="train_index">Train index.</param>
	private void LoadTrainComp(int train_index){
		// Callback given to LoadBtlTrain by command 505. It refreshes the train lists, puts the
		// new train to sleep and advances the waiting line; that Inq also resets CompWaitLine.
		SingletonMonoBehaviour<cGameMgr>.Instance.ResetTrainOrg();
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchTrainFlash (train_index);
		TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg (train_index);
		if (org != null) {
			org.Sleep (true);
		}
		Inq (CompWaitLine);
	}

	private void Turbo(int org_no){
		// Applies factor 1.03 to the train and switches on the turbo display with the same index.
		TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg (org_no);
		if (org != null) {
			org.mBtlTrain.Turbo (1.03f);
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(org_no).TurboOn();
	}
}
