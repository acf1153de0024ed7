// Stand-in for Unity's Standard Assets: GrayscaleEffect (the project's version with a 'mix' value; keeps its fields, draws nothing).
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Grayscale")]
public class GrayscaleEffect : ImageEffectBase
{
	public float mix = 0.0f;		// how far the picture is turned to gray (the project's addition)
}
