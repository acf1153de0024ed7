/*
 * Defines the graphics settings record and the menu that edits it and pushes it into the engine.
 * The live settings object is C_SaveManager.m_Instance.m_GFXSettingsData. Presets, sliders,
 * toggles and resolution buttons all write into it. ApplySettings copies it onto QualitySettings,
 * fog, water, SSAO, terrain, the sun light, region streaming and the frame rate cap. Start gathers
 * scene references and builds the resolution list; the first Update then runs SetupDefaults, which
 * loads the saved data, syncs the sliders and applies them. While the menu is open, each Update
 * reads the sliders back into the settings, refreshes the labels and applies again.
 */
using UnityEngine;
using System;

/// <summary>
/// When no saved settings exist, LoadSettings creates one of these and then applies the High preset
/// over it. That preset keeps only the fullscreen, vsync and fps-cap values from these
/// initializers, plus the selected resolution.
/// </summary>
[System.Serializable]
public class C_GFXSettingsData 
{
	//==================================
	// Screen
	//==================================
	public int m_ResX = 1024;
	public int m_ResY = 768;
	
	//==================================
	// Graphics
	//==================================
	public float m_ShadowQuality 	= 1.0f;
	public float m_WaterQuality 	= 1.0f;
	public float m_PPQuality 			= 1.0f;
	public float m_TerrainLOD 			= 1.0f;
	/// <summary>
	/// The slider maps to 160 to 260 (160 + value * 100), and ApplySettings also caps this value at
	/// 260.
	/// </summary>
	public float m_WorldLODDistance = 260.0f;
	/// <summary>
	/// The slider maps to 30 to 180 (30 + value * 150).
	/// </summary>
	public float m_TerrainDetailDistance = 190.0f;
	/// <summary>
	/// The slider maps to 0.4 to 1.15 (0.4 + value * 0.75). The label bands are below 0.6, below
	/// 0.75, below 0.95, and the rest.
	/// </summary>
	public float m_TerrainDetailDensity = 0.95f;
	/// <summary>
	/// Update recomputes this fog density from m_WorldLODDistance, and ApplySettings caps it at
	/// 0.00948804.
	/// </summary>
	public float m_FogDist		= 0.0324602323f;
	public bool m_ViewFog 		= false;
	public float m_Brightness = 0.5f;
	
	// Screen Default
	
	public bool m_FullScreen = true;
	public bool m_VSynch = false;
	public bool m_limitFps = false;

	/// <summary>
	/// MemberwiseClone makes a shallow copy, and every field here is a value type, so a preset and
	/// the live settings never share data.
	/// </summary>
	public C_GFXSettingsData Copy() { return (C_GFXSettingsData)MemberwiseClone(); }
}

public class C_MenuGFXOptions : MonoBehaviour 
{
	public static C_MenuGFXOptions m_Instance { get; private set; }

    /// <summary>
    /// Becomes Application.targetFrameRate when m_limitFps is set; otherwise the target is -1.
    /// </summary>
    private const int FPS_LIMITED_TARGET = 70;

	// Here so that post process effects can be disabled during medium quality
	public GameObject 					m_pPPCam;
	public SSAOEffectDepthCutoff 		m_pSSAO;
						
	public bool							m_HiFiWater;
	public Material						m_HifiWaterMaterial;
	public Material						m_LowfiWaterMaterial;
	public bool 						m_DisableIK;
	public bool							m_ShadowsOn;
	public GameObject 					m_pListItemPrefab;
	public bool 						m_ApplySettings;
	public Terrain 						m_pTerrain;
	public Light 						m_pSun;
	
	/// <summary>
	/// ApplyPreset copies one of these three into the live settings.
	/// </summary>
	public C_GFXSettingsData			m_SettingsLow =  new C_GFXSettingsData();
	public C_GFXSettingsData			m_SettingsMid =  new C_GFXSettingsData();
	public C_GFXSettingsData			m_SettingsHigh = new C_GFXSettingsData();
	
	/// <summary>
	/// Filled from Screen.resolutions by SetResolutions. m_SelectedRes indexes both this array and
	/// m_pResButtons.
	/// </summary>
	Resolution[] 						m_Resolutions;
	public float 						m_RangeToLODHunters = 100.0f;
	public bool 						m_TerrainCastsShadows = true;
	
