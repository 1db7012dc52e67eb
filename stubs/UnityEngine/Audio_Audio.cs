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
	public sealed class AudioClip : Object
	{
		int m_Samples;
		int m_Frequency = 44100;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			if (channels <= 0 || frequency <= 0 || lengthSamples < 0) throw new ArgumentException("AudioClip.Create: bad length, channels or frequency");
			AudioClip c = new AudioClip();
			c.name = name;
			c.m_Samples = lengthSamples;
			c.m_Frequency = frequency;
			return c;
		}

		public float length { get { return (float)m_Samples / m_Frequency; } }
	}

	public sealed class AudioListener : Behaviour
	{
		static float s_Volume = 1f;

		public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }

		// the audio clock: unscaled game time
		internal static double Clock(bool ignorePause)
		{
			// ignorePause is ignored because this stub has no listener pause. In Unity,
			// AudioListener.pause halts sources that lack ignoreListenerPause.
			return Time.s_Unscaled;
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
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public bool ignoreListenerPause { get; set; }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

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

		public void Play() { PlayDelayed(0f); }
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
		/// <summary>
		/// volumeScale is ignored here; Unity scales the one-shot's volume by it.
		/// </summary>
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
