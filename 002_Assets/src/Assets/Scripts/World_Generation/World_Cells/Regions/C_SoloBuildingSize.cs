/*
 * Solo-building prefab settings: size, garden switch and bonfire offset.
 */
using UnityEngine;

public class C_SoloBuildingSize : MonoBehaviour {
    public float m_MinSize;
    public int m_GardenType;
    public Vector3 m_FireOffset;
}
