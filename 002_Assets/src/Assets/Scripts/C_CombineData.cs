/*
 * Serializable container of three lists: render meshes, collider meshes and Matrix4x4 transforms.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class C_CombineData
{
    public List<Mesh> m_CombineMeshes = new List<Mesh>();
    public List<Mesh> m_CombineColliders = new List<Mesh>();
    public List<Matrix4x4> m_CombineMatrix = new List<Matrix4x4>();
}
