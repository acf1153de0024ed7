/*
 * Serializable per-region record: identity, ground centre and minimum radius, parallel prop lists
 * counted by m_NumProps for rebuilding, one combined flag per each of five material slots, and
 * patrol points.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class C_RegionData {
    public string m_RegionName;
    public int m_RegionID;
    public Vector3 m_Centre;
    public Vector3 m_TrueCentre;
    public int m_RegionType;
    public float m_MinRadius;

    // For serialization
    public int m_NumProps;
    public List<int> m_PropIDs = new List<int>();
    public List<Vector3> m_PropPositions = new List<Vector3>();
    public List<Vector3> m_PropRotations = new List<Vector3>();
    public List<Vector3> m_PropScales = new List<Vector3>();
    public bool[] m_HasCombine = new bool[5]; // 5 materials for now

    // For Sample Point T map
    public List<Vector3> m_PatrolPoints = new List<Vector3>();
}
