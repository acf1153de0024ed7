using UnityEngine;

/// <summary>
/// The button of one entry in the graphics options' resolution list: a tap asks the menu for the resolution it stands for.
/// </summary>
public class C_ResolutionListButton : MonoBehaviour
{
	public int m_ID;
	public C_MenuGFXOptions pC_GFXMenu;

	void Start()
	{
		IUIObject pUIObject = (IUIObject)GetComponent(typeof(IUIObject));
		if (pUIObject != null)
		{
			pUIObject.AddInputDelegate(MyDelegate);
		}
	}

	void MyDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			Select();
		}
	}

	public void Select()
	{
		if (pC_GFXMenu != null)
		{
			pC_GFXMenu.ChangeResolution(m_ID);
		}
	}
}
