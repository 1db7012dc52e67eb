/*
 * Drives a train-driving HUD on an NGUI panel: it shows notch, brake and master-controller
 * positions, speed on an analog or digital meter, a level percentage, per-car icons, a tilt
 * indicator, and a run timer with star bonuses. Create runs once to build per-mode parts, then
 * SetTrain binds a TrainOrg and builds tables and icons from its OrgInfo. After that the owner
 * calls UI_Update every frame with the elapsed time. Most displayed values go through cInter
 * instances, which are given a target and duration and are stepped in UI_Update until they report
 * stopped, so the screen eases toward each new train state.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainUI : ClassBase {
	[Button("SaveRecord", "レコード保存")]
	public int _save_rec;

	public UIPanel	mPanel;

	public UI2DSprite	NotchImage,BreakeImage,LightningFullNotchPer,BoostPer;
	public UI2DSprite	NotchFrameImage;
	public Transform MaskonOffset;
	public UI2DSprite MaskonImage;
	public int	mNotchPower;
	public int	mBreakePower;

	public GameObject	AnarogMeter;
	public GameObject	MeterObject;
	public GameObject	DigitalMeter;
	public	UI2DSprite	DigtalMeterImage;
	public	UILabel		DigitalSpeed;

	public UI2DSprite	UDTrain;
	public UILabel		UDLabel;
	private Color		UpColor = Color.green;
	private Color		DownColor = Color.red;
	private Color		NormColor = Color.white;

	//=== huriko
	public GameObject	HurikoTree;
	public UI2DSprite	HurikoTrain;
	public UI2DSprite	HurikoGrass;
	cInter				HurikoRot = new cInter();

	//=== Train
	public GameObject	KQTree;			// 京急の三角モード
	public GameObject	TurboLight;
	public UILabel		TurboLabel;

	/// <summary>
	/// Each of these three extras is shown only for one train type; SetTrain activates and inits
	/// the matching one.
	/// </summary>
	public	MaroonStar	MaroonStar;
	public	UVFire		mUVFire;
	public	DekiUI		mDekiUI;

	//====
	public GameObject	TrainIconTree;
	public Sprite[]		Res_TrainIconImg;
	public Sprite[]		Res_NotchFrame;
	public List<TrainIcon>	TrainIconList = new List<TrainIcon>();
	public Sprite[]		MaskonBordImg;

	//===
	public float[]		Notch_PerList;
	public float[]		Breake_PerList;

	cInter				NotchPer = new cInter();
	cInter				BreakePer = new cInter();

	cInter				MaskonPos = new cInter();		// [-1,1]
	cInter				mBoostPer = new cInter();

	public bool			DebugCreateNotchFlg;
	public int			DebugCreateNotch=4;
	public int			DebugToNotch;
	public int			DebugToBreake;
	public bool			DebugChangeNotch;

	public TrainOrg		mTrain;
	public float		OldSpeed;
	public float		km;

	public cLineWorkParticle	mLineWork;

	public TrainSound	mTrainSound;


	/// <summary>
	/// Drives mPanel.alpha: 1 is fully shown and 0 hidden, reached through ShowUI and HideUI.
	/// </summary>
	cInter				PosPer = new cInter();

	public Transform	UpTree;
	public Transform	BtmTree;
	public GameObject	TimeTree;
	public UILabel		TimeLabel;
	public UILabel		BestTimeLabel;
	public UILabel		RollLabel;
	public UILabel		BestRollLabel;
	public int			Time_Min;
	public float		Time_Sec;
	public int			StarCnt;	// 取得したロール星の数
	public int			BestTime_Min;
	public float		BestTime_Sec;
	public int			BestStarCnt;
	public GameObject	TimeGetTree;
	public TimeGetBonus	TimeGetPrefab;
	public	List<TimeGetBonus>	mTimeGetList = new List<TimeGetBonus>();

	public bool			is_time_stop;

	public GameObject	RecordUITree;
	public RecordWnd	mRecordWnd;

	public RankUI		mRankUI;

	Vector3				v = Vector3.zero;


	/// <summary>
	/// Bonus captions loaded in InitTime and chosen by AddStar per bonus kind.
	/// </summary>
	private string	roll_text;
	private string	stanp_text;
	private string	touch_text;

	// ゴール判定のテスト
	public Vector3  hit_pos;
	public float max_distance;
	public float min_distance;
	public float hit_distance;
	public bool is_goal;

	private bool		IsCreate;
	public int			UIIndex;
	public TrainIcon	mTrainIconPrefab;
	
	/// <summary>
	/// Lights the turbo lamp and turns its label red; SetTrain turns the lamp off again.
	/// </summary>
	public void TurboOn(){
		TurboLight.SetActive( true );
		TurboLabel.color = Color.red;
	}

//======= Time
	public void InitTime(){
		is_goal = false;

		is_time_stop = false;
		Time_Sec = 0;
		Time_Min = 0;
		StarCnt = 0;
		UpdateTimeLabel();
		UpdateBestTimeLabel(-1, -1f);
		UpdateBestRoll(0);

		roll_text = cGameMgr.Instance.SearchSysMsgString((int)Define.eSysMsgType.Quest,310);
		stanp_text = cGameMgr.Instance.SearchSysMsgString((int)Define.eSysMsgType.Quest,311);
		touch_text = cGameMgr.Instance.SearchSysMsgString((int)Define.eSysMsgType.Quest,312);
	}
	
	private void UpdateTimeLabel(){
		TimeLabel.text = Time_Min.ToString("D2") + ":" +  Time_Sec.ToString("00.000");
	}
	private void UpdateStarLabel(){
		RollLabel.text = StarCnt.ToString();
	}
	/// <summary>
	/// Any negative minute or second shows the placeholder; InitTime passes -1 so no best time is
	/// shown until one is supplied.
	/// </summary>
	public	void UpdateBestTimeLabel(int min,float sec){
		BestTime_Min = min;
		BestTime_Sec = sec;
		if( BestTime_Min < 0 || BestTime_Sec < 0 ){
			BestTimeLabel.text = "--:--.---";
		}else{
			BestTimeLabel.text = BestTime_Min.ToString("D2") + ":" +  BestTime_Sec.ToString("00.000");
		}
	}

	public void UpdateBestRoll(int roll){
		BestStarCnt = roll;
		BestRollLabel.text = BestStarCnt.ToString();
	}
	
	/// <summary>
	/// Marks the goal and stores three distances from the goal box centre: to the current player
	/// position (min), to the previous position (max), and to the box point nearest the previous
	/// position (hit). TimeUpdate turns these into the share of the last frame to count.
	/// </summary>
	public void Goal(EventChecker p){
		is_goal = true;
		hit_pos = p.mBox.ClosestPointOnBounds(p.mEventCheckerMgr.old_player_pos);

		min_distance = Vector3.Distance( p.mBox.bounds.center, p.mEventCheckerMgr.player_pos );
		max_distance = Vector3.Distance( p.mBox.bounds.center, p.mEventCheckerMgr.old_player_pos );
		hit_distance = Vector3.Distance( p.mBox.bounds.center, hit_pos );
	}
	/// <summary>
	/// Kinds outside Roll, Stanp and Touch still add stars and refresh the label but show no popup.
	/// </summary>
	public void	AddStar(int add_star,TimeGetBonus.eTimeGet _timeget){
		StarCnt += add_star;
		UpdateStarLabel();
		switch( _timeget ){
			case TimeGetBonus.eTimeGet.Roll:
				ShowGetBonus( add_star , roll_text );
				break;

			case TimeGetBonus.eTimeGet.Stanp:
				ShowGetBonus( add_star , stanp_text );
				break;

			case TimeGetBonus.eTimeGet.Touch:
				ShowGetBonus( add_star , touch_text );
				break;
		}
	}

	/// <summary>
	/// Moves every visible popup up 64 over 0.5 so the new one does not overlap them, then reuses
	/// the first hidden popup; only when all are in use is a new one built and kept in the pool.
	/// </summary>
	private void ShowGetBonus(int add_star, string   str ){
		for( int i = 0 ; i < mTimeGetList.Count ; i++ ){
			if( mTimeGetList[i].gameObject.activeInHierarchy ){
				mTimeGetList[i].AddY(64,0.5f);
			}
		}
		for( int i = 0 ; i < mTimeGetList.Count ; i++ ){
			if( !mTimeGetList[i].gameObject.activeInHierarchy ){
				mTimeGetList[i].Show( str );
				return;
			}
		}
		TimeGetBonus	tg = AddTimeGet();
		tg.Show( str );
		mTimeGetList.Add( tg );
	}
	/// <summary>
	/// Pre-builds six popups so early bonuses reuse objects; called only in free-run mode from
	/// Create.
	/// </summary>
	private void CreateTimeGet(){
		for( int i = 0 ; i < 6 ; i++ ){
			mTimeGetList.Add( AddTimeGet() );
		}
	}
	private TimeGetBonus AddTimeGet(){
		TimeGetBonus	tg = cGameMgr.Instance.MgrInstantiate<TimeGetBonus>( TimeGetPrefab );
		cGameMgr.Instance.InitTransform( TimeGetTree.transform , tg.transform );
		tg.Create();
		return tg;
	}
//===== Time

	public	void	Create(int ui_index=0){
		if( IsCreate )	return;
		UIIndex = ui_index;
		IsCreate = true;

		InitTime();

		RecordUITree.SetActive(false);
		// The record window is built in free-run and battle modes, but the timer is shown and
		// moved under the scene UI tree only in free-run.
		if( cGameMgr.Instance.IsFreeRunMode() || cGameMgr.Instance.IsBtlMode() ){
			mRecordWnd.Create();
			if( cGameMgr.Instance.IsFreeRunMode() ){
				TimeTree.gameObject.SetActive(true);
				cGameMgr.Instance.InitTransform( cGameMgr.Instance.SceneUITree.transform , TimeTree.transform );

				CreateTimeGet();
			}
		}else{
			TimeTree.gameObject.SetActive(false);
		}

		mRankUI.gameObject.SetActive( cGameMgr.Instance.IsBtlMode() );
		if( cGameMgr.Instance.IsBtlMode() ){
			mRankUI.Create();
			mRankUI.To1st(0f);
		}

		// Sets the eased values to their start states and draws them once so the first frame shows
		// no stale fill; PosPer starts at 1, so the panel begins visible.
		NotchPer.Set();
		BreakePer.Set();
		MaskonPos.Set();
		mBoostPer.Set();
		BoostPer.fillAmount = mBoostPer.Get();
		PosPer.Set(1);

		UpdateNotchImg();
		UpdateBreakeImg();
		UpdateMaskonImg();
		UpdateUIPos();
		UpdateLightningFullnotchImg(0);

		UpdateBoostPerImg(0);

		// A TrainSound is made from a prefab only if none was assigned, and parented here so it
		// follows this HUD.
		if( mTrainSound == null ){
			GameObject	obj = cGameMgr.Instance.CreateObject("Prefab/TrainSound");
			if( obj != null ){
				mTrainSound = obj.GetComponent<TrainSound>();
				obj.transform.parent = transform;
			}
		}
		if( mTrainSound != null ){
			mTrainSound.mTrainUI = this;
			mTrainSound.LoadSound(ui_index);
		}

		if( cGameMgr.Instance.IsBtlMode() ){
			// Index 0 shifts the bottom group up 540 and any other index shifts the top group down
			// 540.
			if( ui_index == 0 ){
				cGameMgr.Instance.SetLocalPosY( BtmTree , 540 );
			}else{
				cGameMgr.Instance.SetLocalPosY( UpTree , -540 );
			}
		}
	}

	/// <summary>
	/// Puts TimeTree back under BtmTree, undoing the move to the scene UI tree that Create does in
	/// free-run, and destroys all bonus popups.
	/// </summary>
	public	void	Remove(){
		if( mTrainSound != null ){
			mTrainSound.Remove();
		}
		cGameMgr.Instance.InitTransform( BtmTree , TimeTree.transform );
		for( int i = 0 ; i < mTimeGetList.Count ; i++ ){
			GameObject.DestroyImmediate( mTimeGetList[i].gameObject );
		}
		mTimeGetList.Clear();
	}

	/// <summary>
	/// Binds a train once; a second call logs an error and keeps the first train.
	/// </summary>
	public	void	SetTrain(TrainOrg t){
		if( mTrain != null ){
			Debug.LogError("SetTrain!!");
			return;
		}
		mTrain = t;
		if( mTrain != null ){
			mTrain.mTrainSound = mTrainSound;
		}

		// SetNotch must run before SetBreake: the 9-step brake case replaces the frame sprite,
		// board sprite and board offset that SetNotch has just set.
		SetNotch( mTrain.mBtlTrain.OrgInfo.Notch_Cnt );
		if( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.E233 ){
			SetBreake(9);
		}else{
			SetBreake(5);
		}

		CreateTrainIcon();

		HurikoTree.SetActive( false );
		if( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.JR2000 ){
			HurikoTree.SetActive(true);
			HurikoTrain.sprite2D = cGameMgr.Instance.Loader.LoadSprite("train_ui", "jr_2000", FilterMode.Bilinear, Define.PIVOT_CENTER );
		}else if( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.Mu2000 ){
			HurikoTree.SetActive(true);
			HurikoTrain.sprite2D = cGameMgr.Instance.Loader.LoadSprite("train_ui", "mu_2000", FilterMode.Bilinear, Define.PIVOT_CENTER );
		}else if( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.H2300 ){
			HurikoTree.SetActive(true);
			HurikoTrain.sprite2D = cGameMgr.Instance.Loader.LoadSprite("train_ui", "hq_2300", FilterMode.Bilinear, Define.PIVOT_CENTER );
		}

		KQTree.SetActive( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.KQ2199 || mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.KQ21XX );
		TurboLight.SetActive(false);
		TurboLabel.text = cGameMgr.Instance.SearchSysMsgString((int)Define.eSysMsgType.Quest,55);

		MaroonStar.gameObject.SetActive( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.H7001 );
		if( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.H7001 ){
			MaroonStar.Init();
		}

		mUVFire.gameObject.SetActive( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.Arban21000R );
		if( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.Arban21000R ){
			mUVFire.Init();
		}

		mDekiUI.gameObject.SetActive( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki );
		if( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.Deki ){
			mDekiUI.Init();
		}

		// MeterIndex 0 or less picks the analog needle, anything above picks the digital bar;
		// SetMeter draws only whichever is active.
		if( cGameMgr.Instance.MeterIndex > 0 ){
			AnarogMeter.SetActive(false);
			DigitalMeter.SetActive(true);
		}else{
			AnarogMeter.SetActive(true);
			DigitalMeter.SetActive(false);
		}

	}

	public	void	UpdateSound(float update_speed){
		if( mTrainSound != null ){
			mTrainSound.UpdateSound(update_speed,mTrain);
		}
	}

	int		old_huriko = -100;

	//==================================================
	public	void	UpdateSpeed(){
		if( mTrain == null ){
			SetMeter();
			return;
		}
		// Low-pass filter that closes 10% of the gap each call; from 0 toward a speed of 1 it
		// gives 0.1, then 0.19. Then km = 0.1 * 60 / 1.11 ≈ 5.41, and negative results are clamped
		// to 0.
		OldSpeed -= (OldSpeed - mTrain.GetSpeed()) * 0.1f;
		km = OldSpeed * 60 / 1.11f;
		if( km < 0 ){
			km = 0;
		}

		SetMeter();
		SetLineWork();
	}
	private	void	SetMeter(){
		if( AnarogMeter.activeSelf ){
			// The needle turns 1.81 degrees clockwise per km; at km 100 the z angle is -181.
			MeterObject.transform.localRotation = Quaternion.Euler(0, 0, -km * 1.81f );
		}else if( DigitalMeter.activeSelf ){
			// The digital bar goes in 2 km steps: km 57.9 gives (int)28.95 = 28, so fill = 0.0105
			// + 28 * 0.01108 ≈ 0.3207.
			DigtalMeterImage.fillAmount = 0.0105f + (int)(km/2) * 0.01108f;
			DigitalSpeed.text = ((int)km).ToString("D");
		}
	}

	private	void	SetLineWork(){
		if( mLineWork != null ){
			if( mTrain != null ){
				// Line intensity is 0 at km 80 and 1 at km 150; below 80 the value is negative,
				// e.g. km 50 gives about -0.43.
				cGameMgr.Instance.mLineWork.SetLinePer( mTrain.TrainNo , (km - 80) / 70.0f );
			}else{
				cGameMgr.Instance.mLineWork.SetLinePer( 0 , (km - 80) / 70.0f );
			}
		}
	}

	//===== Notch
	private	void	UpdateNotch(){
		if( mTrain == null )	return;
		//	ノッチ
		UpdateBoostPerImg( (mTrain.NowSpeedPer()-1)*3 );

		// Starts a new ease only when the train's notch differs from the one shown.
		if( mTrain.mBtlTrain.Notch == mNotchPower )	return;
		ToNotch( mTrain.mBtlTrain.Notch );
	}

	private	void	UpdateBreake(){
		if( mTrain == null )	return;
		// The release-frame value is divided by 0.6, so 0.3 fills half of the gauge.
		UpdateLightningFullnotchImg(mTrain.mBtlTrain.m_Breake_ReleaseFrame / 0.6f);
		if( mTrain.mBtlTrain.Break == mBreakePower )	return;
		ToBreake( mTrain.mBtlTrain.Break );
	}

	public	void	UpdateTrainIcon(){
		if( mTrain == null ){
			return ;
		}
		// For this type five icons share three slots; only icon 0 plus pair 1 and 2 or pair 3 and
		// 4, chosen by IsGasTarbin, are updated.
		if( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.H4050 ){
			TrainIconList[0].UpdateIcon();
			if( mTrain.mBtlTrain.IsGasTarbin() ){
				TrainIconList[1].UpdateIcon();
				TrainIconList[2].UpdateIcon();
			}else{
				TrainIconList[3].UpdateIcon();
				TrainIconList[4].UpdateIcon();
			}
		}else{
			// Other types update one icon per body, so TrainIconList needs at least
			// BodyList.Length entries.
			for( int i = 0 ; i < mTrain.BodyList.Length ; i++ ){
				TrainIconList[i].UpdateIcon();
			}
		}
	}

	private void	UpdateUIPos(){
		mPanel.alpha = PosPer.Get();
	}
	public	void	ShowUI(float t){
		PosPer.Set(cInter.eInter.eSub,1,t);
		UpdateUIPos();
	}

	/// <summary>
	/// Saves before the window opens, then shows the current time and stars; ClosedRecord hides the
	/// window tree when the window calls back.
	/// </summary>
	public	void	ShowRecord(){
		SaveRecord(); 
		RecordUITree.SetActive(true);
		mRecordWnd.TimeLabel.text = Time_Min.ToString("D2") + ":" +  Time_Sec.ToString("00.000");
		mRecordWnd.StarLabel.text = StarCnt.ToString();
		mRecordWnd.Show(ClosedRecord);
	}
	void	ClosedRecord(){
		RecordUITree.SetActive(false);
	}
	void	SaveRecord(){
		// When the manager reports the record was not saved, menu message 202 is shown; the window
		// still opens.
		if( !cGameMgr.Instance.SaveRecord(Time_Min,Time_Sec) ){
			cGameMgr.Instance.SetMsg( Define.eSysMsgType.MenuMsg , 202 );
		}
	}

	public	void	HideUI(float t){
		PosPer.Set(cInter.eInter.eSub,0,t);
		UpdateUIPos();
	}

	//====== TrainIcon
	private	void	CreateTrainIcon(){
		if( mTrainIconPrefab == null ){
			mTrainIconPrefab = (cGameMgr.Instance.CreateObject("Prefab/TrainIcon" , transform )).GetComponent<TrainIcon>();
			mTrainIconPrefab.gameObject.SetActive(false);
		}
		// One icon per car from OrgInfo.OrgCnt, each bound to BodyList at the same index, so
		// BodyList must be at least that long.
		for( int i = 0 ; i < mTrain.mBtlTrain.OrgInfo.OrgCnt ; i++ ){
			TrainIconList.Add( cGameMgr.Instance.MgrInstantiate<TrainIcon>(mTrainIconPrefab) );
		}

		for( int i = 0 ; i < TrainIconList.Count ; i++ ){
			TrainIconList[i].Body = mTrain.BodyList[i];
			TrainIconList[i].transform.parent = TrainIconTree.transform;
			TrainIconList[i].transform.localScale = Vector3.one;
			// Icons are laid out right to left 70 apart: with 4 icons, index 0 sits at x 210 and
			// index 3 at x 0.
			TrainIconList[i].transform.localPosition = new Vector3( (TrainIconList.Count - 1-i)*70 , 0 , 0 );
			TrainIconList[i].gameObject.SetActive(true);

			TrainIconList[i].SetIcon( Res_TrainIconImg[ i ].texture );
		}

		// Fixed layout for this type: icons 1 and 3 share x 70 and icons 2 and 4 share x 0, so
		// UpdateTrainIcon can switch between the two pairs; 3 and 4 reuse the images of 1 and 2.
		if( mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.H4050 ){
			TrainIconList[0].transform.localPosition = new Vector3( 140 , 0 , 0 );

			TrainIconList[1].transform.localPosition = new Vector3( 70 , 0 , 0 );

			TrainIconList[2].transform.localPosition = new Vector3( 0 , 0 , 0 );

			TrainIconList[3].transform.localPosition = new Vector3( 70 , 0 , 0 );
			TrainIconList[3].SetIcon( Res_TrainIconImg[ 1 ].texture );
			TrainIconList[4].transform.localPosition = new Vector3( 0 , 0 , 0 );
			TrainIconList[4].SetIcon( Res_TrainIconImg[ 2 ].texture );
		}
	}

	//====================
	public	void	SetNotch(int notch){
		MaskonImage.sprite2D = MaskonBordImg[0];
		MaskonImage.MakePixelPerfect();
		MaskonOffset.localPosition = new Vector3( 0, 108, 0 );
		Notch_PerList = new float[notch+1];
		switch( notch ){
			case 4:
				NotchFrameImage.sprite2D = Res_NotchFrame[ 0 ];
				NotchFrameImage.MakePixelPerfect();
				Notch_PerList[0] = 0;
				Notch_PerList[1] = 0.224f;
				Notch_PerList[2] = 0.470f;
				Notch_PerList[3] = 0.710f;
				Notch_PerList[4] = 1;
				break;
			case 5:
				NotchFrameImage.sprite2D = Res_NotchFrame[ 1 ];
				Notch_PerList[0] = 0;
				Notch_PerList[1] = 0.174f;
				Notch_PerList[2] = 0.347f;
				Notch_PerList[3] = 0.53f;
				Notch_PerList[4] = 0.713f;
				Notch_PerList[5] = 1;				
				break;
			case 12:
				NotchFrameImage.sprite2D = Res_NotchFrame[ 2 ];
				Notch_PerList[0] = 0;
				Notch_PerList[1] = 0.072f;
				Notch_PerList[2] = 0.150f;
				Notch_PerList[3] = 0.232f;
				Notch_PerList[4] = 0.314f;
				Notch_PerList[5] = 0.396f;
				Notch_PerList[6] = 0.477f;
				Notch_PerList[7] = 0.560f;
				Notch_PerList[8] = 0.642f;
				Notch_PerList[9] = 0.725f;
				Notch_PerList[10] = 0.825f;
				Notch_PerList[11] = 0.930f;
				Notch_PerList[12] = 1;
				break;
			default:
				Debug.LogError("SetNotch Err!! " + notch);
				break;
		}
	}
	/// <summary>
	/// Only 5 and 9 steps get fractions; other counts leave every stop at 0 without any log.
	/// </summary>
	public	void	SetBreake(int breake_cnt){
		Breake_PerList = new float[breake_cnt+1];
		switch( breake_cnt ){
			case 5:
				Breake_PerList[0] = 0;
				Breake_PerList[1] = 0.169f;
				Breake_PerList[2] = 0.342f;
				Breake_PerList[3] = 0.525f;
				Breake_PerList[4] = 0.717f;
				Breake_PerList[5] = 1;
				break;
			case 9:
				NotchFrameImage.sprite2D = Res_NotchFrame[ 3 ];
				NotchFrameImage.MakePixelPerfect();

				MaskonOffset.localPosition = new Vector3( 0, -64, 0 );
				MaskonImage.sprite2D = MaskonBordImg[1];
				MaskonImage.MakePixelPerfect();
				Breake_PerList[0] = 0;
				Breake_PerList[1] = 0.065f;
				Breake_PerList[2] = 0.156f;
				Breake_PerList[3] = 0.246f;
				Breake_PerList[4] = 0.345f;
				Breake_PerList[5] = 0.434f;
				Breake_PerList[6] = 0.523f;
				Breake_PerList[7] = 0.619f;
				Breake_PerList[8] = 0.711f;
				Breake_PerList[9] = 1f;
				break;
				
		}
	}
	//=====================================
	bool islimit;
	float per;
	/// <summary>
	/// Advances the run clock unless it is stopped or capped.
	/// </summary>
	public	void	TimeUpdate(float t){
		if( islimit || is_time_stop ){
			return;
		}

		//ゴールしたら時間が止まる
		if( is_goal ){
			is_time_stop = true;
			// Share of the final frame before the goal line was crossed: with max 10, min 2, hit 6
			// the rate is (10 - 6) / (10 - 2) = 0.5, so only half of t is added. The rate is
			// clamped to 0..1 and the clock stops after this frame.
			float _rate = (max_distance - hit_distance) / (max_distance - min_distance);

			if( _rate > 1 ){
				_rate = 1;
			}else if( _rate < 0 ){
				_rate = 0;
			}

			t *= _rate;
		}
		//==

		Time_Sec += t;
		// At most one minute rolls over per call, e.g. 59.99 + 0.02 gives 0.01 s and the minute
		// goes up by one.
		if( Time_Sec >= 60 ){
			Time_Sec -= 60;
			Time_Min ++;
		}
		// At 60 minutes the clock freezes at 59:59.999; islimit keeps it stopped.
		if( Time_Min >= 60 ){
			islimit = true;
			is_time_stop = true;
			Time_Min = 59;
			Time_Sec = 59.999f;
		}

		UpdateTimeLabel();
	}

	/// <summary>
	/// Per-frame entry point: clock, popups, eased gauges, then sampling the train, which may start
	/// new eases that are stepped on the next call.
	/// </summary>
	public	void	UI_Update(float t){
		TimeUpdate(t);
		if( cGameMgr.Instance.IsFreeRunMode() ){
			for( int i = 0 ; i < mTimeGetList.Count ; i++ ){
				mTimeGetList[i].UpdateGetBonus(t);
			}
		}

		if( !NotchPer.IsStop() ){
			NotchPer.UpDate(t);
			UpdateNotchImg();
		}
		if( !BreakePer.IsStop() ){
			BreakePer.UpDate(t);
			UpdateBreakeImg();
		}
		if( !MaskonPos.IsStop() ){
			MaskonPos.UpDate(t);
			UpdateMaskonImg();
		}

		UpdateSpeed();
		UpdateNotch();
		UpdateBreake();


		if( !mBoostPer.IsStop() ){
			mBoostPer.UpDate(t);
			BoostPer.fillAmount = mBoostPer.Get();
		}

		UpdateUD(t);

		if( mUVFire.gameObject.activeInHierarchy ){
			mUVFire.CallUpdate(t);
		}
		UIPosUpdate(t);
		UpdateTrainIcon();

		HurikoUpdate(t);
		if( cGameMgr.Instance.IsBtlMode() ){
			mRankUI.CallUpdate(t);
		}
	}

	//===========
	public	void	UIPosUpdate(float t){
		if( !PosPer.IsStop() ){
			PosPer.UpDate(t);
			UpdateUIPos();
		}

		if( mUVFire.gameObject.activeInHierarchy ){
			mUVFire.UpdateUVFire(t);
		}
		if( mDekiUI.gameObject.activeInHierarchy ){
			mDekiUI.UpdateUI(t);
		}
	}
	private	void	UpdateUD(float t){
		if( mTrain == null )	return;

		// Level as a percent. The dial turns by 100 - per degrees, so 100.3% gives -0.3. Inside
		// (99.9, 100.1) the label shows exactly "100%"; otherwise 100.3 shows "100.3%" and stays
		// white because only 100.5 and above is green and 99.5 and below is red.
		per = mTrain.GetNowLv() * 100;
		UDTrain.transform.localRotation = Quaternion.Euler( 0 , 0 ,100 - per );
		if( per < 100.1f && per > 99.9f ){
			UDLabel.color = NormColor;
			UDLabel.text = "100%";
		}else{
			UDLabel.text = per.ToString("0.0") + "%";

			if( per >= 100.5f ){
				UDLabel.color = UpColor;
			}else if( per <= 99.5f ){
				UDLabel.color = DownColor;
			}else{
				UDLabel.color = NormColor;
			}
		}

	}

	Vector3		huriko_rot;
	private	void	HurikoUpdate(float t){
		if( HurikoTree.activeInHierarchy ){
			// Eases the tilt angle over 0.5 toward the top body's value times the train's angle
			// times 2.
			HurikoRot.MathChangeEnd(cInter.eInter.eSub , mTrain.GetTopTrainBody().GetHuriko() * mTrain.GetHurikoAngle() * 2 , 0.5f , false );
			HurikoRot.UpDate(t);
			huriko_rot.z = HurikoRot.Get();
			HurikoTrain.transform.localRotation = Quaternion.Euler( huriko_rot );

			// old_huriko starts at -100 so the first frame always sets colours; after that they
			// change only when the value changes, yellow for non-zero and white for 0.
			if( mTrain.GetTopTrainBody().GetHuriko() != old_huriko ){
				old_huriko = mTrain.GetTopTrainBody().GetHuriko();
				if( mTrain.GetTopTrainBody().GetHuriko() != 0 ){
					HurikoTrain.color = Color.yellow;
					HurikoGrass.color = Color.yellow;
				}else{
					HurikoTrain.color = Color.white;
					HurikoGrass.color = Color.white;
				}
			}
		}
	}

	private	void	UpdateNotchImg(){
		NotchImage.fillAmount = NotchPer.Get();
	}
	private	void	UpdateBreakeImg(){
		BreakeImage.fillAmount = BreakePer.Get();
	}

	private	void	UpdateLightningFullnotchImg(float p)
	{
		LightningFullNotchPer.fillAmount = p;
	}

	private	void	UpdateBoostPerImg(float p)
	{
		// Sets only the target; UI_Update steps mBoostPer and copies it into BoostPer.fillAmount.
		mBoostPer.MathChangeEnd(cInter.eInter.eSub , p , 0.3f , false);

	}

	Vector3		maskon_img_pos = Vector3.zero;
	private	void	UpdateMaskonImg(){
		maskon_img_pos.y = MaskonPos.Get();
		MaskonImage.transform.localPosition = maskon_img_pos;
	}

	//========= ReqUI と 実行をつなげておくのが楽
	public	void	ToNotch(int n){
		// An out-of-range notch falls back to 0. With 4 notches the list has 5 entries, so n = 5
		// shows notch 0.
		if( n < 0 || n >= Notch_PerList.Length ){
			mNotchPower = 0;
		}else{
			mNotchPower = n;
		}
		
		NotchPer.Set( cInter.eInter.eSub , Notch_PerList[mNotchPower] , 0.3f );
		ToMaskon();
	}

	public	void	ToBreake(int b){
		if( b < 0 || b >= Breake_PerList.Length ){
			mBreakePower = 0;
		}else{
			mBreakePower = b;
		}
		BreakePer.Set( cInter.eInter.eSub , Breake_PerList[mBreakePower] , 0.3f );
		ToMaskon();
	}
	public	void	ToMaskon(){
		// Board target is 31 per brake step minus 31 per notch: notch 3 with brake 0 gives -93,
		// notch 0 with brake 5 gives 155.
		MaskonPos.Set( cInter.eInter.eSub , mNotchPower*-31 + mBreakePower*31 , 0.3f );
	}

}
