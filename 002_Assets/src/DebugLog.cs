/*
 * Keeps the last 21 debug messages in a ring buffer and mirrors them into an on-screen SpriteText.
 * It also forwards each message to Debug.Log. Pressing k toggles the text and its background.
 */
using UnityEngine;

public class C_DebugLog : MonoBehaviour
{
	public static C_DebugLog m_Instance 	{get; private set;}
	
	public SpriteText	m_pText;
	
	public int m_NumLines;
	public int m_CurrentLine;
	string[] m_Content;
	public bool	m_IsShown;
	
	void Awake()
	{
		// The instance is set in Awake, but the buffer is created in Start, so WriteLine works
		// only after Start.
		m_Instance = this;
	}
	
	void Start () 
	{
		m_pText = GameObject.Find("Debug_Text1").GetComponent<SpriteText>() as SpriteText;
		m_NumLines = 21;
		m_Content = new string[m_NumLines];
		m_CurrentLine = 0;
		
		m_IsShown = false;
	}
	
	// Update is called once per frame
	void Update () 
	{	
		if(m_IsShown)
		{
			transform.Find("Debug_Text1").renderer.enabled = true;
			transform.Find("Debug_BG").renderer.enabled = true;
		}
		else
		{
			transform.Find("Debug_Text1").renderer.enabled = false;
			transform.Find("Debug_BG").renderer.enabled = false;
		}
		
		if(Input.GetKeyDown ("k"))
		{
			m_IsShown = !m_IsShown;
		}
	}
	
	public void WriteLine(string message)
	{
		
		// The index advances before writing, so the first message lands at index 1, and index 20
		// wraps to 0.
		m_CurrentLine++;
		if(m_CurrentLine >= m_NumLines)
		{
			m_CurrentLine = 0;
		}
		
		m_Content[m_CurrentLine] = message + "\n";
		int nextline = m_CurrentLine+1;
		if(nextline >= m_NumLines)
		{
			nextline = 0;
		}
	
		// The slot after the newest is blanked, which marks where the newest line ends and the
		// oldest begins.
		m_Content[nextline] = " \n";//mark the next line incase it overflows
		
		
		m_pText.Text = "调试记录:按k切换\n";
		for(int i=0; i<m_NumLines;i++)
		{
			m_pText.Text += m_Content[i];
		}
		
		Debug.Log(message);
	}
	
}
