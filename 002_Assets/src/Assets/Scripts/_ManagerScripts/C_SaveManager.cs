/*
 * Saves the game's state to disk and loads it back through one singleton that survives scene
 * loads. It builds a folder tree beside the game's data folder and writes most data as UTF-8 XML
 * through XmlSerializer. Terrain maps are written as a raw binary float dump, and stats as
 * DES-encrypted XML. Every path-based method first calls EnsureSaveFolder or EnsureWorldFolder,
 * which fill m_SavePath (Root, WorldRoot, Static, Dynamic) from SavesFolder, WorldName and
 * CurrentIsland, so those three inputs decide which files later calls touch. Global settings sit
 * directly under Root, while world data splits into Static_Content (terrain, regions, graph,
 * templates, names, NPC stages) and Dynamic_Content (player, inventories, progress, stats,
 * caches). Load methods push what they read straight into other singletons, and several first save
 * a default file when none exists and then read that file back.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

/// <summary>
/// Unity adds a C_AudioLayerManager to the same object when this component is added; the mixer
/// methods near the end call that class statically.
/// </summary>
[RequireComponent(typeof(C_AudioLayerManager))]
public class C_SaveManager : MonoBehaviour
{
	/// <summary>
	/// Written into m_PlayerData by PlayerSaveData when no player object is found;
	/// IsWorldCurrentVersion compares a saved file's m_SaveVersion against this number.
	/// </summary>
	private const int CURRENT_SAVE_VERSION = 3;

	/// <summary>
	/// Set in Awake to the most recently awakened instance; other scripts, and this class's own
	/// loops, reach the manager through it.
	/// </summary>
	public static C_SaveManager m_Instance { get; private set; }

	/// <summary>
	/// Windows API call that returns the system default locale identifier; LastWorldAccessTime
	/// turns it into a CultureInfo to format file times.
	/// </summary>
	[DllImport("KERNEL32.DLL")]
	private static extern int GetSystemDefaultLCID();

	public bool m_IsNewGame;
	private void Awake()
	{
		m_IsNewGame = true;
		m_Instance = this;
		// Keeps the manager, its loaded settings and its inventory registry alive across scene
		// loads.
		DontDestroyOnLoad(transform.gameObject);
	}

	private void Start()
	{
		FindComponents();
		// The save root must exist before the settings files under it are read or created, so this
		// comes first.
		EnsureSaveFolder( true );
		// Each of these three loads writes a default file when its file is missing, then reads the
		// file back.
		ControlOptionsLoadData();
		KeyBindsLoadData();
		GFXSettingsLoadData();

        // Applies the graphics settings just read; this is skipped when no graphics menu exists in
        // the scene.
        if ( C_MenuGFXOptions.m_Instance != null )
        {
            C_MenuGFXOptions.m_Instance.ApplySettings();
        }
	}

	private void FindComponents()
	{
	}

	/// <summary>
	/// Copies the tree under SavesFolder/DemoWorld1 into SavesFolder/World1. It first recreates
	/// every subdirectory, then copies every file to the same relative path. For example,
	/// 'SaveGames/DemoWorld1/a/b.xml' has the suffix '/a/b.xml' after the source prefix is cut, so
	/// it lands at 'SaveGames/World1/a/b.xml'. These paths are built from SavesFolder alone, not
	/// from Root.
	/// </summary>
	public void LoadDemoWorld1()
	{
		string SourcePath = "E:\\";
		string DestinationPath = "C:\\";

		SourcePath = m_Instance.m_SavePath.SavesFolder;
		DestinationPath = SourcePath;
		SourcePath += "/DemoWorld1";
		DestinationPath += "/World1";

		Debug.Log("复制中" + SourcePath);

		// A missing demo folder makes the method do nothing.
		if(!Directory.Exists(SourcePath)){return;}                 

		//Now Create all of the directories
		foreach(string dirPath in Directory.GetDirectories(SourcePath, "*",SearchOption.AllDirectories))
		Directory.CreateDirectory(DestinationPath + dirPath.Substring(SourcePath.Length));

		//Copy all the files
		foreach(string newPath in Directory.GetFiles(SourcePath, "*.*",SearchOption.AllDirectories))
		File.Copy(newPath, DestinationPath + newPath.Substring(SourcePath.Length));
	}

	/// <summary>
	/// Same copy as LoadDemoWorld1, from DemoWorld2 into World2.
	/// </summary>
	public void LoadDemoWorld2()
	{
		string SourcePath = "E:\\";
		string DestinationPath = "C:\\";

		SourcePath = m_Instance.m_SavePath.SavesFolder;
		DestinationPath = SourcePath;
		SourcePath += "/DemoWorld2";
		DestinationPath += "/World2";

		Debug.Log("复制中" + SourcePath);

		if(!Directory.Exists(SourcePath)){return;}                 

		//Now Create all of the directories
		foreach(string dirPath in Directory.GetDirectories(SourcePath, "*",SearchOption.AllDirectories))
		Directory.CreateDirectory(DestinationPath + dirPath.Substring(SourcePath.Length));

		//Copy all the files
		foreach(string newPath in Directory.GetFiles(SourcePath, "*.*",SearchOption.AllDirectories))
		File.Copy(newPath, DestinationPath + newPath.Substring(SourcePath.Length));
	}

	/// <summary>
	/// Deletes Root/whichworld with everything inside it and leaves a missing folder alone. Root
	/// must already have been set by EnsureSaveFolder or EnsureWorldFolder, which Start guarantees.
	/// </summary>
	public void DeleteWorld( string whichworld )
	{
		string path = m_SavePath.Root + "/" + whichworld;
		Debug.Log("DeleteWorld looking for " + path);
		if (Directory.Exists(path))
		{
			Debug.Log("DeleteCurrentWorld Found Path");
			Directory.Delete(path,true);
		}
	}

	/// <summary>
	/// Treats path as a world folder name relative to Root and reports only whether that directory
	/// exists.
	/// </summary>
	public bool DoesWorldExist( string path )
	{
		path = m_SavePath.Root + "/" + path;
		if(!Directory.Exists(path))
		{
			Debug.Log("---------------------------Folder " + path + "不存在");
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// A world counts as current only when its Dynamic_Content/PlayerData.xml exists, parses, and
	/// stores an m_SaveVersion equal to CURRENT_SAVE_VERSION.
	/// </summary>
	public bool IsWorldCurrentVersion( string path )
	{
		path = m_SavePath.Root + "/" + path + "/Dynamic_Content/PlayerData.xml";
		bool bExists = File.Exists( path );
		if( !bExists )
		{
			return false;
		}
		else
		{
			try
			{
				C_PlayerData data = ReadSaveXml<C_PlayerData>( path );
				return data.m_SaveVersion == CURRENT_SAVE_VERSION;
			}
			catch( System.InvalidOperationException )
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Uses the last write time of the world's Progress.xml as the world's last access time. The
	/// time is formatted for the system default locale.
	/// </summary>
	public string LastWorldAccessTime( string path )
	{
		path = m_SavePath.Root + "/" + path + "/Dynamic_Content/Progress.xml";
		string nexttime= "";
		
		if( !System.IO.File.Exists(path) )
		{
			Debug.Log("---------------------------Folder " + path + "不存在");
			// When the world has no progress file, this fixed text is returned instead of a date.
			nexttime = "这里没世界";
		}
		else
		{
			DateTime dt = System.IO.File.GetLastWriteTime(path);
			try
			{
				// Any exception from the Windows call or from building the culture falls back to
				// formatting with the current culture.
				var culture = new System.Globalization.CultureInfo ((int)GetSystemDefaultLCID ());
				nexttime = dt.ToString(culture);
			}catch{
				nexttime = dt.ToString();
			}
		}
		
		return nexttime;
	}

	/// <summary>
	/// Creates the folder only when MakeIfMissing is true. Otherwise a missing folder is just
	/// logged, and later file writes into it throw DirectoryNotFoundException.
	/// </summary>
	public void CheckExists( string path, bool MakeIfMissing )
	{
		if(!Directory.Exists(path))
		{
			Debug.Log("---------------------------Folder " + path + "不存在");
			if(MakeIfMissing)
			{
				Directory.CreateDirectory(path);
			}
		}
	}
	
	/// <summary>
	/// Derives Root from the game's data folder. An empty SavesFolder defaults to 'SaveGames', then
	/// the last seven characters of Application.dataPath are cut off and SavesFolder is appended.
	/// The method always returns true.
	/// </summary>
	public bool EnsureSaveFolder( bool MakeIfMissing )
	{
		Debug.Log("EnsureSaveFolder being called");
		if(m_SavePath.SavesFolder == string.Empty)
		{
			m_SavePath.SavesFolder = "SaveGames";
		}

		m_SavePath.Root = Application.dataPath;
		// Seven is the length of '/Assets'. For 'C:/Game/Assets' the cut leaves 'C:/Game', which
		// gives a Root of 'C:/Game/SaveGames'.
		m_SavePath.Root = m_SavePath.Root.Substring(0, m_SavePath.Root.Length - 7);
		m_SavePath.Root = m_SavePath.Root + "/" + m_SavePath.SavesFolder;

		CheckExists( m_SavePath.Root , MakeIfMissing );
		return true;
	}
	
	/// <summary>
	/// Fills every m_SavePath field that later methods rely on: Root, WorldRoot = Root/WorldName,
	/// Static = WorldRoot/Static_Content and Dynamic = WorldRoot/Dynamic_Content. When
	/// MakeIfMissing is true it also creates these folders plus five island subfolders. The method
	/// always returns true.
	/// </summary>
	public bool EnsureWorldFolder( bool MakeIfMissing )
	{
		// Empty names get defaults first, so the paths below never contain an empty segment.
		if( m_SavePath.SavesFolder == string.Empty )
		{
			m_SavePath.SavesFolder = "SaveGames";
		}
		if( m_SavePath.WorldName == string.Empty )
		{
			m_SavePath.WorldName = "世界1";
		}
		if( m_SavePath.CurrentIsland == string.Empty )
		{
			m_SavePath.CurrentIsland = "Centre";
		}

		m_SavePath.Root = Application.dataPath;
		m_SavePath.Root = m_SavePath.Root.Substring( 0, m_SavePath.Root.Length - 7 );
		m_SavePath.Root = m_SavePath.Root + "/" + m_SavePath.SavesFolder;
		CheckExists( m_SavePath.Root, MakeIfMissing );
		
		m_SavePath.WorldRoot = m_SavePath.Root + "/" + m_SavePath.WorldName;
		CheckExists( m_SavePath.WorldRoot, MakeIfMissing );
		
		m_SavePath.Static = m_SavePath.WorldRoot;
		m_SavePath.Static += "/Static_Content";
		CheckExists(m_SavePath.Static, MakeIfMissing);

		// The five island subfolders have fixed names; CurrentIsland does not affect which ones
		// are checked.
		string scotland = m_SavePath.Static + "/Centre/";
		CheckExists(scotland, MakeIfMissing);		
		scotland = m_SavePath.Static + "/North/";
		CheckExists(scotland, MakeIfMissing);		
		scotland = m_SavePath.Static + "/South/";
		CheckExists(scotland, MakeIfMissing);		
		scotland = m_SavePath.Static + "/East/";
		CheckExists(scotland, MakeIfMissing);		
		scotland = m_SavePath.Static + "/West/";
		CheckExists(scotland, MakeIfMissing);		
		
		m_SavePath.Dynamic = m_SavePath.WorldRoot;
		m_SavePath.Dynamic += "/Dynamic_Content";
		CheckExists(m_SavePath.Dynamic, MakeIfMissing);
	
		return true;
	}

	void Update()
	{
		
	}
	
	/// <summary>
	/// Instantiates a fresh copy of the first prefab in m_PickupItems whose ItemName matches, and
	/// returns null when none matches. The saved itemvalue goes into every ammo-in-clip,
	/// ammo-on-gun and readable component the copy has. Saving, by contrast, reads only the first
	/// of those found, in that order.
	/// </summary>
	public C_PickupItem InventoryFindPickupItem( string whichitem, int itemvalue )
	{	
		int whichnum = -1;
		for(int i=0;i<m_PickupItems.Length;i++)
		{
			if(m_PickupItems[i].ItemName == whichitem)
			{
				whichnum = i;
				break;
			}
		}
		
		if( whichnum == -1 )
		{
			Debug.Log("FindPickupItem() cant fnd the item " + whichitem + "重新填充物品栏");
			return null;
		}
		
		C_PickupItem p = (C_PickupItem) GameObject.Instantiate( m_PickupItems[whichnum] );
		C_AmmoInClip ammo = p.gameObject.GetComponent<C_AmmoInClip>();
		if( ammo != null )
		{
			ammo.m_CurrentAmmo = itemvalue;
		}
		var ammo2 = p.gameObject.GetComponent<C_AmmoOnGun>();
		if( ammo2 != null )
		{
			ammo2._currentAmmo = itemvalue;
		}
		var readable = p.gameObject.GetComponent<C_Readable>();
		if( readable != null )
		{
			readable.m_WhichTextAsset = itemvalue;
		}
		return p;
	}

	/// <summary>
	/// Writes the player's inventory to Dynamic/PlayerInv.xml as parallel lists: item names, grid
	/// positions and one int value per item.
	/// </summary>
	public void InventoryPlayerSave()
	{
		C_Inventory realplayer = GameObject.Find("P_PlayerSystem").GetComponent<C_Inventory>();
		if(realplayer == null)
		{
			Debug.Log("无法找到可保存的玩家物品栏!");
			return;
		}

		// Passing false only refreshes the paths; the world folders are expected to exist already.
		EnsureWorldFolder(false);

		string path = m_SavePath.Dynamic + "/PlayerInv.xml";

		C_InventoryData inv = new C_InventoryData();
		inv.m_InventoryName = "PlayerInventory";
		inv.m_PickupItemList = new List<string>();
		inv.m_PickupPositionList = new List<S_InvPoint>();
		var items = realplayer.Items;
		for ( int i = 0; i < items.Count; i++ )
		{
			var pickupItem = items[ i ];
			var itemGameObject = pickupItem.gameObject;
			inv.m_PickupItemList.Add( pickupItem.ItemName );
			inv.m_PickupPositionList.Add( new S_InvPoint( pickupItem.InventoryPositionLeft, pickupItem.InventoryPositionTop ) );
			var ammo = itemGameObject.GetComponent<C_AmmoInClip>();
			var gun = itemGameObject.GetComponent<C_AmmoOnGun>();
			var readable = itemGameObject.GetComponent<C_Readable>();
			// Exactly one value per item keeps m_PickupItemValueList aligned by index with the
			// other two lists. The first matching component wins, and items with none of them
			// store 0.
			if (ammo != null) 
			{
				inv.m_PickupItemValueList.Add( ammo.m_CurrentAmmo );
			}
			else if (gun != null) 
			{
				inv.m_PickupItemValueList.Add( gun._currentAmmo );
			}
			else if (readable != null)
			{
				inv.m_PickupItemValueList.Add( readable.m_WhichTextAsset );
			} else
			{
				inv.m_PickupItemValueList.Add( 0 );
			}
				
		}
		WriteSaveXml<C_InventoryData>( path, inv );
	}

	/// <summary>
	/// Loads the cheat inventory instead of any saved one.
	/// </summary>
	public void CheatPlayerInventory()
	{
		InventoryPlayerLoad(false, true);
	}

	/// <summary>
	/// Checks three cases in order: cheat replaces the inventory with the cheat set, newplayer only
	/// guarantees default equipment, and otherwise PlayerInv.xml is read back. A missing file falls
	/// through to the new-player case through a recursive call.
	/// </summary>
	public void InventoryPlayerLoad( bool newplayer, bool cheat )
	{
		C_Inventory realplayer = GameObject.Find("P_PlayerSystem").GetComponent<C_Inventory>();
		if(realplayer == null)
		{
			Debug.Log("硬盘上无法找到玩家物品栏");
			return;
		}

		Debug.Log("载入玩家物品栏中");

		if(cheat)
		{
			GameObject.Find("P_PlayerSystem").GetComponent<C_PlayerInvCheats>().LoadCheatInventory();
			return;
		}
		if(newplayer)
		{
			var newPlayerEquipControl = GameObject.Find("P_PlayerSystem").GetComponent<C_PlayerEquipmentController>();			
			newPlayerEquipControl.GuaranteeDefaultEquipment();
			return;
		}
		EnsureWorldFolder( false );

		string path = m_SavePath.Dynamic + "/PlayerInv.xml";
		
		if(!File.Exists(path))
		{
			Debug.Log("硬盘上无法找到玩家物品栏");
			InventoryPlayerLoad(true, false);
			return;
		}

		C_InventoryData inv = ReadSaveXml<C_InventoryData>( path );

		// Clears the inventory before adding, so saved items replace what the player carries
		// instead of joining it.
		realplayer.ClearInventory();

		// Entry i of the name, value and position lists describes one item, as written by
		// InventoryPlayerSave.
		for(int i=0;i<inv.m_PickupItemList.Count;i++)
		{
			int itemvalue = (int)inv.m_PickupItemValueList[i];
			string itemname = (string) inv.m_PickupItemList[i];
			Debug.Log("物品-" + i + "=" + itemname);

			C_PickupItem p = InventoryFindPickupItem(itemname, itemvalue);
			p.InventoryPositionLeft = (int)inv.m_PickupPositionList[i].x;
			p.InventoryPositionTop = (int)inv.m_PickupPositionList[i].y;
			realplayer.AddItem(p);
		}
	}

	/// <summary>
	/// Empties the registry of island inventories without touching their contents.
	/// </summary>
	public void IslandInventoriesClear() 
	{
		m_pIslandInventories.Clear();
	}

	/// <summary>
	/// Saves every registered island inventory into one array file named after the current island,
	/// for example CentreInv.xml in Dynamic. Nothing is written when no inventories are registered.
	/// </summary>
	public void IslandInventoriesSave()
	{
		int numInv = m_pIslandInventories.Count;
		if(numInv <= 0)
		{
			return;
		}
		
		C_InventoryData[] invArray = new C_InventoryData[ numInv ]; 

		// Passing true creates any missing folders, because this may be the first island save for
		// the world.
		EnsureWorldFolder( true );

		string path = m_SavePath.Dynamic + "/" + m_SavePath.CurrentIsland + "Inv.xml";

		for( int i = 0; i < numInv; i++ )
		{
			invArray[i] = new C_InventoryData();
			invArray[i].m_InventoryName = m_pIslandInventories[i].m_InventoryName;
			invArray[i].m_PickupItemList = new List<string>();
			invArray[i].m_PickupPositionList = new List<S_InvPoint>();
			for( int j = 0; j < m_pIslandInventories[i].Items.Count; j++ )
			{
				invArray[i].m_PickupItemList.Add( m_pIslandInventories[i].Items[j].ItemName );
				invArray[i].m_PickupPositionList.Add( new S_InvPoint(m_pIslandInventories[i].Items[j].InventoryPositionLeft,m_pIslandInventories[i].Items[j].InventoryPositionTop) );
				
				C_AmmoInClip am = m_pIslandInventories[i].Items[j].gameObject.GetComponent<C_AmmoInClip>();
				C_AmmoOnGun am2 = m_pIslandInventories[i].Items[j].gameObject.GetComponent<C_AmmoOnGun>();
				C_Readable re = m_pIslandInventories[i].Items[j].gameObject.GetComponent<C_Readable>();
				if (am != null)
				{
					invArray[i].m_PickupItemValueList.Add(am.m_CurrentAmmo);
				}
				else if (am2 != null)
				{
					invArray[i].m_PickupItemValueList.Add(am2._currentAmmo);
				}
				else if (re != null)
				{
					invArray[i].m_PickupItemValueList.Add(re.m_WhichTextAsset);
				} else
				{
					invArray[i].m_PickupItemValueList.Add(0);
				}
			}
		}
		
		WriteSaveXml<C_InventoryData[]>( path, invArray );
	}

	/// <summary>
	/// Restores island inventories by list index: saved entry i goes to m_pIslandInventories[i].
	/// Inventories must therefore register in the same order as when saved, and the file must hold
	/// at least as many entries as are registered.
	/// </summary>
	public void IslandInventoriesLoad()
	{
		int numInv = m_pIslandInventories.Count;
		if( numInv <= 0 )
		{
			Debug.Log("该岛屿无物品栏");
			return;
		}
		Debug.Log("该岛屿" + numInv + "物品栏");

		EnsureWorldFolder(false);

		string path = m_SavePath.Dynamic + "/" + m_SavePath.CurrentIsland + "Inv.xml";

		C_InventoryData[] invArray = ReadSaveXml<C_InventoryData[]>( path );

		for( int i = 0; i < numInv; i++ )
		{	
			if(m_Instance.IsVerbose()) {Debug.Log("RELOADING INV " + i );}
			m_pIslandInventories[i].ClearInventory();
			if(m_Instance.IsVerbose()) {Debug.Log("" + invArray[i].m_InventoryName + " with " + invArray[i].m_PickupItemList.Count + "物品");}
			for(int j=0;j<invArray[i].m_PickupItemList.Count;j++)
			{
				int itemvalue = (int)invArray[i].m_PickupItemValueList[j];
				string itemname = (string) invArray[i].m_PickupItemList[j];
				if(m_Instance.IsVerbose()) {Debug.Log("物品-" + itemname);}

				C_PickupItem p = InventoryFindPickupItem(itemname, itemvalue);
				p.InventoryPositionLeft = (int)invArray[i].m_PickupPositionList[j].x;
				p.InventoryPositionTop = (int)invArray[i].m_PickupPositionList[j].y;
				m_pIslandInventories[i].AddItem(p);
			}
		}
	}

	/// <summary>
	/// Adds inv once and ignores duplicates. Returns the registry size after the call; when inv was
	/// just added, that equals its 1-based position.
	/// </summary>
	public int InventoryRegister( C_Inventory inv )
	{
		if( m_pIslandInventories.Contains( inv ) == false )
		{
			m_pIslandInventories.Add( inv );
		}
		return m_pIslandInventories.Count;
	}

	/// <summary>
	/// Removing an inventory shifts every later one down by one index, which changes how saved
	/// arrays map onto inventories on load.
	/// </summary>
	public void InventoryDeregister( C_Inventory inv ) 
	{
		if( m_pIslandInventories.Contains( inv ) == true )
		{
			m_pIslandInventories.Remove( inv ); 
		}
	}

	/// <summary>
	/// Copies each region script's m_Data into an array sized by the number of region holders, then
	/// writes it to Static/&lt;island&gt;Regions.xml.
	/// </summary>
	public void WorldSaveRegions()
	{
		int numregions = C_RegionManager.m_Instance.m_pRegionHolders.Length;
		C_RegionData[] data = new C_RegionData[numregions];

		EnsureWorldFolder(true);

		string path = m_SavePath.Static;
		path += "/" + m_SavePath.CurrentIsland + "Regions.xml";
	
		for(int i=0;i<numregions;i++)
		{
			data[i] = C_RegionManager.m_Instance.m_pC_RegionScripts[i].m_Data;
		}

		WriteSaveXml<C_RegionData[]>( path, data );
	}

	/// <summary>
	/// Rebuilds the region holders first so the region scripts exist. It then assigns saved entries
	/// to the first m_NumRegions scripts by index and rebuilds each script's props.
	/// </summary>
	public void WorldLoadRegions()
	{
		C_RegionManager.m_Instance.MakeRegionHolders();

		EnsureWorldFolder(false);

		string path = m_SavePath.Static;
		path += "/" + m_SavePath.CurrentIsland + "Regions.xml";

		Debug.Log("Reloading regions data there are :" + C_RegionManager.m_Instance.m_NumRegions + " from " + path);
		
		if(!File.Exists(path))
		{
			Debug.Log("失败:" + path + "不存在");	
		}
		C_RegionData[] data = ReadSaveXml<C_RegionData[]>( path );

		Debug.Log("Region data is loaded into temp cache" );
		for(int i=0;i<C_RegionManager.m_Instance.m_NumRegions;i++)
		{
			if(m_Instance.IsVerbose()) {Debug.Log("复制区域数据中" + i);}

			C_RegionManager.m_Instance.m_pC_RegionScripts[i].m_Data = data[i];

			C_RegionManager.m_Instance.m_pC_RegionScripts[i].RebuildProps();
		}
	}

	/// <summary>
	/// Writes the world graph's m_Data for the current island to Static/&lt;island&gt;Graph.xml.
	/// </summary>
	public void WorldSaveGraph()
	{
		EnsureWorldFolder(true);

		string path = m_SavePath.Static ;
		path += "/" + m_SavePath.CurrentIsland + "Graph.xml";

		WriteSaveXml<C_WorldGraphData>( path, C_WorldGraph.m_Instance.m_Data );
	}

	/// <summary>
	/// Replaces the world graph's m_Data with the current island's saved graph.
	/// </summary>
	public void WorldLoadGraph()
	{
		EnsureWorldFolder(false);

		string path = m_SavePath.Static ;
		path += "/" + m_SavePath.CurrentIsland + "Graph.xml";

		C_WorldGraph.m_Instance.m_Data = ReadSaveXml<C_WorldGraphData>( path );
		Debug.Log("Number of Voronoi Cells Loaded=" + C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList.Count);
	}
	
	/// <summary>
	/// Writes the height, splat and region arrays back to back with no header or lengths.
	/// WorldLoadMaps reads the file back using the current array lengths, so the arrays must
	/// already have the saved sizes when loading.
	/// </summary>
	public void WorldSaveMaps()
	{
		EnsureWorldFolder(true);

		string path = m_SavePath.Static ;
		path += "/" + m_SavePath.CurrentIsland + "Maps.bin";

        using (var fileStream = new FileStream(path, FileMode.Create))
		{		
			using (var writer = new BinaryWriter(fileStream, Encoding.UTF8))
			{
				for(int i=0; i<C_WorldMaps.m_Instance.m_Data.m_HeightArray.m_Array.Length; i++)
				{
					writer.Write(C_WorldMaps.m_Instance.m_Data.m_HeightArray.m_Array[i]);
				}
				for(int i=0; i<C_WorldMaps.m_Instance.m_Data.m_SplatArray.m_Array.Length; i++)
				{
					writer.Write(C_WorldMaps.m_Instance.m_Data.m_SplatArray.m_Array[i]);
				}
				for(int i=0; i<C_WorldMaps.m_Instance.m_Data.m_RegionArray.m_Array.Length; i++)
				{
					writer.Write(C_WorldMaps.m_Instance.m_Data.m_RegionArray.m_Array[i]);
				}
				writer.Close();
			}
		}
	}
	
	/// <summary>
	/// Fills the existing map arrays in the order they were written: heights, then splats, then
	/// regions.
	/// </summary>
	public void WorldLoadMaps()
	{
		EnsureWorldFolder(false);
		
		string path = m_SavePath.Static ;
		path += "/" + m_SavePath.CurrentIsland + "Maps.bin";

        using (var fileStream = new FileStream(path, FileMode.Open))
		{		
			using (var reader = new BinaryReader(fileStream, Encoding.UTF8))
			{
				for(int i=0; i<C_WorldMaps.m_Instance.m_Data.m_HeightArray.m_Array.Length; i++)
				{
					C_WorldMaps.m_Instance.m_Data.m_HeightArray.m_Array[i] = (float)reader.ReadSingle();
				}
				for(int i=0; i<C_WorldMaps.m_Instance.m_Data.m_SplatArray.m_Array.Length; i++)
				{
					C_WorldMaps.m_Instance.m_Data.m_SplatArray.m_Array[i] = (float)reader.ReadSingle();
				}
				for(int i=0; i<C_WorldMaps.m_Instance.m_Data.m_RegionArray.m_Array.Length; i++)
				{
					C_WorldMaps.m_Instance.m_Data.m_RegionArray.m_Array[i] = (float)reader.ReadSingle();
				}
				reader.Close();
			}
		}

		// Applies the arrays to the terrain only after all three are filled; details are
		// regenerated last.
		C_WorldMaps.m_Instance.AssignHeightArrayToTerrain();
		C_WorldMaps.m_Instance.AssignSplatArrayToTerrain();
		C_WorldMaps.m_Instance.RegenerateDetailArray();
	}

	/// <summary>
	/// Captures player state into m_PlayerData and writes Dynamic/PlayerData.xml. With no player
	/// object in the scene, it writes a fresh-start record with fixed values instead.
	/// </summary>
	public void PlayerSaveData()
	{
		EnsureWorldFolder( false );

		string path = Path.Combine( m_SavePath.Dynamic, "PlayerData.xml" );
		
		Debug.Log("保存玩家数据中");

		GameObject player = GameObject.Find("P_PlayerSystem");
		if(player == null)
		{
			Debug.Log("无法找到玩家");
			m_PlayerData.m_Health = 100.0f;
			m_PlayerData.m_Vitality = 100.0f;
			m_PlayerData.m_CurrentIsland = "Centre";
			// The backslashes make '/' and ':' literal instead of culture separators, so the
			// result is month/day/year followed by 12-hour time and AM/PM.
			m_PlayerData.m_TimeSaved = System.DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt");
			m_PlayerData.m_ArrivalPoint = "Middle";
			m_PlayerData.m_Bleeding = false;
			m_PlayerData.m_Trapped = false;
			m_PlayerData.m_TimeOfDay = 12.0f;	
			for(int i=0; i<m_PlayerData.m_EquipSlots.Length; i++)
			{
				m_PlayerData.m_EquipSlots[i] = "NoWeapon";
			}
			for(int i=0; i<m_PlayerData.m_MapMarkers.Length; i++)
			{
				m_PlayerData.m_MapMarkers[i] = Vector3.zero;
			}
			// m_SaveVersion is assigned only in this branch. The branch below leaves whatever
			// value m_PlayerData already carries.
			m_PlayerData.m_SaveVersion = CURRENT_SAVE_VERSION;
		}
		else
		{
			m_PlayerData.m_Health = player.GetComponent<C_CharacterHealth>()._currentHealth;
			m_PlayerData.m_Vitality = player.GetComponent<C_CharacterVitality>()._currentVitality;
			m_PlayerData.m_CurrentIsland = m_SavePath.CurrentIsland;
			m_PlayerData.m_TimeSaved = System.DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt");
			m_PlayerData.m_ArrivalPoint = C_ChangeIslands.m_Instance.m_ArrivalPoint;
			m_PlayerData.m_Bleeding = player.GetComponent<C_BleedMonitor>().m_IsBleeding;
			m_PlayerData.m_Trapped = player.GetComponent<C_TrappedMonitor>().m_IsTrapped;
			// Time of day is updated only when a sun manager exists; otherwise the previous value
			// stays.
			if(C_SunManager.m_Instance != null)
			{
				m_PlayerData.m_TimeOfDay = C_SunManager.m_Instance.TIME;
			}
			// Copies slot names by index, so m_EquipSlots needs at least as many entries as the
			// controller has slots.
			for(int i=0; i<C_PlayerEquipmentController.m_Instance.m_SlotItems.Length; i++)
			{
				m_PlayerData.m_EquipSlots[i] = C_PlayerEquipmentController.m_Instance.m_SlotItems[i];
			}
		}

		WriteSaveXml<C_PlayerData>( path, m_PlayerData );
	}

	/// <summary>
	/// Reads PlayerData.xml into m_SaveFilePeeker; a missing file changes nothing. With peek true
	/// it stops there, which is enough for LoadAutoSave to learn the island and arrival point.
	/// Otherwise it also pushes health, vitality, bleeding, trapped state, arrival point, time of
	/// day and equipment into the live objects.
	/// </summary>
	public void PlayerLoadData(bool peek)
	{
		EnsureWorldFolder(false);

		string path = m_SavePath.Dynamic + "/PlayerData.xml";

		if(!File.Exists(path))
		{
			return;
		}
		
		GameObject player = GameObject.Find("P_PlayerSystem");
		if(peek)
		{
			m_SaveFilePeeker = ReadSaveXml<C_PlayerData>( path );
		}
		else
		{
			m_SaveFilePeeker = ReadSaveXml<C_PlayerData>( path );
			if(player == null)
			{
				Debug.Log("无法找到玩家");
				return;
			}
			C_CharacterHealth health = player.GetComponent<C_CharacterHealth>();
			C_CharacterVitality vitality = player.GetComponent<C_CharacterVitality>();

			Debug.Log( "Reassigning player hp and vit " + m_SaveFilePeeker.m_Health );
			health._currentHealth = m_SaveFilePeeker.m_Health;
			vitality._currentVitality = m_SaveFilePeeker.m_Vitality;
			player.GetComponent<C_BleedMonitor>().m_IsBleeding = m_SaveFilePeeker.m_Bleeding;
			player.GetComponent<C_TrappedMonitor>().m_IsTrapped = m_SaveFilePeeker.m_Trapped;
			C_ChangeIslands.m_Instance.m_ArrivalPoint = m_SaveFilePeeker.m_ArrivalPoint;
			// From here on, m_PlayerData and m_SaveFilePeeker are the same object, so a later
			// PlayerSaveData overwrites the loaded record in place.
			m_PlayerData = m_SaveFilePeeker;
			if(C_SunManager.m_Instance != null)
			{
				C_SunManager.m_Instance.TIME = m_SaveFilePeeker.m_TimeOfDay;
			}
			for(int i=0; i<C_PlayerEquipmentController.m_Instance.m_SlotItems.Length; i++)
			{
				C_PlayerEquipmentController.m_Instance.m_SlotItems[ i ] = m_PlayerData.m_EquipSlots[i];
			}
		}
	}

	/// <summary>
	/// Writes in this order: island inventories, cache data, player inventory, progress, then
	/// stats. PlayerData.xml itself is written by SaveAutoSave.
	/// </summary>
	public void SaveIslandState()
	{
		IslandInventoriesSave();
		TeleCachesSaveData();
		InventoryPlayerSave();
		GameProgressSaveData();
		GameStatsSaveData();
	}
	
	public void SaveAutoSave()
	{
		SaveIslandState();
		PlayerSaveData();
	}
	
	public void LoadLastSave()
	{
		LoadAutoSave( true );
	}
	
	/// <summary>
	/// Moves to the island recorded in m_SaveFilePeeker at its arrival point. From the menu, the
	/// player file is peeked first. Otherwise m_SaveFilePeeker must already hold a record from an
	/// earlier PlayerLoadData.
	/// </summary>
	public void LoadAutoSave( bool IsFromMenu )
	{
		if(IsFromMenu)
		{
			PlayerLoadData(true);
		}
		if( C_ChangeIslands.m_Instance == null )
		{
			Debug.Log( "无法找到更换岛屿脚本!" );
		}
		Debug.Log( "Player island on disk is " + m_SaveFilePeeker.m_CurrentIsland + "抵达" + m_SaveFilePeeker.m_ArrivalPoint );

		C_ChangeIslands.m_Instance.MoveIslandTo( m_SaveFilePeeker.m_CurrentIsland, m_SaveFilePeeker.m_ArrivalPoint, false );
	}

	/// <summary>
	/// Game options live under Root and are shared by all worlds.
	/// </summary>
	public void GameOptionsDataSave()
	{
		EnsureSaveFolder( false );
	
		string path = m_SavePath.Root;
		path += "/GameOptions.xml";

		WriteSaveXml<C_GameOptionsData>( path, m_GameOptionsData );
	}

	public void GameOptionsDataLoad()
	{
		EnsureSaveFolder( false );

		string path = m_SavePath.Root;
		path += "/GameOptions.xml";

		// On first run, m_IsMale gets a 50/50 roll: Range(0, 100) yields 0 to 99, and values 0 to
		// 49 give true. The defaults are then saved, and the code falls through to read that file
		// back.
		if(!File.Exists(path))
		{
			m_GameOptionsData.m_IsMale = ( UnityEngine.Random.Range( 0, 100 ) < 50 );
			GameOptionsDataSave();
		}
		m_GameOptionsData = ReadSaveXml<C_GameOptionsData>( path );

		// Applies volume and indicator visibility only to the singletons present in the current
		// scene.
		if( C_PlayerVolume.m_Instance != null )
		{
			C_PlayerVolume.m_Instance.VolumeChange( m_GameOptionsData.m_VolumeLevel );
		}
		if( C_BotIndicators.m_Instance != null )
		{
			if( m_GameOptionsData.m_UseIndicators )
			{
				C_BotIndicators.m_Instance.ShowSprites();
			}
			else
			{
				C_BotIndicators.m_Instance.HideSprites();
			}
		}
	}

	public void GFXSettingsSaveData()
	{
		EnsureSaveFolder(false);

		string path = m_SavePath.Root;
		path += "/GFXsettings.xml";

		WriteSaveXml<C_GFXSettingsData>( path, m_GFXSettingsData );
	}
	
	
	/// <summary>
	/// A missing graphics file is first written from the current m_GFXSettingsData, then read back.
	/// </summary>
	public void GFXSettingsLoadData()
	{
		EnsureSaveFolder(false);

		string path = m_SavePath.Root;
		path += "/GFXsettings.xml";
		if(!File.Exists(path))
		{
			GFXSettingsSaveData();
		}

		m_GFXSettingsData = ReadSaveXml<C_GFXSettingsData>( path );
	}
	
	/// <summary>
	/// Writes the current island's alive cache positions and cache contents as parallel arrays,
	/// indexed together, so the contents list must be at least as long as the positions list. For
	/// Root 'C:/Game/SaveGames', world 'World1' and island 'Centre', the path is
	/// '.../World1/Dynamic_Content/CentreTeleCaches.xml'.
	/// </summary>
	public void TeleCachesSaveData()
	{
		EnsureWorldFolder(false);

		string path = string.Format( "{0}/{1}/Dynamic_Content/{2}TeleCaches.xml", m_SavePath.Root, m_SavePath.WorldName, m_SavePath.CurrentIsland );

		List<Vector3> alivecaches = C_ProgressManager.m_Instance.ReturnAliveCaches();
		List<int> cachecontents = C_ProgressManager.m_Instance.ReturnAliveCacheContents();
		int numactiveandalivecaches = alivecaches.Count;
		C_TeleCacheData cacheData = new C_TeleCacheData();

		cacheData.m_NumCaches = numactiveandalivecaches;
		cacheData.m_Locations = new Vector3[numactiveandalivecaches];
		cacheData.m_WhichPeices = new int[numactiveandalivecaches];

		for(int i=0;i<numactiveandalivecaches;i++)
		{
			cacheData.m_Locations[i] = alivecaches[i];
			cacheData.m_WhichPeices[i] = cachecontents[i];
		}

		WriteSaveXml<C_TeleCacheData>( path, cacheData );
	}
	
	/// <summary>
	/// Returns null when the island has no cache file, so callers must handle null.
	/// </summary>
	public C_TeleCacheData TeleCachesLoadData()
	{
		EnsureWorldFolder(false);

		string path = string.Format( "{0}/{1}/Dynamic_Content/{2}TeleCaches.xml", m_SavePath.Root, m_SavePath.WorldName, m_SavePath.CurrentIsland );

		if( !File.Exists( path ) )
		{
			return null;
		}
		
		return ReadSaveXml<C_TeleCacheData>( path );
	}

	/// <summary>
	/// Stores the generation menu's island template under Static, named after the given island
	/// rather than CurrentIsland.
	/// </summary>
	public void IslandTemplateSaveData(string whichisland)
	{
		EnsureWorldFolder(false);

		string path = string.Format( "{0}/{1}Template.xml", m_SavePath.Static, whichisland );
		WriteSaveXml<C_IslandTemplateData>( path, C_MenuGeneration.m_Instance.m_IslandTemplateData );
	}

	/// <summary>
	/// Returns null when that island has no template file.
	/// </summary>
	public C_IslandTemplateData IslandTemplateLoadData(string whichisland)
	{
		EnsureWorldFolder(false);

		string path = string.Format( "{0}/{1}Template.xml", m_SavePath.Static, whichisland );

		if( !File.Exists( path ) )
		{
			return null;
		}
		
		return ReadSaveXml<C_IslandTemplateData>( path );
	}
	
	/// <summary>
	/// Village names are saved per island under Static.
	/// </summary>
	public void VillageNamesSave()
	{
		EnsureWorldFolder(false);
		string path = string.Format( "{0}/{1}VillageNames.xml", m_SavePath.Static, m_SavePath.CurrentIsland );
		WriteSaveXml<List<C_VillageName>>( path, C_VillageNameGen.m_Instance.m_VillageNames );
	}
	
	/// <summary>
	/// A missing file leaves the current village names unchanged.
	/// </summary>
	public void VillageNamesLoad()
	{
		EnsureWorldFolder(false);
		string path = string.Format( "{0}/{1}VillageNames.xml", m_SavePath.Static, m_SavePath.CurrentIsland );
		if(!File.Exists(path))
		{
			Debug.Log("失败:" + path + "不存在");	
			return;
		}
		C_VillageNameGen.m_Instance.m_VillageNames = ReadSaveXml<List<C_VillageName>>( path );
	}
	
	/// <summary>
	/// Reports only whether the current world's Progress.xml exists.
	/// </summary>
	public bool GameProgressDataExists()
	{
		EnsureWorldFolder( false );
	
		string path = m_SavePath.Dynamic + "/Progress.xml";

		return (File.Exists(path));
	}
	
	/// <summary>
	/// Calls the NPC manager (when present) and the voice-over manager before serializing the
	/// progress manager's m_Data, so anything they write into it is included.
	/// </summary>
	public void GameProgressSaveData()
	{
		EnsureWorldFolder( false );
	
		string path = m_SavePath.Dynamic + "/Progress.xml";
		
		if( C_NPCManager.m_Instance != null )
		{
			C_NPCManager.m_Instance.WriteOutCurrentDifficulty();
		}
		C_VoiceOverManager.m_Instance.WriteOutSavedFlags();

		WriteSaveXml<C_GameProgressData>( path, C_ProgressManager.m_Instance.m_Data );
	}

	/// <summary>
	/// If the file is missing, current progress is saved to create it. The progress manager is then
	/// reset, its data is replaced with what was read, and the voice-over manager reads its flags
	/// from it.
	/// </summary>
	public void GameProgressLoadData()
	{
		EnsureWorldFolder( false );
	
		string path = m_SavePath.Dynamic + "/Progress.xml";

		if(!File.Exists(path))
		{
			GameProgressSaveData();
		}
		
		C_ProgressManager.m_Instance.Reset();
		C_ProgressManager.m_Instance.m_Data = ReadSaveXml<C_GameProgressData>( path );

		C_VoiceOverManager.m_Instance.ReadInSavedFlags();
	}   

	/// <summary>
	/// Serializes the stats through a DES CryptoStream, so the file holds ciphertext rather than
	/// readable XML. GameStatsLoadData sets the same key and IV, and the two must match for the
	/// file to decrypt.
	/// </summary>
	public void GameStatsSaveData()
	{
		EnsureWorldFolder( false );
		string path = m_SavePath.Dynamic + "/GameStats.xml";
		
		Debug.Log("Saving encrypted gamestats at " + path);

		var fs = new FileStream(path, FileMode.Create, FileAccess.Write);
		var cry = new DESCryptoServiceProvider();
		cry.Key = Encoding.ASCII.GetBytes("Password");
		cry.IV = Encoding.ASCII.GetBytes("Password");
		var trans = cry.CreateEncryptor();
		// Disposing the writer and the CryptoStream flushes the final padded block; the file is
		// incomplete until both using blocks end.
		using (CryptoStream cs = new CryptoStream(fs, trans, CryptoStreamMode.Write))
		{
			using (var sw = new StreamWriter(cs, Encoding.UTF8))
			{
				var xml = new XmlSerializer(typeof(C_GameStatsData));
				xml.Serialize(sw, C_GameStatsManager.m_Instance.m_GameStatsData);
			}
		}
	}

	/// <summary>
	/// If the file is missing, it is first created from the current stats. The method then decrypts
	/// it and deserializes it with the same reader settings as ReadSaveXml, replacing the stats
	/// manager's data.
	/// </summary>
	public void GameStatsLoadData()
	{
		EnsureWorldFolder( false );
		string path = m_SavePath.Dynamic + "/GameStats.xml";
	
		if(!File.Exists(path))
		{
			GameStatsSaveData();
		}
		Debug.Log("Reloading encrypted gamestats at " + path);
		var fs = new FileStream(path, FileMode.Open, FileAccess.Read);
		var cry = new DESCryptoServiceProvider();
		cry.Key = Encoding.ASCII.GetBytes("Password");
		cry.IV = Encoding.ASCII.GetBytes("Password");
		var trans = cry.CreateDecryptor();
		using (CryptoStream cs = new CryptoStream(fs, trans, CryptoStreamMode.Read))
		{
			using (var sr = new StreamReader(cs, Encoding.UTF8))
			{
				using (var xr = XmlReader.Create(sr, CreateSafeReaderSettings()))
				{
					var xml = new XmlSerializer(typeof(C_GameStatsData));
					C_GameStatsManager.m_Instance.m_GameStatsData = xml.Deserialize(xr) as C_GameStatsData;
				}
			}
		}

		// Voice-over flags are re-read here as well, as GameProgressLoadData does.
		C_VoiceOverManager.m_Instance.ReadInSavedFlags();
	}

	public void ControlsSaveData()
	{
		EnsureSaveFolder(false);

		string path = m_SavePath.Root;
		path += "/ControlOptions.xml";
		WriteSaveXml<C_ControlOptionsData>( path, m_ControlSettingsData );
	}
	
	
	/// <summary>
	/// Reads the control options and applies them: secondary inputs on cInput, the TrackIR switch
	/// always, and the TrackIR sensitivity only when a TrackIR camera instance exists. The method
	/// always returns true.
	/// </summary>
	public bool ControlOptionsLoadData()
	{
		EnsureSaveFolder(false);

		string path = m_SavePath.Root;
		path += "/ControlOptions.xml";

		if(!File.Exists(path))
		{
			ControlsSaveData();
		}

		m_ControlSettingsData = ReadSaveXml<C_ControlOptionsData>( path );
		cInput.enableSecondaryInputs = m_ControlSettingsData.EnableController;
		
		C_TrackIRCamera.UseTrackIR = m_ControlSettingsData.EnableTrackIr;
		if (C_TrackIRCamera.m_Instance != null) 
		{
			C_TrackIRCamera.m_Instance.rotationReductionFactor = m_ControlSettingsData.TrackIrSensitivity;
		}

		return true;
	}

	/// <summary>
	/// A missing KeyBinds3.txt is created from SetDefaultKeyBinds. An existing file is loaded into
	/// cInput, and the Ensure helpers then run with force false; they add only bindings and axes
	/// the file lacks and keep the player's own choices.
	/// </summary>
	public bool KeyBindsLoadData()
	{
		Debug.Log("载入按键绑定中");
		EnsureSaveFolder(false);

		string path = m_SavePath.Root;
		path += "/KeyBinds3.txt";

		bool useDefault = false;
		if(!File.Exists(path))
		{
			Debug.Log("Loading Keybinds: file doesnt exist- making new");
			useDefault = true;
			SetDefaultKeyBinds();
			KeyBindsSaveData();
		}

		// In the default case, this reads back the file just written; the Ensure step is skipped
		// because the defaults already include those controls.
		string text = File.ReadAllText(path);

		cInput.LoadExternal(text);
		if (!useDefault) 
		{
			EnsureControllerSpecificKeys( false );
			EnsureEquipmentControls( false );
			EnsureFreeLookControls( false );

			EnsureAxes( false );
		}
		return true;
	}
	
	/// <summary>
	/// Writes cInput's externalInputs text unchanged; KeyBindsLoadData feeds that text back through
	/// LoadExternal.
	/// </summary>
	public void KeyBindsSaveData()
	{
		EnsureSaveFolder(false);

		string path = m_SavePath.Root;
		path += "/KeyBinds3.txt";

		File.WriteAllText(path, cInput.externalInputs);
	}

	/// <summary>
	/// Resets cInput and defines every default binding with change allowed, so existing definitions
	/// are overwritten.
	/// </summary>
	public void SetDefaultKeyBinds()
	{
		cInput.Init();
		cInput.Clear();

		Debug.Log("控制长度:" + cInput.length);

		cInput.ForbidKey("Escape");

		EnsureControllerSpecificKeys( true );

		ChangeOrSetKey( "Forward", "W", "Joy1 Axis 2-", true );
		ChangeOrSetKey( "Backward", "S", "Joy1 Axis 2+", true );
		ChangeOrSetKey( "Left", "A", "Joy1 Axis 1-", true );
		ChangeOrSetKey( "Right", "D", "Joy1 Axis 1+", true );

		ChangeOrSetKey( "Reload", "R", "Joystick1Button3", true );
		ChangeOrSetKey( "Jump", "Space", "Joystick1Button8", true );
		ChangeOrSetKey( "Run", "LeftShift", "Joy1 Axis 3+", true );
		ChangeOrSetKey( "Crouch", "C", "Joystick1Button9", true );
		ChangeOrSetKey( "Inventory", "I", "Joystick1Button2", true );
		ChangeOrSetKey( "Interact", "F", "Joystick1Button0", true );
		ChangeOrSetKey( "Bandage", "H", "Joystick1Button1", true );
		ChangeOrSetKey( "LeanLeft", "Q", "Joy1 Axis 6-", true );
		ChangeOrSetKey( "LeanRight", "E", "Joy1 Axis 6+", true );

		ChangeOrSetKey( "TakeScreenShot", "KeypadMultiply", true );
		ChangeOrSetKey( "ToggleUI", "KeypadDivide", true );
		ChangeOrSetKey( "ToggleFPS", "KeypadPeriod", true );
		ChangeOrSetKey( "装备槽1", "Alpha1", true );
		ChangeOrSetKey( "装备槽2", "Alpha2", true );
		ChangeOrSetKey( "装备槽3", "Alpha3", true );
		ChangeOrSetKey( "装备槽4", "Alpha4", true );
		ChangeOrSetKey( "装备槽5", "Alpha5", true );
		ChangeOrSetKey( "装备槽6", "Alpha6", true );
		ChangeOrSetKey( "装备槽7", "Alpha7", true );
		ChangeOrSetKey( "Map", "M", "Joystick1Button6", true );

		ChangeOrSetKey( "Fire", "Mouse0", "Joystick1Button5", true );
		ChangeOrSetKey( "Aim / Menu", "Mouse1", "Joystick1Button4", true );

		EnsureEquipmentControls( true );
		EnsureFreeLookControls( true );
		cInput.allowDuplicates = false;
		// Axes are built from key names defined above, so they are set last.
		EnsureAxes( true );
	}

	/// <summary>
	/// Binding with a primary input only; the secondary input is left empty.
	/// </summary>
	private void ChangeOrSetKey( string key, string primary, bool allowChange )
	{
		ChangeOrSetKey( key, primary, string.Empty, allowChange );
	}

	/// <summary>
	/// Defines a missing key. An existing key is overwritten only when allowChange is true, so
	/// passing false keeps a saved binding.
	/// </summary>
	private void ChangeOrSetKey( string key, string primary, string secondary, bool allowChange )
	{
		if( cInput.IsKeyDefined( key ) == false )
		{
			cInput.SetKey( key, primary, secondary );
		}
		else if( allowChange == true )
		{
			cInput.ChangeKey( key, primary, secondary );
		}
	}

	/// <summary>
	/// The look keys have controller axes only, with an empty keyboard primary.
	/// </summary>
	private void EnsureControllerSpecificKeys( bool force )
	{
		ChangeOrSetKey("Toggle Menu", "Escape", "Joystick1Button7", force);
				
		ChangeOrSetKey( "Look Left", string.Empty, "Joy1 Axis 4-", force );
		ChangeOrSetKey( "Look Right", string.Empty, "Joy1 Axis 4+", force );
		ChangeOrSetKey( "Look Up", string.Empty, "Joy1 Axis 5-", force );
		ChangeOrSetKey( "Look Down", string.Empty, "Joy1 Axis 5+", force );
	}

	private void EnsureEquipmentControls( bool force )
	{
		ChangeOrSetKey("放大/装备下一步", "Mouse Wheel Up", "Joy1 Axis 7+", force);
		ChangeOrSetKey("缩小/装备上一页", "Mouse Wheel Down", "Joy1 Axis 7-", force);
	}

	private void EnsureFreeLookControls( bool force )
	{
		ChangeOrSetKey("Free Look", "LeftAlt", string.Empty, force);
	}

	/// <summary>
	/// Each axis is made from two key names defined earlier. With force false, only axes missing
	/// from the loaded bindings are added.
	/// </summary>
	private void EnsureAxes( bool force )
	{
		if( force || cInput.IsAxisDefined( "Strafe" ) == false )
		{
			cInput.SetAxis( "Strafe", "Right", "Left" );
		}
		if( force || cInput.IsAxisDefined( "Walk" ) == false )
		{
			cInput.SetAxis( "Walk", "Backward", "Forward" );
		}
		if( force || cInput.IsAxisDefined( "Turn" ) == false )
		{
			cInput.SetAxis( "Turn", "Look Left", "Look Right" );
		}
		if( force || cInput.IsAxisDefined( "Vertical Look" ) == false )
		{
			cInput.SetAxis( "Vertical Look", "Look Down", "Look Up" );
		}
		if( force || cInput.IsAxisDefined( "Lean" ) == false )
		{
			cInput.SetAxis( "Lean", "LeanRight", "LeanLeft" );
		}
	}

	/// <summary>
	/// Gates the extra per-item logging during island inventory and region loads.
	/// </summary>
	public bool IsVerbose()
	{
		return m_GameOptionsData.m_IsVerbose;
	}
	
	
	/// <summary>
	/// Overwrites fileName with data as UTF-8 XML. Any failure is logged with the file name and
	/// rethrown, so callers still receive the original exception.
	/// </summary>
	internal static void WriteSaveXml<T>( string fileName, T data ) where T : class
	{
		var xml = new XmlSerializer( typeof( T ) );
		try
		{
			using ( var writer = new StreamWriter( fileName, false, Encoding.UTF8 ) )
			{
				xml.Serialize( writer, data );
				Debug.Log( string.Format( "Successfully saved file '{0}'.", fileName ) );
			}
		}
		catch( Exception e )
		{
			Debug.LogError( string.Format( "序列化文件时，'{0}'发生异常.", fileName ) );
			Debug.LogException( e );
			throw;
		}
	}
	
	/// <summary>
	/// Deserializes fileName as T through a reader built by CreateSafeReaderSettings. A missing
	/// file or bad XML is logged with the file name and rethrown rather than turned into a default
	/// value.
	/// </summary>
	internal static T ReadSaveXml<T>( string fileName ) where T : class
	{
		T result = default( T );
		var xml = new XmlSerializer( typeof( T ) );
		try
		{
			using ( var reader = new StreamReader( fileName, Encoding.UTF8 ) )
			{
				using ( var xmlReader = XmlReader.Create( reader, CreateSafeReaderSettings() ) )
				{
					result = xml.Deserialize( xmlReader ) as T;
				}
				Debug.Log( string.Format( "Successfully read file '{0}'.", fileName ) );
			}
		}
		catch( Exception e )
		{
			Debug.LogError( string.Format( "Exception caught when deserializing file '{0}'.", fileName ) );
			Debug.LogException( e );
			throw;
		}
		return result;
	}

	/// <summary>
	/// Rejects DTDs and disables external resolution, so a save file cannot pull in outside
	/// entities or documents while it is read.
	/// </summary>
	private static XmlReaderSettings CreateSafeReaderSettings()
	{
		var settings = new XmlReaderSettings();
		settings.ProhibitDtd = true;
		settings.XmlResolver = null;
		return settings;
	}
	
	/// <summary>
	/// Mixer settings sit under Root. These two methods do not call EnsureSaveFolder, so Root must
	/// already be set, as Start does.
	/// </summary>
	public void AudioMixerDataLoad()
	{
		string path = m_SavePath.Root;
		path += "/MixerSettings.xml";
		C_AudioLayerManager.LoadLayers( path );
	}

	public void AudioMixerDataSave()
	{
		string path = m_SavePath.Root;
		path += "/MixerSettings.xml";
		C_AudioLayerManager.SaveLayers( path );
	}

	/// <summary>
	/// Copies the NPC manager's release stages into a new array and writes Static/NPCStages.xml,
	/// one file per world rather than per island.
	/// </summary>
	public void NPCScheduleSaveData()
	{
		int numstages = C_NPCManager.m_Instance.m_ReleaseStages.Length;
		S_NPCStage[] data = new S_NPCStage[numstages];

		EnsureWorldFolder( true );

		string path = string.Format( "{0}/NPCStages.xml", m_SavePath.Static );
		Debug.Log("Saving NPC STAGES to " + path);
		for(int i=0;i<numstages;i++)
		{
			data[i] = C_NPCManager.m_Instance.m_ReleaseStages[i];
		}

		WriteSaveXml<S_NPCStage[]>( path, data );
	}


	/// <summary>
	/// If the file is missing, the default schedule is restored and saved. The file is then read
	/// back in every case, and m_NumStages is set to the loaded array's length.
	/// </summary>
	public void NPCScheduleLoadData()
	{
		EnsureWorldFolder(false);
		string path = string.Format( "{0}/NPCStages.xml", m_SavePath.Static );
		
		if(!File.Exists(path))
		{	
			Debug.Log("失败:" + path + "不存在");
			
			C_NPCManager.m_Instance.ResetToDefaultSchedule();
			NPCScheduleSaveData();
		}
		
		S_NPCStage[] data = ReadSaveXml<S_NPCStage[]>( path );
		
		C_NPCManager.m_Instance.m_ReleaseStages = data;
		
		C_NPCManager.m_Instance.m_NumStages = C_NPCManager.m_Instance.m_ReleaseStages.Length;
	}

	/// <summary>
	/// SavesFolder, WorldName and CurrentIsland are the inputs; the other paths are derived from
	/// them by EnsureSaveFolder and EnsureWorldFolder.
	/// </summary>
	public C_SavePath m_SavePath;
	/// <summary>
	/// Prefabs are looked up by ItemName when inventories are rebuilt; only the first prefab with a
	/// given name is used.
	/// </summary>
	public C_PickupItem[] m_PickupItems;
	
	/// <summary>
	/// Registration order gives the index used to match saved island inventories on load.
	/// </summary>
	public List<C_Inventory> m_pIslandInventories = new List<C_Inventory>();

	/// <summary>
	/// Record written by PlayerSaveData; after a full PlayerLoadData it is the same object as
	/// m_SaveFilePeeker.
	/// </summary>
	public C_PlayerData m_PlayerData = new C_PlayerData(); 
	
	/// <summary>
	/// Holds the last PlayerData.xml read by PlayerLoadData, with or without peek; LoadAutoSave
	/// takes the island and arrival point from it.
	/// </summary>
	public C_PlayerData m_SaveFilePeeker;
	
	/// <summary>
	/// These defaults are what gets written when a settings file does not exist yet.
	/// </summary>
	public C_ControlOptionsData m_ControlSettingsData = new C_ControlOptionsData(); 
	public C_GFXSettingsData m_GFXSettingsData = new C_GFXSettingsData();
	public C_GameOptionsData m_GameOptionsData = new C_GameOptionsData();
}
