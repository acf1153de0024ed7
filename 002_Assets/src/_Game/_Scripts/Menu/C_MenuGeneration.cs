/*
 * Drives the world-generation menu that sets a biome for five islands: Centre, North, South, East
 * and West. Every load and save goes through the save manager, keyed by m_WhichIslandSelected. The
 * single m_IslandTemplateData field holds whichever island was loaded last, so each load has to be
 * labelled or saved before the next island is selected. Opening the menu loads or creates all five
 * templates, and each side button cycles one island's biome and saves it.
 */
using UnityEngine;

public class C_MenuGeneration : MonoBehaviour {

	public GameObject m_pHolder;
	bool m_ShowMenu;

	/// <summary>
	/// This is the key for the save manager's template load and save; set it before LoadTemplate,
	/// ChangeBiome or SaveTemplate.
	/// </summary>
	public string m_WhichIslandSelected;
	public SpriteText m_pWhichWorldLabel;

	public SpriteText m_pCentreBiome;
	public SpriteText m_pNorthBiome;
	public SpriteText m_pSouthBiome;
	public SpriteText m_pWestBiome;
	public SpriteText m_pEastBiome;

	public C_IslandTemplateData m_IslandTemplateData;


	#region Unity
	public static C_MenuGeneration m_Instance { get; private set; }
	void Awake () {
		m_Instance = this;
	}

	void Start () {
		FindComponents();
		CloseWindow();
	}

	void FindComponents () {
		m_pHolder = transform.Find( "Holder" ).gameObject;
	}
	#endregion


	#region SAVE_SLOT
	/// <summary>
	/// When the save manager returns null for the selected island, a default is built and saved
	/// instead, randomised only if makeRandom is set.
	/// </summary>
	public void LoadTemplate( bool makeRandom ) {
		m_IslandTemplateData = new C_IslandTemplateData();
		m_IslandTemplateData = C_SaveManager.m_Instance.IslandTemplateLoadData( m_WhichIslandSelected );

		if( m_IslandTemplateData == null ) {
			MakeDefaultTemplate( makeRandom );
		}
	}

	public void MakeDefaultTemplate( bool makeRandom ) {
		Debug.Log("错误:无该世界/岛屿的设置存在");
		m_IslandTemplateData = new C_IslandTemplateData();
		if( makeRandom ) {
			// Integer Random.Range excludes its upper bound, so the biome is 0 to 4.
			m_IslandTemplateData.m_BiomeType = Random.Range( 0, 5 );
		}
		
		MakeDefaultRarityValues();
		
		// The new default is saved at once, so a later load of the same island finds it instead of
		// making another random biome.
		C_SaveManager.m_Instance.EnsureWorldFolder(true);
		C_SaveManager.m_Instance.IslandTemplateSaveData( m_WhichIslandSelected );
	}

