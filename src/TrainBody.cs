using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One car of a formation. It runs on its bogies (m_Track) along the rails, and holds the car's
/// battle state (eTrailBtlFlg bits), its drifts, jumps, tilt and crash.
/// </summary>
public class TrainBody : MonoBehaviour
{
	/// <summary>
	/// Each value is a bit index into m_TrainBtlFlg: value f is bit f % 32 of word f / 32. The 40
	/// values fit in two 32-bit words.
	/// </summary>
	public enum eTrailBtlFlg
	{
		eTBF_R_OUT,
		eTBF_L_OUT,
		eTBF_CLASH,
		eTBF_CLASH_FLY,
		eTBF_CLASH_STOP,
		eTBF_DRIFT,
		eTBF_DOSAN_AREA,
		eTBF_DOSAN_SKY,
		eTBF_DOSAN_ENABLE,
		eTBF_DOSAN_BOUND_F,
		eTBF_1WHEEL_DRIFT_R,
		eTBF_1WHEEL_DRIFT_L,
		eTBF_R_WHEEL,
		eTBF_L_WHEEL,
		eTBF_FIRE_BREAKE,
		eTBF_1TRACK_DRIFT_L,
		eTBF_1TRACK_DRIFT_R,
		eTBF_L_MOVE,
		eTBF_R_MOVE,
		eTBF_BL_MOVE,
		eTBF_BR_MOVE,
		eTBF_BL_COMP_TO_END,
		eTBF_BR_COMP_TO_END,
		eTBF_CNG_F_TRACK,
		eTBF_CNG_B_TRACK,
		eTBF_JMP_F_TRACK,
		eTBF_JMP_B_TRACK,
		eTBF_LV_JUMP,
		eTBF_HI_JUMP,
		eTBF_HI_JUMP_NOW,
		eTBF_STOP,
		eTBF_BOOST,
		eTBF_NO_OUTRUN,
		eTBG_FRONT_TRAIN_NO_RUN,
		eTBF_BRIDGE,
		eTBF_F_DRIFT_TO_B_DRIFT,
		eTBF_KUTEN,
		eTBF_ONE_DRIFT_FALSE,
		eTBF_SCRIPT_OUTRUN,
		eTBF_TRACK_CAUTION,
	}

	public enum eTrainCollider
	{
		Top,
		Back,
		Left,
		Right,
	}

	//一台の移動中の台車
	class TrackMove
	{
		/// <summary>
		/// To moves along with travel during the move. Per runs 0 to 1 to blend the bogie from its
		/// own rail onto To.
		/// </summary>
		public bool IsMove;
		public RailPos To = new RailPos();
		public bool IsRev;
		public cInter Per = new cInter();
		public float JumpH;
		public bool IsJump;
	}

	//後で行うドリフト
	class DriftReq
	{
		/// <summary>
		/// A rail change waiting to happen. Len is the travel left before it fires or is dropped.
		/// </summary>
		public bool IsSet;
		public int Track;
		public float Len;
		public bool Jump;
		public float Frame;
		public float JumpH;
		public bool IsBack;
		public int Dir;
	}

	[Header("車体の各点")]
	public Transform BodyPos;
	public Transform MdlTree;
	public Transform PantaTree;
	public Transform FT;
	public Transform BT;
	public Transform FJ;
	public Transform BJ;
	public Transform NormCamPos;
	public Transform BodyUpCam;
	public Transform DriverCamPos;
	public Transform BodyTopPos;
	public Transform TrackCol;
	public Vector3 CamTargetPos;

	[Header("台車")]
	public TrainTrack[] m_Track;
	public TrainTrack DriftTrack;
	public Transform DriftFR;
	public Transform DriftFL;
	public Transform DriftBR;
	public Transform DriftBL;
	public PantaData m_Panta;
	public TrainBodyData mTrainBodyData;

	public TrainOrg mParentOrg;
	public TrainOrgInfo mOrgInfo;
	public int m_OrgNo;
	public bool NoBody;

	public float SaveSpeed;
	public float m_Add;
	public float m_Add_Per = 1f;
	public float ChkFireStop;

	/// <summary>
	/// Two words hold at most 64 flags, which is the limit for the enum.
	/// </summary>
	public cBit32Array m_TrainBtlFlg = new cBit32Array(2);
	public RailPos ToDriftRailLine = new RailPos();
	public cInter m_WheelBank = new cInter();
	public float m_OutPer;
	public float FrontJumpHightPer = 1f;

	public float BodyLength = 20f;
	public float FW_FJ = 2f;
	public float BW_BJ = 2f;
	public float TrackLength = 14f;

	/// <summary>
	/// Always 1 or -1.
	/// </summary>
	int m_Dir = 1;
	float m_Per = 1f;
	float m_Speed;
	float m_FrameSpeed;
	cInter mPrivateSpeed = new cInter();
	bool m_IsFly;
	cInter m_FlyPer = new cInter();
	float m_FlyH;

	/// <summary>
	/// Slot 0 is the front bogie and slot 1 the one behind it.
	/// </summary>
	TrackMove[] m_Move = new TrackMove[2] { new TrackMove(), new TrackMove() };
	DriftReq m_Search = new DriftReq();
	DriftReq m_BackReq = new DriftReq();

	cInter m_FrontJump = new cInter();
	cInter m_BackJump = new cInter();
	float m_FrontJumpH;
	float m_BackJumpH;
	/// <summary>
	/// -1 means no back jump is waiting.
	/// </summary>
	float m_BackJumpWait = -1f;
	float m_BackJumpSec;
	cInter m_UpDown = new cInter();
	cInter m_FrontX = new cInter();

	int m_Huriko;
	cInter m_HurikoAngle = new cInter();
	int m_HurikoRail;
	RailPos m_HurikoPos;

	float m_OneWheelTime;
	cInter m_OneWheelAngle = new cInter();
	cInter m_LiftBank = new cInter();
	cInter m_Katarin = new cInter();

	float m_OldYaw;
	bool m_IsOldYaw;

	AudioClip mHurangeSE;
	AudioClip mBreakeSE;
	float m_WheelFireL;
	float m_WheelFireR;
	TrainAura m_Aura;
	bool m_IsCamTarget;
	Define.eCamPos m_CamPos;
	List<GameObject> m_LayerList = new List<GameObject>();
	List<GameObject> m_LongLayerList = new List<GameObject>();
	bool m_IsInit;

	//==================================================================================================
	//初期化
	//==================================================================================================
	public void InitTrainBody(TrainOrg org, int no, TrainBody prev)
	{
		mParentOrg = org;
		mOrgInfo = org.mBtlTrain.OrgInfo;
		m_OrgNo = no;
		// Only the sign of the formation's direction is kept; 0 counts as forward.
		m_Dir = org.Dir >= 0 ? 1 : -1;
		// The bogie count comes from the notch info, is 2 when that is missing, and is at least 1.
		int track_cnt = mOrgInfo != null && mOrgInfo.pNotch_Info != null ? mOrgInfo.pNotch_Info.TrackCnt : 2;
		if (track_cnt < 1)
		{
			track_cnt = 1;
		}
		// With one bogie, FT and BT are both made at z 0; with more, at +7 and -7.
		CreateTree(track_cnt > 1 ? 7f : 0f);
		// Resizing keeps the assigned bogies by index, and new slots stay null. For example, 3
		// assigned with a count of 2 keeps the first two.
		if (m_Track == null || m_Track.Length != track_cnt)
		{
			TrainTrack[] tracks = new TrainTrack[track_cnt];
			for (int i = 0; m_Track != null && i < m_Track.Length && i < track_cnt; i++)
			{
				tracks[i] = m_Track[i];
			}
			m_Track = tracks;
		}
		// Interpolators are reset only on the first call; later calls keep their state.
		if (!m_IsInit)
		{
			m_IsInit = true;
			mPrivateSpeed.Set(1f);
			m_WheelBank.Set(0f);
			m_OneWheelAngle.Set(0f);
			m_LiftBank.Set(0f);
			m_HurikoAngle.Set(0f);
			m_FrontJump.Set(0f);
			m_BackJump.Set(0f);
			m_UpDown.Set(0f);
			m_FrontX.Set(0f);
			m_Katarin.Set(0f);
			m_FlyPer.Set(0f);
		}
		if (mTrainBodyData != null)
		{
			// The model data gets its back reference before its own init runs.
			mTrainBodyData.mBody = this;
			mTrainBodyData.InitTrainBodyData(org);
		}
	}

