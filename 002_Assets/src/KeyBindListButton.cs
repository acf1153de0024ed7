/*
 * A key-binding list entry that brightens on hover and dims on leave. On tap it asks the control
 * options menu to start binding key m_ID, passing the entry's parent object.
 */
using UnityEngine;

public class C_KeyBindListButton : MonoBehaviour
{
	public SpriteText 		m_pSpriteText;
	public int				m_ID;
	
	public C_MenuControlOptions		pC_ControlsMenu;

	void Start () 
	{
		//gui control members
		IUIObject pUIObject = (IUIObject)GetComponent(typeof(IUIObject)); 
		pUIObject.AddInputDelegate(MyDelegate);
		
		m_pSpriteText.SetColor(Color.grey);
	}
	
	void Update () 
	{
		
	}
	
	void MyDelegate(ref POINTER_INFO ptr)
    {
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OVER)
		{
			m_pSpriteText.SetColor(Color.white);
		}
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF)
		{
			// On leave the colour becomes 0.7 grey, lighter than the Color.grey (0.5) set in
			// Start.
			m_pSpriteText.SetColor(new Color(0.7f,0.7f,0.7f));
		}
		
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			pC_ControlsMenu.StartBindKey(m_ID, transform.parent.gameObject);
		}
	}
}
