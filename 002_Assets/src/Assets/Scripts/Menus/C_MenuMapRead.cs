/*
 * Shows an island map menu. It loads a per-island PNG from the save folder onto a renderer, places
 * a player icon and up to three saved markers on it each frame, and lets the player drop or remove
 * markers through two small popups. Marker positions are kept in the save manager's player data as
 * world coordinates, three slots per island, so every read and write first turns the current
 * island name into a block offset. Opening goes through ActivateMenu, which sets m_ShowMenu to 2
 * so that Update swallows the opening frame before it accepts the close keys.
 */
using System;
using System.IO;
using UnityEngine;

public class C_MenuMapRead : MonoBehaviour
{
    public GameObject m_pHolder;
	
	/// <summary>
	/// Open state and one-frame countdown: 0 is closed, 1 is open and taking input, 2 is just
	/// opened.
	/// </summary>
	public int m_ShowMenu;
	public static C_MenuMapRead	m_Instance {get; private set;}
	public Texture2D m_MapImage;
	public Renderer m_pMapRenderer;
	public bool m_HasMap;
	public GameObject m_pMapPlayerIcon;
	public GameObject m_pMapMarkerIcon;
	/// <summary>
	/// Number of marker icons FindComponents creates. UpdateMarkers always walks three icons, and
	/// ClearMarker and AddBookMark use blocks of three slots.
	/// </summary>
	public int m_NumMarkers = 3;
	public GameObject[] m_pMarkers;
	public GameObject m_pSelectMarkerHolder;
	public bool m_ShowDropDown;
	
	public GameObject m_pRemoveMarkerHolder;
	/// <summary>
	/// Index 0-2, within the current island, of the marker whose remove popup is open, or -1 when
	/// that popup is hidden.
	/// </summary>
	public int m_ShowRemoveMarker;
	public SpriteText m_pIslandName;
	public SpriteText m_pMapInfo;
	public Camera m_pCam;
	
	void Awake(){
    	m_Instance = this;
    }
	// Use this for initialization
	void Start () {
		m_HasMap = false;
		FindComponents();
		
		DeActivateMenu();
		HideDropDown();
		HideRemoveMarker();
	}
	
	/// <summary>
	/// Sets m_HasMap first, so Update calls this only once even when no map file exists. In that
	/// case the renderer and island name are left untouched.
	/// </summary>
	void LoadMap()
	{
		m_HasMap = true;
		String fileName = string.Empty;
        m_MapImage = new Texture2D(512, 512, TextureFormat.ARGB32, false);
        C_SaveManager.m_Instance.EnsureWorldFolder(true);
        // The path is the save manager's static folder plus the island name plus "Map.png", so
        // island North gives .../NorthMap.png.
        fileName = C_SaveManager.m_Instance.m_SavePath.Static + "/" + C_SaveManager.m_Instance.m_SavePath.CurrentIsland + "Map.png";
        if (!File.Exists(fileName)){ 
        	Debug.Log ("无该岛屿的地图jpg存在");
        	return; 
        }
		
        FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);

        byte[] bytes = new byte[fileStream.Length];
        fileStream.Read(bytes, 0, (int)fileStream.Length);

        // LoadImage decodes the PNG and resizes the texture to the image's own size, so the
        // 512x512 size above is only a starting value.
        m_MapImage.LoadImage(bytes);
		m_pMapRenderer.material.mainTexture = m_MapImage;