	/// <summary>
	/// A model without some of the car's points gets them here, laid out along its local z.
	/// </summary>
	void CreateTree(float track_z)
	{
		// Only missing points are made, and assigned ones are kept. BodyPos comes first because
		// several others are parented to it.
		if (BodyPos == null) { BodyPos = CreateChild(transform, "BodyPos", Vector3.zero); }
		if (MdlTree == null) { MdlTree = CreateChild(BodyPos, "MdlTree", Vector3.zero); }
		if (PantaTree == null) { PantaTree = CreateChild(BodyPos, "PantaTree", new Vector3(0, 4f, 0)); }
		if (FT == null) { FT = CreateChild(transform, "FT", new Vector3(0, 0, track_z)); }
		if (BT == null) { BT = CreateChild(transform, "BT", new Vector3(0, 0, -track_z)); }
		if (FJ == null) { FJ = CreateChild(transform, "FJ", new Vector3(0, 1f, 10f)); }
		if (BJ == null) { BJ = CreateChild(transform, "BJ", new Vector3(0, 1f, -10f)); }
		if (NormCamPos == null) { NormCamPos = CreateChild(BodyPos, "NormCamPos", new Vector3(0, 3f, 10f)); }
		if (BodyUpCam == null) { BodyUpCam = CreateChild(BodyPos, "BodyUpCam", new Vector3(0, 8f, -15f)); }
		if (DriverCamPos == null) { DriverCamPos = CreateChild(BodyPos, "DriverCamPos", new Vector3(0, 3f, 9f)); }
		if (BodyTopPos == null) { BodyTopPos = CreateChild(transform, "BodyTopPos", new Vector3(0, 1f, 10f)); }
		if (TrackCol == null) { TrackCol = CreateChild(transform, "TrackCol", Vector3.zero); }
	}

	static Transform CreateChild(Transform parent, string child_name, Vector3 pos)
	{
		Transform t = new GameObject(child_name).transform;
		// Not keeping the world position makes pos local to the parent.
		t.SetParent(parent, false);
		t.localPosition = pos;
		return t;
	}

	public TrainTrack pTrack(int index)
	{
		if (m_Track == null || index < 0 || index >= m_Track.Length)
		{
			return null;
		}
		return m_Track[index];
	}

	public TrainTrack TopTrack()
	{
		// The top bogie is the first when running forward and the last when reversed. This needs
		// at least one bogie.
		return m_Dir >= 0 || m_Track.Length < 2 ? m_Track[0] : m_Track[m_Track.Length - 1];
	}

	/// <summary>
	/// Length between the joints, and from each end axle to its joint.
	/// </summary>
	public void MathLength()
	{
		// Example: FJ z 10, BJ z -10, FT 7, BT -7, wheel 2.5 give BodyLength 20, FW_FJ 10 - (7 +
		// 1.25) = 1.75, and BW_BJ (-7 - 1.25) + 10 = 1.75.
		BodyLength = Mathf.Abs(FJ.localPosition.z - BJ.localPosition.z);
		float wl = WheelLength();
		FW_FJ = FJ.localPosition.z - (FT.localPosition.z + wl * 0.5f);
		if (m_Track.Length > 1)
		{
			BW_BJ = (BT.localPosition.z - wl * 0.5f) - BJ.localPosition.z;
		}
		else
		{
			// With one bogie, the rear gap is measured from the front bogie.
			BW_BJ = (FT.localPosition.z - wl * 0.5f) - BJ.localPosition.z;
		}
	}

	public void MathTrackLength()
	{
		// 0 with one bogie. FT 7 and BT -7 give 14.
		TrackLength = m_Track.Length > 1 ? FT.localPosition.z - BT.localPosition.z : 0f;
	}

	float WheelLength()
	{
		if (m_Track.Length > 0 && m_Track[0] != null && m_Track[0].FrontWheel != null)
		{
			return m_Track[0].FrontWheel.WheelLength;
		}
		// Falls back to 2.5 when the first bogie has no front wheel.
		return 2.5f;
	}

	public void InitTrackParam()
	{
		// Bogies are set up before the lengths, since MathLength reads the first bogie's wheel.
		for (int i = 0; i < m_Track.Length; i++)
		{
			if (m_Track[i] == null)
			{
				continue;
			}
			m_Track[i].ParentBody = this;
			m_Track[i].CreateTree();
			m_Track[i].ChangeDir(m_Dir);
		}
		if (DriftTrack != null)
		{
			DriftTrack.ParentBody = this;
			DriftTrack.CreateTree();
			// The drift bogie stays hidden until used.
			DriftTrack.gameObject.SetActive(false);
		}
		MathLength();
		MathTrackLength();
	}

	public void CreateCamTarget()
	{
		m_IsCamTarget = true;
		// From now on, CamTargetPos follows BodyTopPos in every pose and late update.
		CamTargetPos = BodyTopPos.position;
	}

	public void InitRailBank()
	{
		m_WheelBank.Set(0f);
		m_OneWheelAngle.Set(0f);
		m_LiftBank.Set(0f);
		m_OutPer = 0f;
		m_IsOldYaw = false;
		m_IsFly = false;
		m_FlyPer.Set(0f);
		mPrivateSpeed.Set(1f);
		m_FrontJump.Set(0f);
		m_BackJump.Set(0f);
		m_BackJumpWait = -1f;
		m_FrontX.Set(0f);
		m_Move[0].IsMove = false;
		m_Move[1].IsMove = false;
		m_Search.IsSet = false;
		m_BackReq.IsSet = false;
		// Clears all 64 flag bits.
		m_TrainBtlFlg.Set(0, 0);
		m_TrainBtlFlg.Set(1, 0);
	}

	/// <summary>
	/// Front axle on pos; the other axles follow behind it by the car's own spacing.
	/// </summary>
	public void InitRailPos(RailPos pos, float fw_fj, Transform prev_joint, Transform prev_drift_joint)
	{
		if (pos == null || pos.r == null)
		{
			return;
		}
		m_Track[0].InitRailPos(pos);
		for (int i = 1; i < m_Track.Length; i++)
		{
			// Bogies are spread evenly over TrackLength behind the first. For example, 3 bogies
			// over 14 sit at 7 and 14 behind. With one bogie the loop never runs, so nothing
			// divides by zero.
			m_Track[i].InitRailPos(m_Track[0].FrontWheel.GetRailPos(-TrackLength * i / (m_Track.Length - 1) * m_Dir));
		}
		// Forgets the old heading, so the first step after placing adds no curve load.
		m_IsOldYaw = false;
		UpdatePose();
	}

	public void ChangeDir(int dir)
	{
		m_Dir = dir >= 0 ? 1 : -1;
		for (int i = 0; i < m_Track.Length; i++)
		{
			if (m_Track[i] != null)
			{
				m_Track[i].Dir = m_Dir;
			}
		}
	}

	public void SetSound(AudioClip hurange, AudioClip breake)
	{
		mHurangeSE = hurange;
		mBreakeSE = breake;
	}

	public void SetBodyColLayer(int layer)
	{
		TrainCollision[] cols = GetComponentsInChildren<TrainCollision>(true);
		for (int i = 0; i < cols.Length; i++)
		{
			cols[i].ParentBody = this;
			cols[i].gameObject.layer = layer;
		}
	}

