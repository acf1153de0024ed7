using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Requires the vp_FPSController script
/// </summary>
[RequireComponent (typeof (vp_FPSController))]
public class C_FPSPlayer : MonoBehaviour {
	
	public vp_FPSCamera m_pvp_FPSCamera; // Camera controller
	public vp_FPSController Controller; // Motor/Input controller
	private C_TrappedMonitor m_pC_TrappedMonitor;

	protected vp_Timer m_ReenableWeaponStatesTimer;
	protected vp_Timer m_DoneReloadingTimer;

	public GameObject m_pCrossHair;
	public bool m_IsCrouching = false;
	public bool m_IsMoving = false; 
	public bool m_IsRunning = false; 
	public float m_CrouchEyeHeight;

	public bool m_IsLeaning = false; 
	public float m_LeanDirection = 0.0f;
	public float m_LeanState = 0.0f;
	public float m_LeanCoolDown = 0.0f;

	public bool m_IsLooting = false; 

	public float m_CurrentEyeHeight = 0.6f; // Current height from the floor
	public float m_StandEyeHeight = 0.6f; // Default height from the floor
	public float AnalogLean { get; set; } // Value from -1 to 1 for controlling the lean scale

	public float m_LeanCoverBonus = 10.0f;
	public float m_LeanAmount = 0.3f;

	public float RifleZoomAccMod = 0.5f; // Rifle Accuracy - Factor by which the rifle becomes more accurate when the player zooms
	public float ShotgunZoomAccMod = 0.75f; // Shotgun Accuracy - Factor by which the shotgun becomes more accurate when the player zooms
	public float RevolverZoomAccMod = 0.75f; // Revolver Accuracy - Factor by which the revolver becomes more accurate when the player zooms
	public float BlunderbussZoomAccMod = 0.75f; // Blunderbuss Accuracy - Factor by which the blunderbuss becomes more accurate when the player zooms
	private float ZoomSpreadInfo;
	private C_Gun m_ZoomSpreadGun;

	protected List<GameObject> m_AvailableWeapons = new List<GameObject>(); // List of weapons available to the player

	protected bool m_LockCursor = true; // Locks the cursors movement
	public bool LockCursor
	{
		get { return m_LockCursor; }
		set
		{
			m_LockCursor = value;
			Screen.lockCursor = value;
		}
	}
		
	public vp_FPSWeapon CurrentWeapon { get { return m_pvp_FPSCamera.CurrentWeapon; } } // Returns the current weapon in game
	public int CurrentWeaponID { get { return m_pvp_FPSCamera.CurrentWeaponID; } } // Returns the weapon ID
	public vp_FPSShooter CurrentShooter { get { return m_pvp_FPSCamera.CurrentShooter; } } // Returns the current weapon the player is holding in game
	public int WeaponCount { get { return m_pvp_FPSCamera.Weapons.Count; } } // Returns the number of weapons in the camera's weapon list
	public static C_FPSPlayer m_Instance{ get; private set; }


	void Awake ()
	{
		// The last C_FPSPlayer to run Awake becomes the static instance.
		m_Instance = this;
		m_pvp_FPSCamera = gameObject.GetComponentInChildren<vp_FPSCamera>();
		Controller = gameObject.GetComponent<vp_FPSController>();
		m_pC_TrappedMonitor = gameObject.GetComponent<C_TrappedMonitor>();
	}


	void Start ()
	{		
		if( m_pCrossHair == null )
		{
			m_pCrossHair = GameObject.Find( "crosshair" );
		}

		// Every camera weapon starts out available. Before Start runs, the list is empty, so
		// WeaponAvailable returns false for all IDs.
		foreach( GameObject tWeapon in m_pvp_FPSCamera.Weapons )
		{
			m_AvailableWeapons.Add( tWeapon );
		}
	}

	


