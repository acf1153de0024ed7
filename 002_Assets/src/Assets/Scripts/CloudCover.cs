/*
 * Scrolls the renderer's main texture: each frame m_Offset grows by m_Stepper per second and is
 * applied as the offset.
 */
using UnityEngine;

public class C_CloudCover : MonoBehaviour
{
    public Vector2 m_Offset;
    public Vector2 m_Stepper;

	void Start ()
    {
	
	}
	
	void Update ()
    {
        m_Offset += m_Stepper * Time.deltaTime;

        // scroll the main texture
        renderer.material.SetTextureOffset("_MainTex", m_Offset);
	}
}