	/// <summary>
	/// Sizes the rarity table to the region prefab count with every entry zero, then writes the
	/// chosen biome's non-zero entries. The highest index written is 40, so the Castle case needs
	/// at least 41 region prefabs.
	/// </summary>
	public void MakeDefaultRarityValues() {
		string regionsfound = string.Empty;
		
		int n = C_RegionManager.m_Instance.m_pRegionPrefabs.Length;
		m_IslandTemplateData.m_Rarity = new int[n];

		for( int i=0; i < n; i++ ) {
			m_IslandTemplateData.m_Rarity[i] = 0;
			regionsfound+= ", " + i + " " + C_RegionManager.m_Instance.m_pRegionPrefabs[i].GetComponent<C_RegionBase>().m_Data.m_RegionName;
		}
		
		Debug.Log("Region Types found=" + regionsfound);

		// Each case sets WorldTheme to the biome number. Cases 0 and 1 leave BasicCellSize and
		// RegionWobble as the new template had them, and case 1 also leaves ChurchType.
		switch (m_IslandTemplateData.m_BiomeType) {
			case 4: // Castle
				m_IslandTemplateData.m_BasicCellSize = 35;
				m_IslandTemplateData.m_RegionWobble =  10;
				m_IslandTemplateData.m_VillageType =  0;
				m_IslandTemplateData.m_ChurchType = 1;
				m_IslandTemplateData.m_WorldTheme = 4;
				m_IslandTemplateData.m_Rarity[3] = 4;
				m_IslandTemplateData.m_Rarity[6] = 4;
				m_IslandTemplateData.m_Rarity[11] = 1;
				m_IslandTemplateData.m_Rarity[21] = 5;
				m_IslandTemplateData.m_Rarity[24] = 5;
				m_IslandTemplateData.m_Rarity[40] = 6;
				m_IslandTemplateData.m_Rarity[31] = 3;
				m_IslandTemplateData.m_Rarity[7] = 3;
				break;
			case 3: // Industrial
				m_IslandTemplateData.m_BasicCellSize = 35;
				m_IslandTemplateData.m_RegionWobble =  10;
				m_IslandTemplateData.m_VillageType =  2;
				m_IslandTemplateData.m_ChurchType = 1;
				m_IslandTemplateData.m_WorldTheme = 3;
				m_IslandTemplateData.m_Rarity[3] = 10;
				m_IslandTemplateData.m_Rarity[6] = 6;
				m_IslandTemplateData.m_Rarity[7] = 7;
				m_IslandTemplateData.m_Rarity[11] = 5;
				m_IslandTemplateData.m_Rarity[13] = 5;
				m_IslandTemplateData.m_Rarity[24] = 5;
				m_IslandTemplateData.m_Rarity[30] = 2;
				m_IslandTemplateData.m_Rarity[31] = 7;
				m_IslandTemplateData.m_Rarity[34] = 6;
				m_IslandTemplateData.m_Rarity[35] = 10;
				m_IslandTemplateData.m_Rarity[36] = 6;
				break;
			case 0:
				// Actually Town.
				m_IslandTemplateData.m_VillageType = 1;
				m_IslandTemplateData.m_WorldTheme = 0;
				m_IslandTemplateData.m_ChurchType =  1;
				m_IslandTemplateData.m_Rarity[3] = 10;
				m_IslandTemplateData.m_Rarity[6] = 10;
				m_IslandTemplateData.m_Rarity[7] = 2;
				m_IslandTemplateData.m_Rarity[31] = 3;
				m_IslandTemplateData.m_Rarity[11] =  10;
				m_IslandTemplateData.m_Rarity[13] = 10;
				m_IslandTemplateData.m_Rarity[24] = 5;
				break;

			case 1: m_IslandTemplateData.m_VillageType = 0;
				m_IslandTemplateData.m_WorldTheme = 1;
				m_IslandTemplateData.m_Rarity[19] = 4;
				m_IslandTemplateData.m_Rarity[3] = 10;
				m_IslandTemplateData.m_Rarity[20] = 20;
				m_IslandTemplateData.m_Rarity[7] = 4;
				m_IslandTemplateData.m_Rarity[31] = 4;
				m_IslandTemplateData.m_Rarity[25] = 1;
				m_IslandTemplateData.m_Rarity[23] = 10;
				m_IslandTemplateData.m_Rarity[24] = 8;

				break;

			case 2://fens
				m_IslandTemplateData.m_BasicCellSize = 32;
				m_IslandTemplateData.m_VillageType = 1;
				m_IslandTemplateData.m_ChurchType = 1;
				m_IslandTemplateData.m_WorldTheme = 2;
				m_IslandTemplateData.m_Rarity[27] = 10;
				m_IslandTemplateData.m_Rarity[21] = 10;
				m_IslandTemplateData.m_Rarity[19] = 5;
				m_IslandTemplateData.m_Rarity[7] = 10;
				m_IslandTemplateData.m_Rarity[31] = 10;
				break;
		}
		
		Debug.Log("Making defaults for BiomeType number=" + m_IslandTemplateData.m_BiomeType);
	}
	#endregion


	#region BIOME_BUTTONS
	/// <summary>
	/// Centre is loaded without randomising and the other four with it. Each label is set right
	/// after its load because the next load replaces m_IslandTemplateData. West stays selected
	/// afterwards.
	/// </summary>
	public void SetUpBiomes() {
		m_WhichIslandSelected = "Centre";
		LoadTemplate( false );
		ShowBiomeType( m_pCentreBiome );
		
		m_WhichIslandSelected = "North";
		LoadTemplate( true );
		ShowBiomeType( m_pNorthBiome );

		m_WhichIslandSelected = "South";
		LoadTemplate( true );
		ShowBiomeType( m_pSouthBiome );

		m_WhichIslandSelected = "East";
		LoadTemplate( true );
		ShowBiomeType( m_pEastBiome );

		m_WhichIslandSelected = "West";
		LoadTemplate( true );
		ShowBiomeType( m_pWestBiome );
	}


