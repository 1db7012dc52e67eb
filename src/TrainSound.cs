/*
 * Plays and mixes every sound for one train. LoadSound scans the selected trains to pick which
 * extra sound sets the shared sound manager loads, then turns on the matching players. It also
 * requests the rain and motor sounds, which arrive through the LoadEndBGM and LoadEndMoter
 * callbacks. Each frame UpdateSound derives volumes from speed, battle flags and the master
 * volume, then UpdateMoter switches the looped motor clip by notch and UpdateRunSound chains
 * running clips chosen by km/h. The is_load_* flags set at load time, mgr_vol and small_vol, and
 * the train's PlaySENotch are shared across these calls, so LoadSound must run before UpdateSound.
 */
using ixvelio;
using drametro_sound;
using System;
using UnityEngine;
using static UnityEngine.UI.GridLayoutGroup;

#pragma warning disable CS0108, CS0169, CS0649, CS1717, CS0219, CS0168

/// <summary>
/// 音系の処理をまとめたクラス
/// </summary>
public class TrainSound : ClassBase
{
	/// <summary>
	/// サウンド通常音
	/// </summary>
	public AudioSource mAudio;
	
	/// <summary>
	/// サウンド橋音
	/// </summary>
	public AudioSource mBridghAudio;
	
	/// <summary>
	/// サウンドSE音
	/// </summary>
	public AudioSource mSEAudio;
	
	/// <summary>
	/// サウンドClash音
	/// </summary>
	public AudioSource mClashAudio;
	
	/// <summary>
	/// 雨音
	/// </summary>
	public BGMPlayer mRainAudio;

	/// <summary>
	/// 雨音
	/// </summary>
	public BGM RainBGM;
	
	/// <summary>
	/// Whether this player's object is active decides which branch UpdateSound takes: the turbine
	/// volume path when it is active, the UV path when it is not.
	/// </summary>
	public BGMPlayer EngineAudio;
	
	/// <summary>
	/// One looping player serves two uses: the turbine loop for JR2000 and Deki, and the UV motor
	/// loop for Arban21000R.
	/// </summary>
	public BGMPlayer TarbinAudio;
	
	/// <summary>
	/// タービンオーディオ
	/// </summary>
	public AudioSource TarbinEndAudio;
	
	/// <summary>
	/// KQ(VVVF)サウンド
	/// </summary>
	public AudioSource KQAudio;
	
	/// <summary>
	/// VVVF音
	/// </summary>
	private AudioClip KQVVVF;

	/// <summary>
	/// 通常走行時サウンドリスト
	/// </summary>
	public AudioClip[] mClipList;

	/// <summary>
	/// 橋梁走行時サウンドリスト
	/// </summary>
	public AudioClip[] mBridghClipList;
	
	/// <summary>
	/// 車内表示クラス
	/// </summary>
	public TrainUI mTrainUI;

	/// <summary>
	/// モータ音調整クラス
	/// </summary>
	public MoterSound mMoter = new MoterSound();
	
	/// <summary>
	/// モータサウンド
	/// </summary>
	public bool IsMoter = false;
	
	/// <summary>
	/// モータ音プレイヤー
	/// </summary>
	public BGMPlayer MoterPlayer;
	
	/// <summary>
	/// Vol
	/// </summary>
	public float Vol;
	
	/// <summary>
	/// Speed
	/// </summary>
	public float Speed;
	
	/// <summary>
	/// PlayClipNo
	/// </summary>
	public int PlayClipNo;

	// 橋梁音のボリューム
	private cInter BridghVol = new cInter();

	// 雨の音
	private cInter RainVol = new cInter();

	[Button("StartRain", "雨音開始")]
	public int _rain_start;

	// タービン音を読み込むかどうか
	private bool is_load_tarbine = false;

	// KQ音を読み込むかどうか
	private bool is_load_kq = false;

	/// <summary>
	/// 223系のホーン音
	/// </summary>
	private bool is_load_jr223=false;

	/// <summary>
	/// MuSkyのホーン音を読み込む
	/// </summary>
	private bool is_load_musky = false;

	/// <summary>
	/// H7001
	/// </summary>
	private bool is_load_maroon = false;
	