	public int							m_SelectedRes;
	public bool							m_ShowMenu;
	public GameObject					m_pHolder;
	public GameObject					m_pResolutionList;
	public UIButton[]					m_pResButtons;
	public UISlider						m_pDetailDistSlider;
	public SpriteText					m_pDetailDistLabel;
	public UISlider						m_pDetailDensitySlider;
	public SpriteText					m_pDetailDensityLabel;
	public UISlider						m_pWorldDistSlider;
	public SpriteText					m_pWorldDistLabel;
	public UISlider						m_pShadowSlider;
	public SpriteText					m_pShadowLabel;
	public UISlider						m_pWaterSlider;
	public SpriteText					m_pWaterLabel;
	public UISlider						m_pBrightnessSlider;
	public SpriteText					m_pBrightnessLabel;
	public UISlider						m_pPPSlider;
	public SpriteText					m_pPPLabel;
	
	public UIStateToggleBtn				m_pToggleVSynch;
	public UIStateToggleBtn				m_pToggleFullScreen;
    public UIStateToggleBtn             m_pToggleLimitFps;
	
	/// <summary>
	/// ActivateMenu sets this so the next Update pushes the stored values into the sliders before
	/// reading them back. Otherwise stale slider positions would overwrite the settings.
	/// </summary>
	public bool							m_SetSliders = false;
	/// <summary>
	/// Set in Awake and cleared at the end of SetupDefaults, so the defaults are loaded exactly
	/// once, on the first Update.
	/// </summary>
	public bool							m_FirstLoad;
	public bool 						m_EntryScene = false;

	void Awake()
	{
		m_Instance = this;
		m_SetSliders = false;
		m_FirstLoad = true;
	}

	// Use this for initialization
	void Start () 
	{
		// Start gathers the terrain, the sun light and the SSAO component on the object named
		// "MainCamera"; ApplySettings writes to all three.
		m_pTerrain = Terrain.activeTerrain;
		
		if ( m_pSun == null )
		{
			m_pSun = GameObject.Find("P_SkyLighting/P_Light").light;
		}
		
		m_pPPCam = GameObject.Find("MainCamera");
		m_pSSAO = m_pPPCam.GetComponent<SSAOEffectDepthCutoff>();
		
		// Must run before SetupDefaults, because LoadSettings and SwitchResolution index
		// m_Resolutions and m_pResButtons. Start runs before the first Update, which keeps this
		// order.
		SetResolutions();
		
		m_ShowMenu = false;
		// The menu stays hidden until ActivateMenu.
		m_pHolder.SetActive(false);
		
	}

	// Show Graphics settings
	// Must be after save manager loadup
	void SetupDefaults()
	{
		LoadSettings();
		// Same thresholds as Update: a shadow value of at least 0.5 lets the terrain cast shadows,
		// and at least 0.1 turns on sun shadows.
		m_TerrainCastsShadows = C_SaveManager.m_Instance.m_GFXSettingsData.m_ShadowQuality >= 0.5f;
		m_ShadowsOn = C_SaveManager.m_Instance.m_GFXSettingsData.m_ShadowQuality >= 0.1f;
		
		SetSliders();
		
		ApplySettings();
		
		m_FirstLoad = false;
	
		if ( m_EntryScene == true )
		{
			// Start the menu resolution at the same as the game
			SwitchResolution( m_SelectedRes );
		}	
	}

	// Fastest
	public void Low()
	{
		ApplyPreset( m_SettingsLow );
	}
	
	public void Mid()
	{
		ApplyPreset( m_SettingsMid );
	}
	
	public void High()
	{
		ApplyPreset( m_SettingsHigh );
	}
	
