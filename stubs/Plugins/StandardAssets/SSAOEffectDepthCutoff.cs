// Stand-in for Unity's Standard Assets: SSAOEffectDepthCutoff (the project's ambient-occlusion image effect; keeps its fields, draws nothing).
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/SSAO Depth Cutoff")]
public class SSAOEffectDepthCutoff : MonoBehaviour
{
}
