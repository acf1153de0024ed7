/*
 * Serializable bundle of view-cone and movement settings that a bot state fills in and hands to
 * the bot, as AI_DogOrbit does through CopyViewAndMotion.
 */
using UnityEngine;
using System;

[Serializable]
public class C_ViewAndMotion
{
    public string m_AnimLayer;
	public AudioClip m_BlatherClip = null;

    public float m_ViewConeDistance = 5;
    public float m_ViewConeAngleInDegrees = 35;

    // Speeds are metres per second - within reason
    public float m_Speed = 1;
    public float m_Acceleration = 1;
    public float m_TurnSpeed = 1;
    public float m_PathNodeHug = 1;
	
	public float m_AnimSpeed = 1;
}
