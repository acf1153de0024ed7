/*
 * While C_UnderWaterMonitor reports the player in water, disables the normal FPS player and
 * controller scripts and moves the CharacterController along the camera's forward direction at
 * SwimSpeed units per second. When the player leaves the water, both scripts are enabled again.
 * Start fills any missing references from the P_PlayerSystem and FPSCamera objects.
 */
using UnityEngine;

public class C_Swimming : MonoBehaviour
{
    public C_UnderWaterMonitor UnderWaterScript;

    public vp_FPSController FPSControllerScript;
    public C_FPSPlayer FPSPlayerScript;
    public bool AmISwimming;

    public CharacterController controller;
    public GameObject FPSCamera;

    public float SwimSpeed = 1;

    private Vector3 moveDirection = Vector3.zero;

    // Use this for initialization
    void Start()
    {

        if (controller == null)
        {
            controller = GameObject.Find("P_PlayerSystem").GetComponent<CharacterController>();
        }

        if (UnderWaterScript == null)
        {
            UnderWaterScript = GameObject.Find("P_PlayerSystem").GetComponent<C_UnderWaterMonitor>();
        }

        if (FPSControllerScript == null)
        {
            FPSControllerScript = GameObject.Find("P_PlayerSystem").GetComponent<vp_FPSController>();
        }

        if (FPSPlayerScript == null)
        {
            FPSPlayerScript = GameObject.Find("P_PlayerSystem").GetComponent<C_FPSPlayer>();
        }

        if (FPSCamera == null)
        {
            FPSCamera = GameObject.Find("FPSCamera");
        }

    }

    // Update is called once per frame
    void Update()
    {
        // On the first frame in water, AmISwimming is still false, so only the scripts are
        // disabled; movement starts on the next frame.
        if (UnderWaterScript.m_IsInWater)
        {

            if (AmISwimming) //we have covered the camera
            {
                // The full 3D camera forward is used, so looking up or down moves the player up or
                // down. The move is applied on every frame in water, whatever the input.
                Vector3 tempMoveDirection = FPSCamera.transform.TransformDirection(Vector3.forward);
                moveDirection = tempMoveDirection;

                moveDirection *= SwimSpeed;
                controller.Move(moveDirection * Time.deltaTime);
            }

            // This is called on every frame in water, so the log line and the script disabling
            // repeat each frame.
            StartSwimming();
        }
        else if (AmISwimming)
        {
            AmISwimming = false;
            StopSwimming();

        }
    }

    private void StartSwimming()
    {
        AmISwimming = true;
        Debug.Log("我在游泳");

        FPSPlayerScript.enabled = false;
        FPSControllerScript.enabled = false;

    }

    private void StopSwimming()
    {
        Debug.Log("我在游泳");

        FPSPlayerScript.enabled = true;
        FPSControllerScript.enabled = true;
    }
}