	/// <summary>
	/// UV音を読み込むかどうか
	/// </summary>
	private bool is_load_uv = false;

	/// <summary>
	/// H系
	/// </summary>
	private bool is_load_h2300 = false;

	/// <summary>
	/// K800
	/// </summary>
	private bool is_load_k800 = false;

	/// <summary>
	/// panorama
	/// </summary>
	private bool is_load_pano = false;

	/// <summary>
	/// ae86
	/// </summary>
	private bool is_load_ae86 = false;

	/// <summary>
	/// Set by ChkLoadDeki when any selected train is a Deki; ChkLoadTarbine also counts Deki, so
	/// that train gets both loads.
	/// </summary>
	private bool is_load_deki = false;

	/// <summary>
	/// 直前で橋梁音を流したかどうか
	/// </summary>
	private bool old_bridgh = false;

	/// <summary>
	/// タービン音のボリューム
	/// </summary>
	public float TarbineSoundVol;


	/// <summary>
	/// エンジン音（タービン音）を再生開始
	/// </summary>
	public void PlayEngine()
	{
		// Skips re-triggering a loop that is already running, and avoids reading a null
		// EngineSound before it is loaded.
		if(EngineAudio.IsPlay() || SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.EngineSound == null)
		{return;}
		EngineAudio.Play(
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.EngineSound.loop,
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.EngineSound.sound_table,
			true,100f, -1f);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// Both interpolators start at zero, so bridge and rain stay silent until UpdateSound or
		// RainSE moves them.
		Init();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		BridghVol.Set(0f);
		RainVol.Set(0f);
	}

	/// <summary>
	/// 削除
	/// </summary>
	public void Remove()
	{
		// Releases what LoadSound set up: the turbine set, the rain BGM and the motor sound. The
		// bundle is then unloaded by its fixed name, whatever trains were selected.
		SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.RemoveTarbine();
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveBGM(RainBGM);
		if(mMoter != null)
		{
			mMoter.Release();
		}
		
		SingletonMonoBehaviour<cGameMgr>.Instance.Loader.UnloadAssetBundle("jr2000");
	}

	/// <summary>
	/// サウンドの読み込み
	/// </summary>
	public void LoadSound(int train_index)
	{
		// Clears the previous turbine set and rain BGM first, so a second LoadSound does not keep
		// the earlier load's sounds.
		SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.RemoveTarbine();
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveBGM(RainBGM);

		// Each check resets its flag, then sets it if any SelTrain entry matches. For example,
		// with SelTrain {KQ21XX, Deki}, the tarbine, kq and deki flags become true and the rest
		// false. The block below reads these flags, so the checks must come first.
		ChkLoadTarbine();
		ChkLoadKQ();
		ChkLoadJR223();
		ChkLoadMuSky();
		ChkLoadPano();
		ChkLoadMaroon();
		ChkUV();
		ChkLoadK800();
		ChkLoadH2300();
		ChkLoadAE86();
		ChkLoadDeki();
		
		// The turbine players are switched on only here. Activating EngineAudio is what later
		// routes UpdateSound to the turbine volume branch.
		if( is_load_tarbine )
		{
			TarbineSoundVol = SingletonMonoBehaviour<cGameMgr>.Instance.MasterTarbinVol;
			EngineAudio.gameObject.SetActive(true);
			TarbinAudio.gameObject.SetActive(true);
			TarbinEndAudio.gameObject.SetActive(true);
			TarbinEndAudio.clip = SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TarbinEndSE;
			// Sets a starting level before the first frame; UpdateSound later rescales it by
			// small_vol.
			UpdateTarbinVol(SingletonMonoBehaviour<cGameMgr>.Instance.MasterTarbinVol);
		}
		if(is_load_kq)
		{
			KQAudio.gameObject.SetActive(true);
			KQAudio.clip = SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.KQVVVF;
			UpdateKQVol(SingletonMonoBehaviour<cGameMgr>.Instance.MasterKQVol);
		}
		// UV shares TarbinAudio but leaves EngineAudio alone. Unless a turbine train is also
		// selected, UpdateSound then uses the MasterUVVol branch for it.
		if(is_load_uv)
		{
			TarbinAudio.gameObject.SetActive(true);
		}

		// 雨の音
		StoryTbl tbl = SingletonMonoBehaviour<cGameMgr>.Instance.SearchStoryTbl(SingletonMonoBehaviour<cGameMgr>.Instance.SelectStory);
		// Rain is requested only when the selected story's row has IsRain above zero; a missing
		// row means no rain. Until LoadEndBGM stores RainBGM, RainSE only moves the volume target.
		if(tbl != null && tbl.IsRain > 0)
		{
			LoadStartBGM("rain_in");
		}
		
		// The completion handler is assigned, not added, so it replaces any earlier one.
		// train_index must be a valid SelTrain index.
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadMoterComp = new Action<string, MoterSound>(LoadEndMoter);
		TrainTbl train_tbl = SingletonMonoBehaviour<cGameMgr>.Instance.SearchTrainTbl(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[train_index]);
		if(train_tbl != null)
		{
			// Motor asset names come from the train's table row; with no row, fixed default names
			// are used instead.
			SingletonMonoBehaviour<cGameMgr>.Instance.LoadStartMoterSound(train_tbl.moter_asset, train_tbl.moter_tbl, train_tbl.moter_filename,mMoter);
		}else{
			SingletonMonoBehaviour<cGameMgr>.Instance.LoadStartMoterSound("moter","MoterTbl","Moter",mMoter);
		}
	}

