// Stand-in for the Unity engine: UnityEngine.AudioClip, AudioSource, AudioListener and the audio filters (keep their settings and play state; no sound is made).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private int m_Samples;
		private int m_Channels = 1;
		private int m_Frequency = 44100;
		private float[] m_Data;

		// Seconds: samples per channel over the sample rate.
		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

		// A clip of lengthSamples samples per channel (silent until SetData).
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			if (lengthSamples < 0 || channels <= 0 || frequency <= 0)
				throw new ArgumentException("AudioClip.Create: length, channels and frequency must be positive.");
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Samples = lengthSamples;
			clip.m_Channels = channels;
			clip.m_Frequency = frequency;
			clip.m_Data = new float[lengthSamples * channels];
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float dopplerLevel = 1f;

		protected internal override void OnEngineEnable() { if (playOnAwake && clip != null) Play(); }

		// What was played: the clip and the (real) time it started at; the clip plays for its length over the pitch.
		private bool m_Playing;
		private bool m_Paused;
		private float m_StartTime;
		private float m_PausedAt;
		private AudioClip m_PlayingClip;
		private int m_OneShotCount;
		private AudioClip m_LastOneShot;

		// Sound runs on the real clock: a paused game (timeScale 0) does not stop it.
		private static float Now { get { return Time.realtimeSinceStartup; } }

		private float Duration
		{
			get
			{
				if (m_PlayingClip == null) return 0f;
				float p = Mathf.Abs(pitch);
				return p > 0f ? m_PlayingClip.length / p : float.PositiveInfinity;
			}
		}

		// Playing from Play until the clip's end (for ever when looping); a pause holds it.
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Paused) return false;
				if (loop) return true;
				return Now - m_StartTime <= Duration;
			}
		}

		public void Play() { Play(0UL); }

		// delay: in samples at 44.1 kHz, as Unity 4 counts it.
		public void Play(ulong delay)
		{
			if (clip == null) { m_Playing = false; return; }
			m_PlayingClip = clip;
			m_Playing = true;
			m_Paused = false;
			m_StartTime = Now + (float)delay / 44100f;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
		}

		// Resumes a paused clip by playing again (Unity 4 has no UnPause).
		internal void Resume()
		{
			if (!m_Paused) return;
			m_StartTime += Now - m_PausedAt;
			m_Paused = false;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			m_LastOneShot = clip;
			m_OneShotCount++;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length * Mathf.Max(Time.timeScale, 0.01f));
		}
	}

	public class AudioListener : Behaviour
	{
		private static float s_Volume = 1f;
		private static bool s_Pause;

		public static float volume
		{
			get { return s_Volume; }
			set { s_Volume = value; }
		}

		internal static void Reset()
		{
			s_Volume = 1f;
			s_Pause = false;
		}
	}

	public class AudioChorusFilter : Behaviour
	{
		public float dryMix = 0.5f;
		public float wetMix1 = 0.5f;
		public float wetMix2 = 0.5f;
		public float wetMix3 = 0.5f;
	}
}
