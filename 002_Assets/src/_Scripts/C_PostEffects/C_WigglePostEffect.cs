using UnityEngine;

[AddComponentMenu("Image Effects/Wiggle")]
[ExecuteInEditMode]
public class C_Wiggle : ImageEffectBase
{

    public float mix = 0;
    public Color m_Color;

    public float scale = 10;
    public float scale2 = 0.01f;

    // Called by the camera to apply the image effect
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // mat becomes defined in the base class, as a result of awake code.
        Graphics.Blit(source, destination, material);
    }

    void Update()
    {
        // Shader globals, set every frame: C_Dream also writes "mix", so whichever Update runs
        // last in a frame decides the value both see.
        Shader.SetGlobalFloat("mix", mix);
        Shader.SetGlobalFloat("scale", scale);
        Shader.SetGlobalFloat("scale2", scale2);
        Shader.SetGlobalColor("TintCol", m_Color);
    }

}