	/// <summary>
	/// Maps biomes 0 to 4 onto their labels; any other value leaves the text as it was.
	/// </summary>
	public void ShowBiomeType( SpriteText pText ) {
		if( m_IslandTemplateData.m_BiomeType == 0 ) {
			pText.Text = "Rural";
		}

		if( m_IslandTemplateData.m_BiomeType == 1 ) {
			pText.Text = "Mountain";
		}

		if( m_IslandTemplateData.m_BiomeType == 2 ) {
			pText.Text = "Fens";
		}

		if( m_IslandTemplateData.m_BiomeType == 3 ) {
			pText.Text = "Industrial";
		}

		if( m_IslandTemplateData.m_BiomeType == 4 ) {
			pText.Text = "Castle";
		}
	}
	
	/// <summary>
	/// Loads the island, or creates a non-random default for it, then steps the biome 0→1→…→4→0
	/// (for example, 4 becomes 5 and wraps to 0). It then replaces the rarity table with the new
	/// biome's defaults and saves.
	/// </summary>
	public void ChangeBiome() {
		LoadTemplate( false );
		
		m_IslandTemplateData.m_BiomeType++;
		if( m_IslandTemplateData.m_BiomeType > 4 ) {
			m_IslandTemplateData.m_BiomeType = 0;
		}
		
		MakeDefaultRarityValues();
		SaveTemplate();
	}
	public void ChangeBiomeCentre() {
	}

	/// <summary>
	/// Each side button selects its island, cycles it and refreshes only that island's label.
	/// </summary>
	public void ChangeBiomeNorth() {
		m_WhichIslandSelected = "North";
		ChangeBiome();
		ShowBiomeType( m_pNorthBiome );
	}
	
	public void ChangeBiomeSouth() {
		m_WhichIslandSelected = "South";
		ChangeBiome();
		ShowBiomeType( m_pSouthBiome );
	}
	
	public void ChangeBiomeWest() {
		m_WhichIslandSelected = "West";
		ChangeBiome();
		ShowBiomeType( m_pWestBiome );
	}
	
	public void ChangeBiomeEast() {
		m_WhichIslandSelected = "East";
		ChangeBiome();
		ShowBiomeType( m_pEastBiome );
	}

	public void SaveTemplate() {
		C_SaveManager.m_Instance.IslandTemplateSaveData( m_WhichIslandSelected );
	}

	#endregion

	#region public Button Press Events
	public void GenerateNewWorld() {
		C_ChangeIslands.m_Instance.RegenerateAll();
	}
	#endregion




	#region OnScreen
	/// <summary>
	/// Refreshes the save-slot label from the current world name every frame and closes the window
	/// on the "Toggle Menu" input.
	/// </summary>
	void Update () {
		string world = C_SaveManager.m_Instance.m_SavePath.WorldName;
		m_pWhichWorldLabel.Text = "当前保存槽:" + world;
		if( cInput.GetKeyDown( "Toggle Menu" ) ) {
			CloseWindow();
		}
	}

	/// <summary>
	/// Deletes the current world through the save manager before hiding this menu and returning to
	/// the world selection menu.
	/// </summary>
	public void CloseWindowAndReturn() {
		string world = C_SaveManager.m_Instance.m_SavePath.WorldName;
		C_SaveManager.m_Instance.DeleteWorld(world);
		m_ShowMenu = false;
		m_pHolder.SetActive( false );
		C_MenuSelectWorld.m_Instance.ActivateMenu();
	}
	
	public void CloseWindow() {
		m_ShowMenu = false;
		m_pHolder.SetActive( false );
	}

	/// <summary>
	/// Works as a toggle, so a call while the menu is open just closes it. Opening first loads or
	/// creates all five templates so the labels are current, then shows the holder and notifies the
	/// menu toggler.
	/// </summary>
	public void ActivateMenu() {	
		if( m_ShowMenu ) {
			CloseWindow();
			return;
		}
		SetUpBiomes();
		
		m_ShowMenu = true;
		m_pHolder.SetActive( true );

		C_UIMenuToggler.m_Instance.NotifyUiOpened();
	}
	#endregion
}