	/// <summary>
	/// Swaps in a copy of the preset but keeps the user's fullscreen, vsync and fps-cap choices.
	/// These values are captured before the swap and written back afterwards.
	/// </summary>
	void ApplyPreset( C_GFXSettingsData preset )
	{
		bool fullScreen = C_SaveManager.m_Instance.m_GFXSettingsData.m_FullScreen;
		bool vSynch = C_SaveManager.m_Instance.m_GFXSettingsData.m_VSynch;
		
		// The kept resolution comes from the selected list entry, not from the saved ResX and
		// ResY.
		int resX = m_Resolutions[ m_SelectedRes ].width;
		C_SaveManager.m_Instance.m_GFXSettingsData.m_ResX = resX;
		int resY = m_Resolutions[ m_SelectedRes ].height;
		C_SaveManager.m_Instance.m_GFXSettingsData.m_ResY = resY;
        bool limitFpsBeforeSet = C_SaveManager.m_Instance.m_GFXSettingsData.m_limitFps;
		
		C_SaveManager.m_Instance.m_GFXSettingsData = preset.Copy();
		
		C_SaveManager.m_Instance.m_GFXSettingsData.m_FullScreen = fullScreen;
		C_SaveManager.m_Instance.m_GFXSettingsData.m_VSynch = vSynch;
		C_SaveManager.m_Instance.m_GFXSettingsData.m_ResX = resX;
		m_Resolutions[ m_SelectedRes ].width = resX;
		C_SaveManager.m_Instance.m_GFXSettingsData.m_ResY = resY;
		m_Resolutions[ m_SelectedRes ].height = resY;
        C_SaveManager.m_Instance.m_GFXSettingsData.m_limitFps = limitFpsBeforeSet;

		// Refreshes the sliders so that later reads in Update keep the preset values instead of
		// overwriting them.
		SetSliders();
	}
	
	/// <summary>
	/// Has the save manager load its data. If nothing was loaded, it builds defaults through the
	/// High preset and saves them. Otherwise it selects the list index whose size matches the saved
	/// ResX and ResY.
	/// </summary>
	public void LoadSettings()
	{
		if ( C_SaveManager.m_Instance == null )
		{
			Debug.Log("无法找到保存管理者");
		}
		Debug.Log("GFX,LoadSettings");
		C_SaveManager.m_Instance.GFXSettingsLoadData();
		

		// No saves, make def settings
		if (C_SaveManager.m_Instance.m_GFXSettingsData == null)
		{
			C_SaveManager.m_Instance.m_GFXSettingsData = new C_GFXSettingsData();
			Debug.Log ("No saved gfx settings, making a default set");
			// High reads m_Resolutions[m_SelectedRes], so it needs the resolution list already
			// built.
			High();
			SaveSettings();
		}
		else
		{
			// If no listed resolution matches, m_SelectedRes keeps its current value.
			for ( int i = 0; i < m_Resolutions.Length; i++ )
			{
				if ( m_Resolutions[i].width == C_SaveManager.m_Instance.m_GFXSettingsData.m_ResX &&
				     m_Resolutions[i].height == C_SaveManager.m_Instance.m_GFXSettingsData.m_ResY )
				{
					m_SelectedRes = i;
					
					if ( m_EntryScene == true )
					{
						// Start the menu resolution at the same as the game
						SwitchResolution( m_SelectedRes );
					}
					
					return;
				}
			}
		}
	}
	
	void ToggleVSynch()
	{
		// Button state 0 means off and any other state means on. Only the setting is stored;
		// ApplySettings turns it into vSyncCount.
		if ( m_pToggleVSynch.StateNum == 0 )
		{
			C_SaveManager.m_Instance.m_GFXSettingsData.m_VSynch = false;
		}
		else
		{
			C_SaveManager.m_Instance.m_GFXSettingsData.m_VSynch = true;
		}
	}

    void ToggleFpsLimit()
    {
        C_SaveManager.m_Instance.m_GFXSettingsData.m_limitFps = m_pToggleLimitFps.StateNum != 0;
    }
	
	void ToggleFullScreen()
	{
		if ( m_pToggleFullScreen.StateNum == 0 )
		{
			C_SaveManager.m_Instance.m_GFXSettingsData.m_FullScreen = false;
		}
		else
		{
			C_SaveManager.m_Instance.m_GFXSettingsData.m_FullScreen = true;
		}
		
		// Reapplies the current resolution so Screen.SetResolution picks up the new fullscreen
		// flag.
		ChangeResolution( m_SelectedRes );
	}
    /// <summary>
    /// Each resolution button receives this menu and its index in SetResolutions. After switching,
    /// the HUD, if present, is told the screen size changed.
    /// </summary>
    public void ChangeResolution(int ID)
    {
        Debug.Log("尝试更改按键的重置" + ID);
        SwitchResolution(ID);
        if (C_HudUiManager.m_Instance != null)
        {
            C_HudUiManager.m_Instance.OnScreenResize();
        }
    }
	
