using UnityEngine;

/// <summary>
/// The professions a new player can start as, and the one picked for the world being made
/// (-1 until one is picked; the island generation then stores it in the player data, 0 if none was picked).
/// </summary>
public class C_PlayerClassLoadOuts : MonoBehaviour
{
	public static C_PlayerClassLoadOuts m_Instance { get; private set; }

	public C_ClassLoadout[] m_ClassLoadOuts = new C_ClassLoadout[0];
	public int m_WhichClassChosen = -1;

	void Awake()
	{
		m_Instance = this;
	}

	public void ChooseClass(int which)
	{
		if (which < 0 || which >= m_ClassLoadOuts.Length)
		{
			Debug.Log("No starting profession " + which);
			return;
		}
		m_WhichClassChosen = which;
	}
}
