/*
 * Each frame places this object above the player's x and z at the fixed height m_YOffset, so it
 * follows only horizontally.
 */
using UnityEngine;

public class C_SkyScroll : MonoBehaviour
{
    public  Transform   m_pPlayerPos;
    public  float       m_YOffset;

    void Start()
    {
    }
	
	void Update ()
    {
        transform.position = new Vector3(m_pPlayerPos.position.x,
                                         m_YOffset,
                                         m_pPlayerPos.position.z);
	}
}
