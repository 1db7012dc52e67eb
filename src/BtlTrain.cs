using UnityEngine;

/// <summary>
/// Battle state of one formation: its speed (Add, per 1/60 s frame) and ratio, notch and brake,
/// flag bits, brake/compressor timers, gas turbine, slope level, gauges and the CPU settings.
/// </summary>
[System.Serializable]
public class BtlTrain
{
	public enum eControll
	{
		eRT,
		eMT,
		eCONT_CPU,
	}

	//CPUの動作設定
	[System.Serializable]
	public class CPUProc
	{
		public Define.eCPU m_CPU;
		public float[] param = new float[5];
		public float m_CPUBreakeTime;
		public float m_WaitFrame;
		public uint m_Flg;

		public bool ChkFlg(uint flg)
		{
			// True if any bit of flg is set, not only when all are.
			return (m_Flg & flg) != 0;
		}

		public void SetFlg(uint flg, bool on)
		{
			if (on) { m_Flg |= flg; } else { m_Flg &= ~flg; }
		}
	}

	public TrainOrgInfo OrgInfo;
	public eControll m_Controll = eControll.eRT;
	public CPUProc m_CPUProc = new CPUProc();

	public float m_TrainOrg_Add;
	cInter m_AddPer = new cInter();
	public float NotchPer = 1f;
	public cInter m_SpeedUpFrame = new cInter();
	public cInter m_ClashDownFrame = new cInter();
	public cInter MaroonStarPow = new cInter();

	public int Notch;
	public int Break;
	public int PlaySENotch;

	public ulong m_Flg;

	public float m_Breake_Frame;
	public float m_OldBreake_Frame;
	public float m_Breake_ReleaseFrame;
	public float mLightningFullNotchTime;
	public bool CompFlg;
	public float m_Comp;
	public int m_OutRunCnt;

	public float m_GasTarbinPower = 1f;
	float m_TarbinPer = 1f;
	float m_TurboPer = 1f;
	bool m_IsGasTarbin;

	float m_LvTime;
	float m_LvTo;
	cInter m_TrainLv = new cInter();

	public float MaroonStarParam;
	public float GNParam;

	public BtlTrain()
	{
		InitAdd();
		MaroonStarPow.Set(1f);
		m_TrainLv.Set(0f);
	}

	//==================================================================================================
	//速度
	//==================================================================================================
	public void InitAdd()
	{
		// Resets speed and controls to a standstill: multipliers to 1, notch and brake to 0.
		// Flags, gauges and CPU settings are kept.
		m_TrainOrg_Add = 0f;
		m_AddPer.Set(1f);
		m_SpeedUpFrame.Set(1f);
		m_ClashDownFrame.Set(1f);
		Notch = 0;
		Break = 0;
		m_Breake_Frame = 0f;
		m_OldBreake_Frame = 0f;
	}

	public float GetAdd()
	{
		return m_TrainOrg_Add;
	}

	public void SetAdd(float add, float t = 0f)
	{
		m_TrainOrg_Add = add;
	}

	public void SumAdd(float add, float t)
	{
		m_TrainOrg_Add += add;
	}

	public float GetAddPer()
	{
		return m_AddPer.Get();
	}

	public void SetAddPer(float per, float t)
	{
		if (t <= 0f)
		{
			m_AddPer.Set(per);
			return;
		}
		// Eases to per over t seconds; a t of 0 or less sets it at once.
		m_AddPer.MathChangeEnd(cInter.eInter.eAddSub, per, t);
	}

	public void UpDateBtlParam(float t)
	{
		m_AddPer.UpDate(t);
		m_SpeedUpFrame.UpDate(t);
		m_ClashDownFrame.UpDate(t);
		MaroonStarPow.UpDate(t);
		m_TrainLv.UpDate(t);
		// m_LvTime counts down; IsUpDateLv turns true once it reaches 0.
		if (m_LvTime > 0f)
		{
			m_LvTime -= t;
		}
	}

	//==================================================================================================
	//フラグ
	//==================================================================================================
	public bool ChkFlg(ulong flg)
	{
		// Matches when any bit of flg is set.
		return (m_Flg & flg) != 0;
	}

	public bool ChkFlg(Define.eTrainBtlFlg flg)
	{
		return ChkFlg((ulong)flg);
	}

	public void SetFlg(ulong flg, bool on)
	{
		if (on) { m_Flg |= flg; } else { m_Flg &= ~flg; }
	}

	public void AddOutRunCnt()
	{
		m_OutRunCnt++;
	}