		m_pIslandName.Text = "" + C_SaveManager.m_Instance.m_SavePath.CurrentIsland + " Island";
	}
	
	void FindComponents(){
			
		m_pHolder = transform.Find("Holder").gameObject;
		m_pHolder.GetComponent<C_MenuFrameSpawner>().MakeFrame();
		
		// Each icon is parented under the holder and hidden until UpdateMarkers finds saved data.
		// Its toggle button calls ShowRemoveMarker0, 1 or 2 on this component by name, so those
		// method names must match the loop index.
		m_pMarkers = new GameObject[m_NumMarkers];
		GameObject mapMarker;
		
		for(int i = 0; i < m_NumMarkers; i++)
		{
			GameObject pPrefabInstance	= Instantiate (m_pMapMarkerIcon, this.transform.position, Quaternion.identity) as GameObject;
			pPrefabInstance.transform.parent = m_pHolder.transform;
			pPrefabInstance.name = "P_Marker"+i;
			
			mapMarker = pPrefabInstance;
			m_pMarkers[i] = mapMarker;
			m_pMarkers[i].renderer.enabled = false;		
			(m_pMarkers[i].GetComponent<UIStateToggleBtn>()as UIStateToggleBtn).SetState(i);		
			m_pMarkers[i].GetComponent<UIStateToggleBtn>().scriptWithMethodToInvoke = this;
			m_pMarkers[i].GetComponent<UIStateToggleBtn>().methodToInvoke = "ShowRemoveMarker"+i+"";
			
		}
			
		// Mouse positions are converted to world space through this camera, which must be named
		// UiCamera in the scene.
		GameObject uiCam = GameObject.Find("UiCamera");
		m_pCam = uiCam.camera;
	}

	/// <summary>
	/// Zeroes the saved slot whose remove popup is open; UpdateMarkers treats a zero vector as an
	/// empty slot. North maps to block 0, South to 1, East to 2, West to 3 and Centre to 4, and any
	/// other name falls back to 0. For example, removing marker 2 on West clears slot 3*3+2 = 11.
	/// </summary>
	public void ClearMarker()
	{
		if(m_ShowRemoveMarker == -1)
		{
			return;
		}
		
		int split = 0;
		
		if(C_ChangeIslands.m_Instance.m_CurrentIsland == "North")
		{
			split = 0;
		}
		else if(C_ChangeIslands.m_Instance.m_CurrentIsland == "South")
		{
			split = 1;
		}
		else if(C_ChangeIslands.m_Instance.m_CurrentIsland == "East")
		{
			split = 2;
		}
		else if(C_ChangeIslands.m_Instance.m_CurrentIsland == "West")
		{
			split = 3;
		}
		else if(C_ChangeIslands.m_Instance.m_CurrentIsland == "Centre")
		{
			split = 4;
		}
	
		int offSet = split * 3;
		// The field is offset in place, but HideRemoveMarker below resets it to -1, so the sum
		// never outlives this call.
		m_ShowRemoveMarker+=offSet;
		
			if(C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[m_ShowRemoveMarker] != Vector3.zero){
				C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[m_ShowRemoveMarker] = Vector3.zero;
			}
		
		
		
		UpdateMarkers();
		HideRemoveMarker();
	}
	
	public void HideRemoveMarker()
	{
		m_ShowRemoveMarker = -1;
		m_pRemoveMarkerHolder.SetActive(false);
	}
	
	public void ShowRemoveMarker0(){
		ShowRemoveMarker(m_pMarkers[0].transform.position, 0);
	}
	public void ShowRemoveMarker1(){
		ShowRemoveMarker(m_pMarkers[1].transform.position, 1);
	}
	public void ShowRemoveMarker2(){
		ShowRemoveMarker(m_pMarkers[2].transform.position, 2);
	}
	
	/// <summary>
	/// Places the remove popup 0.2 units right of the clicked marker and remembers which of the
	/// three markers it belongs to.
	/// </summary>
	void ShowRemoveMarker(Vector3 pos, int which){
		pos.x+=0.2f;
		m_ShowRemoveMarker = which;
		m_pRemoveMarkerHolder.SetActive(true);
		m_pRemoveMarkerHolder.transform.position = pos;
	}
	
	public void HideDropDown(){
		
		m_ShowDropDown = false;
		m_pSelectMarkerHolder.SetActive(false);
	}
	
	void ShowDropDown(Vector3 pos){
		m_ShowDropDown = true;
		m_pSelectMarkerHolder.SetActive(true);
		m_pSelectMarkerHolder.transform.position = pos;
			
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!m_HasMap && C_SaveManager.m_Instance != null){
			LoadMap();
		}
		
		// Skips the frame right after opening, so the key press that opened the map cannot also
		// close it.
		if(m_ShowMenu > 1)
		{
			m_ShowMenu--;
			return;
		}
				
		if(cInput.GetKeyDown("Map") && m_ShowMenu == 1)
		{
			CloseWindow();
		}
		else if(cInput.GetKeyDown("Toggle Menu") && m_ShowMenu == 1){
			CloseWindow();
		}
		if(m_ShowMenu == 0)
		{
			return;
		}
		
		// z is fixed at -0.9 because this position is reused directly as the popup placement.
		Vector3 mousePos = m_pCam.ScreenToWorldPoint(Input.mousePosition);
		mousePos.z = -0.9f;
		
		if(cInput.GetKeyDown("Aim / Menu") && !m_ShowDropDown)
		{
			// The map spans -5 to 5 on x and y in UI world units; clicks outside that square open
			// no popup.
			if(mousePos.x > -5 && mousePos.x < 5 && (mousePos.y > -5 && mousePos.y < 5))
			{
				ShowDropDown(mousePos);
			}
		}
		
		bool inside = true;
		if(mousePos.x > -5 && mousePos.x < 5 && (mousePos.y > -5 && mousePos.y < 5))
		{
			inside = true;
		}
		
		// Hides the select popup once the mouse leaves its box, which runs from 0.2 left to 2.6
		// right and from 1.3 below to 0.3 above the popup's anchor.
		Vector3 uiPos = m_pSelectMarkerHolder.transform.position;
		if(mousePos.x < uiPos.x -0.2f || mousePos.x > uiPos.x+2.6f || mousePos.y < uiPos.y -1.3f || mousePos.y > uiPos.y +0.3f)
		{
			inside = false;
		}
		
		if(!inside && m_ShowDropDown)
		{
			HideDropDown();
		}
		
		// The same test runs every frame for the remove popup, with a box from 0.4 left to 2.4
		// right of its anchor.
		uiPos = m_pRemoveMarkerHolder.transform.position;
		if(mousePos.x < uiPos.x -0.4f|| mousePos.x > uiPos.x+2.4f || mousePos.y < uiPos.y -1.3f || mousePos.y > uiPos.y +0.3f)
		{
			HideRemoveMarker();
		}
		
		// World x and z from 0 to 1024 map to -5..5 on the map: subtract 512, divide by 1024, then
		// multiply by 10. For example, world x 768 gives (768-512)/1024*10 = 2.5. World z becomes
		// map y.
		Vector3 pos = C_FPSPlayer.m_Instance.transform.position;
		pos.x-=512;
		pos.z-=512;
		pos.y = 0;
		pos/=1024;
		pos*=10;
		m_pMapPlayerIcon.transform.position = new Vector3(pos.x, pos.z, -1.6f);
		// Negated yaw turns the icon to match the player's heading on the flat map.
		m_pMapPlayerIcon.transform.eulerAngles = new Vector3(0,0,-C_FPSPlayer.m_Instance.transform.eulerAngles.y);
		UpdateMarkers();
	}
	
	public void Select1()
	{
		AddBookMark(0);
	}
	public void Select2()
	{
		AddBookMark(1);
	}
	public void Select3()
	{
		AddBookMark(2);
	}
	
	/// <summary>
	/// Reads the current island's three slots and shows each non-zero one using the same scaling as
	/// the player icon. Empty slots are hidden and parked at y -25, outside the -5..5 map.
	/// </summary>
	public void UpdateMarkers()
	{
		int split = 0;
		
		if(C_ChangeIslands.m_Instance.m_CurrentIsland == "North")
		{
			split = 0;
		}
		else if(C_ChangeIslands.m_Instance.m_CurrentIsland == "South")
		{
			split = 1;
		}
		else if(C_ChangeIslands.m_Instance.m_CurrentIsland == "East")
		{
			split = 2;
		}
		else if(C_ChangeIslands.m_Instance.m_CurrentIsland == "West")
		{
			split = 3;
		}
		else if(C_ChangeIslands.m_Instance.m_CurrentIsland == "Centre")
		{
			split = 4;
		}
		
		int offSet = split*3;
		
		for(int i = 0; i < 3; i++)
		{	
			if(C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[offSet] != Vector3.zero)
			{
				m_pMarkers[i].renderer.enabled = true;
				Vector3 pos = C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[offSet];
				pos.x-=512;
				pos.z-=512;
				pos.y = 0;
				pos/=1024;
				pos*=10;
				m_pMarkers[i].transform.position = new Vector3(pos.x, pos.z, -1.2f);
			
				(m_pMarkers[i].GetComponent<UIStateToggleBtn>()as UIStateToggleBtn).SetState(i);
			}
			else{
				m_pMarkers[i].renderer.enabled = false;
				m_pMarkers[i].transform.position = new Vector3(0, -25, -1.2f);
			}
			offSet++;
		}
		
		
	}
	
	/// <summary>
	/// Inverts the map scaling on the select popup's position, so map x 2.5 gives 2.5/10*1024+512 =
	/// 768. Map y becomes world z, and the saved vector's y holds the island block, giving for
	/// example (768, 3, 300) on West.
	/// </summary>
	public void AddBookMark(int which)
	{
		Vector3 pos = m_pSelectMarkerHolder.transform.position;
		pos /= 10;
		pos *= 1024;
		pos.x += 512;
		pos.y += 512;
		pos.z = 0;
		
		int split = 0;
		
		if(C_ChangeIslands.m_Instance.m_CurrentIsland == "North")
		{
			split = 0;
		}
		else if(C_ChangeIslands.m_Instance.m_CurrentIsland == "South")
		{
			split = 1;
		}
		else if(C_ChangeIslands.m_Instance.m_CurrentIsland == "East")
		{
			split = 2;
		}
		else if(C_ChangeIslands.m_Instance.m_CurrentIsland == "West")
		{
			split = 3;
		}
		else if(C_ChangeIslands.m_Instance.m_CurrentIsland == "Centre")
		{
			split = 4;
		}
		
		int setIndex = split*3;
		
		Vector3 lTP = new Vector3(pos.x, split, pos.y);
		
		// Overwrites whatever marker was already in slot block*3 + which.
		C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[setIndex + which] = lTP;
		
		HideDropDown();
	}
	
	public void CloseWindow()
	{
		Debug.Log("关闭窗口中");
		DeActivateMenu();
	}
	
	public void ActivateMenu()
	{
		
		// Calling this while the menu is open closes it instead, so this one entry point toggles
		// the menu.
		if(m_ShowMenu > 0)
		{
			DeActivateMenu();
			return;
		}
		
		m_ShowMenu = 2;
		
		m_pHolder.SetActive(true);
		
	
		
		C_UIMenuToggler.m_Instance.DisablePlayerUI();
		C_UIMenuToggler.m_Instance.NotifyUiOpened(C_UIMenuToggler.ControlState.Map);	
		
		HideDropDown();
		string message = "使用[" + cInput.GetText("Aim / Menu") + "]放置标记\n标记在指南针上显示";
		m_pMapInfo.Text = message;
	}
	
	/// <summary>
	/// Resetting m_ShowMenu to 0 makes Update return before handling any popup or icon logic.
	/// </summary>
	public void DeActivateMenu()
	{
		HideDropDown();
		m_ShowMenu = 0;
		m_pHolder.SetActive(false);
		
		C_UIMenuToggler.m_Instance.NotifyUiClosed();
	}
}
