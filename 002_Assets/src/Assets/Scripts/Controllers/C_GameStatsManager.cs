/*
 * Holds one C_GameStatsData record of play statistics, reachable through m_Instance, which each
 * Awake sets, so the last instance to wake wins. Reset swaps in a new record with every counter
 * zero and the flag false.
 */
using System;
using UnityEngine;

public class C_GameStatsManager : MonoBehaviour
{
    public static C_GameStatsManager m_Instance { get; private set; } //bit of a hack for now
    public C_GameStatsData m_GameStatsData;

    void Awake()
    {
        m_Instance = this;
    }

    void Start()
    {
    }

    public void Reset()
    {
        m_GameStatsData = new C_GameStatsData();
    }

    void Update()
    {
    }
}

[Serializable]
public class C_GameStatsData
{
    public float m_TimeAlive;
    public int m_RobotsKilled;
    public int m_BandagesUsed;
    public int m_FoodEaten;
    public int m_NumTimesSpotted;
    public int m_ShotsFired;
    public int m_TrapsSprung;
    public int m_AnimalsCooked;
    public int m_TeaDrunk;
    public int m_TimesDied;
    public bool m_UsedIndicators;
}
