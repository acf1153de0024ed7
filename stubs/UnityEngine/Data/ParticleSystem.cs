// Stand-in for the Unity engine: UnityEngine.ParticleSystem (keeps its settings and play state; counts the particles emitted and alive over their lifetime; draws nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace
	{
		Local = 0,
		World = 1,
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public Color startColor = new Color(1f, 1f, 1f, 1f);
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		public float startRotation;
		public float startDelay;
		public float gravityModifier;
		public float playbackSpeed = 1f;
		public bool loop = true;
		public bool playOnAwake = true;
		public int maxParticles = 1000;
		public float duration = 5f;
		public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
		public uint randomSeed;

		private bool m_Playing;
		private bool m_Paused;
		private float m_StartTime;
		private float m_PausedAt;
		// Death times of the particles made by Emit (readonly: a copy made by Instantiate starts with none).
		private readonly List<float> m_Particles = new List<float>();
		private int m_EmittedTotal;

		private static float Now { get { return Time.time; } }

		// Emitting: played, not paused, and (when not looping) still within its duration.
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Paused) return false;
				if (!loop && Now - m_StartTime > startDelay + duration / Mathf.Max(playbackSpeed, 1e-6f))
					m_Playing = false;
				return m_Playing;
			}
		}

		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { return !isPlaying && !m_Paused && particleCount == 0; } }

		// Seconds since Play, on the system's own clock.
		public float time
		{
			get { return m_Playing ? ((m_Paused ? m_PausedAt : Now) - m_StartTime) * playbackSpeed : 0f; }
			set { m_StartTime = (m_Paused ? m_PausedAt : Now) - value / Mathf.Max(playbackSpeed, 1e-6f); }
		}

		// The particles from Emit still within their lifetime.
		public int particleCount
		{
			get
			{
				float now = m_Paused ? m_PausedAt : Now;
				m_Particles.RemoveAll(death => death <= now);
				return m_Particles.Count;
			}
		}

		// How many particles Emit has made in all.
		public int emittedCount { get { return m_EmittedTotal; } }

		public bool IsAlive() { return IsAlive(true); }

		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				if (ps.isPlaying || ps.particleCount > 0) return true;
			return false;
		}

		private ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (ps.m_Paused)
				{
					ps.m_StartTime += Now - ps.m_PausedAt;
					ps.m_Paused = false;
				}
				else if (!ps.m_Playing)
				{
					ps.m_Playing = true;
					ps.m_StartTime = Now;
				}
			}
		}

		// Stops emitting; the particles already out live on.
		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.m_Playing = false;
				ps.m_Paused = false;
			}
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (!ps.m_Paused)
				{
					ps.m_Paused = true;
					ps.m_PausedAt = Now;
				}
			}
		}

		public void Clear() { Clear(true); }

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				ps.m_Particles.Clear();
		}

		// Makes count particles at once (whether or not emission is on), up to maxParticles alive.
		public void Emit(int count)
		{
			float death = (m_Paused ? m_PausedAt : Now) + startLifetime;
			for (int i = 0; i < count && particleCount < maxParticles; i++)
			{
				m_Particles.Add(death);
				m_EmittedTotal++;
			}
		}

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			if (particleCount >= maxParticles) return;
			m_Particles.Add((m_Paused ? m_PausedAt : Now) + lifetime);
			m_EmittedTotal++;
		}

		public void Simulate(float t) { Simulate(t, true, true); }

		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (restart) ps.m_Particles.Clear();
				ps.m_Playing = true;
				ps.m_Paused = true;
				ps.m_PausedAt = Now;
				ps.m_StartTime = Now - t;
			}
		}
	}
}
