// Stand-in for Unity's AudioClip, AudioSource and AudioListener (and the imported UnityEngine.Audio namespace):
// a source "plays" a clip for its length on the unscaled game clock and makes no sound.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine
{
	public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

	public sealed class AudioClip : Object
	{
		int m_Samples;
		int m_Channels = 1;
		int m_Frequency = 44100;
		float[] m_Data;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			if (channels <= 0 || frequency <= 0 || lengthSamples < 0) throw new ArgumentException("AudioClip.Create: bad length, channels or frequency");
			AudioClip c = new AudioClip();
			c.name = name;
			c.m_Samples = lengthSamples;
			c.m_Channels = channels;
			c.m_Frequency = frequency;
			return c;
		}

		public float length { get { return (float)m_Samples / m_Frequency; } }
		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }
		public int frequency { get { return m_Frequency; } }
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }

		public bool GetData(float[] data, int offsetSamples)
		{
			for (int i = 0; i < data.Length; i++)
			{
				int k = offsetSamples * m_Channels + i;
				data[i] = m_Data != null && k < m_Data.Length ? m_Data[k] : 0f;
			}
			return true;
		}
		public bool SetData(float[] data, int offsetSamples)
		{
			if (m_Data == null) m_Data = new float[m_Samples * m_Channels];
			for (int i = 0; i < data.Length && offsetSamples * m_Channels + i < m_Data.Length; i++) m_Data[offsetSamples * m_Channels + i] = data[i];
			return true;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		static float s_Volume = 1f;
		static bool s_Pause;
		static double s_PausedTotal, s_PauseAt;

		public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
		public static bool pause
		{
			get { return s_Pause; }
			set
			{
				if (value == s_Pause) return;
				s_Pause = value;
				if (value) s_PauseAt = Time.s_Unscaled;
				else s_PausedTotal += Time.s_Unscaled - s_PauseAt;
			}
		}

		// the audio clock: unscaled game time, held while the listener is paused
		internal static double Clock(bool ignorePause)
		{
			if (ignorePause) return Time.s_Unscaled;
			return (s_Pause ? s_PauseAt : Time.s_Unscaled) - s_PausedTotal;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		// one playing sound: clock time of its position 0, and its clip
		struct Voice
		{
			public double start;
			public AudioClip clip;
		}

		Voice m_Main;
		bool m_Playing;
		bool m_Paused;
		double m_PauseClock;
		float m_StartPos;
		float m_Volume = 1f;
		float m_Pitch = 1f;
		List<Voice> m_Shots = new List<Voice>();

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public int priority { get; set; } = 128;
		public float panStereo { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float dopplerLevel { get; set; } = 1f;
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch
		{
			get { return m_Pitch; }
			set
			{
				// keep the current positions when the speed changes
				float p = Math.Max(0f, value);
				double now = Now;
				if (m_Playing) m_Main.start = Rebase(m_Main.start, now, p);
				for (int i = 0; i < m_Shots.Count; i++) { Voice v = m_Shots[i]; v.start = Rebase(v.start, now, p); m_Shots[i] = v; }
				m_Pitch = p;
			}
		}

		double Rebase(double start, double now, float newPitch)
		{
			double pos = (now - start) * m_Pitch;
			return newPitch > 0f ? now - pos / newPitch : now;
		}

		double Now { get { return m_Paused ? m_PauseClock : AudioListener.Clock(ignoreListenerPause); } }

		// seconds into the clip of a voice; NaN once it has ended
		double Pos(Voice v, bool looping)
		{
			double pos = (Now - v.start) * m_Pitch;
			float len = v.clip != null ? v.clip.length : 0f;
			if (pos < 0) return pos;
			if (looping && len > 0f) return pos % len;
			return pos < len ? pos : double.NaN;
		}

		void Refresh()
		{
			if (m_Playing && double.IsNaN(Pos(m_Main, loop))) m_Playing = false;
			m_Shots.RemoveAll(v => double.IsNaN(Pos(v, false)));
			if (!m_Playing && m_Shots.Count == 0) m_Paused = false;
		}

		internal override void OnEngineState(bool on)
		{
			if (on) { if (playOnAwake && clip != null) Play(); }
			else Stop();
		}

		public bool isPlaying
		{
			get
			{
				Refresh();
				if (m_Paused) return false;
				return m_Playing || m_Shots.Count > 0;
			}
		}

		public float time
		{
			get
			{
				Refresh();
				if (!m_Playing) return m_StartPos;
				double p = Pos(m_Main, loop);
				return p < 0 ? 0f : (float)p;
			}
			set
			{
				Refresh();
				if (m_Playing) m_Main.start = Now - value / (m_Pitch > 0f ? m_Pitch : 1f);
				else m_StartPos = value;
			}
		}
		public int timeSamples
		{
			get { return clip != null ? (int)(time * clip.frequency) : 0; }
			set { if (clip != null) time = (float)value / clip.frequency; }
		}

		public void Play() { PlayDelayed(0f); }
		public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
		public void PlayDelayed(float delay)
		{
			Refresh();
			if (m_Paused) { m_Paused = false; ShiftAll(AudioListener.Clock(ignoreListenerPause) - m_PauseClock); }
			if (clip == null) { m_Playing = false; return; }
			m_Main.clip = clip;
			m_Main.start = Now + delay - m_StartPos / (m_Pitch > 0f ? m_Pitch : 1f);
			m_StartPos = 0f;
			m_Playing = true;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			Refresh();
			Voice v;
			v.clip = clip;
			v.start = Now;
			m_Shots.Add(v);
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_StartPos = 0f;
			m_Shots.Clear();
		}

		public void Pause()
		{
			Refresh();
			if (m_Paused || (!m_Playing && m_Shots.Count == 0)) return;
			m_PauseClock = AudioListener.Clock(ignoreListenerPause);
			m_Paused = true;
		}

		public void UnPause()
		{
			if (!m_Paused) return;
			m_Paused = false;
			ShiftAll(AudioListener.Clock(ignoreListenerPause) - m_PauseClock);
		}

		void ShiftAll(double d)
		{
			m_Main.start += d;
			for (int i = 0; i < m_Shots.Count; i++) { Voice v = m_Shots[i]; v.start += d; m_Shots[i] = v; }
		}
	}
}
