/*
 * Binocular zoom for the first-person player: the fire key toggles zoom mode, which locks
 * equipment scrolling, enables vignetting on the weapon camera and sets the player's Binoculars
 * state. While zoomed, the zoom keys move the view camera's field of view between m_ZoomedInFOV
 * and m_ZoomedOutFOV, and mouse sensitivity is scaled with it. Leaving zoom, or enabling or
 * disabling the component, restores the saved field of view and sensitivity.
 */
using UnityEngine;

public class C_Binoculars : MonoBehaviour
{
    public int m_ZoomedOutFOV;
    public int m_ZoomedInFOV;
    public float m_CurrentFOV;

    public bool m_IsUsingBinoculars;

    public Camera m_pViewCamera;
    public Camera m_pWeaponCamera;

    public C_PlayerEquipmentController m_pC_PlayerEquipmentController;

    public C_FPSPlayer m_pC_FPSPlayer; 

    
    public vp_FPSCamera m_pvp_FPSCamera;

    // Use this for initialization
    void Start ()
    {
	
	}
    /// <summary>
    /// Mirrors OnEnable and OnDisable; Update does nothing while it is false.
    /// </summary>
    bool m_IsEnabled;
    void OnEnable()
    {
        m_IsEnabled = true;
        // Enabling resets to the unzoomed state, so the item never starts zoomed.
        ToggleOff();
    }
    void OnDisable()
    {
        m_IsEnabled = false;
        ToggleOff();
    }

    void ToggleOn()
    {
        m_IsUsingBinoculars = true;
        m_pC_PlayerEquipmentController.m_CanScroll = false;
        m_pWeaponCamera.GetComponent<Vignetting>().enabled = true;
        m_pC_FPSPlayer.SetState("Binoculars", true);
    }

    void ToggleOff()
    {
        m_IsUsingBinoculars = false;
        m_pC_PlayerEquipmentController.m_CanScroll = true;

        // restore control settings
        if(C_SaveManager.m_Instance != null)
        {
            m_pvp_FPSCamera.RenderingFieldOfView = C_SaveManager.m_Instance.m_ControlSettingsData.FOV;
            m_pvp_FPSCamera.MouseSensitivity = new Vector2(C_SaveManager.m_Instance.m_ControlSettingsData.MouseSensitivityX, C_SaveManager.m_Instance.m_ControlSettingsData.MouseSensitivityY);
        }

        m_pWeaponCamera.GetComponent<Vignetting>().enabled = false;
        m_pC_FPSPlayer.SetState("Binoculars", false);
    }

// Update is called once per frame
	void Update ()
    {
        if(m_pC_FPSPlayer.enabled == false)
        {
            return;
        }

        if(m_IsEnabled == false)
        {
            return;
        }

        if(cInput.GetKeyDown("Fire"))
        {
            if(m_IsUsingBinoculars == false)
            {
                ToggleOn();
            }
            else
            {
                ToggleOff();
            }
        }

        if(m_IsUsingBinoculars == false)
        {
            return;
        }

        if(m_pViewCamera == null)
        {
            return;
        }

        if(cInput.GetKey("放大/装备下一步"))
        {
            // Each frame a key is held changes the field of view by 2 degrees, so zoom speed
            // follows the frame rate.
            m_pViewCamera.fieldOfView -= 2;
        }

        if(cInput.GetKey("缩小/装备上一页"))
        {
            m_pViewCamera.fieldOfView += 2;
        }

        m_pvp_FPSCamera.RenderingFieldOfView = Mathf.Clamp(m_pViewCamera.fieldOfView, m_ZoomedInFOV, m_ZoomedOutFOV);
        m_pViewCamera.fieldOfView = Mathf.Clamp(m_pViewCamera.fieldOfView, m_ZoomedInFOV, m_ZoomedOutFOV);
        m_CurrentFOV = m_pViewCamera.fieldOfView;

        // update control settings
        if(C_SaveManager.m_Instance != null)
        {
            float mouseX = C_SaveManager.m_Instance.m_ControlSettingsData.MouseSensitivityX;
            float mouseY = C_SaveManager.m_Instance.m_ControlSettingsData.MouseSensitivityY;
            float tempFOV = m_CurrentFOV;


            // Sensitivity is divided by (40 - FOV) / 5: at FOV 20 the divisor is 4, so a saved
            // sensitivity of 8 becomes 2.
            tempFOV = 40 - tempFOV;
            tempFOV /= 5;
            mouseX /= tempFOV;
            mouseY /= tempFOV;

            m_pvp_FPSCamera.MouseSensitivity = new Vector2(mouseX, mouseY);
        }
    }
}