	//==================================================================================================
	//ガスタービン
	//==================================================================================================
	public void GasTarbin(float per)
	{
		m_IsGasTarbin = true;
		m_TarbinPer = per;
		MathTarbin();
	}

	public void TarbinStop()
	{
		m_IsGasTarbin = false;
		MathTarbin();
	}

	public bool IsGasTarbin()
	{
		return m_IsGasTarbin;
	}

	public void Turbo(float per)
	{
		m_TurboPer = per;
		MathTarbin();
	}

	void MathTarbin()
	{
		// The turbine factor applies only while the turbine runs; turbo always multiplies. Turbine
		// 0.8 with turbo 1.5 gives 1.2; with the turbine stopped it gives 1.5.
		m_GasTarbinPower = (m_IsGasTarbin ? m_TarbinPer : 1f) * m_TurboPer;
	}

	//==================================================================================================
	//勾配
	//==================================================================================================
	public bool IsUpDateLv()
	{
		return m_LvTime <= 0f;
	}

	public void InitTrainLv(float lv)
	{
		m_LvTo = lv;
		// Delays the first slope update by 0.1 s.
		m_LvTime = 0.1f;
	}

	public void MathLv()
	{
		// Eases toward the target level over 1 s from wherever it is when called.
		m_TrainLv.MathChangeEnd(cInter.eInter.eAddSub, m_LvTo, 1f);
	}

	public float GetTrainLv()
	{
		return m_TrainLv.Get();
	}

	//==================================================================================================
	//ゲージ
	//==================================================================================================
	/// <summary>
	/// Maroon stars build while the drift multiplier is above 1; four stars (40) at most.
	/// </summary>
	public void UpdateMaroonStar(float t, float drift_per)
	{
		if (drift_per > 1f && m_TrainOrg_Add > 0f)
		{
			// t * 60 counts 1/60 s frames. A drift of 1.5 held for 1 s adds 30, so the cap of 40
			// is reached in about 1.3 s. Stars build only while moving forward.
			MaroonStarParam += t * (drift_per - 1f) * 60f;
		}
		if (MaroonStarParam > 40f)
		{
			MaroonStarParam = 40f;
		}
	}

	/// <summary>
	/// The GN gauge fills with distance run, 100 at most.
	/// </summary>
	public void UpdateGN(float t)
	{
		// Grows by speed times t, so Add 2 fills it after t totals 50.
		GNParam += m_TrainOrg_Add * t;
		if (GNParam > 100f)
		{
			GNParam = 100f;
		}
	}

	//==================================================================================================
	//CPU
	//==================================================================================================
	public bool IsScriptSpeed()
	{
		return m_CPUProc.ChkFlg((uint)TrainData.eCPUBit.Event);
	}

	public void SetCPUFlg(uint flg, bool on)
	{
		m_CPUProc.SetFlg(flg, on);
	}

	public void SetCPUFlg(TrainData.eCPUBit flg, bool on)
	{
		m_CPUProc.SetFlg((uint)flg, on);
	}

	public void SetCPUMode(cpu_data p)
	{
		m_CPUProc.m_CPU = (Define.eCPU)p.run_type;
		// Order of param: min_len, max_len, max_speed, min_speed, p1.
		m_CPUProc.param = new float[5] { p.min_len, p.max_len, p.max_speed, p.min_speed, p.p1 };
		ChangeCPURoot(p.rail);
	}

	public void SetCPUMode(Define.eCPU cpu, float[] param)
	{
		m_CPUProc.m_CPU = cpu;
		// Cloned so that later changes to the caller's array leave this train's settings as they
		// are.
		m_CPUProc.param = (float[])param.Clone();
		// -1 as rail when no cpu_data row supplies one.
		ChangeCPURoot(-1);
	}

	void ChangeCPURoot(int rail)
	{
		Controll con = SingletonMonoBehaviour<cGameMgr>.Instance.mControll;
		// Only the train the CPU root is driving switches its route now. Any other train just
		// stores the mode.
		if (con != null && con.mCPURoot != null && con.mCPURoot.mCPUTrain != null && con.mCPURoot.mCPUTrain.mBtlTrain == this)
		{
			con.mCPURoot.ChangeCPUMode(rail);
		}
	}

	/// <summary>
	/// The CPU keeps braking for t seconds (CPURoot holds flag 2 meanwhile).
	/// </summary>
	public void SetCpuBreake(float t)
	{
		m_CPUProc.m_CPUBreakeTime = t;
		// Flag bit 2 is set while the time is positive and cleared when t is 0 or less.
		SetFlg(2UL, t > 0f);
	}
}