	public void InitPosition( string whichside )
	{
		m_pvp_FPSCamera.SetStartTimer();
		// Camera settings are applied even in the test world, which then returns before the player
		// is moved. An unrecognised side also leaves the position unchanged.
		C_MenuControlOptions.m_Instance.ApplyCamSettings();
		if( C_WorldGraph.m_Instance.m_TestWorld )
		{
			return;
		}
		Debug.Log( "Reassign player spawn for entry from " + whichside );
		float tHalfSize = C_WorldGraph.m_Instance.m_WorldDefinition.WorldSize;
		tHalfSize = tHalfSize / 2.0f;
		// Look target in world space, derived from half the world size. Example: WorldSize 200
		// gives (96, 0, 79).
		Vector3 tLookDirection = new Vector3( tHalfSize - 4, 0, tHalfSize - 21 );
		
		if( whichside == "Middle" )
		{
			Ray tGroundRay = new Ray();
			RaycastHit tGroundRayHit = new RaycastHit();
			// The ray starts 500 up and reaches down 500. On a hit the player ends 3 above the
			// ground (1 + 2). On a miss the player ends at 502.
			tLookDirection.y = 500.0f;
			tGroundRay.origin = tLookDirection;
			tGroundRay.direction = new Vector3( 0, -1, 0 );	
			
			if( C_WorldTerrain.m_Instance.gameObject.collider.Raycast( tGroundRay, out tGroundRayHit, 500.0f ) )
			{
				tLookDirection.y = tGroundRayHit.point.y + 1;
			}
			tLookDirection.y += 2;
			transform.position = tLookDirection;
			transform.eulerAngles = new Vector3( 0, 0, 0 );
			m_pvp_FPSCamera.m_InitialRotation = new Vector2( transform.eulerAngles.y, 0 );
		}
		else if( whichside == "East" )
		{
			List< C_RegionBase > tRegionList = C_RegionManager.m_Instance.ReturnRegionsOfType( "BoatE" );
			// Needs at least one region of this type and one prop position. An empty list throws.
			C_RegionBase tBoat = tRegionList[ 0 ];
			Vector3 tSpawn = tBoat.m_Data.m_PropPositions[ 0 ];
			tSpawn.y += 2.0f;
			transform.position = tSpawn;
			// The target is levelled to the spawn height, so LookAt changes only yaw and the
			// camera pitch stays 0.
			tLookDirection.y = transform.position.y;
			transform.LookAt( tLookDirection );
			m_pvp_FPSCamera.Angle = new Vector2( transform.eulerAngles.y, 0 );
		}
		else if( whichside == "West" )
		{
			List< C_RegionBase > tRegionList = C_RegionManager.m_Instance.ReturnRegionsOfType( "BoatW" );
			C_RegionBase tBoat = tRegionList[ 0 ];
			Vector3 tSpawn = tBoat.m_Data.m_PropPositions[ 0 ];
			tSpawn.y += 2.0f;
			transform.position = tSpawn;
			tLookDirection.y = transform.position.y;
			transform.LookAt( tLookDirection );
			m_pvp_FPSCamera.Angle = new Vector2( transform.eulerAngles.y, 0 );
		}
		else if( whichside == "North" )
		{
			List< C_RegionBase > tRegionList = C_RegionManager.m_Instance.ReturnRegionsOfType( "BoatN" );
			C_RegionBase tBoat = tRegionList[ 0 ];
			Vector3 tSpawn = tBoat.m_Data.m_PropPositions[ 0 ];
			tSpawn.y += 2.0f;
			transform.position = tSpawn;
			tLookDirection.y = transform.position.y;
			transform.LookAt( tLookDirection );
			m_pvp_FPSCamera.Angle = new Vector2( transform.eulerAngles.y, 0 );
		}
		else if( whichside == "South" )
		{
			List< C_RegionBase > tRegionList = C_RegionManager.m_Instance.ReturnRegionsOfType( "BoatS" );
			C_RegionBase tBoat = tRegionList[ 0 ];
			Vector3 tSpawn = tBoat.m_Data.m_PropPositions[ 0 ];
			tSpawn.y += 2.0f;
			transform.position = tSpawn;
			tLookDirection.y = transform.position.y;
			transform.LookAt( tLookDirection );
			m_pvp_FPSCamera.Angle = new Vector2( transform.eulerAngles.y, 0 );
		}
	}


	void Update ()
	{
		// Reapplied every frame so the cursor lock always follows LockCursor.
		Screen.lockCursor = LockCursor;
		// UNDERWATER/LAVA MAGIC
		if( C_UnderWaterMonitor.m_Instance.m_IsInWater )
		{
			return;
		}
		
		// Lean is read first because walking, running and jumping are skipped for the whole frame
		// while leaning. Crouch and zoom still run.
		InputLean();
		if( !m_IsLeaning )
		{
			InputWalk();
			InputRun();
			InputJump();			
		}

		InputCrouch();
		InputZoom();
	}

