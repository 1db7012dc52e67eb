using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the SE, system SE and voice sources, the clips cGameMgr loads into it, and the BGM players
/// by channel id (stage tracks on index-1000, menu tracks on 5000+track, script tracks on
/// ScriptNo*100+no).
/// </summary>
public class cSoundMgr : MonoBehaviour
{
	public AudioSource SE_Player;
	public AudioSource SysSE_Player;

	//commonse
	public AudioClip SelectSE;
	public AudioClip CanselSE;
	public AudioClip EnterSE;
	public AudioClip AssertSE;
	public AudioClip UI_Save;
	public AudioClip UI_Beep;
	public AudioClip UI_Select;
	public AudioClip UI_TglOn;
	public AudioClip UI_TglOff;
	public AudioClip UI_Open;
	public AudioClip UI_Close;

	//btlcommonse
	public AudioClip BtlSE_Hurange;
	public AudioClip BtlSE_Breake;
	public AudioClip Jump;
	public AudioClip LideOn;
	public AudioClip OneLideOn;
	public AudioClip OneTrack;
	public AudioClip BackDrift;
	public AudioClip[] BrakeOut;
	public AudioClip[] Clash;
	public AudioClip[] RainHit;
	public AudioClip[] LFull;
	public AudioClip[] OneClash;
	public AudioClip[] AmbHit_s;
	public AudioClip[] AmbHit_m;

	//タイトル・メニュー
	public AssetBundle TitleCall;
	public AudioClip TitleCallVo;
	public BGM MenuBGM;
	public AssetBundle MenuBGMAB;

	//車両別 (jr2000)
	public BGM TarbineLoop;
	public BGM TarbinSound;
	public BGM EngineSound;
	public AudioClip TarbinEndSE;

	public AudioClip KQVVVF;
	public BGM UV_Moter;
	public AudioClip JR223Hone;
	public AudioClip MuHone;
	public AudioClip PanoHone;
	public AudioClip K800Hone;
	public AudioClip H2300Hone;
	public AudioClip Maroon_Use1;
	public AudioClip Maroon_Use2;
	public AudioClip Maroon_Use3;
	public AudioClip Maroon_Use4;
	public AudioClip Deki_GN_Open;
	public AudioClip Deki_GN_Move;
	public AudioClip Deki_GN_Tamiya;
	public AudioClip Deki_GN_Drive;

	List<BGMPlayer> mBGMList = new List<BGMPlayer>();
	List<AudioSource> mVoList = new List<AudioSource>();
	float mVoVol = 1f;
	bool mInit = false;

	void Awake()
	{
		Init();
	}

	//音源と配列 (cGameMgr が番号で入れる) を用意
	void Init()
	{
		// Public calls may run before Awake, so they call Init themselves, and the flag keeps it
		// to one run.
		if (mInit) { return; }
		mInit = true;
		if (SE_Player == null) { SE_Player = CreateSource("SE_Player"); }
		if (SysSE_Player == null) { SysSE_Player = CreateSource("SysSE_Player"); }
		// Each array gets at least the count cGameMgr fills. A shorter one is replaced by a new
		// all-null array and its clips are dropped. AmbHit_m needs 4.
		BrakeOut = ChkArray(BrakeOut, 3);
		Clash = ChkArray(Clash, 3);
		RainHit = ChkArray(RainHit, 3);
		LFull = ChkArray(LFull, 3);
		OneClash = ChkArray(OneClash, 3);
		AmbHit_s = ChkArray(AmbHit_s, 3);
		AmbHit_m = ChkArray(AmbHit_m, 4);
	}

	AudioClip[] ChkArray(AudioClip[] a, int n)
	{
		// Arrays longer than n are kept as they are.
		if (a != null && a.Length >= n) { return a; }
		return new AudioClip[n];
	}

	AudioSource CreateSource(string name)
	{
		GameObject obj = new GameObject(name);
		obj.transform.SetParent(transform, false);
		AudioSource s = obj.AddComponent<AudioSource>();
		s.playOnAwake = false;
		return s;
	}

	#region BGM
	public BGMPlayer ChkPlayer(int index)
	{
		for (int i = 0; i < mBGMList.Count; i++)
		{
			// Returns null if no player holds the index. Unlike GetPlayer, it never takes one.
			if (mBGMList[i] != null && mBGMList[i].Index == index) { return mBGMList[i]; }
		}
		return null;
	}

