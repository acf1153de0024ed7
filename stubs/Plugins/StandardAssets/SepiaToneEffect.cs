// Stand-in for Unity's Standard Assets: SepiaToneEffect (an image effect; plain, draws nothing).
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Sepia Tone")]
public class SepiaToneEffect : ImageEffectBase
{
}
