/*
 * On Start, spawns one frame prefab as a child and builds it with the title and size set in the
 * inspector; SetTitle changes the title later.
 */
using UnityEngine;

public class C_MenuFrameSpawner : MonoBehaviour
{
	public string m_Title;
	public int m_Width;
	public int m_Height;
	
	public GameObject m_pFrameMaker;
	
	private GameObject m_pMyFrame;

	// Use this for initialization
	void Start ()
	{
		MakeFrame();
	}
	
	public void MakeFrame()
	{
		// Guard: a second call keeps the existing frame.
		if(m_pMyFrame != null)
		{
			return;
		}
		
		GameObject g = Instantiate( m_pFrameMaker, transform.position, Quaternion.identity ) as GameObject;
		g.transform.parent = transform;
		g.GetComponent<C_MenuFrameBuilder>().BuildFrame( m_Title, m_Width, m_Height );
		
		m_pMyFrame = g;
	}
	
	public void SetTitle( string title )
	{
		m_Title = title;
		// Needs MakeFrame to have run first, since m_pMyFrame is set only there.
		m_pMyFrame.GetComponent<C_MenuFrameBuilder>().SetTitle(m_Title);
	}
}
