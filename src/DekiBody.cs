/*
 * Gives one train body its own animated parts and two timed power gauges on top of TrainBodyData:
 * a flipper turn (Rev), a one-track tilt, the Huta hatch and fins, a sliding GNDriveOffset
 * assembly, Tamiya and star lights, a pantograph linkage, tail lights and dashboard meters.
 * InitTrainBodyData, TrainOrgCreateComp and ChangeColor capture transforms and per-renderer
 * materials and reset every animated value. After that, UpdateProc runs the flipper, tail fades
 * and gauge timers, and LateUpdateProc advances the remaining cInter values and writes them to
 * transforms and materials through the Update* helpers. GNDriveTime and TransamTime drain while in
 * use and refill afterwards, and only trains with TrainNo below cGameMgr.HumanCnt run these timers
 * or touch the UI. DekiGNProc chains the opening steps on real time and stops once Remove sets
 * IsRemove.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Almost every moving part is driven by a cInter value that is set once, stepped each frame with
/// UpDate while IsStop is false, and pushed to its transform or material by a matching Update
/// helper.
/// </summary>
public class DekiBody : TrainBodyData
{
	//●この列車専用の変数

	[Header("DekiBody")]
	public Transform	OneTrackDirT;
	public Transform	DriftTrackDirT;
	/// <summary>
	/// Yaw shared by OneTrackDirT, DriftTrackDirT, BodyOffset and FJ in UpdateTrackDir;
	/// StartOneTrackDrift aims it at dir × OneTrackAngle and InitOneTrackDriftDir returns it to 0.
	/// </summary>
	private cInter		OneTrackDir = new cInter();
	/// <summary>
	/// Wheel bank set by StartOneDrift and ClashOneWheel; GetWheelBank multiplies it by
	/// OnwWheelPer.
	/// </summary>
	private cInter		OneWheelAngle = new cInter();			//一本掲げ個別車輪角度
	/// <summary>
	/// Two looping entries built in TrainOrgCreateComp, one running 1 to 1.1 and one 1.1 to 1, each
	/// with time 2, so the bank returned by GetWheelBank wobbles by up to 10 percent.
	/// </summary>
	private cListInter	OnwWheelPer = new cListInter();			//一本掲げ個別車輪係数
	/// <summary>
	/// Set in TrainOrgCreateComp to 44 on a narrow track and 58 otherwise.
	/// </summary>
	public float		OneTrackAngle;							//一本掲げ角度

	public Transform	RevT;
	/// <summary>
	/// Flipper yaw written to RevT and the track board by UpdateRevRot; after each turn UpdateProc
	/// snaps it back to 0 or 180.
	/// </summary>
	private cInter		RevAngle = new cInter();				//フリッパー回転角
	/// <summary>
	/// The code here only ever assigns 0 or 1: 0 after a turn ending at 0 or ±360, 1 after one
	/// ending at ±180; RevDeki and the tail code branch on 0 versus anything else.
	/// </summary>
	public int			Rev;//1:前面 -1:後面
	/// <summary>
	/// Sign of the current turn (+1 right, -1 left), used to scale the start and end angles in
	/// RevDeki.
	/// </summary>
	private int			RevLR;

	//テール
	private cInter FrontTailRed = new cInter();
	private cInter BackTailRed = new cInter();
	/// <summary>
	/// Countdown, half the turn time, after which UpdateProc calls ChkTail to swap which tail trail
	/// emits.
	/// </summary>
	public float ReVTime;
	[Button("R_Rev", "右回転")]
	public int _r_rev;
	/// <summary>
	/// Inspector buttons turning the flipper right or left over 0.5 s.
	/// </summary>
	void R_Rev( ) { RevDeki( +1, 0.5f ); }
	[Button( "L_Rev", "左回転" )]
	public int _l_rev;
	void L_Rev( ) { RevDeki( -1, 0.5f ); }

	public FlashObject FrontTail;
	public FlashObject BackTail;

	/// <summary>
	/// Filled by GetGN with every GNMesh under this body, inactive ones included; UseTransam shows
	/// them and AddTransamMesh copies them.
	/// </summary>
	public List<GNMesh>	GNMeshList = new List<GNMesh>();
	public Transform	GNDriveOffset;
	/// <summary>
	/// Local position of GNDriveOffset captured in TrainOrgCreateComp before anything moves it; its
	/// z is the start of the OffsetZ slide.
	/// </summary>
	private Vector3		BasePos;
	/// <summary>
	/// Local z of GNDriveOffset; Deki_GN_Move slides it from BasePos.z to 0 and UpdateRot applies
	/// it.
	/// </summary>
	private cInter		OffsetZ = new cInter();

	public MeshRenderer	GNDrive;
	public Material[]	GNMat;
	public MeshRenderer GNLight;
	public Material		GNLightMat;
	/// <summary>
	/// Brightness of the GN drive: green emission on GNMat and 1.1 times this as alpha on
	/// GNLightMat.
	/// </summary>
	public cInter		GNPow = new cInter();
	public ParticleSystem GNParticle;

	public Transform Huta;
	private cInter HutaRotX = new cInter();
	private Vector3 HutaRot;
	public List<Transform> FinList = new List<Transform>();
	public cInter FinAngle = new cInter();
	
	public Transform Panta0;
	public Transform Panta1;
	public Transform Panta2;
	public Transform PantaSub0;
	public Transform PantaSub1;
	public Transform PantaPos;

	[Button( "UpdatePanta" , "パンタ更新" )]
	public int _panta_sub;

	[Button( "GetGN" , "[GN]取得" )]
	public int get_gn;

	/// <summary>
	/// Turbine loop position saved by OnDisable; -1 means none saved yet, so OnEnable does nothing
	/// until the first disable.
	/// </summary>
	float play_time = -1f;

	//TarbinAudio
	public GameObject GNFlashObject;
	public FlashObject GNFlash;
	public BGMPlayer TarbinAudio;
	//Tamiya
	public MeshRenderer TamiyaBox;
	public Material TamiyaRed;
	public Material TamiyaBlue;
	public Transform StarRed;
	public Transform StarBlue;
	public cInter TamiyaLightPow = new cInter();
	public cInter StarLightPow = new cInter();
	public cInter StarCirclePow = new cInter();
	public cInter StarCircleRotSpeed = new cInter();//星回転速度
	public float StarCircleRotSpeedf = 10f;
	public MeshRenderer[] StarMesh;
	public Material[] StarMat;
	public MeshRenderer[] StarCircleMesh;
	public Material[] StarCircleMat;
	public GameObject DekiFont;
	[Button( "_OpenFin" , "Fin開き" )]
	public int _openfin;
	/// <summary>
	/// Resets the fins to 0 and applies that before opening, so the preview always plays from
	/// closed.
	/// </summary>
	void _OpenFin( )
	{
		FinAngle.Set( 0 );
		UpdateFinAngle( );
		Deki_FrontOpen( 0.5f );
		UpdateFinAngle( );
	}
	[Button( "_OpenHuta" , "フタ開き" )]
	public int _openhuta;
	/// <summary>
	/// Snaps the hatch shut and writes it out before Deki_BackOpen animates it open again.
	/// </summary>
	void _OpenHuta( )
	{
		HutaRotX.Set( 0 );
		UpdateRot( );
		Deki_BackOpen( 0.5f );
	}
	[Button( "_GNMove" , "GNドライブ" )]
	public int _gndrive;
	void _GNMove( ) { Deki_GN_Move( 1 ); }
	[Button( "_StarStart" , "星回転" )]
	public int _startstar;
	/// <summary>
	/// Zeroes all four star and Tamiya values so Deki_TamiyaStart plays its full fade-in.
	/// </summary>
	void _StarStart( )
	{
		StarCircleRotSpeed.Set( 0 );
		TamiyaLightPow.Set( 0 );
		StarLightPow.Set( 0 );
		StarCirclePow.Set( 0 );
		Deki_TamiyaStart( 1 );
	}
	[Button( "_GNStart" , "GN輝き" )]
	public int _gnstart;
	/// <summary>
	/// Zeroes GNPow and stops the particles so Deki_GN_Start replays from dark.
	/// </summary>
	void _GNStart( )
	{
		GNPow.Set( 0 );
		GNParticle.Stop( );
		Deki_GN_Start( 1 );
	}
	//TransAm
	public TransamMesh TransamPrefab;
	public List<TransamMesh> TransamList = new List<TransamMesh>();
	[Button( "UseTransam" , "トランザム" )]
	public int _usetransam;
	/// <summary>
	/// Only ever set, to true, in Deki_GN_Start; until then UpdateProc skips the gauge timers and
	/// IsFirstGN can report true.
	/// </summary>
	private bool _IsGN;
	/// <summary>
	/// True while the GN gauge is draining; cleared by ToChage when GNDriveTime reaches 0.
	/// </summary>
	public bool UseGNDrive;
	/// <summary>
	/// True while the GN gauge refills; EndChage clears it once GNDriveTime reaches GNDriveTimeMax.
	/// </summary>
	public bool GNDriveChage;
	/// <summary>
	/// Drains 1 per second while UseGNDrive is on and refills 3 per second while charging, so at
	/// the default 180 it lasts 180 s and refills in 60 s.
	/// </summary>
	public float GNDriveTime = 180;
	public float GNDriveTimeMax = 180;
	public float GNPer = 1f;

	/// <summary>
	/// True while the Transam gauge refills at 0.4 per second, so the default 30 takes 75 s; it
	/// drains 1 per second while IsTransam is on.
	/// </summary>
	public bool TransamChage;
	public float TransamTime = 30;
	public float TransamTimeMax = 30;
	public float TransamPer = 1f;
	
	/// <summary>
	/// Delay set to 1.1 s when Transam ends, after which UpdateProc tells the scene manager to drop
	/// the Transam effect.
	/// </summary>
	private float TransamEndChkTime;

	/// <summary>
	/// Set on the first UseTransam and never cleared here; it chooses the effect camera's starting
	/// alpha and gates TransamPer updates.
	/// </summary>
	public bool _IsUseTransam;
	/// <summary>
	/// True while Transam runs; AddTransamMesh spawns afterimages only while it holds.
	/// </summary>
	public bool IsTransam;
	/// <summary>
	/// Seconds between afterimage batches; MeshLifeTime is the lifetime passed to each
	/// TransamMesh.Init.
	/// </summary>
	public float AddMeshTime = 0.1f;
	public float MeshLifeTime = 0.3f;
	public float TransamMeshTime;
	//PantaUSB
	public List<DekiMeter> MeterList = new List<DekiMeter>();
	/// <summary>
	/// Flips sign on each InqMeterAngle call, so the speed needle alternates by ±2 every frame.
	/// </summary>
	private float meterangle = -2f;

	/// <summary>
	/// Reused colour whose red channel UpdateTailRed rewrites; green and blue stay 0 from
	/// Color.red.
	/// </summary>
	private Color tail_red = Color.red;
	/// <summary>
	/// White colour whose alpha carries StarCirclePow into the star ring materials.
	/// </summary>
	private Color _col = Color.white;

	//Remove
	private bool IsRemove;


	/// <summary>
	/// Set when OffsetZ or HutaRotX moved this frame, so LateUpdateProc calls UpdateRot once for
	/// both.
	/// </summary>
	bool is_update;
	/// <summary>
	/// While true, UpdateTailLight does nothing, so flipper turns cannot relight tails hidden by
	/// BlindAtk.
	/// </summary>
	bool is_blind;

	//==================================================================================================
	//フリッパー
	//リバッパ
	//==================================================================================================
	public void RevDeki( int lr, float t )
	{
		if( !RevAngle.IsStop( ) ) { return; }
		RevLR = lr;
		// The tail swap fades over the first half of the turn and ChkTail fires at the halfway
		// point.
		ReVTime = t * 0.5f;
		// Called while Rev still holds the old side, so UpdateTailLight sets the lights for the
		// side the train ends up on.
		UpdateTailLight( ReVTime );
		if( Rev == 0 )
		{
			RevAngle.Set( cInter.eInter.eSub , 0f , 180f * RevLR , t );
		}
		else
		{
			RevAngle.Set( cInter.eInter.eSub , 180f * RevLR , 360f * RevLR , t );
		}
	}

	//フリッパー回転系更新
	void UpdateRevRot( )
	{
		// The track's board is turned with the same angle so it stays lined up with the flipper.
		SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalRotY( RevT , RevAngle );
		//軌道看板も回転
		if( mBody.pTrack( 0 ) != null && mBody.pTrack( 0 ).mTrackMdlData != null )
		{
			mBody.pTrack( 0 ).mTrackMdlData.SetTrackRot( RevAngle );
		}
	}
	//テールライト
	void ChkTail( )
	{
		// Only the trail for the side now in use keeps emitting.
		TailLight[0].emitting = Rev == 1;
		TailLight[1].emitting = Rev == 0;
	}

	/// <summary>
	/// Sets the lower arm and recomputes the dependent arms, so callers never leave the linkage
	/// half updated.
	/// </summary>
	void SetPantaAngle( float angle_x )
	{
		//パンタ
		SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalRot( Panta0 , angle_x , 0 , 0 );
		UpdatePanta( );
	}

	void UpdatePanta( )
	{
		//パンタ
		SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalRot( Panta1 , -Panta0.localRotation.eulerAngles.x * 1.5f , 0 , 0 );
		SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalRot( Panta2 , -(
			Panta1.localRotation.eulerAngles.x + Panta0.localRotation.eulerAngles.x) , 0 , 0 );
		// The two sub links face each other so the joint between them follows both arm ends.
		PantaSub0.LookAt( PantaSub1 );
		PantaSub1.LookAt( PantaSub0 );
	}

	/// <summary>
	/// Inspector helper that rebuilds GNMeshList. Each mesh is moved to the EffectCam layer and
	/// hidden, and any mesh without a MeshFilter in Fil gets its own component filled in.
	/// </summary>
	public void GetGN( )
	{
		int layer = LayerMask.NameToLayer( "EffectCam" );

		GNMeshList.Clear( );
		GNMeshList.AddRange( transform.GetComponentsInChildren<GNMesh>( true ) );
		if( GNMeshList != null )
		{
			for( int i = 0; i < GNMeshList.Count; i++ )
			{
				if( GNMeshList[i].Fil == null )
				{
					GNMeshList[i].Fil = GNMeshList[i].gameObject.GetComponent<MeshFilter>( );
				}
				GNMeshList[i].gameObject.layer = layer;
				GNMeshList[i].gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Writes FinAngle to every assigned fin and skips empty slots.
	/// </summary>
	void UpdateFinAngle( )
	{
		for( int i = 0; i < FinList.Count; i++ )
		{
			if( FinList[i] != null )
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalRotX( FinList[i] , FinAngle , 0f , false );
			}
		}
	}
	//==================================================================================================
	//各種系初期化
	//==================================================================================================
	//この車輌読込時の初期化
	public override void InitTrainBodyData( TrainOrg p )
	{
		base.InitTrainBodyData( p );

		//Tarbin
		AudioSource source = SingletonMonoBehaviour<cGameMgr>.Instance.AddVirtualSound(TarbinAudio.Loop_Player);
		if( source != null ) { TarbinAudio.sub_player = source; }
		//deki
		Init();
	}

	/// <summary>
	/// Shifts the body, both joints and the pantograph tree along local z by their offsets, only
	/// when BodyOffset is assigned; the offsets are added, so each call moves them again.
	/// </summary>
	void Init()
	{
		//なんか補正
		if(BodyOffset!=null)
		{
			BodyOffset.localPosition += new Vector3(0,0,fBodyOffset);
			mBody.FJ.transform.localPosition += new Vector3(0,0,FJOffset);
			mBody.BJ.transform.localPosition += new Vector3(0,0,BJOffset);

			mBody.PantaTree.transform.localPosition += new Vector3(0,0,PantaOffset);
		}
	}
	//各マテリアル取得とかはここで
	public override void TrainOrgCreateComp( )
	{
		base.TrainOrgCreateComp( );
		int no = mBody.m_OrgNo;

		// Only the body with m_OrgNo 0 sets these light colours; LightEmission is then read back
		// from all OutLightMat entries, so it holds whatever emission each material has at this
		// point.
		if(no==0)
		{
			OutLightMat[0].SetColor( Define.Shader_EmissionColor , new Color( 0.1f , 0.1f , 0.1f ) );
			OutLightMat[1].SetColor( Define.Shader_Color , Color.white );
			OutLightMat[1].SetColor( Define.Shader_EmissionColor , Color.white * 2f );
			OutLightMat[2].SetColor( Define.Shader_Color , new Color( 0.2f , 0 , 0 ) );
			OutLightMat[2].SetColor( Define.Shader_EmissionColor , new Color( 0 , 0 , 0 ) );
			OutLightMat[3].SetColor( Define.Shader_Color , new Color( 0.2f , 0 , 0 ) );
			OutLightMat[3].SetColor( Define.Shader_EmissionColor , new Color( 0 , 0 , 0 ) );
		}

		for( int i = 0; i < OutLightMat.Length; i++ )
		{
			LightEmission[i] = OutLightMat[i].GetColor( Define.Shader_EmissionColor );
		}

		//一本掲げ初期化
		OneTrackDirT = mBody.m_Track[0].OneTrackRot;
		if( mBody.DriftTrack != null )
		{
			DriftTrackDirT = mBody.DriftTrack.OneTrackRot;
		}

		//GN手前
		BasePos = GNDriveOffset.localPosition;
		GNDriveOffset.gameObject.SetActive( false );
		OffsetZ.Set( BasePos.z );

		//特殊初期化
		HutaRotX.Set( 0 );
		UpdateRot( );
		FinAngle.Set( 0 );
		UpdateFinAngle( );
		// Tilt used by StartOneTrackDrift: 44° on narrow track, 58° otherwise.
		if( SingletonMonoBehaviour<cGameMgr>.Instance.IsNarrowTrack( ) )
		{
			OneTrackAngle = 44;
		}
		else
		{
			OneTrackAngle = 58;
		}
		OneWheelAngle.Set( 0 );
		OnwWheelPer.Create( 2 );
		OnwWheelPer.Set( 0 , cInter.eInter.eAddSub , 1f , 1.1f , 2f );
		OnwWheelPer.Set( 1 , cInter.eInter.eAddSub , 1.1f , 1f , 2f );
		OnwWheelPer.SetLoop( true );
		SetPantaAngle( 0 );

		GNFlashObject.SetActive( false );

		// The Transam pool and the PantaPos alignment are set up only when neither the opening nor
		// the menu scene manager is present.
		if( SingletonMonoBehaviour<cGameMgr>.Instance.mOpening == null && SingletonMonoBehaviour<cGameMgr>.Instance.mMenuSceneMgr == null )
		{
			//トランザム初期化
			CreateTransamList( );

			if(mBody!=null
				&&mBody.m_Panta!=null
				&&mBody.m_Panta.PantaPos!=null
				&&mBody.m_Panta.PantaPos.Length>0)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform( PantaPos , mBody.m_Panta.PantaPos[0].transform );
			}
		}

		//テールライトオン
		for( int i = 0; i < TailLightTree.Length; i++ )
		{
			TailLightTree[i].gameObject.SetActive( true );
		}
		FrontTail.HideLight( 0f , mBody.mParentOrg.TrainNo == 0 );
		BackTail.ShowLight( 0f , mBody.mParentOrg.TrainNo == 0 );
		FrontTailRed.Set( cInter.eInter.eSub , 0 , 0 );
		BackTailRed.Set( cInter.eInter.eSub , 1 , 0 );
		UpdateTailRed( );
		TailLight[0].emitting = true;
		TailLight[1].emitting = false;
	}
	//==================================================================================================
	//GN計算系
	//==================================================================================================
	//トランザム開始
	public override void UseTransam( float t )
	{
		if( IsTransam || !UseGNDrive || TransamChage || GNDriveChage ) { return; }

		SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.CreateEffectCamera( );
		SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.UseTransam( true , mBody.mParentOrg.TrainNo );
		// The effect camera alpha is first reset to 0, then raised to 1; the first use starts from
		// 2, later uses start from the camera's current Transam alpha.
		SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectCamAlpha( 0f , 0f , cInter.eInter.eAdd , mBody.mParentOrg.TrainNo );
		if( _IsUseTransam )
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectCamAlpha(
				SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.GetTransamAlpha( mBody.mParentOrg.TrainNo ) , 1f , cInter.eInter.eAdd , mBody.mParentOrg.TrainNo );
		}
		else
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectCamAlpha( 2f , 1f , cInter.eInter.eAdd , mBody.mParentOrg.TrainNo );
		}
		_IsUseTransam = true;
		IsTransam = true;
		// Shows the body's GN meshes and those of track 0 so they render on the EffectCam layer
		// during Transam.
		for( int i = 0; i < GNMeshList.Count; i++ )
		{
			GNMeshList[i].gameObject.SetActive( true );
		}
		for( int i = 0; i < mBody.m_Track[0].mTrackMdlData.GNMeshList.Count; i++ )
		{
			mBody.m_Track[0].mTrackMdlData.GNMeshList[i].gameObject.SetActive( true );
		}
		mBody.mParentOrg.mBtlTrain.MaroonStarPow.Set( cInter.eInter.eAddSub , 1.2f , 1f );
		//0:プレイヤー
		if( mBody != null && mBody.mParentOrg.TrainNo >= SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt )
		{
			return;
		}
		if( SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ) != null )
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ).mDekiUI.UseTransam( );
		}
	}

	//GN中判スタート
	public override bool IsUseGN( )
	{
		return _IsGN;
	}

	//GN中スタート
	public override bool IsGNDriveNow( )
	{
		return UseGNDrive;
	}

	/// <summary>
	/// True only when the GN gauge is full and Deki_GN_Start has never run.
	/// </summary>
	public override bool IsFirstGN( )
	{
		if( GNDriveTime < GNDriveTimeMax ) { return false; }
		return !IsUseGN( );
	}

	/// <summary>
	/// True when the Transam gauge is full, the GN drive is running and Transam has never been
	/// used.
	/// </summary>
	public override bool IsFirstTransam( )
	{
		if( TransamTime < TransamTimeMax ) { return false; }
		if( !IsGNDriveNow( ) ) { return false; }
		return !IsUseTransam( );
	}

	/// <summary>
	/// True when the GN gauge is full and the drive is not already running.
	/// </summary>
	public override bool IsGNOK( )
	{
		if( GNDriveTime < GNDriveTimeMax ) { return false; }
		if( IsGNDriveNow( ) ) { return false; }
		return true;
	}

	/// <summary>
	/// True when the Transam gauge is full, Transam is not running and the GN drive is on.
	/// </summary>
	public override bool IsTransamOK( )
	{
		if( TransamTime < TransamTimeMax ) { return false; }
		if( IsUseTransamNow( ) ) { return false; }
		if( !IsGNDriveNow( ) ) { return false; }
		return true;
	}

	//GN用target用
	public override void UseGN()
	{
		Deki_GN_Start( 1f );
	}

	//Transam用target用
	public override void UseTransam( )
	{
		UseTransam( 1f );
	}

	/// <summary>
	/// Advances both gauges for human trains only. Example: charging at GNDriveTime 179.9 with t
	/// 0.1 gives 180.2, and EndChage clamps it to 180. Draining past 0 calls ToChage. GNPer and
	/// TransamPer are the fill ratios, so 90 of 180 gives 0.5.
	/// </summary>
	void UpdateTransamTime(float t)
	{
		//0:プレイヤー
		if( mBody != null && mBody.mParentOrg.TrainNo >= SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt )
		{
			return;
		}
		if(GNDriveChage)
		{
			if( GNDriveTime < GNDriveTimeMax )
			{
				GNDriveTime += t*3;
				if( GNDriveTime >= GNDriveTimeMax )
				{
					EndChage( );
				}
			}
		}
		else if(UseGNDrive)
		{
			GNDriveTime -= t;
			if( GNDriveTime <= 0 )
			{
				ToChage( );
			}
		}
		if(TransamChage)
		{
			TransamTime += t*0.4f;
			if( TransamTime>=TransamTimeMax )
			{
				EndTransamChage( );
			}
		}
		else if(IsTransam)
		{
			TransamTime -= t;
			if( TransamTime <= 0 )
			{
				TransamTime = 0;
				ToTransamCharge( );
			}
		}

		if(_IsGN)
		{
			GNPer = GNDriveTime/GNDriveTimeMax;
		}

		if(_IsUseTransam)
		{
			TransamPer = TransamTime/TransamTimeMax;
		}
	}

	//GN充電完了
	void EndChage( )
	{
		GNDriveChage = false;
		GNDriveTime = GNDriveTimeMax;
		//0:プレイヤー
		if( mBody != null && mBody.mParentOrg.TrainNo >= SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt )
		{
			return;
		}
		if( SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ) != null )
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ).mDekiUI.Setup( true );

			if( !TransamChage && TransamTime >= TransamTimeMax )
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ).mDekiUI.Setup( false );
			}
		}
	}

	//GN放電開始
	void ToChage( )
	{
		//もし放電中ならトランザム充電開始
		if( IsTransam ) { ToTransamCharge( ); }
		// With ScCam on outside battle mode it returns before changing any state, so the gauge
		// stays at or below 0 and this runs again on each later frame.
		if( SingletonMonoBehaviour<cGameMgr>.Instance.IsScCam( ) && !SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode( ) ) { return; }

		//Hosyu
		mBody.mParentOrg.mBtlTrain.MaroonStarPow.Set( cInter.eInter.eAddSub , 1f , 1f );

		UseGNDrive = false;
		GNDriveTime = 0;
		GNDriveChage = true;
		//0:プレイヤー
		if( mBody != null && mBody.mParentOrg.TrainNo >= SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt )
		{
			return;
		}
		if( SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ) != null )
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ).mDekiUI.GNEnd( );
		}

		// Picks a script line by mode: in story mode by Is8200Btl, in battle by whether this is
		// train 0, and otherwise a default line. If that line is missing or already started, a
		// second line chosen the same way is played instead.
		ScriptLine sc = null;
		//ストーリー
		if( SingletonMonoBehaviour<cGameMgr>.Instance.IsStoryMode( ) )
		{
			if( SingletonMonoBehaviour<cGameMgr>.Instance.Is8200Btl( ) )
			{
				sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 37017 );
			}
			else
			{
				sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 37016 );
			}
		}
		else if( SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode( ) )
		{
			if( mBody.mParentOrg.TrainNo == 0 )
			{
				sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 46066 );
			}
			else
			{
				sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 46067 );
			}
		}
		else
		{
			sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 37015 );
		}
		if( sc != null && !sc.IsStart )
		{
			sc.StartScript( );
		}
		//ストーリー
		else
		{
			if( SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode( ) )
			{
				if( mBody.mParentOrg.TrainNo == 0 )
				{
					sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 46074 );
				}
				else
				{
					sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 46075 );
				}
			}
			else
			{
				sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 37023 );
			}
			if( sc != null )
			{
				sc.StartScript( );
			}
		}
	}

	//トランザム充電完了
	void EndTransamChage( )
	{
		TransamTime = TransamTimeMax;
		TransamChage = false;
		//0:プレイヤー
		if( mBody != null && mBody.mParentOrg.TrainNo >= SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt )
		{
			return;
		}
		if( SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ) != null )
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ).mDekiUI.Setup( false );
		}
	}
	//トランザム放電開始
	void ToTransamCharge( )
	{
		if( (SingletonMonoBehaviour<cGameMgr>.Instance.IsScCam()&&!SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
			|| !IsTransam ) { return; }

		ScriptLine sc = null;
		//ストーリー
		if( SingletonMonoBehaviour<cGameMgr>.Instance.IsStoryMode( ) )
		{
			if( SingletonMonoBehaviour<cGameMgr>.Instance.Is8200Btl( ) )
			{
				sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 37012 );
			}
			else
			{
				sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 37011 );
			}
		}
		else if( SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode( ) )
		{

			if( mBody.mParentOrg.TrainNo == 0 )
			{
				sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 46064 );
			}
			else
			{
				sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 46065 );
			}
		}
		else
		{
			sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 37010 );
		}
		if( sc != null && !sc.IsStart )
		{
			sc.StartScript( );
		}
		//ストーリー
		else
		{
			if( SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode( ) )
			{
				if( mBody.mParentOrg.TrainNo == 0 )
				{
					sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 46072 );
				}
				else
				{
					sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 46073 );
				}
			}
			else
			{
				sc = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 37021 );
			}
			if( sc != null )
			{
				sc.StartScript( );
			}
		}
		//Hosyu
		if( UseGNDrive )
		{
			mBody.mParentOrg.mBtlTrain.MaroonStarPow.Set( cInter.eInter.eAddSub , 1.1f , 1f );
		}
		else
		{
			mBody.mParentOrg.mBtlTrain.MaroonStarPow.Set( cInter.eInter.eAddSub , 1f , 1f );
		}
		IsTransam = false;
		//これをやらないと0以下になることがあるみたいだから強制に抑止
		if( TransamTime <= 0 )
		{
			TransamTime = 0;
		}
		TransamChage = true;
		// UpdateProc counts this down and then turns off the scene's Transam effect, about 1.1 s
		// after the recharge begins.
		TransamEndChkTime = 1.1f;
		//0:プレイヤー
		if( mBody != null && mBody.mParentOrg.TrainNo >= SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt )
		{
			return;
		}
		if( SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ) != null )
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ).mDekiUI.TransamEnd( );
		}
	}
	//トランザム中判スタート
	public override bool IsUseTransam( )
	{
		return _IsUseTransam;
	}

	//トランザム中判スタート2
	public override bool IsUseTransamNow( )
	{
		return IsTransam;
	}
	//トランザム専用リストの作成
	void CreateTransamList( )
	{
		int layer = LayerMask.NameToLayer( "EffectCam" );
		TransamPrefab.gameObject.layer = layer;//レイヤー変更

		if( TransamList == null || TransamList.Count <= 0 )
		{
			for( int i = 0; i < 8; i++ ) { CreateTransamMesh( ); }
		}
	}
	/// <summary>
	/// Adds one inactive pooled afterimage made through the data manager.
	/// </summary>
	TransamMesh CreateTransamMesh( )
	{
		TransamMesh mesh = SingletonMonoBehaviour<cGameMgr>.Instance.mDataMgr.MgrInstantiate( TransamPrefab );
		mesh.gameObject.SetActive( false );
		TransamList.Add( mesh );
		return mesh;
	}
	//空いているのがあるかチェック
	TransamMesh SearchTransamMesh( )
	{
		for( int i = 0; i < TransamList.Count; i++ )
		{
			if( TransamList[i] != null && !TransamList[i].gameObject.activeInHierarchy )
			{
				return TransamList[i];
			}
		}
		return CreateTransamMesh( );
	}
	//トランザム用メッシュを追加していく
	void AddTransamMesh( )
	{
		for( int i = 0; i < GNMeshList.Count; i++ )
		{
			TransamMesh mesh = SearchTransamMesh( );
			if( mesh != null )
			{
				mesh.Init( MeshLifeTime , GNMeshList[i] );
			}
		}
		for( int i = 0; i < mBody.m_Track[0].mTrackMdlData.GNMeshList.Count; i++ )
		{
			TransamMesh mesh = SearchTransamMesh( );
			if( mesh != null )
			{
				mesh.Init( MeshLifeTime , mBody.m_Track[0].mTrackMdlData.GNMeshList[i] );
			}
		}
	}

	//==================================================================================================
	//共通演算系など
	//==================================================================================================

	//削除される時の呼び出し関数
	public override void Remove( )
	{
		base.Remove( );

		for( int i = 0; i < TransamList.Count; i++ )
		{
			if( TransamList[i] != null )
			{
				TransamList[i].Remove( );
				GameObject.DestroyImmediate( TransamList[i].gameObject );
				TransamList[i] = null;
			}
		}
		TransamList.Clear( );
		for( int i = 0; i < MeterList.Count; i++ )
		{
			MeterList[i].Remove( );
		}
		IsRemove = true;
		StopCoroutine( DekiGNProc( ) );
	}

	/// <summary>
	/// Resumes the turbine loop where it was at disable plus a random 0 to 5 s, only once a time
	/// has been saved.
	/// </summary>
	void OnEnable( )
	{
		if( play_time > 0 && TarbinAudio != null )
		{
			TarbinAudio.SetTime( play_time + UnityEngine.Random.Range( 0f , 5f ) );
		}
	}
	void OnDisable( )
	{
		if( TarbinAudio != null && TarbinAudio.Loop_Player!=null)
		{
			play_time = TarbinAudio.Loop_Player.time;
		}
	}

	/// <summary>
	/// Takes the volume from the train UI's sound settings when present, otherwise from the master
	/// turbine volume.
	/// </summary>
	void TarbineSoundUpdate( )
	{
		if(SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(mBody.mParentOrg.TrainNo)!=null
			&&SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(mBody.mParentOrg.TrainNo).mTrainSound!=null)
		{
			TarbinAudio.OverRideVol(SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(mBody.mParentOrg.TrainNo).mTrainSound.TarbineSoundVol,true);
		}
		else
		{
			TarbinAudio.OverRideVol( SingletonMonoBehaviour<cGameMgr>.Instance.MasterTarbinVol , true );
		}
	}

	//毎フレーム更新
	//==================================================================================================
	//滑らかに動かす系
	//==================================================================================================
	public override void UpdateProc( float t )
	{
		base.UpdateProc( t );

		//一本掲げ車輪角
		OnwWheelPer.UpDate( t );
		if( !OneWheelAngle.IsStop( ) )
		{
			OneWheelAngle.UpDate( t );
		}
		//テールライト変更
		if( ReVTime > 0f )
		{
			ReVTime -= t;
			if( ReVTime <= 0f )
			{
				ChkTail( );
			}
		}
		//フリッパー
		if( !RevAngle.IsStop( ) )
		{
			RevAngle.UpDate( t );
			if( RevAngle.IsStop( ) )
			{
				if( RevAngle.GetLast() == 0 || RevAngle.GetLast() <= -360d || RevAngle.GetLast() >= 360f )
				{
					Rev = 0;
					RevAngle.Set( 0 );
				}
				else
				{
					Rev = 1;
					RevAngle.Set( 180 );
				}
			}
			UpdateRevRot( );
		}
		// Both reds are stepped together so UpdateTailRed always writes a matching pair.
		if( !FrontTailRed.IsStop( ) || !BackTailRed.IsStop( ) )
		{
			FrontTailRed.UpDate( t );
			BackTailRed.UpDate( t );
			UpdateTailRed( );
		}

		//サウンド
		if( TarbinAudio != null && TarbinAudio.gameObject.activeInHierarchy ) 
		{
			TarbineSoundUpdate( );
		}

		//GN用
		if( _IsGN )
		{
			UpdateTransamTime( t );
			if( mBody != null && mBody.mParentOrg.TrainNo < SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt && SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ) != null )
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ).mDekiUI.SetBar( GNPer , TransamPer );
			}
		}
		//トランザム終了補正
		if( TransamEndChkTime > 0 )
		{
			TransamEndChkTime -= t;
			if( TransamEndChkTime <= 0 )
			{
				if( SingletonMonoBehaviour<cGameMgr>.Instance.IsScCam( ) && !SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode( ) )
				{
					TransamEndChkTime = 0.01f;
					return;
				}
				SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.UseTransam( false , mBody.mParentOrg.TrainNo );
			}
		}
	}
	/// <summary>
	/// Applies the one yaw to every pivot that exists, so the track, drift track, body and front
	/// joint turn as one.
	/// </summary>
	void UpdateTrackDir( )
	{
		if( OneTrackDirT != null ) { SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalRotY( OneTrackDirT , OneTrackDir ); }
		if( DriftTrackDirT != null ) { SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalRotY( DriftTrackDirT , OneTrackDir ); }
		if( BodyOffset != null ) { SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalRotY( BodyOffset , OneTrackDir ); }
		if(mBody!=null&&mBody.FJ!=null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalRotY(mBody.FJ.transform,OneTrackDir);
		}
	}

	float InqMeterAngle()
	{
		meterangle = -meterangle;
		return meterangle;
	}

	//滑らかに動かす系2
	//この関数はfixにしますた。
	//スキップするかもだからTimeスケールを使うなy
	public override void LateUpdateProc( float t )
	{
		is_update = false;

		//この下に以下の更新する系の処理を書く
		base.LateUpdateProc( t );
		//フリッパー回転
		if( !OneTrackDir.IsStop( ) )
		{
			OneTrackDir.UpDate( t );
			UpdateTrackDir( );
		}

		//GNフレーム移動
		if( !OffsetZ.IsStop( ) )
		{
			OffsetZ.UpDate( t );
			is_update = true;
		}
		//フタ
		if( !HutaRotX.IsStop( ) )
		{
			HutaRotX.UpDate( t );
			is_update = true;
		}
		//フィン

		if( !FinAngle.IsStop( ) )
		{
			FinAngle.UpDate( t );
			UpdateFinAngle( );
		}
		// GNDriveOffset and Huta are written together in UpdateRot, so one call covers either
		// change.
		if( is_update ) { UpdateRot( ); }
		//星回転
		if( !StarCircleRotSpeed.IsStop( ) )
		{
			StarCircleRotSpeed.UpDate( t );
		}
		//タミヤ
		if( !TamiyaLightPow.IsStop( ) )
		{
			TamiyaLightPow.UpDate( t );
			UpdateTamiyaColor( );
		}
		//GN
		if( !GNPow.IsStop( ) )
		{
			GNPow.UpDate( t );
			UpdateGNColor( );
		}
		//星
		if( !StarLightPow.IsStop( ) || !StarCirclePow.IsStop( ) )
		{
			StarLightPow.UpDate( t );
			StarCirclePow.UpDate( t );
			UpdateStarLight( );
		}


		//USBメータ
		//0:プレイヤー
		if( mBody != null && mBody.mParentOrg.TrainNo < SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt
			&& SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ) != null )
		{
			//速度計
			MeterList[0].SetMeter( SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ).km * 0.85f + InqMeterAngle() );
			//GNメータ
			MeterList[1].SetMeter( SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ).mDekiUI.GN.GuagePer * 220f );
			//トランザムメータ
			MeterList[2].SetMeter( SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ).mDekiUI.Transam.GuagePer * 220f );
		}
		// Every meter eases toward its target, including on AI trains whose targets were not set
		// this frame.
		for( int i = 0; i < MeterList.Count; i++ )
		{
			MeterList[i].UpdateMeter( t );
		}

		//トランザム用細かいメッシュ
		if( IsTransam )
		{
			TransamMeshTime -= t;
			if( TransamMeshTime <= 0 )
			{
				AddTransamMesh( );
				TransamMeshTime += AddMeshTime;
			}
		}
		for( int i = 0; i < TransamList.Count; i++ )
		{
			if( TransamList[i] != null && TransamList[i].gameObject.activeInHierarchy )
			{
				TransamList[i].UpdateTransam( t );
			}
		}
	}
	//滑らかに動かす系2
	//この関数はfixにしますた。
	//スキップするかもだからTimeスケールを使うなy
	public override void LateUpdateProc_Sync( float t )
	{
		base.LateUpdateProc_Sync( t );
		//星回転
		if( StarCircleRotSpeed.Get( ) != 0 )
		{
			UpdateTamiyaRot( );
		}
	}
	/// <summary>
	/// Applies OffsetZ to the GN assembly and HutaRotX to the hatch.
	/// </summary>
	void UpdateRot( )
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalPosZ( GNDriveOffset , OffsetZ.Get( ) );
		SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalRotX( Huta , HutaRotX , 0f , true );
	}

	/// <summary>
	/// Tilt = front jump fraction × 20 × FrontJumpHightPer, applied to the wheel centre and the
	/// pantograph; 0.5 and 1 give 10°.
	/// </summary>
	public override void UpdateJump( )
	{
		if( mBody.pTrack( 0 ) != null && mBody.pTrack( 0 ).mTrackMdlData != null )
		{
			mBody.pTrack( 0 ).mTrackMdlData.SetWheelCenterAngle( mBody.GetFrontJumpPer( ) * 20 * mBody.FrontJumpHightPer  );
			SetPantaAngle( mBody.GetFrontJumpPer( ) * 20 * mBody.FrontJumpHightPer );
		}
	}
	/// <summary>
	/// Up/down value × -40 sets the wheel angle, so 0.5 gives -20°.
	/// </summary>
	public override void UpdateUpDown( )
	{
		if( mBody.pTrack( 0 ) != null && mBody.pTrack( 0 ).mTrackMdlData != null )
		{
			mBody.pTrack( 0 ).mTrackMdlData.SetWheelAngle( mBody.GetUpDown( ) * -(40) );
		}
	}

	/// <summary>
	/// 人型からのブラインドアタックの指示の受け口　
	/// 通常前面行で表示してるとこかは一瞬で行う。
	/// </summary>
	public override void BlindAtk( bool flg )
	{
		is_blind = flg;
		//共通処理
		base.BlindAtk( flg ); //create info　で呼び出しするもの等
		SetShowFlontLight( !flg );

		//基本は今のAテールを付ける用（リバッパ中不可）
		if( is_blind )
		{
			FrontTail.HideLight( 0.5f , mBody.mParentOrg.TrainNo == 0 );
			BackTail.HideLight( 0.5f , mBody.mParentOrg.TrainNo == 0 );
			FrontTailRed.Set( cInter.eInter.eSub , 0 , 0.5f );
			BackTailRed.Set( cInter.eInter.eSub , 0 , 0.5f );
			for( int i = 0; i < TailLightTree.Length; i++ )
			{
				TailLightTree[i].gameObject.SetActive( false );
			}
			return;
		}
		for( int i = 0; i < TailLightTree.Length; i++ )
		{
			TailLightTree[i].gameObject.SetActive( true );
		}
		if( RevAngle.IsStop( ) )
		{
			if( Rev == 0 )
			{
				FrontTail.HideLight( 0.5f , mBody.mParentOrg.TrainNo == 0 );
				BackTail.ShowLight( 0.5f , mBody.mParentOrg.TrainNo == 0 );
				FrontTailRed.Set( cInter.eInter.eSub , 0 , 0.5f );
				BackTailRed.Set( cInter.eInter.eSub , 1 , 0.5f );
			}
			else
			{
				FrontTail.ShowLight( 0.5f , mBody.mParentOrg.TrainNo == 0 );
				BackTail.HideLight( 0.5f , mBody.mParentOrg.TrainNo == 0 );
				FrontTailRed.Set( cInter.eInter.eSub , 1 , 0.5f );
				BackTailRed.Set( cInter.eInter.eSub , 0 , 0.5f );
			}
		}
		else
		{
			UpdateTailLight( 0.5f );
		}

	}
	/// <summary>
	/// Shows the side the current turn ends on, over t: Rev 0 lights the front, otherwise the back;
	/// does nothing while blind.
	/// </summary>
	void UpdateTailLight( float t )
	{
		if( is_blind ) { return; }
		for( int i = 0; i < TailLightTree.Length; i++ )
		{
			TailLightTree[i].gameObject.SetActive( true );
		}
		if( Rev == 0 )
		{
			FrontTail.ShowLight( t , mBody.mParentOrg.TrainNo == 0 );
			BackTail.HideLight( t , mBody.mParentOrg.TrainNo == 0 );
			FrontTailRed.Set( cInter.eInter.eSub , 1 , t );
			BackTailRed.Set( cInter.eInter.eSub , 0 , t );
		}
		else
		{
			FrontTail.HideLight( t , mBody.mParentOrg.TrainNo == 0 );
			BackTail.ShowLight( t , mBody.mParentOrg.TrainNo == 0 );
			FrontTailRed.Set( cInter.eInter.eSub , 0 , t );
			BackTailRed.Set( cInter.eInter.eSub , 1 , t );
		}
	}
	/// <summary>
	/// OutLightMat needs at least six entries. Emission red equals the fade value and base colour
	/// red is 0.2 higher, so an unlit tail keeps the 0.2 red used at setup and a lit one gets 1
	/// emission and 1.2 colour.
	/// </summary>
	void UpdateTailRed( )
	{
		tail_red.r = FrontTailRed.Get( );
		OutLightMat[2].SetColor( Define.Shader_EmissionColor , tail_red );
		OutLightMat[3].SetColor( Define.Shader_EmissionColor , tail_red );
		tail_red.r += 0.2f;
		OutLightMat[2].SetColor( Define.Shader_Color , tail_red );
		OutLightMat[3].SetColor( Define.Shader_Color , tail_red );
		tail_red.r = BackTailRed.Get( );
		OutLightMat[4].SetColor( Define.Shader_EmissionColor , tail_red );
		OutLightMat[5].SetColor( Define.Shader_EmissionColor , tail_red );
		tail_red.r += 0.2f;
		OutLightMat[4].SetColor( Define.Shader_Color , tail_red );
		OutLightMat[5].SetColor( Define.Shader_Color , tail_red );
	}
	//消灯
	//==================================================================================================
	//消灯
	//==================================================================================================
	public override void SetInLight( float p , float t )
	{
		base.SetInLight( p , t );
	}
	//点灯
	public override void SetLight( float p , float t )
	{
		base.SetLight( p , t );

		if( p > 0 )
		{
			//フロント付け直し
			SetShowFlontLight( true );
		}
	}

	//一本掲げドリフト中判
	public override void StartOneDrift( int dir )
	{
		base.StartOneDrift( dir );
		if( dir == 0 ) { OneWheelAngle.Set( cInter.eInter.eAdd , 0 , mBody.mOrgInfo.pNotch_Info.Jump / 2 ); }
		else { OneWheelAngle.Set( cInter.eInter.eSub , 30 * -dir , mBody.mOrgInfo.pNotch_Info.Jump / 2 ); }
	}
	//衝突時の車輪噛み
	public override void ClashOneWheel( )
	{
		OneWheelAngle.Set( cInter.eInter.eAdd , 0 , mBody.mOrgInfo.pNotch_Info.Jump / 2 );
	}

	//==================================================================================================
	//私的な補助系
	//==================================================================================================
	//一本足対応
	/// <summary>
	/// 一本掲げにしないときの角度制御
	/// </summary>
	/// <param name="t"></param>
	public override void InitOneTrackDriftDir( float t = 0 )
	{
		base.InitOneTrackDriftDir( 0 );
		OneTrackDir.Set( cInter.eInter.eSub , 0 , t );
		UpdateTrackDir( );
		if( mBody != null )
		{
			mBody.SetBtlFlg( TrainBody.eTrailBtlFlg.eTBF_1TRACK_DRIFT_L
				, TrainBody.eTrailBtlFlg.eTBF_1TRACK_DRIFT_R , false );
		}
	}
	//ドライブ用
	public override void StartOneTrackDrift( int dir , float t )
	{
		base.StartOneTrackDrift( dir , t );
		OneTrackDir.Set( cInter.eInter.eSub , dir * OneTrackAngle , mTrainOrg.mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame * 0.8f );
	}

	/// <summary>
	/// Example: bank -30 with wobble 1.05 returns -31.5.
	/// </summary>
	public override float GetWheelBank( )
	{
		return OneWheelAngle.Get() * OnwWheelPer.Get();
	}
	//==================================================================================================
	//目玉系（オーバーライド推奨）
	//==================================================================================================
	#region フレーム属性系
	public override void ChangeColor( int body_color )
	{
		base.ChangeColor( body_color );
		//blueとredの取得
		TamiyaBlue = TamiyaBox.materials[0];
		TamiyaRed = TamiyaBox.materials[1];
		TamiyaLightPow.Set( 0 );
		UpdateTamiyaColor( );
		//GNLight
		GNMat = GNDrive.materials;
		GNLightMat = GNLight.material;
		GNPow.Set( 0 );
		UpdateGNColor( );
		// The star arrays are only allocated when empty, then filled from the meshes in order.
		if( StarMat == null || StarMat.Length == 0 ) { StarMat = new Material[StarMesh.Length]; }
		for( int i = 0; i < StarMesh.Length; i++ ) { StarMat[i] = StarMesh[i].material; }
		StarLightPow.Set( 0 );
		if( StarCircleMat == null || StarCircleMat.Length == 0 ) { StarCircleMat = new Material[StarCircleMesh.Length]; }
		for( int i = 0; i < StarCircleMesh.Length; i++ ) { StarCircleMat[i] = StarCircleMesh[i].material; }
		StarCirclePow.Set( 0 );
		UpdateStarLight( );
		DekiFont.SetActive( body_color == 1 || body_color == 2 );

		for( int i = 0; i < MeterList.Count; i++ )
		{
			MeterList[i].Init( );
		}
	}
	//==================================================================================================
	//画面などでん出した時用
	//==================================================================================================
	public override void Deki_FrontOpen( float t )
	{
		FinAngle.Set( cInter.eInter.eSub , -89 , t );
		UpdateFinAngle( );
	}
	/// <summary>
	/// Opens the hatch to 120° and shows the GN assembly back at its base position, with the flash
	/// hidden.
	/// </summary>
	public override void Deki_BackOpen( float t )
	{
		GNFlashObject.SetActive( false );
		HutaRotX.Set( cInter.eInter.eAdd , 120 , t );
		OffsetZ.Set( BasePos.z );
		GNDriveOffset.gameObject.SetActive( true );
		UpdateRot( );
	}
	/// <summary>
	/// Slides the assembly from BasePos.z to 0 over t.
	/// </summary>
	public override void Deki_GN_Move( float t )
	{
		OffsetZ.Set( cInter.eInter.eAdd , BasePos.z , 0 , t );
		UpdateRot( );
	}
	/// <summary>
	/// The ring speed and ring alpha rise in half the time of the lamps.
	/// </summary>
	public override void Deki_TamiyaStart( float t )
	{
		TamiyaLightPow.Set( cInter.eInter.eSub , 1f , t );
		StarCircleRotSpeed.Set( cInter.eInter.eAdd , StarCircleRotSpeedf , t * 0.5f );
		StarLightPow.Set( cInter.eInter.eSub , 1f , t );
		StarCirclePow.Set( cInter.eInter.eAdd , 1f , t * 0.5f );
		UpdateTamiyaRot( );
		UpdateTamiyaColor( );
		UpdateStarLight( );
	}
	//タミヤの星回転
	void UpdateTamiyaRot( )
	{
		for( int i = 0; i < StarCircleMesh.Length; i++ )
		{
			if( StarCircleMesh[i] != null )
			{
				StarCircleMesh[i].transform.Rotate( 0f , 0 , StarCircleRotSpeed.Get( ) );
			}
		}
	}
	/// <summary>
	/// Red and blue emission scale with TamiyaLightPow, so 0 turns both off.
	/// </summary>
	void UpdateTamiyaColor( )
	{
		if( TamiyaRed != null ) { TamiyaRed.SetColor( Define.Shader_EmissionColor , Color.red * TamiyaLightPow.Get( ) ); }
		if( TamiyaBlue != null ) { TamiyaBlue.SetColor( Define.Shader_EmissionColor , Color.blue * TamiyaLightPow.Get( ) ); }
	}
	/// <summary>
	/// Switches the gauge system on and starts draining; GNPow rises to 1.5 over t, flash textures
	/// reset, meters change colour, the turbine loop starts and the UI and MaroonStarPow are told.
	/// </summary>
	public override void Deki_GN_Start( float t )
	{
		_IsGN = true;
		UseGNDrive = true;
		GNPow.Set( cInter.eInter.eSub , 1.5f , t );
		//Particle
		GNParticle.Play( );
		UpdateGNColor( );
		GNFlashObject.SetActive( true );
		if( GNFlash != null )
		{
			for( int i = 0; i < GNFlash.FlashList.Length; i++ )
			{
				GNFlash.FlashList[i].ResetTex( );
			}
			for( int i = 0; i < GNFlash.FlashList2P.Length; i++ )
			{
				GNFlash.FlashList2P[i].ResetTex( );
			}
		}
		for( int i = 0; i < MeterList.Count; i++ )
		{
			MeterList[i].SetMeterColor( 0.1f , 0.75f , 0.3f );
		}
		//タービン
		if( TarbinAudio != null && SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TarbineLoop != null )
		{
			TarbinAudio.gameObject.SetActive( true );
			TarbinAudio.Play( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TarbineLoop.loop , SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TarbineLoop.sound_table , true , 100 );
			TarbinAudio.Loop_Player.playOnAwake = true;

			TarbineSoundUpdate( );
		}
		if( SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ) != null )
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI( mBody.mParentOrg.TrainNo ).mDekiUI.UseGN( );
		}
		//ゲージMAX
		mBody.mParentOrg.mBtlTrain.MaroonStarPow.Set( cInter.eInter.eAddSub , 1.1f , 1f );
	}
	/// <summary>
	/// Example: GNPow 1.5 gives emission green × 1.5 and light alpha 1.65.
	/// </summary>
	void UpdateGNColor( )
	{
		if( GNMat != null )
		{
			for( int i = 0; i < GNMat.Length; i++ )
			{
				GNMat[i].SetColor( Define.Shader_EmissionColor , Color.green * GNPow.Get( ) );
			}
		}
		if( GNLightMat != null )
		{
			GNLightMat.SetFloat( Define.Shader_AlphaColor , GNPow.Get( ) * 1.1f );
		}
	}
	/// <summary>
	/// StarMat and StarCircleMat must be filled first by ChangeColor; lamps get white ×
	/// StarLightPow and rings take it as alpha.
	/// </summary>
	void UpdateStarLight( )
	{
		for( int i = 0; i < StarMat.Length; i++ )
		{
			if( StarMat[i] != null )
			{
				StarMat[i].SetColor( Define.Shader_EmissionColor , Color.white * StarLightPow.Get( ) );
			}
		}
		_col.a = StarCirclePow.Get( );
		for( int i = 0; i < StarCircleMat.Length; i++ )
		{
			if( StarCircleMat[i] != null )
			{
				StarCircleMat[i].SetColor( Define.Shader_Color , _col );
			}
		}

	}
	/// <summary>
	/// Fades the GN glow to 0 and stops particles, flash and the turbine; the gauge flags are left
	/// unchanged.
	/// </summary>
	public override void Deki_GN_End( float t )
	{
		GNPow.Set( cInter.eInter.eSub , 0 , t );
		UpdateGNColor( );
		GNFlashObject.SetActive( false );
		GNParticle.Stop( );
		//タービン
		if( TarbinAudio != null )
		{
			TarbinAudio.Stop( 1 );
			TarbinAudio.Loop_Player.playOnAwake = false;
		}
	}
	//エンジン停止した場合
	public override void EngineStop( )
	{
		// Unlike Deki_GN_End, the turbine stops with 0 instead of 1.
		base.EngineStop( );
		//タービン
		if( TarbinAudio != null )
		{
			TarbinAudio.Stop( 0 );
			TarbinAudio.Loop_Player.playOnAwake = false;
		}
	}
	//開始用フリッパードリフト命令
	public override void StartRevDrift( int dir , float t )
	{
		RevDeki( dir , t );
	}
	#endregion
	//==================================================================================================
	//よくわかんないもの
	//==================================================================================================
	public override IEnumerator DekiGNProc( )
	{
		if( IsRemove ) { yield break; }
		float r = Time.realtimeSinceStartup;
		mBodyAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Deki_GN_Open);
		Deki_BackOpen( 0.5f );
		while( Time.realtimeSinceStartup - r < 0.5f )
		{
			if( IsRemove ) { yield break; }
			yield return null;
		}
		if( IsRemove ) { yield break; }
		mBodyAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Deki_GN_Move);
		Deki_GN_Move( 1f );
		while( Time.realtimeSinceStartup - r < 2f )
		{
			if( IsRemove ) { yield break; }
			yield return null;
		}
		if( IsRemove ) { yield break; }
		mBodyAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Deki_GN_Tamiya);
		Deki_TamiyaStart( 2f );
		while( Time.realtimeSinceStartup - r < 3.5f )
		{
			if( IsRemove ) { yield break; }
			yield return null;
		}
		if( IsRemove ) { yield break; }
		mBodyAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Deki_GN_Drive);
		// The glow starts rising here; Deki_GN_Start later sets it again over 2 s.
		GNPow.Set( cInter.eInter.eSub , 1.5f , 2f );
		while( Time.realtimeSinceStartup - r < 5.5f )
		{
			if( IsRemove ) { yield break; }
			yield return null;
		}

		if( IsRemove ) { yield break; }
		Deki_GN_Start( 2f );
		while( Time.realtimeSinceStartup - r < 5.5f )
		{
			if( IsRemove ) { yield break; }
			yield return null;
		}
	}
}
