/*
 * Recomputes a visibility score for the player every frame from terrain detail cover, movement
 * state, a timed gunshot spike, a torch flag and the sun manager's night cover bonus. Cover and
 * crouching push the score down, while moving, running, a recent shot and a torch at night push it
 * up. AddSpike starts the gunshot window and other code sets m_TorchSpike. Each pass is clamped to
 * -48..40.
 */
using UnityEngine;

public class C_PlayerStealthMonitor : MonoBehaviour {
    #region Instance
    public static C_PlayerStealthMonitor m_Instance { get; private set; }
    void Awake() {
        m_Instance = this;
    }
    #endregion

    public C_FPSPlayer m_pC_FPSPlayer;

    public float m_Visibility;
    public int m_DetailSampleRadius = 1;
    /// <summary>
    /// Cover weight per detail layer index; layers past the end of this array add no cover.
    /// </summary>
    public float[] m_DetailCoverLevel;

    public float m_MovingVisibilty;
    public float m_RunningVisibilty;
    public float m_CrouchModifier;
    public float m_CrouchAddValue;
    private Vector3 m_VelocityTracker;

    /// <summary>
    /// Cover counts only when the ground directly below lies closer than this height.
    /// </summary>
    public float m_TooHighForCover;

    // Gun Shot Spike
    public float m_GunShotSpikeTimeCheck;
    public float m_GunShotSpikeTime = 1f;
    public float m_GunShotSpikeAmount = 1f;

    public bool m_TorchSpike;
    public float m_TorchSpikeAmount = 1f;

    public float m_NightBonus = 30f;

    void Start() {
        m_Visibility = 0f;
        m_pC_FPSPlayer = this.transform.GetComponent<C_FPSPlayer>();
        m_VelocityTracker = this.transform.position;
        m_TorchSpike = false;
    }

    void Update() {
        UpdateVisibility();
    }

    public void AddSpike() {
        // A second shot during an active spike restarts the window from now; spikes never stack.
        m_GunShotSpikeTimeCheck = Time.time + m_GunShotSpikeTime;
    }

    private void UpdateVisibility() {
        // Base
        float localval = 0f;
        // Rebuilt from zero every frame, so only the spike timer carries over between frames.
        this.m_Visibility = 0f;
        float multval = 0f;
        float crouchmodifier = 1f;

        Ray newray = new Ray();
        RaycastHit hit = new RaycastHit();
        newray.origin = this.transform.position;
        newray.direction = new Vector3(0f, -1f, 0f);
        // Stays 100 when there is no terrain or nothing is hit within 100 units, so cover is
        // skipped unless m_TooHighForCover exceeds 100.
        float num = 100f;
        if (C_WorldTerrain.m_Instance != null && C_WorldTerrain.m_Instance.transform.collider.Raycast(newray, out hit, 100f))
            num = hit.distance;
        if (num < this.m_TooHighForCover) {
            if (this.m_pC_FPSPlayer.m_IsCrouching)
                crouchmodifier = this.m_CrouchModifier;
            if (C_WorldMaps.m_Instance != null && C_WorldMaps.m_Instance.m_DetailLayers != null) {
                for (int layer = 0; layer < C_WorldMaps.m_Instance.m_DetailLayers.Length; ++layer) {
                    // Radius 1 samples a 3x3 block of detail cells per layer around the truncated
                    // x,z; a density of 4 with cover weight 0.5 and crouch modifier 0.5 subtracts
                    // 1. Cells outside 0..m_BoundarySize are skipped, and x indexes the second
                    // dimension of detail.
                    for (int i = -this.m_DetailSampleRadius; i <= this.m_DetailSampleRadius; ++i) {
                        for (int j = -this.m_DetailSampleRadius; j <= this.m_DetailSampleRadius; ++j) {
                            int x = (int) this.transform.position.x + i;
                            int z = (int) this.transform.position.z + j;
                            if (x >= 0 && x < C_WorldGraph.m_Instance.m_BoundarySize && z >= 0 && z < C_WorldGraph.m_Instance.m_BoundarySize) {
                                localval = C_WorldMaps.m_Instance.m_DetailLayers[layer].detail[z, x];
                                
                                // This check whether or not we even have enough values for this detailLayer
                                if (layer < this.m_DetailCoverLevel.Length) {
                                    multval = this.m_DetailCoverLevel[layer];
                                } else {
                                    multval = 0f;
                                }
                                localval *= multval;
                                this.m_Visibility -= localval * crouchmodifier;
                            }
                        }
                    }
                }
            }
        }
        // Simple visibility
        if (this.m_pC_FPSPlayer.m_IsMoving)
            this.m_Visibility += this.m_MovingVisibilty;
        // Running adds only while standing; crouching subtracts m_CrouchAddValue instead.
        if (this.m_pC_FPSPlayer.m_IsRunning && !this.m_pC_FPSPlayer.m_IsCrouching)
            this.m_Visibility += this.m_RunningVisibilty;
        if (this.m_pC_FPSPlayer.m_IsCrouching)
            this.m_Visibility -= this.m_CrouchAddValue;
        // Gun shot spike
       if (this.m_GunShotSpikeTimeCheck != 0f) {
            if (this.m_GunShotSpikeTimeCheck > Time.time)
              this.m_Visibility += this.m_GunShotSpikeAmount;
            else
              this.m_GunShotSpikeTimeCheck = 0.0f;
         }

        // Night: torch spike and cover bonus
        if (C_SunManager.m_Instance != null) {
            // TIME below 6 or above 18 counts as night and only then does the torch add, yet
            // m_NightCoverBonus is subtracted at any hour, whatever value the sun manager gives
            // it.
            if (C_SunManager.m_Instance.TIME < 6f || C_SunManager.m_Instance.TIME > 18f) {
                if (this.m_TorchSpike)
                    this.m_Visibility += this.m_TorchSpikeAmount;
            }
            this.m_Visibility -= C_SunManager.m_Instance.m_NightCoverBonus;
        }
        this.m_Visibility = Mathf.Clamp(this.m_Visibility, -48f, 40f);
    }
}