	/// <summary>
	/// Prefers the player already on this index, then one freed back to NoIndex, then a new one.
	/// Players are never destroyed.
	/// </summary>
	BGMPlayer GetPlayer(int index)
	{
		BGMPlayer p = ChkPlayer(index);
		if (p != null) { return p; }
		for (int i = 0; i < mBGMList.Count; i++)
		{
			if (mBGMList[i] != null && mBGMList[i].Index == BGMPlayer.NoIndex)
			{
				p = mBGMList[i];
				break;
			}
		}
		if (p == null)
		{
			GameObject obj = new GameObject("BGMPlayer" + mBGMList.Count);
			obj.transform.SetParent(transform, false);
			p = obj.AddComponent<BGMPlayer>();
			mBGMList.Add(p);
		}
		p.Index = index;
		return p;
	}

	public BGMPlayer PlayBGM(int index, BGM bgm, bool is_loop, float vol, float t, bool is_fade)
	{
		Init();
		if (bgm == null)
		{
			Debug.LogError("PlayBGM null " + index);
			return null;
		}
		BGMPlayer p = GetPlayer(index);
		// The master volume is copied when playback starts. Later changes reach running players
		// only through UpdateBGMVol.
		p.MasterVol = SingletonMonoBehaviour<cGameMgr>.Instance.MasterBGMVol.Get();
		p.Play(bgm.loop, bgm.sound_table, is_loop, vol, t, is_fade);
		return p;
	}

	public BGMPlayer PlayBGMTime(int index, BGM bgm, float time, bool is_loop, float vol)
	{
		// The start time goes in as t with fading off.
		return PlayBGM(index, bgm, is_loop, vol, time, false);
	}

	public void ChangeBGMVol(int index, float to, float t)
	{
		BGMPlayer p = ChkPlayer(index);
		if (p != null) { p.Vol(to, t); }
	}

	public bool IsBGMPlay()
	{
		for (int i = 0; i < mBGMList.Count; i++)
		{
			if (mBGMList[i] != null && mBGMList[i].IsPlay()) { return true; }
		}
		return false;
	}

	public bool IsBGMPlay(int index)
	{
		BGMPlayer p = ChkPlayer(index);
		return p != null && p.IsPlay();
	}

	public void StopBGM(int index, float fade_time)
	{
		BGMPlayer p = ChkPlayer(index);
		if (p != null) { p.Stop(fade_time); }
	}

	public void StopAllBGM(float fade_time)
	{
		for (int i = 0; i < mBGMList.Count; i++)
		{
			// Only players holding a channel are stopped. AllStop also covers freed ones.
			if (mBGMList[i] != null && mBGMList[i].Index != BGMPlayer.NoIndex) { mBGMList[i].Stop(fade_time); }
		}
	}

	//flg 0 で再開、それ以外で一時停止
	public void PauseBGM(int index, int flg)
	{
		BGMPlayer p = ChkPlayer(index);
		if (p != null) { p.Pause(flg != 0); }
	}

	//マスターBGM音量を全チャンネルへ
	public void UpdateBGMVol()
	{
		float vol = SingletonMonoBehaviour<cGameMgr>.Instance.MasterBGMVol.Get();
		for (int i = 0; i < mBGMList.Count; i++)
		{
			if (mBGMList[i] == null) { continue; }
			mBGMList[i].MasterVol = vol;
			mBGMList[i].UpdateVol();
		}
	}
	#endregion

	#region SE / Voice
	public void UpdateSEVol(float vol)
	{
		Init();
		SE_Player.volume = vol;
	}

	public void SetSysSEVol(float vol)
	{
		Init();
		SysSE_Player.volume = vol;
	}

	public void SetVoVol(float vol)
	{
		// Stored so voice sources created later start at this volume.
		mVoVol = vol;
		for (int i = 0; i < mVoList.Count; i++)
		{
			if (mVoList[i] != null) { mVoList[i].volume = vol; }
		}
	}

