/*
 * Stores a volume value and applies it to Unity's global AudioListener volume, through a static
 * instance set in Awake.
 */
using UnityEngine;

public class C_PlayerVolume : MonoBehaviour
{
    // singleton access
    public static C_PlayerVolume m_Instance { get; private set; }
    public float m_Volume;

    void Awake()
    {
        m_Instance = this;
    }
    void Start()
    {
    }
    public void VolumeChange(float val)
    {
        m_Volume = val;
        AudioListener.volume = m_Volume;
    }
}
