using UnityEngine;

/// <summary>
/// Plays one looping track (BGM, motor, rain, turbine) with its loop points, a fade volume and an
/// override volume. Channel players of cSoundMgr also follow the master BGM volume.
/// </summary>
public class BGMPlayer : MonoBehaviour
{
	//再生元
	public AudioSource Loop_Player;

	//2P画面用の写し (VirtualSound)
	public AudioSource sub_player;

	//cSoundMgrのチャンネル (空きは NoIndex)
	public const int NoIndex = int.MinValue;
	/// <summary>
	/// NoIndex marks a free channel; StopNow always puts it back.
	/// </summary>
	public int Index = NoIndex;

	//マスター音量 (cSoundMgr が入れる)
	public float MasterVol = 1f;

	float[] mTable;
	bool mLoop;
	float mPlayVol = 1f;
	float mOverRide = 1f;
	bool mAbs = false;
	bool mStop = false;
	cInter mVol = new cInter();

	void Awake()
	{
		ChkPlayer();
	}

	void ChkPlayer()
	{
		if (Loop_Player != null) { return; }
		Loop_Player = GetComponent<AudioSource>();
		if (Loop_Player == null)
		{
			Loop_Player = gameObject.AddComponent<AudioSource>();
		}
		Loop_Player.playOnAwake = false;
	}

	//vol は 100 で等倍、t は開始位置 (秒、0未満は頭から)、is_fade で 0.5 秒かけて出す
	public void Play(AudioClip clip, float[] tbl, bool loop, float vol, float t = -1f, bool is_fade = false)
	{
		ChkPlayer();
		Loop_Player.Stop();
		mStop = false;
		mTable = tbl;
		mLoop = loop;
		mPlayVol = vol / 100f;
		if (is_fade)
		{
			// Fade-in: the fade volume goes from 0 to 1 over 0.5 s.
			mVol.Set(cInter.eInter.eSub, 0f, 1f, 0.5f);
		}
		else
		{
			mVol.Set(1f);
		}
		Loop_Player.clip = clip;
		//ループ位置がある時は Update で戻す
		Loop_Player.loop = loop;
		UpdateVol();
		// With no clip the source stays stopped, but loop and volume settings are still applied.
		if (clip == null) { return; }
		// Start positions past the clip end wrap: t = 130 on a 60 s clip starts at 10 s. A t of 0
		// or less starts at the head.
		Loop_Player.time = t > 0f ? Mathf.Repeat(t, clip.length) : 0f;
		Loop_Player.Play();
	}

	public void Stop(float fade)
	{
		if (Loop_Player == null) { return; }
		// A zero fade or a source that is not playing stops at once. Otherwise Update stops it
		// when the fade to 0 ends.
		if (fade <= 0f || !Loop_Player.isPlaying)
		{
			StopNow();
			return;
		}
		mStop = true;
		mVol.Set(cInter.eInter.eFlat, 0f, fade);
	}

	void StopNow()
	{
		mStop = false;
		Loop_Player.Stop();
		if (sub_player != null) { sub_player.Stop(); }
		Index = NoIndex;
	}

	//フェード音量 (0..1) を t 秒で
	public void Vol(float to, float t)
	{
		// During a fade-out the fade volume is locked so the stop still reaches 0.
		if (mStop) { return; }
		mVol.Set(cInter.eInter.eFlat, to, t);
	}

	//外からの音量、is_abs で再生音量とマスターを無視
	public void OverRideVol(float vol, bool is_abs = false)
	{
		mOverRide = vol;
		mAbs = is_abs;
		UpdateVol();
	}

	public void UpdateVol()
	{
		if (Loop_Player == null) { return; }
		// Example: override 0.5, fade 1, play vol 80 (0.8), master 0.5 gives 0.2. With is_abs it
		// is 0.5.
		float vol = mOverRide * mVol.Get();
		if (!mAbs)
		{
			vol *= mPlayVol * MasterVol;
		}
		Loop_Player.volume = vol;
	}

	public void SetTime(float t)
	{
		if (Loop_Player == null || Loop_Player.clip == null) { return; }
		Loop_Player.time = Mathf.Repeat(t, Loop_Player.clip.length);
		if (sub_player != null && sub_player.clip == Loop_Player.clip)
		{
			sub_player.time = Loop_Player.time;
		}
	}

	public float GetTime()
	{
		if (Loop_Player == null) { return 0f; }
		return Loop_Player.time;
	}

	public bool IsPlay()
	{
		return Loop_Player != null && Loop_Player.isPlaying;
	}

	public void Pause(bool flg)
	{
		if (Loop_Player == null || Loop_Player.clip == null) { return; }
		if (flg)
		{
			Loop_Player.Pause();
		}
		else
		{
			Loop_Player.UnPause();
		}
	}

	void Update()
	{
		if (Loop_Player == null) { return; }
		if (!mVol.IsStop())
		{
			// Unscaled time, so fades keep running while the time scale is 0.
			mVol.UpDate(Time.unscaledDeltaTime);
			UpdateVol();
			if (mStop && mVol.IsStop())
			{
				StopNow();
				return;
			}
		}
		ChkLoop();
	}

	//ループ位置で戻す (終わりの一フレーム前で開始位置へ)
	void ChkLoop()
	{
		if (!mLoop || mTable == null || Loop_Player.clip == null || mStop || !Loop_Player.isPlaying) { return; }
		float end = Loop_Player.clip.length;
		// The loop end is mTable[1] only when it lies inside the clip, else the clip end. The
		// start is mTable[0] clamped into 0..end.
		if (mTable.Length > 1 && mTable[1] > 0f && mTable[1] < end) { end = mTable[1]; }
		float start = mTable.Length > 0 ? Mathf.Clamp(mTable[0], 0f, end) : 0f;
		// Jumps back one frame's time before the end, so playback does not run past the loop end.
		if (Loop_Player.time >= end - Time.unscaledDeltaTime)
		{
			Loop_Player.time = start;
		}
	}
}
