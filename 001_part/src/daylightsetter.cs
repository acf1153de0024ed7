/// <summary>
/// Switches scene lighting between three presets set in the inspector, each a group of six fields.
/// Start applies preset 1, and Update applies preset 1, 2 or 3 when numpad key 1, 2 or 3 is
/// pressed. Each Set method writes the sky material's color and "_Horizon" texture, the global
/// ambient light and fog color, the main camera background, and the sun light's color and
/// intensity.
/// </summary>
[System.Serializable]
public class daylightsetter : UnityEngine.MonoBehaviour {
    /// <summary>
    /// The Set methods read Sky's renderer and Sun's light, so both objects need those components.
    /// </summary>
    public UnityEngine.GameObject Sky;
    public UnityEngine.GameObject Sun;
    public UnityEngine.Color Set1ShaderCol;
    public UnityEngine.Color Set1AmbCol;
    public UnityEngine.Color Set1FogCol;
    public UnityEngine.Color Set1SunCol;
    public float Set1SunInt;
    public UnityEngine.Texture Set1SkyTex;
    public UnityEngine.Color Set2ShaderCol;
    public UnityEngine.Color Set2AmbCol;
    public UnityEngine.Color Set2FogCol;
    public UnityEngine.Color Set2SunCol;
    public float Set2SunInt;
    public UnityEngine.Texture Set2SkyTex;
    public UnityEngine.Color Set3ShaderCol;
    public UnityEngine.Color Set3AmbCol;
    public UnityEngine.Color Set3FogCol;
    public UnityEngine.Color Set3SunCol;
    public float Set3SunInt;
    public UnityEngine.Texture Set3SkyTex;
    public daylightsetter() {
    }
    public virtual void Start() => Set1();
    public virtual void Update() {
        // If several of these keys go down in the same frame, all matching presets run in order
        // and the last one applied stays.
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Keypad1)) Set1();
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Keypad2)) Set2();
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Keypad3)) Set3();
    }
    public virtual void Set1() {
        Sky.renderer.material.color = Set1ShaderCol;
        UnityEngine.RenderSettings.ambientLight = Set1AmbCol;
        UnityEngine.RenderSettings.fogColor = Set1FogCol;
        // The camera background reuses the fog color, so the two always match after any preset.
        UnityEngine.Camera.main.backgroundColor = Set1FogCol;
        Sun.light.color = Set1SunCol;
        Sun.light.intensity = Set1SunInt;
        Sky.renderer.material.SetTexture("_Horizon", Set1SkyTex);
    }
    public virtual void Set2() {
        Sky.renderer.material.color = Set2ShaderCol;
        UnityEngine.RenderSettings.ambientLight = Set2AmbCol;
        UnityEngine.RenderSettings.fogColor = Set2FogCol;
        UnityEngine.Camera.main.backgroundColor = Set2FogCol;
        Sun.light.color = Set2SunCol;
        Sun.light.intensity = Set2SunInt;
        Sky.renderer.material.SetTexture("_Horizon", Set2SkyTex);
    }
    public virtual void Set3() {
        Sky.renderer.material.color = Set3ShaderCol;
        UnityEngine.RenderSettings.ambientLight = Set3AmbCol;
        UnityEngine.RenderSettings.fogColor = Set3FogCol;
        UnityEngine.Camera.main.backgroundColor = Set3FogCol;
        Sun.light.color = Set3SunCol;
        Sun.light.intensity = Set3SunInt;
        Sky.renderer.material.SetTexture("_Horizon", Set3SkyTex);
    }
}
