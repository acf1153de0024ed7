// Stand-in for Unity's Standard Assets: Water (reflective/refractive water; the project's version with m_IsActive; keeps its fields, draws nothing).
using UnityEngine;

[ExecuteInEditMode]
public class Water : MonoBehaviour
{
	public bool m_IsActive = true;		// whether the water renders its reflections (the project's addition)
}