	void LateUpdate()
	{
		// Lean speed is in lean units per second. Example: m_LeanAmount 0.3 at 3/s is reached in
		// 0.1 s, or in 0.2 s while crouching. The final step can overshoot by one frame's worth.
		float tLeanSpeed = 3.0f;
		if( m_IsCrouching )
		{
			tLeanSpeed = 1.5f;
		}

		if( m_IsLeaning )
		{
			if( m_LeanDirection < 0.0f )
			{
				if( m_LeanState > m_LeanDirection )
				{
					m_LeanState -= ( tLeanSpeed * Time.deltaTime );
					// Each frame the lean is still changing, the body is also nudged sideways.
					Controller.MoveLeft();
				}
			}
			else if( m_LeanDirection > 0.0f )
			{
				if( m_LeanState < m_LeanDirection )
				{
					m_LeanState += ( tLeanSpeed * Time.deltaTime );
					Controller.MoveRight();
				}
			}
		}

		if( !m_IsLeaning )
		{
			// Returning from a lean snaps to zero inside ±0.05, so the state settles instead of
			// oscillating.
			if( m_LeanState < ( -0.05f ) )
			{
				m_LeanState += ( tLeanSpeed * Time.deltaTime );
				Controller.MoveRight();
			}
			else if( m_LeanState > 0.05f )
			{
				m_LeanState -= ( tLeanSpeed * Time.deltaTime );
				Controller.MoveLeft();
			}
			else
			{
				m_LeanState = 0.0f;
			}
		}


		if( m_LeanState != 0.0f )
		{
			Vector3 tFinalCamAngle = m_pvp_FPSCamera.transform.eulerAngles;
			float tLeanAdjust = 0;
			if( m_LeanState < ( -0.1f ) )
			{
				tLeanAdjust = m_LeanState + 0.1f;
			}
			else if( m_LeanState > 0.1f )
			{
				tLeanAdjust = m_LeanState - 0.1f;
			}
			tLeanAdjust = m_LeanState;
			// Camera roll is 16 degrees per lean unit, opposite in sign. Example: lean 0.3 gives
			// -4.8 degrees of z added to the camera.
			tFinalCamAngle.z = -tLeanAdjust * 16.0f;

			Vector3 tNewAngles = m_pvp_FPSCamera.transform.eulerAngles;
			tNewAngles.z += tFinalCamAngle.z;
			m_pvp_FPSCamera.transform.eulerAngles = tNewAngles;
		}
	}

	
	#region Lean Control
	
	protected void InputLean()
	{
		// Cleared every frame, so leaning lasts only while a button is held or AnalogLean is
		// nonzero.
		m_IsLeaning = false;
		m_LeanDirection = 0.0f;

		// Priority is LeanLeft, then LeanRight, then the analog value. The analog value scales
		// m_LeanAmount, so -1..1 maps to -0.3..0.3 by default.
		if( cInput.GetButton( "LeanLeft" ) )
		{
			m_IsLeaning = true;
			m_LeanDirection = ( -m_LeanAmount );
			m_IsMoving = false;
			m_IsRunning = false;
		}

		else if( cInput.GetButton( "LeanRight" ) )
		{
			m_IsLeaning = true;
			m_LeanDirection = m_LeanAmount;
			m_IsMoving = false;
			m_IsRunning = false;
		}

		else if( AnalogLean != 0.0f )
		{
			m_IsLeaning = true;
			m_LeanDirection = AnalogLean * m_LeanAmount;
			m_IsMoving = false;
			m_IsRunning = false;
		}

		// Held at ±0.4 while any lean remains, then decays at 1 per second and snaps to 0 inside
		// ±0.1. Example: 0.4 falls to 0.1 in 0.3 s.
		if( m_LeanState > 0.0f )
		{
			m_LeanCoolDown = 0.4f;
		}
		else if( m_LeanState < 0.0f )
		{
			m_LeanCoolDown = -0.4f;
		}
		else if( m_LeanCoolDown > 0.1f )
		{
			m_LeanCoolDown -= ( 1.0f * Time.deltaTime );
		}
		else if( m_LeanCoolDown < (-0.1f ) )
		{
			m_LeanCoolDown += ( 1.0f * Time.deltaTime );
		}
		else
		{
			m_LeanCoolDown = 0.0f;
		}
	}


