/*
 * Coordinates the camera rigs of two screens, 1P and 2P, each a SceneCamList: it splits or merges
 * their viewports, sets far clipping, drives rain particles and animates the post-effect
 * parameters on each rig's normal and long effect cameras. Each effect parameter has its own
 * per-screen cInter tween. A Change call sets the tween's target and pushes its current value at
 * once, and UpdateEffectCam must then be called each frame to advance unfinished tweens and push
 * their values. SceneMgrUpdate separately keeps a blink flag, two looping bar rotations and a
 * wrapping timer. Awake builds the rotations before Init resets the tweens and both rigs.
 */
using UnityEngine;
	
public class SceneMgr : ClassBase {
	
	/// <summary>
	/// Looping angle tweens built in CreateRot from the Rot1 and Rot2 settings below and advanced
	/// in SceneMgrUpdate.
	/// </summary>
	public cListInter BarRot1 = new cListInter();
	public cListInter BarRot2 = new cListInter();
	
	//ローカルから見て左右のスレットの角度
	public float Rot1Start  = -1f;
	public float Rot1End  = 1f;
	public float Rot1Time = 1f;
	public float Rot2Start  = 8f;
	public float Rot2End  = -5f;
	public float Rot2Time = 1.5f;	
	public SceneCamList SceneCam1P; 
	public SceneCamList SceneCam2P; 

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

		
	/// <summary>
	/// Index 0 selects the 1P rig and every other value, including -1 or 2, falls to the 2P rig;
	/// most per-screen methods here share this rule.
	/// </summary>
	public SceneCamList GetSceneCamList(int cam_no) {
		if (cam_no == 0) { return SceneCam1P; }  
		return SceneCam2P; 
	}
		
	public void ShowSkyBlackBox(int cam_no, bool flg) {
		GetSceneCamList(cam_no).mSkyObjectCam.ShowSkyBlackBox(flg);
	}
	
	public void SetSkyBoxColor(int cam_no, Color col) {
		GetSceneCamList(cam_no).mSkyObjectCam.SetColor(col);
	}	
	
	public void InitRain(int screen_index) {
		if (screen_index == 0) {
			SceneCam1P.InitRain();
		} else {
			SceneCam2P.InitRain();
		}
	}
	
	public void OutCam(int screen_index) {
		if (screen_index == 0) {
			SceneCam1P.OutCam();
		} else {
			SceneCam2P.OutCam();
		}
	}
	
	public void InCam(int screen_index) {
		if (screen_index == 0) {
			SceneCam1P.InCam();
		} else {
			SceneCam2P.InCam();
		}
	}
	
	/// <summary>
	/// Applies one far clip distance to all eleven cameras of the chosen rig, so the sky, main,
	/// effect and overlay layers cut off at the same depth.
	/// </summary>
	public void SetFar(int cam_no, float f) {
		SceneCamList p = GetSceneCamList(cam_no);
		p.SkyCam.farClipPlane = f;
		p.MainCam.farClipPlane = f;
		p.BlindCam.farClipPlane = f;
		p.LongCam.farClipPlane = f;
		p.EffectCam.farClipPlane = f;
		p.LongEffectCam.farClipPlane = f;
		p.RefLightCam.farClipPlane = f;
		p.LightCam.farClipPlane = f;
		p.DustCam.farClipPlane = f;
		p.m2DFlashCamera.farClipPlane = f;
		p.RainCam.farClipPlane = f;
	}
	
	/// <summary>
	/// Applies the same distance to the 1P rig, then the 2P rig.
	/// </summary>
	public void SetFar(float f) {
		SetFar(0, f);
		SetFar(1, f);
	}
	
