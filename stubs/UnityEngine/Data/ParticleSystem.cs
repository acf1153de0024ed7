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
		public float startLifetime = 5f;
		public int maxParticles = 1000;

		private bool m_Playing;
		private bool m_Paused;
		private float m_StartTime;
		private float m_PausedAt;
		// Death times of the particles made by Emit (readonly: a copy made by Instantiate starts with none).
		private readonly List<float> m_Particles = new List<float>();
		private int m_EmittedTotal;

		private static float Now { get { return Time.time; } }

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
	}
}
