/*
 * Fans sounds out to every registered C_AudioReceiver. Receivers add and remove themselves through
 * static methods, into one list shared by the whole scene. MakeSound calls each receiver with the
 * maker, position, volume and type, and leaves distance and threshold checks to the receiver. The
 * single scene instance only mirrors the receiver count for the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class C_AudioBroadcaster : MonoBehaviour
{
    [System.Obsolete("Shouldn't be used - this is for inspectability only!")]
    public int RegisteredListeners;

    private static C_AudioBroadcaster _instance;

    public float VolumeFactor = 1.0f;
    /// <summary>
    /// Negative values mark specific sources; the raven broadcasts -1 when it takes off.
    /// </summary>
    public enum TYPE { HunterFootstep = -2, Raven = -1, Generic = 0, TrapSnap = 1 } // the type handed to receivers
    public static class SoundType { public const int Noise = (int)TYPE.Generic; }

    private static List<C_AudioReceiver> _receivers = new List<C_AudioReceiver>();

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogError("Should only have one AudioBroadcaster in the scene.");
        }
    }

    /// <summary>
    /// A repeated registration only warns, so each receiver appears at most once.
    /// </summary>
    public static void RegisterReceiver(C_AudioReceiver receiver)
    {
        if (!_receivers.Contains(receiver))
        {
            _receivers.Add(receiver);
        }
        else
        {
            Debug.LogWarning("Added the same AudioReceiver twice.");
        }
        UpdateInstance();
    }

    public static void DeregisterReceiver(C_AudioReceiver receiver)
    {
        if (_receivers.Contains(receiver))
        {
            _receivers.Remove(receiver);
        }
        else
        {
            Debug.LogWarning("Removed a non-registered AudioReceiver.");
        }
        UpdateInstance();
    }

    /// <summary>
    /// Static, so a sound can be sent even when no broadcaster instance exists.
    /// </summary>
    public static void MakeSound(GameObject soundMaker, Vector3 position, float volume, int type)
    {
        foreach (var receiver in _receivers)
        {
            receiver.ReceiveSound(soundMaker, position, volume, type);
        }
    }

    public static void MakeSound(GameObject soundMaker, Vector3 position, float volume) { MakeSound(soundMaker, position, volume, (int)TYPE.Generic); }

    private static void UpdateInstance()
    {
        if (_instance != null)
        {
            _instance.RegisteredListeners = _receivers.Count;
        }
    }
}