	/// <summary>
	/// The default rect is the top half (y 0.5, height 0.5) for screen 0. Screen 1 moves to the
	/// bottom half at y 0. Screen -1 gives the full viewport, applied to the 2P rig because
	/// GetSceneCamList maps -1 there.
	/// </summary>
	public void To2Screen(int screen) {
		Rect rect = new Rect(0, 0.5f, 1f, 0.5f);
		if (screen == 1) {
			rect.y = 0f;
		} else if (screen == -1) {
			rect.y = 0f;
			rect.height = 1f;
		}
		SetCamRect( GetSceneCamList(screen), rect );
	}
	
	/// <summary>
	/// Rect values are normalized viewport fractions from 0 to 1, so the same rect fits any
	/// resolution.
	/// </summary>
	void SetCamRect(SceneCamList p, Rect rect) {		
		p.SkyCam.rect = rect;
		p.MainCam.rect = rect;
		p.BlindCam.rect = rect;
		p.LongCam.rect = rect;
		p.EffectCam.rect = rect;
		p.LongEffectCam.rect = rect;
		p.RefLightCam.rect = rect;
		p.LightCam.rect = rect;
		p.m2DFlashCamera.rect = rect;
		p.RainCam.rect = rect;
	}
	
	/// <summary>
	/// Only the 1P rig is restored to the full viewport; To1Screen hides the 2P rig instead of
	/// resizing it.
	/// </summary>
	public void Reset1Screen() {
		Rect rect = new Rect(0, 0, 1, 1);
		SetCamRect( GetSceneCamList(0), rect );
	}

	public void InitSceneCam() {
		SceneCam1P.InitSceneCam();
		SceneCam2P.InitSceneCam();
	}
	
	/// <summary>
	/// Both rigs are activated before their rects are set, and the game manager's Is2Screen flag is
	/// raised last.
	/// </summary>
	public void To2Screen() {
		SceneCam1P.gameObject.SetActive(true);
		SceneCam2P.gameObject.SetActive(true);
		
		To2Screen(0);
		To2Screen(1);
		SingletonMonoBehaviour<cGameMgr>.Instance.Is2Screen = true;
	}
	
	public void To1Screen() {
		SceneCam1P.gameObject.SetActive(true);
		SceneCam2P.gameObject.SetActive(false);
		
		Reset1Screen();
		SingletonMonoBehaviour<cGameMgr>.Instance.Is2Screen = false;
	}
	
//----------------------------------------
// エフェクト用カメラ
// 3DでCamera.mainがが取れないため使用
//----------------------------------------
	public void CreateEffectCamera() {
		// The 1P effect camera is always created; the 2P one is created only when the manager
		// reports battle mode.
		SceneCam1P.mMainCamera.CreateEffectCamera(0);
		if ( SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode() ) {
			SceneCam2P.mMainCamera.CreateEffectCamera(1);
		}
	}
	
	/// <summary>
	/// Only 0 and 1 are handled; any other screen number leaves every camera untouched, unlike
	/// GetSceneCamList, which treats it as 2P.
	/// </summary>
	public void UseEffectCamera(int screen_no) {
		if ( screen_no == 0 ) {
			SceneCam1P.EffectCam.enabled = true;
			SceneCam1P.LongEffectCam.enabled = true;
		}
		else if ( screen_no == 1 ) {
			SceneCam2P.EffectCam.enabled = true;
			SceneCam2P.LongEffectCam.enabled = true;
		}
	}
	
	public void EndEffectCamera(int screen_no) {
		if ( screen_no == 0 ) {
			SceneCam1P.EffectCam.enabled = false;
			SceneCam1P.LongEffectCam.enabled = false;
		}
		else if ( screen_no == 1 ) {
			SceneCam2P.EffectCam.enabled = false;
			SceneCam2P.LongEffectCam.enabled = false;
		}
	}
	
