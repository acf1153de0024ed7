/*
 * Displays a text asset, chosen by type and index, in a framed reading window. ActivateMenu stores
 * the type and index, opens the window and fills the text field; DeActivateMenu closes it and
 * resets both values to -1. Calling ActivateMenu while the window is open only closes it. Type 0
 * reads letters, 1 books, 3 tips and 4 plaques; any other type leaves the field as it was.
 */
using UnityEngine;

public class C_MenuTextReader : MonoBehaviour
{
    public GameObject m_pHolder;
	
	public bool m_ShowMenu;

	public static C_MenuTextReader	m_Instance {get; private set;}
	public SpriteText m_pTextField;
	public int m_WhichTextType;
	public int m_WhichText = -1;
	/// <summary>
	/// Text position captured at startup. The left-aligned types restore it because plaques move
	/// the field to x 0.
	/// </summary>
	public Vector3 m_LocalTextPos;
	
	public TextAsset[] m_TextAssetsLetters;
	public TextAsset[] m_TextAssetsBooks;
	public TextAsset[] m_TextAssetsPlaques;
	public TextAsset[] m_TextAssetsTips;
	
	void Awake(){
    	m_Instance = this;
    }
	// Use this for initialization
	void Start () {
		m_WhichText = -1;
		m_WhichTextType = -1;
		FindComponents();
		
		DeActivateMenu();
	}
	
	void FindComponents(){
			
		m_pHolder = transform.Find("Holder").gameObject;
		m_pHolder.GetComponent<C_MenuFrameSpawner>().MakeFrame();
		m_LocalTextPos = m_pTextField.transform.localPosition;
	}
	
	/// <summary>
	/// m_WhichText must be a valid index into the array chosen by type. A null slot is skipped
	/// without changing the field.
	/// </summary>
	void FillTextField(){
		
		if(m_WhichTextType == 0)
		{
			if(m_TextAssetsLetters[m_WhichText] != null){
				m_pTextField.SetAlignment(SpriteText.Alignment_Type.Left);
				m_pTextField.SetAnchor(SpriteText.Anchor_Pos.Upper_Left);
				m_pTextField.transform.localPosition = m_LocalTextPos;
				m_pTextField.SetCharacterSize(0.45f);
				m_pTextField.Text = m_TextAssetsLetters[m_WhichText].text;
				m_pHolder.GetComponent<C_MenuFrameSpawner>().SetTitle(m_TextAssetsLetters[m_WhichText].name);
			}
		}
		else if(m_WhichTextType == 1){
			if(m_TextAssetsBooks[m_WhichText] != null){
				m_pTextField.SetAlignment(SpriteText.Alignment_Type.Left);
				m_pTextField.SetAnchor(SpriteText.Anchor_Pos.Upper_Left);
				m_pTextField.SetCharacterSize(0.45f);
				m_pTextField.transform.localPosition = m_LocalTextPos;
				m_pTextField.Text = m_TextAssetsBooks[m_WhichText].text;
				m_pHolder.GetComponent<C_MenuFrameSpawner>().SetTitle(m_TextAssetsBooks[m_WhichText].name);
			}
		}
		
		else if(m_WhichTextType == 3){
			if(m_TextAssetsTips[m_WhichText] != null){
				m_pTextField.SetAlignment(SpriteText.Alignment_Type.Left);
				m_pTextField.SetAnchor(SpriteText.Anchor_Pos.Upper_Left);
				m_pTextField.SetCharacterSize(0.45f);
				m_pTextField.transform.localPosition = m_LocalTextPos;
				m_pTextField.Text = m_TextAssetsTips[m_WhichText].text;
				m_pHolder.GetComponent<C_MenuFrameSpawner>().SetTitle(m_TextAssetsTips[m_WhichText].name);
			}
		}
		else if(m_WhichTextType == 4){
			if(m_TextAssetsPlaques[m_WhichText] != null){
				m_pTextField.SetCharacterSize(0.4f);
				m_pTextField.SetAlignment(SpriteText.Alignment_Type.Center);
				m_pTextField.SetAnchor(SpriteText.Anchor_Pos.Upper_Center);
				// Plaques are centred, so only x is set to 0 while y and z keep the stored
				// position.
				m_pTextField.transform.localPosition = new Vector3(0,m_LocalTextPos.y, m_LocalTextPos.z);
				m_pTextField.Text = m_TextAssetsPlaques[m_WhichText].text;
				m_pHolder.GetComponent<C_MenuFrameSpawner>().SetTitle(m_TextAssetsPlaques[m_WhichText].name);
			}
		}
	}
	
	
	public void CloseWindow()
	{
		Debug.Log("关闭窗口中");
		DeActivateMenu();
	}
	
	public void ActivateMenu(int whichtype, int whichtext)
	{
		if(m_ShowMenu)
		{
			DeActivateMenu();
			return;
		}
		m_WhichTextType 	= whichtype;
		m_WhichText 		= whichtext;
		
		m_ShowMenu = true;
		
		m_pHolder.SetActive(true);
		
		C_UIMenuToggler.m_Instance.DisablePlayerUI();
		C_UIMenuToggler.m_Instance.NotifyUiOpened();	
		
		FillTextField();
		
		if(m_WhichTextType == 3)
		{
			// Tips nearly freeze the game; DeActivateMenu always restores the time scale to 1.
			Time.timeScale = 0.0001f;
		}
		
	}
	
	void DeActivateMenu()
	{
		m_ShowMenu = false;
		m_pHolder.SetActive(false);
		
		
		C_UIMenuToggler.m_Instance.NotifyUiClosed();
		
		// Forces an interaction only after a real text of type below 4 was shown. It skips plaques
		// and the close made from Start, where m_WhichText is still -1.
		if(m_WhichText > -1 && m_WhichTextType < 4){
			C_UIMenuToggler.m_Instance.ForceInteraction();
		}
		
		m_WhichText = -1;
		m_WhichTextType = -1;
		
		Time.timeScale = 1;
	}
	
	
	// Update is called once per frame
	void Update () {
		
		// Input is ignored while the main menu is up.
		if(!m_ShowMenu || C_UIMenuToggler.m_Instance.m_MainMenu)
		{
			return;
		}
		
		if(cInput.GetKeyDown("Toggle Menu") || cInput.GetKeyDown("Interact"))
		{
			DeActivateMenu();
		}
	}
}
