using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Dream")]
public class C_Dream : ImageEffectBase
{

    public float mix = 0;

    // Called by the camera to apply the image effect
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // mat becomes defined in the base class, as a result of awake code.
        Graphics.Blit(source, destination, material);

    }

    void Update()
    {
        // A global, so any shader reading "mix" gets this value, not only this effect's material.
        Shader.SetGlobalFloat("mix", mix);
    }

}