	/// <summary>
	/// An index past the end of the list resets the selection to 0 and returns without touching the
	/// screen. Otherwise all button highlights are cleared; HighlightResolution sets them again on
	/// the next Update while the menu is open.
	/// </summary>
	void SwitchResolution( int which )
	{
		if ( which != m_SelectedRes )
		{
			m_SelectedRes = which;
		}
		
		// Screen has changed so no need to check
		if ( m_SelectedRes >= m_Resolutions.Length )
		{
			m_SelectedRes = 0;
			return;
		}
		
		for ( int i = 0; i < m_Resolutions.Length; i++  )
		{
			m_pResButtons[i].SetState(0);
		}
        Debug.Log("更改屏幕分辨率");
        // In the editor nothing is applied or saved. Outside it, the chosen size is applied with
        // the saved fullscreen flag, recorded and saved at once.
        if ( Application.isEditor == false )
        {
            Screen.SetResolution(m_Resolutions[m_SelectedRes].width, m_Resolutions[m_SelectedRes].height, C_SaveManager.m_Instance.m_GFXSettingsData.m_FullScreen);
            C_SaveManager.m_Instance.m_GFXSettingsData.m_ResX = m_Resolutions[m_SelectedRes].width;
            C_SaveManager.m_Instance.m_GFXSettingsData.m_ResY = m_Resolutions[m_SelectedRes].height;
            C_SaveManager.m_Instance.GFXSettingsSaveData();
            Debug.Log("新屏幕分辨率" + C_SaveManager.m_Instance.m_GFXSettingsData.m_ResX + " x " + C_SaveManager.m_Instance.m_GFXSettingsData.m_ResY);
        }
    }
	
