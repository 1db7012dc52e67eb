using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The model of one car (under TrainBody.MdlTree): its materials, lights, doors, rain and fire
/// effects and sounds. Special models (DekiBody) override the virtual steps.
/// </summary>
public class TrainBodyData : MonoBehaviour
{
	//車体メッシュのマテリアル一覧（車体色の差し替え先）
	[System.Serializable]
	public class MeshMat
	{
		public string name = "";
		public Renderer mRenderer;
		public Material[] mMatList = new Material[0];
	}

	[System.Serializable]
	public class BodyMat
	{
		public List<MeshMat> MeshList = new List<MeshMat>();
	}

	//ローカル空間のテール（残像）
	[System.Serializable]
	public class LocalTail
	{
		public TrailRenderer mTrail;
		public void ClearMesh()
		{
			if (mTrail != null)
			{
				mTrail.Clear();
			}
		}
	}

	public TrainBody mBody;
	public TrainOrg mTrainOrg;
	public AudioSource mBodyAudio;

	[Header("位置補正")]
	public Transform BodyOffset;
	public float fBodyOffset;
	public float FJOffset;
	public float BJOffset;
	public float PantaOffset;

	[Header("ライト")]
	public Material[] OutLightMat = new Material[0];
	public Color[] LightEmission = new Color[0];
	public Material[] InLightMat = new Material[0];
	public Color[] InLightEmission = new Color[0];
	public GameObject[] FrontLight = new GameObject[0];
	public Transform[] TailLightTree = new Transform[0];
	public TrailRenderer[] TailLight = new TrailRenderer[0];
	public LocalTail[] TailLightLocal = new LocalTail[0];
	public cInter LightPow = new cInter();
	public cInter InLightPow = new cInter();
	public FlashObject[] mFlashObject = new FlashObject[0];

	[Header("車体")]
	public BodyMat mBodyMat = new BodyMat();
	public List<string> AssetNameList = new List<string>();
	public GameObject CabTree;
	public GameObject WndTree;
	public GameObject WiperTree;
	public Transform FrontDoorT;
	public float FrontDoorAngle = 90f;
	public Texture[] ForTex = new Texture[0];
	public Material ForTexMat;

	[Header("雨")]
	public float RainRate;
	public Transform mRainSplushChecker;
	public MoveWindowRain[] WindowRainList = new MoveWindowRain[0];
	public ParticleSystem[] RainParticle = new ParticleSystem[0];
	public ParticleSystem[] RainSplush = new ParticleSystem[0];

	[Header("火災・煙")]
	public Transform FireTree;
	public Light FireLight;
	public GameObject D37_Decal;
	public GameObject D39_Decal;
	public ParticleSystem D37_Smoke;
	public ParticleSystem D39_Smoke;
	public bool IsD39Fire;
	public BodyHitEffect BodyHitParticle;
	public BodyFireParticleEntity BodyFireParticle;
	public ParticleSystem EngineSmoke;

	[Header("音")]
	public AudioClip[] SEList = new AudioClip[0];
	public AudioClip WinSE;

	cInter m_DoorPer = new cInter();
	Transform m_SplushTarget;
	int m_SplushCnt;
	bool m_IsSplush;
	bool m_IsInit;

