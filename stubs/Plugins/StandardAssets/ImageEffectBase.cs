// Stand-in for Unity's Standard Assets: ImageEffectBase (base of the camera image effects; makes its Material from 'shader'; draws nothing).
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour
{
	/// Provides a shader property that is set in the inspector
	/// and a material instantiated from the shader
	public Shader shader;

	private Material m_Material;

	protected Material material
	{
		get
		{
			if (m_Material == null && shader != null)
				m_Material = new Material(shader);
			return m_Material;
		}
	}

	protected virtual void OnDisable()
	{
		if (m_Material != null)
			DestroyImmediate(m_Material);
		m_Material = null;
	}
}