	#endregion


	#region Motor Control


	/// <summary>
	/// the player's forward, backward and sideways movement
	/// </summary>
	protected void InputWalk()
	{
		// Reset each frame and set by any direction key. Several directions can apply in the same
		// frame.
		m_IsMoving = false;
															// Can't walk if trapped in a chest
		if( m_pC_TrappedMonitor.m_IsTrapped )
		{
			return;
		}

		if( cInput.GetButton( "Forward" ) )
		{
			Controller.MoveForward();
			m_IsMoving = true;
		}
		if( cInput.GetButton( "Backward" ) )
		{
			Controller.MoveBack();
			m_IsMoving = true;
		}
		if( cInput.GetButton( "Left" ) )
		{
			Controller.MoveLeft();
			m_IsMoving = true;
		}
		if( cInput.GetButton( "Right" ) )
		{
			Controller.MoveRight();
			m_IsMoving = true;
		}
	}

	public void ResetAllCamStates()
	{
		SetState( "Zoom", false );
		SetState( "Run", false );
		SetState( "Crouch", false );
		m_IsRunning = false;
		m_IsCrouching = false;
	}
	
	protected void InputRun()
	{													// Player cannot run while trapped in a chest
		if( m_pC_TrappedMonitor.m_IsTrapped )
		{
			return;
		}

		{
			// Running starts only while the key is held and the player is moving. Starting a run
			// ends zoom and crouch. Stopping movement or releasing the key ends the run.
			if( cInput.GetKey( "Run" ) )
			{
				if( m_IsMoving )
				{
					if( !m_IsRunning )
					{
						m_IsRunning = true;
						SetState( "Zoom", false );			// Zoom is a toggle state and Run is only soft, so it needs to be handled separately
						SetState( "Run", true );
						m_IsCrouching = false;
						SetState( "Crouch", false );
					}
				}
				else if( m_IsRunning )
				{
					m_IsRunning = false;
					SetState( "Run", false );
				}
			}
			else if( m_IsRunning )
			{
				m_IsRunning = false;
				SetState( "Run", false );
			}

			if( cInput.GetKeyUp( "Run" ) )
			{
				if( m_IsRunning )
				{
					m_IsRunning = false;
					SetState( "Run", false );
				}
			}			
		}
	}


	/// <summary>
	/// character jump
	/// </summary>
	protected void InputJump()
	{
		if( m_pC_TrappedMonitor.m_IsTrapped )			// Player cannot jump in a chest
		{
			return;
		}

		// InputRun has already run this frame, so setting m_IsMoving here does not start a run.
		// InputWalk resets it next frame.
		if( cInput.GetKeyDown( "Jump" ) )								// Cannot jump and crouch at the same time		
		{
			Controller.Jump();
			m_IsMoving = true;
			m_IsCrouching = false;
			SetState( "Crouch", false );
		}
	}
	
	protected void InputCrouch()
	{													// Can't crouch while trapped in a chest
		if( m_pC_TrappedMonitor.m_IsTrapped )
		{
			return;
		}
		
		// Reworked where the crouch key is pressed and released for Hold to Crouch and where the crouch key is pressed and toggled for Press to Crouch
		{
			// If HoldToCrouch is on
			if( C_SaveManager.m_Instance.m_ControlSettingsData.HoldToCrouch )					// Option Checking
			{
				if( cInput.GetKeyDown( "Crouch" ) )
				{
					SetState( "Crouch", true );								// Crouch
					
					m_IsCrouching = true;
				}
				if( cInput.GetKeyUp( "Crouch" ) )							// Reset the camera and weapon state back to normal
				{
					SetState( "Crouch", false );
					
					m_IsCrouching = false;
				}
			}

			// Else, if HoldToCrouch is off
			else
			{
				if(  cInput.GetKeyDown( "Crouch" ) )				// When the crouch key is pressed...
				{
					if( !m_IsCrouching )								// If the player isn't crouching already		
					{					
						SetState( "Crouch", true );					// Crouch
					
						m_IsCrouching = true;
					}
					else if( m_IsCrouching )						// Else, if the player is already crouching
					{
						SetState( "Crouch", false );
					
						m_IsCrouching = false;
					}
				}
			}

			// Whether or not the player is crouching....
			// Set the current eye height of the player to reflect the changes
			if( m_IsCrouching )
			{
				m_CurrentEyeHeight = m_CrouchEyeHeight;
			}
			else
			{
				m_CurrentEyeHeight = m_StandEyeHeight;
			}
		}
	}