    //参与设置按键
	void SetResolutions()
	{
		m_Resolutions = Screen.resolutions;
		
		Debug.Log("Resolutions Available=");
		foreach ( Resolution item in m_Resolutions )
		{
			print( "" + item.width + "x" + item.height );
		}
		
        m_pResolutionList = GameObject.Find("ResolutionList");
        
        if ( Application.isEditor == false )
        {
            // One list button is made per available resolution. Its m_ID is the array index, so a
            // click maps straight back into m_Resolutions.
            m_pResButtons = new UIButton[Screen.resolutions.Length];
            
            int i = 0;
            foreach ( Resolution item in m_Resolutions )
            {
                GameObject button = Instantiate( m_pListItemPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
                button.transform.Find("Button").GetComponent<C_ResolutionListButton>().m_ID = i;
                button.transform.Find("Button").GetComponent<C_ResolutionListButton>().pC_GFXMenu = this;
                button.transform.Find("Label").GetComponent<SpriteText>().Text = "" + item.width + " x " + item.height;
                m_pResolutionList.GetComponent<UIScrollList>().AddItem( button.GetComponent<UIListItemContainer>() );
                m_pResButtons[i] = button.transform.Find("Button").GetComponent<UIButton>();
                // Offsets the tab order by 3000 so each resolution button gets its own index, for
                // example 3002 for the third.
                m_pResButtons[i].ControllerTabIndex = 3000 + i;
                i++;
            }
        }
        else
        {
            // The editor always gets 10 placeholder buttons labelled "i x i", whatever
            // Screen.resolutions holds.
            m_pResButtons = new UIButton[10];
            for (int i = 0; i < 10; i++)
            {
                GameObject button = Instantiate(m_pListItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                button.transform.Find("Label").GetComponent<SpriteText>().Text = string.Empty + i + " x " + i;
                button.transform.Find("Button").GetComponent<C_ResolutionListButton>().m_ID = i;
                button.transform.Find("Button").GetComponent<C_ResolutionListButton>().pC_GFXMenu = this;
                m_pResolutionList.GetComponent<UIScrollList>().AddItem(button.GetComponent<UIListItemContainer>());
                m_pResButtons[i] = button.transform.Find("Button").GetComponent<UIButton>();
                m_pResButtons[i].ControllerTabIndex = 3000 + i;
            }
        }
		// Asks the controller support to rebuild now that new buttons exist.
		C_GuiControllerSupport.SuggestRebuild();
	}
	
	
	/// <summary>
	/// Inverse of the mappings in Update. For example, a world distance of 260 gives (260 - 160) /
	/// 100 = 1.0, and a density of 0.95 gives (0.95 - 0.4) / 0.75 ≈ 0.73.
	/// </summary>
	void SetSliders()
	{
		m_pWorldDistSlider.Value = ( C_SaveManager.m_Instance.m_GFXSettingsData.m_WorldLODDistance - 160.0f ) / 100.0f;
		
		m_pDetailDistSlider.Value = ( C_SaveManager.m_Instance.m_GFXSettingsData.m_TerrainDetailDistance - 30f ) / 150.0f;
		
		m_pDetailDensitySlider.Value = ( C_SaveManager.m_Instance.m_GFXSettingsData.m_TerrainDetailDensity - 0.4f ) / 0.75f;
		
		m_pShadowSlider.Value = C_SaveManager.m_Instance.m_GFXSettingsData.m_ShadowQuality;
		
		m_pWaterSlider.Value = C_SaveManager.m_Instance.m_GFXSettingsData.m_WaterQuality;
		
		m_pPPSlider.Value = C_SaveManager.m_Instance.m_GFXSettingsData.m_PPQuality;
		
		m_pBrightnessSlider.Value = C_SaveManager.m_Instance.m_GFXSettingsData.m_Brightness;
	
		if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_VSynch == true )
		{
			m_pToggleVSynch.SetState(1);
		}
		else
		{
			m_pToggleVSynch.SetState(0);
		}
		
		if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_FullScreen == true )
		{
			m_pToggleFullScreen.SetState(1);
		}
		else
		{
			m_pToggleFullScreen.SetState(0);
		}
		m_pToggleLimitFps.SetState(C_SaveManager.m_Instance.m_GFXSettingsData.m_limitFps ? 1 : 0);
		
		m_SetSliders = false;
	}
	
	/// <summary>
	/// Returns the same value as GetDensityForDistance for the same distance; F plays no part in
	/// the result.
	/// </summary>
	float getFogDistance(float D, float F = 0.005f)
	{
		float l2 = Mathf.Log(1.0f / 0.0019f);
		float d = l2 / D;
		d /= 2.54f;
		return d;
	}
	
	/// <summary>
	/// Solves exp(-density * dist * 2.54) = 0.0019 for density. ln(1 / 0.0019) ≈ 6.27, so 260 gives
	/// 6.27 / 660.4 ≈ 0.0095, the cap in ApplySettings. Shorter distances give larger values, which
	/// ApplySettings clamps down to that cap.
	/// </summary>
	float GetDensityForDistance(float dist)
	{	
		float l2 = Mathf.Log( 1.0f / 0.0019f );
		float d = l2 / ( dist * 2.54f );
		return d;
	}
	
