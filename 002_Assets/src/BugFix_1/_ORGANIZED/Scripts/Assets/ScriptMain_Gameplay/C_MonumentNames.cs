/*
 * Picks a random value from 0 to 4 in Start and passes it to text menu 4 on Perform.
 */
using UnityEngine;

public class C_MonumentNames : MonoBehaviour
{
    public int m_WhichYear;

    public void Start()
    {
        m_WhichYear = UnityEngine.Random.Range(0, 5);
    }

    public void Perform()
    {
        C_MenuTextReader.m_Instance.ActivateMenu(4, m_WhichYear);
    }

}
