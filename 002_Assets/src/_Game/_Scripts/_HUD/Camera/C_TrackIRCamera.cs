using System;
using UnityEngine;
using TrackIRUnity;

[RequireComponent (typeof(FreeLookHandler))]
///<summary>
///NEEDS TRACKIR 5 / IRSDK V5.1 Update 1
/// </summary>
public class C_TrackIRCamera : MonoBehaviour
{
	public static C_TrackIRCamera m_Instance{ get; private set; }
	
	/// <summary>
	/// Static, so it applies to every instance; when false, tracking stays connected but the last
	/// rotation applied is kept.
	/// </summary>
	public static bool UseTrackIR = true;

    public C_FPSPlayer leanablePlayer;

    public float LeanSensitivity = 10f;
    public float LeanDeadzone = 2f;
    public float rotationReductionFactor = 0.02f;

    public Limit yawLimits = new Limit { lower = -60f, upper = 60f };
    public Limit pitchLimits = new Limit { lower = -60f, upper = 60f };
    public Limit rollLimits = new Limit { lower = -20f, upper = 20f };

    [Serializable]
    public class Limit
    {
        public float lower; //min value limit in original degree units
        public float upper; //max value limit in original degree units		
    }

    public string status;

    TrackIRClient trackIRclient;
    private bool _isTracking;

    private FreeLookHandler _freeLookHandler;

    private void Awake()
    {
		m_Instance = this;
		
        // Created in Awake, which runs before this object's OnEnable calls StartCamera.
        trackIRclient = new TrackIRClient();

        _freeLookHandler = GetComponent<FreeLookHandler>();
    }

    private void OnEnable()
    {
        StartCamera();
    }

    private void OnDisable()
    {
        StopCamera();
    }

    private void OnApplicationQuit()
    {
        StopCamera();
    }

    private void Update()
    {
        if (_isTracking && UseTrackIR)
        {
            ApplyOffsets();
        }
    }

    /// <summary>
    /// Starts the camera.
    /// </summary>
    public void StartCamera()
    {
        if (trackIRclient != null && !_isTracking)
        {
            try
            {
                //connect to trackIR
                status = trackIRclient.TrackIR_Enhanced_Init();
                // Only a non-null status counts as connected; a failed init leaves tracking off,
                // so Update never reads data.
                if (status != null)
                {
                    _isTracking = true;
                }
            }
            catch
            {
                Debug.LogWarning("TrackIr failed to initialize.");
                _isTracking = false;
            }
        }
    }

    /// <summary>
    /// Stops the camera.
    /// </summary>
    public void StopCamera()
    {
        // Skipped when not tracking, so OnDisable followed by OnApplicationQuit shuts down only
        // once.
        if (trackIRclient != null && _isTracking)
        {
            //disconnect from trackIR
            status = trackIRclient.TrackIR_Shutdown();
            _isTracking = false;
        }
        // Recentres the view even when tracking never started.
        _freeLookHandler.ApplyRotationVector(Vector3.zero);
    }

#region Movement
    /// <summary>
    /// Updates the rotation and lean controls using the offset TrackIR is sending.
    /// </summary>
    private void ApplyOffsets()
    {
        //get pitch, yaw, and roll data captured from TrackIR
        TrackIRClient.LPTRACKIRDATA data = trackIRclient.client_HandleTrackIRData();

        //These values are ones straight out of the program. We can multiply them using rotationReductionFactor to make them smaller.

        //pitch value, reduced and clamped
        float pitch = Mathf.Clamp(data.fNPPitch * rotationReductionFactor, pitchLimits.lower, pitchLimits.upper);

        //yaw value, reduced and clamped
        float yaw = Mathf.Clamp(- data.fNPYaw * rotationReductionFactor, yawLimits.lower, yawLimits.upper);

        //roll value, reduced and clamped
        float roll = Mathf.Clamp(data.fNPRoll * rotationReductionFactor, rollLimits.lower, rollLimits.upper);

        // Example: a raw pitch of 2000 × 0.02 gives 40°, inside the default ±60°; yaw is negated
        // before scaling, and roll is held to ±20° by default.
        Vector3 totalRotation = new Vector3(pitch, yaw, roll);

        _freeLookHandler.ApplyRotationVector(totalRotation);

        //apply the lean
        ApplyLean(data.fNPX);
    }

    /// <summary>
    /// Applies the head lean to the player, clamped between full left and full right. Inside the deadzone the lean returns to center.
    /// </summary>
    /// <param name="leanAmount"></param>
    private void ApplyLean(float leanAmount)
    {
        // Without a player, rotation still applies and only the lean is skipped.
        if (leanablePlayer == null)
        {
            return;
        }

        // With deadzone 2 and sensitivity 10: an X of 1.5 gives 0, 5 gives 0.5, and 15 clamps to
        // 1; just past the deadzone the lean jumps to about 0.2.
        if (Mathf.Abs(leanAmount) > LeanDeadzone)
        {
            //amount of lean to increment by
            float leanStep = leanAmount / LeanSensitivity;

            //set new position, clamped to the max angle in each direction
            float leanPosition = Mathf.Clamp(leanStep, -1, 1);

            //apply
            leanablePlayer.AnalogLean = leanPosition;
        }
        else
        {
            leanablePlayer.AnalogLean = 0f;
        }
    }
#endregion
}
