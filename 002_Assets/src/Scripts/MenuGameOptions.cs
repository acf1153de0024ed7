using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// singleton code so this only gets created one time
public class C_MenuGameOptions : MonoBehaviour
{
	// instance variable
	public static C_MenuGameOptions m_Instance { get; private set; }

	public GameObject m_pHolder;
	
	private bool m_ShowMenu = false;

	public UIStateToggleBtn m_pIndicatorToggle;

	public UISlider m_pVolumeSlider;
	
	public SpriteText m_pFOVText;
	public UISlider m_pFOV;

	public bool m_IsReady = false;
	
	// Use this for initialization
	void Awake ()
	{
		m_Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		FindComponents();
		DeActivateMenu();
		
		m_IsReady = false;

		// Waits until the end of the first frame, so other objects have run Start before the mixer
		// data is loaded.
		StartCoroutine(LoadAudioSettings());
	}

	IEnumerator LoadAudioSettings()
	{
		yield return new WaitForEndOfFrame();
	
		if (C_SaveManager.m_Instance != null)
		{
			C_SaveManager.m_Instance.AudioMixerDataLoad();
			CreateVolumeSliders();
		}
	}
	
	void FindComponents()
	{
		m_pHolder = transform.Find("Holder").gameObject;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Settings are loaded on the first open only. m_IsReady stays true afterwards, even if no
		// save manager was found.
		if(m_ShowMenu && !m_IsReady)
		{
			if(C_SaveManager.m_Instance != null)
			{
				Debug.Log("Opening MenuGameOPtions");
				C_SaveManager.m_Instance.ControlOptionsLoadData();
				C_SaveManager.m_Instance.GameOptionsDataLoad();
				C_SaveManager.m_Instance.AudioMixerDataLoad();
				m_pVolumeSlider.Value = C_SaveManager.m_Instance.m_GameOptionsData.m_VolumeLevel;

				// The slider's 0..1 range maps to an FOV of 50..100. For example, a saved FOV of
				// 75 gives 0.5.
				m_pFOV.Value = ((C_SaveManager.m_Instance.m_ControlSettingsData.FOV - 50.0f)/50.0f);

				CreateVolumeSliders();

				UpdateIndicators();
			}

			m_IsReady = true;
		}

	   // The label is refreshed every frame, even while the window is hidden.
	   float fov = 50.0f + (m_pFOV.Value * 50.0f);
	   m_pFOVText.Text = "视角FOV=" + (int)fov;

		if (cInput.GetKeyDown("Toggle Menu"))
		{
			if(m_ShowMenu)
			{
				Resume();
			}
		}
	}

	public void FOVChange()
	{
		// Ignores slider callbacks fired before the saved values have been applied.
		if(!m_IsReady)
		{
			return;
		}
		float fov = 50.0f + (m_pFOV.Value * 50.0f);
		m_pFOVText.Text = "视角FOV=" + (int)fov;
		ReadFOVSlider();
		C_MenuControlOptions.m_Instance.ApplyCamSettings();
	}

	public void ReadFOVSlider()
	{
		C_SaveManager.m_Instance.m_ControlSettingsData.FOV = 50.0f + (m_pFOV.Value * 50.0f);
	}

	public void VolumeChange()
	{
		// Volume changes are ignored until the menu is ready or while no player volume exists.
		if(C_PlayerVolume.m_Instance != null && m_IsReady)
		{
			Debug.Log("VolumeChange");
			C_PlayerVolume.m_Instance.VolumeChange(m_pVolumeSlider.Value);
			C_SaveManager.m_Instance.m_GameOptionsData.m_VolumeLevel = m_pVolumeSlider.Value;
		}
	}

	public void ToggleIndicators()
   {
		Debug.Log("ToggleIndicators");
		// Flips the saved flag and shows or hides the indicator sprites. The stat is recorded only
		// when turning indicators on.
		if (C_SaveManager.m_Instance.m_GameOptionsData.m_UseIndicators)
		{
			if(C_BotIndicators.m_Instance != null)
			{
				C_BotIndicators.m_Instance.HideSprites();
			}
			C_SaveManager.m_Instance.m_GameOptionsData.m_UseIndicators = false;
		}
		else
		{
			C_SaveManager.m_Instance.m_GameOptionsData.m_UseIndicators = true;
			if(C_BotIndicators.m_Instance != null)
			{
				C_BotIndicators.m_Instance.ShowSprites();
			}

			//track the stat for the game
			C_GameStatsManager.m_Instance.m_GameStatsData.m_UsedIndicators = true;
		}
		
		UpdateIndicators();
	}
	
