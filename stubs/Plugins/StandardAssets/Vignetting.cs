// Stand-in for Unity's Standard Assets: Vignetting (an image effect; keeps its fields, draws nothing).
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/Vignette and Chromatic Aberration")]
public class Vignetting : MonoBehaviour
{
	public float intensity = 0.375f;			// darkening of the corners
	public float blur = 0.0f;				// blur towards the corners
	public float chromaticAberration = 0.2f;	// colour fringes towards the corners
}