	protected void InputFire()
	{
	}


	protected void InputZoom()
	{
		C_EquippableItem tWeapon = base.gameObject.GetComponent<C_PlayerEquipmentController>()._equippedItem;
		if ( tWeapon == null )
		{
			return;
		}

		// If the player cannot zoom with this weapon, get out of the function
		if ( !tWeapon.m_CanZoom )
		{
			return;
		}
		
		// Player cannot zoom while running
		if( m_IsRunning && !cInput.GetKeyUp( "Aim / Menu" ) )
		{
			return;
		}

		if( cInput.GetKeyDown( "Aim / Menu" ) )
		{
			SetState( "Zoom", true );
			
			//The sensitivity is divided by 2.5 to provide more precise aiming when the character is aiming down the sights
			Vector2 TempSensitivity = m_pvp_FPSCamera.MouseSensitivity;
			// Aim sensitivity is 1/2.5 of the current value. Example: 5 becomes 2.
			TempSensitivity = TempSensitivity / 2.5f;
			m_pvp_FPSCamera.MouseSensitivity = TempSensitivity;

			m_ZoomSpreadGun = tWeapon.gameObject.GetComponent<C_Gun>();
			// The unscaled spread is cached before it is multiplied so that release can restore
			// it. Example: 2.0 with the 0.75 modifier becomes 1.5 and returns to 2.0.
			if( m_ZoomSpreadGun != null ) ZoomSpreadInfo = m_ZoomSpreadGun.ProjectileSpread;

			// The modifier is chosen by the camera weapon's name but applied to the equipped
			// item's C_Gun.
			if( CurrentWeapon.name == "equip_c_2shotgun" )
			{
				tWeapon.gameObject.GetComponent<C_Gun>().ProjectileSpread *= ShotgunZoomAccMod;
				
			}
			if( CurrentWeapon.name == "equip_b_1rifle" )
			{
				tWeapon.gameObject.GetComponent<C_Gun>().ProjectileSpread *= RifleZoomAccMod;
			}
			if( CurrentWeapon.name == "equip_i_8revolver" )
			{
				tWeapon.gameObject.GetComponent<C_Gun>().ProjectileSpread *= RevolverZoomAccMod;
			}
			if( CurrentWeapon.name == "equip_p_15blunderbuss" )
			{
				tWeapon.gameObject.GetComponent<C_Gun>().ProjectileSpread *= BlunderbussZoomAccMod;
			}
		}

		// Return the player to their non-zooming state
		if( cInput.GetKeyUp( "Aim / Menu" ) )
		{
			SetState( "Zoom", false );

			// Return accuracy upon releasing the zoom key
			if( m_pvp_FPSCamera.CurrentWeapon != null )
			{
				// The spread is restored only when the camera still has a weapon. Otherwise the
				// cached gun stays set.
				if( m_ZoomSpreadGun != null )
				{
					m_ZoomSpreadGun.ProjectileSpread = ZoomSpreadInfo;
					m_ZoomSpreadGun = null;
				}
			}

			ReenableWeaponStatesIn( 0.5f );
		}
	}
	
	protected void SetNextWeapon()
	{
		// Weapon IDs are 1-based and 0 means no weapon. The search wraps past WeaponCount back to
		// 1.
		int Weapon = CurrentWeaponID + 1;
		int ct = 0;
		while( !SetWeapon( Weapon ) )
		{
				if( Weapon > WeaponCount ) Weapon = 0;
				Weapon++;
				// Caps the attempts at WeaponCount + 1, so the loop ends even when nothing is
				// available.
				if( ++ct > WeaponCount ) 
					break;
		}
	}

	public bool SetWeapon( int weapon )
	{
		// if there are no weapons available to select, abort!
		if( weapon > 0 && !WeaponAvailable( weapon ) )
		{
			return false;
		}

		if( weapon == CurrentWeaponID )
		{
			return false;
		}

		// Can't reload while swapping weapons
		SetState( "Reload", false );
		
		m_pvp_FPSCamera.SwitchWeapon( weapon, null );
		
		// The weapon states must be re-enabled after a brief pause. this is needed because
		// going into a weapon (3rd person) avatar doesn't work otherwise...
		ReenableWeaponStatesIn( 0.5f );

		return true;
	}

