using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// Named volume layers for the game's sounds. Each sound asks its layer's volume (GetLayerVolume) or plays through it
/// (PlayClipAtPoint); the game options show one slider per layer group; the volumes are kept in MixerSettings.xml.
/// It sits on the save manager's object (C_SaveManager requires it); the layers themselves are shared by the whole game.
/// </summary>
public class C_AudioLayerManager : MonoBehaviour
{
	public const float DEFAULT_VOLUME = 1.0f;

	// every layer any sound uses
	private static readonly string[] s_LayerNames =
	{
		"世界杂项",		// world misc
		"机器人废语",		// robot chatter and impacts
		"机器人嗓音",		// robot voices and barks
		"机器人海野兽",	// the sea beast
		"玩家系统",		// player system sounds
		"玩家装备",		// player equipment
		"沃尔特斯先生"		// Mr Walters, the voice-over
	};

	// the groups shown as one volume slider each in the game options
	private static readonly List<KeyValuePair<string, string[]>> s_LayerGroups = new List<KeyValuePair<string, string[]>>
	{
		new KeyValuePair<string, string[]>("音效", new string[] { "世界杂项", "玩家系统", "玩家装备" }),
		new KeyValuePair<string, string[]>("机器人", new string[] { "机器人废语", "机器人嗓音", "机器人海野兽" }),
		new KeyValuePair<string, string[]>("语音", new string[] { "沃尔特斯先生" })
	};

	private static Dictionary<string, float> s_Volumes = MakeDefaultVolumes();

	public static IEnumerable<KeyValuePair<string, string[]>> LayerGroups
	{
		get { return s_LayerGroups; }
	}

	public static IEnumerable<string> LayerNames
	{
		get { return s_Volumes.Keys; }
	}

	private static Dictionary<string, float> MakeDefaultVolumes()
	{
		Dictionary<string, float> volumes = new Dictionary<string, float>();
		foreach (string name in s_LayerNames)
		{
			volumes[name] = DEFAULT_VOLUME;
		}
		return volumes;
	}

	public static float GetLayerVolume(string layer)
	{
		float volume;
		if (layer != null && s_Volumes.TryGetValue(layer, out volume))
		{
			return volume;
		}
		return DEFAULT_VOLUME;
	}

	public static void SetLayerVolume(string layer, float volume)
	{
		if (layer == null)
		{
			return;
		}
		s_Volumes[layer] = Mathf.Clamp01(volume);
	}

	public static void ResetLayers()
	{
		s_Volumes = MakeDefaultVolumes();
	}

	/// <summary>
	/// Plays a one-shot clip at a point at its layer's volume.
	/// </summary>
	public static void PlayClipAtPoint(string layer, AudioClip clip, Vector3 position)
	{
		if (clip == null)
		{
			return;
		}
		AudioSource.PlayClipAtPoint(clip, position, GetLayerVolume(layer));
	}

	public static void SaveLayers(string path)
	{
		C_AudioLayerData data = new C_AudioLayerData();
		foreach (KeyValuePair<string, float> layer in s_Volumes)
		{
			data.m_Layers.Add(new C_AudioLayerVolume(layer.Key, layer.Value));
		}

		string folder = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
		{
			Directory.CreateDirectory(folder);
		}

		XmlSerializer xml = new XmlSerializer(typeof(C_AudioLayerData));
		using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
		{
			xml.Serialize(writer, data);
		}
	}

	/// <summary>
	/// Reads the volumes saved in path; layers it does not name keep their volume. A missing or broken file leaves the volumes as they are.
	/// </summary>
	public static void LoadLayers(string path)
	{
		if (!File.Exists(path))
		{
			Debug.Log("No mixer settings at " + path + ", keeping the layer volumes");
			return;
		}

		C_AudioLayerData data;
		try
		{
			XmlSerializer xml = new XmlSerializer(typeof(C_AudioLayerData));
			using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
			{
				data = xml.Deserialize(reader) as C_AudioLayerData;
			}
		}
		catch (InvalidOperationException e)
		{
			Debug.Log("Could not read mixer settings " + path + ": " + e.Message);
			return;
		}

		if (data == null || data.m_Layers == null)
		{
			return;
		}
		foreach (C_AudioLayerVolume layer in data.m_Layers)
		{
			SetLayerVolume(layer.m_Name, layer.m_Volume);
		}
	}
}

/// <summary>
/// The contents of MixerSettings.xml.
/// </summary>
[Serializable]
public class C_AudioLayerData
{
	public List<C_AudioLayerVolume> m_Layers = new List<C_AudioLayerVolume>();
}

[Serializable]
public class C_AudioLayerVolume
{
	public string m_Name;
	public float m_Volume = C_AudioLayerManager.DEFAULT_VOLUME;

	public C_AudioLayerVolume()
	{
	}

	public C_AudioLayerVolume(string name, float volume)
	{
		m_Name = name;
		m_Volume = volume;
	}
}
