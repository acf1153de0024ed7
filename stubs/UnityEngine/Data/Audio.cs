// Stand-in for the Unity engine: UnityEngine.AudioClip, AudioSource, AudioListener and the audio filters (keep their settings and play state; no sound is made).
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2,
	}

	public enum AudioVelocityUpdateMode
	{
		Auto = 0,
		Fixed = 1,
		Dynamic = 2,
	}

	public sealed class AudioClip : Object
	{
		private int m_Samples;
		private int m_Channels = 1;
		private int m_Frequency = 44100;
		private bool m_IsReady = true;
		private float[] m_Data;

		public bool isReadyToPlay { get { return m_IsReady; } }

		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }
		public int frequency { get { return m_Frequency; } }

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

		public bool GetData(float[] data, int offsetSamples)
		{
			if (m_Data == null) return false;
			int start = offsetSamples * m_Channels;
			for (int i = 0; i < data.Length && start + i < m_Data.Length; i++)
				data[i] = m_Data[start + i];
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			if (m_Data == null) return false;
			int start = offsetSamples * m_Channels;
			for (int i = 0; i < data.Length && start + i < m_Data.Length; i++)
				m_Data[start + i] = data[i];
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;
		public bool bypassEffects;
		public bool bypassListenerEffects;
		public bool bypassReverbZones;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float panLevel = 1f;
		public float pan;
		public float spread;
		public float dopplerLevel = 1f;
		public int priority = 128;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public AudioVelocityUpdateMode velocityUpdateMode = AudioVelocityUpdateMode.Auto;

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

		// Seconds into the playing clip.
		public float time
		{
			get
			{
				if (!m_Playing) return 0f;
				float elapsed = (m_Paused ? m_PausedAt : Now) - m_StartTime;
				float length = m_PlayingClip != null ? m_PlayingClip.length : 0f;
				float t = elapsed * Mathf.Abs(pitch);
				if (loop && length > 0f) t %= length;
				return Mathf.Min(t, length);
			}
			set
			{
				float p = Mathf.Abs(pitch);
				m_StartTime = (m_Paused ? m_PausedAt : Now) - (p > 0f ? value / p : 0f);
			}
		}

		public int timeSamples
		{
			get { return clip != null ? (int)(time * clip.frequency) : 0; }
			set { if (clip != null) time = (float)value / clip.frequency; }
		}

		// The clip last given to PlayOneShot, and how many were given.
		public AudioClip lastOneShotClip { get { return m_LastOneShot; } }
		public int oneShotCount { get { return m_OneShotCount; } }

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

		public void PlayDelayed(float delay)
		{
			Play();
			if (m_Playing) m_StartTime = Now + delay;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
		}

		public void Pause()
		{
			if (!m_Playing || m_Paused) return;
			m_Paused = true;
			m_PausedAt = Now;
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

		// A temporary object with an AudioSource playing the clip at the point, destroyed when the clip ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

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

		public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
	}

	public enum FFTWindow
	{
		Rectangular = 0,
		Triangle = 1,
		Hamming = 2,
		Hanning = 3,
		Blackman = 4,
		BlackmanHarris = 5,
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

		// Pausing the listener pauses every source that does not ignore it; lifting it resumes them.
		public static bool pause
		{
			get { return s_Pause; }
			set
			{
				if (s_Pause == value) return;
				s_Pause = value;
				foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
				{
					if (source.ignoreListenerPause) continue;
					if (value) source.Pause(); else source.Resume();
				}
			}
		}

		public static void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }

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
		public float delay = 40f;
		public float rate = 0.8f;
		public float depth = 0.03f;
		public float feedback;
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
		public float lowpassResonaceQ = 1f;
	}

	public class AudioReverbZone : Behaviour
	{
		public float minDistance = 10f;
		public float maxDistance = 15f;
	}
}