	public void Reload()
	{
		if( CurrentShooter == null )
		{
			return;
		}

		if( Time.time < CurrentShooter.NextAllowedReloadTime )
		{
			return;
		}
		
		// A pending re-enable would reapply zoom, crouch or run on top of the reload, so it is
		// cancelled first.
		if( m_ReenableWeaponStatesTimer != null )
		{
			m_ReenableWeaponStatesTimer.Cancel();
		}
		
		SetState( "Reload", true );
	}


	public void DoneReload()
	{
		if( CurrentShooter == null )
		{
			return;
		}
		
		if( Time.time < CurrentShooter.NextAllowedReloadTime )
		{
			return;
		}
		
		if( m_ReenableWeaponStatesTimer != null )
		{
			m_ReenableWeaponStatesTimer.Cancel();
		}
		
		SetState( "Reload", false );
	}


	public void StopWeaponRunState()
	{
		if( CurrentShooter == null )
		{
			return;
		}

		if( CurrentWeapon != null )
		{
			CurrentWeapon.SetState( "Run", false );
		}
	}


	public void StartWeaponRunState()
	{
		if( CurrentShooter == null )
		{
			return;
		}
		
		if( CurrentWeapon != null )
		{
			CurrentWeapon.SetState( "Run", true );
		}
	}


	public void StopWeaponCrouchState()
	{
		if( CurrentShooter == null )
		{
			return;
		}
		if( CurrentWeapon != null )
		{
			CurrentWeapon.SetState( "Crouch", false );
		}
	}


	public void StartWeaponCrouchState()
	{
		if( CurrentShooter == null )
		{
			return;
		}
		if( CurrentWeapon != null )
		{
			CurrentWeapon.SetState( "Crouch", true );
		}
	}

	public void StopWeaponReloadState()
	{
		if( CurrentShooter == null )
		{
			return;
		}
		if( CurrentWeapon != null )
		{
			CurrentWeapon.SetState( "Reload", false );
		}
	}

	public void StopWeaponZoomState()
	{
		if( CurrentShooter == null )
		{
			return;
		}
		if( CurrentWeapon != null )
		{
			CurrentWeapon.SetState( "Zoom", false );
		}
	}
	
	#endregion

	/////// STATE FUNCTIONS ///////
	#region State Setting and Enabling Functions

	/// <summary>
	/// sets a state on both motor and camera. this is a convenient way to handle it instead
	/// of having to set both individually
	/// </summary>
	public void SetState(string state, bool isEnabled)
	{
		// Order is controller, camera, weapon, then shooter. The weapon and shooter are updated
		// only when a camera exists.
		if (Controller != null)
			Controller.SetState(state, isEnabled);
		if (m_pvp_FPSCamera != null)
		{
			m_pvp_FPSCamera.SetState(state, isEnabled);
			if (CurrentWeapon != null)
				CurrentWeapon.SetState(state, isEnabled);
			if (CurrentShooter != null)
				CurrentShooter.SetState(state, isEnabled);
			// Only these two states change crosshair visibility. m_pCrossHair must be set by then.
			if (state == "Zoom" || state == "Binoculars")
				ApplyCrosshairState();
		}
	}

	private void ApplyCrosshairState()
	{
		// The crosshair is hidden while either zoom or binoculars is enabled on the camera.
		bool show = !m_pvp_FPSCamera.StateEnabled("Zoom") && !m_pvp_FPSCamera.StateEnabled("Binoculars");
		m_pCrossHair.SetActive( show );
	}


	/// <summary>
	/// allows or disallows a state on both motor and camera. this is a really really convenient
	/// way to handle it instead of having to allow/un-allow both separately
	/// </summary>
	public void AllowState(string state, bool isAllowed)
	{
		if (Controller != null)
			Controller.AllowStateRecursively(state, isAllowed);
	}