	/// <summary>
	/// タービン音を読み込む
	/// </summary>
	private void ChkLoadTarbine()
	{
		is_load_tarbine = false;
		// The scan stops at the first JR2000 or Deki.
		for(int i=0;i<SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length; i++)
		{
			if(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.JR2000
			|| SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.Deki
			)
			{
				is_load_tarbine = true;
				break;
			}
		}
		if( is_load_tarbine )
		{
			// Loaded only on a match; any earlier turbine set was already removed at the start of
			// LoadSound.
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LoadTarbine();
		}
	}

	/// <summary>
	/// KQ音を読み込む
	/// </summary>
	private void ChkLoadKQ()
	{
		is_load_kq = false;
		for(int i=0;i<SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length; i++)
		{
			// KQ2199 and KQ21XX share the same VVVF clip.
			if(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.KQ2199
			|| SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.KQ21XX
			)
			{
				is_load_kq = true;
				break;
			}
		}
		if( is_load_kq )
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LoadKQVVVF();
		}
	}

	/// <summary>
	/// 223クラスのホーン音を読み込む
	/// </summary>
	private void ChkLoadJR223()
	{
		is_load_jr223 = false;
		for(int i=0;i<SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length; i++)
		{
			if(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.JR223)
			{
				is_load_jr223 = true;
				break;
			}
		}
		if( is_load_jr223 )
		{
			// Horn loaded only when a JR223 is selected.
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Load223Hone();
		}
	}

	/// <summary>
	/// MuSkyのホーン音を読み込む
	/// </summary>
	private void ChkLoadMuSky()
	{
		is_load_musky = false;
		for(int i=0;i<SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length; i++)
		{
			if(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.Mu2000)
			{
				is_load_musky = true;
				break;
			}
		}
		if( is_load_musky )
		{
			// Loaded only when an Mu2000 is selected.
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LoadMuHone();
		}
	}

	/// <summary>
	/// Maroonを読み込む
	/// </summary>
	private void ChkLoadMaroon()
	{
		is_load_maroon = false;
		for(int i=0;i<SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length; i++)
		{
			if(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.H7001)
			{
				is_load_maroon = true;
				break;
			}
		}
		if( is_load_maroon )
		{
			// Loaded only when an H7001 is selected.
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LoadMaroon();
		}
	}
	
	/// <summary>
	/// UVを読み込む
	/// </summary>
	private void ChkUV()
	{
		is_load_uv = false;
		for(int i=0;i<SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length; i++)
		{
			if(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.Arban21000R)
			{
				is_load_uv = true;
				break;
			}
		}
		if( is_load_uv )
		{
			// Sets is_load_uv, which LoadSound uses to activate TarbinAudio.
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LoadUV();
		}
	}

	/// <summary>
	/// H2300のサウンドを読み込む
	/// </summary>
	private void ChkLoadH2300()
	{
		is_load_h2300 = false;
		for(int i=0;i<SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length; i++)
		{
			if(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.H2300)
			{
				is_load_h2300 = true;
				break;
			}
		}
		if( is_load_h2300 )
		{
			// Loaded only when an H2300 is selected.
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LoadH2300Hone();
		}
	}

	/// <summary>
	/// K800を読み込む
	/// </summary>
	private void ChkLoadK800()
	{
		is_load_k800 = false;
		for(int i=0;i<SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length; i++)
		{
			// K800 and K80 both use the same K800 horn set.
			if(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.K800
			|| SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.K80)
			{
				is_load_k800 = true;
				break;
			}
		}
		if( is_load_k800 )
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LoadK800Hone();
		}
	}
	/// <summary>
	/// Panoを読み込む
	/// </summary>
	private void ChkLoadPano()
	{
		is_load_pano = false;
		for(int i=0;i<SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length; i++)
		{
			if(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.Pano)
			{
				is_load_pano = true;
				break;
			}
		}
		if( is_load_pano )
		{
			// Loaded only when a Pano is selected.
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LoadPanoHone();
		}
	}

	/// <summary>
	/// AE86を読み込む
	/// </summary>
	private void ChkLoadAE86()
	{
		is_load_ae86 = false;
		for(int i=0;i<SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length; i++)
		{
			if(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.AE86)
			{
				is_load_ae86 = true;
				break;
			}
		}
		if( is_load_ae86 )
		{
			// Loaded only when an AE86 is selected.
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LoadAE86();
		}
	}

	private void ChkLoadDeki()
	{
		is_load_deki = false;
		for(int i=0;i<SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length; i++)
		{
			if(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[i] == Define.eOrg.Deki)
			{
				is_load_deki = true;
				break;
			}
		}
		if( is_load_deki )
		{
			// Deki's own set; its turbine set is handled separately by ChkLoadTarbine.
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LoadDeki();
		}
	}

	/// <summary>
	/// モータ音のロード完了
	/// </summary>
	/// <param name="name"></param>
	/// <param name="moter"></param>
	public void LoadEndMoter( string name, MoterSound moter)
	{
		// The completion is matched by reference to this object's mMoter, so a completion for any
		// other MoterSound leaves IsMoter false.
		if( moter != mMoter )
		{ // このオブジェクトのロードではない
			return;
		}
		IsMoter = true;
	}

	/// <summary>
	/// BGM読み込み終了
	/// </summary>
	/// <param name="bgm_name">ロードできたBGM</param>
	/// <param name="bgm">実行クラス</param>
	public override void LoadEndBGM( string bgm_name, BGM bgm )
	{
		// Only "rain_in" is kept. The handler then unsubscribes, so later BGM loads cannot
		// overwrite RainBGM.
		if( bgm_name == "rain_in" )
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp -= LoadEndBGM;
			RainBGM = bgm;
		}
	}

	/// <summary>
	/// 雨音再生
	/// </summary>
	/// <param name="vol"></param>
	/// <param name="t"></param>
	public void RainSE( float vol, float t)
	{
		// Retargets the rain interpolator to vol scaled by the master rain volume, with t passed
		// along. Playback starts at 0 and only when not already playing and the BGM is loaded. The
		// audible level is applied every frame in UpdateSound.
		RainVol.Set(cInter.eInter.eSub, vol * SingletonMonoBehaviour<cGameMgr>.Instance.MasterRainVol, t);
		if( !mRainAudio.IsPlay() && RainBGM != null )
		{
			
			mRainAudio.Play(
				RainBGM.loop,
				RainBGM.sound_table,
				true, 0f, -1f, true);
		}
	}

	/// <summary>
	/// 雨音停止
	/// </summary>
	/// <param name="t"></param>
	public void StopRain(float t)
	{
		// RainVol is not reset here, so a later RainSE moves on from the interpolator's current
		// value.
		mRainAudio.Stop(t);
	}

	/// <summary>
	/// サウンドの更新
	/// </summary>
	public void UpdateSound(float update_speed, TrainOrg train)
	{
		if( train == null )
		{
			return;
		}
	
		// Speed is used directly as a 0..1 loudness; it is clamped further down, so 1.3 becomes 1
		// and -0.2 becomes 0.
		Vol = train.GetSpeed();
		
		// These battle flags mute the running sound by forcing Vol to zero.
		if(train.mBtlTrain.ChkFlg(Define.eTrainBtlFlg.eTBF_SANGOKU_BAN)){ Vol = 0f; }
		if(train.GetTopTrainBody().ChkBtlFlg(
			TrainBody.eTrailBtlFlg.eTBF_DOSAN_SKY,
			TrainBody.eTrailBtlFlg.eTBF_CLASH_STOP,
			TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY))
		{
			Vol = 0f;
		}
		// While the flag holds, BridghVol is retargeted each frame. old_bridgh makes PlayBridgh
		// fire only on the frame the flag turns on, so the bridge clip starts at once instead of
		// waiting for the current running clip to end.
		if( train.mBtlTrain.ChkFlg(Define.eTrainBtlFlg.eTBF_JYOKYO) )
		{
			BridghVol.MathChangeEnd(cInter.eInter.eSub,1f,0f);
			if(!old_bridgh)
			{
				PlayBridgh();
			}
			old_bridgh = true;
		}else{
			BridghVol.MathChangeEnd(cInter.eInter.eSub,0f,1f);
			old_bridgh = false;
		}

		// The interpolators advance before their values are read below, so this frame's volumes
		// use the updated values.
		BridghVol.UpDate(update_speed);
		RainVol.UpDate(update_speed);
		
		if(Vol < 0f){ Vol = 0f; }
		if(Vol >= 1f){ Vol = 1f; }
		// When TrainUpdate is false, mgr_vol and Vol are both zeroed, which silences every player
		// set below, including SE and clash.
		mgr_vol = SingletonMonoBehaviour<cGameMgr>.Instance.SoundVol();
		
		if(!SingletonMonoBehaviour<cGameMgr>.Instance.TrainUpdate)
		{
			mgr_vol = 0f;
			Vol = 0f;
		}
		// Worked mix with mgr_vol 0.8 and Vol 0.5: small_vol 0.64, sound_vol 0.4, running 0.32, SE
		// 0.8, bridge 0.4 times BridghVol, motor 0.64. The running player gets mgr_vol twice, once
		// inside sound_vol and once here.
		small_vol = mgr_vol * mgr_vol;
		sound_vol = Vol * mgr_vol;
		mAudio.volume = sound_vol * mgr_vol;
		mSEAudio.volume = mgr_vol;
		mClashAudio.volume = mgr_vol * SingletonMonoBehaviour<cGameMgr>.Instance.GetClashVol();
		mBridghAudio.volume = sound_vol * BridghVol.Get();
		MoterPlayer.OverRideVol(small_vol);
		mRainAudio.OverRideVol(SingletonMonoBehaviour<cGameMgr>.Instance.GetRainVol() * RainVol.Get() * small_vol);
		// EngineAudio's active state picks the branch. A train set with both turbine and UV loaded
		// takes the turbine path, and MasterUVVol is not applied.
		if( EngineAudio.gameObject.activeInHierarchy)
		{
			if( is_load_tarbine )
			{
				// TarbineSoundVol keeps the level scaled once by mgr_vol, while the players
				// receive small_vol, which is scaled by it twice.
				TarbineSoundVol = mgr_vol * SingletonMonoBehaviour<cGameMgr>.Instance.MasterTarbinVol;
				UpdateTarbinVol(small_vol * SingletonMonoBehaviour<cGameMgr>.Instance.MasterTarbinVol);
			}
		}else{
			if(is_load_uv)
			{
				TarbinAudio.OverRideVol(mgr_vol * SingletonMonoBehaviour<cGameMgr>.Instance.MasterUVVol, true);
			}
		}

		// KQ volume is touched only when its player was activated and the clip loaded.
		if(KQAudio.gameObject.activeInHierarchy && is_load_kq)
		{
			UpdateKQVol( small_vol * SingletonMonoBehaviour<cGameMgr>.Instance.MasterKQVol );
		}
		
		// Volumes were still updated above (Vol is already 0 here), but motor and running clips
		// are not advanced.
		if(train.mBtlTrain.ChkFlg(Define.eTrainBtlFlg.eTBF_SANGOKU_BAN))
		{ // 三国伝の馬
			return;
		}

		// The motor runs before the running sound, so notch changes are handled before the next
		// running clip is queued.
		UpdateMoter(train);
		
		UpdateRunSound(train);
	}

	/// <summary>
	/// All three turbine players share one level.
	/// </summary>
	private void UpdateTarbinVol(float vol)
	{
		EngineAudio.OverRideVol(vol, true);
		TarbinAudio.OverRideVol(vol, true);
		TarbinEndAudio.volume = vol;
	}

	private void UpdateKQVol(float vol)
	{
		KQAudio.volume = vol;
	}

	/// <summary>
	/// モータ音のアップデート処理
	/// </summary>
	private void UpdateMoter(TrainOrg train)
	{
		// PlaySENotch holds the playing sound index plus one, with 0 or less meaning none.
		// Example: Notch 3 with Sound(3) = 1 gives a target of 2. If PlaySENotch is already 2,
		// nothing restarts, so notches that share a sound index keep the same loop.
		if(train.mBtlTrain.Notch > 0 && train.mBtlTrain.PlaySENotch != train.mBtlTrain.OrgInfo.Sound(train.mBtlTrain.Notch) + 1 )
		{
			// Stops the old motor loop only when one was playing.
			if(train.mBtlTrain.PlaySENotch > 0)
			{
				MoterPlayer.Loop_Player.Stop();
			}

			// タービン音
			if(train.mBtlTrain.OrgInfo.Org == Define.eOrg.JR2000 || train.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki)
			{
				// Starts only from standstill (PlaySENotch <= 0). Later notch changes keep
				// PlaySENotch above zero, so the turbine loop is not restarted at each change.
				if(is_load_tarbine && SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TarbinSound != null && train.mBtlTrain.IsGasTarbin() && train.mBtlTrain.PlaySENotch <= 0 )
				{
					TarbinEndAudio.Stop();
					TarbinAudio.Play(
						SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TarbinSound.loop,
						SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TarbinSound.sound_table,
						true, 100f, -1f);
				}
			}
			// KQ音
			if(train.mBtlTrain.OrgInfo.Org == Define.eOrg.KQ2199 || train.mBtlTrain.OrgInfo.Org == Define.eOrg.KQ21XX)
			{
				// VVVF starts only from near stop (speed <= 0.5), from no playing notch, and not
				// under script speed. For a train with TrainNo below HumanCnt, stage BGM 0 is also
				// started if IsKQSound holds and no BGM has played yet.
				if(is_load_kq && train.GetSpeed() <= 0.5f && train.mBtlTrain.PlaySENotch <= 0 && !train.mBtlTrain.IsScriptSpeed())
				{
					KQAudio.Play();
					
					if(train.TrainNo < SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt
					&& SingletonMonoBehaviour<cGameMgr>.Instance.IsKQSound()
					&& !SingletonMonoBehaviour<cGameMgr>.Instance.PlayedBGM)
					{
						SingletonMonoBehaviour<cGameMgr>.Instance.PlayStageBGM(0);
					}
				}
			}
			// UV
			if(train.mBtlTrain.OrgInfo.Org == Define.eOrg.Arban21000R
			&& SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.UV_Moter != null
			&& train.mBtlTrain.IsGasTarbin()
			&& train.mBtlTrain.PlaySENotch < 5
			&& train.mBtlTrain.Notch > 4 )
			{
				// PlaySENotch (an index plus one) is compared with raw notch numbers. For example,
				// PlaySENotch 3 with Notch 5 starts the UV loop.
				UV_Play();
			}

			// Stored before the range check, so a bad index logs once and is not retried every
			// frame, because the next frame sees matching values. PlaySENotch-1 must be a valid
			// index into both moter_clip and moter_tbl.
			train.mBtlTrain.PlaySENotch = train.mBtlTrain.OrgInfo.Sound(train.mBtlTrain.Notch) + 1;
			if( train.mBtlTrain.PlaySENotch-1 >= 0 && train.mBtlTrain.PlaySENotch-1 < mMoter.moter_clip.Length && train.mBtlTrain.PlaySENotch-1 < mMoter.moter_tbl.Length)
			{
				MoterPlayer.Play(
					mMoter.moter_clip[train.mBtlTrain.PlaySENotch-1],
					mMoter.moter_tbl[train.mBtlTrain.PlaySENotch-1],
					true, mgr_vol * 100f, -1f);
			}else
			{
				Debug.LogError("UpdateMoter!!");
			}
		}else if(train.mBtlTrain.Notch <= 0)
		{ // 停止
			// Resetting to Notch (0 or less) makes the next positive notch count as a fresh start,
			// which the turbine and KQ start conditions need.
			if(train.mBtlTrain.PlaySENotch > 0)
			{
				train.mBtlTrain.PlaySENotch = train.mBtlTrain.Notch;
			}
			
			// Cuts the motor loop whenever the notch is off.
			if(MoterPlayer.Loop_Player.isPlaying)
			{
				MoterPlayer.Loop_Player.Stop();
			}
			// KQ音
			if(train.mBtlTrain.OrgInfo.Org == Define.eOrg.KQ2199 || train.mBtlTrain.OrgInfo.Org == Define.eOrg.KQ21XX)
			{
				// Cuts the VVVF clip once the notch is off.
				if(is_load_kq && KQAudio.isPlaying)
				{
					KQAudio.Stop();
				}
			}
			// タービン音
			if(train.mBtlTrain.OrgInfo.Org == Define.eOrg.JR2000 || train.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki)
			{
				// PlaySENotch was reset just above, so this test passes on every stopped frame.
				// The IsPlay check below makes the stop and run-down happen only once.
				if(is_load_tarbine && SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TarbinSound != null && train.mBtlTrain.IsGasTarbin() && train.mBtlTrain.PlaySENotch <= 0 )
				{
					if(TarbinAudio.IsPlay())
					{
						TarbinAudio.Stop(0f);
						// The turbine run-down clip plays once, when the loop is cut, and is not
						// restarted while it is still sounding.
						if(!TarbinEndAudio.isPlaying)
						{
							TarbinEndAudio.Play();
						}
					}
				}
			}
			// UV
			if(train.mBtlTrain.OrgInfo.Org == Define.eOrg.Arban21000R
			&& SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.UV_Moter != null
			&& train.mBtlTrain.IsGasTarbin()
			&& train.mBtlTrain.PlaySENotch <= 0 )
			{
				// The UV loop is cut immediately, with no run-down clip.
				if(TarbinAudio.IsPlay())
				{
					TarbinAudio.Stop(0f);
				}
			}
		}
	}

	/// <summary>
	/// 走行音の更新
	/// </summary>
	/// <param name="train"></param>
	private void UpdateRunSound(TrainOrg train)
	{
		// Running sound is a chain of one-shots, so a new clip, and a new speed choice, happens
		// only after the previous one ends.
		if( mAudio.isPlaying )
		{
			return;
		}

		Speed = mTrainUI.km;
		if(Speed < 15f){ Speed = 15f; }
		// Speeds under 15 km/h count as 15, giving index 0. For example, 37 km/h gives 7 - 3 = 4,
		// and 50 gives 7. The result is clamped to mClipList's last entry.
		PlayClipNo = (int)(Speed / 5f) - 3;
		if( PlayClipNo < 0 ){ PlayClipNo = 0; }
		if( PlayClipNo >= mClipList.Length ){ PlayClipNo = mClipList.Length - 1; }
		if(train.mBtlTrain.ChkFlg(Define.eTrainBtlFlg.eTBF_JYOKYO))
		{ // 橋梁
			// On a bridge both the normal and the bridge clip are queued.
			PlayBridgh();
			return;
		}
			
		mAudio.PlayOneShot(mClipList[PlayClipNo]);
	}

	/// <summary>
	/// 橋梁サウンドの再生
	/// </summary>
	public void PlayBridgh()
	{
		// Uses PlayClipNo from the last UpdateRunSound, so mBridghClipList needs at least as many
		// entries as the indices mClipList allows.
		mAudio.PlayOneShot(mClipList[PlayClipNo]);
		mBridghAudio.PlayOneShot(mBridghClipList[PlayClipNo]);
	}

	/// <summary>
	/// バックドリフト
	/// </summary>
	public void PlayBackDrift()
	{
		// SE played here use mSEAudio, whose volume UpdateSound sets to mgr_vol.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null ){return;}
		mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BackDrift);
	}

	/// <summary>
	/// ブレーキ抜け
	/// </summary>
	public void PlayBreakeOut()
	{
		// Random.Range with integers excludes the maximum, so i is 0..Length-1. The zero-length
		// guard is needed because Range(0,0) returns 0 and indexing would throw.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null || SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BrakeOut.Length == 0){return;}
		int i = UnityEngine.Random.Range(0,SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BrakeOut.Length);
		mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BrakeOut[i]);
	}

	/// <summary>
	/// 衝突
	/// </summary>
	public void PlayClash(float vol)
	{
		// vol is a one-shot scale applied on top of mClashAudio's volume; zero or negative values
		// play nothing.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null || SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Clash.Length == 0 || vol <= 0f){return;}
		int i = UnityEngine.Random.Range(0,SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Clash.Length);
		mClashAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Clash[i],vol);
	}
	/// <summary>
	/// LightningFullNotch
	/// </summary>
	public void PlayLightningFullNotch()
	{
		// Picks one of the LFull clips at random.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null || SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LFull.Length == 0){return;}
		int i = UnityEngine.Random.Range(0,SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LFull.Length);
		mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LFull[i]);
	}
	/// <summary>
	/// オン衝突
	/// </summary>
	public void PlayOneClash()
	{
		// Random pick, played on the clash player.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null || SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneClash.Length == 0) {return;}
		int i = UnityEngine.Random.Range(0,SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneClash.Length);
		mClashAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneClash[i]);
	}

	/// <summary>
	/// ボディHit_S
	/// </summary>
	public void PlayBodyHit_S()
	{
		// Random pick, played on the clash player at its set volume.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null || SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_s.Length == 0){return;}
		int i = UnityEngine.Random.Range(0,SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_s.Length);
		mClashAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_s[i]);
	}

	/// <summary>
	/// ボディHit_M
	/// </summary>
	public void PlayBodyHit_M(int org_no)
	{
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null || SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_m.Length == 0){return;}
		int i = UnityEngine.Random.Range(0,SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_m.Length);
		// org_no 0 plays at full scale; any other value plays at half.
		if(org_no == 0)
		{
			mClashAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_m[i]);
		}else
		{
			mClashAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_m[i],0.5f);
		}
	}

	/// <summary>
	/// 雨Hit
	/// </summary>
	public void PlayRainHit(int org)
	{
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null || SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.RainHit.Length == 0){return;}
		int i = UnityEngine.Random.Range(0,SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.RainHit.Length);
		// org 0 plays at full scale; any other value plays at half.
		if(org == 0)
		{
			mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.RainHit[i]);
		}else
		{
			mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.RainHit[i],0.5f);
		}
	}

	/// <summary>
	/// ジャンプの再生
	/// </summary>
	public void PlayJump()
	{
		// Played once on the SE player.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null ){return;}
		mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Jump);
	}
	
	/// <summary>
	/// リーヴオン
	/// </summary>
	public void PlayLideOn()
	{
		// Played once on the SE player.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null ){return;}
		mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LideOn);
	}

	/// <summary>
	/// リーヴンオン
	/// </summary>
	public void PlayOneLideOn()
	{
		// Played once on the SE player.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null ){return;}
		mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneLideOn);
	}

	/// <summary>
	/// オン物体再生
	/// </summary>
	public void PlayOneWheel()
	{
		// Plays the OneTrack clip on the SE player.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null ){return;}
		mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneTrack);
	}

	/// <summary>
	/// Reuses TarbinAudio and reads UV_Moter without a null check; UpdateMoter checks it before
	/// calling.
	/// </summary>
	public void UV_Play()
	{
		TarbinAudio.Play(
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.UV_Moter.loop,
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.UV_Moter.sound_table,
			true, 100f, -1f);
	}

	/// <summary>
	/// Stops the shared loop immediately, which also stops a turbine loop if one is playing.
	/// </summary>
	public void UV_Stop()
	{
		TarbinAudio.Stop(0f);
		
	}

	/// <summary>
	/// 走行音の音量
	/// </summary>
	public float sound_vol = 1f;
	
	/// <summary>
	/// 全体の音量
	/// </summary>
	private float mgr_vol = 1f;

	/// <summary>
	/// 小さくした音量
	/// </summary>
	private float small_vol = 1f;
}
