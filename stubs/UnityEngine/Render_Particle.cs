// Stand-in for Unity's ParticleSystem (and its MainModule, EmissionModule, MinMaxGradient, MinMaxCurve):
// keeps its settings and play state and counts its particles in game time; draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
	public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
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
			public MinMaxGradient(Color min, Color max) { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
			public Color color { get { return colorMax; } set { colorMin = value; colorMax = value; } }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		[Serializable]
		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode;
			public float constantMin;
			public float constantMax;

			public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constant; constantMax = constant; }
			public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
			public float constant { get { return constantMax; } set { constantMin = value; constantMax = value; } }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
			internal float Mean { get { return mode == ParticleSystemCurveMode.TwoConstants ? (constantMin + constantMax) * 0.5f : constantMax; } }
		}

		public struct MainModule
		{
			internal ParticleSystem m_PS;
			public MinMaxGradient startColor { get { return m_PS.m_StartColor; } set { m_PS.m_StartColor = value; } }
			public MinMaxCurve startLifetime { get { return m_PS.m_StartLifetime; } set { m_PS.m_StartLifetime = value; } }
			public MinMaxCurve startSpeed { get { return m_PS.m_StartSpeed; } set { m_PS.m_StartSpeed = value; } }
			public MinMaxCurve startSize { get { return m_PS.m_StartSize; } set { m_PS.m_StartSize = value; } }
			public float duration { get { return m_PS.m_Duration; } set { m_PS.m_Duration = value; } }
			public bool loop { get { return m_PS.m_Loop; } set { m_PS.m_Loop = value; } }
			public bool playOnAwake { get { return m_PS.m_PlayOnAwake; } set { m_PS.m_PlayOnAwake = value; } }
			public float simulationSpeed { get { return m_PS.m_SimSpeed; } set { m_PS.m_SimSpeed = value; } }
			public int maxParticles { get { return m_PS.m_MaxParticles; } set { m_PS.m_MaxParticles = value; } }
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
		MinMaxCurve m_StartSpeed = new MinMaxCurve(5f);
		MinMaxCurve m_StartSize = new MinMaxCurve(1f);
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
		public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			Tick();
			CloseEmission();
			m_State = State.Stopped;
			if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) m_Bursts.Clear();
			if (withChildren) foreach (ParticleSystem c in Children()) c.Stop(false, stopBehavior);
		}
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			Tick();
			if (m_State == State.Playing) m_State = State.Paused;
			if (withChildren) foreach (ParticleSystem c in Children()) c.Pause(false);
		}
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren)
		{
			Tick();
			m_Bursts.Clear();
			m_EmitFrom = Math.Max(m_EmitFrom, m_Clock);
			if (withChildren) foreach (ParticleSystem c in Children()) c.Clear(false);
		}
		public void Emit(int count)
		{
			Tick();
			m_Bursts.Add(new Vector2(m_Clock, count));
		}

		IEnumerable<ParticleSystem> Children()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if ((object)p != this) yield return p;
		}

		public bool isPlaying { get { Tick(); return m_State == State.Playing && (m_Loop || m_Clock - m_Start < m_Duration || particleCount > 0); } }
		public bool isPaused { get { Tick(); return m_State == State.Paused; } }
		public bool isEmitting { get { Tick(); return m_State == State.Playing && m_EmissionOn && (m_Loop || m_Clock - m_Start < m_Duration); } }
		public bool isStopped { get { Tick(); return !isPlaying && !isPaused && particleCount == 0; } }
		public float time { get { Tick(); return m_State == State.Untouched ? 0f : m_Loop ? (m_Clock - m_Start) % m_Duration : Math.Min(m_Clock - m_Start, m_Duration); } }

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