	/// <summary>
	/// simply re-enables the weapon states after a brief time by setting the same states again.
	/// this is needed to get the weapon to start visually. this is called when doing things such
	/// as switching weapons or releasing the zoom.
	/// </summary>
	public void ReenableWeaponStatesIn(float seconds)
	{
		// Only one re-enable can be pending, and each call restarts the delay.
		if (m_ReenableWeaponStatesTimer != null)
			m_ReenableWeaponStatesTimer.Cancel();

		m_ReenableWeaponStatesTimer = vp_Timer.In(seconds, () =>
		{
			// State is read from the controller. Zoom wins and returns early, so crouch and run
			// are not reapplied while zoomed. Crouch and run can both apply.
			if (Controller.StateEnabled("Zoom"))
			{
				if (CurrentWeapon != null)
					CurrentWeapon.SetState("Zoom", true);
				if (CurrentShooter != null)
					CurrentShooter.SetState("Zoom", true);
				return;
			}
			else if (Controller.StateEnabled("Crouch"))
			{
				if (CurrentWeapon != null)
					CurrentWeapon.SetState("Crouch", true);
				if (CurrentShooter != null)
					CurrentShooter.SetState("Crouch", true);
			}
			if (Controller.StateEnabled("Run"))
			{
				if (CurrentWeapon != null)
					CurrentWeapon.SetState("Run", true);
				if (CurrentShooter != null)
					CurrentShooter.SetState("Run", true);
			}
		});
	}


	/// <summary>
	/// sometimes you may need a way to quickly reset all the states of all the
	/// aspects of this FPSPlayer (including weapon and other components)
	/// </summary>
	public void ResetState()
	{
		if (Controller != null)
			Controller.ResetState();
		if (m_pvp_FPSCamera != null)
		{
			m_pvp_FPSCamera.ResetState();
			if (CurrentWeapon != null)
				CurrentWeapon.ResetState();
			if (CurrentShooter != null)
				CurrentShooter.ResetState();
		}
	}


	#region Weapon Availability

	/// <summary>
	/// sets a weapon available or un-available by ID. if the current weapon becomes
	/// un-available, the next available weapon is selected. if no weapons remain
	/// available, the camera switches to no weapon.
	/// </summary>
	public void SetWeaponAvailable(int weapon, bool isAvailable)
	{
		try
		{
			if (WeaponCount < 1)
			{
				Debug.LogError("Error: Tried to update weapon availability with an empty weapon list.");
				return;
			}
			// Valid IDs are 1..WeaponCount and map to Weapons[weapon - 1].
			if (weapon < 1 || weapon > WeaponCount)
			{
				Debug.LogError("Error: No such weapon ID: " + weapon);
				return;
			}
			if (isAvailable)
			{
				if (!m_AvailableWeapons.Contains(m_pvp_FPSCamera.Weapons[weapon - 1]))
					m_AvailableWeapons.Add(m_pvp_FPSCamera.Weapons[weapon - 1]);
				if (CurrentWeaponID == 0)
					this.SetNextWeapon();
			}
			else
			{
				m_AvailableWeapons.Remove(m_pvp_FPSCamera.Weapons[weapon - 1]);
				// Removing the last available weapon switches to no weapon rather than searching.
				if (m_AvailableWeapons.Count == 0)
				{
					m_pvp_FPSCamera.SwitchWeapon(0, null);
					return;
				}
				if (CurrentWeaponID != 0 && !WeaponAvailable(CurrentWeaponID))
					this.SetNextWeapon();
			}
		}
		catch
		{
			Debug.LogError("Error: 'SetWeaponAvailable' failed. NOTE: It's risky to call this " +
						"method from an external 'Awake' or 'Start' method (weapon lists " +
						"must be populated first).");
			return;
		}
	}


	/// <summary>
	/// returns whether or not a weapon is available to the player by weapon ID
	/// </summary>
	public bool WeaponAvailable(int weapon)
	{
		try
		{
			if (WeaponCount < 1)
				return false;
			// Out-of-range IDs, including 0, return false rather than throwing.
			if (weapon < 1 || weapon > WeaponCount)
				return false;
			return m_AvailableWeapons.Contains(m_pvp_FPSCamera.Weapons[weapon - 1]);
		}
		catch
		{
			Debug.LogError("Error: 'WeaponAvailable' failed. NOTE: It's risky to call this " +
						"method from an external 'Awake' or 'Start' method (weapon lists " +
						"must be populated first).");
			return false;
		}
	}


	#endregion

	#endregion
}
