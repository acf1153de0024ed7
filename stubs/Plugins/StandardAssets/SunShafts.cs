// Stand-in for Unity's Standard Assets: SunShafts (an image effect; keeps its fields, draws nothing).
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/Sun Shafts")]
public class SunShafts : MonoBehaviour
{
	public Transform sunTransform;
	public Color sunColor = Color.white;
	public float sunShaftIntensity = 1.15f;
}