	//==================================================================================================
	//初期化
	//==================================================================================================
	public virtual void InitTrainBodyData(TrainOrg p)
	{
		// The org is rebound on every call, before the guard, but the setup below runs only once
		// per object.
		mTrainOrg = p;
		if (m_IsInit)
		{
			return;
		}
		m_IsInit = true;
		// Both light levels and the door start from fixed values; the door starts closed (0).
		LightPow.Set(1f);
		InLightPow.Set(1f);
		m_DoorPer.Set(0f);
		if (mBodyAudio == null)
		{
			mBodyAudio = gameObject.GetComponent<AudioSource>();
		}
		if (mBodyAudio == null)
		{
			mBodyAudio = gameObject.AddComponent<AudioSource>();
		}
		// Only when no list was set in the inspector, every child renderer is collected, inactive
		// ones too, with its shared material array.
		if (mBodyMat.MeshList.Count == 0)
		{
			Renderer[] rens = GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < rens.Length; i++)
			{
				MeshMat m = new MeshMat();
				m.name = rens[i].name;
				m.mRenderer = rens[i];
				m.mMatList = rens[i].sharedMaterials;
				mBodyMat.MeshList.Add(m);
			}
		}
		// A fire effect is made only for cars that have a FireTree, and only once; it is placed
		// under FireTree.
		if (FireTree != null && BodyFireParticle == null && SingletonMonoBehaviour<cGameMgr>.Instance.BodyFireParticle != null)
		{
			BodyFireParticle = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<BodyFireParticleEntity>(SingletonMonoBehaviour<cGameMgr>.Instance.BodyFireParticle);
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(FireTree, BodyFireParticle.transform);
		}
		if (BodyHitParticle == null && SingletonMonoBehaviour<cGameMgr>.Instance.BodyHitParticle != null)
		{
			BodyHitParticle = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<BodyHitEffect>(SingletonMonoBehaviour<cGameMgr>.Instance.BodyHitParticle);
			// With worldPositionStays false the hit effect keeps its local offset under this car.
			BodyHitParticle.transform.SetParent(transform, false);
		}
	}

	public virtual void TrainOrgCreateComp()
	{
		// The base emission of each light material is captured here, and ApplyLight scales from
		// it. For example, base (2,2,1) at level 0.5 gives (1,1,0.5). A null material leaves its
		// entry at zero.
		if (LightEmission.Length != OutLightMat.Length)
		{
			LightEmission = new Color[OutLightMat.Length];
		}
		for (int i = 0; i < OutLightMat.Length; i++)
		{
			if (OutLightMat[i] != null)
			{
				LightEmission[i] = OutLightMat[i].GetColor(Define.Shader_EmissionColor);
			}
		}
		if (InLightEmission.Length != InLightMat.Length)
		{
			InLightEmission = new Color[InLightMat.Length];
		}
		for (int i = 0; i < InLightMat.Length; i++)
		{
			if (InLightMat[i] != null)
			{
				InLightEmission[i] = InLightMat[i].GetColor(Define.Shader_EmissionColor);
			}
		}
		// The cab tree is set for the current camera once the train is built.
		ChangeCam();
	}

	public void SetMenuMode(TrainOrg t)
	{
		mTrainOrg = t;
		StopRainParticle();
		SetShowFlontLight(true);
	}

	public void FlashSetup()
	{
		// TrainNo 1 counts as the second player; with no org the first player is assumed.
		bool is_2p = mTrainOrg != null && mTrainOrg.TrainNo == 1;
		for (int i = 0; i < mFlashObject.Length; i++)
		{
			if (mFlashObject[i] == null)
			{
				continue;
			}
			// The target level, not the current one, decides this, so a light in mid-fade is set
			// at once to its end state.
			if (LightPow.GetLast() >= 1f)
			{
				mFlashObject[i].ShowLight(0f, is_2p);
			}
			else
			{
				mFlashObject[i].HideLight(0f, is_2p);
			}
		}
	}

	public virtual void Remove()
	{
		StopRainParticle();
		StopFireParticle();
		m_SplushTarget = null;
	}

	//==================================================================================================
	//更新
	//==================================================================================================
	public virtual void UpdateProc(float t)
	{
		// Colours are pushed only while a fade runs; once it stops, the materials keep their last
		// colour.
		if (!LightPow.IsStop())
		{
			LightPow.UpDate(t);
			ApplyLight();
		}
		if (!InLightPow.IsStop())
		{
			InLightPow.UpDate(t);
			ApplyInLight();
		}
		if (!m_DoorPer.IsStop())
		{
			m_DoorPer.UpDate(t);
			if (FrontDoorT != null)
			{
				// The door turns about Y by minus angle times progress. For example, 90 at 0.5
				// gives -45 degrees.
				FrontDoorT.localRotation = Quaternion.Euler(0f, -FrontDoorAngle * m_DoorPer.Get(), 0f);
			}
		}
		for (int i = 0; i < WindowRainList.Length; i++)
		{
			// Entries are not null-checked here; every slot must be filled.
			if (WindowRainList[i].gameObject.activeSelf) { WindowRainList[i].UpdateProc(t); }
		}
		// 相手の車体が近いと水しぶき
		if (m_SplushTarget != null && RainRate > 0f && m_SplushCnt > 0)
		{
			// m_SplushCnt is a world distance: with 30, the splash plays while the checker is
			// under 30 units away.
			bool is_near = Vector3.Distance(m_SplushTarget.position, transform.position) < m_SplushCnt;
			// Play and Stop are sent only when the state flips, so running particles are not
			// restarted every frame.
			if (is_near != m_IsSplush)
			{
				m_IsSplush = is_near;
				for (int i = 0; i < RainSplush.Length; i++)
				{
					if (RainSplush[i] == null) { continue; }
					if (is_near) { RainSplush[i].Play(); } else { RainSplush[i].Stop(); }
				}
			}
		}
	}

	public virtual void LateUpdateProc(float t)
	{
	}

	public virtual void LateUpdateProc_Sync(float t)
	{
	}

	public virtual void UpdateJump()
	{
	}

	public virtual void UpdateUpDown()
	{
	}

	//==================================================================================================
	//ライト
	//==================================================================================================
	public virtual void SetLight(float p, float t)
	{
		// With t at or below 0 the value is snapped and applied here, since UpdateProc applies
		// only while a fade runs.
		LightPow.Set(cInter.eInter.eAddSub, p, t);
		if (t <= 0f)
		{
			LightPow.Set(p);
			ApplyLight();
		}
		bool is_2p = mTrainOrg != null && mTrainOrg.TrainNo == 1;
		for (int i = 0; i < mFlashObject.Length; i++)
		{
			if (mFlashObject[i] == null)
			{
				continue;
			}
			// Flash objects follow only whether p is above zero, not its size.
			if (p > 0f) { mFlashObject[i].ShowLight(t, is_2p); } else { mFlashObject[i].HideLight(t, is_2p); }
		}
	}

	public virtual void SetInLight(float p, float t)
	{
		InLightPow.Set(cInter.eInter.eAddSub, p, t);
		if (t <= 0f)
		{
			InLightPow.Set(p);
			ApplyInLight();
		}
	}

	void ApplyLight()
	{
		// Bounded by both arrays, so a length mismatch cannot index past either one.
		for (int i = 0; i < OutLightMat.Length && i < LightEmission.Length; i++)
		{
			if (OutLightMat[i] != null)
			{
				// SetColor changes these Material objects, so every renderer sharing one sees the
				// change.
				OutLightMat[i].SetColor(Define.Shader_EmissionColor, LightEmission[i] * LightPow.Get());
			}
		}
	}

	void ApplyInLight()
	{
		for (int i = 0; i < InLightMat.Length && i < InLightEmission.Length; i++)
		{
			if (InLightMat[i] != null)
			{
				InLightMat[i].SetColor(Define.Shader_EmissionColor, InLightEmission[i] * InLightPow.Get());
			}
		}
	}

	public void SetShowFlontLight(bool flg)
	{
		for (int i = 0; i < FrontLight.Length; i++)
		{
			if (FrontLight[i] != null)
			{
				FrontLight[i].SetActive(flg);
			}
		}
	}

	/// <summary>
	/// In daylight the head and room lights are off.
	/// </summary>
	public void SetDayLight()
	{
		SetLight(0f, 0f);
		SetInLight(0f, 0f);
	}

	public virtual void BlindAtk(bool flg)
	{
		SetShowFlontLight(!flg);
	}

	public virtual void ChangeColor(int body_color)
	{
	}

	/// <summary>
	/// The cab interior is shown only from the driver's seat camera.
	/// </summary>
	public void ChangeCam()
	{
		if (CabTree != null && mBody != null)
		{
			CabTree.SetActive(mBody.GetCamPos() == Define.eCamPos.eDriver);
		}
	}

	public void ShowWnd(bool flg)
	{
		if (WndTree != null)
		{
			WndTree.SetActive(flg);
		}
	}

	public void SetWiper(bool flg)
	{
		if (WiperTree != null)
		{
			WiperTree.SetActive(flg);
		}
	}

	public void ChangeForTex(int no)
	{
		// An index outside ForTex is ignored.
		if (ForTexMat != null && no >= 0 && no < ForTex.Length)
		{
			ForTexMat.SetTexture(Define.Shader_MainTex, ForTex[no]);
		}
	}

	/// <summary>
	/// Out-of-service (kaiso) to battle dress: head lights on, room lights on.
	/// </summary>
	public void KaisoToDuel()
	{
		SetLight(1f, 0.5f);
		SetInLight(1f, 0.5f);
	}

	public void FrontDoor(bool is_open, float t, cInter.eInter inter)
	{
		m_DoorPer.Set(inter, is_open ? 1f : 0f, t);
	}

	public bool IsDoorOpen()
	{
		// This uses the target, so it is true as soon as an opening starts, before the door moves.
		return m_DoorPer.GetLast() > 0.5f;
	}

	public bool IsDoorEnd()
	{
		return m_DoorPer.IsStop();
	}

	//==================================================================================================
	//雨
	//==================================================================================================
	//窓の雨 (0で消える)
	public void SetWindowRain(int rain_pow)
	{
		for (int i = 0; i < WindowRainList.Length; i++)
		{
			// Any positive strength shows the full rain; only zero hides it. The fade takes 1.
			WindowRainList[i].SetAlpha(rain_pow > 0 ? 1f : 0f, 1f);
		}
	}

	public void SetRainRate(float rate)
	{
		RainRate = rate;
		RateRainParticle(rate, rate > 0f);
	}

	public void RateRainParticle(float rate, bool is_play)
	{
		for (int i = 0; i < RainParticle.Length; i++)
		{
			if (RainParticle[i] == null)
			{
				continue;
			}
			// The particles stop if either is_play is false or rate is not above zero.
			if (is_play && rate > 0f) { RainParticle[i].Play(); } else { RainParticle[i].Stop(); }
		}
	}

	public void StartRainSplush()
	{
		for (int i = 0; i < RainSplush.Length; i++)
		{
			if (RainSplush[i] != null)
			{
				RainSplush[i].Play();
			}
		}
	}

	/// <summary>
	/// Splash when the other train's checker comes within dist.
	/// </summary>
	public void CreateRainSplush(int dist, Transform checker)
	{
		m_SplushCnt = dist;
		m_SplushTarget = checker;
	}

	public void StopRainParticle()
	{
		RateRainParticle(0f, false);
		for (int i = 0; i < RainSplush.Length; i++)
		{
			if (RainSplush[i] != null)
			{
				RainSplush[i].Stop();
			}
		}
	}

	//==================================================================================================
	//火災
	//==================================================================================================
	public void PlayFireParticle()
	{
		if (BodyFireParticle != null)
		{
			BodyFireParticle.Play();
		}
	}

	public void StopFireParticle()
	{
		if (BodyFireParticle != null)
		{
			BodyFireParticle.Stop();
		}
	}

	public void TrackBom(int mode)
	{
		if (mBody == null || SingletonMonoBehaviour<cGameMgr>.Instance.mTrackBomPrefab == null)
		{
			return;
		}
		for (int i = 0; i < mBody.m_Track.Length; i++)
		{
			if (mBody.m_Track[i] != null)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrackBomPrefab.Bom(mBody.m_Track[i].transform, mode);
			}
		}
	}

	//==================================================================================================
	//音
	//==================================================================================================
	public void PlayHone(AudioClip clip)
	{
		if (mBodyAudio != null && clip != null)
		{
			mBodyAudio.PlayOneShot(clip);
		}
	}

	/// <summary>
	/// play_mode 0 plays once, 1 loops, any other value stops.
	/// </summary>
	public void PlaySE(int index, int play_mode)
	{
		if (mBodyAudio == null || index < 0 || index >= SEList.Length)
		{
			return;
		}
		// Mode 0 leaves the current clip alone. Mode 1 replaces it, and loop stays true after a
		// later Stop.
		if (play_mode == 0)
		{
			mBodyAudio.PlayOneShot(SEList[index]);
		}
		else if (play_mode == 1)
		{
			mBodyAudio.clip = SEList[index];
			mBodyAudio.loop = true;
			mBodyAudio.Play();
		}
		else
		{
			mBodyAudio.Stop();
		}
	}

	public void Win()
	{
		PlayHone(WinSE);
		SetLight(1f, 0f);
	}

	public void EngineStart()
	{
		if (EngineSmoke != null)
		{
			EngineSmoke.Play();
		}
	}

	public virtual void EngineStop()
	{
		if (EngineSmoke != null)
		{
			EngineSmoke.Stop();
		}
	}

	public void TarbinSmoke()
	{
		if (EngineSmoke != null)
		{
			EngineSmoke.Play();
		}
	}

	public void TarbinStart()
	{
		EngineStart();
	}

	//==================================================================================================
	//ドリフト時の見た目
	//==================================================================================================
	public virtual void StartOneDrift(int dir)
	{
	}

	public virtual void ClashOneWheel()
	{
	}

	public virtual void InitOneTrackDriftDir(float t = 0)
	{
	}

	public virtual void StartOneTrackDrift(int dir, float t)
	{
	}

	public virtual void StartRevDrift(int dir, float t)
	{
	}

	public virtual float GetWheelBank()
	{
		// With no body the bank is 0.
		return mBody != null ? mBody.GetOneWheelAngle() : 0f;
	}

	//==================================================================================================
	//特殊車両（Deki）用
	//==================================================================================================
	public virtual void Deki_FrontOpen(float t) { }
	public virtual void Deki_BackOpen(float t) { }
	public virtual void Deki_GN_Move(float t) { }
	public virtual void Deki_TamiyaStart(float t) { }
	public virtual void Deki_GN_Start(float t) { }
	public virtual void Deki_GN_End(float t) { }

	/// <summary>
	/// This yields nothing, so the coroutine ends at once.
	/// </summary>
	public virtual IEnumerator DekiGNProc()
	{
		yield break;
	}

	public virtual void UseTransam(float t) { }
	public virtual void UseTransam() { }
	public virtual void UseGN() { }
	public virtual bool IsUseGN() { return false; }
	public virtual bool IsGNDriveNow() { return false; }
	public virtual bool IsFirstGN() { return false; }
	public virtual bool IsFirstTransam() { return false; }
	public virtual bool IsGNOK() { return false; }
	public virtual bool IsTransamOK() { return false; }
	public virtual bool IsUseTransam() { return false; }
	public virtual bool IsUseTransamNow() { return false; }
}