	/// <summary>
	/// Enables or disables the effect camera pair first, then sets the RGB mode on the matching
	/// normal and long effect components to the same flag.
	/// </summary>
	public void UseEffectCameraRGB(bool flg, int screen_no) {
		if ( flg ) {
			UseEffectCamera(screen_no);
		} else {
			EndEffectCamera(screen_no);
		}
		
		if ( screen_no == 0 ) {
			SceneCam1P.mEffectCamera.IsRGB = flg;
			SceneCam1P.mEffectCameraLong.IsRGB = flg; 
		}
		else if ( screen_no == 1 ) {
			SceneCam2P.mEffectCamera.IsRGB = flg;
			SceneCam2P.mEffectCameraLong.IsRGB = flg;
		}
	}
	
	
	/// <summary>
	/// One flag serves both screens, so turning Transam on or off for either screen changes what
	/// ChkTransamEffect does for the other.
	/// </summary>
	public bool IsTransam;
	public void UseTransam(bool flg, int screen_no)
	{		
		IsTransam = flg;
		UseEffectCameraRGB(flg, screen_no);
		// Parameters are reapplied even when turning off, so alpha and the other values end at the
		// Transam settings after the cameras are disabled.
		SetTransamParam(screen_no);
	}
	
	//カメラ位置が運転席側になった時 
	public void ChangeCamPos(int screen_no) {
		// A change of view can change the alpha that GetTransamAlpha picks, so the Transam values
		// are rebuilt for the new view.
		ChkTransamEffect(screen_no);
	}
	
	//スクリプトによって雨が降っているか
	public bool IsScriptRain1P;
	public bool IsScriptRain2P;
	public void SetScriptRain(int screen_index, bool flg) {
		if (screen_index == 0) {
			IsScriptRain1P = flg;
		} else {
			IsScriptRain2P = flg;
		}
	}
	
	public bool IsScriptRain(int screen_index) {
		if (screen_index == 0) {
			return IsScriptRain1P;
		} else {
			return IsScriptRain2P;
		}
	}
	
	/// <summary>
	/// Records whether rain was started on each screen. This is kept apart from script rain, so a
	/// start request survives while a script controls the rain.
	/// </summary>
	public bool IsStartRain1P;
	public bool IsStartRain2P;
	public void SetStartRain(int screen_index, bool flg) {
		if (screen_index == 0) {
			IsStartRain1P = flg;
		} else {
			IsStartRain2P = flg;
		}
	}

	public bool IsStartRain(int screen_index) {
		if (screen_index == 0) {
			return IsStartRain1P;
		} else {
			return IsStartRain2P;
		}
	}

	public void UpdateRain(int screen_index, TrainOrg org) {
		if (screen_index == 0) {
			SceneCam1P.UpdateRain(org);
		} else {
			SceneCam2P.UpdateRain(org);
		}
	}
	
