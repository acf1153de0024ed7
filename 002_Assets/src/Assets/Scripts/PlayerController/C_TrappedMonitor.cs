/*
 * Tracks whether the player is held by a trap or pinned by a dog. OnTrapped and OnPinned set a
 * release time, show the indicator, reset camera states, switch the camera to the matching state
 * and hide the inventory; pinning also blocks shooting. Update pulses the indicator and calls
 * EscapeTrap once the time passes, which OnReleased does at once. Start finds the indicator by
 * name if none is assigned and calls EscapeTrap so play begins released.
 */
using UnityEngine;


public class C_TrappedMonitor : MonoBehaviour
{

	public static C_TrappedMonitor m_Instance { get; private set; } //bit of a hack for now

	private float m_TrappedUntilTime = 0f;
	public bool m_IsTrapped = false;
	public bool m_ByDog = false;
	public bool m_CanShoot = true;
	
	public GameObject m_pTrappedIndicator;
	
	public float m_PlayerTrapTimeModifier = 0.5f; //*timetrapped;
	public vp_FPSCamera m_pvp_FPSCamera;

	void Awake ()
	{
		m_Instance = this;
	}
	
	void Start ()
	{
		if (m_pTrappedIndicator == null)
			m_pTrappedIndicator = GameObject.Find("Indicator-trapped");
		
		EscapeTrap();
	}
	
	void Update ()
	{
		if (m_IsTrapped)
		{
			if (m_pTrappedIndicator == null)
				return;
			
			// Sine in -1..1 shifted and halved to 0..1, giving a pulse about every 1.26 s of real
			// time.
			float LerpVal= Mathf.Sin(Time.realtimeSinceStartup*5);
			
			LerpVal ++;
			LerpVal /= 2;
			m_pTrappedIndicator.renderer.material.SetColor("_Color", new Color(LerpVal, LerpVal, LerpVal, LerpVal)); 

			if(Time.time > m_TrappedUntilTime)
			{
				EscapeTrap();
			}
		}
	}
	
	public void OnPinned(float timetrapped)
	{
		// Trap length is scaled: 4 s with the default modifier 0.5 holds for 2 s.
		m_TrappedUntilTime = Time.time + timetrapped*m_PlayerTrapTimeModifier;
		m_IsTrapped = true;
		m_pTrappedIndicator.renderer.enabled = true;
		m_CanShoot = false;
		
		C_FPSPlayer.m_Instance.ResetAllCamStates();
		m_pvp_FPSCamera.SetState("Pinned", true);
		
		m_ByDog = true;
		
		C_PlayerInventoryController inventoryContoller = GetComponent<C_PlayerInventoryController>();
		
		if(inventoryContoller != null)
			inventoryContoller.HidePlayerInventory();
	
	}
	
	public void OnTrapped(float timetrapped)
	{
		m_TrappedUntilTime = Time.time + timetrapped*m_PlayerTrapTimeModifier;
		m_IsTrapped = true;
		m_pTrappedIndicator.renderer.enabled = true;
		m_CanShoot = true;
		
		C_FPSPlayer.m_Instance.ResetAllCamStates();
		m_pvp_FPSCamera.SetState("Trapped", true);
		
		m_ByDog = false;


		C_PlayerInventoryController inventoryContoller = GetComponent<C_PlayerInventoryController>();
		
		if(inventoryContoller != null)
			inventoryContoller.HidePlayerInventory();
	}
	
	public void OnReleased(float timetrapped)
	{
		EscapeTrap();
	}
	

	/// <summary>
	/// Needs both the indicator and the camera assigned, including when Start calls it.
	/// </summary>
	public void EscapeTrap()
	{
		m_CanShoot = true;

		m_IsTrapped = false;
		
		m_ByDog = false;
		
		m_pTrappedIndicator.renderer.enabled = false;
		m_pvp_FPSCamera.SetState("Trapped", false);
		m_pvp_FPSCamera.SetState("Pinned", false);
	}
}
