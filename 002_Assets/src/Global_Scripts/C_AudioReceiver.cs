/*
 * Decides whether this object hears a broadcast sound and raises SoundHeard for listeners such as
 * the hare and the raven; registration with C_AudioBroadcaster follows the component's enabled
 * state.
 */
using System;
using UnityEngine;

public class C_AudioReceiver : MonoBehaviour
{
    public float AudioVolumeThreshold = 0.5f;

    public event EventHandler<SoundHeardEventArgs> SoundHeard;

    private void OnEnable()
    {
        C_AudioBroadcaster.RegisterReceiver(this);
    }

    private void OnDisable()
    {
        C_AudioBroadcaster.DeregisterReceiver(this);
    }

    internal void ReceiveSound(GameObject soundMaker, Vector3 sourcePosition, float volume, int type)
    {
        if (!God.Settings.IgnoreAudio)
        {
            // Loudness falls off linearly with distance. Volume 15 heard from 20 units gives 0.75,
            // which passes the default 0.5; from 30 units it gives exactly 0.5, which is not above
            // the threshold. At zero distance a positive volume gives infinity and is always
            // heard.
            float distance = (sourcePosition - transform.position).magnitude;
            float perceivedVolume = volume / distance;

            if (perceivedVolume > AudioVolumeThreshold)
            {
                OnSoundHeard(new SoundHeardEventArgs(soundMaker, sourcePosition, perceivedVolume, type));
            }
        }
    }

    protected void OnSoundHeard(SoundHeardEventArgs e)
    {
        if (SoundHeard != null)
        {
            SoundHeard(this, e);
        }
    }

    public class SoundHeardEventArgs : EventArgs
    {
        public SoundHeardEventArgs(GameObject source, Vector3 position, float perceivedVolume, int type)
        {
            Source = source;
            Position = position;
            PerceivedVolume = perceivedVolume;
            Type = type;
        }
        public GameObject Source { get; private set; }
        public Vector3 Position { get; private set; }
        public float PerceivedVolume { get; private set; }
        public int Type { get; private set; }
    }
}
