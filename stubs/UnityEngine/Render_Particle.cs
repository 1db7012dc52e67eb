// Stand-in for Unity's ParticleSystem (and its MainModule, EmissionModule, MinMaxGradient, MinMaxCurve):
// keeps its settings and play state and counts its particles in game time; draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemGradientMode { Color = 0 }
	public enum ParticleSystemCurveMode { Constant = 0, TwoConstants = 3 }
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public sealed class ParticleSystem : Component
	{
		[Serializable]
		public struct MinMaxGradient
		{
			public ParticleSystemGradientMode mode;
			public Color colorMin;
			public Color colorMax;

			public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; colorMin = color; colorMax = color; }
		}

		[Serializable]
		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode;
			public float constantMin;
			public float constantMax;

			public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constant; constantMax = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
			internal float Mean { get { return mode == ParticleSystemCurveMode.TwoConstants ? (constantMin + constantMax) * 0.5f : constantMax; } }
		}

		public struct MainModule
		{
			internal ParticleSystem m_PS;
			public MinMaxGradient startColor { get { return m_PS.m_StartColor; } set { m_PS.m_StartColor = value; } }
		}

		public struct EmissionModule
		{
			internal ParticleSystem m_PS;
			public bool enabled { get { return m_PS.m_EmissionOn; } set { m_PS.SetEmission(value, m_PS.m_Rate); } }
			public MinMaxCurve rateOverTime { get { return m_PS.m_Rate; } set { m_PS.SetEmission(m_PS.m_EmissionOn, value); } }
		}

		enum State { Untouched, Playing, Paused, Stopped }

		MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
		MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
		float m_Duration = 5f;
		bool m_Loop = true;
		bool m_PlayOnAwake = true;
		float m_SimSpeed = 1f;
		int m_MaxParticles = 1000;
		bool m_EmissionOn = true;
		MinMaxCurve m_Rate = new MinMaxCurve(10f);

		State m_State;
		float m_Start;        // simulation clock at Play
		float m_Clock;        // simulation time (scaled game time x simulationSpeed)
		float m_ClockAt;      // Time.time when m_Clock was brought up to date
		float m_EmitFrom;     // rate emission runs [m_EmitFrom, m_EmitTo)
		float m_EmitTo = float.PositiveInfinity;
		List<Vector2> m_Bursts = new List<Vector2>();  // (birth time, count)

		public MainModule main { get { MainModule m; m.m_PS = this; return m; } }
		public EmissionModule emission { get { EmissionModule e; e.m_PS = this; return e; } }

		void Tick()
		{
			float now = Time.time;
			// Unity starts a play-on-awake system when it awakes. Here it starts at the first call
			// that ticks, so its clock begins then.
			if (m_State == State.Untouched)
			{
				m_ClockAt = now;
				if (m_PlayOnAwake) StartPlay();
				return;
			}
			if (m_State != State.Paused) m_Clock += (now - m_ClockAt) * m_SimSpeed;
			m_ClockAt = now;
		}

		void StartPlay()
		{
			m_State = State.Playing;
			m_Start = m_Clock;
			m_EmitFrom = m_Clock;
			m_EmitTo = float.PositiveInfinity;
		}

		void SetEmission(bool on, MinMaxCurve rate)
		{
			Tick();
			CloseEmission();
			m_EmissionOn = on;
			m_Rate = rate;
			if (m_State == State.Playing || m_State == State.Paused) { m_EmitFrom = m_Clock; m_EmitTo = float.PositiveInfinity; }
		}

		// turns the running rate emission into bursts so that a rate change starts afresh
		void CloseEmission()
		{
			float end = EmitEnd();
			float lt = m_StartLifetime.Mean;
			if (m_EmissionOn && end > m_EmitFrom)
			{
				float from = Math.Max(m_EmitFrom, m_Clock - lt);
				if (end > from) m_Bursts.Add(new Vector2((from + end) * 0.5f, m_Rate.Mean * (end - from)));
			}
			m_EmitFrom = m_EmitTo = m_Clock;
		}

		float EmitEnd()
		{
			float end = Math.Min(m_Clock, m_EmitTo);
			if (!m_Loop) end = Math.Min(end, m_Start + m_Duration);
			return end;
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			Tick();
			if (m_State != State.Playing)
			{
				if (m_State == State.Paused) m_State = State.Playing;
				else { CloseEmission(); StartPlay(); }
			}
			if (withChildren) foreach (ParticleSystem c in Children()) c.Play(false);
		}
		public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			Tick();
			CloseEmission();
			m_State = State.Stopped;
			if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) m_Bursts.Clear();
			if (withChildren) foreach (ParticleSystem c in Children()) c.Stop(false, stopBehavior);
		}
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren)
		{
			Tick();
			m_Bursts.Clear();
			m_EmitFrom = Math.Max(m_EmitFrom, m_Clock);
			if (withChildren) foreach (ParticleSystem c in Children()) c.Clear(false);
		}

		IEnumerable<ParticleSystem> Children()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if ((object)p != this) yield return p;
		}

		public bool isPlaying { get { Tick(); return m_State == State.Playing && (m_Loop || m_Clock - m_Start < m_Duration || particleCount > 0); } }

		/// <summary>
		/// Unity counts the live particles of its simulation. Here the count is estimated as rate ×
		/// emitting time within the last mean lifetime, plus bursts younger than that lifetime,
		/// capped at maxParticles. For example, rate 10 and lifetime 5 give 20 after 2 s and 50
		/// after 8 s.
		/// </summary>
		public int particleCount
		{
			get
			{
				Tick();
				float lt = m_StartLifetime.Mean;
				float n = 0f;
				m_Bursts.RemoveAll(b => m_Clock - b.x >= lt);
				foreach (Vector2 b in m_Bursts) n += b.y;
				if (m_EmissionOn)
				{
					float from = Math.Max(m_EmitFrom, m_Clock - lt), end = EmitEnd();
					if (end > from) n += m_Rate.Mean * (end - from);
				}
				return Math.Min(m_MaxParticles, (int)n);
			}
		}
	}
}