	// Update is called once per frame
	void Update () 
	{	
		if ( m_FirstLoad == true )
		{
			SetupDefaults();
		}
		
		// While hidden, nothing is read from the sliders.
		if ( m_ShowMenu == false )
		{
			return;
		}
		
		if ( m_SetSliders == true )
		{
			SetSliders();
		}
		
		// The world distance drives the fog density, so the two are always updated together.
		C_SaveManager.m_Instance.m_GFXSettingsData.m_WorldLODDistance = 160.0f + m_pWorldDistSlider.Value * 100.0f;
		m_pWorldDistLabel.Text = "观看距离:" + (int)C_SaveManager.m_Instance.m_GFXSettingsData.m_WorldLODDistance;
		
		C_SaveManager.m_Instance.m_GFXSettingsData.m_FogDist = GetDensityForDistance( C_SaveManager.m_Instance.m_GFXSettingsData.m_WorldLODDistance );

		C_SaveManager.m_Instance.m_GFXSettingsData.m_TerrainDetailDistance = 30.0f + m_pDetailDistSlider.Value * 150.0f;
		m_pDetailDistLabel.Text = "详细距离:" + (int)C_SaveManager.m_Instance.m_GFXSettingsData.m_TerrainDetailDistance;
		
		C_SaveManager.m_Instance.m_GFXSettingsData.m_TerrainDetailDensity = 0.4f + m_pDetailDensitySlider.Value * 0.75f;
		
		if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_TerrainDetailDensity < 0.6f )
		{
			m_pDetailDensityLabel.Text = "详细信息密度:低" ;
		}
		else if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_TerrainDetailDensity < 0.75f )
		{
			m_pDetailDensityLabel.Text = "详细信息密度:中" ;
		}
		else if  ( C_SaveManager.m_Instance.m_GFXSettingsData.m_TerrainDetailDensity < 0.95f )
		{
			m_pDetailDensityLabel.Text = "详细信息密度:高";
		}
		else
		{
			m_pDetailDensityLabel.Text = "详细信息密度:非常高";
		}
		
		// Shadow bands: below 0.1 the sun casts no shadows and the label says low. From 0.1 up to
		// 0.5 only terrain shadows are off. From 0.5 up both are on.
		C_SaveManager.m_Instance.m_GFXSettingsData.m_ShadowQuality = m_pShadowSlider.Value;
		m_pShadowLabel.Text = "阴影:高";
		
		if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_ShadowQuality < 0.5f )
		{
			m_TerrainCastsShadows = false;
			m_pShadowLabel.Text = "阴影:中";
		}
		else
		{
			m_TerrainCastsShadows = true;
		}
		
		if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_ShadowQuality < 0.1f )
		{
			m_ShadowsOn = false;
			m_pShadowLabel.Text = "阴影:低";
		}	
		else
		{
			m_ShadowsOn = true;
		}
	
		C_SaveManager.m_Instance.m_GFXSettingsData.m_WaterQuality = m_pWaterSlider.Value;
		// ApplySettings later sets m_HiFiWater again from this same value with its own test.
		if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_WaterQuality < 0.5f )
		{
			m_HiFiWater = false;
			m_pWaterLabel.Text = "水质:低";
		}
		else
		{
			m_HiFiWater = true;
			m_pWaterLabel.Text = "水质:高";
		}

		C_SaveManager.m_Instance.m_GFXSettingsData.m_PPQuality = m_pPPSlider.Value;
		if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_PPQuality < 0.5f )
		{
			m_pPPLabel.Text = "后处理:低";
		}
		else
		{
			m_pPPLabel.Text = "后处理:高";
		}
		
		C_SaveManager.m_Instance.m_GFXSettingsData.m_Brightness = m_pBrightnessSlider.Value;
		
		HighlightResolution();
		
		// Runs every frame while the menu is open, so slider changes show at once; the values are
		// saved only when the menu closes.
		ApplySettings();
		
		if ( cInput.GetKeyDown("Toggle Menu") )
		{
			CloseWindow();
		}
	}
	
	// If current resolution settings are found in list, highlight that button
	public void HighlightResolution()
	{
		for ( int i = 0; i < m_Resolutions.Length; i++ )
		{
			if ( m_Resolutions[i].width == C_SaveManager.m_Instance.m_GFXSettingsData.m_ResX &&
				 m_Resolutions[i].height == C_SaveManager.m_Instance.m_GFXSettingsData.m_ResY )
			{
				m_pResButtons[i].SetState(1);
				break;
			}
		}
	}
	
	/// <summary>
	/// Saves and hides the menu, then reopens the escape menu if one exists, or else the home
	/// screen. It leaves Time.timeScale unchanged.
	/// </summary>
	public void CloseWindowAndReturn()
	{
		Debug.Log("Saving gfx settings");
		
		C_SaveManager.m_Instance.GFXSettingsSaveData();
		
		m_ShowMenu = false;
		m_pHolder.SetActive(false);
		
		if ( C_MenuEscape.m_Instance != null )
		{
			C_MenuEscape.m_Instance.ActivateMenu();
		}
		else if ( C_MenuHomeScreen.m_Instance != null )
		{
			C_MenuHomeScreen.m_Instance.ActivateMenu();
		}
	}
	
	public void CloseWindow()
	{
		Debug.Log("Saving gfx settings");
		
		C_SaveManager.m_Instance.GFXSettingsSaveData();

		m_ShowMenu = false;
		m_pHolder.SetActive( false );
		
		// Just close gracefully, no pause involved in return
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// Pauses the game with timeScale 0. Update keeps running and reading the sliders, since none
	/// of its work uses deltaTime.
	/// </summary>
	public void ActivateMenu()
	{
		m_ShowMenu = true;
		m_pHolder.SetActive( true );
		C_UIMenuToggler.m_Instance.NotifyUiOpened();
		
		Time.timeScale = 0.0f;
		
		m_SetSliders = true;
	}
	
	public void SaveSettings()
	{
		Debug.Log("Saving gfx settings");
		
		C_SaveManager.m_Instance.GFXSettingsSaveData();
	}
	
	// Copy User Options to game world
	public void ApplySettings()
	{
		Debug.Log("===================================APPLYING GFX SETTINGS");
		m_ApplySettings = false;
		
		// The LOD bias is distance / 80: 260 gives 3.25 and 160 gives 2.0. It is computed before
		// the 260 cap below is applied.
		float v = C_SaveManager.m_Instance.m_GFXSettingsData.m_WorldLODDistance;
	
		v /= 80.0f;
		QualitySettings.lodBias = v;
	
		if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_WorldLODDistance > 260.0f )
		{
			C_SaveManager.m_Instance.m_GFXSettingsData.m_WorldLODDistance = 260.0f;
		}
		
		if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_FogDist > 0.00948804f )
		{
			C_SaveManager.m_Instance.m_GFXSettingsData.m_FogDist = 0.00948804f;
		}

		RenderSettings.fogDensity = C_SaveManager.m_Instance.m_GFXSettingsData.m_FogDist;
		
		// Water
		GameObject p = GameObject.Find("P_SeaWater");
		if ( p != null )
		{
			if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_WaterQuality > 0.5f )
			{
				m_HiFiWater = true;
			}
			else
			{
				m_HiFiWater = false;
			}
			
			if ( m_HiFiWater == true )
			{
				p.renderer.material = m_HifiWaterMaterial;
				p.GetComponent<Water>().m_IsActive = true;
			}
			else
			{
				p.renderer.material = m_LowfiWaterMaterial;
				p.GetComponent<Water>().m_IsActive = false;
			}
		}
		
		// POST PROCESSING
		if ( m_pSSAO != null )
		{
			// SSAO is switched off when the post-processing value is below 0.5.
			if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_PPQuality < 0.5f )
			{
				m_pSSAO.enabled = false;
			}	
			else
			{
				m_pSSAO.enabled = true;
			}
		} 
		
		// TERRAIN DETAIL
		
		m_pTerrain.detailObjectDistance = C_SaveManager.m_Instance.m_GFXSettingsData.m_TerrainDetailDistance; 
		m_pTerrain.detailObjectDensity = C_SaveManager.m_Instance.m_GFXSettingsData.m_TerrainDetailDensity;
		// Streaming takes the same view distance, so regions load as far out as the LOD setting
		// reaches.
		m_pTerrain.castShadows = m_TerrainCastsShadows;
		
		// STREAMING
		C_RegionManager.m_Instance.m_ViewDistance = C_SaveManager.m_Instance.m_GFXSettingsData.m_WorldLODDistance; 
		
		if ( m_ShadowsOn == false )
		{
			m_pSun.shadows = LightShadows.None;
		}
        else
        {
            m_pSun.shadows = LightShadows.Soft;
        }
		
		if ( C_SaveManager.m_Instance.m_GFXSettingsData.m_VSynch == true  )
		{
			QualitySettings.vSyncCount = 1;
		}
		else
		{
			QualitySettings.vSyncCount = 0;
		}

        // Sets a 70 fps target when the cap is on, or -1 otherwise.
        Application.targetFrameRate = C_SaveManager.m_Instance.m_GFXSettingsData.m_limitFps ? FPS_LIMITED_TARGET : -1;
    }
	
}