	/// <summary>
	/// The start flag is stored before the early return, so it is remembered even when script rain
	/// blocks the particles. Particles play only when the saved settings enable rain.
	/// </summary>
	public void StartRain(int screen_index) {
		SetStartRain(screen_index, true);
		if (IsScriptRain(screen_index)) { return; }
		
		if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsRain()) {
			GetSceneCamList(screen_index).PlayRainParticle();
		}
	}
	
	/// <summary>
	/// Mirrors StartRain: the flag clears first, and particles stop only when no script rain is
	/// active and the saved settings enable rain.
	/// </summary>
	public void StopRain(int screen_index) {
		SetStartRain(screen_index, false);
		if (IsScriptRain(screen_index)) { return; }
		
		if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsRain()) {
			GetSceneCamList(screen_index).StopRainParticle();
		}
	}
	
	/// <summary>
	/// Reports the particle state, not the flags, so it can differ from IsStartRain when script
	/// rain or the rain setting blocks playback.
	/// </summary>
	public bool IsRain(int screen_index) {
		return GetSceneCamList(screen_index).IsRainParticle();
	}

	private ParticleSystem.EmissionModule em;
	
	//外カメラか
	public bool IsOutCamFlg(int screen_no) {
		if ( screen_no == 0 ) {
			return SceneCam1P.OutCamFlg;
		} else {
			return SceneCam2P.OutCamFlg;
		}
	}
	
	public float TimeLine;	//タイムライン
	public float FlashTime = 0.5f;	//点滅時間
	public bool FlashFlg;	//点灯、点滅中 
	public float EffCamTime;	//エフェクトカメラの時間

	/// <summary>
    /// Awakeです。
    /// </summary>
    void Awake() {
		// Rotations are built before Init. Init also calls Init on both rigs, so SceneCam1P and
		// SceneCam2P must be assigned by then.
		CreateRot();
		Init();
	}
	
	/// <summary>
    /// 初期化。
    /// </summary>
	public void Init() {
		// Alpha and R start at 1 and the others use the no-argument Set. IsTransam is cleared, and
		// R is pushed straight to both rigs' effect cameras through UpdateCamRPow.
		EffectCamAlpha.Set(1f);
		EffectCamAlpha2P.Set(1f);
		EffectCamRGBScale.Set();
		EffectCamRGBScale2P.Set();
		EffectCamNoise.Set();
		EffectCamNoise2P.Set();
		EffectCamGritch.Set();
		EffectCamGritch2P.Set();
		EffectCamBlockNoise.Set();
		EffectCamBlockNoise2P.Set();
		EffectCamR.Set(1f) ;
		EffectCamR2P.Set(1f);
		IsTransam = false;
		UpdateCamRPow(0, EffectCamR.Get());
		UpdateCamRPow(1, EffectCamR2P.Get());
		SceneCam1P.Init();
		SceneCam2P.Init();
	}
	
	/// <summary>
    /// トランザムのパラメータ設定
    /// </summary>
	public void SetTransamParam(int screen_no) {
		// Every parameter is set with a duration of 0 and flat interpolation. Alpha depends on the
		// view; RGB split is 0.02, noise 2, glitch and block noise 0, and R 1.
		ChangeEffectCamAlpha(GetTransamAlpha(screen_no), 0f, cInter.eInter.eFlat, screen_no);
		ChangeEffectCamRGBScale(0.02f, 0f, cInter.eInter.eFlat, screen_no);
		ChangeEffectCamNoise(2.0f, 0f, cInter.eInter.eFlat, screen_no);
		ChangeEffectGritch(0f, 0f, cInter.eInter.eFlat, screen_no);
		ChangeEffectCamBlockNoise(0f, 0f, cInter.eInter.eFlat, screen_no);
		ChangeEffectR(1f, 0f, cInter.eInter.eFlat, screen_no);
	}
	
	/// <summary>
	/// Falls back to the driver position when the manager returns no train for that index.
	/// </summary>
	Define.eCamPos GetTrainCampos(int train_org) { 
		TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg( train_org );
		if ( org != null ) {
			return org.GetTrainCampos();
		}
		return Define.eCamPos.eDriver; 
	}
	/// <summary>
    /// トランザムのアルファ取得
    /// </summary>
	public float GetTransamAlpha(int screen_no) {
		// The screen number is passed as the train index. An out camera or fly camera gives 2.
		// Otherwise a driver or right position gives 0.1, and every other position gives 2; a
		// missing train counts as driver, so it gives 0.1.
		if ( SingletonMonoBehaviour<cGameMgr>.Instance.IsOutCamFlg(screen_no) ||
			 SingletonMonoBehaviour<cGameMgr>.Instance.IsUpdateFryCam(screen_no) ) {
			return 2f;
		}
		
		Define.eCamPos campos = GetTrainCampos(screen_no);
		if ( campos == Define.eCamPos.eDriver || campos == Define.eCamPos.eRight ) {
			return 0.1f;
		}
		
		return 2f;
	}
	
	/// <summary>
    /// トランザム状態ならパラメータ再設定
    /// </summary>
	public void ChkTransamEffect(int screen_no) {
		if ( IsTransam ) {
			SetTransamParam(screen_no);
		}
	}
	
	
	/// <summary>
	/// t is the elapsed time added by this call.
	/// </summary>
	public void SceneMgrUpdate(float t)	{
		//時間の管理
		TimeLine += t;	//時間加算
		// Example with FlashTime 0.5: TimeLine 0.3 plus t 0.3 reaches 0.6, so FlashFlg flips and
		// TimeLine keeps 0.1. At most one flip happens per call, so a step longer than two periods
		// leaves the surplus for later calls.
		if ( TimeLine >= FlashTime )	{
			FlashFlg ^= true;	//点滅フラグ切替え
			TimeLine -= FlashTime;	//点滅時間調整
		}
		
	
		BarRot1.UpDate(t);
		BarRot2.UpDate(t);
		
		// Wraps at 100 by subtraction, keeping the remainder: 99.9 plus 0.2 becomes 0.1.
		EffCamTime += t;
		if ( EffCamTime >= 100f ) {
			EffCamTime -= 100f;
		}
	}
	
	/// <summary>
	/// Each bar loops over three keys: hold the start angle for 0 time, move to the end angle, then
	/// move back to the start. With the defaults, BarRot1 swings from -1 to 1 in 1 second and back
	/// in 1 second; BarRot2 swings from 8 to -5 and back, 1.5 seconds each way.
	/// </summary>
	void CreateRot() {
		BarRot1.Create(3);
		BarRot1.Set(0, cInter.eInter.eFlat, Rot1Start, 0f);
		BarRot1.Set(1, cInter.eInter.eAddSub, Rot1End, Rot1Time);
		BarRot1.Set(2, cInter.eInter.eAddSub, Rot1Start, Rot1Time);
		BarRot1.SetLoop(true);
		BarRot2.Create(3);
		BarRot2.Set(0, cInter.eInter.eFlat, Rot2Start, 0f);
		BarRot2.Set(1, cInter.eInter.eAddSub, Rot2End, Rot2Time);
		BarRot2.Set(2, cInter.eInter.eAddSub, Rot2Start, Rot2Time);
		BarRot2.SetLoop(true);
	}
	
	public void ChangeEffectFogColor(float r, float g, float b, int screen)
	{
		// Only screens 0 and 1 are handled. The color goes to the rig's main camera component, not
		// to the effect cameras that receive fog density.
		if ( screen == 0 ) {
			SceneCam1P.mMainCamera.EffectFogColor = new Color(r, g, b);
		} else if ( screen == 1 ) {
			SceneCam2P.mMainCamera.EffectFogColor = new Color(r, g, b);
		}
	}
	
	cInter EffectFogDensityInter = new cInter();
	cInter EffectFogDensityInter2P = new cInter();
	/// <summary>
	/// Sets the tween target over time t and writes its current value to both effect cameras at
	/// once; UpdateEffectCam carries the tween on from there. Screen numbers other than 0 use the
	/// 2P tween and rig. The Change methods below follow the same pattern.
	/// </summary>
	public void ChangeEffectFogDensity(float pow, float t, cInter.eInter inter, int screen_no) {
		float ef;
		if ( screen_no == 0 ) {
			EffectFogDensityInter.Set(inter, pow, t);
			ef = EffectFogDensityInter.Get();
		} else {
			EffectFogDensityInter2P.Set(inter, pow, t);
			ef = EffectFogDensityInter2P.Get();
		}
		
		GetSceneCamList(screen_no).mEffectCamera.EffectFogDensity = ef;
		GetSceneCamList(screen_no).mEffectCameraLong.EffectFogDensity = ef;
	}
	
	cInter EffectCamAlpha = new cInter();
	cInter EffectCamAlpha2P = new cInter();
	public void ChangeEffectCamAlpha(float p, float t, cInter.eInter inter, int screen_no) {
		float alpha;
		if ( screen_no == 0 ) {
			EffectCamAlpha.Set(inter, p, t);
			alpha = EffectCamAlpha.Get();
		} else {
			EffectCamAlpha2P.Set(inter, p, t);
			alpha = EffectCamAlpha2P.Get();
		}
		
		GetSceneCamList(screen_no).mEffectCamera.Alpha = alpha;
		GetSceneCamList(screen_no).mEffectCameraLong.Alpha = alpha;
	}
	
	cInter EffectCamRGBScale = new cInter();	
	cInter EffectCamRGBScale2P = new cInter();	
	public void ChangeEffectCamRGBScale(float p, float t, cInter.eInter inter, int screen_no) {
		float scale;
		if ( screen_no == 0 ) {
			EffectCamRGBScale.Set(inter, p, t);
			scale = EffectCamRGBScale.Get();
		} else {
			EffectCamRGBScale2P.Set(inter, p, t);
			scale = EffectCamRGBScale2P.Get();
		}
		GetSceneCamList(screen_no).mEffectCamera.RGBSplitSize = scale;
		GetSceneCamList(screen_no).mEffectCameraLong.RGBSplitSize = scale;
	}
	
	cInter EffectCamNoise = new cInter();
	cInter EffectCamNoise2P = new cInter();
	public void ChangeEffectCamNoise(float p, float t, cInter.eInter inter, int screen_no) {
		float noise_pow;
		if ( screen_no == 0 ) {
			EffectCamNoise.Set(inter, p, t);
			noise_pow = EffectCamNoise.Get();
		} else {
			EffectCamNoise2P.Set(inter, p, t);
			noise_pow = EffectCamNoise2P.Get();
		}
		
		GetSceneCamList(screen_no).mEffectCamera.NoisePow = noise_pow;
		GetSceneCamList(screen_no).mEffectCameraLong.NoisePow = noise_pow;
	}	
	
	cInter EffectCamGritch = new cInter();
	cInter EffectCamGritch2P = new cInter();
	public void ChangeEffectGritch(float p, float t, cInter.eInter inter, int screen_no) {
		float gritch_pow;
		if ( screen_no == 0 ) {
			EffectCamGritch.Set(inter, p, t);
			gritch_pow = EffectCamGritch.Get();
		} else {
			EffectCamGritch2P.Set(inter, p, t);
			gritch_pow = EffectCamGritch2P.Get();
		}
		
		GetSceneCamList(screen_no).mEffectCamera.GritchPow = gritch_pow;
		GetSceneCamList(screen_no).mEffectCameraLong.GritchPow = gritch_pow;
	}
	
	cInter EffectCamBlockNoise = new cInter();
	cInter EffectCamBlockNoise2P = new cInter();
	public void ChangeEffectCamBlockNoise(float p, float t, cInter.eInter inter, int screen_no) {
		float block_power;
		if ( screen_no == 0 ) {
			EffectCamBlockNoise.Set(inter, p, t);
			block_power = EffectCamBlockNoise.Get();
		} else {
			EffectCamBlockNoise2P.Set(inter, p, t);
			block_power = EffectCamBlockNoise2P.Get();
		}
		
		GetSceneCamList(screen_no).mEffectCamera.BlockNoisePow = block_power;
		GetSceneCamList(screen_no).mEffectCameraLong.BlockNoisePow = block_power;
	}
		
	cInter EffectCamR = new cInter();
	cInter EffectCamR2P = new cInter();
	public void ChangeEffectR(float p, float t, cInter.eInter inter, int screen_no) {
		float r_pow;
		if ( screen_no == 0 ) {
			EffectCamR.Set(inter, p, t);
			r_pow = EffectCamR.Get();
		} else {
			EffectCamR2P.Set(inter, p, t);
			r_pow = EffectCamR2P.Get();
		}
		// R goes through UpdateCamRPow, the same helper Init uses.
		UpdateCamRPow(screen_no, r_pow);
	}
	
	void UpdateCamRPow(int screen_no, float per) {
 		GetSceneCamList(screen_no).mEffectCamera.R_Pow = per;
		GetSceneCamList(screen_no).mEffectCameraLong.R_Pow = per;
	}
	
	/// <summary>
	/// Created lazily under this object and left inactive; a second call while one exists does
	/// nothing.
	/// </summary>
	public void CreateTQ5000Prefab() {
		if ( TQ5000FlagmentPrefab == null ) {
			TQ5000FlagmentPrefab = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/TQ5000_Flagment", transform).GetComponent<TQ5000Flagment>();		
			TQ5000FlagmentPrefab.gameObject.SetActive(false);
		}
	}
	public void ReleaseTQ5000Prefab() {
		if ( TQ5000FlagmentPrefab != null ) {
			// DestroyImmediate removes the object at once, not at frame end, and the reference is
			// cleared so CreateTQ5000Prefab can build a new one.
			Object.DestroyImmediate(TQ5000FlagmentPrefab.gameObject);
			TQ5000FlagmentPrefab = null;
		}
	}
	public TQ5000Flagment TQ5000FlagmentPrefab;
	
	Vector3 v;
	cInter TQ5000FlagPos = new cInter();
	/// <summary>
	/// Only starts the tween; the prefab is moved in UpdateEffectCam.
	/// </summary>
	public void ChangeTQ5000FlagPos(float p, float t, cInter.eInter inter) {
		TQ5000FlagPos.Set(inter, p, t);
	}
	
	
	/// <summary>
	/// Must be called every frame with the elapsed time. Each helper advances only the tweens that
	/// have not stopped and pushes their values to both effect cameras of their rig.
	/// </summary>
	public void UpdateEffectCam(float t) {
		UpdateEffectCamAlpha(t);
		UpdateEffectFogDensity(t);
		UpdateEffectCamRGBScale(t);
		UpdateEffectCamNoise(t);
		UpdateEffectCamBlockNoise(t); 
		UpdateEffectCamGritch(t);
		UpdateEffectCamR(t);
		if (!TQ5000FlagPos.IsStop() ) {
			TQ5000FlagPos.UpDate(t);
			// The tween advances even when no prefab exists. When one exists, only its local z
			// follows the value, and x and y are held at 0.
			if ( TQ5000FlagmentPrefab != null ) {
				v = Vector3.zero;
				v.z = TQ5000FlagPos.Get();
				TQ5000FlagmentPrefab.transform.localPosition = v;
			}
		}
	}
	
	/// <summary>
	/// The 1P and 2P tweens are checked separately, so a finished tween on one screen does not halt
	/// the other's; the update helpers below share this shape.
	/// </summary>
	void UpdateEffectCamAlpha(float t) {
		if (!EffectCamAlpha.IsStop() ) {
			EffectCamAlpha.UpDate(t);
			GetSceneCamList(0).mEffectCamera.Alpha = EffectCamAlpha.Get();
			GetSceneCamList(0).mEffectCameraLong.Alpha = EffectCamAlpha.Get();
		}

		if (!EffectCamAlpha2P.IsStop() ) {
			EffectCamAlpha2P.UpDate(t);
			GetSceneCamList(1).mEffectCamera.Alpha = EffectCamAlpha2P.Get();
			GetSceneCamList(1).mEffectCameraLong.Alpha = EffectCamAlpha2P.Get();
		}
	}
	
	void UpdateEffectFogDensity(float t) {
		if (!EffectFogDensityInter.IsStop() ) {
			EffectFogDensityInter.UpDate(t);
			GetSceneCamList(0).mEffectCamera.EffectFogDensity = EffectFogDensityInter.Get();
			GetSceneCamList(0).mEffectCameraLong.EffectFogDensity = EffectFogDensityInter.Get();
		}
		
		if (!EffectFogDensityInter2P.IsStop() ) {
			EffectFogDensityInter2P.UpDate(t);
			GetSceneCamList(1).mEffectCamera.EffectFogDensity = EffectFogDensityInter2P.Get();
			GetSceneCamList(1).mEffectCameraLong.EffectFogDensity = EffectFogDensityInter2P.Get();
		}		
	}
	
	void UpdateEffectCamRGBScale(float t) {
		if (!EffectCamRGBScale.IsStop() ) {
			EffectCamRGBScale.UpDate(t);
			GetSceneCamList(0).mEffectCamera.RGBSplitSize = EffectCamRGBScale.Get();
			GetSceneCamList(0).mEffectCameraLong.RGBSplitSize = EffectCamRGBScale.Get();
		}

		if (!EffectCamRGBScale2P.IsStop() ) {
			EffectCamRGBScale2P.UpDate(t);
			GetSceneCamList(1).mEffectCamera.RGBSplitSize = EffectCamRGBScale2P.Get();
			GetSceneCamList(1).mEffectCameraLong.RGBSplitSize = EffectCamRGBScale2P.Get();
		}
	}
	
	void UpdateEffectCamNoise(float t) {
		if (!EffectCamNoise.IsStop() ) {
			EffectCamNoise.UpDate(t);
			GetSceneCamList(0).mEffectCamera.NoisePow = EffectCamNoise.Get();
			GetSceneCamList(0).mEffectCameraLong.NoisePow = EffectCamNoise.Get();
		}
		
		if (!EffectCamNoise2P.IsStop() ) {
			EffectCamNoise2P.UpDate(t);
			GetSceneCamList(1).mEffectCamera.NoisePow = EffectCamNoise2P.Get();
			GetSceneCamList(1).mEffectCameraLong.NoisePow = EffectCamNoise2P.Get();
		}
	}
	
	void UpdateEffectCamBlockNoise(float t) {
		if (!EffectCamBlockNoise.IsStop() ) {
			EffectCamBlockNoise.UpDate(t);
			GetSceneCamList(0).mEffectCamera.BlockNoisePow = EffectCamBlockNoise.Get();
			GetSceneCamList(0).mEffectCameraLong.BlockNoisePow = EffectCamBlockNoise.Get();
		}
		
		if (!EffectCamBlockNoise2P.IsStop() ) {
			EffectCamBlockNoise2P.UpDate(t);
			GetSceneCamList(1).mEffectCamera.BlockNoisePow = EffectCamBlockNoise2P.Get();
			GetSceneCamList(1).mEffectCameraLong.BlockNoisePow = EffectCamBlockNoise2P.Get();
		}
	}
	
	void UpdateEffectCamGritch(float t) {
		if (!EffectCamGritch.IsStop() ) {
			EffectCamGritch.UpDate(t);
			GetSceneCamList(0).mEffectCamera.GritchPow = EffectCamGritch.Get();
			GetSceneCamList(0).mEffectCameraLong.GritchPow = EffectCamGritch.Get();
		}
		
		if (!EffectCamGritch2P.IsStop() ) {
			EffectCamGritch2P.UpDate(t);
			GetSceneCamList(1).mEffectCamera.GritchPow = EffectCamGritch2P.Get();
			GetSceneCamList(1).mEffectCameraLong.GritchPow = EffectCamGritch2P.Get();
		}
	}
	
	void UpdateEffectCamR(float t) {
		if (!EffectCamR.IsStop() ) {
			EffectCamR.UpDate(t);
			GetSceneCamList(0).mEffectCamera.R_Pow = EffectCamR.Get();
			GetSceneCamList(0).mEffectCameraLong.R_Pow = EffectCamR.Get();
		}
		
		if (!EffectCamR2P.IsStop() ) {
			EffectCamR2P.UpDate(t);
			GetSceneCamList(1).mEffectCamera.R_Pow = EffectCamR2P.Get();
			GetSceneCamList(1).mEffectCameraLong.R_Pow = EffectCamR2P.Get();
		}
	}	
}
