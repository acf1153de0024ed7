/*
 * Toggles a player torch light on each Fire press while the item is active. It mirrors the on
 * state into C_PlayerStealthMonitor.m_TorchSpike. OnEnable and OnDisable both force the torch off,
 * so the light and the stealth flag never carry over when the item is put away or taken out.
 */
using UnityEngine;

public class C_Torch : MonoBehaviour {

    public bool m_IsEnabled;
    public bool m_IsOn;
    public GameObject m_pLight;

	// Use this for initialization
	void Start () {
	
	}

    void OnEnable()
    {
        if (null == m_pLight)
        {
            // The light must be a child named "PlayerTorchSpotlight" if none is assigned.
            m_pLight = transform.FindChild("PlayerTorchSpotlight").gameObject;
        }

        m_IsEnabled = true;
        ToggleOff();
    }

    void OnDisable()
    {
        m_IsEnabled = false;
        ToggleOff();
    }

	// Update is called once per frame
	public void Update () {
        if (!m_IsEnabled)
        {
            return;
        }

        // No toggle happens while the player component is disabled.
        if (cInput.GetKeyDown("Fire") && C_FPSPlayer.m_Instance.enabled)
        {
            if (false == m_IsOn)
            {
                ToggleOn();
            }
            else
            {
                ToggleOff();
            }
        }
	}

    void ToggleOn()
    {
        m_IsOn = true;

        if (null != m_pLight)
        {
            m_pLight.SetActive(true);
        }

        // The stealth flag is set even when no light object was found.
        C_PlayerStealthMonitor.m_Instance.m_TorchSpike = true;
    }

    void ToggleOff()
    {
        m_IsOn = false;

        if (null != m_pLight)
        {
            m_pLight.SetActive(false);
        }

        C_PlayerStealthMonitor.m_Instance.m_TorchSpike = false;
    }
}