	public void CreateChangeLayerList(int layer)
	{
		m_LayerList = SearchLayer(layer);
	}

	public void CreateLongChangeLayerList(int layer)
	{
		m_LongLayerList = SearchLayer(layer);
	}

	List<GameObject> SearchLayer(int layer)
	{
		List<GameObject> list = new List<GameObject>();
		Transform[] all = GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < all.Length; i++)
		{
			if (all[i].gameObject.layer == layer)
			{
				list.Add(all[i].gameObject);
			}
		}
		return list;
	}

	public void ChangeLayer(int layer)
	{
		for (int i = 0; i < m_LayerList.Count; i++)
		{
			if (m_LayerList[i] != null)
			{
				m_LayerList[i].layer = layer;
			}
		}
	}

	public void ChangeLongLayer(int layer)
	{
		for (int i = 0; i < m_LongLayerList.Count; i++)
		{
			if (m_LongLayerList[i] != null)
			{
				m_LongLayerList[i].layer = layer;
			}
		}
	}

	public void TrainOrgCreateComp()
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.TrainOrgCreateComp();
		}
		// Only car 0's front bogie plays the running sound.
		SetActiveTrackSound(m_OrgNo == 0, true);
	}

	public List<string> GetAssetName()
	{
		List<string> list = new List<string>();
		if (mTrainBodyData != null)
		{
			list.AddRange(mTrainBodyData.AssetNameList);
		}
		return list;
	}

	public void Remove()
	{
		if (m_Aura != null)
		{
			m_Aura.Remove();
			m_Aura = null;
		}
		if (mTrainBodyData != null)
		{
			mTrainBodyData.Remove();
		}
		m_LayerList.Clear();
		m_LongLayerList.Clear();
	}

	//==================================================================================================
	//フラグ
	//==================================================================================================
	public bool ChkBtlFlg(params eTrailBtlFlg[] flg)
	{
		for (int i = 0; i < flg.Length; i++)
		{
			int f = (int)flg[i];
			// True if any listed flag is set; an empty list gives false. For example, flag 33 is
			// bit 1 of word 1.
			if ((m_TrainBtlFlg.GetFlg(f / 32) & (1u << (f % 32))) != 0)
			{
				return true;
			}
		}
		return false;
	}

	public void SetBtlFlg(eTrailBtlFlg flg, bool on)
	{
		int f = (int)flg;
		uint v = m_TrainBtlFlg.GetFlg(f / 32);
		if (on)
		{
			v |= 1u << (f % 32);
		}
		else
		{
			v &= ~(1u << (f % 32));
		}
		// Writes back only the one word, so flags in the other word are untouched.
		m_TrainBtlFlg.Set(f / 32, v);
	}

	public void SetBtlFlg(eTrailBtlFlg flg, eTrailBtlFlg flg2, bool on)
	{
		SetBtlFlg(flg, on);
		SetBtlFlg(flg2, on);
	}

	public void SetBtlFlg(eTrailBtlFlg[] flg, bool on)
	{
		for (int i = 0; i < flg.Length; i++)
		{
			SetBtlFlg(flg[i], on);
		}
	}

	//==================================================================================================
	//速度
	//==================================================================================================
	public void SpeedSave()
	{
		SaveSpeed = m_Speed * m_Dir;
	}

	public void SetSpeed(float add, float per, float t)
	{
		m_Add = add;
		m_Per = per;
		// 衝突中は加算を落とす
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CLASH))
		{
			// A clash sets the factor to 0.9 at once. One lifted wheel eases it 10% per call
			// toward One_Speed; otherwise it eases back toward 1.
			m_Add_Per = 0.9f;
		}
		else if (ChkBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL, eTrailBtlFlg.eTBF_L_WHEEL) && mOrgInfo != null)
		{
			m_Add_Per = Mathf.Lerp(m_Add_Per, mOrgInfo.pNotch_Info.One_Speed, 0.1f);
		}
		else
		{
			m_Add_Per = Mathf.Lerp(m_Add_Per, 1f, 0.1f);
		}
		float lv = mParentOrg != null ? mParentOrg.GetNowLv() : 1f;
		// Speed is per 60 fps frame. Add 2, per 0.5, level 1 and private 1 give 1. Negative
		// results become 0, so direction comes only from m_Dir.
		m_Speed = m_Add * m_Per * lv * GetPrivateSpeedPer();
		if (m_Speed < 0f)
		{
			m_Speed = 0f;
		}
		// SaveSpeed carries the running direction as its sign.
		SaveSpeed = m_Speed * m_Dir;
	}

	public float GetPrivateSpeedPer()
	{
		return mPrivateSpeed.Get();
	}

	public float GetSpeedNoTimeScale_Frame()
	{
		return m_Speed;
	}

	/// <summary>
	/// Slope of the car in degrees, plus when the front is higher in the running direction.
	/// </summary>
	public float GetBodyLv()
	{
		if (m_Track.Length == 0 || m_Track[0] == null)
		{
			return 0f;
		}
		Vector3 f = m_Track[0].FrontWheel.GetWheelPos();
		Vector3 b = m_Track.Length > 1 ? m_Track[m_Track.Length - 1].FrontWheel.PrevWheel.GetWheelPos() : m_Track[0].FrontWheel.PrevWheel.GetWheelPos();
		float len = Vector3.Distance(f, b);
		if (len <= 0.001f)
		{
			return 0f;
		}
		// For example, the first wheel 1 unit higher than the last over 10 gives asin(0.1), about
		// 5.7°. The clamp keeps rounding from leaving asin's range.
		return Mathf.Asin(Mathf.Clamp((f.y - b.y) / len, -1f, 1f)) * Mathf.Rad2Deg;
	}

	public void ToStop_PrivateSpeed(bool is_slow)
	{
		// A slow stop takes 3 s, otherwise 1 s.
		mPrivateSpeed.Set(cInter.eInter.eSub, 0f, is_slow ? 3f : 1f);
	}

	public void ClashStop()
	{
		SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_STOP, true);
		mPrivateSpeed.Set(cInter.eInter.eSub, 0f, 0.5f);
		if (mParentOrg != null)
		{
			mParentOrg.PlayClash(m_OrgNo);
		}
	}

	/// <summary>
	/// The car leaves the rails: it rises and rolls while its own speed runs out, then lies stopped.
	/// </summary>
	public void Clash_Fly(float h, float sec)
	{
		// Only the first fly counts. Later calls are ignored until InitRailBank clears it.
		if (m_IsFly)
		{
			return;
		}
		m_IsFly = true;
		m_FlyH = h;
		// The rise takes half of sec, and own speed runs out over the whole of sec.
		m_FlyPer.Set(cInter.eInter.eSub, 0f, 1f, sec * 0.5f);
		mPrivateSpeed.Set(cInter.eInter.eSub, 0f, sec);
		if (mParentOrg != null)
		{
			mParentOrg.PlayClash(m_OrgNo);
		}
	}

	//==================================================================================================
	//更新
	//==================================================================================================
	public void StartTrainBodyUpdate(float t)
	{
		if (ChkFireStop > 0f)
		{
			ChkFireStop -= t;
		}
		if (m_OneWheelTime > 0f)
		{
			m_OneWheelTime -= t;
			if (m_OneWheelTime <= 0f)
			{
				EndOneWheel();
			}
		}
	}

	/// <summary>
	/// Moves every axle by the step's distance along the rails, then poses the car.
	/// </summary>
	public void TrainBodyUpdate(float t)
	{
		mPrivateSpeed.UpDate(t);
		// Seconds become 60 fps frames: a step of 1/30 s is 2 frames, so speed 1 moves 2 units.
		m_FrameSpeed = t * 60f;
		float len = m_Speed * m_FrameSpeed * m_Dir;
		bool on_rail = true;
		for (int i = 0; i < m_Track.Length; i++)
		{
			// &= is not short-circuit, so every bogie still moves. Any bogie leaving the rails
			// stops the whole car.
			on_rail &= m_Track[i].Move(len);
			UpdateMove(i, len, t);
		}
		UpdateJump(t, Mathf.Abs(len));
		UpdateDriftReq(Mathf.Abs(len));
		UpdateHurikoRail();
		// 線路の端まで来たら止まる
		if (!on_rail)
		{
			// Unlike ToStop_PrivateSpeed, this stop is instant.
			mPrivateSpeed.Set(0f);
			SetBtlFlg(eTrailBtlFlg.eTBF_STOP, true);
		}
		MathOutRun(Mathf.Abs(len));
		m_LiftBank.UpDate(t);
		// Total wheel roll is the model's bank plus the lift lean.
		m_WheelBank.Set(GetWheelBank() + m_LiftBank.Get());
		UpdatePose();
		// A flight ends as a clash stop once the rise is done and own speed is 0.
		if (m_IsFly && m_FlyPer.IsStop() && GetPrivateSpeedPer() <= 0f)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_FLY, false);
			SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_STOP, true);
		}
	}

	void UpdateMove(int i, float len, float t)
	{
		TrackMove m = m_Move[i];
		if (!m.IsMove)
		{
			return;
		}
		// The target moves with the car, backward on a reversed rail.
		m.To = new RailPos(m.To.r, m.To.p + (m.IsRev ? -len : len));
		m.Per.UpDate(t);
		// If the target rail is lost, the move ends without a rail change.
		if (m.To.r == null)
		{
			EndMove(i, false);
			return;
		}
		if (m.Per.IsStop())
		{
			EndMove(i, true);
		}
	}

	void EndMove(int i, bool is_change)
	{
		TrackMove m = m_Move[i];
		m.IsMove = false;
		if (is_change)
		{
			// The bogie is placed on the target only when the blend has finished.
			m_Track[i].InitRailPos(m.To, m.IsRev);
			if (m.IsJump && mParentOrg != null)
			{
				mParentOrg.PlayLideOn(m_OrgNo);
			}
		}
		SetBtlFlg(i == 0 ? eTrailBtlFlg.eTBF_CNG_F_TRACK : eTrailBtlFlg.eTBF_CNG_B_TRACK, false);
		SetBtlFlg(i == 0 ? eTrailBtlFlg.eTBF_JMP_F_TRACK : eTrailBtlFlg.eTBF_JMP_B_TRACK, false);
		// 全台車が同じ線路に揃えばドリフト終了
		if (!IsMoveNow() && IsSameRail())
		{
			SetBtlFlg(new eTrailBtlFlg[] { eTrailBtlFlg.eTBF_DRIFT, eTrailBtlFlg.eTBF_L_MOVE, eTrailBtlFlg.eTBF_R_MOVE, eTrailBtlFlg.eTBF_BL_MOVE, eTrailBtlFlg.eTBF_BR_MOVE, eTrailBtlFlg.eTBF_BL_COMP_TO_END, eTrailBtlFlg.eTBF_BR_COMP_TO_END, eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT }, false);
			// A one-bogie car not in a one-track drift resets its drift direction.
			if (!ChkBtlFlg(eTrailBtlFlg.eTBF_1TRACK_DRIFT_L, eTrailBtlFlg.eTBF_1TRACK_DRIFT_R) && m_Track.Length == 1 && mTrainBodyData != null)
			{
				mTrainBodyData.InitOneTrackDriftDir(0.2f);
			}
		}
	}

	bool IsMoveNow()
	{
		return m_Move[0].IsMove || m_Move[1].IsMove;
	}

	bool IsSameRail()
	{
		// With one bogie this is always true.
		for (int i = 1; i < m_Track.Length; i++)
		{
			if (m_Track[i].FrontWheel.NowRail == null || m_Track[0].FrontWheel.NowRail == null)
			{
				return false;
			}
			if (m_Track[i].FrontWheel.NowRail.Parent != m_Track[0].FrontWheel.NowRail.Parent)
			{
				return false;
			}
		}
		return true;
	}

	void UpdateJump(float t, float len)
	{
		m_FrontJump.UpDate(t);
		m_BackJump.UpDate(t);
		m_UpDown.UpDate(t);
		m_FrontX.UpDate(t);
		m_Katarin.UpDate(t);
		m_HurikoAngle.UpDate(t);
		m_FlyPer.UpDate(t);
		// The wait runs down by travel, or by 10 per second when that is larger. Stopped, a
		// 14-unit wait ends after 1.4 s.
		if (m_BackJumpWait >= 0f)
		{
			// 停車中でも時間で必ず着地させる
			m_BackJumpWait -= Mathf.Max(len, t * 10f);
			if (m_BackJumpWait < 0f)
			{
				StartBackJump(m_BackJumpH, m_BackJumpSec);
			}
		}
		// Landed only when both jumps are idle, no back jump is waiting, and no descent is still
		// queued.
		bool is_land = m_FrontJump.IsStop() && m_BackJump.IsStop() && m_BackJumpWait < 0f && m_FrontJumpDown <= 0f && m_BackJumpDown <= 0f;
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_HI_JUMP) && is_land)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_HI_JUMP, eTrailBtlFlg.eTBF_HI_JUMP_NOW, false);
		}
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_LV_JUMP) && is_land)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_LV_JUMP, false);
			if (mParentOrg != null)
			{
				mParentOrg.PlayLideOn(m_OrgNo);
			}
		}
	}

	void UpdateDriftReq(float len)
	{
		if (m_Search.IsSet)
		{
			// A search spends travel. A hit before Len runs out changes rail; otherwise the search
			// and the front-to-back flag are dropped.
			m_Search.Len -= len;
			bool hit = m_Search.Dir > 0 ? ChkRight_Rail(m_Search.Track) : ChkLeft_Rail(m_Search.Track);
			if (hit)
			{
				m_Search.IsSet = false;
				SetToRail(m_Search.Track, m_Search.Dir, m_Search.Jump, m_Search.Frame, m_Search.JumpH);
				if (m_Search.Track == 0 && m_Search.IsBack)
				{
					// A front bogie change with IsBack queues the back bogie to follow.
					FrontDrift_To_BackDrift(180f, m_Search.Jump, m_Search.Frame, m_Search.JumpH, m_Search.IsBack, m_Search.Dir);
				}
			}
			else if (m_Search.Len <= 0f)
			{
				m_Search.IsSet = false;
				SetBtlFlg(eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT, false);
			}
		}
		// Waits while the back bogie is still moving and fires once after Len of travel; a miss is
		// dropped. On a hit with IsBack, the next car starts a 60-unit search on its front bogie.
		if (m_BackReq.IsSet && m_Track.Length > 1 && !m_Move[1].IsMove)
		{
			m_BackReq.Len -= len;
			if (m_BackReq.Len <= 0f)
			{
				m_BackReq.IsSet = false;
				bool hit = m_BackReq.Dir > 0 ? ChkRight_Rail(1) : ChkLeft_Rail(1);
				if (hit)
				{
					SetToRail(1, m_BackReq.Dir, m_BackReq.Jump, m_BackReq.Frame, m_BackReq.JumpH);
					TrainBody next = mParentOrg != null ? mParentOrg.GetNextBody(m_OrgNo) : null;
					if (next != null && m_BackReq.IsBack)
					{
						next.SetBtlFlg(eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT, true);
						next.SearchDrift(0, 60f, m_BackReq.Jump, m_BackReq.Frame, m_BackReq.JumpH, m_BackReq.IsBack, m_BackReq.Dir);
					}
				}
			}
		}
	}

	/// <summary>
	/// Curve load from the change of heading per step; 1 at the formation's NowOutRun.
	/// </summary>
	void MathOutRun(float len)
	{
		Vector3 fw = m_Track[0].GetForward();
		float yaw = Mathf.Atan2(fw.x, fw.z) * Mathf.Rad2Deg;
		// On the first step or with no travel, only the heading is stored, and the load eases 10%
		// toward 0.
		if (!m_IsOldYaw || len <= 0f)
		{
			m_OldYaw = yaw;
			m_IsOldYaw = true;
			m_OutPer = Mathf.Lerp(m_OutPer, 0f, 0.1f);
			return;
		}
		// DeltaAngle keeps the change within ±180, so crossing the ±180 line gives no spike.
		float d_yaw = Mathf.DeltaAngle(m_OldYaw, yaw);
		m_OldYaw = yaw;
		// 1フレーム当たりの旋回量×速度が遠心力
		float load = d_yaw / Mathf.Max(m_FrameSpeed, 0.0001f) * m_Speed;
		// For example, a 0.5° turn over 2 frames at speed 2 gives a load of 0.5. With out_run 2
		// the aim is 0.25, and m_OutPer moves 20% toward it. out_run is 2 when there is no parent
		// or NowOutRun is not above 0.
		float out_run = mParentOrg != null && mParentOrg.NowOutRun > 0f ? mParentOrg.NowOutRun : 2f;
		m_OutPer = Mathf.Lerp(m_OutPer, load / out_run, 0.2f);
	}

	//==================================================================================================
	//姿勢
	//==================================================================================================
	Vector3 TrackCenter(int i, out Vector3 fw, out Vector3 up)
	{
		TrainTrack tr = m_Track[i];
		Vector3 c = tr.GetCenter();
		fw = tr.GetForward();
		up = tr.FrontWheel.GetUp();
		TrackMove m = m_Move[i];
		if (m.IsMove && m.To.r != null)
		{
			// The other wheel sits one wheel length behind in the running direction, or ahead on a
			// reversed rail; the centre is their midpoint.
			RailPos back = new RailPos(m.To.r, m.To.p + (m.IsRev ? tr.FrontWheel.WheelLength * m_Dir : -tr.FrontWheel.WheelLength * m_Dir));
			Vector3 to = back.r != null ? (m.To.GetPos() + back.GetPos()) * 0.5f : m.To.GetPos();
			float per = m.Per.Get();
			c = Vector3.Lerp(c, to, per);
			if (m.IsJump)
			{
				// The hop follows a sine and peaks mid-move: at Per 0.5, sin(0.5π) = 1 gives the
				// full JumpH.
				c += up * m.JumpH * Mathf.Sin(per * Mathf.PI);
			}
		}
		return c;
	}

	void UpdatePose()
	{
		// Without a placed front wheel the car is not posed and stays where it is.
		if (m_Track.Length == 0 || m_Track[0] == null || m_Track[0].FrontWheel.NowPos().r == null)
		{
			return;
		}
		Vector3 fw0;
		Vector3 up0;
		Vector3 c0 = TrackCenter(0, out fw0, out up0);
		Vector3 right0 = Vector3.Cross(up0, fw0).normalized;
		// The front bogie rises with its jump and shifts sideways by m_FrontX.
		c0 += up0 * (m_FrontJumpH * m_FrontJump.Get() * FrontJumpHightPer) + right0 * m_FrontX.Get();
		Vector3 c1 = c0;
		Vector3 fw = fw0;
		if (m_Track.Length > 1)
		{
			Vector3 fw1;
			Vector3 up1;
			c1 = TrackCenter(m_Track.Length - 1, out fw1, out up1);
			c1 += up1 * (m_BackJumpH * m_BackJump.Get());
			// Heading runs from the back bogie to the front one. Closer than 0.01 units, the front
			// bogie's own heading is kept.
			if ((c0 - c1).sqrMagnitude > 0.0001f)
			{
				fw = (c0 - c1).normalized;
			}
		}
		Vector3 up = up0;
		// Height follows a quarter sine: at FlyPer 0.5 it is about 0.71 of m_FlyH.
		float fly = m_FlyH * Mathf.Sin(m_FlyPer.Get() * Mathf.PI * 0.5f);
		Quaternion rot = Quaternion.LookRotation(fw, up);
		// Flight adds up to 60° of roll toward the side of m_OutPer, and toward +1 when it is
		// exactly 0.
		float roll = m_HurikoAngle.Get() + m_WheelBank.Get() + m_Katarin.Get() + m_FlyPer.Get() * 60f * Mathf.Sign(m_OutPer == 0f ? 1f : m_OutPer);
		rot = rot * Quaternion.Euler(0f, 0f, -roll);
		Vector3 ft_local = Vector3.Scale(FT.localPosition, transform.localScale);
		// Placed so the scaled FT point lands on the front bogie centre.
		transform.position = c0 - rot * ft_local + up * (m_UpDown.Get() + fly);
		transform.rotation = rot;
		// 台車は車体の後で置く
		for (int i = 0; i < m_Track.Length; i++)
		{
			float x = i == 0 ? m_FrontX.Get() : 0f;
			float y = i == 0 ? m_FrontJumpH * m_FrontJump.Get() * FrontJumpHightPer : m_BackJumpH * m_BackJump.Get();
			m_Track[i].UpdatePose(x, y);
			if (m_Move[i].IsMove)
			{
				Vector3 f;
				Vector3 u;
				// A moving bogie is put on its blended centre, raised by TrackHight.
				m_Track[i].transform.position = TrackCenter(i, out f, out u) + u * m_Track[i].TrackHight;
			}
		}
		if (m_IsCamTarget)
		{
			CamTargetPos = BodyTopPos.position;
		}
	}

	//==================================================================================================
	//脱線・遠心力
	//==================================================================================================
	public bool IsOutRun()
	{
		// A script outrun always derails, NO_OUTRUN never does, and otherwise |m_OutPer| must
		// reach 1.
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_SCRIPT_OUTRUN))
		{
			return true;
		}
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_NO_OUTRUN))
		{
			return false;
		}
		return Mathf.Abs(m_OutPer) >= 1f;
	}

	public void OutRunProc(float t)
	{
		// The limit is 0.6 without notch info.
		float max_out = mOrgInfo != null ? mOrgInfo.pNotch_Info.MaxOutParam : 0.6f;
		bool r_out = m_OutPer >= max_out;
		bool l_out = m_OutPer <= -max_out;
		SetBtlFlg(eTrailBtlFlg.eTBF_R_OUT, r_out);
		SetBtlFlg(eTrailBtlFlg.eTBF_L_OUT, l_out);
		// Unless one-wheeling, a wheel lifts halfway between the limit and 1: a limit of 0.6 gives
		// 0.8. Positive load lifts the left wheel, leaning up to 8°.
		if (!ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L))
		{
			// 遠心力で外側の車輪が浮く
			bool lift = Mathf.Abs(m_OutPer) >= (max_out + 1f) * 0.5f;
			SetBtlFlg(eTrailBtlFlg.eTBF_L_WHEEL, lift && m_OutPer > 0f);
			SetBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL, lift && m_OutPer < 0f);
			m_LiftBank.MathChangeEnd(cInter.eInter.eAddSub, lift ? Mathf.Clamp(m_OutPer, -1f, 1f) * 8f : 0f, 0.2f);
		}
		// Sounds start only while the front bogie's source is idle, so they do not restart every
		// step.
		if ((r_out || l_out) && mHurangeSE != null && pTrack(0) != null && pTrack(0).BodySound != null && pTrack(0).BodySound.isActiveAndEnabled && !pTrack(0).BodySound.isPlaying)
		{
			pTrack(0).BodySound.PlayOneShot(mHurangeSE);
		}
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_FIRE_BREAKE) && mBreakeSE != null && pTrack(0) != null && pTrack(0).BodySound != null && pTrack(0).BodySound.isActiveAndEnabled && !pTrack(0).BodySound.isPlaying)
		{
			pTrack(0).BodySound.PlayOneShot(mBreakeSE);
		}
	}

	//==================================================================================================
	//線路変更
	//==================================================================================================
	/// <summary>
	/// Looks for a parallel rail on the left (in the running direction) of the given bogie and
	/// keeps it in ToDriftRailLine.
	/// </summary>
	public bool ChkLeft_Rail(int track)
	{
		return ChkSideRail(track, -1);
	}

	public bool ChkRight_Rail(int track)
	{
		return ChkSideRail(track, 1);
	}

	bool ChkSideRail(int track, int lr)
	{
		TrainTrack tr = pTrack(track);
		if (tr == null || tr.FrontWheel.NowPos().r == null || SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr == null)
		{
			return false;
		}
		// Searches up to four rail widths away; the side is flipped by m_Dir.
		RailPos pos = SearchSideRail(tr.FrontWheel, lr * m_Dir, tr.RailW * 4f);
		if (pos == null)
		{
			return false;
		}
		// Keeps only the latest hit; a miss leaves the old value.
		ToDriftRailLine.Copy(pos);
		return true;
	}

	/// <summary>
	/// Nearest point abreast on another parallel rail, on side lr (of the formation's +p
	/// direction), no further than max_dist.
	/// </summary>
	RailPos SearchSideRail(TrainWheel wheel, int lr, float max_dist)
	{
		Vector3 pos = wheel.GetWheelPos();
		Vector3 fw = wheel.GetDir();
		Vector3 side = Vector3.Cross(wheel.GetUp(), fw).normalized * lr;
		Rail own = wheel.NowRail.Parent;
		RailPos ret = null;
		float best = max_dist;
		List<Rail> rails = SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.RailList;
		for (int i = 0; i < rails.Count; i++)
		{
			// The car's own rail is skipped.
			if (rails[i] == null || rails[i] == own)
			{
				continue;
			}
			for (int j = 0; j < rails[i].LineList.Count; j++)
			{
				RailLine line = rails[i].LineList[j];
				Vector3 line_fw = line.transform.forward;
				// Only lines within about 25° of parallel (|cos| ≥ 0.9), in either direction.
				if (Mathf.Abs(Vector3.Dot(line_fw, fw)) < 0.9f)
				{
					continue;
				}
				// Projects the wheel onto the line, clamped to its length.
				float p = Mathf.Clamp(Vector3.Dot(pos - line.transform.position, line_fw), 0f, line.Length);
				Vector3 d = line.GetPos(p) - pos;
				float lateral = Vector3.Dot(d, side);
				// Accepted when at least 0.5 to the side, nearer than the best so far, within 1
				// along the heading, and within 2 vertically.
				if (lateral < 0.5f || lateral >= best || Mathf.Abs(Vector3.Dot(d, fw)) > 1f || Mathf.Abs(d.y) > 2f)
				{
					continue;
				}
				best = lateral;
				ret = new RailPos(line, p);
			}
		}
		return ret;
	}

	/// <summary>
	/// Starts moving one bogie onto ToDriftRailLine over frame seconds, with a hop when is_jump.
	/// </summary>
	public void SetToRail(int track, int dir, bool is_jump, float frame, float jump_h)
	{
		TrainTrack tr = pTrack(track);
		if (tr == null || ToDriftRailLine.r == null)
		{
			return;
		}
		// Track 0 uses slot 0; any other track uses slot 1.
		TrackMove m = m_Move[track < 2 ? track : 1];
		m.IsMove = true;
		m.To = new RailPos();
		m.To.Copy(ToDriftRailLine);
		// 向きの逆な線路ならpの進みも逆
		m.IsRev = Vector3.Dot(ToDriftRailLine.GetDir(), tr.FrontWheel.GetDir()) < 0f;
		m.IsJump = is_jump;
		m.JumpH = jump_h;
		// At least 0.01, so the blend never has zero length.
		m.Per.Set(cInter.eInter.eAddSub, 0f, 1f, Mathf.Max(frame, 0.01f));
		SetBtlFlg(eTrailBtlFlg.eTBF_DRIFT, true);
		SetBtlFlg(track == 0 ? eTrailBtlFlg.eTBF_CNG_F_TRACK : eTrailBtlFlg.eTBF_CNG_B_TRACK, true);
		if (is_jump)
		{
			SetBtlFlg(track == 0 ? eTrailBtlFlg.eTBF_JMP_F_TRACK : eTrailBtlFlg.eTBF_JMP_B_TRACK, true);
			if (mParentOrg != null)
			{
				mParentOrg.PlayJump(m_OrgNo, track);
			}
		}
		if (m_Track.Length == 1 && mTrainBodyData != null && dir != 0)
		{
			mTrainBodyData.StartOneTrackDrift(dir, frame);
		}
	}

	public void FrontMoveX(float x, float t, cInter.eInter inter)
	{
		m_FrontX.Set(inter, x, t);
	}

	/// <summary>
	/// After the front bogie has changed rail, the back bogie follows when it reaches the same
	/// place (one bogie spacing later).
	/// </summary>
	public void FrontDrift_To_BackDrift(float max_len, bool jump_flg, float move_frame, float jump_h, bool is_back, int dir)
	{
		if (m_Track.Length < 2)
		{
			return;
		}
		m_BackReq.IsSet = true;
		// The back bogie follows after TrackLength of travel, capped at max_len. This needs two
		// bogies.
		m_BackReq.Len = Mathf.Min(TrackLength, max_len);
		m_BackReq.Jump = jump_flg;
		m_BackReq.Frame = move_frame;
		m_BackReq.JumpH = jump_h;
		m_BackReq.IsBack = is_back;
		m_BackReq.Dir = dir;
	}

	/// <summary>
	/// Keeps looking for the side rail each step for up to search_len of travel.
	/// </summary>
	public void SearchDrift(int track, float search_len, bool jump_flg, float move_frame, float jump_h, bool is_back, int dir)
	{
		m_Search.IsSet = true;
		m_Search.Track = track;
		m_Search.Len = search_len;
		m_Search.Jump = jump_flg;
		m_Search.Frame = move_frame;
		m_Search.JumpH = jump_h;
		m_Search.IsBack = is_back;
		m_Search.Dir = dir;
	}

	public bool IsDrift()
	{
		return ChkBtlFlg(eTrailBtlFlg.eTBF_DRIFT);
	}

	public void SetDrift2(float per)
	{
		// Only car 0 passes the value to the formation.
		if (mParentOrg != null && m_OrgNo == 0)
		{
			mParentOrg.SetDrift2(per);
		}
	}

	/// <summary>
	/// One-track models lean the single bogie (dir ±1), or end the lean (dir 0).
	/// </summary>
	public void OneTrackDrift(int dir, float frame, float jump)
	{
		if (dir == 0)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_1TRACK_DRIFT_L, eTrailBtlFlg.eTBF_1TRACK_DRIFT_R, false);
			// DRIFT is cleared only when no bogie is mid-move.
			if (!IsMoveNow())
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_DRIFT, false);
			}
			if (mTrainBodyData != null)
			{
				mTrainBodyData.InitOneTrackDriftDir(frame);
			}
			return;
		}
		SetBtlFlg(eTrailBtlFlg.eTBF_DRIFT, true);
		SetBtlFlg(dir < 0 ? eTrailBtlFlg.eTBF_1TRACK_DRIFT_L : eTrailBtlFlg.eTBF_1TRACK_DRIFT_R, true);
		SetBtlFlg(dir < 0 ? eTrailBtlFlg.eTBF_1TRACK_DRIFT_R : eTrailBtlFlg.eTBF_1TRACK_DRIFT_L, false);
		if (mTrainBodyData != null)
		{
			mTrainBodyData.StartOneTrackDrift(dir, frame);
		}
		if (mParentOrg != null)
		{
			mParentOrg.PlayOneWheel();
		}
	}

	public void RevDrift(int dir, float frame, float jump)
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.StartRevDrift(dir, frame);
		}
		if (mParentOrg != null)
		{
			mParentOrg.PlayJump(m_OrgNo, 0);
		}
	}

	//==================================================================================================
	//片輪
	//==================================================================================================
	public bool OneWheelDrift_R()
	{
		return StartOneWheel(1);
	}

	public bool OneWheelDrift_L()
	{
		return StartOneWheel(-1);
	}

	/// <summary>
	/// Held input keeps the lean; it ends 0.2 s after the last call.
	/// </summary>
	bool StartOneWheel(int dir)
	{
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_ONE_DRIFT_FALSE))
		{
			return false;
		}
		// Each call refills the 0.2 s timer; only a new lean starts the model and sound.
		bool is_new = !IsOneWheelDrift();
		m_OneWheelTime = 0.2f;
		SetBtlFlg(dir > 0 ? eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R : eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L, true);
		SetBtlFlg(dir > 0 ? eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L : eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R, false);
		SetBtlFlg(dir > 0 ? eTrailBtlFlg.eTBF_R_WHEEL : eTrailBtlFlg.eTBF_L_WHEEL, true);
		SetBtlFlg(dir > 0 ? eTrailBtlFlg.eTBF_L_WHEEL : eTrailBtlFlg.eTBF_R_WHEEL, false);
		float t = mOrgInfo != null ? mOrgInfo.pNotch_Info.Jump * 0.5f : 0.25f;
		// Leans 15° toward dir over half the notch jump time, or 0.25 s without notch info.
		m_OneWheelAngle.MathChangeEnd(cInter.eInter.eSub, 15f * dir, t);
		if (is_new)
		{
			if (mTrainBodyData != null)
			{
				mTrainBodyData.StartOneDrift(dir);
			}
			if (mParentOrg != null)
			{
				mParentOrg.PlayOneWheel();
			}
		}
		return true;
	}

	void EndOneWheel()
	{
		SetBtlFlg(new eTrailBtlFlg[] { eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L, eTrailBtlFlg.eTBF_R_WHEEL, eTrailBtlFlg.eTBF_L_WHEEL }, false);
		float t = mOrgInfo != null ? mOrgInfo.pNotch_Info.Jump * 0.5f : 0.25f;
		m_OneWheelAngle.MathChangeEnd(cInter.eInter.eAdd, 0f, t);
		if (mTrainBodyData != null)
		{
			mTrainBodyData.StartOneDrift(0);
		}
		if (mParentOrg != null)
		{
			mParentOrg.PlayOneLideOn(m_OrgNo);
		}
	}

	public bool IsOneWheelDrift()
	{
		return ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L);
	}

	public float GetOneWheelAngle()
	{
		return m_OneWheelAngle.Get();
	}

	//==================================================================================================
	//ジャンプ・上下
	//==================================================================================================
	public void SetFrontJump(float h, float sec, bool is_sound, bool is_hi)
	{
		m_FrontJumpH = h;
		// sec is split in two. This rise takes half, and LateJump starts a descent of the other
		// half.
		m_FrontJump.Set(cInter.eInter.eAddSub, 0f, 1f, Mathf.Max(sec * 0.5f, 0.01f));
		m_FrontJumpDown = sec * 0.5f;
		SetBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK, true);
		if (is_hi)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_HI_JUMP, eTrailBtlFlg.eTBF_HI_JUMP_NOW, true);
		}
		if (is_sound && mParentOrg != null)
		{
			mParentOrg.PlayJump(m_OrgNo, 0);
		}
	}
	float m_FrontJumpDown;

	/// <summary>
	/// The back bogie jumps when it reaches the front bogie's take-off point.
	/// </summary>
	public void SetBackJumpRail(float h, float sec, RailLine r, float p)
	{
		m_BackJumpH = h;
		m_BackJumpSec = sec;
		// Starts after TrackLength of travel, or by time; see UpdateJump.
		m_BackJumpWait = TrackLength;
	}

	void StartBackJump(float h, float sec)
	{
		m_BackJumpWait = -1f;
		m_BackJumpH = h;
		m_BackJump.Set(cInter.eInter.eAddSub, 0f, 1f, Mathf.Max(sec * 0.5f, 0.01f));
		m_BackJumpDown = sec * 0.5f;
		SetBtlFlg(eTrailBtlFlg.eTBF_JMP_B_TRACK, true);
	}
	float m_BackJumpDown;

	public float GetFrontJumpPer()
	{
		return m_FrontJump.Get();
	}

	public void Set_UpDown(float h, bool is_now)
	{
		if (is_now)
		{
			// Set at once; otherwise eased over 0.5 s.
			m_UpDown.Set(h);
		}
		else
		{
			m_UpDown.Set(cInter.eInter.eAddSub, h, 0.5f);
		}
	}

	public float GetUpDown()
	{
		return m_UpDown.Get();
	}

	void LateJump()
	{
		// 頂点に達したら下降に入る
		if (m_FrontJump.IsStop() && m_FrontJump.Get() > 0f && m_FrontJumpDown > 0f)
		{
			// At the peak, descends from 1 to 0 over the stored half, once.
			m_FrontJump.Set(cInter.eInter.eAddSub, 1f, 0f, m_FrontJumpDown);
			m_FrontJumpDown = 0f;
		}
		else if (m_FrontJump.IsStop() && m_FrontJumpDown <= 0f && ChkBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK) && !m_Move[0].IsMove)
		{
			// The flag clears only after landing and when the bogie is not mid rail-move.
			SetBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK, false);
		}
		if (m_BackJump.IsStop() && m_BackJump.Get() > 0f && m_BackJumpDown > 0f)
		{
			m_BackJump.Set(cInter.eInter.eAddSub, 1f, 0f, m_BackJumpDown);
			m_BackJumpDown = 0f;
		}
		else if (m_BackJump.IsStop() && m_BackJumpDown <= 0f && ChkBtlFlg(eTrailBtlFlg.eTBF_JMP_B_TRACK) && !m_Move[1].IsMove)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_JMP_B_TRACK, false);
		}
	}

	//==================================================================================================
	//振り子
	//==================================================================================================
	public int GetHuriko()
	{
		return m_Huriko;
	}

	public void SetHuriko(int huriko)
	{
		m_Huriko = huriko;
		UpdateHurikoAngle();
	}

	public void AddHuriko(int add)
	{
		m_Huriko += add;
		UpdateHurikoAngle();
	}

	/// <summary>
	/// Following cars take the tilt when their front axle reaches the leader's rail point.
	/// </summary>
	public void SetHurikoRail(int huriko, RailLine r, float p)
	{
		m_HurikoRail = huriko;
		m_HurikoPos = new RailPos(r, p);
	}

	void UpdateHurikoRail()
	{
		if (m_HurikoPos == null || m_HurikoPos.r == null || m_Track.Length == 0)
		{
			return;
		}
		RailPos now = m_Track[0].FrontWheel.NowPos();
		// Reached when on the same line and at or past the point in the running direction,
		// allowing for a reversed wheel.
		if (now.r == m_HurikoPos.r && (now.p - m_HurikoPos.p) * m_Dir * (m_Track[0].FrontWheel.IsRev() ? -1 : 1) >= 0f)
		{
			m_HurikoPos = null;
			SetHuriko(m_HurikoRail);
		}
	}

	void UpdateHurikoAngle()
	{
		float angle = mParentOrg != null ? mParentOrg.GetHurikoAngle() : 0f;
		// For example, a count of 2 and a formation angle of 5 ease to 10° over 0.3 s.
		m_HurikoAngle.Set(cInter.eInter.eAddSub, m_Huriko * angle, 0.3f);
		if (mHurangeSE != null && pTrack(0) != null && pTrack(0).BodySound != null && pTrack(0).BodySound.isActiveAndEnabled)
		{
			pTrack(0).BodySound.PlayOneShot(mHurangeSE, 0.5f);
		}
	}

	//==================================================================================================
	//フレーム外の更新
	//==================================================================================================
	public void UpDateBodyParam_NoSync(float t)
	{
		m_OneWheelAngle.UpDate(t);
		if (mTrainBodyData != null)
		{
			mTrainBodyData.UpdateProc(t);
		}
		// The bank is recomputed here too, outside the synced step.
		m_WheelBank.Set(GetWheelBank() + m_LiftBank.Get());
		UpdateWheelFire(t);
	}

	public void LateUpdateProc(float t)
	{
		LateJump();
		if (mTrainBodyData != null)
		{
			mTrainBodyData.LateUpdateProc(t);
		}
		if (m_IsCamTarget)
		{
			CamTargetPos = BodyTopPos.position;
		}
	}

	public void LateUpdateProc_Sync(float t)
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.LateUpdateProc_Sync(t);
			mTrainBodyData.UpdateJump();
			mTrainBodyData.UpdateUpDown();
		}
	}

	/// <summary>
	/// Roll of the wheels: the one-wheel lean, or what the car's model answers.
	/// </summary>
	public float GetWheelBank()
	{
		if (mTrainBodyData != null)
		{
			return mTrainBodyData.GetWheelBank();
		}
		return m_OneWheelAngle.Get();
	}

	//==================================================================================================
	//見た目・演出
	//==================================================================================================
	public void SetDraw(bool flg)
	{
		BodyPos.gameObject.SetActive(flg);
		for (int i = 0; i < m_Track.Length; i++)
		{
			if (m_Track[i] != null && m_Track[i].MdlTree != null)
			{
				m_Track[i].MdlTree.gameObject.SetActive(flg);
			}
		}
	}

	public void Sleep(bool flg)
	{
		if (mParentOrg != null)
		{
			mParentOrg.mBtlTrain.SetFlg(16384UL, flg);
		}
		SetDraw(!flg);
		// The running sound comes back only for car 0.
		SetActiveTrackSound(!flg && m_OrgNo == 0, true);
	}

	public void SetTrainCol(bool flg)
	{
		TrainCollision[] cols = GetComponentsInChildren<TrainCollision>(true);
		for (int i = 0; i < cols.Length; i++)
		{
			if (cols[i].mCollider != null)
			{
				cols[i].mCollider.enabled = flg;
			}
		}
	}

	public void SetActiveTrackSound(bool flg, bool is_top_track_only)
	{
		for (int i = 0; i < m_Track.Length; i++)
		{
			if (m_Track[i] != null && m_Track[i].BodySound != null)
			{
				// With is_top_track_only, only bogie 0 sounds.
				m_Track[i].BodySound.enabled = flg && (!is_top_track_only || i == 0);
			}
		}
	}

	public void ChangeCamPos(Define.eCamPos cam_pos)
	{
		m_CamPos = cam_pos;
		if (mTrainBodyData != null)
		{
			mTrainBodyData.ChangeCam();
		}
	}

	public Define.eCamPos GetCamPos()
	{
		return m_CamPos;
	}

	public void SetWiper(bool flg)
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.SetWiper(flg);
		}
	}

	public void SetRainEvent(EventChecker p)
	{
		if (mTrainBodyData != null)
		{
			// Any rain event gives full rate; null gives 0.
			mTrainBodyData.SetRainRate(p != null ? 1f : 0f);
		}
	}

	public void SetWindowRain(int rain_pow)
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.SetWindowRain(rain_pow);
		}
	}

	public void SetRainRate(float rain_pow)
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.SetRainRate(rain_pow);
		}
	}

	/// <summary>
	/// Katarin: the car's rattle; to is the sway angle it eases to.
	/// </summary>
	public void SetKatarin(float to, float t, cInter.eInter inter)
	{
		m_Katarin.Set(inter, to, t);
	}

	public void EngineStart()
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.EngineStart();
		}
	}

	public void EngineStop()
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.EngineStop();
		}
	}

	public void TarbinSmoke()
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.TarbinSmoke();
		}
	}

	public void TarbinStart()
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.TarbinStart();
		}
	}

	public void ChangeForTex(int no)
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.ChangeForTex(no);
		}
	}

	public void KaisoToDuel()
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.KaisoToDuel();
		}
	}

	public void FrontDoor(bool is_open, float t, cInter.eInter inter)
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.FrontDoor(is_open, t, inter);
		}
	}

	public void CreateTrainAura()
	{
		if (m_Aura == null)
		{
			m_Aura = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainAura(this);
		}
	}

	public void SetTrainAura(float alpha, float t)
	{
		CreateTrainAura();
		// The aura is made on first use.
		m_Aura.SetAlpha(alpha, t);
	}

	public void SetWheelFire_L(float t)
	{
		m_WheelFireL = t;
	}

	public void SetWheelFire_R(float t)
	{
		m_WheelFireR = t;
	}

	void UpdateWheelFire(float t)
	{
		if (m_WheelFireL > 0f)
		{
			m_WheelFireL -= t;
			// Fire shows only while moving, but the timer still runs down when stopped.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.TrackFire_L != null && m_Speed > 0f)
			{
				// Falls back to the car's own transform without a drift point.
				SingletonMonoBehaviour<cGameMgr>.Instance.TrackFire_L.Play(DriftFL != null ? DriftFL : transform);
			}
		}
		if (m_WheelFireR > 0f)
		{
			m_WheelFireR -= t;
			if (SingletonMonoBehaviour<cGameMgr>.Instance.TrackFire_R != null && m_Speed > 0f)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.TrackFire_R.Play(DriftFR != null ? DriftFR : transform);
			}
		}
	}

	public void MenuSelect()
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.SetLight(1f, 0.5f);
			mTrainBodyData.SetInLight(1f, 0.5f);
		}
	}

	public void MenuSelectEnd()
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.SetLight(0f, 0.5f);
			mTrainBodyData.SetInLight(0f, 0.5f);
		}
	}

	//==================================================================================================
	//接触
	//==================================================================================================
	public void BodyHit(TrainCollision col, Collision other, TrainCollision hit)
	{
		if (SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr != null && SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.BodyHit(this, col);
		}
		// The clash flag stays set until BodyExit.
		SetBtlFlg(eTrailBtlFlg.eTBF_CLASH, true);
		if (mParentOrg != null)
		{
			mParentOrg.PlayBodyHit_M(m_OrgNo);
		}
		if (SingletonMonoBehaviour<cGameMgr>.Instance.BodyHitParticle != null && col != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.BodyHitParticle.Play(col.transform.position);
		}
	}

	public void BodyStay(TrainCollision col, Collision other, TrainCollision hit)
	{
		SetBtlFlg(eTrailBtlFlg.eTBF_CLASH, true);
	}

	public void BodyExit(TrainCollision col, Collision other, TrainCollision hit)
	{
		SetBtlFlg(eTrailBtlFlg.eTBF_CLASH, false);
	}

	//==================================================================================================
	//位置情報
	//==================================================================================================
	public int GetTopRail()
	{
		RailLine r = GetTopRailLine();
		if (r == null || r.Parent == null)
		{
			// -1 when the front bogie has no rail.
			return -1;
		}
		return r.Parent.RailIndex;
	}

	public RailLine GetTopRailLine()
	{
		if (m_Track == null || m_Track.Length == 0 || m_Track[0] == null || m_Track[0].FrontWheel == null)
		{
			return null;
		}
		return m_Track[0].FrontWheel.NowRail;
	}
}