	//空いている声の音源で鳴らす
	public AudioSource PlayVoice(AudioClip clip)
	{
		if (clip == null) { return null; }
		AudioSource s = null;
		// Reuses the first idle voice source. The pool grows when all are busy and never shrinks.
		for (int i = 0; i < mVoList.Count; i++)
		{
			if (mVoList[i] != null && !mVoList[i].isPlaying)
			{
				s = mVoList[i];
				break;
			}
		}
		if (s == null)
		{
			s = CreateSource("Vo_Player" + mVoList.Count);
			mVoList.Add(s);
		}
		s.volume = mVoVol;
		s.clip = clip;
		// Set every time because a reused source may have been left looping.
		s.loop = false;
		s.Play();
		return s;
	}

	public bool IsPlayVo()
	{
		for (int i = 0; i < mVoList.Count; i++)
		{
			if (mVoList[i] != null && mVoList[i].isPlaying) { return true; }
		}
		return false;
	}

	public void AllStop()
	{
		// Init makes sure SE_Player and SysSE_Player exist before Stop is called on them.
		Init();
		for (int i = 0; i < mBGMList.Count; i++)
		{
			if (mBGMList[i] != null) { mBGMList[i].Stop(0f); }
		}
		for (int i = 0; i < mVoList.Count; i++)
		{
			if (mVoList[i] != null) { mVoList[i].Stop(); }
		}
		SE_Player.Stop();
		SysSE_Player.Stop();
	}
	#endregion

	#region 車両別の音
	AssetBundle GetAB(string name)
	{
		return SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle(name);
	}

	AudioClip LoadClip(string ab, string name)
	{
		return SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadAudioClip(GetAB(ab), name);
	}

	//クリップ name とループ位置 name_tbl
	BGM LoadBGM(string ab, string name)
	{
		AudioClip clip = LoadClip(ab, name);
		// Returns null if the clip is missing. The table is optional.
		if (clip == null) { return null; }
		BGM bgm = new BGM(name);
		bgm.loop = clip;
		string tbl = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString(ab, name + "_tbl");
		if (tbl != null)
		{
			bgm.sound_table = new float[2];
			// Splitting on tabs and line breaks accepts both "12.5<TAB>60" and one value per line.
			// Missing values stay 0, and text that is not a number throws.
			string[] read = tbl.Split(new char[] { '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < 2 && i < read.Length; i++)
			{
				bgm.sound_table[i] = float.Parse(read[i], System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		return bgm;
	}

	//タービン (jr2000)
	public void LoadTarbine()
	{
		TarbineLoop = LoadBGM("jr2000", "tarbine_loop");
		TarbinSound = LoadBGM("jr2000", "tarbin");
		EngineSound = LoadBGM("jr2000", "engine");
		TarbinEndSE = LoadClip("jr2000", "tarbin_end");
	}

	public void RemoveTarbine()
	{
		// Only drops the references. The jr2000 bundle stays open in the loader.
		TarbineLoop = null;
		TarbinSound = null;
		EngineSound = null;
		TarbinEndSE = null;
	}

	public void LoadKQVVVF()
	{
		KQVVVF = LoadClip("kq", "vvvf");
	}

	public void Load223Hone()
	{
		JR223Hone = LoadClip("hone", "jr223");
	}

	public void LoadMuHone()
	{
		MuHone = LoadClip("hone", "mu2000");
	}

	public void LoadPanoHone()
	{
		PanoHone = LoadClip("hone", "pano");
	}

	public void LoadK800Hone()
	{
		K800Hone = LoadClip("hone", "k800");
	}

	public void LoadH2300Hone()
	{
		H2300Hone = LoadClip("hone", "h2300");
	}

	public void LoadMaroon()
	{
		Maroon_Use1 = LoadClip("maroon", "use1");
		Maroon_Use2 = LoadClip("maroon", "use2");
		Maroon_Use3 = LoadClip("maroon", "use3");
		Maroon_Use4 = LoadClip("maroon", "use4");
	}

	public void LoadUV()
	{
		UV_Moter = LoadBGM("uv", "uv_moter");
	}

	//AE86 はバンドルを先に開いておく
	public void LoadAE86()
	{
		// Opens and registers the bundle in the loader without loading any asset from it.
		GetAB("ae86");
	}

	public void LoadDeki()
	{
		Deki_GN_Open = LoadClip("deki", "gn_open");
		Deki_GN_Move = LoadClip("deki", "gn_move");
		Deki_GN_Tamiya = LoadClip("deki", "gn_tamiya");
		Deki_GN_Drive = LoadClip("deki", "gn_drive");
	}
	#endregion
}
