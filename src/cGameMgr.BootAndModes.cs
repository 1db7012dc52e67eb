/*
 * Boots the game manager and switches it between battle, free-run and museum modes. Awake caches
 * shader property IDs, sets default volumes and options, loads saves, keeps the root object across
 * scene loads and then starts _Awake. _Awake loads the tables, camera, sound, UI prefabs and
 * effect templates step by step, advancing the loading bar, and ends by calling toOP. A battle is
 * prepared by SetStory and then ToBtl, which builds the rail scene and hands off to _loadstage
 * through the LoadStageComp callback. BtlStart and BtlEnd bracket the fight and share manager
 * flags and the three BtlPoint slots with AddFreeModePoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public partial class cGameMgr : SingletonMonoBehaviour<cGameMgr> {

	/// <summary>
	/// Zeroes exactly three slots, so BtlPoint must hold at least three entries; BtlStart and
	/// InitStageData both call this.
	/// </summary>
	public void InitBtlPoint()
	{
		for (int i = 0; i < 3; i++)
		{
			BtlPoint[i] = 0;
		}
	}
				
	/// <summary>
	/// An index outside 0..2 is ignored without any error, so a bad index leaves every slot
	/// unchanged.
	/// </summary>
	public void SetBtlPoint(int index, int p)
	{
		if(index < 0 || index >= 3)
			return;
					
		BtlPoint[index] = p;
	}
	/// <summary>
	/// Adds p with no clamping, and a negative p subtracts; for example, if slot 1 holds 5,
	/// AddBtlPoint(1, 3) leaves 8.
	/// </summary>
	public void AddBtlPoint(int index, int p)
	{
		if(index < 0 || index >= 3)
			return;
					
		BtlPoint[index] += p;
	}
			
	/// <summary>
	/// Returns true when the slot has reached p; if slot 1 holds 8, ChkBtlPoint(1, 8) is true and
	/// ChkBtlPoint(1, 9) is false. An invalid index returns false.
	/// </summary>
	public bool ChkBtlPoint(int index, int p)
	{
		if(index < 0 || index >= 3)
			return false;
					
		return BtlPoint[index] >= p;
	}

	/// <summary>
	/// Stars are granted only in free-run mode outside battle mode, only while flag 2u is set, and
	/// not once flag 16u is set, the value BtlEnd passes to SetMgrFlg.
	/// </summary>
	public void AddFreeModePoint(int trainno, int point, TimeGetBonus.eTimeGet eget)
	{
		if(!IsFreeRunMode() || IsBtlMode())
			return;
					
		if(!FlgChk(2u) || FlgChk(16u))
			return;
					
		// pTrainUI is called again after the check, and the call is skipped when that train has no
		// UI.
		if(pTrainUI(trainno) != null) {
			pTrainUI(trainno).AddStar(point, eget);
		}
	}

	/// <summary>
	/// Resets each existing train's camera target body, notifies LiveSplit, clears the points, sets
	/// WinTrain to -1 and sets flag 6u, and only then starts the checkers.
	/// </summary>
	public void BtlStart() {
		for(int i = 0; i < mTrainOrg.Length; i++) {
			if(mTrainOrg[i] != null) {
				mTrainOrg[i].InitCamTargetBodyIndex();
			}
		}
		if (mLiveSplit != null) {
			mLiveSplit.StartBtl();
		}

		InitBtlPoint();
		WinTrain = -1;
		SetMgrFlg(6u, true);

		// 進行度をチェッカに判断させてチェッカが走ってるのが１機だけなら始める
		mComicMgr.mScriptEngine.mEventCheckerMgr.BtlStart();
		// 接続チェックを走らせていない状態にする
		if(mComicMgr.mScriptEngine.mRainCheckerMgr.mEventCheckerList.Count > 0) {
			// Starts only the first rain checker whose EventData has a rail_no above 0; the break
			// stops the loop so at most one starts.
			for(int i = 0; i <	mComicMgr.mScriptEngine.mRainCheckerMgr.mEventCheckerList.Count; i++) {
				if(mComicMgr.mScriptEngine.mRainCheckerMgr.mEventCheckerList[i].EventData != null 
					&& mComicMgr.mScriptEngine.mRainCheckerMgr.mEventCheckerList[i].EventData.rail_no > 0) {
					mComicMgr.mScriptEngine.mRainCheckerMgr.mEventCheckerList[i].ChkStart();
					break;
				}
			}
		}
		// がっちゃんチェックを走らせる状態にする	
		mComicMgr.mScriptEngine.mStationCheckerMgr.ChkStart();
					
		// Only the first CPU checker in the list is started, and an empty list starts none.
		if(mComicMgr.mScriptEngine.mCpuCheckerMgr.mEventCheckerList.Count > 0) {
			mComicMgr.mScriptEngine.mCpuCheckerMgr.mEventCheckerList[0].ChkStart();
		}
	}
	/// <summary>
	/// Flag 16u set here is the one AddFreeModePoint tests, so star awards stop once the battle
	/// ends.
	/// </summary>
	public void BtlEnd()
	{
		if (mLiveSplit != null) {
			mLiveSplit.StopBtl();
		}
		SetMgrFlg(16u, true);
	}
	//駅名チェックを st 番から
	public void SetStation(int st) {
		mComicMgr.mScriptEngine.mStationCheckerMgr.SetStation(st);
	}
	//st 番の駅名をすぐ出す
	public void ShowStation(int train_index, int st) {
		mComicMgr.mScriptEngine.mStationCheckerMgr.ShowStation(train_index, st);
	}

	/// <summary>
	/// The coroutine overload waits until the fade has loaded the sprite from the named asset
	/// bundle; the overload below changes it at once with no bundle name.
	/// </summary>
	public IEnumerator ChangeFadeSprite(string ab_name ,string sprite_name) {
		yield return StartCoroutine(mFade._ChangeSprite(ab_name ,sprite_name));
	}
	public void ChangeFadeSprite(string sprite_name) {
		mFade.ChangeSprite (sprite_name);
	}
	public void ChangeFadeBKSprite() {
		mFade.SetBKSprite ();
	}
	public void ChangeFadeWhiteSprite() {
		mFade.SetWhiteSprite();
	}
	public void ActiveURLMgr(){
		mLoadURLMgr.gameObject.SetActive(true);
	}
	public void DeActiveURLMgr(){
		mLoadURLMgr.gameObject.SetActive(false);
	}
	/// <summary>
	/// Builds the aura template once and keeps it inactive; GetTrainAura clones it instead of
	/// loading the prefab again.
	/// </summary>
	public void CreateTrainAura()
	{
		if (mTrainAura == null) {
			mTrainAura = CreateObject("Prefab/TrainAura", transform).GetComponent<TrainAura>();
			mTrainAura.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Each clone is recorded in CreatedTrainAura so RemovedTrainAura can destroy it, and
	/// InitTransform attaches it under the body's BodyPos.
	/// </summary>
	public TrainAura GetTrainAura(TrainBody body) {
		CreateTrainAura();
		TrainAura new_obj = this.MgrInstantiate<TrainAura>(mTrainAura);
		CreatedTrainAura.Add(new_obj);
		InitTransform(body.BodyPos.transform, new_obj.transform);
		return new_obj;
	}
	/// <summary>
	/// Calls Remove and destroys each clone that still exists; the list is cleared afterwards
	/// either way, so already-destroyed entries do not linger.
	/// </summary>
	private void RemovedTrainAura() {
		for (int i = 0; i < CreatedTrainAura.Count; i++) {
			if (CreatedTrainAura[i] != null) {
				CreatedTrainAura[i].Remove ();
				DestroyImmediate (CreatedTrainAura[i].gameObject);
			}
		}
		CreatedTrainAura.Clear ();
	}
	private void SetUV() {
		// Configures the fire UV interpolator with flat interpolation and the values 0, 1 and 0.8,
		// then sets it to loop.
		m_Fire_UV.Set (cInter.eInter.eFlat, 0.0f, 1.0f, 0.8f);
		m_Fire_UV.SetLoop (true);
	}
	// ゲームモード参照系
	public bool IsStoryMode() { return (GameMode == MenuModeSelect._MenuMode.eStory); }
	public bool IsBtlMode() { return (GameMode == MenuModeSelect._MenuMode.eBtl); }
	// E2000で戦うタイトルか
	public bool Is2000Btl() { return SelectStory == Define.eStory.Last0 || SelectStory == Define.eStory.eE233 || SelectStory == Define.eStory.eTQ5000
		|| SelectStory == Define.eStory.eTQ300;
	}
	// 8200で戦うタイトルか
	public bool Is8200Btl() { return SelectStory == Define.eStory.eTQ5050 || SelectStory == Define.eStory.eTQ8500 || SelectStory == Define.eStory.eTQ8500Last;
	}
	public bool IsFreeRunMode() { return GameMode == MenuModeSelect._MenuMode.eFreeRun; }
	public bool IsMusiumMode() { return GameMode == MenuModeSelect._MenuMode.eMusium; }
	// Appがあるディレクトリをもらう
	public string GetAppPath() {
		string str = Application.dataPath; 
		int n = str.LastIndexOf("/");
		return str.Remove(n);
	}
	/// <summary>
	/// InGameData, ScreenShot and Record are all created beside the application folder, and
	/// DataPath keeps the trailing slash.
	/// </summary>
	public void InitDataPath() {
		DataPath = Application.dataPath; 
		int n = DataPath.LastIndexOf("/");
		DataPath = DataPath.Remove(n);
		DataPath += "/InGameData/";
		if (!Directory.Exists (DataPath)) {
			Directory.CreateDirectory (DataPath);
		}
		if (!Directory.Exists (GetAppPath() + "/ScreenShot/")) {
			Directory.CreateDirectory (GetAppPath() + "/ScreenShot/");
		}
		if (!Directory.Exists (GetAppPath() + "/Record/")) {
			Directory.CreateDirectory (GetAppPath() + "/Record/");
		}
	}
	/// <summary>
	/// Random is seeded from the current millisecond, so only values 0 to 999 are possible seeds.
	/// </summary>
	void Awake(){
		UnityEngine.Random.InitState (DateTime.Now.Millisecond);
		// These IDs are cached into Define statics so later material and shader calls can use
		// integer IDs instead of names.
		Define.Shader_Per = Shader.PropertyToID ("_Per");
		Define.Shader_MainTex = Shader.PropertyToID ("_MainTex");
		Define.Shader_Color = Shader.PropertyToID ("_Color");
		Define.Shader_AlphaColor = Shader.PropertyToID ("_AlphaColor");
		Define.Shader_ScreenOffset = Shader.PropertyToID ("_ScreenOffset");
		Define.Shader_Noise = Shader.PropertyToID ("_Noise");
		Define.Shader_BlockNoise = Shader.PropertyToID ("_BlockNoise");
		Define.Shader_Gritch = Shader.PropertyToID ("_Glitch");
		Define.Shader_EffTime = Shader.PropertyToID ("_EffTime");
		Define.Shader_EmissionColor = Shader.PropertyToID ("_EmissionColor");
		Define.Shader_EmissionMap = Shader.PropertyToID ("_EmissionMap");
		Define.Shader_SpeColor = Shader.PropertyToID ("_SpecColor");
		Define.Shader_RenderTex = Shader.PropertyToID ("_RenderTex");
		Define.Shader_TexPos = Shader.PropertyToID ("_TexPos");
		Define.Shader_TintColor = Shader.PropertyToID ("_TintColor");
		Define.Shader_MaskTex = Shader.PropertyToID ("_MaskTex");
		Define.Shader_Cutoff = Shader.PropertyToID ("_Cutoff");
		Define.Shader_Glossiness = Shader.PropertyToID ("_Glossiness");
		Define.Shader_BumpMap = Shader.PropertyToID ("_BumpMap");
		Define.Shader_BumpAmt = Shader.PropertyToID ("_BumpAmt");
		Define.Shader_BumpScale = Shader.PropertyToID ("_BumpScale");
		Define.Shader_Cull = Shader.PropertyToID ("_Cull");
		Define.Shader_SrcBlend = Shader.PropertyToID ("_SrcBlend");
		Define.Shader_DstBlend = Shader.PropertyToID ("_DstBlend");
		Define.Shader_ZWrite = Shader.PropertyToID ("_ZWrite");
		Define.Shader_DissolveMaskInvert = Shader.PropertyToID("_DissolveMaskInvert");
		Define.Shader_DissolveMaskBoundsMin = Shader.PropertyToID("_DissolveMaskBoundsMin");
		Define.Shader_DissolveMaskBoundsMax = Shader.PropertyToID("_DissolveMaskBoundsMax");
		Define.Shader_DissolveMaskTRS = Shader.PropertyToID("_DissolveMaskTRS");
		Define.RGBSplitSize = Shader.PropertyToID ("_SplitSize");
		Define.Shader_Toon_B_Cutout = Shader.PropertyToID ("_N_F_CO");
		Define.Shader_Toon_B_SelfLit = Shader.PropertyToID ("_N_F_SL");
		Define.Shader_Toon_B_Ref = Shader.PropertyToID ("_N_F_R");
		Define.Shader_Toon_Cutout = Shader.PropertyToID ("_Cutout");
		Define.Shader_Toon_Cutout_AlphaBase = Shader.PropertyToID ("_AlphaBaseCutout");
		Define.Shader_Toon_Light_Intensity = Shader.PropertyToID ("_EnvironmentalLightingIntensity");
		Define.Shader_Toon_SelfLit_Intensity = Shader.PropertyToID ("_SelfLitIntensity");
		Define.Shader_Toon__SelfShadowHardness = Shader.PropertyToID ("_SelfShadowHardness");
		Define.Shader_Toon_Ref_Intensity = Shader.PropertyToID ("_ReflectionIntensity");
		Define.Shader_Toon_Ref_Roughtness = Shader.PropertyToID ("_ReflectionRoughtness");
		Define.Shader_Toon_Ref_Metalic = Shader.PropertyToID("_RefMetallic");
		Define.FireRGB_R = Shader.PropertyToID ("_R");
		Define.FireRGB_G = Shader.PropertyToID ("_G");
		Define.FireRGB_B = Shader.PropertyToID ("_B");
		Define.SCROOL_X1 = Shader.PropertyToID ("_ScrollX");
		Define.SCROOL_X2 = Shader.PropertyToID ("_ScrollX2");
		Define.SCROOL_Y1 = Shader.PropertyToID ("_ScrollY");
		Define.SCROOL_Y2 = Shader.PropertyToID ("_ScrollY2");
		// BTLMODE starts disabled; _toBtl enables it only for battle mode.
		Shader.DisableKeyword("BTLMODE");
		ScreenMax = 1;
		InitDataPath ();
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
		MgrUpdatePer.Set (1.0f);
		SetFrameRate(1);
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		// グローバル音量初期化
		MasterBGMVol.Set (0.7f);
		MasterSEVol.Set (0.7f);
		BGMVol.Set (1.0f);
		SEVol.Set (1.0f);
		RainVol.Set (1.0f);
		Humikiri_Vol.Set (1.0f);
		ResoRefIndex = 2;
		DrawDistanceIndex = 2;
		Hurigana_Lang = 1;
		ChkVerPath ();
		ChkModFile();
		ChkKB();
		ChkShojaku();
		Load ();
		LoadOption ();
		if(mSaveData.IsLiveSplit()) {
			UseLiveSplit (true);
		}
		// The table object is created only once, but Init runs on every Awake.
		if (mDLTbl == null) {
			mDLTbl = new FileTbl ();
		}
		mDLTbl.Init ();
		mLoadingBar.gameObject.SetActive (true);
		mLoadingBar.Set(0, 0);
		MgrFlg.Init();
		UpdateMasterVol(true);
		SetUV ();
		SetClashCamOffset(0, 0.0f, 0.0f, 50.0f);
		SetClashCamOffset(1, 0.0f, 0.0f, 50.0f);
		// Uses the parent's object as the root when one is already unset; DontDestroyOnLoad then
		// keeps that whole tree alive across scene loads.
		if (RootGameObject == null) {
			RootGameObject = transform.parent.gameObject;
			if (RootGameObject == null) {
				RootGameObject = gameObject;
			}
		}
		DontDestroyOnLoad(RootGameObject);
		mFade.Init ();
		mFade.ShowLoading ();
		TrainUpdate = true;
		if (mRailPosChecker == null) {
			mRailPosChecker = CreateObject("Prefab/RailPosChecker", transform).GetComponent<RailPosChecker>();
			mRailPosChecker.gameObject.SetActive(false);
		}
		// The listener stays muted for the whole boot; _Awake restores it to 1 just before the
		// opening.
		AudioListener.volume = 0.0f; //PCスピーカー対策
		StartCoroutine(_Awake());
	}
	/// <summary>
	/// Assumes the KeyData entries already exist, which _Awake ensures just before calling this;
	/// slot 1 is set up as 2P only when the array has a second element.
	/// </summary>
	public void InitKeyData()
	{
		mKeyData[0].Create ();
		mKeyData[0].Set1P();
		if(mKeyData.Length > 1) {
			mKeyData[1].Create ();
			mKeyData[1].Set2P();
		}
		InitAxisConfig(0);
		ChkPadCnt();
	}
	IEnumerator _Awake() {
		// wait marks the start of a roughly 16 ms frame budget; the checks below yield a frame
		// once the budget is used up.
		float wait = Time.realtimeSinceStartup;
		SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTbl();
		yield return StartCoroutine (mComicMgr.Create ());
		// The KeyData objects must be constructed before InitKeyData calls Create on them.
		for (int i = 0; i < mKeyData.Length; i++) {
			mKeyData [i] = new KeyData ();
		}
		InitKeyData ();
		LoadKeyConfig ();
		LoadTrackInfo();
		SoundFileChk();
		yield return StartCoroutine(LoadStoryTbl ());
		yield return StartCoroutine (LoadSysMsg ());
		yield return StartCoroutine(LoadBaseComic());
		yield return StartCoroutine(LoadMusicTbl());
		yield return StartCoroutine(LoadTrainTbl());
		LoadMusic();
		LoadAudioCD();
		mLoadingBar.Set(0.1f, 0.1f);
		//カメラ生成
		mLoadingBar.SetLabel ("CameraCreate");
		// The main camera must be created before the blind fog densities of camera lists 0 and 1
		// are read and mSceneMgr is initialised.
		yield return StartCoroutine (mSceneMgr.GetSceneCamList (0).mMainCamera.Create ());
		BlindFogDensityInter.Set (mSceneMgr.GetSceneCamList (0).mBlindCamera.BlindFogDensity);
		BlindFogDensityInter2P.Set (mSceneMgr.GetSceneCamList (1).mBlindCamera.BlindFogDensity);
		mSceneMgr.Init ();
		mLoadingBar.Set(0.2f, 0.1f);
		// ボタンSE初期化
		mLoadingBar.SetLabel ("LoadBtlCommonSE");
		yield return StartCoroutine (LoadBtlCommonSE ());
		mLoadingBar.Set(0.3f, 0.1f);
		//汎用SE
		mLoadingBar.SetLabel("LoadCommonSE");
		yield return StartCoroutine (LoadCommonSE ());
		// メッセージウィンドウ生成
		mLoadingBar.Set(0.4f, 0.1f);
		// Each UI prefab is created asynchronously only if it is absent, and its completion
		// callback fills the field.
		if (mMsgWnd == null) {
			yield return StartCoroutine (CreateObjectAsync("Prefab/MsgWnd", CreateMsgWndComp));
		}
		mLoadingBar.Set(0.45f, 0.1f);
		if(mControll == null) {
			mLoadingBar.SetLabel("CreateControll");
			yield return StartCoroutine(CreateObjectAsync("Prefab/Controll", CreateControllComp));
		}
		mLoadingBar.Set(0.5f, 0.1f);
		if (mLineWork == null) {
			mLoadingBar.SetLabel("CreateLineWork");
			yield return StartCoroutine(CreateObjectAsync("Prefab/LineWorkParticle", CreateLineWorkComp));
		}
		mLoadingBar.Set(0.6f, 0.1f);
		// The line work camera renders into the scene texture's color and depth buffers, and
		// SceneTex shows that same texture.
		mLineWork.m_Cam.SetTargetBuffers(GetSceneTex().colorBuffer, GetSceneTex().depthBuffer);
		SceneTex.mainTexture = GetSceneTex ();
		// A texture smaller than 1920x1080 in either direction is stretched to 1920x1080; for
		// example 1280x720 displays at 1920x1080, while 2560x1440 keeps its native pixel size.
		if (SceneTex.mainTexture.width < 1920 || SceneTex.mainTexture.height < 1080) {
			SceneTex.width = 1920;
			SceneTex.height = 1080;
		} else {
			SceneTex.MakePixelPerfect ();
		}
		ChangeResolution ();
		// FVT表示物
		if (FVTMgr == null) {
			FVTMgr = CreateObject ("Prefab/FVT_Mgr").GetComponent<FVT_Mgr> ();
			InitTransform (FVTTree.transform, FVTMgr.transform);
		}
		if (FVTMgr != null) {
			mLoadingBar.SetLabel ("FVTMgr Create");
			FVTMgr.Create (this);
		}
		// If more than 0.016 s have passed since wait, one frame is yielded and the budget
		// restarts, so heavy steps do not stall the display.
		if(Time.realtimeSinceStartup - wait >= 0.016f) {
			yield return null;
			wait = Time.realtimeSinceStartup;
		}
		mLoadingBar.Set(0.7f, 0.1f);
		// ゲームリソース生成
		CreateGameRes ();
		if(Time.realtimeSinceStartup - wait >= 0.016f) {
			yield return null;
			wait = Time.realtimeSinceStartup;
		}
		mLoadingBar.Set(0.9f, 0.1f);
		// IsInit is set and the audio restored before toOP starts the opening, after which the
		// loading bar is hidden.
		IsInit = true;
		AudioListener.volume = 1.0f; //スピーカー対策
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		toOP();
		mLoadingBar.gameObject.SetActive(false);
	}
	/// <summary>
	/// Tears down the menu first, then removes every train that still exists.
	/// </summary>
	void OnDestroy() {
		RemoveMenu();
		if (mTrainOrg != null) {
			for (int i = 0; i < mTrainOrg.Length; i++) {
				if (mTrainOrg [i] != null) {
					mTrainOrg [i].Remove();
				}
			}
		}
	}
	/// <summary>
	/// The null checks let this run both at boot and on each CreateRailScene without duplicating
	/// templates; every template is kept inactive.
	/// </summary>
	void CreateGameRes() {
		if (BodyHitParticle == null) {
			BodyHitParticle = CreateObject ("Prefab/BodyHitParticle", transform).GetComponent<BodyHitEffect>();
			BodyHitParticle.gameObject.SetActive(false);
		}
		if (BodyFireParticle == null) {
			BodyFireParticle = CreateObject ("Prefab/BodyFireParticle", transform).GetComponent<BodyFireParticleEntity>();
			BodyFireParticle.gameObject.SetActive (false);
		}
		if (PantaSparkParticle == null) {
			PantaSparkParticle = CreateObject ("Prefab/PantaSparkParticle", transform).GetComponent<Panta>();
			PantaSparkParticle.gameObject.SetActive (false);
		}
		if(TrackFire_L == null) {
			TrackFire_L = CreateObject("Prefab/LeftTrackFire", transform).GetComponent<TrackFirePrefab>();
			TrackFire_L.gameObject.SetActive(false);
		}
		if(TrackFire_R == null) {
			TrackFire_R = CreateObject("Prefab/RightTrackFire", transform).GetComponent<TrackFirePrefab>();
			TrackFire_R.gameObject.SetActive(false);
		}
		CreateTrainAura();
	}
	/// <summary>
	/// A non-negative argument becomes the pending rail; otherwise an earlier pending value is
	/// used. It returns early when nothing is pending or the rail is missing.
	/// </summary>
	public void ResetRailMgrPos(int reset_rail = -1) {
		if(reset_rail >= 0)
			ResetRailNo = reset_rail;
					
		if(ResetRailNo < 0 || mRailMgr == null || mRailMgr.GetRail(ResetRailNo) == null)
			return;
				
		// BlockTree is placed at the negation of the rail's world position; a rail at (100, 0, 50)
		// puts BlockTree at (-100, 0, -50). The pending index is then cleared.
		mRailMgr.BlockTree.position = -mRailMgr.GetRail(ResetRailNo).transform.position;
		ResetRailNo = -1;
	}
	//モードとストーリーを決め、ステージ名と曲をストーリー表から取る
	public void SetStory(MenuModeSelect._MenuMode mode, Define.eStory story) {
		// The BGM list is cleared even when no table row matches, so an unknown story leaves no
		// BGM names and the previous stage asset names in place.
		GameMode = mode;
		SelectStory = story;
		StageBGMName.Clear();
		StoryTbl tbl = SearchStoryTbl(story);
		if (tbl != null) {
			LoadStage_AssetName = tbl.StageDataName;
			LoadStage_Name = "stagedata";
			StageBGMName.AddRange(tbl.MusicList);
		}
	}
	//ステージごとの状態を初期化
	public void InitStageData() {
		// Resets the per-stage winner, pending rail, BGM index and timers, using -1 as "none".
		CreateStageMgr();
		InitBtlPoint();
		WinTrain = -1;
		ResetRailNo = -1;
		PlayedStageBGMNo = -1;
		StageBGMTime = 0.0f;
		PerTime = 0.0f;
		TrainUpdate = true;
	}
	public void ToBtl() {
		StartCoroutine(_toBtl());
	}

	IEnumerator _toBtl() 
	{
		// These flags are set before the stage table opens, so they stay set even when that open
		// fails and the coroutine ends early.
		SetShowComic(true);
		no_pause = true;
		StopTrainSound = false;
		IsOP = false;
		TrainUpdate = true;

		// The stage table must open before any fade or teardown starts; on failure nothing else
		// changes.
		if (!mStageTblMgr.Open (Loader.LoadString (LoadStage_AssetName, LoadStage_Name))) {
			yield break;
		}
		mFade.ShowLoading ();
		yield return StartCoroutine (LoadFadeImg ());
		FadeOut (1.0f);
		// Waits until the fade-out has fully finished before rain, sound and the title call are
		// released.
		while (!mFade.IsFadeStop ()) {
			yield return null;
		}

		InitSound ();
		InitRain (0);
		InitRain (1);
		mSceneMgr.StopRain (0);
		mSceneMgr.StopRain (1);
		RemoveAudioClip(SoundMgr.TitleCallVo);
		RemoveAB(SoundMgr.TitleCall, true);
		DeActiveURLMgr();
		ChkBtlTex();
		// The menu is torn down and the rail manager built here, so the draw distance and train UI
		// are set up afterwards.
		yield return StartCoroutine (CreateRailScene ());
		UpdateDrawDistance();
		CreateTrainUI();
		AddLoadProgress();
		mSceneMgr.ShowSkyBlackBox(0, true);
		mSceneMgr.SetSkyBoxColor(0, Color.clear);
		// Battle mode also blacks out the sky of camera 1 and gives the battle texture material
		// the last texture; other modes use normal dust.
		if(IsBtlMode()) {
			Shader.EnableKeyword("BTLMODE");
			mSceneMgr.ShowSkyBlackBox(1, true);
			mSceneMgr.SetSkyBoxColor(1, Color.clear);
			BtlTexMat.SetTexture(Define.Shader_MainTex, m_LastTex);
			mSceneMgr.GetSceneCamList (0).mDustCamera.SetBtlMode();
		} else {
			Shader.DisableKeyword("BTLMODE");
			mSceneMgr.GetSceneCamList (0).mDustCamera.SetNorm();
		}
		if (SelectStory == Define.eStory.eTQ8500Last) {
			SetRectTrain(true);
		}
		yield return null;
		// The callback is assigned before _loadstage starts, so it is ready when loading
		// completes.
		LoadStageComp = ((bool flg) => {
			_LoadStageComp (flg);
		});
		StartCoroutine (_loadstage());
	}
	public void ToMusium() {
		mFade.ShowLoading ();
		StartCoroutine (_toMusium ());
	}
	IEnumerator _toMusium() {
		// Below museum stage 2 the fade uses the black sprite, otherwise the white one.
		if (MuseumStage < 2) {
			ChangeFadeBKSprite ();
		} else {
			ChangeFadeWhiteSprite();
		}
		// A fade-out starts only when none is running; the loop below waits either way.
		if (!mFade.IsFade ()) {
			FadeOut (1.0f);
			yield return null;
		}
		while (!mFade.IsFadeStop ()) {
			yield return null;
		}
		if (mMenuSceneMgr != null) {
			mMenuSceneMgr.CreateMusium ();
		}
		yield return null;
		CreateRailMgr ();
		yield return null;
		// As in _toBtl, the callback is set before LoadStage runs the museum stage data.
		LoadStageComp = ((bool flg) => {
			_LoadStageComp (flg);
		});
		LoadStage (Loader.LoadString ("musium", "stagedata"));
	}
	public void EndMusiumMode() {
		SingletonMonoBehaviour<cGameMgr>.Instance.SetUIBlockTime (2.0f);
		mFade.ShowLoading ();
		StartCoroutine (_retMusium ());
	}
	/// <summary>
	/// Trains are destroyed and the museum ended before unused assets are unloaded, so their
	/// resources can actually be freed before GC.Collect and the fade-in.
	/// </summary>
	IEnumerator _retMusium() {
		ChangeFadeBKSprite ();
		if (!mFade.IsFade ()) {
			FadeOut (1.0f);
			yield return null;
		}
		while (!mFade.IsFadeStop ()) {
			yield return null;
		}
		DestroyTrainOrg ();
		if (mMenuSceneMgr != null) {
			mMenuSceneMgr.EndMusium ();
		}
		var unload_async = Resources.UnloadUnusedAssets();
		while(!unload_async.isDone) {
			yield return null;
		}
		GC.Collect ();
		mFade.HideLoading();
		mLoadingBar.Hide();
		FadeIn (1.0f);
	}
	/// <summary>
	/// Always resets the 1P camera under the scene manager; the menu and the material manager's
	/// materials, textures, sprites and bundles are released only when a menu exists.
	/// </summary>
	void RemoveMenu() {
		if(mSceneMgr != null) {
			InitTransform(mSceneMgr.transform, mSceneMgr.SceneCam1P.transform);
			mSceneMgr.SceneCam1P.InitCamPos();
		}
		if (mMenuSceneMgr != null) {
			mMenuSceneMgr.Remove ();
			DestroyImmediate (mMenuSceneMgr.gameObject);
			mMenuSceneMgr = null;
			mMaterialMgr.RemoveMat ();
			mMaterialMgr.RemoveTex ();
			mMaterialMgr.RemoveSprite ();
			mMaterialMgr.RemoveAssetBundle ();
			GC.Collect ();
		}
	}
	/// <summary>
	/// Releases the game resources and the menu, waits one frame, then rebuilds the rail manager
	/// with BlockTree at the origin and recreates the effect templates.
	/// </summary>
	IEnumerator CreateRailScene() {
		ReleaseGameRes();
		RemoveMenu();
		yield return null;
		InitFogDensity ();
		CreateRailMgr();
		mRailMgr.BlockTree.position = Vector3.zero;
		// The pause screen is created only when no opening object exists.
		if(mOpening == null)
			CreateGamePause();
		CreateGameRes ();
	}
	/// <summary>
	/// AmbMgr and MdlMgr are read from the same object as RailMgr, so they need the rail manager to
	/// exist first.
	/// </summary>
	void CreateRailMgr() {
		if (mRailMgr == null) {
			var obj = CreateObject ("Prefab/RailMgr");
			if (obj != null) {
				mRailMgr = obj.GetComponent<RailMgr> ();
			}
		}
		if (mAmbMgr == null) {
			mAmbMgr = mRailMgr.GetComponent<AmbMgr> ();
		}
		if (mMdlMgr == null) {
			mMdlMgr = mRailMgr.GetComponent<MdlMgr> ();
		}
	}
	IEnumerator LoadCommonSE() {
		yield return StartCoroutine(Loader.LoadAsync("commonse", LoadCommonSEComp));
	}
	/// <summary>
	/// Each asset is matched by exact name to a SoundMgr slot; unknown names are ignored, and an
	/// asset that is not an AudioClip becomes null through the as cast.
	/// </summary>
	public void LoadCommonSEComp(UnityEngine.AssetBundleRequest load_data) {
		if (load_data == null) {
			Debug.LogError ("LoadCommonSEComp Err!!");
			return;
		}
		for (int i = 0; i < load_data.allAssets.Length; i++) {
			if (load_data.allAssets[i].name == "SE001") {
				SoundMgr.SelectSE = (load_data.allAssets[i] as AudioClip);
			} else if (load_data.allAssets[i].name == "SE002") {
				SoundMgr.CanselSE = (load_data.allAssets[i] as AudioClip);
			} else if (load_data.allAssets[i].name == "SE003") {
				SoundMgr.EnterSE = (load_data.allAssets[i] as AudioClip);
			} else if (load_data.allAssets[i].name == "SE004") {
				SoundMgr.AssertSE = (load_data.allAssets[i] as AudioClip);
			} else if (load_data.allAssets[i].name == "save") {
				SoundMgr.UI_Save = (load_data.allAssets[i] as AudioClip);
			} else if (load_data.allAssets[i].name == "beep") {
				SoundMgr.UI_Beep = (load_data.allAssets[i] as AudioClip);
			} else if (load_data.allAssets[i].name == "select") {
				SoundMgr.UI_Select = (load_data.allAssets[i] as AudioClip);
			} else if (load_data.allAssets[i].name == "tgl_on") {
				SoundMgr.UI_TglOn = (load_data.allAssets[i] as AudioClip);
			} else if (load_data.allAssets[i].name == "tgl_off") {
				SoundMgr.UI_TglOff = (load_data.allAssets[i] as AudioClip);
			} else if (load_data.allAssets[i].name == "wnd_open") {
				SoundMgr.UI_Open = (load_data.allAssets[i] as AudioClip);
			} else if (load_data.allAssets[i].name == "wnd_close") {
				SoundMgr.UI_Close = (load_data.allAssets[i] as AudioClip);
			}
		}
	}
	/// <summary>
	/// Loads the btlcommonse bundle and passes the request to LoadBtlCommonSEComp, as LoadCommonSE
	/// does for its own bundle.
	/// </summary>
	IEnumerator LoadBtlCommonSE() {
		yield return StartCoroutine(Loader.LoadAsync("btlcommonse", LoadBtlCommonSEComp));
	}
}
