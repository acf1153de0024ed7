/*
 * Serializable settings for one NPC stage: trigger values, bot counts, squad size limits and
 * flags. The travelling squad state reads m_PatrolIdleAtHubTime as its idle wait at each hub.
 */
using System;
using UnityEngine;

[Serializable]
public class S_NPCStage 
{
    public int m_AfterTime;
    public int m_FragCountTrigger;
    public int m_DesiredBotsPerFaction = 10;
    public int m_MinSquadSize = 1;
    public int m_MaxSquadSize = 4;
    public float m_PatrolIdleAtHubTime; //this is specific for island one

    public int m_DesiredNumDogs = 5;
    public int m_DesiredNumGuardedPeices = 3;
    public int m_DesiredNumGuardedDoors = 30;
    public int m_DesiredNumSquires = 3;
    public int m_DesiredNumScareCrows = 3;
    public int m_DesiredNumPoachers = 3;
    public int m_DesiredNumRiders = 2;
    public bool m_HasBalloon;
    public bool m_HasLandowner;

}
