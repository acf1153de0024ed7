/*
 * Serializable record of player options; the field initializers are the values a new instance
 * starts with.
 */
using UnityEngine;
using System;

[System.Serializable]
public class C_GameOptionsData 
{
    public int m_TotalPoints = 0;
    public bool m_IsVerbose = false;
    public bool m_UseIndicators = false;
    public bool m_IsMale = true;
    public float m_VolumeLevel = 1.0f;

    public C_GameOptionsData()
    {
    }
}