	public void UpdateIndicators()
	{
		// Button state 1 shows on and state 0 shows off.
		if(C_SaveManager.m_Instance.m_GameOptionsData.m_UseIndicators)
		{
			((AutoSpriteBase)m_pIndicatorToggle).SetState(1);
		}
		else
		{
			((AutoSpriteBase)m_pIndicatorToggle).SetState(0);
		}
	}

	public void Resume()
	{
		CloseWindowAndReturn();
	}
	
	public void CloseWindowAndReturn()
	{
		// Close the list
		m_ShowMenu = false;
		m_pHolder.SetActive(false);
		if(C_MenuEscape.m_Instance != null)
		{
			C_MenuEscape.m_Instance.ActivateMenu();
		}
		else if(C_MenuHomeScreen.m_Instance != null)
		{
			C_MenuHomeScreen.m_Instance.ActivateMenu();
		}

		// ReadFOVSlider runs before saving, so the stored FOV matches the slider.
		if (C_SaveManager.m_Instance != null)
		{
			ReadFOVSlider();
			C_SaveManager.m_Instance.ControlsSaveData();
			C_SaveManager.m_Instance.GameOptionsDataSave();
			C_SaveManager.m_Instance.AudioMixerDataSave();
		}
	}
	
	public void CloseWindow()
	{
		Debug.Log("关闭窗口中");
		DeActivateMenu();
	}

	public void ActivateMenu()
	{
		if(m_ShowMenu)
		{
			DeActivateMenu();
			return;
		}
		// Activate this window
		m_ShowMenu = true;
		m_pHolder.SetActive(true);
		
		// notify the manager that we just opened a UI so it can activate its ui blocking collider if need be
		C_UIMenuToggler.m_Instance.DisablePlayerUI();
		// Player UI is disabled before the open notification.
		C_UIMenuToggler.m_Instance.NotifyUiOpened();
		
		// Full pause, unlike the other menus, which slow time to 0.0001.
		Time.timeScale = 0.0f;
	}
	
	void DeActivateMenu()
	{
		// Deactivate this window
		m_ShowMenu = false;
		m_pHolder.SetActive(false);
		
		// notify the manager that we just closed a UI so it can deactivate its ui blocking collider if need be
		C_UIMenuToggler.m_Instance.NotifyUiClosed();
		
		Time.timeScale = 1.0f;
	}

	public GameObject VolumeLayerSliderPrefab;
	private List<GameObject> _volumeLayerSliders = new List<GameObject>();

	/// <summary>
	/// Builds one slider per audio layer group in columns of three. Y goes -0.2, -0.95, -1.7, then
	/// the next column starts 4.5 to the right. For example, the fourth slider sits at (2.5, -0.2).
	/// </summary>
	private void CreateVolumeSliders() {
		int tabIndex = 600;

		float x = -2f;
		float y = -0.2f;
		const float startY = -0.2f;

		const float z = -0.7f;
		const float sliderXOffset = 4.5f;
		const float yStepsPerSlider = 0.75f;
		int countToNextX = 3;

		// Old sliders are destroyed, because this runs both after loading and on the first open.
		// Without this, duplicates would appear.
		foreach (var vs in _volumeLayerSliders)
			DestroyImmediate(vs);
		_volumeLayerSliders.Clear();

		foreach (var layerGroup in C_AudioLayerManager.LayerGroups) {
			var newSlider = (GameObject)Instantiate(VolumeLayerSliderPrefab);
			newSlider.name = "音量 - " + layerGroup.Key;

			C_VolumeLayerSlider layerSlider = newSlider.GetComponentInChildren<C_VolumeLayerSlider>();
			layerSlider.SetTargetLayers(layerGroup.Key, layerGroup.Value);

			
			// We have to manually set the tab index in a rather crude way, because UiSliders don't have their
			// own tab index properties. And we want to make sure that these 3 get the lowest tab index 
			// priority so they stay at the top of the list. :3
			layerSlider.GetComponentInChildren<UISlider>().ControllerTabIndex = tabIndex++;

			newSlider.transform.position = new Vector3(x, y, z);
			newSlider.transform.parent = m_pHolder.transform;

			countToNextX--;
			if (countToNextX < 1) {
				countToNextX = 3;
				x += sliderXOffset;
				y = startY;

			} else {
				y -= yStepsPerSlider;
			}

			_volumeLayerSliders.Add(newSlider);
		}
		
		// Controller navigation must be rebuilt after the slider set changes.
		C_GuiControllerSupport.SuggestRebuild();
	}
}
