using UnityEngine;

/// <summary>
/// The debug menu on the island changer's object (its buttons call C_ChangeIslands' Cheat* moves and RegenerateIsland).
/// It is shut whenever an island is loaded or made.
/// </summary>
public class C_CheatMenu : MonoBehaviour
{
	public GameObject m_pHolder;
	public bool m_ShowMenu;

	public void ActivateMenu()
	{
		m_ShowMenu = true;
		if (m_pHolder != null)
		{
			m_pHolder.SetActive(true);
		}
	}

	public void DeActivateMenu()
	{
		m_ShowMenu = false;
		if (m_pHolder != null)
		{
			m_pHolder.SetActive(false);
		}
	}
}
